/*
 * Extension helpers: a component lookup that logs an error when nothing is found, brace-key
 * substitution in strings, and a visibility check passed on to UIWidgetCollection.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Extensions
{
	public static T GetSafeComponent<T>(this GameObject obj) where T : Component
	{
		T component = obj.GetComponent<T>();
		if (component == null)
		{
			Debug.LogError("Expected to find component of type " + typeof(T) + " but found none on " + obj.name);
		}
		// After the error is logged the result is still null, so callers must check it.
		return component;
	}

	/// <summary>
	/// Replaces each {key} with its value.
	/// </summary>
	public static string FormatWith(this string format, IDictionary<string, string> values)
	{
		foreach (KeyValuePair<string, string> pair in values)
		{
			// A {key} with no entry in the dictionary stays in the text as it is.
			format = format.Replace("{" + pair.Key + "}", pair.Value);
		}
		return format;
	}

	public static bool IsVisible(this Component component)
	{
		return UIWidgetCollection.IsVisible(component);
	}
}
