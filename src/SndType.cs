/// <summary>
/// Kind of a registered sound: interface clicks, game effects or music.
/// </summary>
public enum SndType
{
	SND_GUI,
	SND_FX,
	SND_MUSIC
}
