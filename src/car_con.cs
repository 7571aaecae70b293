using UnityEngine;

/// <summary>
/// Moves a vehicle and hands firing on to its weapons. The player's car drives by the input axes.
/// </summary>
public class car_con : MonoBehaviour
{
	public float speed = 10;
	public float turn_speed = 90;
	public weapon_con weapon_con;
	
	void Update ()
	{
		if ( transform.tag == "Player" ){
			transform.Rotate( Vector3.up * Input.GetAxis("Horizontal") * turn_speed * Time.deltaTime );
			transform.position = transform.position + transform.forward * Input.GetAxis("Vertical") * speed * Time.deltaTime;
		}
	}
	
	/// <summary>
	/// tag names the objects this shot may damage.
	/// </summary>
	public void fire ( string tag ){
		weapon_con.fire( tag );
	}
	
	public void Main (){}
}
