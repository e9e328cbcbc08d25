using UnityEngine;

public class GameCenterListener : MonoBehaviour {

    // Registers for the player's leaderboard score and asks for it once.
    private void Start() {
        GameCenterManager.OnPlayerScoreLoaded += OnPlayerScoreLoaded;
        GameCenterManager.LoadCurrentPlayerScore(GameIds.ID_GameCenter.LeaderboardId);
    }

    //Listen for Load Player Score Result
    private void OnPlayerScoreLoaded(GK_PlayerScoreLoadedResult result) {
        if(result.IsSucceeded) {
            GK_Score score = result.loadedScore;
            long currentScore = score.GetLongScore();

            // Only raises the leaderboard entry; an equal or higher stored score is left alone, so
            // the device never lowers it.
            if (currentScore < Singleton<GameManager>.Instance.HighScore)
            {
                GameCenterManager.ReportScore(Singleton<GameManager>.Instance.HighScore, GameIds.ID_GameCenter.LeaderboardId);
            }
        }
    }
}
