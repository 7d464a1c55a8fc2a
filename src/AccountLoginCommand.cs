/*
 * Sends the login data, JSON-encoded, as a login request and reports the decoded
 * AccountLoginResponseData to the callback. Success is true only when FromJson returns non-null,
 * and a transport error reports false with null.
 */
using System;


public class AccountLoginCommand : AccountCommand {

    Action<bool, AccountLoginResponseData> responseCallback;

    public AccountLoginCommand(AccountLoginData loginData, System.Action<bool, AccountLoginResponseData> responseCallback) {
      this.responseCallback = responseCallback;

      // Encoding runs before the request starts, so loginData must be non-null when the command is
      // built.
      string requestData = MiniJSON.jsonEncode(loginData.ToJson());
      DoQuery("login", requestData);
    }

    protected override void OnData(string data) {
      bool success = false;
      object response;

      response = MiniJSON.jsonDecode(data);
      AccountLoginResponseData accountLoginResponseData = AccountLoginResponseData.FromJson(response);

      if (accountLoginResponseData != null) {
          success = true;
      }


      if (responseCallback != null) {
        responseCallback(success, accountLoginResponseData);
      }
    }

    protected override void OnError() {
      if (responseCallback != null) {
        responseCallback(false, null);
      }
    }
}
