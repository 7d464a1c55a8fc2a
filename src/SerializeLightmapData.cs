/*
 * An empty component that RequireComponent ties to Renderer objects.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class SerializeLightmapData : MonoBehaviour {
	
}
