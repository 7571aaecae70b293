/*
 * Runs Google Play in-app billing, keeping the buy buttons hidden until billing is reported
 * supported and buying iap_item_id entries by index. Each success is mapped back to an index,
 * rewarded through main_ui, recorded in the "didiap" pref and then consumed so the item can be
 * bought again.
 */
using UnityEngine;
using Prime31;



[System.Serializable]
public class iap_con : MonoBehaviour{
	public GameObject iab_button;
	public GameObject onsale_button;
	
	public string product_key;
	public string[] iap_item_id;
	
	public AudioClip iap_succes_sound;
	public AudioClip iap_failed_sound;
	
	public main_ui main_ui;
	
	public GameObject mask;
	
	public int iap_id;
	
	public bool isready;
	
	
	
	public virtual new void Start(){
		
		iap_id=99;
		iab_button.SetActive(false);
		onsale_button.SetActive(false);
		
		isready=false;
		GoogleIAB.billingSupportedEvent+=iap_ready;
		GoogleIAB.purchaseSucceededEvent+=iap_con_paid;
		GoogleIAB.init(product_key);
	}
	
	/// <summary>
	/// Unsubscribes from the billing events so they stop calling this component after it is
	/// destroyed.
	/// </summary>
	public virtual void OnDestroy(){
		GoogleIAB.billingSupportedEvent-=iap_ready;
		GoogleIAB.purchaseSucceededEvent-=iap_con_paid;
	}
	
	
	public virtual void iap_ready(){
		
		isready=true;
		iab_button.SetActive(true);
		onsale_button.SetActive(true);
		
	}
	
	public virtual  void app_do_iap(int id){
		if(isready){
			GoogleIAB.purchaseProduct(iap_item_id[id]);
		}
	}
	
	
	/// <summary>
	/// iap_id starts at the sentinel 99, so an unknown productId matches no branch and grants
	/// nothing, and with duplicate ids the last index wins. Indexes 0-5 pass fixed values to
	/// select_iap, and 6-8 pass sale slots 0-2 to ui_onsale.
	/// </summary>
	public virtual void com_iap(string productId){
		
		iap_id=99;
		
		for(int i=0;i<iap_item_id.Length;i++){
			if(iap_item_id[i]==productId) iap_id=i;
		}
		
		if(iap_id==0){
			main_ui.select_iap(199);
		}
		else if(iap_id==1){
			main_ui.select_iap(499);
		}
		else if(iap_id==2){
			main_ui.select_iap(999);
		}
		else if(iap_id==3){
			main_ui.select_iap(1999);
		}
		else if(iap_id==4){
			main_ui.select_iap(4999);
		}
		else if(iap_id==5){
			main_ui.select_iap(9999);
		}
		
		else if(iap_id==6){
			main_ui.ui_onsale(0);
		}
		else if(iap_id==7){
			main_ui.ui_onsale(1);
		}
		else if(iap_id==8){
			main_ui.ui_onsale(2);
		}
		
	}
	
	
	public virtual void iap_con_paid(string productId){
		
		com_iap(productId);
		
		GetComponent<AudioSource>().clip=iap_succes_sound;
		// A "sound" pref of 0 gives volume 1, and a pref of 1 gives volume 0.
		GetComponent<AudioSource>().volume=1-PlayerPrefs.GetInt("sound");
		GetComponent<AudioSource>().Play();
		
		PlayerPrefs.SetInt("didiap",1);
		
		
		GoogleIAB.consumeProduct(productId);
	}
	
	public virtual new void Main(){}
}
