/*
 * Draws a translucent white sphere at this object's position, whether or not the object is
 * selected.
 */
using UnityEngine;

public class WorldMapScriptPosition : MonoBehaviour
{
    public void OnDrawGizmos()
    {
        OnDrawGizmosSelected();
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
        Gizmos.DrawSphere(transform.position, 0.5f);
    }
}
