/*
 * Asks the account server for its shard list and passes the decoded SimpleShardData array to the
 * callback. Success is true only when decoding produced a non-null array, and a transport error
 * reports false with null.
 */
using System;


public class AccountListShardsCommand : AccountCommand {

    Action<bool, SimpleShardData[]> responseCallback;

    public AccountListShardsCommand(System.Action<bool, SimpleShardData[]> responseCallback) {
      this.responseCallback = responseCallback;

      // The data field is sent empty; the op alone selects this request.
      DoQuery("list_shards", string.Empty);
    }

    protected override void OnData(string data) {


      bool success = false;
      object response;

      response = MiniJSON.jsonDecode(data);
      SimpleShardData[] simpleShardDatas = SimpleShardData.FromJsonArray(response);

      if (simpleShardDatas != null) {
          success = true;
      }


      if (responseCallback != null) {
        responseCallback(success, simpleShardDatas);
      }
    }

    protected override void OnError() {
      if (responseCallback != null) {
        responseCallback(false, null);
      }
    }
}
