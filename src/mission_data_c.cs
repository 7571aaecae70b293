/*
 * One mission's saved result, its stars and best time, kept in an array in player_data_c.
 */
using UnityEngine;

[System.Serializable]
public class mission_data_c{
	public int star;
	public int best_time;
}
