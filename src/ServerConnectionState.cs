/// <summary>
/// State of the chat server connection.
/// </summary>
public enum ServerConnectionState
{
	Disconnected = 0,
	Connecting,
	ConnectedWaitingFirstCommand,
	Connected,
	Disconnecting
}
