/*
 * Holds the star icons for one mission entry, toggled by refresh_ui.
 */
using System;
using UnityEngine;

#pragma warning disable 109

[Serializable]
public class mission_star_c
{
	public GameObject[] star;
}
