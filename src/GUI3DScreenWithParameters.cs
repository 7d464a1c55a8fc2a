using System;

/// <summary>
/// A screen shown with parameters of type T; shown without any, it gets a new T.
/// </summary>
public class GUI3DScreenWithParameters<T> : GUI3DScreen where T : GUI3DScreenParameters
{
	internal override void Init(GUI3DScreenParameters parameters)
	{
		OnGui3DInit(parameters == null ? Activator.CreateInstance<T>() : (T)parameters);
	}

	protected virtual void OnGui3DInit(T parameters)
	{
	}
}
