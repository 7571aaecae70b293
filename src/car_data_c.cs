/*
 * One car's price, unlock level, stats, weapon, ammo and sell exp.
 */
using UnityEngine;

[System.Serializable]
public class car_data_c{
	public int car_price;
	public int car_unlock_lv;
	public int car_hp;
	public float car_speed;
	public int car_weapon;
	public int car_ammo;
	public int car_exp;
}
