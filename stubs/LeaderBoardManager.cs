// Stands in for the sign-in leaderboard service: keeps the best score posted to each board and
// prints the boards when asked to show them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LeaderBoardManager : MonoBehaviour
{
    public static LeaderBoardManager Instance;

    readonly Dictionary<string, int> best = new Dictionary<string, int>();

    void Awake()
    {
        if (Instance && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void PostScore(int score, string leaderboardId)
    {
        if (!best.TryGetValue(leaderboardId, out var old) || score > old)
            best[leaderboardId] = score;
        print("Leaderboard: posted " + score + " to " + leaderboardId);
    }

    public void ShowLeaderboardUI()
    {
        print("Leaderboard: " + (best.Count == 0 ? "no scores yet" : string.Join(", ", best.Select(b => b.Key + " best " + b.Value))));
    }
}
