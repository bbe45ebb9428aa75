using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public static class Utilityx {
	
	public static bool FirstLaunchOfTheDay()
	{
		int lastLaunchDate = PlayerPrefs.GetInt("LastLaunchDate", 0);
		
		int currentDate = DateTime.Today.Year * 10000 + DateTime.Today.Month * 100 + DateTime.Today.Day;
		
		return currentDate != lastLaunchDate;
	}
	
	public static bool FirstLaunch()
	{
		int firstLaunch = PlayerPrefs.GetInt("FirstLaunch", 0);
		
		return firstLaunch == 0;
	}

	public static void SetVisibility(Transform trans, bool visible)
	{
		if(trans.renderer && trans.renderer.enabled != visible)
		{
			trans.renderer.enabled = visible;
		}
		
		foreach(Transform child in trans)
		{
			// Recursive walk
			SetVisibility(child, visible);
		}
	}

	public static void SetLayer(this Transform trans, int layer)
	{
		trans.gameObject.layer = layer;
		
		foreach(Transform child in trans)
		{
			// Recursive walk
			SetLayer(child, layer);
		}
	}
	
	public static void SetColor(Transform trans, Color color)
	{
		if(trans.renderer)
		{
			trans.renderer.material.color = color;
		}

		foreach(Transform child in trans)
		{
			// Recursive walk
			SetColor(child, color);
		}		
	}
	
	public static void SetCollider(Transform trans, bool enabled)
	{
		if(trans.collider)
		{
			trans.collider.enabled = enabled;
		}

		foreach(Transform child in trans)
		{
			// Recursive walk
			SetCollider(child, enabled);
		}		
	}
	
	
	public static void SetUseGravity(Transform trans, bool enabled)
	{
		if(trans.rigidbody)
		{
			trans.rigidbody.useGravity = enabled;
		}

		foreach(Transform child in trans)
		{
			// Recursive walk
			SetUseGravity(child, enabled);
		}		
	}
	
	public static void SetKinematic(Transform trans, bool enabled)
	{
		if(trans.rigidbody)
		{
			trans.rigidbody.isKinematic = enabled;
		}

		foreach(Transform child in trans)
		{
			// Recursive walk
			SetKinematic(child, enabled);
		}		
	}
	
	// Gets a component recursively through all parents
	public static T GetComponentUpwardsFrom<T>(GameObject g) where T: Component
	{
		T component;
		
		Transform current =  g.transform;
		do
		{
			component = GetComponentFrom<T>(current);
			if(component != null)
			{
				break;
			}
			
			current = current.parent;
		}
		while(current != null);
		
		return component;
	}
	
	public static T GetComponentFrom<T>(GameObject g) where T: Component
	{
		return (T)g.GetComponent(typeof(T));
	}
	public static T GetComponentFrom<T>(Component c) where T: Component
	{
		return (T)c.GetComponent(typeof(T));
	}
	
	public static T[] GetComponentsInChildrenFrom<T>(GameObject g) where T: Component
	{
		UnityEngine.Object[] objects = g.GetComponentsInChildren(typeof(T));
		return ConvertObjectArray<T>(objects);
	}
	
	public static T[] ConvertObjectArray<T>(UnityEngine.Object[] objects) where T: UnityEngine.Object
	{
		return Array.ConvertAll<UnityEngine.Object, T> (objects, delegate(UnityEngine.Object o) { return (T)o; });
	}
	
	public static Transform FindTransform(this Transform trans, string name)
	{
		if(trans.name == name)
		{
			return trans;
		}
		
		Transform[] children = trans.GetComponentsInChildren<Transform>();
		
		foreach(Transform child in children)
		{
			if(child.name == name)
			{
				return child;
			}
		}
		
		return null;
	}
	
	public static Transform FindTransformContaining(Transform trans, string name)
	{
		if(trans.name.ToLower().Contains(name.ToLower()))
		{
			return trans;
		}
		
		Transform[] children = trans.GetComponentsInChildren<Transform>();
		
		foreach(Transform child in children)
		{
			if(child.name.ToLower().Contains(name.ToLower()))
			{
				return child;
			}
		}
		
		return null;
	}
	public static Transform[] FindTransformsContaining(Transform trans, string name)
	{
		List<Transform> foundTransforms = new List<Transform>();
		if(trans.name.ToLower().Contains(name.ToLower()))
		{
			foundTransforms.Add(trans);
		}
		
		Transform[] children = trans.GetComponentsInChildren<Transform>();
		
		foreach(Transform child in children)
		{
			// The children include trans itself, which is checked above.
			if(child != trans && child.name.ToLower().Contains(name.ToLower()))
			{
				foundTransforms.Add(child);
			}
		}
		
		return foundTransforms.ToArray();
	}
	
	public static T ReplaceComponent<T>(this GameObject g) where T: Component
	{
		T original = g.GetComponent<T>();
		
		UnityEngine.Object.Destroy(original);
		return g.AddComponent<T>();
	}
	
	public static int ActiveChildCount(this Transform t)
	{
		int count = 0;
		
		foreach(Transform child in t)
		{
			if(child.gameObject.activeInHierarchy)
			{
				++count;
			}
		}
		
		return count;
	}
	
	public static string CurrentPlatformName()
	{
	#if UNITY_EDITOR_WIN || UNITY_EDITOR
		return "Unity Editor (Windows)";
	#elif UNITY_IPHONE
		// iOS-specific code
		return "iOS";
	#elif UNITY_ANDROID
		return "Android";
	#elif UNITY_BLACKBERRY
		return "BlackBerry";
	#else
		return "Unsupported";
	#endif
	}
	
	public static int ParseInt(string value)
	{
		return int.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
	}
	
	public static float ParseFloat(string value)
	{
		return float.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
	}
}
