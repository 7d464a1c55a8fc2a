using System;

/// <summary>
/// One local notification to schedule on the device: when it fires, its title and body, and the
/// data it hands back to the game when opened.
/// </summary>
public class LocalNotificationAbs
{
	public string title;
	public string body;
	public string extraData;
	public DateTime fireDate;
}
