// Stand-in for the game's own classes that the mod patches or calls, besides the run data: plain
// replacements with only those members. Where the mod replaces a routine whole, its body here stays
// trivial; animations and visual refreshes have nothing to draw and do nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using TMPro;
using TwitchSDK;
using TwitchSDK.Interop;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;

namespace Panik
{
    public static class R
    {
        public static readonly Rng Rng_RunMod = new Rng(0);

        public class Rng
        {
            private readonly System.Random random;

            public Rng(int seed)
            {
                random = new System.Random(seed);
            }

            public bool FlipCoin => random.Next(2) == 0;

            /// <summary>A number from min up to, not including, max.</summary>
            public int Range(int min, int max) => random.Next(min, max);
        }
    }
}

public static class ClassExtensions
{
    public static string ToStringSmart(this BigInteger n) => n.ToString();
    public static int CastToInt(this BigInteger n) => (int)BigInteger.Clamp(n, int.MinValue, int.MaxValue);
}

public static class Tick
{
    /// <summary>Seconds a tick.</summary>
    public static float Time = 0.02f;
}

public class SymbolScript : MonoBehaviour
{
    public enum Kind
    {
        None,
        A,
        B,
        C,
        LENGTH
    }
}

public class PatternScript : MonoBehaviour
{
    public enum Kind
    {
        None,
        A,
        B,
        LENGTH
    }
}

public class SlotMachineScript : MonoBehaviour
{
    private int _burningLevel;
    public string betCostText;

    /// <summary>The mod replaces this routine whole.</summary>
    public void BurningLevelSet(BigInteger currentSpinCoins)
    {
    }

    /// <summary>The mod computes every pattern and symbol kind but None and LENGTH itself.</summary>
    public static BigInteger _ComputePatternValue(PatternScript.Kind patternKind, SymbolScript.Kind symbolKind) => BigInteger.Zero;

    /// <summary>Redraws the bet-cost text: the spins the coins buy and what they cost.</summary>
    public void TopTextSet_BetCost(bool forceUpdate)
    {
        int spins = GameplayData.GetHypotehticalMaxSpinsBuyable();
        betCostText = spins + " spins: " + (GameplayData.SpinCostGet_Single() * spins).ToStringSmart();
    }
}

public class PosterScript : MonoBehaviour
{
    /// <summary>The mod replaces this routine whole.</summary>
    public static float FontSizePercGet_SymbolsValue(SymbolScript.Kind symbolKind) => 100f;
}

public class PowerupScript : MonoBehaviour
{
    public enum Identifier
    {
        Jimbo,
        VileMitten,
        A,
        B,
        C,
        D
    }

    public enum Modifier
    {
        A,
        RemovedFromModifier_OnDeadline,
        EndDeadlineFreeRestock
    }

    public static PowerupScript[] array_InDrawer = new PowerupScript[4];
    public static List<PowerupScript> list_EquippedNormal = new List<PowerupScript>();
    /// <summary>Every charm of the run; the store restocks from these.</summary>
    public static List<PowerupScript> list_All = new List<PowerupScript>();
    public Identifier identifier;

    /// <summary>Takes every charm of this identifier off the table and out of the drawers.</summary>
    public static void ThrowAway(Identifier identifier, bool animate)
    {
        list_EquippedNormal.RemoveAll(p => p && p.identifier == identifier);
        for (int i = 0; i < array_InDrawer.Length; i++)
        {
            if (array_InDrawer[i] && array_InDrawer[i].identifier == identifier) array_InDrawer[i] = null;
        }
    }

    /// <summary>Counts the charms that GameplayData.Powerup_Modifier_Set gave this modifier.</summary>
    public static int ModifiedPowerups_GetCount(Modifier modifier) => GameplayData.Instance.powerupModifiers.Values.Count(m => m == modifier);

    public static int EvilDealBonusMultiplier() => GameplayData.Instance.evilDealBonusMultiplier;
    public void ModifierReEvaluate() { }
    public static void PlayTriggeredAnimation(Identifier identifier) { }
    public static void SkeletonEreasePiecesLeftIntoDrawers() { }
    public static void Limbo_ResetOnDeadlineEnd() { }
    public static void SinReset_OnDeadlineEnd() { }
    public static void RefreshPlacementAll() { }
}

public static class AbilityScript
{
    public static PowerupScript GetRandomCharmToModify_OnTableOrSlot() => RandomOf(PowerupScript.list_EquippedNormal);
    public static PowerupScript GetRandomCharmToModify_InDrawers() => RandomOf(PowerupScript.array_InDrawer);

    private static PowerupScript RandomOf(IEnumerable<PowerupScript> charms)
    {
        List<PowerupScript> present = charms.Where(p => p).ToList();
        return present.Count == 0 ? null : present[Panik.R.Rng_RunMod.Range(0, present.Count)];
    }
}

public class RunModifierScript : MonoBehaviour
{
    public enum Identifier
    {
        Default,
        SwitchEmUp,
        ShuffleEmUp,
        NoGoldensOrAlts,
        Lifestyle,
        GutCheck,
        DoomForward
    }

    public static void TriggerAnimation_IfEquipped(Identifier identifier) { }
    public static void MFunc_SmallerStoreRestocksBonus() { }
}

public class StoreCapsuleScript : MonoBehaviour
{
    public static PowerupScript[] storePowerups = new PowerupScript[3];

    /// <summary>Fills each store slot with the next charm of the run, in order from the first,
    /// that PowerupIsForbiddenToRestock allows, asking again while it forbids.</summary>
    public static void Restock()
    {
        Array.Clear(storePowerups);
        int next = 0;
        for (int i = 0; i < storePowerups.Length; i++)
        {
            PowerupScript candidate;
            do
            {
                candidate = PowerupScript.list_All[next++ % PowerupScript.list_All.Count];
            }
            while (PowerupIsForbiddenToRestock(candidate));
            storePowerups[i] = candidate;
        }
    }

    /// <summary>A charm already in the store or on the table is forbidden.</summary>
    public static bool PowerupIsForbiddenToRestock(PowerupScript powerup) => storePowerups.Contains(powerup) || PowerupScript.list_EquippedNormal.Contains(powerup);

    public static void RefreshCostTextAll() { }
}

public class PhoneScript : MonoBehaviour
{
    public static void ResetForDeadline() { }
}

public class RedButtonScript : MonoBehaviour
{
    public class RegistrationCapsule
    {
        public enum Timing
        {
            A,
            RoundRoll
        }
    }

    public static RegistrationCapsule.Timing resetTiming;
    public static int restoredCharges;

    public static void ResetTiming(RegistrationCapsule.Timing timing) => resetTiming = timing;
    public static void RestoreCharges(int charges) => restoredCharges = charges;
}

public class CameraGame : MonoBehaviour
{
    public static List<CameraGame> list = new List<CameraGame>();
    public Camera myCamera;
}

public class CameraController : MonoBehaviour
{
    private float lerpSpeedMultiplier = 1f;
    private Transform targetTransform;
    private CameraGame myCamera;
    private float positionDifferenceMagnitude;

    /// <summary>Moves the camera toward the target by the unclamped lerp factor
    /// 10 * Tick.Time * lerpSpeedMultiplier and stores the distance left.</summary>
    private void Update()
    {
        Transform cam = myCamera.transform;
        cam.position += (targetTransform.position - cam.position) * (10f * Tick.Time * lerpSpeedMultiplier);
        positionDifferenceMagnitude = (targetTransform.position - cam.position).magnitude;
    }
}

public class TicketMachineScript : MonoBehaviour
{
    private long cloverTicketsOld;

    private void Start() { }
}

public class GeneralUiScript : MonoBehaviour
{
    public TextMeshProUGUI textTickets;
    private long ticketsOld;
    private float ticketsAddTimer;
    private bool ticketsUpdateAgain;

    /// <summary>Steps the shown count one ticket toward the tickets held and writes it as raw
    /// digits with the ticket sprite.</summary>
    private void Update()
    {
        ticketsOld += Math.Sign(GameplayData.CloverTicketsGet() - ticketsOld);
        textTickets.text = ticketsOld + " <sprite name=\"CloverTicket\">";
    }
}

public static class PlatformDataMaster
{
    /// <summary>The mod replaces both routines whole.</summary>
    public static string EncryptCustom(string data, string password) => data;
    public static string DecryptCustom(string cryptedData, string password) => cryptedData;
}

public class DiegeticMenuController : MonoBehaviour
{
    public static DiegeticMenuController ActiveMenu;
}

public class DiegeticMenuElement : MonoBehaviour
{
    private Camera gameCamera;
    private float minimumMouseDistance = 100f;
    private DiegeticMenuController myController;

    /// <summary>The mod replaces this routine whole.</summary>
    public bool IsMouseOver() => false;
}

public static class VirtualCursors
{
    public static bool cursorVisible;
    /// <summary>The cursor's position, each axis from -0.5 to 0.5 around the screen's centre.</summary>
    public static Vector2 cursorPosition;

    public static bool IsCursorVisible(int playerIndex, bool orAimCross) => cursorVisible;
    public static Vector2 CursorPositionNormalizedCenteredGet_ReferenceResolution(int playerIndex, Vector2 referenceResolution) => cursorPosition;
}

public static class AimCrossScript
{
    public static bool aimCrossEnabled;

    public static bool IsEnabled() => aimCrossEnabled;
}

public static class Strings
{
    public enum SantizationKind
    {
        A,
        B
    }

    public enum SanitizationSubKind
    {
        A,
        B
    }

    public static string Sanitize(SantizationKind santizationKind, string input, SanitizationSubKind subKind) => input;
}

public class TwitchMaster : MonoBehaviour
{
    public static bool twitchSupported;
    private GameTask<AuthState> curAuthState;
    private GameTask<AuthenticationInfo> AuthInfoTask;
    private bool urlOpened;
    private string twitchMenuString;

    public static bool IsTwitchSupported() => twitchSupported;

    /// <summary>The mod replaces this routine whole.</summary>
    public void UpdateAuthState() { }
}

public static class Translation
{
    private static readonly Dictionary<string, string> table = new Dictionary<string, string>
    {
        ["MENU_OPTION_SETTINGS_TWITCH_MODE_NAME"] = "Twitch mode: "
    };

    public static string Get(string key) => table[key];
}

public class MainMenuScript : MonoBehaviour
{
    public static MainMenuScript instance;
    public int optionsUpdates;

    public static bool IsEnabled() => instance && instance.enabled;
    public void OptionsUpdate() => optionsUpdates++;
}
