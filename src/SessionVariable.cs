/*
 * Pairs a value with the server session cookie current when it was set, so reads after the cookie
 * changes return default(T) instead of the stale value.
 */
using UnityEngine;

public struct SessionVariable<T> {

    string sessionCookie;
    T val;

    public bool IsValid {
        get {
            return sessionCookie == MonoBehaviorSingleton<GameServer>.Instance.GetSessionCookie();
        }
    }

    public T Value {
        get {
            if (IsValid) {
                return val;
            }
            // After a new session, an int reads as 0 and a reference type as null.
            return default(T);
        }
        set {
            val = value; 
            sessionCookie = MonoBehaviorSingleton<GameServer>.Instance.GetSessionCookie();
        }
    }

    public void Invalidate() {
        val = default(T);
        sessionCookie = null;
    }

    public static implicit operator T(SessionVariable<T> v) {
        return v.Value;
    }

    /// <summary>
    /// Going through the Value setter stamps the current cookie. Copies of the struct keep their
    /// own cookie, so Invalidate on one copy leaves the others readable.
    /// </summary>
    public static implicit operator SessionVariable<T>(T v) {
        return new SessionVariable<T>() { Value = v };
    }
}
