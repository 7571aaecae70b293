/*
 * Shows a full-screen house ad whose list comes from a form post of game_id and platform, parsed
 * as JSON into ad_o, with each picture downloaded as a texture. The list, textures and last-shown
 * time sit in static fields, so a later instance reuses them and moves on to the next ad only
 * after more than 100 seconds. While an ad is up, taps are read by raycast in Update.
 */
using UnityEngine; 
using System.Collections;


/// <summary>
/// 
/// 遊戲內廣告系統 v2.07
/// 
/// 
/// 
/// 使用方法
/// 
/// 1.將此Script拖曳到Main Camera內
/// 
/// 2.將ad_all、ad_plane、close_button拖曳到編輯器中對應的欄位
/// 
/// 3.在game_id上面給予專屬遊戲ID
/// 
/// </summary>




[System.Serializable]
public class lduniad : MonoBehaviour{
	public string game_id;

	
	public string game_platform="android";
	
	public string ad_url="http://ads.example/ad_list.php";
	
	public GameObject ad_all;
	public GameObject ad_plane;
	public GameObject close_button;
	public GameObject next_button;
	public GameObject pre_button;
	
	
	public ad_o ad_show;
	public int tried=0;
	
	
	public UICamera uicamera;
	

	[System.NonSerialized]
	public static Texture2D[] ad_tex;
	[System.NonSerialized]
	public static bool[] is_ad_in_download;
	

	[System.NonSerialized]
	public static ad_o ad_info_cache;
	[System.NonSerialized]
	public static int cur_ad_id;
	public bool is_showed=false;
	
	[System.NonSerialized]
	public static float ad_time;
	
	
	
	
	public virtual new void Start(){
		
		ad_all.SetActive(false);
		uicamera=FindObjectOfType<UICamera>();
		
		if(Application.platform==RuntimePlatform.Android){game_platform="android";}
		else{game_platform="ios";}
		
		if(ad_info_cache==null){
			StartCoroutine_Auto(download_ad_info());
		}
		else{
			print("show ad cache!");
						
			// With ad_time at 50 and Time.time at 200, 50 < 100 holds and the next ad is shown.
			if(ad_time<Time.time-100){
				change_ad();
			}			
		}
	}
	
	
	public virtual new void Update(){
		
		if(Input.GetMouseButtonUp(0)) {
			Ray ray = this.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
 
			// Only colliders within 100 units of this camera count. Next and previous wrap around,
			// so with 3 ads, next from 2 goes to 0 and previous from 0 goes to 2.
			if(Physics.Raycast(ray,out hit,100)) {
				if(hit.collider.gameObject==ad_plane){
					open_ad_url();
				}
				else if(hit.collider.gameObject==close_button){
					close_ad();
				}
				else if(hit.collider.gameObject==next_button){
					cur_ad_id++;
					if(cur_ad_id>=ad_info_cache.ad.Length)cur_ad_id=0;
					show_ad();
				}
				else if(hit.collider.gameObject==pre_button){
					cur_ad_id--;
					if(cur_ad_id<0)cur_ad_id=ad_info_cache.ad.Length-1;
					show_ad();
				}
			}
		}
	}
	
	public virtual IEnumerator download_ad_info(){
		
		WWWForm form = new WWWForm();
		form.AddField("game_id", game_id);
		form.AddField("platform", game_platform);
		
		WWW w = new WWW(ad_url, form);
		
		yield return w;

		
		
		if (string.IsNullOrEmpty(w.error)){
			print(w.text);
			
			ad_show = JsonUtility.FromJson<ad_o>( w.text );
			
			if(ad_show!=null){
				ad_info_cache=ad_show;
				
				ad_tex = new Texture2D[ad_info_cache.ad.Length];
				is_ad_in_download = new bool[ad_info_cache.ad.Length];
				
				for(int i=0;i<ad_info_cache.ad.Length;i++){
					StartCoroutine_Auto(download_ad_texture(ad_info_cache.ad[i].pic,i));
				}
				
				
			}
			
		}
	}
	
	
	
	public virtual IEnumerator download_ad_texture(string url,int id){					
		// The flag stops show_ad from starting a second download of the same picture. It is
		// cleared even when the download fails, so a later show_ad can retry.
		is_ad_in_download[id]=true;
		
		
		WWW www = new WWW(url);
		yield return www;
		if(string.IsNullOrEmpty(www.error) && www.texture){
			if(!ad_tex[id])print("add ad tex!");
			ad_tex[id] = www.texture;
		}
		is_ad_in_download[id]=false;
	}
	
	
	public virtual void change_ad(){
		cur_ad_id++;
		if(cur_ad_id>=ad_tex.Length)cur_ad_id=0;
		show_ad();
	}
	
	public virtual void show_ad(){
		
		if(ad_info_cache.ad.Length>0){
			// A missing texture starts its download if none is already running, and the ad is then
			// skipped for the next one. tried counts these skips across calls, and skipping stops
			// once it reaches the ad count.
			if(!ad_tex[cur_ad_id]){
				if(!is_ad_in_download[cur_ad_id])StartCoroutine_Auto(download_ad_texture(ad_info_cache.ad[cur_ad_id].pic,cur_ad_id));
				tried=tried+1;
				if(tried<ad_info_cache.ad.Length)change_ad();
			}
			else{
				ad_time=Time.time;
				// Disabling the UICamera keeps NGUI from taking taps meant for the ad; close_ad
				// turns it back on.
				uicamera.enabled=false;
				ad_all.SetActive(true);
				is_showed=true;
				ad_plane.GetComponent<Renderer>().material.mainTexture=ad_tex[cur_ad_id];
			}
		}
		
		
	}
	
	
	public virtual void check_ad(){
		bool full=true;
		
		if(ad_tex!=null){
			foreach(Texture2D tex in ad_tex){
				if(!tex)full=false;
			}
		}
		else{full=false;}
		
		// Shows an ad only when every texture is loaded, this instance has not shown one, and more
		// than 200 seconds have passed since the last. With ad_time at 0, that means Time.time
		// must be above 200.
		if(full && !is_showed && ad_time<Time.time-200){
			show_ad();
		}
	}
	
	
	public virtual void open_ad_url(){
		Application.OpenURL(ad_info_cache.ad[cur_ad_id].url);
	}
	
	public virtual void close_ad(){
		uicamera.enabled=true;
		ad_all.SetActive(false);
	}
	
	public virtual new void Main(){}
}
