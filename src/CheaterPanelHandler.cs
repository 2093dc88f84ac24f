/*
 * Debug actions: one wipes all PlayerPrefs and then quits the app everywhere except the macOS
 * editor; the other adds cash and refreshes the cash display.
 */
using UnityEngine;

public class CheaterPanelHandler : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void deleteAllData()
    {
        PlayerPrefs.DeleteAll();

        if (Application.platform == RuntimePlatform.OSXEditor)
        {
        }
        else
        {
            Application.Quit();
        }
    }

    public void addCash(int amount)
    {
        GameController.instance.addCash(amount);
        GameController.instance.updateCashText();
    }
}
