/*
 * Marks a start position in the editor with a sphere, blue for player and red for enemy; nothing
 * is drawn during play.
 */
using UnityEngine;

public class WorldMapStartPosition : MonoBehaviour
{
    public StartPositionType startPositionType;

    public void OnDrawGizmos()
    {
        OnDrawGizmosSelected();
    }

    public void OnDrawGizmosSelected()
    {
        switch (startPositionType)
        {
            case StartPositionType.Player:
                // Alpha and radius both follow x scale: at scale 1 the sphere is 0.75 opaque with
                // radius 0.5. Other types keep the current gizmo color.
                Gizmos.color = new Color(0.0f, 0.0f, 1.0f, transform.lossyScale.x * 0.75f);
                break;
            case StartPositionType.Enemy:
                Gizmos.color = new Color(1.0f, 0.0f, 0.0f, transform.lossyScale.x * 0.75f);
                break;
        }

        if (!Application.isPlaying)
        {
            Gizmos.DrawSphere(transform.position, transform.lossyScale.x * 0.5f);
        }
    }
}
