// Stand-in for the Unity analytics service (UnityEngine.Analytics): each event is printed.
namespace UnityEngine.Analytics {
    public static class Analytics {
        public static void CustomEvent(string customEventName) => Engine.Print("[analytics] " + customEventName);
    }
}
