/*
 * Keeps the UI panels in step with GameController.currentState and handles the Escape key. Update
 * compares the state with the one seen last frame and calls UpdateUI on a change, which switches
 * panels on or off for that state, so most button handlers only set the state and let that path
 * redraw. LateUpdate resolves Escape, giving open popups priority over state handling.
 * FPPStartTime comes from PlayerPrefs and is compared with the current Unix time to decide whether
 * the FPP button shows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;

public class UIHandler : MonoBehaviour {

	#region Singleton
	/// <summary>
	/// Awake keeps the first instance; a later one destroys only its own component, not its
	/// GameObject.
	/// </summary>
	public static UIHandler instance = null;
	#endregion

	#region First interaction
	public static bool FirstInteraction
	{
		get
		{
			// Stored as 0 or 1, and a missing key reads as false.
			return PlayerPrefs.GetInt ("FirstInteraction", 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt ("FirstInteraction", value ? 1 : 0);
		}
	}
	#endregion

	#region UI References
	[SerializeField] private GameObject Game_UI;
	[SerializeField] private GameObject SOR_UI;  
	[SerializeField] private GameObject EOR_UI;
	[SerializeField] private GameObject CharacterSelect_UI;
	[SerializeField] private GameObject MainMenu_UI;
	[SerializeField] private GameObject FPP_UI;
	[SerializeField] private GameObject Rate_UI;
	public GameObject FPP_SOR_Button;
	#endregion

	/// <summary>
	/// Awake switches these on and Start switches them off again, so each object is activated once
	/// before being hidden.
	/// </summary>
	[SerializeField] private GameObject[] reward_UIToInit;
	public GameObject AdventSkipUI;
	public GameObject AdventUnlockPopup;

	//UI States
	public FirstPushNotification firstPushNotification;
	public GameObject challengeMode;
	private GameStates currentUIState;
	public static int FPPStartTime;

	private const string popupID = "KittenCharacter";

	#region Status Bar
	static Action statusBarShowAction;
	static Action statusBarHideAction;
	#endregion

	#region FPPTime
	public static bool CanUnlockFppChar
	{
		get
		{
			// Zero means no timer was started, so nothing can unlock.
			if (FPPStartTime == 0)
				return false;
			// Elapsed time is current Unix seconds minus FPPStartTime. With a duration of 24
			// hours, the limit is 60*60*24 = 86400 seconds. Abs means a start time set in the
			// future also counts once it is far enough away.
			return Mathf.Abs (( int ) (DateTime.UtcNow - new DateTime (1970, 1, 1).ToUniversalTime ())
				.TotalSeconds - ( int ) FPPStartTime) > 60 * 60 * RemoteSync.FppTimerDurationHours;
		} 
	}
	#endregion

	/// <summary>
	/// Other code can set this earlier in the frame to claim the key press. LateUpdate clears it at
	/// its end, so it blocks only the current frame.
	/// </summary>
	public static bool ESCConsumed;

	void Awake()
	{
		if (!instance)
		{
			instance = this ;
		}
		else
		{
			Destroy (this );
		}
		for (int i = 0; i < reward_UIToInit.Length; i++)
		{
			reward_UIToInit [i].SetActive (true);
		}
		// A missing key reads as 0, which the FPP checks treat as not started.
		FPPStartTime = PlayerPrefs.GetInt ("FPPTime");
		
	}

	void Start()
	{
		UpdateUI ();
		for (int i = 0; i < reward_UIToInit.Length; i++)
		{
			reward_UIToInit [i].SetActive (false);
		}
		FPPStartTime = PlayerPrefs.GetInt ("FPPTime");
		if (PlayerPrefs.GetString ("popupID") != popupID)
		{
			PlayerPrefs.SetString ("popupID", popupID);
		}
	}

	void LateUpdate()
	{
		if (Input.GetKeyDown (KeyCode.Escape) && !ESCConsumed)
		{
			// State actions run only when none of these four popups is open; otherwise FPP or Rate
			// is closed below.
			if( 
				!Rate_UI.activeInHierarchy &&
				!FPP_UI.activeInHierarchy &&
				!AdventSkipUI.activeInHierarchy && 
				!AdventUnlockPopup.activeInHierarchy )
			{
				switch (currentUIState)
				{
					case GameStates.SOR:
					case GameStates.MAIN_MENU:
						if (!ESCConsumed)
						{
							UIPopup.DisplayTextOptions ("Are you sure you want to quit\nBouncy Ropes?", () => Application.Quit(), UIPopup.Close, "Yes", "No");
							ESCConsumed = true;
						}
					break;
					case GameStates.CHARSELECT:
						// UpdateUI is not called here; Update sees the changed state next frame
						// and redraws.
						GameController.currentState = GameStates.SOR;
						ESCConsumed=true;
						break;
					case GameStates.PLAYING:
					ESCConsumed=true;
						GameController.instance.Die ();
						break;
					case GameStates.EOR:
						if (!ESCConsumed)
						{
							ESCConsumed = true;
							GameController.instance.Die ();
						}
						break;
				}
			}
			if (FPP_UI.activeInHierarchy)
			{
				FPP_UI.SetActive (false);
				ESCConsumed = true;
			}
			else if (Rate_UI.activeInHierarchy)
			{
				Rate_UI.SetActive (false);
				ESCConsumed = true;
            }
		}

		ESCConsumed = false;
	}

	void Update()
	{
		if (currentUIState != GameController.currentState)
		{
			UpdateUI ();
		}
			
		// Recorded after the comparison, so each state change triggers UpdateUI exactly once.
		currentUIState = GameController.currentState;
	}

	#region Update UI
	public void UpdateUI()
	{
		switch (GameController.currentState)
		{
			case GameStates.MAIN_MENU:
				Game_UI.SetActive (false);
				SOR_UI.SetActive (false);
				EOR_UI.SetActive (false);
				CharacterSelect_UI.SetActive (false);
				MainMenu_UI.SetActive (true);
				AudioController.Play ("Intro");
			break;

			case GameStates.SOR:
				Game_UI.SetActive (false);
				SOR_UI.SetActive (true);
				EOR_UI.SetActive (false);
				CharacterSelect_UI.SetActive (false);
				ValidateFPPTimer ();
			break;

			case GameStates.EOR:
				Game_UI.SetActive (true);
				SOR_UI.SetActive (false);
				EOR_UI.SetActive (true);
				CharacterSelect_UI.SetActive (false);
			break;

			case GameStates.PLAYING:
				Game_UI.SetActive (true);
				SOR_UI.SetActive (false);
				EOR_UI.SetActive (false);
				CharacterSelect_UI.SetActive (false);
			break;

			case GameStates.CHARSELECT:
				Game_UI.SetActive (false);
				SOR_UI.SetActive (false);
				EOR_UI.SetActive (false);
				CharacterSelect_UI.SetActive (true);
			break;

		}
	}

	//<summary>
	//Checks if we should display the FPP button or not
	//</summary>
	void ValidateFPPTimer()
	{

		// Hides the button once the timer has run out or FPP is already owned.
		if (
			Mathf.Abs (( int ) (DateTime.UtcNow - new DateTime (1970, 1, 1).ToUniversalTime ())
				.TotalSeconds - FPPStartTime) > 60 * 60 * RemoteSync.FppTimerDurationHours ||
			PlayerPrefs.GetInt ("HasFPP") == 1
		)
		{
			FPP_SOR_Button.SetActive (false);
		}
		else
		{
			// Shows the button only while a started timer is still running.
			if (FPPStartTime > 0)
				FPP_SOR_Button.SetActive (true);
		}
	}

	#endregion

	#region UIButton_Functions

	public void leaveCharacterSelect()
	{
		GameController.currentState = GameStates.SOR;
		// Redraws immediately instead of waiting for Update to notice the change.
		UpdateUI ();
	}

	public void GoToStartOfRound()
	{
		if (!FirstInteraction)
		{
			FirstInteraction = true;
			AnalyticsEvent.FirstInteraction ();
		}
		GameController.currentState = GameStates.SOR;
		if(!AudioController.IsPlaying ("Amb_Jungle"))
			AudioController.Play ("Amb_Jungle");
		AudioController.Stop ("Amb_Cave");
		UpdateUI ();
	}

	public void PopupFPP()
	{
		FPP_UI.SetActive (true);
	}

	public void RateMePopup()
	{
		// The analytics event below is sent whether the native review or Rate_UI is used.
		if (GameController.iOS11Device)
		{
			NativeReviewRequest.RequestReview ();
		}
		else
		{
			Rate_UI.SetActive (true);
		}
		var eventName = "rate_me_panel";
		var parameters = new Dictionary<string, object> ();
		parameters.Add ("action", "shown");
		Analytics.CustomEvent (eventName, parameters);
	}

	public void OpenCharacterSelect()
	{
		GameController.currentState = GameStates.CHARSELECT;
	}

	public void SetGameUI( GameObject newUI)
	{
		// Hides the old panel before dropping its reference, so it cannot stay visible. The new
		// panel is only activated on the next UpdateUI.
		Game_UI.SetActive (false);
		Game_UI = newUI;
	}
	#endregion
}
