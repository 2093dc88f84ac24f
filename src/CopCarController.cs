/*
 * A cop car that records its spawn pose in Start. intercept launches it at a target point, and
 * reset freezes it, hides it and returns it to that pose.
 */
using UnityEngine;

public class CopCarController : MonoBehaviour
{
    public Rigidbody rigidBody;

    Vector3 startPosition;
    Vector3 startRotation;

    // Start is called before the first frame update
    void Start()
    {
        startPosition = this.transform.position;
        startRotation = this.transform.localEulerAngles;
    }

    public void reset()
    {
        // The body is made kinematic and its velocities are cleared before it is moved back, so no
        // leftover motion carries into the next intercept.
        rigidBody.isKinematic = true;
        rigidBody.velocity = Vector3.zero;
        rigidBody.angularVelocity = Vector3.zero;

        gameObject.SetActive(false);

        transform.position = startPosition;
        transform.localEulerAngles = startRotation;
    }

    public void intercept(Vector3 vehiclePos)
    {
        gameObject.SetActive(true);

        // The car spawns at x 0, at its spawn height and 5 units behind the vehicle in z. It then
        // faces the vehicle and is launched forward at 100 units per second.
        Vector3 interceptionPos = new Vector3(0.0f, startPosition.y, vehiclePos.z - 5.0f);

        rigidBody.isKinematic = false;

        this.transform.position = interceptionPos;

        this.transform.LookAt(vehiclePos);

        rigidBody.velocity = this.transform.forward * 100.0f;
    }
}
