/*
 * Resets the shared grenade count to zero and shows it on its GUIText.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GrenadeThrow : MonoBehaviour{
	public static int count;
	public static GUIText gText;
	
	void Awake(){
		count = 0;
		gText = guiText;
		gText.text = count.ToString();
	}
}
