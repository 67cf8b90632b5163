using UnityEngine;

public class UIAudioHandler : MonoBehaviour 
{
	#region Public Methods
	//For button assignment.

	//General UI sound effects
	public void Select()
	{
        // Public methods for wiring to button events in the inspector.
        AudioController.Play("UI_Select");
	}

    public void SelectCostume()
    {
        AudioController.Play("UI_Select_Costume");
    }

    public void Back()
    {
        AudioController.Play("UI_Back");
    }

    public void Tick()
    {
        // Tick plays the same clip as Select.
        AudioController.Play("UI_Select");
    }

    public void Tab()
    {
        AudioController.Play("UI_Tab");
    }

    public void TabMinor()
    {
        AudioController.Play("UI_Tab_Minor");
    }
    

    /// <summary>
    /// This lets us play any UI sound by passing its name as the parameter.
    /// </summary>
    public void Custom(string audioToPlay)
    {
        // The name must match a clip name known to AudioController.
        AudioController.Play(audioToPlay);
    }
	#endregion
}
