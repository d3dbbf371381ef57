/*
 * Runs a single-player front-end menu. Awake and Start load saved settings, level records, cash,
 * upgrade flags and a kill-based rank from PlayerPrefs, and OnGUI then draws one screen chosen by
 * guiStatus. Its buttons move guiStatus between level select (0), gun upgrades (1), options (2),
 * control-button placement (3), help images (-2, -3), a network notice (-4) and a blank loading
 * state (-1). ShowHelp fetches help images before the help screens. ShowHUD, SaveBtnPos and
 * ResetBtnPos create and store on-screen buttons that Update drags by touch, and CreateGame loads
 * the chosen level and then destroys this object.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

[Serializable]
public class LevelSelector_single : MonoBehaviour
{
	public GUISkin guiSkin;
	
	/// <summary>
	/// Display text read by index; Start overwrites entries 0 to 29 when Language is 1, and the
	/// options screen reads entries 6, 8, 18 to 21 and 23 to 29.
	/// </summary>
	public String[] strings;
	
	/// <summary>
	/// bgGuiTex is the copy of bgTexPrefab made in Start; its texture is swapped per level from the
	/// BackGroundTexture component on that copy.
	/// </summary>
	public GameObject bgTexPrefab; 	private GUITexture bgGuiTex;
	public Texture2D[] bgTexs;
	
	public GameObject botPrefab;


	/// <summary>
	/// Parallel per-gun arrays indexed by gun id; gunPrice is run through int.Parse and gunDmg
	/// through float.Parse in OnGUI, so non-numeric entries throw there.
	/// </summary>
	public String[] gunName;
	public Texture2D[] gunTex;
	public String[] gunDmg;
	public String[] gunRpm;
	public String[] gunRec;
	public String[] gunAmo;

	public int crntCash;
	/// <summary>
	/// Gun id shown in the shop detail column; it starts at 0, so gun 0 is shown until a grid
	/// button is pressed.
	/// </summary>
	private int selecting;
	/// <summary>
	/// Maps grid slot i to a gun id; the shop loop runs over gunPrice.Length, so this needs at
	/// least that many entries.
	/// </summary>
	public int[] gunIdNum;
	public String[] gunPrice;
	/// <summary>
	/// Static, one flag per gun name, filled in Start from the gunModBool_&lt;id&gt; keys and set
	/// by the upgrade button.
	/// </summary>
	[NonSerialized]
	public static bool[] gunModBool;
	[NonSerialized]
	static public int[] gunRank = new int[14];
	/// <summary>
	/// Fraction of screen width given to the gun grid; the rest is the detail column.
	/// </summary>
	public float wepRatio = 0.7f;
	/// <summary>
	/// Grid columns and rows; wepBoxY sets how many buttons fill a column before the next begins.
	/// </summary>
	public int wepBoxX = 3;
	public int wepBoxY = 5;
	/// <summary>
	/// Static; Start resets the first two slots to 12 and 2 on every run, while the third keeps
	/// whatever value it holds.
	/// </summary>
	[NonSerialized]
	public static int[] wepSlot = new int[]{12,2,1};

	public Texture2D[] lvlTexs;
	public String[] lvlNames;

	/// <summary>
	/// Per-level ids sent with ShowLeaderBoard; Awake copies them into the static array below.
	/// </summary>
	public String[] lvlGameModeIds;
	[NonSerialized]
	public static String[] staticLvlGameModeIds;
	/// <summary>
	/// Scene names for Application.LoadLevel and also the prefixes of the per-level record keys;
	/// lvlKill and lvlWave run parallel to it.
	/// </summary>
	public String[] lvlStrs;
	public int lvlNum;
	public int[] lvlKill;
	public int[] lvlWave;



	/// <summary>
	/// Selects the OnGUI branch; -1 matches none, so only the connectionError label is drawn.
	/// </summary>
	private int guiStatus;
	//0:start 1:gun shop 2:options
	//-1:loading screen
	public float w;
	public float h;
	public float scrPos;
	
	/// <summary>
	/// Totals read in Start; rank, rankRemKill and rankPerKill are derived from kills_all there.
	/// </summary>
	public int kills_all;
	public int plays_all;
	public int rank;
	public int rankRemKill;
	public int rankPerKill;
	
	public bool isLocked;
	public bool showStatistics;
	public float guiPos;

	public BackGroundTexture bgTexScr;	
	/// <summary>
	/// Set when no graphicQuality key exists, which moves the control help button to a larger spot
	/// at the top of the level screen.
	/// </summary>
	public bool isFirstRun = false;

	/// <summary>
	/// box.x is the share of width left between the two side panels; each panel is (1-box.x)*w wide
	/// minus margins.
	/// </summary>
	public Vector2 box = new Vector2(.6f,.1f);
	public Vector2 btn = new Vector2(.15f,.1f);

	/// <summary>
	/// Drawn every frame regardless of guiStatus.
	/// </summary>
	public String connectionError;

	public void Awake()
	{
		// Keeps this object alive through the LoadLevel in CreateGame until that coroutine
		// destroys it.
		DontDestroyOnLoad(gameObject);
		// -1 is SleepTimeout.NeverSleep, so the screen stays on.
		Screen.sleepTimeout = -1;
		w = Screen.width;
		h = Screen.height;

		// Stored values 0, 1 and 2 map to Fastest, Fast and Simple, the same mapping the options
		// buttons use; any other value leaves the quality as it is.
		if(PlayerPrefs.HasKey("graphicQuality"))
		{
			int i = PlayerPrefs.GetInt("graphicQuality");
			if(i==0)
				QualitySettings.currentLevel = QualityLevel.Fastest;
			if(i==1)
				QualitySettings.currentLevel = QualityLevel.Fast;
			if(i==2)
				QualitySettings.currentLevel = QualityLevel.Simple;
		}
		else
		{
			// No saved quality means a first run: Fast is applied, stored as 1, and isFirstRun is
			// raised.
			QualitySettings.currentLevel = QualityLevel.Fast;
			PlayerPrefs.SetInt("graphicQuality",1);
			isFirstRun = true;
		}
		
		// Copied into a static array, so the ids stay reachable after this instance is destroyed.
		staticLvlGameModeIds = new String[lvlGameModeIds.Length];
		for(int i = 0; i < lvlGameModeIds.Length; i ++)
			staticLvlGameModeIds[i]=lvlGameModeIds[i];
	}

	
	public void Start ()
	{
		// Destroys every other GameObject in the scene except those whose names are in this list;
		// the excluded ones include the object ShowLeaderBoard's handler calls into by name.
		GameObject[] objs = (GameObject[])FindObjectsOfType(typeof(GameObject));
		for(int i = 0; i < objs.Length; i ++)
		{
			if(objs[i] != this.gameObject
				&& objs[i].name != "AdBanner" && objs[i].name != "AdCaller" && objs[i].name != "_AdBannerObserver" && objs[i].name != "AdmobVNTISInterstitialObject" && objs[i].name != "AdmobVNTISObject"
				)
				Destroy(objs[i]);
		}
		bgGuiTex = (Instantiate(bgTexPrefab) as GameObject).guiTexture;
		// Default weapon slot keys are written only when wepPri is absent, so saved choices are
		// kept.
		if(!PlayerPrefs.HasKey("wepPri"))
		{
			PlayerPrefs.SetInt("wepPri",0);
			PlayerPrefs.SetInt("wepSec",1);
			PlayerPrefs.SetInt("wepTer",2);
		}
		
		wepSlot[0]=12;
		wepSlot[1]=2;
		
		// Loop bounds come from lvlKill, so lvlWave and lvlStrs need at least as many entries;
		// missing keys read as 0.
		for(int i = 0; i < lvlKill.Length; i ++)
		{
			lvlKill[i] = PlayerPrefs.GetInt(lvlStrs[i]+"_record_kill");
			lvlWave[i] = PlayerPrefs.GetInt(lvlStrs[i]+"_record_wave");
		}
		

		kills_all = PlayerPrefs.GetInt("kills_all");
		plays_all = PlayerPrefs.GetInt("plays_all");
	
		// The loop body always sets i to 0 or more, so it runs once and the increment step copies
		// i into rank. Each band of kills has its own step: with kills_all 250, the second band
		// gives i = 10 + 150/20 = 17, rankRemKill = 150 % 20 = 10 and rankPerKill = 20.
		for(int i = -1 ; i==-1 ; rank = i)
		{
			if(kills_all < 100)
			{
				i = 0;
				i += (kills_all - 0) / 10;
				rankRemKill = (kills_all -0) % 10;
				rankPerKill = 10;
				continue;
			}
			if(kills_all < 300)
			{
				i = 10;
				i += (kills_all - 100) / 20;
				rankRemKill = (kills_all -100) % 20;
				rankPerKill = 20;
				continue;
			}
			if(kills_all < 600)
			{
				i = 20;
				i += (kills_all - 300) / 30;
				rankRemKill = (kills_all -300) % 30;
				rankPerKill = 30;
				continue;

			}
			if(kills_all < 1000)
			{
				i = 30;
				i += (kills_all - 600) / 40;
				rankRemKill = (kills_all - 600) % 40;
				rankPerKill = 40;
				continue;
			}
			if(kills_all < 1500)
			{
				i = 40;
				i += (kills_all - 1000) / 50;
				rankRemKill = (kills_all- 1000) % 50;
				rankPerKill = 50;
				continue;
			}
			if(kills_all < 2100)
			{
				i = 50;
				i += (kills_all - 1500) / 60;
				rankRemKill = (kills_all - 1500) % 60;
				rankPerKill = 60;
				continue;
			}
			if(kills_all < 2800)
			{
				i = 60;
				i += (kills_all - 2100) / 70;
				rankRemKill = (kills_all - 2100) % 70;
				rankPerKill = 70;
				continue;
			}
			if(kills_all < 3600)
			{
				i = 70;
				i += (kills_all - 2800) / 80;
				rankRemKill = (kills_all - 2800) % 80;
				rankPerKill = 80;
				continue;
			}
			if(kills_all < 4500)
			{
				i = 80;
				i += (kills_all - 3600) / 90;
				rankRemKill = (kills_all - 3600) % 90;
				rankPerKill = 90;
				continue;
			}
			if(kills_all < 5500)
			{
				i = 90;
				i += (kills_all - 4500) / 100;
				rankRemKill = (kills_all - 4500) % 100;
				rankPerKill = 100;
				continue;
			}
			
			// From 5500 kills the rank is fixed at 100, and rankRemKill and rankPerKill are left
			// as they were.
			i = 100;
		}
	
		crntCash = PlayerPrefs.GetInt("currentCash");
		// Sized by gunName, and any key value other than 1 counts as not upgraded.
		gunModBool = new bool[gunName.Length];
		for(int i = 0 ; i < gunModBool.Length ; i ++)
		{
			if(PlayerPrefs.GetInt("gunModBool_" + i) == 1)
				gunModBool[i] = true;
			else
				gunModBool[i] = false;
		}
		
		// Replaces the display strings in place, so screens drawn later pick up the other
		// language.
		if(PlayerPrefs.GetInt("Language")==1) // JAPANUGAGE !!!!
		{
			strings[0]="ボット";
			strings[1]="数";
			strings[2]="強さ";
			strings[3]="敵";
			strings[4]="マッチ\nポイント";
			strings[5]="装備";
			strings[6]="戻る";
			strings[7]="プレイ";
			strings[8]="設定";
			strings[9]="味方";
			strings[10]="武器";
			strings[11]="スロット１";
			strings[12]="スロット２";
			strings[13]="スロット３";
			strings[14]="ダメージ";
			strings[15]="連射速度";
			strings[16]="安定性　";
			strings[17]="マガジン";
			strings[18]="エイム感度";
			strings[19]="エイムモード";
			strings[20]="音量";
			strings[21]="グラフィック";
			strings[22]="武器使用不可";
			strings[23]="ボタン\n位置";
			strings[24]="高";
			strings[25]="中";
			strings[26]="低";
			strings[27]="スムーズ";
			strings[28]="クイック";
			strings[29]="スティック";
		}
		
		
		// Fetched by type name from the background copy; the level arrows read its textures array
		// by lvlNum.
		bgTexScr = (BackGroundTexture)bgGuiTex.gameObject.GetComponent("BackGroundTexture");

	}
	
	public IEnumerator CreateGame()
	{
		// Blanks the menu while the level loads.
		guiStatus=-1;
		Application.LoadLevel(lvlStrs[lvlNum]);
		// Waits one frame when a load is in progress before destroying this object.
		if(Application.isLoadingLevel)
			yield return null;
		Destroy(gameObject);

	}

	public void OnGUI()
	{
		// Passed to audio.Play after a (ulong) cast, which turns 0.5 into 0.
		float over = .5f;
		GUI.skin = guiSkin;
		
		
		// Font sizes scale with width; at w = 1280, w/26 gives 49.
		GUI.skin.box.fontSize = GUI.skin.label.fontSize = GUI.skin.button.fontSize = (int)(w/26);
		// Japanese box text uses the smaller w/36.
		if(PlayerPrefs.GetInt("Language")==1)
			GUI.skin.box.fontSize = (int)(w/36);
		GUI.skin.textField.fontSize = (int)(w/46);
		GUI.skin.box.alignment = TextAnchor.MiddleCenter;
		
		GUI.Label(new Rect(w/2,h/2,w/2,h),connectionError);
		if(guiStatus == 0 )
		{
			//level select


			float size = w * .01f;
			float width = w - (w*(1-box.x)+size);
			float height = (h - size * 2 ) * .75f;
			
			float w2 = (width - width * .15f) / 2;
			float h2 = (height - height * .15f ) / 2;
			
			float x2 = w * (1 - box.x) + width * .15f;
			float y2 = size + height * .15f;
			
			GUI.skin.box.fontSize = (int)(w/10);
			GUI.skin.box.fontSize = GUI.skin.label.fontSize = GUI.skin.button.fontSize = (int)(w/34);

			scrPos = Mathf.Clamp(scrPos , -size , 9999);
			
			//level select
			Rect rect = new Rect(size,size,w * (1-box.x) - size * 2,h - size * 2 );
			// Splits each side panel into eight equal rows; title, picture, selectors, records and
			// buttons are placed on these rows.
			float interval = (h - size * 2 ) / 8f;
			GUI.Box(rect,String.Empty);
			//title
			GUI.Box(new Rect(rect.x,rect.y ,rect.width,interval*1),lvlNames[lvlNum]); 
			
			//map_pict
			GUI.Box(new Rect(rect.x + (rect.width-interval*2*1.15f)/2,rect.y+interval*1,interval * 2 *1.15f,interval * 2 *1.15f),lvlTexs[lvlNum]);

			
			//wave
			GUI.Box(new Rect(rect.x,rect.y+interval*4,rect.width,interval*1),"waves : " + lvlWave[lvlNum]);
			//kill
			GUI.Box(new Rect(rect.x,rect.y+interval*5,rect.width,interval*1),"kills : " +lvlKill[lvlNum]);
			//leader board button
			if(GUI.Button(new Rect(rect.x ,rect.y + interval*6,rect.width,interval*1),"leader board"))
			{
				// A component on this GameObject must handle ShowLeaderBoard.
				gameObject.SendMessage("ShowLeaderBoard",lvlGameModeIds[lvlNum]);
				
				// GameObject.Find returns null when no object has this name, which makes
				// SendMessage throw; Start keeps this name out of its cleanup.
				GameObject.Find("AdmobVNTISInterstitialObject").SendMessage("loadInterstitial");
				GameObject.Find("AdmobVNTISInterstitialObject").SendMessage("displayInterstitial");
			}
			
			//selecters 
			if(GUI.Button(new Rect(rect.x , rect.y+interval*3+interval*.3f , rect.width/2,interval * .7f), "<"))
			{
				// Clamped at both ends, so arrows do nothing past the first or last level.
				// bgTexScr.textures needs as many entries as lvlTexs, and the alpha is zeroed
				// after each swap.
				lvlNum = Mathf.Clamp(lvlNum - 1,0,lvlTexs.Length - 1 );
				bgGuiTex.texture = bgTexScr.textures[lvlNum];
				
				Color c = bgGuiTex.color;
				c.a = 0;bgGuiTex.color = c;
			}
			if(GUI.Button(new Rect(rect.x + rect.width/2, rect.y+interval*3+interval*.3f , rect.width/2,interval * .7f), ">"))
			{
				lvlNum = Mathf.Clamp(lvlNum + 1,0,lvlTexs.Length - 1 );
				bgGuiTex.texture = bgTexScr.textures[lvlNum];
				
				Color c = bgGuiTex.color;
				c.a = 0;bgGuiTex.color = c;
			}

					

			//rank stuff

				rect = new Rect(w- rect.width-size,size,w * (1-box.x) - size * 2,h - size * 2 );
				
				// Only the spot of the help button depends on first run; both spots start
				// ShowHelp.
				if(isFirstRun)
				{
					if(GUI.Button(new Rect(w/2-(1-box.x)*w/2,h*.175f*.5f, w*(1-box.x) , h*0.2f),"control help"))
						StartCoroutine(ShowHelp());
				}
				else 
				{
		
					if(GUI.Button(new Rect(size ,rect.y+interval*7,rect.width ,interval*1),"control help"))
						StartCoroutine(ShowHelp());
				}
					
	
				if(GUI.Button(new Rect(w/2-(1-box.x)*w/2 ,h - h*.175f, w*(1-box.x) , h*0.1f),"play"))
					StartCoroutine(CreateGame());

		
	

				// The rank panel reuses the left panel's size, mirrored to the right edge.
				GUI.Box(rect,String.Empty);
				GUI.Box(new Rect(rect.x , rect.y ,rect.width,interval*1),"rank");
				// A large font is used for the rank number only, then w/34 is restored for the
				// rows below.
				GUI.skin.box.fontSize = (int)(w/13);
				GUI.Box(new Rect(rect.x + (rect.width-interval*2*1.15f)/2,rect.y+interval*1,interval * 2 *1.15f,interval * 2 *1.15f),rank.ToString());
				GUI.skin.box.fontSize = (int)(w/34);
				// Progress inside the current band, such as 10 / 20 for 250 kills.
				GUI.Box(new Rect(rect.x ,rect.y+interval*3 + interval * .3f,rect.width , interval * .7f),(rankRemKill + " / " + rankPerKill.ToString()));
				GUI.Box(new Rect(rect.x ,rect.y+interval*4,rect.width,interval*1),"kills : " + kills_all.ToString());
				GUI.Box(new Rect(rect.x ,rect.y+interval*5,rect.width,interval*1),"plays : " + plays_all.ToString());
				if(GUI.Button(new Rect(rect.x ,rect.y + interval*6,rect.width,interval*1),"gunsmith"))
					guiStatus = 1; 
				if(GUI.Button(new Rect(rect.x ,rect.y+interval*7,rect.width,interval*1),"options"))
					guiStatus = 2;

		}
		
		else if(guiStatus == 1)
		{
			GUI.skin.box.fontSize = GUI.skin.button.fontSize = (int)(w/27);
			
			GUI.Box(new Rect(0,0,w,h),String.Empty);
			GUI.Box(new Rect(0,0,w,h),String.Empty);
			GUI.Box(new Rect(0,0,w,h),String.Empty);


			int gpl = gunPrice.Length;
			
			// With w = 1000, wepRatio 0.7 and wepBoxX 3, the grid is 700 wide and each button is
			// about 233 wide and h/5 tall.
			float btnBoxSectionW = wepRatio * w;
			float wepBoxW = btnBoxSectionW / wepBoxX;
			float wepBoxH = h / wepBoxY;
			for(int i = 0 ; i < gpl ; i ++)
			{
				// Fills the grid by columns: the column is i / wepBoxY and the row works out to i
				// % wepBoxY. With wepBoxY 5, slot 7 lands in column 1, row 2. Slots beyond
				// wepBoxX*wepBoxY spill into the detail column.
				if(GUI.Button(new Rect(wepBoxW*(i/wepBoxY),wepBoxH*i - wepBoxH*(i/wepBoxY)*wepBoxY, wepBoxW , wepBoxH)
				              ,gunName[gunIdNum[i]]+"\n"+gunPrice[gunIdNum[i]]+" $"))
					selecting = gunIdNum[i];
			}
			

			float btnBoxSectionBtnH = h/10;
			GUI.skin.box.alignment = TextAnchor.MiddleCenter;

			// The skin is shared, so the red text for back is set back to white straight after.
			GUI.skin.button.normal.textColor = Color.red;
			if(GUI.Button(new Rect(btnBoxSectionW , btnBoxSectionBtnH*0, w - btnBoxSectionW , btnBoxSectionBtnH), "back"))
				guiStatus = 0;
			GUI.skin.button.normal.textColor = Color.white;

			
			

			// The label also acts as the state check at the buy button; it is tested after the
			// price, so an upgraded gun shows UpGraded even when unaffordable.
			String upgrade = "upgrade";
			int price = int.Parse(gunPrice[selecting]);
			if(price > crntCash)
			{
				upgrade = "Not enough money";
				GUI.skin.button.normal.textColor = Color.red;
			}
			if(gunModBool[selecting])
			{
				upgrade = "UpGraded";
				GUI.skin.button.normal.textColor = Color.red;
			}
			GUI.Box(new Rect(btnBoxSectionW , btnBoxSectionBtnH*1, w - btnBoxSectionW, btnBoxSectionBtnH), gunName[selecting]);
			GUI.Box(new Rect(btnBoxSectionW , btnBoxSectionBtnH*2, w - btnBoxSectionW, btnBoxSectionBtnH*2), gunTex[selecting]);
			GUI.skin.box.alignment = TextAnchor.MiddleCenter;

			// Previews damage at 1.25 times; "40" shows 50.
			float dmgup = float.Parse(gunDmg[selecting])*1.25f;
			String dmg = "damage up" + "\n"+gunDmg[selecting] + "  > > >  "+dmgup;
			GUI.Box(new Rect(btnBoxSectionW , btnBoxSectionBtnH*4, w - btnBoxSectionW, btnBoxSectionBtnH*3),dmg);
			
			GUI.skin.box.alignment = TextAnchor.MiddleLeft;
			GUI.Box(new Rect(btnBoxSectionW , btnBoxSectionBtnH*7, w - btnBoxSectionW, btnBoxSectionBtnH), "my money : "+crntCash);
			GUI.Box(new Rect(btnBoxSectionW , btnBoxSectionBtnH*8, w - btnBoxSectionW, btnBoxSectionBtnH), "  Price  : "+gunPrice[selecting]);

			// Buys only while the label is still "upgrade", then stores the flag and the reduced
			// cash at once so they persist together.
			if(GUI.Button(new Rect(btnBoxSectionW , btnBoxSectionBtnH*9, w - btnBoxSectionW, btnBoxSectionBtnH),upgrade))
			{
				if(upgrade == "upgrade")
				{
					PlayerPrefs.SetInt("gunModBool_" + selecting,1);
					gunModBool[selecting] = true;
					crntCash -= int.Parse(gunPrice[selecting]);
					PlayerPrefs.SetInt("currentCash",crntCash);
					// Needs an AudioSource on this GameObject.
					audio.Play((ulong)over);
				}
				GUI.skin.button.normal.textColor = Color.white;
			}
			GUI.skin.button.normal.textColor = Color.white;
			
		}
		
		else if(guiStatus == 2)
		{
			GUI.skin = guiSkin;
			// Width reduces to 0.84*w, since the h terms cancel (0.8*1.75*0.6 = 0.84).
			Rect rect = new Rect(h*.02f,h*.05f,h*.8f*1.75f*(w/h*1)*.6f,h*.8f);
			// Five rows; several boxes sit at inter*4*0.8 so they overlap the last row.
			float inter = rect.height / 5;
			
			GUI.Box(new Rect(-10,-10,w+20,h+20),String.Empty);
			
			GUI.skin.box.alignment = TextAnchor.UpperCenter;
			GUI.Box(new Rect(rect.x,rect.y,rect.width,inter*4*.8f),strings[8]);

			
			GUI.skin.box.alignment = TextAnchor.MiddleCenter;
			GUI.Box(new Rect(rect.x,rect.y+inter/2,rect.width*.2f,inter),strings[18]);
			Rect rect2 = new Rect(rect.x + rect.width*.2f,rect.y + inter/2,rect.width*.8f,inter);
			GUI.Box(rect2,String.Empty);
			// Gives the slider track and thumb a bottom overflow of one third of the row height.
			GUI.skin.horizontalSlider.overflow.bottom = GUI.skin.horizontalSliderThumb.overflow.bottom = (int)(rect2.height/3);
			rect2.x = rect2.x + rect.width*.05f;
			rect2.y = rect2.y + rect2.height/3*.8f;
			rect2.width = rect2.width - rect.width*.05f*2;
			rect2.height = rect2.height/3;
			// Writes the slider value back every frame; a missing key reads 0 and the slider
			// clamps it to its 1 to 100 range.
			PlayerPrefs.SetFloat("aimSensi", GUI.HorizontalSlider(rect2, PlayerPrefs.GetFloat("aimSensi"), 1.0f, 100.0f));


			float menuH = inter*4*.8f - inter*2.5f;
			GUI.Box(new Rect(rect.x,rect.y+inter+inter/2,rect.width*.2f,menuH),strings[19]);
			float posX = rect.x + rect.width*.2f;
			float posY = rect.y + inter + inter/2;
			float width = rect.width*.8f;
			// Three aim-mode buttons; the stored mode is shown in brackets, and pressing one
			// stores its index 0 to 2.
			for(int i = 0 ; i < 3 ; i ++)
			{
				String str1=null;
				if(i == 0)
					str1 = strings[27];
				if(i == 1)
					str1 = strings[28];
				if(i == 2)
					str1 = strings[29];
					
				//[ qlt1 ]
				if(i==PlayerPrefs.GetInt("aimMode"))
					str1 = "[ "+ str1 + " ]";
			
				if(GUI.Button(new Rect(posX+width/3*i,posY,width/3,menuH),str1))
					PlayerPrefs.SetInt("aimMode",i);
			}
			
						
			if(GUI.Button(new Rect(rect.x,rect.y+inter*4*.8f+inter,rect.width,inter), strings[6]))
				guiStatus = 0;
			
			
			//sound volume
			GUI.Box(new Rect(rect.x,rect.y+inter+inter/2+menuH,rect.width*.2f,inter),strings[20]);
			Rect rect3 = new Rect(rect.x + rect.width*.2f, rect.y + inter+inter/2+menuH, rect.width*.8f, inter);
			GUI.Box(rect3,String.Empty);
			
			rect3.x = rect3.x + rect.width*.05f;
			rect3.y = rect3.y + rect3.height/3*.8f;
			rect3.width = rect3.width - rect.width*.05f*2;
			rect3.height = rect3.height/3;
			// Saved every frame and applied to AudioListener.volume at once; the 0.01 floor keeps
			// the slider from reaching silence.
			PlayerPrefs.SetFloat("soundVol", GUI.HorizontalSlider(rect3, PlayerPrefs.GetFloat("soundVol"), 0.010f, 1.0f));
			AudioListener.volume = PlayerPrefs.GetFloat("soundVol");
			



			
			//graphic quality
			GUI.Box(new Rect(rect.x,rect.y+inter*4*.8f,rect.width,inter),String.Empty);
			GUI.Box(new Rect(rect.x,rect.y+inter*4*.8f,rect.width*.2f,inter),strings[21]);
			// Buttons run low, middle, high from left to right and store 0 to 2, which Awake maps
			// to the same quality levels on the next launch.
			for(int i = 0 ; i < 3 ; i ++)
			{
				String str1=null;
				if(i == 0)
					str1 = strings[26];
				if(i == 1)
					str1 = strings[25];
				if(i == 2)
					str1 = strings[24];
					
				//[ qlt1 ]
				if(i==PlayerPrefs.GetInt("graphicQuality"))
					str1 = "[ "+ str1 + " ]";
			
				if(GUI.Button(new Rect(posX+width/3*i,rect.y+inter*4*.8f,width/3,inter),str1))
				{
					PlayerPrefs.SetInt("graphicQuality",i);
					if(i == 0)
						QualitySettings.currentLevel = QualityLevel.Fastest;
					if(i == 1)
						QualitySettings.currentLevel = QualityLevel.Fast;
					if(i == 2)
						QualitySettings.currentLevel = QualityLevel.Simple;
				}
			}
			

			
			// Opens placement mode; ShowHUD creates the draggable buttons that Update moves.
			if(GUI.Button(new Rect(rect.x + rect.width,h*.05f + rect.y*2,w - (rect.x + h*.8f*1.75f)*(w/h*1)*.6f,rect.height/4),strings[23]))
			{  
				guiStatus = 3;
				ShowHUD();
			}		
			// Language strings are applied only in Start, so the toggle reloads the current scene
			// instead of updating strings here.
			if(GUI.Button(new Rect(rect.x + rect.width ,h*.05f + rect.y*2 + rect.height/4,w - (rect.x + h*.8f*1.75f)*(w/h*1)*.6f,rect.height/4),"Language\nEN & JP"))
			{
				if(PlayerPrefs.GetInt("Language")==0)
					PlayerPrefs.SetInt("Language",1);
				else 
					PlayerPrefs.SetInt("Language",0);
				Application.LoadLevel(Application.loadedLevel);
			}
		}
		else if(guiStatus == 3)
		{
			
			// Stores the dragged positions before the buttons' parent object is destroyed.
			if(GUI.Button(new Rect(w/2-w*.2f/2,h/2-h*.2f/2,w*.2f,h*.2f),"Done"))
			{
				guiStatus = 2;
				SaveBtnPos();
				Destroy(GameObject.Find("removableObj"));
			}
			// Clears the saved positions and rebuilds the buttons at their defaults.
			if(GUI.Button(new Rect(w/2-w*.2f/2,h/2-h*.2f/2+h*.3f,w*.2f,h*.2f),"Default"))
			{
				ResetBtnPos();
			}
		}
		else if(guiStatus == -2)
		{
			// Two full-screen help pages: a tap moves from the first to the second, then back to
			// level select.
			if(GUI.Button(new Rect(0,0,w,h),helpTexs[0]))
				guiStatus = -3;
		}
		else if(guiStatus==-3)
		{
			if(GUI.Button(new Rect(0,0,w,h),helpTexs[1]) )
				guiStatus = 0;
		}
		else if(guiStatus==-4)
			GUI.Box(new Rect(w/5,h/3,w - w/5*2, h - h/3*2),"can't connect network\nplease turn on network connections");
		

	}
	


	
	public void Update()
	{
		// Eases guiPos toward a target at a rate tied to the frame time; the sign picks left shift
		// or rest.
		if(showStatistics)
			guiPos = Mathf.Lerp(guiPos, -((w-h*.8f*1.618f)/2-h*.05f),Time.deltaTime*5);
		else
			guiPos = Mathf.Lerp(guiPos, 0,Time.deltaTime*5);
		
		
		// Sets the base size of the pause button used just below.
		size = w * .06f;
		
		//control helper moving ( full )
		if(Input.touchCount > 0)
		{
			// Reads only the first touch. The fire button is checked first, then the aim button,
			// then pause, and the hit one is re-centred under the finger: at w = 1000, the fire
			// button becomes a 100 px square.
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved)
			{
				if(fBtn != null && fBtn.HitTest(touch.position))
					fBtn.pixelInset = new Rect(touch.position.x-w*.1f/2,touch.position.y - w*.1f/2,w *.1f,w *.1f);
				else if(adsBtnTex != null && adsBtnTex.HitTest(touch.position))
					adsBtnTex.pixelInset = new Rect(touch.position.x-w*.08f/2,touch.position.y - w*.08f/2,w *.08f,w *.08f);
				else if(pauseBtnTex != null && pauseBtnTex.HitTest(touch.position))
					pauseBtnTex.pixelInset = new Rect(touch.position.x-size*.8f/2,touch.position.y - size*.8f/2,size *.8f,size *.8f);
			}
		}
	}
	

	
	/// <summary>
	/// ShowHelp fills entry ii for each file, and the help screens read entries 0 and 1.
	/// </summary>
	public Texture2D[] helpTexs;
	/// <summary>
	/// Each download URL is fileUrls[ii] + fileNames[ii], so the two arrays run in parallel.
	/// </summary>
	public String[] fileUrls;
	public String[] fileNames;

	
	
	public GameObject rtcl;
	public Texture2D rtclTex;
	
	public Texture2D scopeTex;


	public GameObject joy;
	public GameObject joyBase;
	public GameObject fireBtn;
	public GameObject adsBtn;
	public GameObject ammoBg;
	public GameObject hpBg;
	public GameObject pauseBtn;
	GUITexture fBtn;
	GUITexture joyBaseGUI;
	GUITexture adsBtnTex;
	GUITexture ammoBtn;
	GUIText healthTxt;
	GUIText ammoTxt;
	Rect cPrev;
	Rect cNext;
	Rect reload;
	GUITexture pauseBtnTex;
	
	GUITexture joyGUI;
	Joystick stick;
	
	float size;
	
	/// <summary>
	/// Each help file is read from persistentDataPath, and missing files are downloaded there
	/// first. The last error seen decides between the notice and the help pages.
	/// </summary>
	public IEnumerator ShowHelp()
	{
		guiStatus=-1;

		// Not reset for each file, so one failure anywhere sends the whole run to the error
		// notice.
		String error		= null;
		for(int ii = 0 ; ii < fileNames.Length ; ii ++)
		{
			bool isBmAvailable	= false;
		
			String path = String.Format ("{0}/{1}", Application.persistentDataPath, fileNames[ii]);
			if(!File.Exists(path))
			{
				WWW www = new WWW(fileUrls[ii]+fileNames[ii]);
				yield return www;
				if(www.error == null)
				{
					// Caches the download so later runs skip the network.
					File.WriteAllBytes(path,www.bytes);
				}
				else
					error = www.error;
			}
			MonoBehaviour.print (error);
			// A file that is still missing after a failed download is skipped, leaving that help
			// entry unchanged.
			if(!File.Exists(path))
				continue;
			
			//load 
			byte[] bytes = File.ReadAllBytes(path);
			// LoadImage replaces these starting dimensions with the image's own size.
			Texture2D tex = new Texture2D(1024,476);
			isBmAvailable	= tex.LoadImage (bytes);
			if (isBmAvailable)
			{
				helpTexs[ii] = tex;// loaded
			} else { 
				error = "load bmp failed : " + ii;
			}
			MonoBehaviour.print (error);

		}
		
		if(!string.IsNullOrEmpty ( error ) ) 
		{
			guiStatus = -4;
			yield return new WaitForSeconds(3);
			guiStatus = 0;
		}
		else
			guiStatus = -2;
	}
	
	public void ShowHUD()
	{
		// Every created button is parented here, so Done and Default can remove them all with one
		// Find by this name.
		GameObject removableObject = new GameObject("removableObj");
		
		//calibration order  
		
		GameObject j = Instantiate(fireBtn) as GameObject;
		DontDestroyOnLoad(j);
		j.transform.parent = removableObject.transform;
		
		fBtn = j.guiTexture;
		// Default fire button: a square one tenth of the width, placed a quarter of the width from
		// the right edge.
		fBtn.pixelInset = new Rect(w- w*.25f,h*.3f,w*.1f,w*.1f);

		
		// A stored 0 means "no saved value", so a coordinate of exactly 0 falls back to the
		// default.
		if(PlayerPrefs.GetInt("FireBtnX") != 0 )
		{
			int i = PlayerPrefs.GetInt("FireBtnX");
			Rect rect = fBtn.pixelInset;
			rect.x = i;
			fBtn.pixelInset = rect;
		}
		if(PlayerPrefs.GetInt("FireBtnY") != 0 )
		{
			int i = PlayerPrefs.GetInt("FireBtnY");
			Rect rect = fBtn.pixelInset;
			rect.y = i;
			fBtn.pixelInset = rect;
		}
		
		GameObject j2 = Instantiate(adsBtn) as GameObject;
		DontDestroyOnLoad(j2);
		j2.transform.parent = removableObject.transform;
		adsBtnTex = j2.guiTexture;
		// The default aim button is 8% of the width, inset 1% from the right edge.
		adsBtnTex.pixelInset = new Rect(w-w*.08f-w*.01f,w*.05f,w*.08f,w*.08f);
		
		if(PlayerPrefs.GetInt("AdsBtnX") != 0 )
		{
			int i = PlayerPrefs.GetInt("AdsBtnX");
			Rect rect = adsBtnTex.pixelInset;
			rect.x = i;
			adsBtnTex.pixelInset = rect;
		}
		if(PlayerPrefs.GetInt("AdsBtnY") != 0 )
		{
			int i = PlayerPrefs.GetInt("AdsBtnY");
			Rect rect = adsBtnTex.pixelInset;
			rect.y = i;
			adsBtnTex.pixelInset = rect;
		}
                		
	}
	
	/// <summary>
	/// Coordinates are truncated to whole pixels; ShowHUD reads them back as x and y only, so size
	/// is not saved.
	/// </summary>
	public void SaveBtnPos()
	{
		PlayerPrefs.SetInt("FireBtnX",(int)fBtn.pixelInset.x);
		PlayerPrefs.SetInt("FireBtnY",(int)fBtn.pixelInset.y);
		PlayerPrefs.SetInt("AdsBtnX",(int)adsBtnTex.pixelInset.x);
		PlayerPrefs.SetInt("AdsBtnY",(int)adsBtnTex.pixelInset.y);

	}
	
	/// <summary>
	/// Zeros make ShowHUD use the defaults. The old buttons are destroyed and then recreated.
	/// </summary>
	public void ResetBtnPos()
	{
		PlayerPrefs.SetInt("FireBtnX",0);
		PlayerPrefs.SetInt("FireBtnY",0);
		
		PlayerPrefs.SetInt("AdsBtnX",0);
		PlayerPrefs.SetInt("AdsBtnY",0);
		
		Destroy(GameObject.Find("removableObj"));
		
		ShowHUD();
	}
}
