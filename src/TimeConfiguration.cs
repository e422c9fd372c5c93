/*
 * Tracks play time and a last-save timestamp. InitGameTime marks the start of the current stretch
 * in memory, while the accumulated total and the timestamp are stored in PlayerPrefs as strings.
 * Timestamps use a fixed 12-digit year-month-day-hour-minute form that Serialize builds and Parse
 * reads back.
 */
using UnityEngine;
using System;

public class TimeConfiguration {

    public TimeConfiguration() { }

    private DateTime _InitGameTime;
    public DateTime InitGameTime {
        set {
            _InitGameTime = value;
        }
        get {
            return _InitGameTime;
        }
    }

    /// <summary>
    /// Measures from InitGameTime, which InitGame sets when the game starts.
    /// </summary>
    public TimeSpan PlayedTime() {
        return DateTime.Now - this.InitGameTime;
    }

    public DateTime getGPSLastSaveTime() {
        string pPreference = PlayerPrefs.GetString("LastGPSSave", string.Empty);
        return Parse(pPreference);
    }
    public void setGPSLastSaveTime(DateTime date) {
        string pString = Serialize(date);
        PlayerPrefs.SetString("LastGPSSave", pString);
    }

    public TimeSpan getTotalPlayedTime() {
        // The total is written with TimeSpan.ToString and read back with TimeSpan.Parse, and a
        // missing key yields zero.
        string sTime= PlayerPrefs.GetString("GPSPlayedTime", new TimeSpan(0, 0, 0).ToString());
        return TimeSpan.Parse(sTime);
    }
    public void UpdateTotalPlayedTime(){
        // Adds the time since the last mark to the stored total and restarts the clock, so
        // repeated calls do not count the same span twice.
        TimeSpan time = DateTime.Now - this.InitGameTime;
        this.InitGameTime = DateTime.Now;        
        string sTime= (getTotalPlayedTime() + time).ToString();
        PlayerPrefs.SetString("GPSPlayedTime", sTime);        
    }
    public void setTotalPlayedTime(TimeSpan time) {
        InitGameTime = DateTime.Now;
        string sTime = time.ToString();
        PlayerPrefs.SetString("GPSPlayedTime", sTime);
    }

    public DateTime Parse(string sTime) {
        // Any string that is not exactly 12 characters long, including the empty default, gives
        // DateTime.MinValue. Otherwise the digits are split 4+2+2+2+2 into year, month, day, hour
        // and minute, with seconds set to 0; non-digits throw FormatException.
        if (sTime.Length == 12) {
            DateTime nTime = new DateTime(int.Parse(sTime.Substring(0, 4)), int.Parse(sTime.Substring(4, 2)), int.Parse(sTime.Substring(6, 2)), int.Parse(sTime.Substring(8, 2)), int.Parse(sTime.Substring(10, 2)),0);
            return nTime;
        } else
            return DateTime.MinValue;
    }
    
    public string Serialize(DateTime date) {
        // Every part is zero-padded to a fixed width so that Parse can slice the string. DateTime
        // years stop at 9999, so the result is 12 characters long.
        return date.Year.ToString("d4")+ 
                date.Month.ToString("d2") + 
                date.Day.ToString("d2") + 
                date.Hour.ToString("d2") + 
                date.Minute.ToString("d2");
    }
}
