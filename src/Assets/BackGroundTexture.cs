/*
 * Stretches its GUITexture over the whole screen each frame and fades its alpha toward 0.5 at
 * fadeSpd per second.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BackGroundTexture : MonoBehaviour{
	public Texture2D[] textures;	//one per level//
	public float fadeSpd = 2;
	
	void Update(){
		guiTexture.pixelInset = new Rect(0,0,Screen.width,Screen.height);
		Color c = guiTexture.color;
		c.a = Mathf.MoveTowards(c.a,0.5f,Time.deltaTime*fadeSpd);
		guiTexture.color = c;
	}
}
