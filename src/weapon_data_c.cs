/*
 * One weapon's unlock level, damage, damage_upgrade and upgrade_price list.
 */
using UnityEngine;

[System.Serializable]
public class weapon_data_c{
	public int unlock_lv;
	public float damage;
	public float damage_upgrade;
	public int[] upgrade_price;
}
