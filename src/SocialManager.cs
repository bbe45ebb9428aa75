/*
 * Opens fixed social profile pages in the browser when their buttons are pressed; the per-platform
 * key fields are public inspector fields.
 */
using UnityEngine;

public class SocialManager : SingletonScript<SocialManager>
{
    public string twitterKeyIOS;
    public string twitterSecretKeyIOS;
    
    public string twitterKeyAndroid;
    public string twitterSecretKeyAndroid;

	void Start()
    {
	
	}

    public void TwitterButtonPressed()
    {
        Application.OpenURL("http://www.twitter.com/examplestudio");
    }

    public void FacebookButtonPressed()
    {
        Application.OpenURL("http://www.facebook.com/exampleproduct");
    }
}
