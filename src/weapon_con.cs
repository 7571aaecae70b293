/*
 * Runs a unit's weapon set, with weapon_id selecting the active Weapon. fire(tag) shoots objects
 * whose root carries that tag, either by raycasts that damage their state_con or by spawning a
 * projectile. Each shot spends one round; an empty clip starts do_reload, which refills from
 * ammo_all after reloading_cd. check_reload, polled each second once Main schedules it, can
 * complete the same reload first. A weapon with no rounds left switches to weapon 0.
 */
using UnityEngine;
using System.Collections;

public class weapon_con : MonoBehaviour
{
	public AudioClip[] weapon_sound;
	public Weapon[] weapon;
	public int weapon_id;
	public float turret_speed;
	public effect_con effect_con; 
	
	
	public void fire ( string tag  ){
		// A shot needs fire_cd elapsed and a round in the clip; do_reload sets clip_last to 0, so
		// this also blocks firing during a reload.
		if ( Time.time >= weapon[weapon_id].last_fire_time + weapon[weapon_id].fire_cd && weapon[weapon_id].clip_last > 0  ){    
			// Restarts the weapon 4 turret spin that Update decays.
			turret_speed = 1;
			weapon[weapon_id].last_fire_time = Time.time;
			weapon[weapon_id].fire_effect.transform.localScale = weapon[weapon_id].effect_scale;	
			
			// Each axis gets an offset in [-0.5, 0.5) times rand_dir_multi. With 0.1, a shot
			// strays up to 0.05 per axis from the muzzle direction, and its start point moves six
			// times that.
			Vector3 rand_dir = new Vector3( (0.5f - Random.value) * weapon[weapon_id].rand_dir_multi , (0.5f - Random.value) * weapon[weapon_id].rand_dir_multi, (0.5f - Random.value) * weapon[weapon_id].rand_dir_multi);
			
			
			
			
			
			
			Vector3 local_dir = weapon[weapon_id].fire_effect.transform.forward + rand_dir;
			
			Vector3 fire_position = weapon[weapon_id].fire_effect.transform.position + rand_dir * 6;
			
			float distance = 100;
						
			if ( ! weapon[weapon_id].paodan ){
				RaycastHit hit;
				state_con s=null;
				
				if ( weapon_id != 3 ){
					// Rays start at the muzzle's x and z, 2 units above the root, pulled 2 units
					// back along the unit's forward.
					if ( Physics.Raycast( new Vector3(fire_position.x , transform.root.position.y + 2 , fire_position.z) - transform.forward * 2 , local_dir , out hit , 100 ) ){
						distance = hit.distance;
						if ( hit.transform.root.tag == tag ){
							s = hit.transform.root.GetComponent<state_con>();
							s.get_damage( weapon[weapon_id].damage );
							effect_con.do_hit_car_effect( hit.point);
							effect_con.show_damage(hit.point , weapon[weapon_id].damage );
						}else{
							effect_con.do_hit_effect( hit.point );
						}
					}
					effect_con.do_firetrail( fire_position , local_dir, distance);
				}else{
					// Weapon 3 casts six rays per shot with wide sideways spread (up to 0.5) but
					// almost none vertically (0.025), each dealing full damage.
					for ( int lp=0 ; lp < 6 ; lp ++ ){
						rand_dir = new Vector3( (0.5f - Random.value) * 1 , (0.5f - Random.value) * 0.05f, (0.5f - Random.value) * 1);
						local_dir = weapon[weapon_id].fire_effect.transform.forward + rand_dir;  
						distance = 100;
						if ( Physics.Raycast( new Vector3(fire_position.x , transform.root.position.y + 2 , fire_position.z) - transform.forward * 2 , local_dir , out hit , 100  ) ){
							distance = hit.distance;
							if ( hit.transform.root.tag == tag ){
								s = hit.transform.root.GetComponent<state_con>();
								s.get_damage( weapon[weapon_id].damage );
								effect_con.do_hit_car_effect( hit.point);
								effect_con.show_damage(hit.point , weapon[weapon_id].damage );
							}else{
								effect_con.do_hit_effect( hit.point );
							}
						}
						effect_con.do_firetrail( fire_position , local_dir, distance);
					}
				}
				
				

			}else{
				
				GameObject go = Instantiate( weapon[weapon_id].paodan , weapon[weapon_id].paodan.transform.position , weapon[weapon_id].paodan.transform.rotation) as GameObject;
				
				
				paodan_con g = go.GetComponent<paodan_con>();
				
				g.enemy_tag = tag;
				
				g.owner = transform.root;
				
				
				g.damage = weapon[weapon_id].damage;
				
				Vector3 go_pos = go.transform.position;
				go_pos.y = transform.root.position.y + 3;
				go.transform.position = go_pos;
				go.SetActive(true);
				
				// The visible round stays hidden until a reload finishes.
				if ( weapon[weapon_id].paodan_render )
				weapon[weapon_id].paodan_render.SetActive( false );
			} 
			
			
			weapon[weapon_id].clip_last = weapon[weapon_id].clip_last - 1;
			do_play_sound ();
			if ( weapon[weapon_id].clip_last <= 0 ) StartCoroutine( do_reload ( weapon_id ) );  
		}else{ 
			// Falls back to weapon 0 only when both clip and reserve are empty.
			if ( weapon[weapon_id].clip_last <= 0 && weapon[weapon_id].ammo_all <= 0 ) change_weapon(0);
		} 
	}
	
	public void  do_play_sound (){ 
		GetComponent<AudioSource>().clip = weapon_sound[weapon_id]; 
		GetComponent<AudioSource>().volume = 1 - PlayerPrefs.GetInt("sound"); 
		GetComponent<AudioSource>().Play(); 
	}
	
	public System.Collections.IEnumerator  do_reload ( int id  ){
		if ( weapon[id].ammo_all > 0 ){ 
			if ( ! weapon[id].in_reloading ){
				weapon[id].in_reloading = true;  
				// Rounds still in the clip return to the reserve before the timed refill.
				weapon[id].ammo_all += weapon[id].clip_last;
				weapon[id].clip_last = 0; 
				weapon[id].last_reloading_time = Time.time; 
				if ( transform.root.tag == "Player" ) Camera.main.GetComponent<AudioSource>().Play ();
				yield return new WaitForSeconds(weapon[id].reloading_cd);
				// The flag may already be cleared, by check_reload finishing the reload or by
				// turn_on after a weapon switch; then no second refill happens.
				if ( weapon[id].in_reloading ){
					// The refill takes the smaller of clip_count and the reserve: with clip_count
					// 30 and 45 in reserve, this gives 30 and leaves 15; the next reload gives 15
					// and leaves 0.
					if ( weapon[id].ammo_all >= weapon[id].clip_count ){
						weapon[id].clip_last = weapon[id].clip_count;
						weapon[id].ammo_all -= weapon[id].clip_count;
					}else{
						weapon[id].clip_last = weapon[id].ammo_all;
						weapon[id].ammo_all = 0;
					}
					
					if ( weapon[id].paodan_render )
					weapon[id].paodan_render.SetActive( true );

					weapon[id].in_reloading = false; 
				}
			}
		}else{
			if ( weapon[id].clip_last <= 0 ) change_weapon (0);
		}
	}
	
	public void  check_reload (){
		// Same refill rule as do_reload, applied only to the current weapon once reloading_cd has
		// passed since the reload began.
		if ( Time.time > weapon[weapon_id].last_reloading_time + weapon[weapon_id].reloading_cd && weapon[weapon_id].in_reloading ){
			if ( weapon[weapon_id].ammo_all >= weapon[weapon_id].clip_count ){
				weapon[weapon_id].clip_last = weapon[weapon_id].clip_count;
				weapon[weapon_id].ammo_all -= weapon[weapon_id].clip_count;
			}else{
				weapon[weapon_id].clip_last = weapon[weapon_id].ammo_all;
				weapon[weapon_id].ammo_all = 0;
			}
			
			if ( weapon[weapon_id].paodan_render )
			weapon[weapon_id].paodan_render.SetActive( true );
			
			weapon[weapon_id].in_reloading = false; 
		}
	}
	
	void Start ()
	{
		effect_con = FindObjectOfType(typeof(effect_con)) as effect_con;
		weapon[weapon_id].turn_on ();
	}

	void Update ()
	{
		 weapon[weapon_id].fire_effect.transform.localScale = Vector3.Lerp( weapon[weapon_id].fire_effect.transform.localScale  , Vector3.zero, Time.deltaTime * 8);
		 
		 // turret_speed decays toward 0 each frame; at speed 1 the turret turns 1000 degrees per
		 // second.
		 if ( weapon_id == 4 && turret_speed >0 ){
		 	turret_speed = Mathf.Lerp(turret_speed, 0, Time.deltaTime);
		 	weapon[weapon_id].turret.transform.Rotate(Vector3.right * Time.deltaTime * turret_speed * 1000 );
		 }
		 
	}	
	
	
	public void change_weapon ( int id  ){
		// turn_off must run before weapon_id changes so it acts on the old weapon.
		weapon[weapon_id].turn_off ();
		weapon[id].turn_on ();
		weapon_id = id;
	}
	
	public void ai_change_weapon (int id){
		weapon[weapon_id].turn_off ();
		weapon[id].turn_on ();
		// AI units get an effectively unlimited reserve for the chosen weapon.
		weapon[id].ammo_all = 999999;
		weapon_id = id;
		
	}
	
	public void clear_ammo (){
		for(int lp=0 ; lp < weapon.Length ; lp ++ ){
			weapon[lp].ammo_all = 0;
		}
		// Weapon 0, the fallback when ammo runs out, keeps a large reserve.
		weapon[0].ammo_all = 999999;
	}
	
	public void setup_damage ( float[] damage_in,float damage_multi  ){
		for(int lp=0 ; lp < weapon.Length ; lp ++ ){
			// damage_in needs an entry for every weapon index; each value is scaled by
			// damage_multi.
			weapon[lp].damage = damage_in[lp] * damage_multi;
		}
	}
	
	public void Main (){
		
		InvokeRepeating("check_reload",  1.0f,  1.0f);
	}
}
