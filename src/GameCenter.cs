using UnityEngine;

/// <summary>
/// 排行榜: reports scores and shows the leaderboard through the platform's Social API; the local
/// user signs in the first time the instance is asked for.
/// </summary>
public class GameCenter
{
    private static GameCenter own;
    public static GameCenter instance
    {
        get
        {
            if (own == null)
            {
                own = new GameCenter();
            }
            return own;
        }
    }

    private GameCenter()
    {
        Social.localUser.Authenticate(delegate (bool success)
        {
            Debug.Log("gameCenter login:" + success);
        });
    }

    public void ReportScore(string board, long score)
    {
        Social.ReportScore(score, board, delegate (bool success)
        {
            Debug.Log("report " + board + ":" + score + " " + success);
        });
    }

    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }
}
