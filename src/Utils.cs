using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Utils
{
	const float defaultTweenDuration = 0.3f;

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
			return null;
		return go.transform.GetComponentInParent<T>();
	}

	public static void SetActive(GameObject[] objects, bool active)
	{
		foreach (GameObject obj in objects)
			obj.SetActive(active);
	}

	/// <summary>
	/// Shows the object at once, at full size.
	/// </summary>
	public static void setVisible(GameObject target)
	{
		target.transform.localScale = Vector3.one;
		target.SetActive(true);
	}

	/// <summary>
	/// Shows (scaling up from nothing) or hides (scaling down to nothing) the object over the
	/// duration, a negative one meaning the default, then calls back with it. A hidden object stays
	/// active at size zero, for the callback to deactivate.
	/// </summary>
	public static void playTween(GameObject target, bool show, Action<GameObject> onComplete, bool ignoreTimeScale, float duration = -1f)
	{
		Tween running = target.GetComponent<Tween>();
		if (running != null)
			UnityEngine.Object.Destroy(running);
		if (show)
		{
			target.transform.localScale = Vector3.zero;
			target.SetActive(true);
		}
		Tween tween = target.AddComponent<Tween>();
		tween.show = show;
		tween.onComplete = onComplete;
		tween.ignoreTimeScale = ignoreTimeScale;
		tween.duration = duration < 0 ? defaultTweenDuration : duration;
	}

	public class Tween : MonoBehaviour
	{
		internal bool show;
		internal bool ignoreTimeScale;
		internal float duration;
		internal Action<GameObject> onComplete;
		float elapsed;

		void Update()
		{
			elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
			float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
			transform.localScale = Vector3.one * (show ? t : 1 - t);
			if (t < 1)
				return;
			Destroy(this);
			if (onComplete != null)
				onComplete(gameObject);
		}
	}

	/// <summary>
	/// Sets the public field of that name from its text, converted to the field's type.
	/// </summary>
	public static void SetField(object target, string fieldName, string value)
	{
		FieldInfo field = target.GetType().GetField(fieldName);
		if (field == null)
		{
			Debug.Log("Data error: no field " + fieldName + " in " + target.GetType().Name);
			return;
		}
		field.SetValue(target, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
	}
}
