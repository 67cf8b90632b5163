/*
 * Drives a progress bar of the player's score toward a distance goal measured in metres, extending
 * the goal by one milestone whenever the bar fills. Init sets the goal from the saved high score,
 * Update eases the slider toward the current score's fraction of the goal, and UpdateHighScore
 * places a marker at the saved high score when it lies inside the range.
 */
using UnityEngine;
using UnityEngine.UI;

public class Distance : MonoBehaviour {

	[Header("UI Assignments")]
	public Slider scoreSlider;
	public Text minText;
	public Text maxText;
	public RectTransform highScoreMarker;

	private float score;
	private float min;
	private float max;
	private float minUnScaled;
	private float maxUnScaled;
	public float smoothTime = 3f;

	[Tooltip("Distance to get to 'Meture Distance'")]
	public float milstoneScale = 10f;
	[Tooltip("Metre Distance")]
	public float milstoneDistance = 200f;

	public static Distance Inst{ get; private set; }

	void Awake() {
		Inst = this;
	}

	void Start () {
		Init ();
	}


	public void Init() {
		// The saved high score is in score units; the bar's range is in metres.
		float highScore = PlayerPrefs.GetInt ("HighScore") / milstoneScale;

		scoreSlider.value = 0;
		min = 0;
		// The goal is the high score rounded up to whole milestones, at least one; for example
		// 4500 / 10 = 450 m rounds up to 600 m, then becomes 6000 score units.
		max = Mathf.Max (milstoneDistance, Mathf.CeilToInt (highScore / milstoneDistance) * milstoneDistance);
		minUnScaled = 0;
		maxUnScaled = max;

		maxText.text = max+"m";
		minText.text = min+"m";	

		max *= milstoneScale;

		UpdateHighScore ();
	}

	void Update () {
		score = PlayerController.instance.score;

		// Score and max are both in score units here.
		float norm = (score-min)/(max-min);

		scoreSlider.value = Mathf.Lerp (scoreSlider.value, norm, Time.deltaTime*smoothTime);

		if (scoreSlider.value >= 1) {
			// Once the bar reaches its top, the goal grows, the fraction drops and the slider
			// eases back down.
			UpdateMilstones ();
		}
	}


	void UpdateMilstones(){
		// For example 6000 becomes 8000 score units while the label goes from 600 m to 800 m.
		max = max + milstoneDistance*milstoneScale;
		maxUnScaled = maxUnScaled + milstoneDistance;

		maxText.text = maxUnScaled+"m";
		minText.text = minUnScaled+"m";

		UpdateHighScore ();
	}


	void UpdateHighScore() {
		float highScore = PlayerPrefs.GetInt ("HighScore");

		highScoreMarker.GetComponentInChildren<Text> ().text = highScore.ToString ();

		// The marker is hidden unless the high score lies strictly inside the current range.
		if( highScore-0.1f > min && highScore > 0 && highScore-0.1f < max ){
			// The high score is in score units, as the scaled max is, so the marker sits at
			// highScore over max.
			float norm = (highScore - min) / (max - min);

			highScoreMarker.anchorMin = new Vector2 (norm, highScoreMarker.anchorMin.y);
			highScoreMarker.anchorMax = new Vector2 (norm, highScoreMarker.anchorMax.y);

			highScoreMarker.gameObject.SetActive (true);
		}else{
			highScoreMarker.gameObject.SetActive (false);
		}

	}
}
