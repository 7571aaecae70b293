/*
 * Serializable table of car, slot, weapon, exp_lv and on-sale arrays; car_data is indexed by car
 * id.
 */
using UnityEngine;

[System.Serializable]
public class game_data_c{
	public car_data_c[] car_data;
	public int[] slot_unlock_lv;
	public int[] slot_price;
	
	public weapon_data_c[] weapon_data;
	
	public int[] exp_lv;
	
	public onsale_data_c[] onsale_data;
	
}
