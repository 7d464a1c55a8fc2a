using System;

/// <summary>
/// A popup shown with parameters of type T; shown without any, it gets a new T.
/// </summary>
public class GUI3DPopupWithParameters<T> : GUI3DPopup where T : GUI3DPopupParameters
{
	protected override void OnPopupInit(GUI3DPopupParameters parameters)
	{
		base.OnPopupInit(parameters);
		OnGui3DInit(parameters == null ? Activator.CreateInstance<T>() : (T)parameters);
	}

	protected virtual void OnGui3DInit(T parameters)
	{
	}
}
