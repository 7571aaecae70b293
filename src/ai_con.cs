using UnityEngine;

/// <summary>
/// Drives an enemy: it turns to the nearest live player car, closes in and fires within range.
/// </summary>
public class ai_con : MonoBehaviour
{
	public car_con car_con;
	public GameObject target;
	public float attack_dis = 40;
	public float rot = 3;
	public bool is_dead = false;
	
	void Start ()
	{
		car_con = GetComponent<car_con>();
		transform.tag = "enemy";
	}

	void Update ()
	{
		if ( is_dead ) return;
		
		float target_dis = 999999;
		target = null;
		foreach( GameObject T in GameObject.FindGameObjectsWithTag( "Player" ) ){
			float t_dis = Vector3.Distance( transform.position , T.transform.position );
			if ( t_dis < target_dis ){
				target = T;
				target_dis = t_dis;
			}
		}
		
		if ( target ){
			Vector3 dir = target.transform.position - transform.position;
			dir.y = 0;
			transform.forward = Vector3.Lerp( transform.forward , dir.normalized , Time.deltaTime * rot );
			// Keeps a little distance instead of ramming the target.
			if ( target_dis > attack_dis * 0.5f ) transform.position = transform.position + transform.forward * car_con.speed * Time.deltaTime;
			if ( target_dis < attack_dis ) car_con.fire( "Player" );
		}
	}
	
	public void do_dead (){
		is_dead = true;
	}
	
	public void Main (){}
}
