/*
 * Replaces TwitchMaster.UpdateAuthState with a polling step that does not wait on tasks. It reads
 * the result of the pending auth state request and immediately starts a new one. When logged in,
 * it writes the user's display name into the Twitch menu string once the user info request
 * finishes. While waiting for a code, it opens the auth URL once and refreshes the main menu
 * options. Exceptions are logged, and the original method never runs.
 */
using System;
using UnityEngine;
using HarmonyLib;
using Panik;
using TwitchSDK;
using TwitchSDK.Interop;

namespace CloverPlusPlus.Patches
{
    [HarmonyPatch(typeof(TwitchMaster), "UpdateAuthState")]
    public static class TwitchMasterPatch
    {
        /// <summary>
        /// These ref accessors reach TwitchMaster's private fields, so assigning through them
        /// updates the instance.
        /// </summary>
        private static readonly AccessTools.FieldRef<TwitchMaster, GameTask<AuthState>> CurAuthStateRef = AccessTools.FieldRefAccess<TwitchMaster, GameTask<AuthState>>("curAuthState");
        private static readonly AccessTools.FieldRef<TwitchMaster, GameTask<AuthenticationInfo>> AuthInfoTaskRef = AccessTools.FieldRefAccess<TwitchMaster, GameTask<AuthenticationInfo>>("AuthInfoTask");
        private static readonly AccessTools.FieldRef<TwitchMaster, bool> UrlOpenedRef = AccessTools.FieldRefAccess<TwitchMaster, bool>("urlOpened");
        private static readonly AccessTools.FieldRef<TwitchMaster, string> TwitchMenuStringRef = AccessTools.FieldRefAccess<TwitchMaster, string>("twitchMenuString");
        /// <summary>
        /// This task is static, so a pending user info request is shared across instances and
        /// calls.
        /// </summary>
        private static GameTask<UserInfo> userInfoTask;

        [HarmonyPrefix]
        public static bool Prefix(TwitchMaster __instance)
        {
            if (!TwitchMaster.IsTwitchSupported())
            {
                // Returning false here also skips the original, so unsupported platforms do
                // nothing.
                return false;
            }

            try
            {
                ref GameTask<AuthState> curAuthState = ref CurAuthStateRef.Invoke(__instance);
                ref GameTask<AuthenticationInfo> authInfoTask = ref AuthInfoTaskRef.Invoke(__instance);
                ref bool urlOpened = ref UrlOpenedRef.Invoke(__instance);
                ref string twitchMenuString = ref TwitchMenuStringRef.Invoke(__instance);

                if (authInfoTask == null && curAuthState == null)
                {
                    // Polling begins only once either task field has been set.
                    return false;
                }

                // A pending request is kept until it completes; once its result is read, a fresh
                // one is asked for the next update.
                curAuthState ??= Twitch.API.GetAuthState();
                if (curAuthState?.MaybeResult == null) return false;

                AuthStatus status = curAuthState.MaybeResult.Status;
                // The status is read before the field is replaced, so this update acts on the
                // finished result while the new request is pending.
                curAuthState = Twitch.API.GetAuthState();
                if (status == AuthStatus.LoggedIn)
                {
                    // The user info request, like the auth state's, is kept until it completes.
                    userInfoTask ??= Twitch.API.GetMyUserInfo();
                    var info = userInfoTask?.MaybeResult;
                    if (info == null) return false;
                    // Clearing the task after use makes the next LoggedIn update ask for fresh
                    // user info.
                    userInfoTask = null;
                    twitchMenuString = Translation.Get("MENU_OPTION_SETTINGS_TWITCH_MODE_NAME") + info.DisplayName;
                    
                    if (MainMenuScript.IsEnabled())
                    {
                        MainMenuScript.instance.OptionsUpdate();
                    }
                }

                if (status == AuthStatus.WaitingForCode && authInfoTask != null)
                {
                    var authInfo = authInfoTask.MaybeResult;
                    if (authInfo != null && !urlOpened)
                    {
                        Application.OpenURL(authInfo.Uri);
                        // Setting urlOpened stops later updates from opening the browser again
                        // while the status stays WaitingForCode.
                        urlOpened = true;
                        if (MainMenuScript.IsEnabled())
                        {
                            MainMenuScript.instance.OptionsUpdate();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, and the method still returns false.
                Debug.LogError("Error while updating the Twitch auth state: " + ex.Message);
            }

            return false;
        }
    }
}
