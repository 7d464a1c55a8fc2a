using UnityEngine;

/// <summary>
/// Measures seconds since the last NotIdle call, or since Initialize. It uses UTC times, so local
/// clock zone changes do not shift the result.
/// </summary>
public class UserIdleDetector : MonoBehaviorSingleton<UserIdleDetector>
{
    private System.DateTime lastActionTime;

    protected override void Initialize()
    {
        lastActionTime = System.DateTime.UtcNow;
    }

    public float TimeSinceLastAction
    {
        get
        {
            if (CheatsScreen.ignoreIdle)
                return 0;
            // The Abs keeps the result non-negative if the system clock moves backwards.
            return Mathf.Abs((float)(System.DateTime.UtcNow - lastActionTime).TotalSeconds);
        }
    }

    public void NotIdle()
    {
        lastActionTime = System.DateTime.UtcNow;
    }
}
