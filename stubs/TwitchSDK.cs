// Stand-in for the Twitch SDK, a sign-in service: there is no real sign-in. The login state and the
// user are plain values on Twitch.API that the host or a test sets; a null value is a task still
// pending.
namespace TwitchSDK
{
    public class GameTask<T> where T : class
    {
        public GameTask(T result)
        {
            MaybeResult = result;
        }

        /// <summary>The result, or null while the task is pending.</summary>
        public T MaybeResult { get; }
    }

    public class Twitch
    {
        public static readonly Twitch API = new Twitch();
        public Interop.AuthState authState;
        public Interop.UserInfo userInfo;

        public GameTask<Interop.AuthState> GetAuthState() => new GameTask<Interop.AuthState>(authState);
        public GameTask<Interop.UserInfo> GetMyUserInfo() => new GameTask<Interop.UserInfo>(userInfo);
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
