/*
 * Trigger volume that sends lethal damage to the root of anything entering and plays water_sound
 * there.
 */
using UnityEngine;

public class water : MonoBehaviour
{
	public AudioClip water_sound;
	public void OnTriggerEnter (  Collider other   ){ 
		other.transform.root.SendMessage("get_damage" , 1000000);
		AudioSource.PlayClipAtPoint(water_sound , other.transform.position , 1 - PlayerPrefs.GetInt("sound"));
	}
	
	public void Main (){}
}
