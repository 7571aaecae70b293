/*
 * Fills one NGUI car tile from game_data.be.car_data for the shop, the car-select list or a sell
 * icon, and forwards taps to main_ui with the stored car_id. Each setup method records car_id and
 * sets sprites from name patterns such as "car_05" and "weapon_3". It then renames the tile's
 * GameObject from car_id.
 */
using UnityEngine;


[System.Serializable]
public class car_button : MonoBehaviour{
	public GameObject buy_button;
	public game_data game_data;
	
	public GameObject @lock;
	
	public UILabel car_des;
	
	public UISprite car_ui;
	public UISprite weapon_ui;
	
	public UILabel ammo;
	public UILabel price;
	
	public UILabel unlockdes;
	
	public int car_id;
	
	
	public main_ui main_ui;
	public ui_message ui_message;
	
	
	public UILabel exp_uilabel;
	
	public bool flip_sort;
	
	
	public virtual void setup_car_shop_button(int id){
		// Weapon 0 still gets a "weapon_0" sprite, but it shows infinite ammo instead of a count.
		if(game_data.be.car_data[id].car_weapon!=0){
			weapon_ui.spriteName=get_weapon_name(game_data.be.car_data[id].car_weapon);
			ammo.text=game_data.be.car_data[id].car_ammo.ToString();
		}
		else{
			weapon_ui.spriteName=get_weapon_name(game_data.be.car_data[id].car_weapon);
			ammo.text="∞";
		}
		
		if(price) price.text=game_data.be.car_data[id].car_price.ToString();
		
		car_id=id;

		car_ui.spriteName=get_car_name(id);
		
		// The car counts as unlocked once the lv read through player_data.cg reaches its
		// car_unlock_lv. Otherwise the car sprite and buy button are hidden and the unlock level
		// is shown.
		if(player_data.cg.lv>=game_data.be.car_data[id].car_unlock_lv){
			@lock.SetActive(false);
			unlockdes.gameObject.SetActive(false);
			
			car_des.text= "HP:"+game_data.be.car_data[id].car_hp.ToString()+"\n";
			car_des.text= car_des.text +"SPEED:"+game_data.be.car_data[id].car_speed.ToString();
			
			car_ui.gameObject.SetActive(true);
			weapon_ui.gameObject.SetActive(true);
			ammo.gameObject.SetActive(true);
			
			buy_button.SetActive(true);
		}
		else{
			@lock.SetActive(true);
			unlockdes.gameObject.SetActive(true);
			unlockdes.text= "UNLOCK ON"+"\n"+"LV."+game_data.be.car_data[id].car_unlock_lv.ToString();
			
			car_des.text= "HP:"+game_data.be.car_data[id].car_hp.ToString()+"\n";
			car_des.text= car_des.text +"SPEED:"+game_data.be.car_data[id].car_speed.ToString();
			
			car_ui.gameObject.SetActive(false);
			weapon_ui.gameObject.SetActive(true);
			ammo.gameObject.SetActive(true);
			// Replaces the count set above, so a locked car with a weapon hides its ammo, while a
			// weaponless car keeps "∞".
			if(game_data.be.car_data[id].car_weapon!=0)ammo.text="???";
			
			buy_button.SetActive(false);
		}
		
		setup_button_name();
	}
	
	public virtual void ui_buy_car(){
		main_ui.buy_car(car_id);
	}
	
	
	
	public virtual void setup_select_car_button(int id){
		
		car_des.text= "HP:"+game_data.be.car_data[id].car_hp.ToString()+"\n";
		car_des.text= car_des.text +"SPEED:"+game_data.be.car_data[id].car_speed.ToString();
		
		if(game_data.be.car_data[id].car_weapon!=0){
			weapon_ui.spriteName=get_weapon_name(game_data.be.car_data[id].car_weapon);
			ammo.text=game_data.be.car_data[id].car_ammo.ToString();
		}
		else{
			weapon_ui.spriteName=get_weapon_name(game_data.be.car_data[id].car_weapon);
			ammo.text="∞";
		}
		
		


		
		car_id=id;

		car_ui.spriteName=get_car_name(id);
		
		ui_message.values=id;
		
		
		setup_button_name();
	}
	
	
	public virtual void setup_show_car_icon(int id){

		car_id=id;

		car_ui.spriteName=get_car_name(id);
		
		ui_message.values=id;		
		
		// Two-line label with "SELL" above the car's car_exp followed by " EXP".
		exp_uilabel.text="SELL"+"\n"+game_data.be.car_data[id].car_exp.ToString()+" EXP";
		

		
		setup_button_name();
	}
	
	
	
	/// <summary>
	/// Pads the id to four digits, so id 7 names the object "0007" and id 23 gives "0023". With
	/// flip_sort, 7 becomes 99-7=92, giving "0092", which makes name order run opposite to id
	/// order.
	/// </summary>
	public virtual void setup_button_name(){
		int show_id=car_id;
		
		if(flip_sort)show_id=99-show_id;
		
		if(show_id<10){
			gameObject.name="000"+show_id.ToString();
		}
		else{
			gameObject.name="00"+show_id.ToString();
		}
	}
	
	public virtual void ui_select_car(){
		main_ui.select_car(car_id);
	}
	
	/// <summary>
	/// Ids under 10 get a leading zero, so 5 gives "car_05" and 12 gives "car_12".
	/// </summary>
	public virtual string get_car_name(int id){
		string name=null;
		if(id<10){
			name="car_0"+id.ToString();
		}
		else{
			name="car_"+id.ToString();
		}
		return name;
	}
	
	public virtual string get_weapon_name(int id){
		return "weapon_"+id.ToString();
	}  
	
	public virtual new void Start(){}
	public virtual new void Main(){}
}
