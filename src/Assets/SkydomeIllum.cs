/*
 * Applies the inspector colour to this object's material once, on Awake.
 */
using UnityEngine;

[System.Serializable]
public class SkydomeIllum : MonoBehaviour
{
	public Color color;
	public virtual void Awake()
	{
		renderer.material.color = color;
	}
}
