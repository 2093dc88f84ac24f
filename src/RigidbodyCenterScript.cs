using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class RigidbodyCenterScript : MonoBehaviour
{
    public Vector3 center;

    // Start is called before the first frame update
    void Start()
    {
        // Replaces the computed center of mass, in the body's local space, once at start.
        GetComponent<Rigidbody>().centerOfMass = center;
    }
}
