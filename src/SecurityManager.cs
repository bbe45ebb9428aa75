/*
 * Holds a list of allowed address prefixes and a helper that tests whether a string, once
 * lowercased, starts with any of them.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

public class SecurityManager : MonoBehaviour
{
	public string[] allowed = new string[] {"http://studio.example", 
											"http://www.studio.example", 
											"http://publisher.example", 
											"http://www.publisher.example",
											 "http://product.example", 
											 "http://www.product.example",
											 "https://build.cloud.unity3d.com"};

	void Start()
	{ 
		if (Application.isEditor)
			return;
	}

    /// <summary>
    /// Only the input is lowercased, so list entries must be lowercase to match.
    /// </summary>
    static private bool StringBeginsWithAny(string str, string[] arr) {
        str = str.ToLower();
        foreach (string s in arr) {
            if (str.StartsWith(s))
                return true;
        }
        return false;
    }
}
