/// <summary>
/// Sends a resource purchase with fixed slots for two resources and applies the purchase locally in
/// the constructor. Only the first two entries are sent. A missing slot gets an empty id and amount
/// 0, so a one-entry purchase sends resource2id empty and resource2amount 0.
/// </summary>
public class CmdBuyResources : GameServerCommand
{
    public CmdBuyResources(KeyValueCollection resources)
      : base("player_buy_resources")
    {
      if (resources.Values.Count > 0)
      {
        Parameters.Add("resource1id", resources.Values[0].Key);
        Parameters.Add("resource1amount", resources.Values[0].Value);
      } else
      {
        Parameters.Add("resource1id", string.Empty);
        Parameters.Add("resource1amount", 0);
      }
      if (resources.Values.Count > 1)
      {
        Parameters.Add("resource2id", resources.Values[1].Key);
        Parameters.Add("resource2amount", resources.Values[1].Value);
      } else
      {
        Parameters.Add("resource2id", string.Empty);
        Parameters.Add("resource2amount", 0);
      }
      GameData.Instance.PlayerData.BuyResources(resources);
    }
}
