/*
 * Tracks a unit's health and death. Damage lowers hp, and the first drop to zero or below runs the
 * death sequence once. That sequence updates game_manager counters, broadcasts do_dead, and retags
 * the object "dead" so tag-based targeting drops it. It then freezes the Rigidbody and plays
 * blast, then smoke effects. Trigger contact with "plant" objects destroys them.
 */
using UnityEngine;
using System.Collections;

public class state_con : MonoBehaviour
{
	public float hp = 1000;
	public float max_hp = 1000;
	public bool is_dead = false;
	public effect_con effect_con;
	public car_con car_con;
	
	void Start ()
	{
		effect_con = FindObjectOfType(typeof(effect_con)) as effect_con;
		car_con = GetComponent<car_con>();
	}

	
	public void get_damage ( float dmg_in   ){
		if ( hp > 0 ) hp -= dmg_in; 
		// StartCoroutine runs dead up to its first yield at once, so is_dead is already true
		// before another hit can start it again.
		if ( hp <= 0 && ! is_dead ) StartCoroutine( dead () ); 
	}

	public System.Collections.IEnumerator  dead (){
		// A "Player" death costs one life; any other unit's death adds one point.
		if ( ! is_dead ) if( transform.tag == "Player") game_manager.max_life -= 1; else game_manager.game_score += 1;
		is_dead = true; 
		gameObject.SendMessage ("do_dead", SendMessageOptions.DontRequireReceiver); 
		transform.tag = "dead";
		effect_con.do_bomb_effect( transform.position + Vector3.up * 3 ); 
		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<Rigidbody>().detectCollisions = false;
		yield return new WaitForSeconds(0.8f);
		effect_con.do_smork_effect( transform.position + Vector3.up * 4 ); 
	}
	
	public void OnTriggerEnter (  Collider other   ){ 
		if ( other.transform.tag == "plant" ){
			effect_con.do_hit_plant( other.transform.position  );
			Destroy(other.gameObject);
		}
	}
	
	public void Main (){}
}
