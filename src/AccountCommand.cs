/*
 * Base for account-server requests. A subclass constructor calls DoQuery, which posts the op and
 * data form fields to the account server URL. The owner then calls Update each frame until IsDone
 * is true. Once the request finishes, Update passes the body to OnData or reports failure through
 * OnError, then disposes and clears the request.
 */
using UnityEngine;

public abstract class AccountCommand {

    WWW www;

    public bool IsDone {
        // True before DoQuery has run, and again after Update has handled a finished request and
        // cleared the field.
        get { return www == null; }
    }

    protected void DoQuery(string op, string data) {

        WWWForm www_form = new WWWForm();
        string url = MonoBehaviorSingleton<BlackLordInfo>.Instance.GetAccountServerURL();
        www_form.AddField("op", op);
        www_form.AddField("data", data);

        www = new WWW(url, www_form);
    }

    // Update is called once per frame
    public void Update() {

        if (www != null && www.isDone) {

            try {
                bool failed = !string.IsNullOrEmpty(www.error);
                if (!failed && Application.isEditor) {
                    // In the editor, a successful reply is turned into a failure while this
                    // counter, decremented on each check, is above zero. For example, a starting
                    // value of 2 fails the next two replies.
                    if (GameServer.Instance.editorSimServerNotFoundTimes-- > 0)
                        failed = true;
                }

                if (!failed) {
                    // An exception thrown by OnData is logged and swallowed, so neither the
                    // subclass callback nor OnError runs for that reply.
                    try {
                        string response = www.text;
                        OnData(response);

                    } catch (System.Exception e) {
                        Debug.LogException(e);
                    }
                } else {
                    Debug.LogWarning(GetType() + "  WWW error: " + www.error);
                    OnError();
                }
            } finally {

                if (www != null) {

                    try {
                        www.Dispose();
                        www = null;
                    } catch {
                        www = null;
                    }
                }
            }
        }
    }

    protected abstract void OnError();
    protected abstract void OnData(string data);
}
