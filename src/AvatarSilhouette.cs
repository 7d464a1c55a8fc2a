/*
 * Holds inspector references to a model object and its renderer, with no behaviour.
 */
using UnityEngine;

public class AvatarSilhouette : MonoBehaviour
{
	public GameObject model;
	public Renderer modelRenderer;
}
