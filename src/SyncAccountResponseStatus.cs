/// <summary>
/// Reply status of the account sync commands.
/// </summary>
public enum SyncAccountResponseStatus
{
	Ok = 0
}
