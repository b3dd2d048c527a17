/*
 * Sets up AdMob ads: copies the children-directed flag from ADXXX_Base onto any AdmobAdAgent in
 * the scene, then initializes the AdmobAd singleton with one banner and one interstitial ID.
 */
using UnityEngine;

public class ADXXX_Setup : MonoBehaviour
{
	public static bool AD_TEST = false;
	public static void Setup(){
        string[] admobBanners = new string[]{
            "YOUR_ADMOB_BANNER_UNIT_ID"
        };
		string[] admobInters = new string[]{
            "YOUR_ADMOB_INTERSTITIAL_UNIT_ID"
        };

		AdmobAdAgent admobAgent = GameObject.FindObjectOfType<AdmobAdAgent>();
		if(admobAgent != null){
			admobAgent.tagForChildrenDirectedTreatment = ADXXX_Base.GetTagForChildren();
		}

		// Integer Random.Range excludes its upper bound, so each pick is a valid index; with one
		// entry it is always 0.
		AdmobAd.Instance().Init(
			admobBanners[UnityEngine.Random.Range(0, admobBanners.Length)],
			admobInters[UnityEngine.Random.Range(0, admobInters.Length)]
		);
	}
}
