// Stand-in for the Google Analytics V3 plug-in: prints what it is asked to log and sends nothing.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void LogScreen(string title) => Debug.Log("Analytics screen " + title);
	public void LogEvent(string category, string action, string label, long value) => Debug.Log($"Analytics event {category} {action} {label} {value}");
}
