// Stand-in for NGUI, the UI plug-in: widgets hold what they would draw; UICamera hands the
// player's clicks and presses to the object under them.
using System;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UIProgressBar : MonoBehaviour
{
	public float value = 1;
}

/// <summary>Once enabled it sorts its children by name, then disables itself.</summary>
public class UIGrid : MonoBehaviour
{
	void Update()
	{
		transform.children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		enabled = false;
	}
}

/// <summary>Nothing is drawn, so a tween has nothing to move.</summary>
public class UITweener : MonoBehaviour
{
	public void ResetToBeginning() { }

	public void Play(bool forward) { }
}

public class UICamera : MonoBehaviour
{
	/// <summary>Sends an event to an active object while a UICamera is enabled; says whether it was sent.</summary>
	public static bool Notify(GameObject go, string funcName, object obj)
	{
		if (!go || !FindObjectsOfType<UICamera>().Any(c => c.enabled)) return false;
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		return true;
	}
}

public static class NGUITools
{
	public static void PlaySound(AudioClip clip, float volume, float pitch) { if (volume > 0) Console.WriteLine("sound: " + clip?.name); }
}
