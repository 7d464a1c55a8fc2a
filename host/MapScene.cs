// A battle map scene, as its scene file held it (the art aside): the WorldMap with the slots the heroes stand on
// and the map's camera setup.
using UnityEngine;

namespace GameHost
{
	public static class MapScene
	{
		// Slot groups per team: group n (1..MaxTeamSize) has n slots, one per hero of a team of that size.
		public const int MaxTeamSize = 5;

		public static void Build(string mapId)
		{
			GameObject root = new GameObject(mapId);
			WorldMap map = root.AddComponent<WorldMap>();
			map.playerSlotsContainer = Slots(root, "PlayerSlots");
			map.enemySlotsContainer = Slots(root, "EnemySlots");
			map.enemyPvpDefenseSlot = Child(root, "EnemyPvpDefenseSlot").transform;
			map.mapRenderersRoot = Child(root, "Renderers");

			GameObject cameras = Child(root, "MapCameraInfo");
			MapCameraInfo info = cameras.AddComponent<MapCameraInfo>();
			info.defaultCamera = Child(cameras, "DefaultCamera").AddComponent<Camera>();
			info.defaultCamera.transform.localPosition = new Vector3(0f, 6f, -10f);
			info.defaultCameraLookAtCenter = Child(cameras, "DefaultCameraLookAt").transform;
			info.bossCamera = Child(cameras, "BossCamera").AddComponent<Camera>();
			info.bossCamera.transform.localPosition = new Vector3(0f, 4f, -6f);
			info.bossCameraLookAtCenter = Child(cameras, "BossCameraLookAt").transform;
			info.introBossCamera = CutIn(cameras, "IntroBossCamera");
			info.endBossCamera = CutIn(cameras, "EndBossCamera");
			map.mapCameraInfo = info;
		}

		static Transform Slots(GameObject root, string name)
		{
			GameObject container = Child(root, name);
			for (int size = 1; size <= MaxTeamSize; size++)
			{
				GameObject group = Child(container, "Group" + size);
				for (int i = 0; i < size; i++)
					Child(group, "Slot" + i).transform.localPosition = new Vector3((i - (size - 1) * 0.5f) * 2f, 0f, 0f);
			}
			return container.transform;
		}

		// A boss cut-in: a camera playing a short clip.
		static AnimatedCamera CutIn(GameObject parent, string name)
		{
			GameObject go = Child(parent, name);
			go.AddComponent<Animation>().clip = new AnimationClip { name = name, length = 2f };
			return go.AddComponent<AnimatedCamera>();
		}

		static GameObject Child(GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.SetParent(parent.transform, false);
			return child;
		}
	}
}
