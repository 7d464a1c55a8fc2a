/*
 * Reads one scripted event step for a single-player battle from JSON. A step holds the battle id,
 * the event type, a step number, an action type, and dialogue text with an avatar id and quality.
 * Enum fields are cast directly from stored integers and default to zero.
 */
using System.Collections;

using Extensions;

public class SinglePlayerEventEntry : MasterListEntry
{
	public string SinglePlayerId;
	public SinglePlayerEventType EventType;
	public int Step;
	public SinglePlayerEventActionType ActionType;
	public string DialogueText;
	public string DialogueAvatarId;
	public HeroQuality DialogueAvatarQuality;

	public override void InitFromJson(Hashtable ht)
	{
		base.InitFromJson(ht);

		this.SinglePlayerId = MiniJSONUtils.GetString(ht, "SinglePlayerId", string.Empty);
		this.EventType = (SinglePlayerEventType)MiniJSONUtils.GetInt32(ht, "EventType", 0);
		this.Step = MiniJSONUtils.GetInt32(ht, "Step", 0);
		this.ActionType = (SinglePlayerEventActionType)MiniJSONUtils.GetInt32(ht, "ActionType", 0);
		this.DialogueText = MiniJSONUtils.GetString(ht, "DialogueText", string.Empty);
		this.DialogueAvatarId = MiniJSONUtils.GetString(ht, "DialogueAvatarId", string.Empty);
		this.DialogueAvatarQuality = (HeroQuality)MiniJSONUtils.GetInt32(ht, "DialogueAvatarQuality", 0);
	}
}
