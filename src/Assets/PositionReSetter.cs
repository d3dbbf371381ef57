/*
 * Every two seconds, pushes this object to x = 9999 while keeping its y and z.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PositionReSetter : MonoBehaviour
{
	public virtual IEnumerator Start()
	{
		Transform mtf = transform;
		while (true)
		{
			Vector3 pos = mtf.position;
			pos.x = 9999f;
			mtf.position = pos;
			yield return new WaitForSeconds(2f);
		}
	}
}
