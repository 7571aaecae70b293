/*
 * Transit scene: waits half a second, then loads whichever scene name callers stored in the static
 * levelname beforehand.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class loading : MonoBehaviour
{
	[NonSerialized]
	public static string levelname;

	public virtual IEnumerator Start()
	{
		print("load:" + levelname);
		yield return new WaitForSeconds(0.5f);
		Application.LoadLevel(levelname);
	}

	public virtual void Main()
	{
	}
}
