/// <summary>
/// Scroll list of FriendButton rows for FriendData that uses the base list's behaviour unchanged.
/// </summary>
public class FriendScrollList : GUI3DScrollListData<FriendButton, FriendData>
{
}
