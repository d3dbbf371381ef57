// Stand-in of the ad plug-in's interstitial object: made in the first scene and kept across scenes, it
// prints the calls instead of loading or showing an ad.
using UnityEngine;

[System.Serializable]
public class AdmobVNTISInterstitialObject : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void loadInterstitial()
	{
		print("ad: loadInterstitial");
	}

	void displayInterstitial()
	{
		print("ad: displayInterstitial");
	}
}
