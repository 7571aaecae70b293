using UnityEngine;

/// <summary>
/// A shell: it flies forward and hits the first collider on its way that is not its owner's.
/// </summary>
public class paodan_con : MonoBehaviour
{
	public string enemy_tag = "enemy";
	public Transform owner;
	public float damage = 50;
	public float speed = 80;
	public float life = 3;
	public effect_con effect_con;
	
	void Start ()
	{
		effect_con = FindObjectOfType(typeof(effect_con)) as effect_con;
		Destroy( gameObject , life );
	}

	void Update ()
	{
		float step = speed * Time.deltaTime;
		RaycastHit hit;
		
		if ( Physics.Raycast( transform.position , transform.forward , out hit , step ) && hit.transform.root != owner ){
			if ( hit.transform.root.tag == enemy_tag ){
				state_con s = hit.transform.root.GetComponent<state_con>();
				s.get_damage( damage );
				effect_con.do_hit_car_effect( hit.point );
				effect_con.show_damage( hit.point , damage );
			}else{
				effect_con.do_hit_effect( hit.point );
			}
			Destroy( gameObject );
		}else{
			transform.position = transform.position + transform.forward * step;
		}
	}
	
	public void Main (){}
}
