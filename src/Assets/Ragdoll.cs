/*
 * Runs the end-of-round sequence. CameraON enables a camera, saves a new per-level kill record,
 * then each frame slows time and fades audio while fading in a fullscreen overlay. OnGUI draws the
 * result panel once the overlay is half opaque, and its exit button sets the flag that ends that
 * loop. CameraON then banks score, kills and play count, restores time and volume, and loads the
 * level selector. OnGUI uses the screen size cached by CameraON, so CameraON must run first.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ragdoll : MonoBehaviour
{
	public GUISkin guiSkin;
	public GameObject cam;
	public Transform vig;
	public virtual IEnumerator CameraON()
	{
		w = Screen.width;
		h = Screen.height;
		defVol = AudioListener.volume;
		cam.active = true;
		// Unparented and placed at the origin so that the pixel inset alone makes the overlay
		// cover the screen.
		vig.parent = null;
		vig.position = Vector3.zero;
		vig.guiTexture.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
		// The comparison is strict, so a tie neither overwrites the record nor posts it; only the
		// four arena scenes post to a leaderboard.
		if (PlayerPrefs.GetInt(Application.loadedLevelName+"_record_kill") < GameManager.kills )
		{
			PlayerPrefs.SetInt(Application.loadedLevelName + "_record_kill",GameManager.kills );
			PlayerPrefs.SetInt(Application.loadedLevelName + "_record_wave",GameManager.wave );
			if (Application.loadedLevelName == "arena_1")
			{
				gameObject.SendMessage("PostLeaderBoard", PlayerPrefs.GetInt(Application.loadedLevelName+"_record_kill"));
			}
			else if (Application.loadedLevelName == "arena_2")
			{
				gameObject.SendMessage("PostLeaderBoard", PlayerPrefs.GetInt(Application.loadedLevelName+"_record_kill"));
			}
			else if (Application.loadedLevelName == "arena_3")
			{
				gameObject.SendMessage("PostLeaderBoard", PlayerPrefs.GetInt(Application.loadedLevelName+"_record_kill"));
			}
			else if (Application.loadedLevelName == "arena_4")
			{
				gameObject.SendMessage("PostLeaderBoard", PlayerPrefs.GetInt(Application.loadedLevelName+"_record_kill"));
			}
		}
		while (!exiting)
		{
			Color color = vig.guiTexture.color;
			// Overlay alpha is 1 - timeScale, so the OnGUI panel appears once timeScale falls to
			// 0.5 or below.
			color.a = 1 - Time.timeScale;
			vig.guiTexture.color = color;
			AudioListener.volume = Time.timeScale * defVol;
			// The divide and multiply by timeScale cancel, so each frame removes deltaTime * 0.25;
			// deltaTime itself shrinks with timeScale, so the slowdown eases off, and the clamp
			// keeps the scale above zero.
			Time.timeScale = Mathf.Clamp(Time.timeScale - (Time.deltaTime * 0.25f) / Time.timeScale * Time.timeScale,0.00000000001f,1f);
			// Scaling the fixed step keeps physics steps per real second constant as time slows.
			Time.fixedDeltaTime = 0.04f * Time.timeScale;
			yield return null;
		}
		yield return null;

		PlayerPrefs.SetInt("currentCash", PlayerPrefs.GetInt("currentCash")+GameManager.score );
		PlayerPrefs.SetInt("kills_all", PlayerPrefs.GetInt("kills_all")+GameManager.kills);
		PlayerPrefs.SetInt("plays_all", PlayerPrefs.GetInt("plays_all")+1);
		// timeScale and fixedDeltaTime persist across scene loads, so they are reset before
		// loading.
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.04f;
		AudioListener.volume = defVol;
		Application.LoadLevel("LevelSelector_single");
	}
	private float w;
	private float h;
	private float defVol;
	/// <summary>
	/// Set only by the exit button; ends the slow-motion loop in CameraON.
	/// </summary>
	private bool exiting;
	public virtual void OnGUI()
	{
		if (!(vig.guiTexture.color.a >= 0.5f)) return;
                GUI.skin = guiSkin;
                   // Panel is 60% of the width, shifted left by a third of the side margin: at w =
                   // 960 its left edge is 192 - 128 = 64.
                   GUI.Box(new Rect((w - w * 0.6f) / 2 - (w -w * 0.6f)/3,(h - h * 0.8f) / 2,w * 0.6f,h * 0.8f),string.Empty );
                GUI.Box(new Rect((w - w * 0.6f) / 2 - (w -w * 0.6f)/3,(h - h * 0.8f) / 2,w * 0.6f,h * 0.1f),"Result");
                GUI.skin.box.alignment = TextAnchor.MiddleLeft;
                GUI.Box(new Rect((w-w*0.5f)/2 - (w -w * 0.6f)/3,(h - h * 0.8f) / 2 + h * 0.1f,w * 0.5f,h * 0.2f),"waves : "+ GameManager.wave);
                GUI.Box(new Rect((w-w*0.5f)/2 - (w -w * 0.6f)/3,(h - h * 0.8f) / 2 + h * 0.1f + h * 0.2f,w * 0.5f,h * 0.2f),"kills : " + GameManager.kills);
                GUI.Box(new Rect((w-w*0.5f)/2 - (w -w * 0.6f)/3,(h - h * 0.8f) / 2 + h * 0.1f + h * 0.4f,w * 0.5f,h * 0.2f),"money : " + GameManager.score);
                 GUI.skin.box.alignment = TextAnchor.MiddleCenter;
                 // Splits the panel height into eight rows for the right column: label, two rows
                 // of record text, leaderboard, a gap, share label and two share buttons.
                 float ss = h * 0.8f / 8;
                 // At w = 960 this x is 960 - (64 + 192) = 704, so the 192-wide boxes end 64 from
                 // the right edge, mirroring the panel.
                 GUI.Box(new Rect( w - ((w - w * 0.6f) / 2  - (w -w * 0.6f) / 3 + w * 0.2f), (h - h *0.8f) / 2 ,w * 0.2f,ss) ,"my record");
			string txt = "Kills : "+PlayerPrefs.GetInt(Application.loadedLevelName+"_record_kill")+"\nWaves : "+PlayerPrefs.GetInt(Application.loadedLevelName+"_record_wave");
                 GUI.Box(new Rect( w - ((w - w * 0.6f) / 2  - (w -w * 0.6f) / 3 + w * 0.2f), (h - h *0.8f) / 2 + ss ,w * 0.2f,ss*2),txt );
                 if (GUI.Button(new Rect( w - ((w - w * 0.6f) / 2  - (w -w * 0.6f) / 3 + w * 0.2f), (h - h *0.8f) / 2 + ss * 3 ,w * 0.2f,ss),"leader board"))
			{
				
				if (Application.loadedLevelName == "arena_1")
				{
					gameObject.SendMessage("ShowLeaderBoard",LevelSelector_single.staticLvlGameModeIds[0]);
				}
				else if (Application.loadedLevelName == "arena_2")
				{
					gameObject.SendMessage("ShowLeaderBoard",LevelSelector_single.staticLvlGameModeIds[1]);
				}
				else if (Application.loadedLevelName == "arena_3")
				{
					gameObject.SendMessage("ShowLeaderBoard",LevelSelector_single.staticLvlGameModeIds[2]);
				}
				else if (Application.loadedLevelName == "arena_4")
				{
					gameObject.SendMessage("ShowLeaderBoard",LevelSelector_single.staticLvlGameModeIds[3]);
				}
			}
                 GUI.Box(new Rect( w - ((w - w * 0.6f) / 2  - (w -w * 0.6f) / 3 + w * 0.2f), (h - h *0.8f) / 2 + ss * 5  ,w * 0.2f,ss),"share with");
			if (GUI.Button(new Rect( w - ((w - w * 0.6f) / 2  - (w -w * 0.6f) / 3 + w * 0.2f), (h - h *0.8f) / 2 + ss * 6 ,w * 0.2f,ss),"twitter"))
			{
				SocialConector.PostMessage(SocialConector.ServiceType.Twitter, "[Dead Waves]" + "\n" + "New record!" + "\n"+ txt );
			}
			if (GUI.Button(new Rect( w - ((w - w * 0.6f) / 2  - (w -w * 0.6f) / 3 + w * 0.2f), (h - h *0.8f) / 2 + ss * 7 ,w * 0.2f,ss),"line"))
			{
				SocialConector.PostMessage(SocialConector.ServiceType.Line, "[Dead Waves]" + "\n" + "New record!" + "\n"+ txt );
			}
                 if (GUI.Button(new Rect((w - w * 0.6f) / 2 - (w -w * 0.6f)/3,(h - h * 0.8f) / 2 + h * 0.7f,w * 0.6f,h * 0.1f),"exit" ))
                {
                exiting = true;
                }
	}
}
