/*
 * Automatic turret that picks and shoots targets. Once Main schedules it, find_enemy runs every
 * 0.2 s. It keeps or drops the current target by tag and range, picks the nearest tagged object in
 * range when there is none, and fires when the target is roughly ahead. Update turns the turret
 * toward the target and keeps firing while the last shot is under 0.3 s old, so each find_enemy
 * shot starts a burst. fire either spawns the projectile template or raycasts for instant damage,
 * counting down a clip that refills after reloading_cd without shots.
 */
using UnityEngine;

public class turret_con : MonoBehaviour
{
	public float damage = 30;
	public float attack_dis = 40;
	public float reloading_cd = 5;
	public int clip_last;
	public int clip_max = 50;
	public float fire_cd = 0.1f;
	public GameObject target;
	public string enemy_tag = "enemy";
	public bool is_dead = false;
	float target_dis;
	GameObject[] all_target;
	Vector3 localpos;
	public float last_fire;
	public bool in_reloading = false;
	
	public float rot = 1;
	public GameObject fire_effect;
	public GameObject paodan;
	
	public Vector3 effect_scale = new Vector3(2,2,2);
	public effect_con effect_con;
	
	void Start ()
	{
		effect_con = FindObjectOfType(typeof(effect_con)) as effect_con;
		clip_last = clip_max;
		fire_effect.SetActive(true);
	}

	void Update ()
	{
		if ( ! is_dead && target ){
			aim();
			if ( last_fire + 0.3f > Time.time ) fire();
		}
		
		
		fire_effect.transform.localScale = Vector3.Lerp( fire_effect.transform.localScale , Vector3.zero , Time.deltaTime * 10);
	}
	
	public void find_enemy ( ){
		if ( ! is_dead ){
			if ( target ){
				target_dis = Vector3.Distance(target.transform.position , transform.root.position );
				localpos = transform.InverseTransformPoint(target.transform.position);
				// A target retagged "dead" by state_con fails the tag test and is released here.
				if ( target.tag != enemy_tag )  target = null;
				else if ( target_dis > attack_dis ) target = null;
				else if ( ( target_dis < attack_dis && Vector3.Dot( transform.forward , (target.transform.position - transform.position).normalized ) > 0.95f ) || Mathf.Abs(localpos.x) < 2 ){
					// The clip refills only here: with reloading_cd 5 and a last shot at 10 s, the
					// first tick after 15 s clears in_reloading and refills.
					if ( last_fire + reloading_cd < Time.time ){
						in_reloading = false;
						clip_last = clip_max;
					}
					fire ();
				}
			}
			
			if ( ! target ){
				target_dis = 999999;
				all_target = GameObject.FindGameObjectsWithTag( enemy_tag );
				foreach( GameObject T in all_target ){
					float t_dis = Vector3.Distance( transform.position , T.transform.position );
					if ( t_dis < target_dis && t_dis < attack_dis ){
						target = T;
						target_dis = t_dis;
					}
				}
			}
			

		}
	}
	
	public void aim (){
		// A root scaled above 1.05 on x turns 30% faster.
		if ( transform.root.localScale.x > 1.05f )
		transform.forward = Vector3.Lerp(transform.forward , (target.transform.position - transform.position).normalized , Time.deltaTime * rot * 1.3f );
		else transform.forward = Vector3.Lerp(transform.forward , (target.transform.position - transform.position).normalized , Time.deltaTime * rot );
		
		Vector3 flat_forward = transform.forward;
		// Zeroing y keeps the turret turning only around the vertical axis.
		flat_forward.y = 0;
		transform.forward = flat_forward;
	}
	
	public void  back (){
		transform.forward = Vector3.MoveTowards(transform.forward , transform.root.forward , Time.deltaTime * rot );
		Vector3 flat_forward = transform.forward;
		flat_forward.y = 0;
		transform.forward = flat_forward;
	}
	
	
	public void  fire (){
		if ( last_fire < Time.time - fire_cd && ! in_reloading && clip_last > 0 && transform.root.gameObject.activeSelf ){   
			fire_effect.transform.localScale = effect_scale;	
			
			if ( paodan ){
				
				GameObject go = Instantiate( paodan , paodan.transform.position , paodan.transform.rotation) as GameObject;
				
				
				paodan_con g = go.GetComponent<paodan_con>();
				
				g.enemy_tag = enemy_tag;
				
				g.owner = transform.root;
				
				
				g.damage = damage;
				
				Vector3 go_pos = go.transform.position;
				// The projectile keeps the template's x and z but starts 3 units above the root.
				go_pos.y = transform.root.position.y + 3;
				go.transform.position = go_pos;
				go.SetActive(true);


			}else{
				RaycastHit hit;
				state_con s = null;
				float firetrail_dis = 100;
				
				// The ray starts 2 units above the root; the trail length is the hit distance, or
				// the full 100 when nothing is hit.
				if ( Physics.Raycast(transform.root.position + Vector3.up * 2  , transform.forward , out hit , 100 ) ){
					firetrail_dis = hit.distance;
					

					if ( hit.transform.root.tag == enemy_tag ){
						s = hit.transform.root.GetComponent<state_con>();
						s.get_damage( damage );
						effect_con.do_hit_car_effect( hit.point);
						effect_con.show_damage(hit.point , damage );
					}else{
						effect_con.do_hit_effect( hit.point );
					}
				}

				effect_con.do_firetrail( fire_effect.transform.position , transform.forward , firetrail_dis );
				

			}
			
			clip_last -= 1;
			do_play_sound ();
			// Once the clip is empty, only find_enemy can clear in_reloading.
			if ( clip_last <= 0 ) in_reloading = true; 
			last_fire = Time.time;
		}
	}
	
	public void do_play_sound(){ 
		// A stored sound value of 0, also what GetInt returns for an unset key, gives full volume;
		// 1 mutes.
		GetComponent<AudioSource>().volume = 1 - PlayerPrefs.GetInt("sound"); 
		GetComponent<AudioSource>().Play(); 
	}
	
	public void Main (){
		
		InvokeRepeating("find_enemy" , 1.0f , 0.2f); 
	}
}
