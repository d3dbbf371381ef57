using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class rigidtest : MonoBehaviour
{

public  rigidtest()
{
    
}

public virtual void Start()
{
    rigidbody.AddForce(-transform.forward * 5000);
}

public virtual void Update()
{
   
}

}
