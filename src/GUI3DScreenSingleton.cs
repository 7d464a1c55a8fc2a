/// <summary>
/// A screen of which there is one; Instance is set when its GUI is first activated.
/// </summary>
public class GUI3DScreenSingleton<T> : GUI3DScreen where T : GUI3DScreen
{
	public static T Instance;

	protected override void Awake()
	{
		Instance = this as T;
		base.Awake();
	}
}
