// Sign-in and leaderboard stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): Activate
// makes it Social.Active; the local user signs in; reported scores are kept in memory; showing the leaderboard
// logs them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            /// <summary>
            /// Sign-in here always succeeds and calls back at once. The real Play Games sign-in can
            /// fail or finish later.
            /// </summary>
            public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
        }

        public static PlayGamesPlatform Instance { get; private set; }
        readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
        public ILocalUser localUser { get; } = new LocalUser();

        public static PlayGamesPlatform Activate() => (PlayGamesPlatform)(Social.Active = Instance = new PlayGamesPlatform());

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!scores.ContainsKey(board)) scores[board] = new List<long>();
            scores[board].Add(score);
            callback(localUser.authenticated);
        }

        public void ShowLeaderboardUI()
        {
            foreach (var board in scores) Debug.Log("Leaderboard " + board.Key + ": best " + board.Value.Max());
            if (scores.Count == 0) Debug.Log("Leaderboard: no score reported");
        }
    }
}
