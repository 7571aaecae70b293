/*
 * Spawns short-lived copies of effect prefabs at world points and passes damage numbers to
 * game_ui. Each do_ method hands its prefab to born_effect, which clones, activates and schedules
 * removal. do_firetrail then points the clone along dir and stretches it. Shells call the hit
 * methods and show_damage.
 */
using UnityEngine;

/// <summary>
/// Places the effects of explosions, smoke and hits, each of which removes itself.
/// </summary>
public class effect_con : MonoBehaviour
{
	public GameObject bomb_effect;
	public GameObject smork_effect;
	public GameObject hit_plant_effect;
	public GameObject hit_car_effect;
	public GameObject hit_effect;
	public GameObject firetrail;
	public float effect_life = 2;
	public game_ui game_ui;
	
	public void do_bomb_effect ( Vector3 pos ){
		born_effect( bomb_effect , pos );
	}
	
	public void do_smork_effect ( Vector3 pos ){
		born_effect( smork_effect , pos );
	}
	
	public void do_hit_plant ( Vector3 pos ){
		born_effect( hit_plant_effect , pos );
	}
	
	public void do_hit_car_effect ( Vector3 pos ){
		born_effect( hit_car_effect , pos );
	}
	
	public void do_hit_effect ( Vector3 pos ){
		born_effect( hit_effect , pos );
	}
	
	/// <summary>
	/// The trail runs from the muzzle along dir, length long.
	/// </summary>
	public void do_firetrail ( Vector3 from , Vector3 dir , float length ){
		GameObject go = born_effect( firetrail , from );
		go.transform.forward = dir;
		// Only z is scaled, so length 30 makes the trail 30 times its model's depth along dir.
		go.transform.localScale = new Vector3( 1 , 1 , length );
	}
	
	public GameObject born_effect ( GameObject effect , Vector3 pos ){
		GameObject go = Instantiate( effect , pos , effect.transform.rotation ) as GameObject;
		// Activating the clone lets prefabs kept inactive as templates still appear.
		go.SetActive(true);
		// Removal is timed, after 2 s by default, so callers need not clean up.
		Destroy( go , effect_life );
		return go;
	}
	
	public void show_damage ( Vector3 pos , float dmg ){
		game_ui.show_damage( pos , dmg );
	}
	
	public void Main (){}
}
