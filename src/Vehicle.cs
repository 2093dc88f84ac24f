/*
 * Moves a vehicle in a straight line between the road's first two path points, driven by a
 * progress value from 0 to 1. When progress reaches 1, the vehicle hides itself and tells the
 * road. onReset makes the body kinematic and still again, may repaint one material slot with a
 * random car color, and re-enables the vehicle. A collision with any rigidbody stops the animator.
 * A body tagged PhysicsObstacle becomes dynamic, takes the collision impulse at the first contact
 * point, and has its Vehicle component disabled.
 */
using UnityEngine;

public class Vehicle : MonoBehaviour {
    public Road road;
    public Animator animator;

    private Rigidbody rigidBody;

    public bool variableColor;
    public int colorMatIndex;

    public MeshRenderer rendererForColor;

    public float size;

    public float speed;
    public float progress;
    public bool wasOriginalAdd;

    private void Awake() {
        rigidBody = GetComponent<Rigidbody>();
    }

    public void calculateSize() {
        MeshRenderer mr = transform.GetChild(0).GetComponent<MeshRenderer>();

        float width = mr.bounds.size.x;
        // Stored as a fraction of the road size. For example, a width of 2 on a road of size 8
        // gives 0.25.
        size = width / road.getRoadSize();
    }

    public void onReset() {

        if(rigidBody != null) {
            rigidBody.velocity = Vector3.zero;
            rigidBody.angularVelocity = Vector3.zero;
            rigidBody.isKinematic = true;
        }

        if(variableColor) {
            // The material array is copied and only colorMatIndex is replaced, because the
            // renderer accepts the array as a whole assignment.
            Material[] mats = new Material[rendererForColor.materials.Length];
            for(int i = 0; i < mats.Length; i++) {
                if(i == colorMatIndex) {
                    mats[i] = GameController.instance.carColors[Random.Range(0, GameController.instance.carColors.Length)];
                } else {
                    mats[i] = rendererForColor.materials[i];
                }
            }

            rendererForColor.materials = mats;
        }

        gameObject.SetActive(true);
        this.enabled = true;
        animator.enabled = true;
    }

    private void OnCollisionEnter(Collision collision) {
        if(collision.rigidbody != null) {
            animator.enabled = false;
            if(collision.rigidbody.gameObject.CompareTag("PhysicsObstacle")) {

                Rigidbody theBody = collision.rigidbody;
                theBody.isKinematic = false;
                theBody.AddForceAtPosition(collision.impulse, collision.contacts[0].point);

                Vehicle vehicle = collision.rigidbody.GetComponent<Vehicle>();
                if(vehicle != null) {
                    // Disabling the other vehicle stops its Update, so it no longer follows the
                    // path while physics moves it.
                    vehicle.enabled = false;
                }
            }


        }
    }

    void Update() {
        // speed is the fraction of the path covered per second. For example, 0.25 crosses the path
        // in 4 s.
        progress += speed * Time.deltaTime;

        if(progress < 1f) {
            transform.position = Vector3.Lerp(road.path[0].position, road.path[1].position, progress);
        } else {
            // Progress is cleared before the vehicle is hidden, so a reused vehicle starts at
            // path[0].
            progress = 0f;
            gameObject.SetActive(false);
            road.onVehicleFinishedLoop(this);
        }
    }


}
