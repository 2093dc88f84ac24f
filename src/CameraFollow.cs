/*
 * Keeps the camera at its starting X and Z offset from activeCar each LateUpdate, while its height
 * stays fixed.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{

    public PlayerCar activeCar;
    private Vector3 offset;
    // Start is called before the first frame update
    void Start()
    {
        offset = transform.position - activeCar.transform.position;
    }

    private void LateUpdate()
    {
        Vector3 pos = activeCar.transform.position + offset;
        pos.y = transform.position.y;
        transform.position = pos;
    }
}
