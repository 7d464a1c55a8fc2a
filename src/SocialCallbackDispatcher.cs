/*
 * Holds an authentication result for two seconds and then passes it to
 * SocialChecker.ReallyDispatch.
 */
using System.Collections;
using UnityEngine;

public class SocialCallbackDispatcher : MonoBehaviour 
{
    private bool dispatching = false;
    private bool authenticated = false;

    public void Dispatch(bool authenticated) {
        // While a delay is pending, further calls are dropped along with their authenticated
        // value.
        if (!dispatching) {
            this.authenticated = authenticated;
            dispatching = true;
            StartCoroutine(WaitBeforeReallyDispatch());
        }
    }

    private IEnumerator WaitBeforeReallyDispatch() {
        yield return new WaitForSeconds(2);
        dispatching = false;
        MonoBehaviorSingleton<SocialChecker>.Instance.ReallyDispatch(authenticated);
    }
}
