using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The state machine of the screens. Its states are GUI names; a named transition leaves the
/// current state's GUI for the target's. Names are compared without case. "Back" returns to the
/// state (and parameters) on top of the call stack; every other transition pushes the state it
/// leaves, unless it clears the stack. A transition asked for while another one runs (for example
/// from a screen's OnGui3DInit, or during the GUIs' intro and outro) waits in a queue when forced.
/// </summary>
public class GUI3DTransitionManager : MonoBehaviour
{
	public delegate void OnTransitionExecEnd();

	private const string BACK = "Back";

	private class Transition
	{
		public string to;
		public bool clearCallStack;
	}

	private class StackEntry
	{
		public string state;
		public GUI3DScreenParameters parameters;
	}

	private class Request
	{
		public string name;
		public OnTransitionExecEnd onEnd;
		public GUI3DScreenParameters parameters;
	}

	private readonly Dictionary<string, Dictionary<string, Transition>> transitions = new Dictionary<string, Dictionary<string, Transition>>();
	private readonly Dictionary<string, List<string>> activeGUIsOnState = new Dictionary<string, List<string>>();
	private readonly List<StackEntry> callStack = new List<StackEntry>();
	private readonly Queue<Request> queue = new Queue<Request>();
	private readonly List<GUI3D> runningGUIs = new List<GUI3D>();
	private readonly List<OnTransitionExecEnd> pendingEnds = new List<OnTransitionExecEnd>();

	private string currentState;
	private string lastState;
	private GUI3DScreenParameters currentParameters;
	private bool executing;

	public string CurrentState
	{
		get { return currentState; }
	}

	public string LastState
	{
		get { return lastState; }
	}

	/// <summary>True while a transition runs, including its GUIs' intros and outros.</summary>
	public bool IsExecutingTransition()
	{
		if (executing)
		{
			return true;
		}
		for (int i = runningGUIs.Count - 1; i >= 0; i--)
		{
			if (runningGUIs[i] && runningGUIs[i].IsTransitioning)
			{
				return true;
			}
			runningGUIs.RemoveAt(i);
		}
		return false;
	}

	/// <summary>True while transitions wait for the running one.</summary>
	public bool IsWaitingTransition()
	{
		return queue.Count > 0;
	}

	public bool HasTransition(string state, string transitionName)
	{
		return Find(state, transitionName, false) != null;
	}

	public void AddTransition(string from, string to, string name, bool flag1, bool flag2, bool flag3, bool flag4, bool flag5)
	{
		Add(from, to, name, false);
	}

	public void AddTransitionClearCallStack(string from, string to, string name, bool flag1, bool flag2, bool flag3)
	{
		Add(from, to, name, true);
	}

	/// <summary>Keeps the GUI active (if it is) while the given state is the current one.</summary>
	public void AddActiveGUIOnState(string state, string guiName)
	{
		List<string> guis;
		if (!activeGUIsOnState.TryGetValue(Key(state), out guis))
		{
			guis = new List<string>();
			activeGUIsOnState[Key(state)] = guis;
		}
		if (!guis.Contains(guiName))
		{
			guis.Add(guiName);
		}
	}

	public void ExecuteTransition(string name)
	{
		ExecuteTransition(name, null, false, null);
	}

	/// <summary>
	/// Runs the named transition from the current state. While another one runs, a forced
	/// transition waits for it and any other is ignored. onEnd is called when the GUIs'
	/// transitions are over.
	/// </summary>
	public void ExecuteTransition(string name, OnTransitionExecEnd onEnd, bool force, GUI3DScreenParameters parameters)
	{
		if (IsExecutingTransition() && !force)
		{
			Debug.LogWarning("GUI3DTransitionManager: " + name + " ignored during another transition");
			return;
		}
		queue.Enqueue(new Request { name = name, onEnd = onEnd, parameters = parameters });
		if (!IsExecutingTransition())
		{
			RunQueue();
		}
	}

	private void Update()
	{
		if (!IsExecutingTransition())
		{
			if (pendingEnds.Count > 0)
			{
				List<OnTransitionExecEnd> ends = new List<OnTransitionExecEnd>(pendingEnds);
				pendingEnds.Clear();
				foreach (OnTransitionExecEnd end in ends)
				{
					end();
				}
			}
			RunQueue();
		}
	}

	private void RunQueue()
	{
		while (queue.Count > 0 && !IsExecutingTransition())
		{
			Request request = queue.Dequeue();
			executing = true;
			try
			{
				Run(request);
			}
			finally
			{
				executing = false;
			}
			if (request.onEnd != null)
			{
				if (IsExecutingTransition())
				{
					pendingEnds.Add(request.onEnd);
				}
				else
				{
					request.onEnd();
				}
			}
		}
	}

	private void Run(Request request)
	{
		string to;
		GUI3DScreenParameters parameters = request.parameters;
		if (string.Equals(request.name, BACK, System.StringComparison.OrdinalIgnoreCase))
		{
			if (callStack.Count == 0)
			{
				Debug.LogWarning("GUI3DTransitionManager: no state to go back to from " + currentState);
				return;
			}
			StackEntry back = callStack[callStack.Count - 1];
			callStack.RemoveAt(callStack.Count - 1);
			to = back.state;
			if (parameters == null)
			{
				parameters = back.parameters;
			}
		}
		else
		{
			Transition transition = Find(currentState, request.name, true);
			if (transition == null)
			{
				Debug.LogWarning("GUI3DTransitionManager: no transition " + request.name + " from " + currentState);
				return;
			}
			to = transition.to;
			if (transition.clearCallStack)
			{
				callStack.Clear();
			}
			else if (currentState != null && !SameName(currentState, to))
			{
				callStack.Add(new StackEntry { state = currentState, parameters = currentParameters });
			}
		}
		GoTo(to, parameters);
	}

	private void GoTo(string to, GUI3DScreenParameters parameters)
	{
		GUI3DManager manager = GUI3DManager.Instance;
		string from = currentState;
		lastState = from;
		currentState = to;
		currentParameters = parameters;

		// The GUIs of the state left are hidden, unless the new state keeps them.
		List<string> keep = GUIsOnState(to);
		List<string> leave = new List<string>(GUIsOnState(from));
		if (from != null)
		{
			leave.Insert(0, from);
		}
		foreach (string gui in leave)
		{
			if (!SameName(gui, to) && !keep.Contains(gui) && manager.IsActive(gui))
			{
				manager.DeactivateGUI(gui);
				Track(manager, gui);
			}
		}
		// A transition to the state it is in shows the state's GUI afresh.
		if (SameName(from, to))
		{
			manager.DeactivateGUI(to, false);
		}
		manager.ActivateGUI(to, true, true, true, null, parameters);
		Track(manager, to);
	}

	private void Track(GUI3DManager manager, string gui)
	{
		GUI3D instance = manager.GetInstance(gui);
		if (instance && instance.IsTransitioning && !runningGUIs.Contains(instance))
		{
			runningGUIs.Add(instance);
		}
	}

	private List<string> GUIsOnState(string state)
	{
		List<string> guis;
		if (state == null || !activeGUIsOnState.TryGetValue(Key(state), out guis))
		{
			return new List<string>();
		}
		return guis;
	}

	private void Add(string from, string to, string name, bool clearCallStack)
	{
		Dictionary<string, Transition> fromState;
		if (!transitions.TryGetValue(Key(from), out fromState))
		{
			fromState = new Dictionary<string, Transition>();
			transitions[Key(from)] = fromState;
		}
		fromState[Key(name)] = new Transition { to = to, clearCallStack = clearCallStack };
	}

	/// <summary>
	/// The transition declared for the state. With anyState, one not declared there is taken from
	/// the first state that declares it: the first screen is reached from no state at all, and the
	/// overlays and popups are states of no transition.
	/// </summary>
	private Transition Find(string state, string name, bool anyState)
	{
		Dictionary<string, Transition> fromState;
		Transition transition;
		if (state != null && transitions.TryGetValue(Key(state), out fromState) && fromState.TryGetValue(Key(name), out transition))
		{
			return transition;
		}
		if (!anyState)
		{
			return null;
		}
		foreach (Dictionary<string, Transition> other in transitions.Values)
		{
			if (other.TryGetValue(Key(name), out transition))
			{
				return transition;
			}
		}
		return null;
	}

	private static string Key(string name)
	{
		return name == null ? string.Empty : name.ToLowerInvariant();
	}

	private static bool SameName(string a, string b)
	{
		return string.Equals(a, b, System.StringComparison.OrdinalIgnoreCase);
	}
}
