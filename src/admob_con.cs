/*
 * Shows and removes an AdMob bottom banner, preloads and shows an interstitial, and refreshes ads
 * on a timer. Every ad call except the interstitial request in Start is skipped while the "didiap"
 * pref is nonzero, and iap_con sets that pref to 1 after a purchase.
 */
using UnityEngine;
using Prime31;








[System.Serializable]
public class admob_con : MonoBehaviour{
	public bool allow_ad;
	public string banner_ad_id;
	public string inter_ad_id;
	
	public virtual new void Start(){
		AdMobAndroid.requestInterstitial(inter_ad_id);
	}
	
	public virtual void show_ad(){
		if(PlayerPrefs.GetInt("didiap")==0){
			// Screens wider than 900 pixels get the leaderboard size, and screens 900 pixels or
			// narrower get the standard banner.
			if(Screen.width>900){
				AdMobAndroid.createBanner(banner_ad_id,AdMobAndroidAd.IAB_LEADERBOARD,AdMobAdPlacement.BOTTOM_CENTER);
			}
			else{
				AdMobAndroid.createBanner(banner_ad_id,AdMobAndroidAd.BANNER,AdMobAdPlacement.BOTTOM_CENTER);
			}
			
		}
		
	}

	public virtual void destroy_ad(){
		if(PlayerPrefs.GetInt("didiap")==0){
			AdMobAndroid.destroyBanner();
		}
	}


	
	public virtual void show_inter_ad(){
		if(PlayerPrefs.GetInt("didiap")==0){
			if(AdMobAndroid.isInterstitialReady()){
				AdMobAndroid.displayInterstitial();
			}
			
		}
	}
	
	public virtual void ad_new(){
		if(PlayerPrefs.GetInt("didiap")==0){
			AdMobAndroid.refreshAd();
		}
	}

	public virtual new void Main(){
		// Once Main runs, ad_new first fires after 40 seconds and then repeats every 40 seconds.
		InvokeRepeating("ad_new",40,40);
	}
}
