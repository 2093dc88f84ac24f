// Stand-in for Unity's UnityEngine.Camera (renderer, not rebuilt): a plain pinhole camera for screen rays.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Vertical field of view in degrees.
        public float fieldOfView { get; set; } = 60f;

        // A ray from the camera's position through the screen point (pixels, origin bottom left), turned by the
        // camera's world angles in Unity's order: roll about z, then pitch about x, then yaw about y.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            Vector3 d = new Vector3((2f * pos.x / Screen.width - 1f) * tan * aspect, (2f * pos.y / Screen.height - 1f) * tan, 1f);
            Vector3 e = transform.eulerAngles * Mathf.Deg2Rad;
            float c = (float)Math.Cos(e.z), s = (float)Math.Sin(e.z);
            d = new Vector3(d.x * c - d.y * s, d.x * s + d.y * c, d.z);
            c = (float)Math.Cos(e.x); s = (float)Math.Sin(e.x);
            d = new Vector3(d.x, d.y * c - d.z * s, d.y * s + d.z * c);
            c = (float)Math.Cos(e.y); s = (float)Math.Sin(e.y);
            d = new Vector3(d.x * c + d.z * s, d.y, -d.x * s + d.z * c);
            return new Ray(transform.position, d);
        }
    }
}
