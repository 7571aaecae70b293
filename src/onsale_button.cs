/*
 * Fills one offer button. Its id picks a slot in player_data.onsale_data, and that slot's number
 * picks the offer in game_data.be.onsale_data. The offer's coin and price go to the labels, and
 * one car sprite is shown per car id while the spare ones are hidden.
 */
using UnityEngine;

[System.Serializable]
public class onsale_button : MonoBehaviour{
	public int id;
	public game_data game_data;
	
	public UILabel coin;
	public UILabel price;
	public UISprite[] car_ui;
	
	public virtual new void Start(){
		setup_onsale_button();
	}
	
	public virtual void setup_onsale_button(){
		onsale_data_c onsale=game_data.be.onsale_data[player_data.onsale_data[id]];
		
		coin.text=onsale.coin.ToString();
		// The price is written with two decimals after a dollar sign, so 4.5 shows as $4.50.
		price.text="$"+onsale.price.ToString("f2");
		
		for(int i=0;i<car_ui.Length;i++){
			if(i<onsale.car_id.Length){
				car_ui[i].gameObject.SetActive(true);
				car_ui[i].spriteName="car_"+onsale.car_id[i].ToString("00");
			}
			else{
				car_ui[i].gameObject.SetActive(false);
			}
		}
	}
	
	public virtual new void Main(){}
}
