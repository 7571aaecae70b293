/*
 * One sale bundle: its car ids, coin amount and price.
 */
using UnityEngine;

[System.Serializable]
public class onsale_data_c{
	public int[] car_id;
	public int coin;
	public float price;
}
