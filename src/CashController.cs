/*
 * A collectible cash pickup. show places it at a random X within ±2.44 at the given Z and makes it
 * visible and collectable. hide turns off its collider and visuals but leaves the GameObject
 * itself active.
 */
using UnityEngine;

public class CashController : MonoBehaviour
{
    public Collider collider;
    public MeshRenderer rendererMain;
    public GameObject moneyBase;
    // Start is called before the first frame update
    void Start()
    {
    }

    public void show(float zVal)
    {
        //Set it to be collectable
        collider.enabled = true;

        float xVal = Random.Range(xRange.x,xRange.y);
        transform.position = new Vector3(xVal,transform.position.y,zVal);     
        rendererMain.enabled = true;
        moneyBase.SetActive(true);
        gameObject.SetActive(true);
    }

    public void hide()
    {
        collider.enabled = false;
        rendererMain.enabled  = false;
        moneyBase.SetActive(false);
    }

    static Vector2 xRange = new Vector2(-2.44f,2.44f);
}
