// Stands in for the Google Analytics plug-in: an event is printed, not sent.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) =>
        System.Console.WriteLine($"analytics: {eventCategory} {eventAction} {eventLabel} {value}");
}
