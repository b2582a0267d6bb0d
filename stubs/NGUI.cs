// Stand-in for the NGUI UI toolkit, outside code that can't be had here: only the members that the game's scripts
// and the example call, in their plainest working form.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int depth;
	public Color color = new(1, 1, 1, 1);
}

public class UILabel : UIWidget { public string text; }
public class UIRoot : MonoBehaviour { public int manualHeight; }
public class UIScrollBar : MonoBehaviour { public float scrollValue; }

public class UIDraggablePanel : MonoBehaviour
{
	public UIScrollBar horizontalScrollBar;
	public void SetDragAmount(float x, float y, bool updateScrollbars) => horizontalScrollBar.scrollValue = x;
}

// an atlas takes its pixel size and texture from its replacement when it has one
public class UIAtlas : UnityEngine.Object
{
	public UIAtlas replacement;
	Texture own;
	public float pixelSize => replacement ? replacement.pixelSize : 1;
	public Texture texture { get => replacement ? replacement.texture : own; set => own = value; }
}

public static class NGUITools
{
	public static void PlaySound(AudioClip clip, float volume)
	{
		if (clip) Debug.Log("sound " + clip.name);
	}

	public static void Broadcast(string method)
	{
		foreach (var g in Engine.scene.Where(g => g.Live).ToList()) g.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}
}

// finds the object under the touch (lastHit) and sends it OnClick when the touch is released on it
public class UICamera : MonoBehaviour
{
	public static RaycastHit lastHit;
	GameObject pressed;
	bool down;

	void Update()
	{
		if (Input.mouseDown == down) return;
		down = Input.mouseDown;
		Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out lastHit);
		var hit = lastHit.collider ? lastHit.collider.gameObject : null;
		if (down) pressed = hit;
		else if (hit && hit == pressed) hit.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}

// the button's message component: sends its function name, with the button, to its target
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	void OnClick() => target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
}

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseOut }
	public Method method;
	public GameObject eventReceiver;
	public string callWhenFinished;
	float duration, elapsed;
	bool running;

	// reuses or adds T on the object and restarts it
	public static T Begin<T>(GameObject go, float duration) where T : UITweener, new()
	{
		var tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.duration = duration;
		tween.elapsed = 0;
		tween.running = true;
		tween.eventReceiver = null;
		tween.callWhenFinished = null;
		return tween;
	}

	protected void Update()
	{
		if (!running) return;
		elapsed += Time.deltaTime;
		float f = Math.Min(elapsed / duration, 1);
		Sample(method == Method.EaseOut ? MathF.Sin(f * MathF.PI / 2) : f);
		if (f < 1) return;
		running = false;
		if (eventReceiver && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	protected abstract void Sample(float f);
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	public Vector3 position { get => transform.localPosition; set => transform.localPosition = value; }
	protected override void Sample(float f) => position = from + (to - from) * f;
}

public class TweenScale : UITweener
{
	public Vector3 from, to;
	public Vector3 scale { get => transform.localScale; set => transform.localScale = value; }
	protected override void Sample(float f) => scale = from + (to - from) * f;
}

// texts from the resources folder, one "Key = text" file a language; starts in English, a missing key gives the key
public class Localization
{
	public static Localization instance { get; } = new();
	Dictionary<string, string> texts;
	string language;

	Localization() => currentLanguage = "English";

	public string currentLanguage
	{
		get => language;
		set
		{
			language = value;
			texts = new();
			foreach (var line in ((TextAsset)Resources.Load(value, typeof(TextAsset))).text.Split('\n'))
			{
				int i = line.IndexOf(" = ");
				if (i > 0) texts[line[..i]] = line[(i + 3)..].Trim();
			}
		}
	}

	public string Get(string key) => texts.GetValueOrDefault(key, key);
}
