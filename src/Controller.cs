/*
 * Reports no controller connected, not extended and every button up; pauseEvent is a static action
 * others set.
 */
using UnityEngine;

public class Controller : SingletonScript<Controller>
{
    public static System.Action pauseEvent;

    public bool Connected
    {
        get { return false; }
    }

    public bool IsExtended
    {
        get { return false; }
    }

    public bool GetButton(string name)
    {
        return false;
    }
}
