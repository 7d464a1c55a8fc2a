using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows every GUI by name and shows or hides it. The GUI prefabs are scene data: one per GUI,
/// named after it, carrying its controller component. A GUI is instantiated under the manager on
/// its first activation and reused afterwards. Named transitions between screens go through the
/// TransitionManager.
/// </summary>
public class GUI3DManager : MonoBehaviorSingleton<GUI3DManager>
{
	/// <summary>The GUI prefabs; each prefab's name is its GUI name.</summary>
	public List<GameObject> gui3DPrefabs = new List<GameObject>();

	/// <summary>The camera the GUIs are drawn with, for GUIs whose canvas names none.</summary>
	public Camera guiCamera;

	private GUI3DTransitionManager transitionManager;
	private readonly Dictionary<string, GUI3D> instances = new Dictionary<string, GUI3D>();
	private readonly List<string> activeGUIs = new List<string>();

	public GUI3DTransitionManager TransitionManager
	{
		get
		{
			if (!transitionManager)
			{
				transitionManager = GetComponent<GUI3DTransitionManager>();
				if (!transitionManager)
				{
					transitionManager = gameObject.AddComponent<GUI3DTransitionManager>();
				}
			}
			return transitionManager;
		}
	}

	/// <summary>The names of the GUIs.</summary>
	public IEnumerable<string> GetGUI3DPrefabs()
	{
		List<string> names = new List<string>();
		foreach (GameObject prefab in gui3DPrefabs)
		{
			if (prefab)
			{
				names.Add(prefab.name);
			}
		}
		return names;
	}

	public void ExecuteTransition(string name)
	{
		TransitionManager.ExecuteTransition(name, null, false, null);
	}

	public void ExecuteTransition(string name, bool force)
	{
		TransitionManager.ExecuteTransition(name, null, force, null);
	}

	public void ExecuteTransition(string name, GUI3DScreenParameters parameters)
	{
		TransitionManager.ExecuteTransition(name, null, false, parameters);
	}

	public void ExecuteTransition(string name, GUI3DTransitionManager.OnTransitionExecEnd onEnd, bool force, GUI3DScreenParameters parameters)
	{
		TransitionManager.ExecuteTransition(name, onEnd, force, parameters);
	}

	public void ActivateGUI(string name, GUI3DScreenParameters parameters)
	{
		ActivateGUI(name, true, true, true, null, parameters);
	}

	/// <summary>
	/// Shows the GUI: InitEvent when it was not active, RefreshEvent (if refreshOnActivate) when it
	/// was. playIntro false shows it at once; bringToFront draws it over the other GUIs. onEnd is
	/// called when it is shown.
	/// </summary>
	public void ActivateGUI(string name, bool playIntro = true, bool bringToFront = true, bool refreshOnActivate = true, GUI3DTransitionManager.OnTransitionExecEnd onEnd = null, GUI3DScreenParameters parameters = null)
	{
		GUI3D gui = GetOrCreate(name);
		if (gui == null)
		{
			Debug.LogError("GUI3DManager: no GUI named " + name);
			return;
		}
		if (bringToFront)
		{
			gui.transform.SetAsLastSibling();
		}
		if (activeGUIs.Contains(name))
		{
			if (refreshOnActivate)
			{
				gui.Refresh();
			}
			if (onEnd != null)
			{
				onEnd();
			}
			return;
		}
		activeGUIs.Add(name);
		gui.Show(parameters, playIntro, onEnd == null ? (System.Action)null : new System.Action(onEnd));
	}

	/// <summary>Hides the GUI (after its outro); the instance is kept for the next activation.</summary>
	public void DeactivateGUI(string name)
	{
		DeactivateGUI(name, true);
	}

	internal void DeactivateGUI(string name, bool playOutro)
	{
		if (!activeGUIs.Remove(name))
		{
			return;
		}
		GUI3D gui = GetInstance(name);
		if (gui)
		{
			gui.Hide(playOutro);
		}
		GUI3DPopupManager.Instance.OnGUIDeactivated(name);
	}

	public bool IsActive(string name)
	{
		return activeGUIs.Contains(name);
	}

	/// <summary>The GUI when it is active, else null.</summary>
	public GUI3D GetActiveGUI(string name)
	{
		if (name == null || !activeGUIs.Contains(name))
		{
			return null;
		}
		return GetInstance(name);
	}

	/// <summary>The camera of the canvas the object is drawn on.</summary>
	public Camera GetParentCanvasCamera(GameObject go)
	{
		Canvas canvas = go.GetComponentInParent<Canvas>();
		if (canvas && canvas.worldCamera)
		{
			return canvas.worldCamera;
		}
		return guiCamera;
	}

	/// <summary>A GUI's own code played its root outro to the end: the GUI is closed.</summary>
	internal void OnGUIClosedByOutro(GUI3D gui)
	{
		foreach (KeyValuePair<string, GUI3D> pair in instances)
		{
			if (pair.Value == gui)
			{
				DeactivateGUI(pair.Key);
				return;
			}
		}
	}

	/// <summary>The instance of the GUI, active or not; null before its first activation.</summary>
	internal GUI3D GetInstance(string name)
	{
		GUI3D gui;
		if (name != null && instances.TryGetValue(name, out gui) && gui)
		{
			return gui;
		}
		return null;
	}

	private GUI3D GetOrCreate(string name)
	{
		GUI3D gui = GetInstance(name);
		if (gui)
		{
			return gui;
		}
		GameObject prefab = gui3DPrefabs.Find(x => x && x.name == name);
		if (!prefab)
		{
			return null;
		}
		// Every GUI has its GUI3D and a root transition (the plain one when the prefab has none)
		// before its controller wakes up and looks them up.
		if (!prefab.GetComponent<GUI3D>())
		{
			prefab.AddComponent<GUI3D>();
		}
		if (!prefab.GetComponent<GUI3DTransition>())
		{
			prefab.AddComponent<GUI3DTransition>();
		}
		GameObject instance = Object.Instantiate(prefab, transform);
		instance.name = name;
		gui = instance.GetComponent<GUI3D>();
		instances[name] = gui;
		return gui;
	}
}
