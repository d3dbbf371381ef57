/*
 * Applies a saved graphics quality on wake, then clears the scene except for ad objects and spawns
 * a background. Each frame guiPos eases toward the screen width, sliding two half-screen buttons
 * inward that load the offline or online scene.
 */
using UnityEngine;

[System.Serializable]
public class Choose : MonoBehaviour{
	public GUISkin guiSkin;
	public GameObject bgTexPrefab;
	public float guiPos;
	
	void Awake(){
		// A missing key defaults to 1 (Fast); stored values outside 0–2 leave the quality level
		// unchanged.
		if(!PlayerPrefs.HasKey("graphicQuality")){
			PlayerPrefs.SetInt("graphicQuality",1);
		}
		int graphicQuality = PlayerPrefs.GetInt("graphicQuality");
		if (0 == graphicQuality)
			QualitySettings.currentLevel = QualityLevel.Fastest;
		if (1 == graphicQuality)
			QualitySettings.currentLevel = QualityLevel.Fast;
		if (2 == graphicQuality)
			QualitySettings.currentLevel = QualityLevel.Simple;
	}
	
	void Start(){
		GameObject[] allOs = (GameObject[])FindObjectsOfType(typeof(GameObject));
		int i;
		for(i=0;i<allOs.Length;i++){
			if(allOs[i] != gameObject && allOs[i].name != "AdBanner" && allOs[i].name != "AdCaller" && allOs[i].name != "_AdBannerObserver" && allOs[i].name != "AdmobVNTISInterstitialObject" && allOs[i].name != "AdmobVNTISObject") Destroy(allOs[i]);//全てのゲームオブジェクトから自分以外を破壊する//
		}
		Instantiate(bgTexPrefab);
	}
	
	void Update(){
		// Closes a fixed fraction of the gap each frame, so guiPos approaches Screen.width without
		// ever reaching it exactly.
		guiPos = Mathf.Lerp(guiPos,Screen.width,Time.deltaTime*4);
	}
	
	void OnGUI(){
		GUI.skin = guiSkin;
		GUI.skin.button.fontSize = Screen.width/10;
		if(GUI.Button(new Rect(-Screen.width+guiPos,0,Screen.width/2,Screen.height),"Offline")){
			Application.LoadLevel("LevelSelector_single");
		}
		// At guiPos equal to Screen.width this x is Screen.width/2, the right half.
		if(GUI.Button(new Rect(Screen.width-guiPos+(Screen.width/2),0,Screen.width/2,Screen.height),"Online\n[Beta]")){
			Application.LoadLevel("start");
		}
	}
}
