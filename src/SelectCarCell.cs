using TMPro;
using UnityEngine;

public class SelectCarCell : MonoBehaviour
{
	public TextMeshProUGUI selectButtonText;

	public TextMeshProUGUI nameText;

	public TextMeshProUGUI nameTextSelected;

	public TextMeshPro costText;

	public TextMeshPro costTextConfirm;

	public GameObject costObj;

	public GameObject detailSelectedBackground;

	public GameObject mainSelectedBackground;

	public GameObject selectButton;

	// Start is called before the first frame update
	void Start()
	{
	}

	/// <summary>
	/// Cost only shows while locked. Unlocked cells hide the cost object, so cost is ignored.
	/// </summary>
	public void setup(bool unlocked, int cost = 0)
	{
		//set cost + gameobjec etc (0 is doesn't matter if we're unlocked already)
		if(unlocked)
		{
			selectButtonText.SetText("SELECT");
			costObj.SetActive(false);
		}else{
			selectButtonText.SetText("PURCHASE");
			costObj.SetActive(true);
			// The confirm text reads nameText, so the name must be set before setup.
			costText.text = "$" + cost.ToString();

			//also setup confirm text there
			costTextConfirm.text = "<color=#ffffffff>Purchase\n" + nameText.text + "\nFor</color>\n$" + cost.ToString();
		}
	}

	/// <summary>
	/// A selected cell hides its select button and shows the selected name and backgrounds.
	/// </summary>
	public void setSelected(bool selected)
	{
		//turn off if selecetd
		selectButton.SetActive(!selected);
		
		//vise versa for name text
		nameText.gameObject.SetActive(!selected);
		nameTextSelected.gameObject.SetActive(selected);

		//vice versa for selected background
		detailSelectedBackground.SetActive(selected);
		mainSelectedBackground.SetActive(selected);
	}
}
