// Stand-in for Play Games sign-in, leaderboards and achievements: no service is reached. Sign-in
// succeeds only when the setting PLAY_GAMES_ACCOUNT names a player; each call prints what it does.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesPlatform instance = new PlayGamesPlatform();
        string player, board;

        public static void Activate() => Social.Active = instance;

        public ILocalUser localUser => this;
        public bool authenticated => player != null;

        public void Authenticate(Action<bool> callback)
        {
            player = Environment.GetEnvironmentVariable("PLAY_GAMES_ACCOUNT");
            if (player == "") player = null;
            Console.WriteLine(authenticated ? "Play Games: signed in as " + player : "Play Games: sign-in failed");
            callback(authenticated);
        }

        public void SetDefaultLeaderboardForUI(string id) => board = id;
        public void ShowLeaderboardUI() => Console.WriteLine("Play Games: leaderboard " + board + " shown");

        /// <summary>
        /// Nothing is sent; the callback gets whether a player is signed in, whereas the real
        /// plug-in answers after the service replies.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("Play Games: score " + score + " reported to " + board);
            callback(authenticated);
        }

        public void ReportProgress(string id, double progress, Action<bool> callback)
        {
            Console.WriteLine("Play Games: achievement " + id + " at " + progress + "%");
            callback(authenticated);
        }
    }
}
