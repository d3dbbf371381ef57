/*
 * Controls a ragdoll: DeadFX_0 makes it physical, DeadFX_1 picks its texture, and DeadFX_2 applies
 * a directed hit force and then freezes and hides the body.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DeadBody : MonoBehaviour{
	public AudioClip[] deadShout;
	public Texture2D[] tex;
	public GameObject skin;
	public Rigidbody[] bodyPart;
	public GameObject bldFx;
	
	void DeadFX_0(Vector3 vel){
		// Undoes the zero scale that DeadFX_2 sets on part 0.
		bodyPart[0].gameObject.transform.localScale = Vector3.one;
		for(int i=0;i<bodyPart.Length;i++)
		{
			bodyPart[i].isKinematic = false;
			bodyPart[i].WakeUp();
		}
		audio.PlayOneShot(deadShout[Random.Range(0,deadShout.Length)],0.5f);
		bodyPart[1].AddForce(120*vel);
		bodyPart[6].AddForce(120*vel);
	}
	
	void DeadFX_1(int texNum){
		skin.renderer.material.mainTexture = tex[texNum];
	}
	
	IEnumerator DeadFX_2(float[] deadInf){
		// Index 1 scales the force, index 0 selects the case, and indices 2 and 3 give the x and z
		// direction.
		deadInf[1] = Mathf.Clamp(deadInf[1],0,20);	//Anti-Accident//
		Vector3 deadDotF;
		// Case 0 shrinks part 0, spawns the blood effect and pushes parts 8 and 10 the opposite
		// way.
		if( deadInf[0] == 0 ){
			bodyPart[0].AddForce(90*new Vector3(deadInf[2],0,deadInf[3])*deadInf[1]);
			deadDotF = 70*new Vector3(deadInf[2],0,deadInf[3])*deadInf[1];
			bodyPart[8].AddForce(-deadDotF);
			bodyPart[10].AddForce(-deadDotF);
			bodyPart[0].gameObject.transform.localScale = Vector3.zero;
			Instantiate(bldFx,bodyPart[0].gameObject.transform.position,Quaternion.identity);
		}else if( deadInf[0] == 1 ){
			bodyPart[1].AddForce(180*new Vector3(deadInf[2],0,deadInf[3])*deadInf[1]);
		}else if( deadInf[0] == 2 ){
			deadDotF = 70*new Vector3(deadInf[2],0,deadInf[3])*deadInf[1];
			bodyPart[8].AddForce(deadDotF);
			bodyPart[10].AddForce(deadDotF);
		}
		// After 6.5 seconds in total, all parts are frozen and the object is deactivated.
		yield return new WaitForSeconds(0.5f);
		yield return new WaitForSeconds(6);
		for(int i=0;i<bodyPart.Length;i++){
			bodyPart[i].isKinematic = true;
			bodyPart[i].Sleep();
		}
		gameObject.active = false;
	}
}
