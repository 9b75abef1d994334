/*
 * Sends game events to the analytics service and counts the finished dialogue lines as levels.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager instance;
    public int levelCount;

    void Awake()
    {
        instance = this;
    }

    public void LevelFunnel()
    {
        levelCount++;
        LogEvent("Level " + levelCount);
    }

    public void LogEvent(string text)
    {
        Analytics.CustomEvent(text);
    }
}
