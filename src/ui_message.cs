/*
 * A click sends function_name, with values as its argument, to the target object's scripts; a
 * target without that method is passed over.
 */
using UnityEngine;

[System.Serializable]
public class ui_message : MonoBehaviour{
	public GameObject target;
	public string function_name;
	public int values;
	
	public virtual void OnClick(){
		target.SendMessage(function_name,values,SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual new void Main(){}
}
