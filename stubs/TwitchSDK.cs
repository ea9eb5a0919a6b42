// Stand-in for the Twitch SDK, a sign-in service: there is no real sign-in. The login state and the
// user are plain values on Twitch.API that the host or a test sets. A request stays pending until
// Answer, which stands for the service's reply, completes it with the value held then; a null value
// leaves it pending.
using System;
using System.Collections.Generic;

namespace TwitchSDK
{
    public class GameTask<T> where T : class
    {
        public GameTask(T result)
        {
            MaybeResult = result;
        }

        /// <summary>The result, or null while the task is pending.</summary>
        public T MaybeResult { get; internal set; }
    }

    public class Twitch
    {
        public static readonly Twitch API = new Twitch();
        public Interop.AuthState authState;
        public Interop.UserInfo userInfo;

        private readonly List<Action> pending = new List<Action>();

        public GameTask<Interop.AuthState> GetAuthState() => Request(() => authState);
        public GameTask<Interop.UserInfo> GetMyUserInfo() => Request(() => userInfo);

        /// <summary>Completes every request made since the last answer with the values held now.</summary>
        public void Answer()
        {
            pending.ForEach(complete => complete());
            pending.Clear();
        }

        private GameTask<T> Request<T>(Func<T> value) where T : class
        {
            var task = new GameTask<T>(null);
            pending.Add(() => task.MaybeResult = value());
            return task;
        }
    }
}

namespace TwitchSDK.Interop
{
    public enum AuthStatus
    {
        LoggedOut,
        LoggedIn,
        WaitingForCode
    }

    public class AuthState
    {
        public AuthStatus Status;
    }

    public class AuthenticationInfo
    {
        public string Uri;
    }

    public class UserInfo
    {
        public string DisplayName;
    }
}
