using UnityEngine;

/// <summary>
/// Follows the driven car from behind and above.
/// </summary>
public class cam_con : MonoBehaviour
{
	public GameObject target;
	public car_con car_con;
	public float distance = 18;
	public float height = 9;
	
	void LateUpdate ()
	{
		if ( target ){
			transform.position = target.transform.position - target.transform.forward * distance + Vector3.up * height;
			transform.LookAt( target.transform.position , Vector3.up );
		}
	}
	
	public void Main (){}
}
