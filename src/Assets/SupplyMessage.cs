/*
 * Sizes a centred message and its background to the screen, fades both by deltaTime each frame,
 * and destroys the object once the text is fully transparent. From alpha 1 this takes about one
 * second.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SupplyMessage : MonoBehaviour
{
	public GUITexture bgTex;
	private Transform amoLabel;
	private float w;
	private float h;
	public virtual IEnumerator Start()
	{
		w = Screen.width;
		h = Screen.height;
		guiText.pixelOffset = new Vector2(w/2, h/4.5f);
		guiText.fontSize =(int)( w  *0.04f);
		bgTex.pixelInset = new Rect((w/2)-(w*0.04f*6/2),(h/4.5f)-(w*0.046f),w*0.04f*6,w*0.05f);
		while (guiText.color.a > 0)
		{
			float val = Time.deltaTime;
			Color color = guiText.color;
			color.a -= val;
			guiText.color = color;
			color = bgTex.color;
			color.a -= val;
			bgTex.color = color;
			yield return null;
		}
		Destroy(gameObject);
	}
}
