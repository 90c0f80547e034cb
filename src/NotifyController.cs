/*
 * Tracks daily visits in PlayerPrefs. Init compares the stored last-visit date with today. On a
 * new day it bumps the daily counter, sets hasBonus and stores today's date. It then hands four
 * localized texts with day offsets 1, 3, 5 and 7 to addNotif, skipped when no Localization
 * instance exists.
 */
using System;
using UnityEngine;

public class NotifyController
{
    public static bool hasBonus = false;
    public static void Init()
    {
        string lastVisitString = PlayerPrefs.GetString("lastVisit", "NULL");
        int dailyCount = int.Parse(PlayerPrefs.GetString("daily", "0"));
        if (lastVisitString == "NULL")
        {
            // A first launch stores yesterday's date, so the check below grants the bonus at once.
            lastVisitString = DateTime.Now.AddDays(-1).ToLongDateString();
            PlayerPrefs.SetString("lastVisit", lastVisitString);
        }
        
        DateTime lastVisit = DateTime.Parse(lastVisitString);
        // The long date string holds no time, so it parses as midnight. A visit stored yesterday,
        // checked at 00:30 today, gives 1 day 30 minutes, so Days is 1.
        int daysSinceVisit = DateTime.Now.Subtract(lastVisit).Days;
        
        if (daysSinceVisit >= 1)
        {
            PlayerPrefs.SetString("daily", (++dailyCount).ToString());
            hasBonus = true;
            PlayerPrefs.SetString("lastVisit", DateTime.Now.ToLongDateString());
        }
        
        PlayerPrefs.Save();
        Localization loc = Localization.instance;
        if (loc == null) return;
        addNotif(1, loc.Get("#Notify_1"));
        addNotif(3, loc.Get("#Notify_3"));
        addNotif(5, loc.Get("#Notify_5"));
        addNotif(7, loc.Get("#Notify_7"));
    }
    
    private static void addNotif(double days, string text)
    {
    }
}
