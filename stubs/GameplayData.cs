// Stand-in for the game's run data (GameplayData) and the routine that ends a deadline
// (GameplayMaster). The values that the game's play would set are plain fields of the current run,
// which the host or a test sets; getters return them, setters store them, counters count.
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

public class GameplayData
{
    /// <summary>The current run, set by the host.</summary>
    public static GameplayData Instance;
    public static int Powerup_Rage_666Counter;
    public static int SymbolModifier_SMult_Quantity;

    public enum JimboAbility
    {
        A,
        RoundedRestocks
    }

    /// <summary>The debt of each deadline; past the last step it grows by the out-of-range
    /// multiplier.</summary>
    public BigInteger[] debtSteps = { 100, 250, 600, 1500, 4000, 10000, 25000, 60000 };
    public BigInteger debtIndex;
    public BigInteger debtOutOfRangeMultiplier = 1;
    public BigInteger coins;
    public BigInteger spinCost;
    public int maxSpins;
    public long cloverTickets;
    private long stats_TicketsEarned;
    public int stats_DeadlinesCompleted;
    public BigInteger allSymbolsMultiplier = 1;
    public BigInteger allPatternsMultiplier = 1;
    public BigInteger[] symbolValues = new BigInteger[(int)SymbolScript.Kind.LENGTH];
    public double[] patternValues = new double[(int)PatternScript.Kind.LENGTH];
    public int roundsLeftToDeadline;
    public int roundOfDeadline;
    public int roundDeadlineTrail;
    public int roundDeadlineTrailAtDeadlineBegin;
    public RunModifierScript.Identifier runModifier;
    public Dictionary<PowerupScript.Identifier, PowerupScript.Modifier> powerupModifiers = new Dictionary<PowerupScript.Identifier, PowerupScript.Modifier>();
    public List<JimboAbility> jimboAbilities = new List<JimboAbility>();
    public int evilDealBonusMultiplier = 1;
    public BigInteger storeRestockExtraCost;
    public BigInteger storeFreeRestocks;

    public static BigInteger DebtGet() => DebtGetExt(DebtIndexGet());

    public static BigInteger DebtGetExt(BigInteger debtIndex)
    {
        BigInteger[] steps = Instance.debtSteps;
        if (AreWeOverTheDebtRange(debtIndex))
        {
            return steps[steps.Length - 1] * DebtOutOfRangeMultiplier_Get();
        }
        return steps[(int)debtIndex];
    }

    public static void DebtIndexAdd(BigInteger n) => Instance.debtIndex += n;
    public static BigInteger DebtIndexGet() => Instance.debtIndex;
    public static bool AreWeOverTheDebtRange(BigInteger debtIndex) => debtIndex >= Instance.debtSteps.Length;

    /// <summary>How many steps the index is past the table: the first index past it gives 1.</summary>
    public static BigInteger DebtOutOfRangeIndexAmmount(BigInteger debtIndex) => debtIndex - Instance.debtSteps.Length + 1;

    public static BigInteger DebtOutOfRangeMultiplier_Get() => Instance.debtOutOfRangeMultiplier;
    public static void DebtOutOfRangeMultiplier_Set(BigInteger multiplier) => Instance.debtOutOfRangeMultiplier = multiplier;

    public static long CloverTicketsGet() => Instance.cloverTickets;
    public static void CloverTicketsSet(long value) => Instance.cloverTickets = value;

    public static void CloverTicketsAdd(long value, bool addToStats)
    {
        CloverTicketsSet(CloverTicketsGet() + value);
        if (addToStats) Stats_TicketsEarned_Add(value);
    }

    public static void Stats_TicketsEarned_Add(long ammount) => Instance.stats_TicketsEarned += ammount;

    public static BigInteger CoinsGet() => Instance.coins;
    public static BigInteger SpinCostGet_Single() => Instance.spinCost;
    public static int MaxSpins_Get() => Instance.maxSpins;

    /// <summary>The mod replaces this routine whole.</summary>
    public static int GetHypotehticalMaxSpinsBuyable() => 0;

    public static BigInteger AllSymbolsMultiplierGet(bool withBonuses) => Instance.allSymbolsMultiplier;
    public static BigInteger Symbol_CoinsOverallValue_Get(SymbolScript.Kind kind) => Instance.symbolValues[(int)kind];
    public static BigInteger AllPatternsMultiplierGet(bool withBonuses) => Instance.allPatternsMultiplier;
    public static double Pattern_ValueOverall_Get(PatternScript.Kind kind, bool withBonuses) => Instance.patternValues[(int)kind];

    /// <summary>The symbol kinds ordered by overall value, highest first.</summary>
    public static List<SymbolScript.Kind> SymbolsValueList_Get()
    {
        return Enumerable.Range(1, (int)SymbolScript.Kind.LENGTH - 1).Select(i => (SymbolScript.Kind)i)
            .OrderByDescending(kind => Symbol_CoinsOverallValue_Get(kind)).ToList();
    }

    public static int RoundsLeftToDeadline() => Instance.roundsLeftToDeadline;
    public static int RoundOfDeadlineGet() => Instance.roundOfDeadline;
    public static void RoundDeadlineTrail_Set(int round) => Instance.roundDeadlineTrail = round;

    /// <summary>Gives the next deadline one more round.</summary>
    public static void DeadlineRoundsIncrement() => Instance.roundsLeftToDeadline++;

    public static void RoundDeadlineTrail_AtDeadlineBegin_CheckpointSet() => Instance.roundDeadlineTrailAtDeadlineBegin = Instance.roundDeadlineTrail;
    public static RunModifierScript.Identifier RunModifier_GetCurrent() => Instance.runModifier;
    public static void Powerup_Modifier_Set(PowerupScript.Identifier identifier, PowerupScript.Modifier modifier) => Instance.powerupModifiers[identifier] = modifier;
    public static void StoreRestockExtraCostSet(BigInteger cost) => Instance.storeRestockExtraCost = cost;
    public static BigInteger StoreFreeRestocksGet() => Instance.storeFreeRestocks;
    public static void StoreFreeRestocksSet(BigInteger restocks) => Instance.storeFreeRestocks = restocks;
    public static bool Powerup_Jimbo_IsAbilityAvailable(JimboAbility ability) => Instance.jimboAbilities.Contains(ability);
    public static void Stats_DeadlinesCompleted_Add() => Instance.stats_DeadlinesCompleted++;
}

public class GameplayMaster
{
    /// <summary>Ends the current deadline; the mod replaces this routine whole.</summary>
    public static void FCall_DebtNext(bool increaseRoundsAsWell, bool lastDemoDeadline)
    {
    }
}
