/*
 * Sets the attached AudioSource volume to 0.5 while music is on (0) and 0 otherwise, rechecking
 * every 0.4 seconds once Main runs.
 */
using System;
using UnityEngine;

#pragma warning disable 109

[Serializable]
public class music_con : MonoBehaviour
{
	public virtual void check()
	{
		if (player_data.music == 0)
		{
			GetComponent<AudioSource>().volume = (0.5f);
		}
		else
		{
			GetComponent<AudioSource>().volume = (0f);
		}
	}

	public virtual void Main()
	{
		InvokeRepeating("check", (0f), 0.4f);
	}
}
