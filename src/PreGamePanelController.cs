/*
 * Shows the new-car badge when the pre-game panel finishes showing if a new car is available, and
 * plays its hide animation when the panel hides.
 */
using UnityEngine;

public class PreGamePanelController : MonoBehaviour
{
    public GameObject newCarImage;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void onShowComplete()
    {
        if (GameController.instance.newCarAvailable)
        {
            newCarImage.SetActive(true);
        }
    }

    public void onHide()
    {
        if (newCarImage.activeSelf)
        {
            newCarImage.GetComponent<Animator>().Play("CarAvailableHide");
        }
    }
}
