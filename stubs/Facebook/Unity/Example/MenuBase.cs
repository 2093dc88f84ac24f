// Stand-in for the Facebook SDK example scene's MenuBase (sample menu base, not rebuilt).
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        private string status;

        protected string Status
        {
            get { return status; }
            set
            {
                status = value;
                Debug.Log("Status: " + value);
            }
        }

        protected abstract void GetGui();

        protected void OnGUI()
        {
            GetGui();
        }

        // True in the frame the host clicked the immediate-mode button with this label.
        protected bool Button(string label) => Input.clickedLabel == label;

        protected void HandleResult(IResult result)
        {
            if (result == null)
            {
                Status = "Null Response";
                return;
            }
            if (!string.IsNullOrEmpty(result.Error))
            {
                Status = "Error - Check log for details";
                LogView.AddLog("Error Response: " + result.Error);
            }
            else if (result.Cancelled)
            {
                Status = "Cancelled - Check log for details";
                LogView.AddLog("Cancelled Response: " + result.RawResult);
            }
            else
            {
                Status = "Success - Check log for details";
                LogView.AddLog("Success Response: " + result.RawResult);
            }
        }
    }
}
