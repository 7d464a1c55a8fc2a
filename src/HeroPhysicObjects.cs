/*
 * Switches a set of rigidbodies between frozen and freely simulated, so the parts can fly off as
 * debris when the hero is hit. HeroMeshRendererInfo only holds two inspector flags and has no
 * behaviour of its own here.
 */
using UnityEngine;

public class HeroMeshRendererInfo : MonoBehaviour
{
    public bool disableOnUI;
    public bool ignore = true;
}

public class HeroPhysicObjects : MonoBehaviour
{
    public Rigidbody[] rigidbodies;

    /// <summary>
    /// Bodies start kinematic with collisions off, so nothing simulates until EnablePhysics
    /// releases them.
    /// </summary>
    private void Awake()
    {
        DisablePhysics();
    }

    public void EnablePhysics(Vector3 lastHitVector)
    {
        for (int i = 0; i < rigidbodies.Length; i++)
        {
            Rigidbody rigidbody = rigidbodies[i];

            rigidbody.isKinematic = false;
            rigidbody.detectCollisions = true;
            // Impulse applies lastHitVector as an instant change in momentum, so its length sets
            // how hard each part is thrown.
            rigidbody.AddForce(lastHitVector, ForceMode.Impulse);
            rigidbody.angularVelocity = Random.onUnitSphere * 360.0f;
            // The bodies move to the Ragdoll layer only once they are released.
            rigidbody.gameObject.layer = (int)LayerEnum.Ragdoll;
        }
    }

    public void DisablePhysics()
    {
        for (int i = 0; i < rigidbodies.Length; i++)
        {
            Rigidbody rigidbody = rigidbodies[i];

            rigidbody.isKinematic = true;
            rigidbody.detectCollisions = false;
        }
    }
}
