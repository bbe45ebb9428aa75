/*
 * Log accepts a message and discards it.
 */
using UnityEngine;

public class Debugx : MonoBehaviour {
	
	public static void Log(string s)
	{
	}
}
