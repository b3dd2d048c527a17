// Stand-in for the ad plug-in (ADXXX_Base and its AdMob agent): prints what it is asked and shows no ads.
using UnityEngine;

public class ADXXX_Base : MonoBehaviour
{
	/// <summary>The child-directed setting; the host or a test sets it.</summary>
	public static bool tagForChildren;
	public static bool GetTagForChildren() => tagForChildren;
}
public class AdmobAdAgent : MonoBehaviour { public bool tagForChildrenDirectedTreatment; }
public class AdmobAd
{
	static AdmobAd instance = new AdmobAd();
	public static AdmobAd Instance() => instance;
	public void Init(string bannerUnitId, string interstitialUnitId) => Debug.Log("AdMob init " + bannerUnitId + " " + interstitialUnitId);
}
