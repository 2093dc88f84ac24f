// Stand-in for Unity's physics types (engine, not rebuilt): Rigidbody moved by its velocities each fixed step, and the
// Collision / Collider / ContactPoint values the host's contacts carry. No gravity and no collision detection.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public Vector3 centerOfMass { get; set; }
        public float mass { get; set; } = 1f;
        public float maxAngularVelocity { get; set; } = 7f;
        public Vector3 position => transform.position;

        internal void Step(float dt)
        {
            if (isKinematic) return;
            transform.position += velocity * dt;
            transform.localEulerAngles += angularVelocity * (Mathf.Rad2Deg * dt);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            Vector3 w = angularVelocity + Change(torque, mode);
            angularVelocity = w.magnitude > maxAngularVelocity ? w.normalized * maxAngularVelocity : w;
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            // The position argument is ignored, so only the velocity changes. Unity also adds the
            // torque that comes from pushing off the centre of mass.
            if (!isKinematic) velocity += Change(force, mode);
        }

        Vector3 Change(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                // Impulse and VelocityChange take the default branch too, so they also scale by
                // fixedDeltaTime over mass. In Unity, Impulse only divides by mass and
                // VelocityChange adds the value unchanged.
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                default: return v * (Time.fixedDeltaTime / mass);
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal static Collider Of(GameObject go) => go.GetComponent<Collider>() ?? go.AddComponent<Collider>();
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; }
        public Rigidbody rigidbody { get; }
        public Vector3 relativeVelocity { get; }
        public Vector3 impulse { get; }
        public ContactPoint[] contacts { get; }

        // Made for `self` hitting `other`: the impulse is self's momentum relative to other, or self's mass along the
        // line between them when neither moves.
        internal Collision(GameObject self, GameObject other)
        {
            gameObject = other;
            rigidbody = other.GetComponent<Rigidbody>();
            Rigidbody mine = self.GetComponent<Rigidbody>();
            relativeVelocity = (mine?.velocity ?? Vector3.zero) - (rigidbody?.velocity ?? Vector3.zero);
            Vector3 between = other.transform.position - self.transform.position;
            float mass = mine?.mass ?? 1f;
            impulse = relativeVelocity.magnitude > 0f ? relativeVelocity * mass : between.normalized * mass;
            contacts = new[] { new ContactPoint { point = (self.transform.position + other.transform.position) * 0.5f } };
        }
    }
}
