/// <summary>An image drawn over a chat message's text (ChatClientMessage.images).</summary>
[System.Serializable]
public class GUI3DImagesOverTextInfo
{
}
