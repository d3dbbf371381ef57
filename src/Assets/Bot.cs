/*
 * Drives a NavMeshAgent soldier on team A or B that hunts the zombies listed in GameManager, aims
 * a detached spine at them, fires hitscan shots, reloads by swapping between two guns and regains
 * health after damage. Start sets up team, textures and skill scaling, then calls FindTarget once
 * a second, which picks the nearest visible zombie and sets fire, aimTg, tgDist and dest. Update
 * reads that shared state every frame to turn the spine, animate legs, fire shots and steer the
 * agent. Fire and Reload run as coroutines and share mag and isReloading.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Bot : MonoBehaviour{
	public int skill = 3;
	private float effectiveRange = 70;
	public GameObject marker;
	public GameObject[] guns;
	public float[] gunRate = new float[]{800,600};
	public int gunNum;
	private int myIndex;
	private int myTeam;
	private string enemyTag = "B";
	public float aimSpd = 6;
	private float dmg = 10;
	public float hp = 100;
	private float hpRegen;
	public int mag = 31;
	private bool isReloading;
	public GameObject bld;
	public GameObject ragDoll;
	public Transform armTf;
	public GameObject bodyMesh,gasMask;
	public Texture2D[] teamTexA,teamTexB;
	public AudioClip[] fireSfx;
	public Transform flash;
	private bool fire;
	private int mask = ~8192;
	public Transform[] tgs,allys,rndPos;
	public Transform aimTg;
	private int tgNum = -1;
	public Vector3 aimPos;
	public Transform hip,spn;
	public Transform[] legs;
	public float[] legsAng;
	public Transform dest;
	private Transform mtf;
	private NavMeshAgent agent;
	private float nextFire = 0;
	private float dTime;
	private float tgDist;
	private bool isFire;
	private bool isDead;
	private float lastEncounter;
	private bool inVerse;
	public float posSetInterval = 1;
	public int rndPosNum;
	public bool reSpawned;
	private float aimOfs = 0;
	
	IEnumerator Start(){		
		yield return null;
		// The spine is unparented so Update can place it at the body position plus a fixed offset
		// each frame and turn it independently of the body.
		spn.parent = null;
		GameManager.FindPlayers();
		mtf = transform;
		agent = (NavMeshAgent)GetComponent(typeof(NavMeshAgent));
		dest = mtf;
		int i;
		// Rest pitch of each leg, which Update eases back to while standing still.
		for(i=0;i<legs.Length;i++) legsAng[i] = legs[i].localEulerAngles.x;
		yield return new WaitForSeconds(2);//Wait for manager initialization!
		string spnTag = "SpawnerA";
		string rndTag = "RndPosA";
		if(Random.value <= 0.5f) Destroy(gasMask);	//Destroy GasMask//
		if(gameObject.tag == "B"){
			myTeam = 1;
			enemyTag = "A";
			spnTag = "SpawnerB";
			rndTag = "RndPosB";
			bodyMesh.renderer.material.mainTexture = teamTexB[Random.Range(0,teamTexB.Length)];//Set the Texture//
			GameObject markerObj = (GameObject)Instantiate(marker);
			markerObj.transform.parent = mtf;
			markerObj.transform.localPosition = Vector3.zero;
		}else bodyMesh.renderer.material.mainTexture = teamTexA[Random.Range(0,teamTexA.Length)];//Set the Texture//
		GameObject[] rndPosObjs = GameObject.FindGameObjectsWithTag(rndTag);//Find Random Position transform objects from scene//
		rndPos = new Transform[rndPosObjs.Length];
		for(i=0;i<rndPos.Length;i++){	//Add Random Position transform objects//
			rndPos[i] = rndPosObjs[i].transform;
		}
		// Skill 3 keeps the base values; skill 6 doubles aimSpd to 12 and range to 140, and the
		// agent speed of 12 is clamped to 10.
		aimSpd *= skill/3.0f;
		effectiveRange *= skill/3.0f;
		agent.speed = Mathf.Clamp(6*(skill/3.0f),6,10);
		// Staggers bots by index, so index 4 starts searching 1 second after index 0.
		yield return new WaitForSeconds(myIndex*0.25f);
		StartCoroutine(rndPosNumSet());	//Random Destination chenger Coroutine
		aimTg = GameManager.playerAimingPos;
		while(true){	//SearchEnemy
			FindTarget();
			// Random extra aim height of 0 to 1.25, added above the 1.7 base height in Update.
			aimOfs = Random.Range(0,1.25f);
			yield return new WaitForSeconds(1);
		}
	}
	
	IEnumerator rndPosNumSet(){	//Random Destination chenger Coroutine
		while(true){
			rndPosNum = Random.Range(0,rndPos.Length);
			yield return new WaitForSeconds(posSetInterval);
		}
	}
	
	void SetMyIndex(int num){myIndex = num;}
	
	void Update(){
		if(!mtf) return;
		spn.position = mtf.position;
		spn.position += new Vector3(0.0155f,0.19319f,0.0409f);
		dTime = Time.deltaTime;
		if(isDead){	//Respawn control
			lastEncounter += dTime;
			if(!inVerse){
				// With skill 3 the threshold is 22 seconds; after that a single 20% roll either
				// sets inVerse or restarts the count, and index 0 never sets it.
				if(lastEncounter > 5*skill+7){
					if(myIndex != 0 && Random.value <= 0.2f){	//Percentage sectioning
						inVerse = true;
					}else lastEncounter = 0;
				}
			}else{
				// inVerse then lasts skill*2+4 more seconds, 10 for skill 3.
				if(lastEncounter-(5*skill+7) > skill*2+4){	//Respawn cooling time setting
					inVerse = false;
					lastEncounter = 0;
				}
			}
		}
		// Regeneration of 7.5 hp per second starts only after the 7.5 second delay set by
		// ApplyDamage, so going from 50 to 100 takes about 6.7 seconds more.
		if(0 < hpRegen) hpRegen -= dTime;
		else{
			hp += dTime*7.5f;
			if(hp>100) hp = 100;
		}
		Vector3 spnAng = spn.eulerAngles;
		// The 12.7 degree pitch is removed before aiming and added back at the end of Update, so
		// the slerp works on the unoffset aim direction.
		spnAng.x -= 12.7f;
		spn.eulerAngles = spnAng;
		Vector3 a;
		// A nonzero aimPos.x overrides targeting; FindTarget clears it every second.
		if(aimPos.x!=0) a = aimPos;
		else if(aimTg){
			if(tgNum != -1){
				// Targets flagged in GameManager.zombiesCrw are aimed near their base instead of
				// 1.7 up.
				if((GameManager.zombiesCrw[tgNum])) a = aimTg.position+new Vector3(0,aimOfs*0.1f,0);
				else a = aimTg.position+new Vector3(0,1.7f+aimOfs,0);
			}else a = aimTg.position+new Vector3(0,1.7f+aimOfs,0);
		}else{
			a = GameManager.playerAimingPos.position;
			a.y = mtf.position.y;
		}
		spn.rotation = Quaternion.Slerp(spn.rotation,Quaternion.LookRotation(a-mtf.position), aimSpd*dTime);
		int xz = 1;
		Vector3 hipAng = hip.localEulerAngles;
		// When the spine faces more than 90 degrees away from the body, the hip turns 180 and the
		// run animation plays backwards.
		if(Mathf.Abs(Mathf.DeltaAngle(Mathf.DeltaAngle(mtf.eulerAngles.y,spn.eulerAngles.y),0))>90){
			hipAng.y = 180;
			hip.localEulerAngles = hipAng;
			xz = -1;
		}else{
			hipAng.y = 0;
			hip.localEulerAngles = hipAng;
		}
		// Negative speed would play from time 0 at once, so reverse playback starts from the
		// clip's end.
		if(xz == -1){if(animation["run"].time == 0) animation["run"].time = animation["run"].length;}
		float speed = agent.velocity.magnitude*0.55f*xz;
		if(Mathf.Abs(speed)>0.1f){
			animation["run"].speed = speed;
			animation.Blend("run",1,0.2f);
		}else{
			animation.Stop();
			int i;
			for(i=0;i<legs.Length;i++){
				Vector3 legAng = legs[i].localEulerAngles;
				legAng.x = Mathf.LerpAngle(legs[i].localEulerAngles.x,legsAng[i],dTime*10);
				legs[i].localEulerAngles = legAng;
			}
		}
		if(fire && Time.time>nextFire){
			// At 800 rounds per minute that is 13.3 shots a second, one every 0.075 seconds.
			nextFire = Time.time + 1/(gunRate[gunNum]/60.0f);
			isFire = true;
			// Fire runs up to its first yield during StartCoroutine, so its raycast uses the
			// jittered spine; the original angles are then restored.
			Vector2 recoil = new Vector2(spn.eulerAngles.x,spn.eulerAngles.y);
			spnAng = spn.eulerAngles;
			spnAng.x += Random.Range(-1.5f,1.5f);
			spn.eulerAngles = spnAng;
			spnAng = spn.eulerAngles;
			spnAng.y += Random.Range(-1.5f,1.5f);
			spn.eulerAngles = spnAng;
			StartCoroutine(Fire());
			spnAng = spn.eulerAngles;
			spnAng.x = recoil.x;
			spn.eulerAngles = spnAng;
			spnAng = spn.eulerAngles;
			spnAng.y = recoil.y;
			spn.eulerAngles = spnAng;
		}else isFire = false;
		spnAng = spn.eulerAngles;
		spnAng.x += 12.7f;
		spn.eulerAngles = spnAng;
		SetDest();
	}
	
	IEnumerator Fire(){
		if(mag <= 0){
			if(!isReloading) StartCoroutine(Reload());
			isFire = false;
			yield break;
		}else mag--;
		audio.PlayOneShot(fireSfx[gunNum],0.3f);
		// Hit chance falls with distance: with range 70 and tgDist 35 it is 0.5, clamped between
		// 10/70 and 60/70.
		if(Mathf.Clamp((effectiveRange-tgDist)/effectiveRange,10/effectiveRange,(effectiveRange-10)/effectiveRange)>Random.value){
			RaycastHit hit0;
			if(Physics.Raycast(spn.position,spn.forward,out hit0,Mathf.Infinity,mask)){
				Collider hit0Col = hit0.collider;
				if(hit0Col.tag == enemyTag){
					Vector3 hit0Point = hit0.point;
					Instantiate(bld,hit0Point, Quaternion.identity);
					// Damage, a random value, shooter index and shooter x and z.
					float[] dmgInf = new float[]{dmg,Random.Range(0.05f,5f),myIndex,mtf.position.x,mtf.position.z};
					hit0Col.gameObject.SendMessage("ApplyDamage",dmgInf);
				}
			}
		}
		flash.active = true;
		flash.localEulerAngles = new Vector3(338.1753f,319.86f,42.68156f)+new Vector3(Random.Range(-3f,4f),Random.Range(-3f,3f),Random.Range(-3f,3f));
		yield return new WaitForSeconds(0.1f);
		// Another shot within 0.1 seconds leaves the flash visible.
		if(!isFire) flash.active = false;
	}
	
	IEnumerator Reload(){
		bool nb = true;
		isReloading = true;
		// The arm is lowered to 48.5 degrees, the guns are swapped, and then it is raised again
		// before mag is refilled.
		while(Mathf.Abs(Mathf.DeltaAngle(armTf.localEulerAngles.x,48.5f))>3)
		{
			Vector3 armAng = armTf.localEulerAngles;
			armAng.x = Mathf.LerpAngle(armTf.localEulerAngles.x,48.5f,dTime*4);
			armTf.localEulerAngles = armAng;
			yield return null;
		}
		if(guns[0].active == nb){
			guns[0].active = false;
			guns[1].active = true;
			gunNum = 1;
		}else{
			guns[0].active = true;
			guns[1].active = false;
			gunNum = 0;
		}
		while(Mathf.Abs(Mathf.DeltaAngle(armTf.localEulerAngles.x,12.57325f))>3)
		{
			Vector3 armAng = armTf.localEulerAngles;
			armAng.x = Mathf.LerpAngle(armTf.localEulerAngles.x,12.57325f,dTime*4);
			armTf.localEulerAngles = armAng;
			yield return null;
		}
		mag = 31;
		isReloading = false;
	}
	
	void SetDest(){
		// While reloading or with no destination, the bot heads for the player.
		if(dest && !isReloading) agent.SetDestination(dest.position);
		else{
			dest = GameManager.playerTf;
			agent.SetDestination(dest.position);
		}
	}
	
	void FindTarget(){
		aimPos.x = 0;
		float minTgL = Mathf.Infinity;
		Transform finalTarget = null;
		if(mag != 0){
		Vector3 forward = spn.TransformDirection(Vector3.fwd);
		Vector2 myPos = new Vector2(mtf.position.x,mtf.position.z);
		Vector3 myPosEye = mtf.position;
		myPosEye.y += 1.5f;
		Transform ene;
		int i;
		for(i=0;i<GameManager.zombies.Length;i++)
		if(GameManager.zombies[i] && GameManager.zombies[i].gameObject.active){
			Vector2 tgPos;
			Vector3 tgPosEye;
			ene = GameManager.zombies[i];
			Vector3 toTg = ene.position - myPosEye;
			// Right after a respawn, targets behind the bot are also considered.
			if( Vector3.Dot(forward,toTg)>0 || reSpawned){
				tgPos = new Vector2(ene.position.x,ene.position.z);
				tgPosEye = ene.position;
				tgPosEye.y += 1.5f;
				tgDist = Vector2.Distance(myPos,tgPos);
				if(minTgL > tgDist){
					RaycastHit hit1;
					// Only an unblocked line of sight counts; the mask also drops layer 8.
					if(!(Physics.Linecast(myPosEye,tgPosEye,out hit1,~((1 << 8)|~mask)))){
						minTgL = tgDist;
						finalTarget = ene;
						tgNum = i;
					}
					Debug.DrawLine(myPosEye,tgPosEye,Color.blue);
				}
			}
		}
		}
		if(finalTarget){
			// Below 51 hp the bot keeps aiming at the target but stops moving toward it.
			if(hp > 50) dest = finalTarget;
			aimTg = finalTarget;
			tgDist = minTgL;
			fire = true;
			lastEncounter = 0;
		}else{
			// With no target and fewer than 18 rounds left, the bot empties the magazine and
			// forces a reload.
			if(mag < 18)
			{
				mag = 0;
				if(!isReloading) StartCoroutine(Reload());
			}
			fire = false;
		}
	}
	void OnTriggerEnter(Collider hit){
		// Area triggers only redirect aim while the bot is not firing.
		if(fire) return;
		string trgTag = "AreaTrgA";
		if(enemyTag == "A") trgTag = "AreaTrgB";
		if(inVerse){	//Ally is contrarity//
			if(trgTag == "AreaTrgA") trgTag = "AreaTrgB";
			else trgTag = "AreaTrgA";
		}
		if(hit.tag == trgTag) aimTg = hit.transform.parent;
	}
	
	void ApplyDamage(float[] dmgInf){
		// Once hp has gone below zero, further damage is ignored.
		if(hp < 0) return;
		hp -= dmgInf[0];
		hpRegen = 7.5f;
		if(hp < 0) isDead = true;
	}
	
	IEnumerator Respawn(Vector3 killPos){
		fire=false;
		GameObject doll = (GameObject)Instantiate(ragDoll, mtf.position, spn.rotation);
		doll.animation["run"].time = animation["run"].time;
		yield return null;
		doll.rigidbody.AddTorque(Vector3.up*Random.Range(-300f,300f));
		// The push away from the kill point is capped at length 6, so 1800 at most.
		doll.rigidbody.AddForce(Vector3.ClampMagnitude(mtf.position-killPos,6)*300);
		if(myTeam == 1) doll.SendMessage("TeamB",bodyMesh.renderer.material);
		else doll.SendMessage("TeamA",bodyMesh.renderer.material);
		spn.position = mtf.position;
		spn.position += new Vector3(0.01550865f,0.1931985f,0.04090882f);
		float timer = 3;
		reSpawned = true;
		// For 3 seconds hp is held at 100 and the bot stays where it is.
		while(timer > 0){
			timer -= dTime;
			hp = 100;
			dest = mtf;
			yield return null;
		}
		reSpawned = false;
	}
}
