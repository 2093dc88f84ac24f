/*
 * Spins a wheel from the arrow keys by adding relative torque about its X axis, and feeds the spin
 * speed into a material's _MotionAmount value.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    // Use this for initialization
    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raises Unity's default angular velocity cap so the wheel can spin fast.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);

        // Scales spin into the shader's range, e.g. angular velocity -40 gives 0.4, which is
        // clamped to 0.25.
        float motion = -m_Rigidbody.angularVelocity.x / 100f;
        if (motionVectorRenderer) motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motion, -0.25f, 0.25f));
    }
}
