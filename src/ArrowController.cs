/*
 * Shows a stretchable arrow. setNewValue scales the body's X by maxArrowBodyLength times value and
 * puts the head at twice that plus 2 on local Z, e.g. length 3 and value 0.5 give scale 1.5 and
 * head z 5.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour
{
    public Transform arrowBody;
    public Transform arrowHead;

    public float maxArrowBodyLength;

    float startArrowHeadOffset;
    // Start is called before the first frame update
    void Start()
    {
        startArrowHeadOffset = arrowHead.transform.localPosition.z;
    }

    public void show()
    {

        gameObject.SetActive(true);
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

    public void setNewValue(float value)
    {
        arrowBody.transform.localScale = new Vector3(maxArrowBodyLength * value,1f,1f);
        arrowHead.transform.localPosition = new Vector3(0f,0f,maxArrowBodyLength * value * 2f + 2f);
    }
}
