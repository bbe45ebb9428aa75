/*
 * Stores the current local time under a name as six integer preferences, and later returns the
 * whole seconds since then. A name never stamped is stamped on its first read, so that read starts
 * the clock.
 */
using UnityEngine;
using System;

public class TimestampManager : SingletonScript<TimestampManager>
{
    public void StampTime(string name)
    {
        // Uses local time, so clock or time zone changes between stamp and read shift the result.
        DateTime d = DateTime.Now;
        PlayerPrefsx.SetInt("LastYear" + name, d.Year);
        PlayerPrefsx.SetInt("LastMonth" + name, d.Month);
        PlayerPrefsx.SetInt("LastDay" + name, d.Day);
        PlayerPrefsx.SetInt("LastHour" + name, d.Hour);
        PlayerPrefsx.SetInt("LastMinute" + name, d.Minute);
        PlayerPrefsx.SetInt("LastSecond" + name, d.Second);
    }
    
    
    /// Indicates the number of seconds that have passed since the last timestamp.
    /// If a timestamp does not exist, -1 will be returned.
    public int SecondsSinceStamp(string name)
    {
        if (!PlayerPrefs.HasKey("LastYear" + name))
        {
            StampTime(name);
            return -1;
        }
        
        DateTime rightNow = DateTime.Now;
        
        // If a later key is missing while the year key exists, the current time's field is used in
        // its place.
        int year = PlayerPrefsx.GetInt("LastYear" + name, rightNow.Year);
        int month = PlayerPrefsx.GetInt("LastMonth" + name, rightNow.Month);
        int day = PlayerPrefsx.GetInt("LastDay" + name, rightNow.Day);
        int hour = PlayerPrefsx.GetInt("LastHour" + name, rightNow.Hour);
        int minute = PlayerPrefsx.GetInt("LastMinute" + name, rightNow.Minute);
        int second = PlayerPrefsx.GetInt("LastSecond" + name, rightNow.Second);
        
        DateTime date = new DateTime(year, month, day, hour, minute, second);
        
        // Rounded to the nearest second: stamped at 10:00:00 and read at 10:01:30 gives 90.
        return Convert.ToInt32((rightNow - date).TotalSeconds);
    }
}
