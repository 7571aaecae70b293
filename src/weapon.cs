/*
 * Serializable per-weapon record holding scene objects, tuning values and live ammo state that
 * weapon_con reads and updates. turn_off and turn_on hide or show the weapon.
 */
using UnityEngine;

[System.SerializableAttribute]
public class Weapon {
    public GameObject weapon_obj;
	public GameObject fire_effect;
	public Vector3 effect_scale;
	public GameObject paodan;
	public GameObject paodan_render;
	public GameObject turret;

	public float fire_cd;
	public float reloading_cd;
	public int clip_count;
	public float rand_dir_multi;
	public float damage;

	public int clip_last;
	public int ammo_all;
	public float last_fire_time;
	public bool in_reloading;
	public float last_reloading_time;
 
  public virtual void  turn_off (){
  	weapon_obj.SetActive(false);
  	fire_effect.transform.localScale = Vector3.zero;
  }
  
  public virtual void  turn_on (){
  	weapon_obj.SetActive(true);
  	fire_effect.transform.localScale = Vector3.zero;
  	// -10 puts the last shot far in the past, so fire_cd never holds the first shot; the clip
  	// refills without drawing on ammo_all.
  	last_fire_time = -10;
  	in_reloading = false;
  	clip_last = clip_count;
  	if ( paodan_render ) paodan_render.SetActive(true);
  }
  
}
