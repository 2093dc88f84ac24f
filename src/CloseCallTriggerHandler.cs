/*
 * While the game is in play, a collider leaving this trigger is reported to the car as a close
 * call, at a point derived from their midpoint.
 */
using UnityEngine;

public class CloseCallTriggerHandler : MonoBehaviour
{
    public PlayerCar car;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnTriggerExit(Collider collider)
    {
        if (GameController.instance.gameStatus == GameStatus.InPlay)
        {
            Debug.Log("CLOSE CALL!");

            // The midpoint is raised to y 5 and moved back 4 in z, so a midpoint of (2,0,10)
            // becomes (2,5,6).
            Vector3 pos = Vector3.Lerp(transform.position, collider.transform.position, 0.5f);
            pos.y = 5.0f;
            pos.z -= 4.0f;

            car.onCloseCall(pos);
        }
    }
}
