using UnityEngine;

/// <summary>
/// Base of the game's managers: one object of each kind. Instance finds the one in the scene or
/// creates a GameObject for it, and Initialize runs once, from Awake or from the first Instance.
/// </summary>
public abstract class MonoBehaviorSingleton<T> : MonoBehaviour where T : MonoBehaviorSingleton<T>
{
	private static T instance;

	private bool initialized;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Object.FindObjectOfType<T>();
				if (instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					instance = go.AddComponent<T>();
				}
				instance.InitializeOnce();
			}
			return instance;
		}
	}

	/// <summary>
	/// True while the one object exists (false after it was destroyed, e.g. when the application
	/// quits); never creates it.
	/// </summary>
	public static bool IsAvailable()
	{
		if (instance == null)
		{
			instance = Object.FindObjectOfType<T>();
		}
		return instance != null;
	}

	protected virtual void Awake()
	{
		if (instance == null)
		{
			instance = (T)this;
		}
		if (instance == this)
		{
			InitializeOnce();
		}
	}

	private void InitializeOnce()
	{
		if (initialized)
			return;
		initialized = true;
		Initialize();
	}

	protected virtual void Initialize()
	{
	}
}
