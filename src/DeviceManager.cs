/*
 * Keeps the latest awakened instance in i, survives scene loads, keeps the screen awake and asks
 * for 60 frames per second; its device checks report false.
 */
using UnityEngine;

public class DeviceManager : MonoBehaviour
{
    public bool simulateIPad = false;
	public bool simulateJailbroken = false;
    public bool debugMuteAudio = false;
    public bool amazonAppStore = false;

	private static DeviceManager instance;
    public static DeviceManager i
    {
        get { return DeviceManager.instance; }
    }

	void Awake()
	{
		DeviceManager.instance = this;
        Screen.sleepTimeout = -1;
        Application.targetFrameRate = 60;

        DontDestroyOnLoad(this);
    }

    public bool IsiPad()
    {
        return false;
    }

	public bool IsJailbroken()
    {        
        return false;
    }

    public string OSVersion()
    {
        // Logs the operating system description on every call.
        Debug.Log(SystemInfo.operatingSystem);
        return SystemInfo.operatingSystem;
    }
}
