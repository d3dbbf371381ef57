/*
 * Turns one finger's drag into a stick value from -1 to 1 on each axis and moves the stick's
 * GUITexture with it. New must be called to pick up a finger: the last touch beginning in the left
 * third wins. Update follows that finger until it lifts, then recentres.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Joystick : MonoBehaviour{
	public Vector2 position;
	public Rect defaultRect;
	private int fingerId = -1;
	
	public void New(){	//follow the finger that just touched the left third//
		foreach(Touch t in Input.touches){
			if(t.phase == TouchPhase.Began && t.position.x < Screen.width/3) fingerId = t.fingerId;
		}
	}
	
	void Update(){
		if(fingerId == -1) return;
		foreach(Touch t in Input.touches){
			if(t.fingerId != fingerId || t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
			Vector2 center = new Vector2(defaultRect.x+defaultRect.width/2,defaultRect.y+defaultRect.height/2);
			// For example, with a rect 100 wide at x 0, a touch at x 75 gives (75 - 50) / 50 =
			// 0.5.
			position.x = Mathf.Clamp((t.position.x-center.x)/(defaultRect.width/2),-1,1);
			position.y = Mathf.Clamp((t.position.y-center.y)/(defaultRect.height/2),-1,1);
			Rect r = defaultRect;
			r.x += position.x*defaultRect.width/2;
			r.y += position.y*defaultRect.height/2;
			guiTexture.pixelInset = r;
			return;
		}
		fingerId = -1;	//lifted//
		position = Vector2.zero;
		guiTexture.pixelInset = defaultRect;
	}
}
