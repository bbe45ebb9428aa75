/*
 * Schedules local notifications from an inspector-set list while the app is paused and gives a
 * reward when one is received. Pausing cancels everything scheduled and schedules each entry
 * again; resuming asks the plugin to check for notifications. Any received one runs
 * OneDayReturnReward, which pays 200 Gas Caps, plays a sound and shows a dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class PushRewardManager : SingletonScript<PushRewardManager>
{
    [System.Serializable]
    public class Notification
    {
        /// <summary>
        /// Entries are found by this identifier; with duplicates, the first in the array wins.
        /// </summary>
        public string identifier = "SAMPLE_NAME";
        /// <summary>
        /// Delay in minutes, turned into seconds when scheduled: 1440 becomes 86400.
        /// </summary>
        public int minutes;
        public string pushMessage;
        public string pushButtonName;
        public string title;
        public string subTitle;
        public int turnOverMultiplier = 1;
        public GameObject callbackObject; 
        public string callbackMessage;
    }
    
    public Notification[] notifications;

    public AudioCrumb giveRewardCrumb;

    void OnEnable()
    {
        EtceteraAndroidManager.notificationReceivedEvent += notificationReceivedEvent;
    }

    void OnDisable()
    {
        EtceteraAndroidManager.notificationReceivedEvent -= notificationReceivedEvent;
    }

    Notification GetNotification(string identifier)
    {
        List<Notification> notesList = new List<Notification>(notifications);
        Notification note = notesList.Find(delegate(Notification a) { return a.identifier == identifier; });

        // A missing identifier is logged and gives null, so ScheduleLocalNotifications schedules
        // nothing for it.
        if (note == null)
        {
            Debug.Log("Unable to find notification with id: " + identifier);
            return null;
        }

        return note;
    }

    Notification GetNotificationWithBody(string body)
    {
        List<Notification> notesList = new List<Notification>(notifications);
        Notification note = notesList.Find(delegate(Notification a) { return a.pushMessage == body; });

        if (note == null)
        {
            Debug.Log("Unable to find notification with body: " + body);
            return null;
        }

        return note;
    }

    public void CancelLocalNotifications()
    {
        EtceteraAndroid.cancelAllNotifications();
    }

    public void ScheduleLocalNotifications(string identifier)
    {
        Notification note = GetNotification(identifier);

        if (note == null)
            return;

        EtceteraAndroid.scheduleNotification(note.minutes * 60, note.title, note.subTitle, note.pushMessage, string.Empty);
    }

    public void CheckForLocalNotifications()
    {
        EtceteraAndroid.checkForNotifications();
    }

    void OnApplicationPause(bool paused)
    {
        if (!paused)
            CheckForLocalNotifications();
        else
        {
            CancelLocalNotifications();
            // Delays count from the pause: an entry of 60 minutes fires an hour after the app is
            // paused.
            foreach (Notification note in notifications)
                ScheduleLocalNotifications(note.identifier);
        }
    }

    void OneDayReturnReward()
    {
        var giftDialog = DialogManager.ShowOneButtonDialog("Lil' Spending Money", "Glad to see you healed up after that terrible crash.  Here's 200 Gas Caps to get back on your feet.", "Continue");
        CharacterManager.i.GiveGasCaps(200);
        giveRewardCrumb.Play();
        
        Analytics.TrackScreen("One Day Return Reward");

        // The body is rewrapped at 28 characters per line, then its character size is set to 0.4.
        giftDialog.bodyText.GetComponent<TextMeshWrapper>().lineLength = 28;
        giftDialog.bodyText.GetComponent<TextMeshWrapper>().WrapText();
        giftDialog.bodyText.characterSize = 0.4f;
        // The cancel button sends CloseDialogEvent to this object, which closes the dialog passed
        // to it.
        giftDialog.SetEvent("Cancel Button", gameObject, "CloseDialogEvent");
    }

    void CloseDialogEvent(Dialog dialog)
    {
        dialog.Close();
    }

    void notificationReceivedEvent(string s)
    {
        Debug.Log("got notification");

        // The notification text is ignored; every received notification gives the same reward.
        OneDayReturnReward();
    }
}
