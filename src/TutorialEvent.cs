/// <summary>
/// Something the game tells the tutorial about: a button click (Data holds the button's event data),
/// a battle turn's end, the result screen's menu, ...
/// </summary>
public class TutorialEvent
{
	public readonly TutorialEventType Type;
	public readonly string Data;

	public TutorialEvent(TutorialEventType type, string data)
	{
		Type = type;
		Data = data;
	}
}
