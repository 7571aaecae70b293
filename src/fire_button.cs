/*
 * Calls fire("enemy") on the camera controller's car every frame while this NGUI button is held.
 */
using UnityEngine;

[System.Serializable]
public class fire_button : MonoBehaviour{
	public cam_con cam_con;
	public bool hold;
	
	public virtual new void OnPress(bool isPressed){
		if(isPressed){
			hold=true;
		}
		else{
			hold=false;
		}
	}
	
	public virtual new void Update(){
		if(hold){
			cam_con.car_con.fire("enemy");
		}
	}
	
	public virtual new void Main(){}
}
