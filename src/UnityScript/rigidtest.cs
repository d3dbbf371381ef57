/*
 * Gives its rigidbody one backward 5000-unit push at start.
 */
using System;
using UnityEngine;

[Serializable]
public class rigidtest : MonoBehaviour
{

public virtual void Start()
{
    rigidbody.AddForce(-transform.forward * 5000);
}

public virtual void Update()
{
   
}

}
