/*
 * Scene component holding the game_data_c table that car_button reads through be.
 */
using UnityEngine;

[System.Serializable]
public class game_data : MonoBehaviour{
	public game_data_c be;

	public virtual new void Start(){}
	public virtual new void Update(){}
	public virtual new void Main(){}
}
