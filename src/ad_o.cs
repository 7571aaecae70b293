/*
 * Serializable data holders: ad_o wraps an array of ad_c string records.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ad_o{
	public ad_c[] ad;
}

[System.Serializable]
public class ad_c{
	public string id;
	public string platform;
	public string url;
	public string pic;
	public string[] tag;
}
