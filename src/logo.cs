/*
 * Splash scene: after four seconds it opens main if the tutorial flag is set, otherwise it routes
 * through the loading scene to help.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class logo : MonoBehaviour
{
	public virtual IEnumerator Start()
	{
		yield return new WaitForSeconds(4);
		if (PlayerPrefs.GetInt("help") != 0)
			Application.LoadLevel("main");
		else
		{
			loading.levelname = "help";
			Application.LoadLevel("loading");
		}
	}

	public virtual void Main()
	{
	}
}
