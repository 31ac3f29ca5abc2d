using UnityEngine;

namespace WelbeVel
{
  /// <summary>
  /// Reports events and screens. The analytics service is not part of this code, so each report is
  /// written to the log.
  /// </summary>
  public class AnalyticsManager : Singleton<AnalyticsManager>
  {
    public void CreateEvent(string category, string action)
    {
      Debug.Log("Analytics event: " + category + " / " + action);
    }

    public void CreateScreen(string name)
    {
      Debug.Log("Analytics screen: " + name);
    }
  }
}
