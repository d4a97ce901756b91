// Stand-in for the ad SDK (namespaces FUGSDK and OBLELOR): no ad network is here, so it reports
// an advert as available, shows one by writing a line, and calls the closed callback at once.
using UnityEngine;

namespace FUGSDK
{
}

namespace OBLELOR
{
	public delegate void InterstitialClosedEvent ();
}

public class Ads
{
	public static readonly Ads Instance = new Ads ();

	public bool HasMoreApp ()
	{
		return true;
	}

	public void ShowMoreApp ()
	{
		Debug.Log ("Ads: more apps shown");
	}

	public bool HasIntersititial ()
	{
		return true;
	}

	public void ShowInterstitial (OBLELOR.InterstitialClosedEvent closed)
	{
		Debug.Log ("Ads: interstitial shown");
		closed ();
	}
}
