/*
 * Holds one arena's round state in static fields that other scripts read and change: wave, cash,
 * kills, score, zombie counters, difficulty values, and references to the player and zombies.
 * Awake resets all of it and records the instance, which WaveEnd later needs to spawn the wave
 * message. FindPlayers and FindZombies refill the lookup arrays from the live scene, while AddCash
 * and WaveEnd advance score and difficulty.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GameManager : MonoBehaviour{
	public GameObject waveMesPrefab;	//SupplyMessage prefab for "wave N"//
	public static int wave;
	public static int cash;
	public static int kills;
	public static int score;
	public static int deadZomCount;
	public static int instZomCount;
	public static int zomMaxCount;
	public static int zomDeadLmt;
	public static float zomSkillMin;
	public static float zomSkillMax;
	public static float zomCrwRatio;
	public static Player_single playerScr;
	public static Transform playerTf;
	public static Transform playerAimingPos;
	public static Transform[] human;
	public static Transform[] zombies;
	public static bool[] zombiesCrw;
	public static GUIText spdTxt;
	public static GUIText stmTxt;
	private static GameManager manager;
	
	void Awake(){
		manager = this;
		wave = 1;
		// Static fields outlive a scene, so every counter and difficulty value is reset here, and
		// each arena load starts again from wave 1.
		cash = kills = score = deadZomCount = instZomCount = 0;
		zomMaxCount = 6;
		zomDeadLmt = 10;
		zomSkillMin = 1;
		zomSkillMax = 2;
		zomCrwRatio = 0.1f;
		// Needs the Player_single to exist already; with none, the player fields keep their old
		// values.
		FindPlayers();
		zombies = new Transform[0];
		zombiesCrw = new bool[0];
		float w = Screen.width;
		float h = Screen.height;
		spdTxt = MakeText("spdTxt",new Vector2(w*0.0075f,h*0.7f),w);
		stmTxt = MakeText("stmTxt",new Vector2(w*0.0075f,h*0.64f),w);
	}
	
	GUIText MakeText(string objName,Vector2 pos,float w){
		GameObject obj = new GameObject(objName);
		obj.layer = 9;
		GUIText txt = (GUIText)obj.AddComponent(typeof(GUIText));
		txt.pixelOffset = pos;
		// The font size is 3% of screen width, for example 24 on an 800-pixel screen.
		txt.fontSize = (int)(w*0.03f);
		return txt;
	}
	
	public static void FindPlayers(){
		Player_single[] players = (Player_single[])FindObjectsOfType(typeof(Player_single));
		if(players.Length == 0) return;
		playerScr = players[0];
		playerTf = playerScr.transform;
		playerAimingPos = playerScr.aimingPos;
		human = new Transform[]{playerTf};
	}
	
	public static void FindZombies(){
		Zombie_normal[] zoms = (Zombie_normal[])FindObjectsOfType(typeof(Zombie_normal));
		zombies = new Transform[zoms.Length];
		zombiesCrw = new bool[zoms.Length];
		for(int i=0;i<zoms.Length;i++){
			zombies[i] = zoms[i].transform;
			zombiesCrw[i] = zoms[i].crw;
		}
	}
	
	public static void AddCash(int amount,int multiplier){
		cash += amount*multiplier;
		// Only a positive amount counts as a kill and adds to score; a zero or negative amount
		// changes only cash.
		if(amount > 0){	//a kill's pay//
			kills++;
			score += amount*multiplier;
		}
	}
	
	public static void WaveEnd(){
		wave++;
		deadZomCount = 0;
		instZomCount = 0;
		zomDeadLmt += 5;
		zomSkillMin += 0.25f;
		zomSkillMax += 0.5f;
		// After the first wave end, wave is 2, zomDeadLmt is 15, skill runs from 1.25 to 2.5 and
		// the ratio is 0.15. The ratio reaches its 0.5 cap after 8 wave ends.
		zomCrwRatio = Mathf.Clamp(zomCrwRatio+0.05f,0,0.5f);
		// Needs Awake to have run, since manager is set there.
		GameObject mes = (GameObject)Instantiate(manager.waveMesPrefab);
		mes.guiText.text = "wave " + wave;
	}
}
