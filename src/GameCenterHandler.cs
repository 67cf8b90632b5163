/*
 * Sets up Google Play Games and offers static achievement unlocking and a leaderboard view.
 * Because the init flag is static, only the first Start in an app run activates the platform and
 * begins sign-in, even if several handlers exist.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class GameCenterHandler : MonoBehaviour {

	private static bool init = false;
	private static System.Action<bool> td_setupAchievements = null;
	private static System.Action<bool> td_AchievementsLoaded = null;
	
	private void Start() {
		if (!init) {
			init = true;
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();
			Social.localUser.Authenticate(ProcessAuthentication);
		}
	}
	
	private void ProcessAuthentication (bool success) {
	}
	
	public static void UnlockAchievement(string achievementID){
			// Reporting 100 percent progress unlocks the achievement; the callback only logs
			// whether the report succeeded.
			PlayGamesPlatform.Instance.ReportProgress(achievementID, 100.0f, (bool result) => {
				Debug.Log("Achievenemt unlocked: " + result);
			});
	}
	
	private void ProcessLoadedAchievements (IAchievement[] achievements) {
		Social.ReportProgress("Achievement01", 100.0, (bool result) => {});
	}

	public void ShowLeaderBoard(){
		// Starts sign-in if needed; the leaderboard opens only when the check below finds an
		// authenticated user.
		if (!Social.localUser.authenticated){
			Social.localUser.Authenticate(ProcessAuthentication);
		}

		if (Social.localUser.authenticated) {
            PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
		}
	}
}
