// A button's onClick as a prefab's inspector wired it: GUI3DManager.ExecuteTransition(transition). Unity keeps such a
// call in the prefab and in every copy of it; the engine stand-in's events keep only listeners added by code, so the
// call is added when the copy wakes.
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
	public class WiredTransition : MonoBehaviour
	{
		public string transition;

		void Awake()
		{
			GetComponent<Button>().onClick.AddListener(() => MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition(transition));
		}
	}
}
