/*
 * Checks each job of the mod by calling the game's routines as the game would, reaching private
 * fields and methods with Harmony's Traverse and asserting on the run held in
 * GameplayData.Instance. Tests that touch the run begin with NewRun, which replaces the shared
 * charm lists, drawers, store slots and the current run. Unity messages such as Start and Update
 * are invoked by name through reflection. Twitch replies arrive only when Twitch.API.Answer is
 * called before UpdateAuthState. Statics that NewRun leaves alone, such as Tick.Time,
 * Collider.all, CameraGame.list, RedButtonScript's fields and the Twitch values, are set by the
 * tests that read them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Threading.Tasks;
using HarmonyLib;
using TMPro;
using TwitchSDK;
using TwitchSDK.Interop;
using UnityEngine;
using Xunit;
using Vector3 = UnityEngine.Vector3;

namespace CloverPlusPlus.Tests
{
    /// <summary>Each job of the mod, through the game's own routines as the patched game calls them.</summary>
    public class JobTests
    {
        /// <summary>
        /// The suffix GeneralUiScript writes after the count. The assertions compare whole strings,
        /// so it must match exactly.
        /// </summary>
        private const string TicketSprite = " <sprite name=\"CloverTicket\">";

        /// <summary>A new run as the host would set it, with one charm to restock from and none equipped.</summary>
        private static GameplayData NewRun()
        {
            // One charm keeps Restock's candidate loop supplied. With an empty list its modulo
            // would divide by zero.
            PowerupScript.list_All = new List<PowerupScript> { Charm(PowerupScript.Identifier.A) };
            PowerupScript.list_EquippedNormal.Clear();
            // Cleared in place rather than replaced, so ThrowAway and
            // GetRandomCharmToModify_InDrawers still read the same four-slot array.
            Array.Clear(PowerupScript.array_InDrawer);
            // A fresh array, so slots left filled by an earlier test are not counted as already in
            // the store by PowerupIsForbiddenToRestock.
            StoreCapsuleScript.storePowerups = new PowerupScript[3];
            // Returns the run every static getter reads, so a test can set fields on it directly.
            return GameplayData.Instance = new GameplayData();
        }

        private static PowerupScript Charm(PowerupScript.Identifier identifier)
        {
            // AddComponent sets gameObject, so the charm has a transform, and the bool conversion
            // used by ThrowAway and RandomOf sees it as present.
            PowerupScript charm = new GameObject().AddComponent<PowerupScript>();
            charm.identifier = identifier;
            return charm;
        }

        [Fact]
        public void BurningLevelComparesSpinCoinsWithTheDebt()
        {
            GameplayData run = NewRun();
            // A one-step table, so with debtIndex 0 DebtGet gives 100 for every case below.
            run.debtSteps = new BigInteger[] { 100 };
            var slot = new SlotMachineScript();
            // The Traverse handle rereads the private field on each Value, so one handle serves
            // the whole loop.
            Traverse<int> level = Traverse.Create(slot).Field<int>("_burningLevel");
            foreach ((int coins, int expected) in new[] { (50, 3), (10, 1), (9, 0), (400, 7), (0, 0) })
            {
                slot.BurningLevelSet(coins);
                Assert.Equal(expected, level.Value);
            }
            // Raises the level to 7 first, so the zero-debt case proves the level is reset to 0
            // and not merely left unchanged.
            slot.BurningLevelSet(400);
            run.debtSteps = new BigInteger[] { 0 };
            slot.BurningLevelSet(400);
            Assert.Equal(0, level.Value);
        }

        [Fact]
        public void CameraLerpIsClampedAndAFarOrBrokenCameraSnapsToTheTarget()
        {
            // Tick.Time is a shared static that another test may have changed, and the expected
            // numbers assume 0.02.
            Tick.Time = 0.02f;
            var controller = new GameObject().AddComponent<CameraController>();
            var camera = new GameObject().AddComponent<CameraGame>();
            Transform target = new GameObject().transform;
            target.position = new Vector3(0f, 0f, 5f);
            Traverse fields = Traverse.Create(controller);
            fields.Field("targetTransform").SetValue(target);
            fields.Field("myCamera").SetValue(camera);
            fields.Field("lerpSpeedMultiplier").SetValue(100f);

            // The factor in CameraController.Update would be 10 * 0.02 * 100 = 20, moving the
            // camera from z 0 to 100. The test expects the multiplier to read back as 4.75 and the
            // camera to stop short of the target at 5.
            fields.Method("Update").GetValue();
            Assert.Equal(4.75f, fields.Field<float>("lerpSpeedMultiplier").Value, 4);
            Assert.InRange(camera.transform.position.z, 4.5f, 4.99f);

            // At 0.1 the factor is 0.02, which moves a camera only 2% of the way. Both starts must
            // still end exactly on the target with zero distance left.
            fields.Field("lerpSpeedMultiplier").SetValue(0.1f);
            foreach (Vector3 start in new[] { new Vector3(0f, 0f, 25f), new Vector3(float.NaN, 0f, 0f) })
            {
                camera.transform.position = start;
                fields.Method("Update").GetValue();
                Assert.Equal(target.position, camera.transform.position);
                Assert.Equal(0f, fields.Field<float>("positionDifferenceMagnitude").Value);
            }
        }

        [Fact]
        public void CloverTicketsSaturateClampAndCountOnlyGains()
        {
            GameplayData run = NewRun();
            // The earned count is private and has no getter, so it is read and set through
            // Traverse.
            Traverse<long> earned = Traverse.Create(run).Field<long>("stats_TicketsEarned");
            run.cloverTickets = 10;
            GameplayData.CloverTicketsAdd(5, true);
            Assert.Equal((15L, 5L), (run.cloverTickets, earned.Value));

            run.cloverTickets = 10;
            // Losing 100 of 10 tickets must stop at 0, and the earned count stays 5 because only
            // gains are counted.
            GameplayData.CloverTicketsAdd(-100, true);
            Assert.Equal((0L, 5L), (run.cloverTickets, earned.Value));

            run.cloverTickets = long.MaxValue - 1;
            // Both values sit one below the maximum, so adding 5 must saturate each rather than
            // wrap negative.
            earned.Value = long.MaxValue - 1;
            GameplayData.CloverTicketsAdd(5, true);
            Assert.Equal((long.MaxValue, long.MaxValue), (run.cloverTickets, earned.Value));

            GameplayData.CloverTicketsSet(-5);
            Assert.Equal(0, run.cloverTickets);
            // The test expects a small negative to clamp to 0 but this one to become
            // long.MaxValue.
            GameplayData.CloverTicketsSet(-1_000_000_001);
            Assert.Equal(long.MaxValue, run.cloverTickets);
        }

        [Fact]
        public void TicketsDisplayStartsAtTheHeldTicketsAndShortensHugeCounts()
        {
            GameplayData run = NewRun();
            run.cloverTickets = 42;
            var machine = new TicketMachineScript();
            // Start has no body of its own, so the 42 read back shows the remembered count is
            // taken from the tickets held.
            Traverse.Create(machine).Method("Start").GetValue();
            Assert.Equal(42, Traverse.Create(machine).Field<long>("cloverTicketsOld").Value);

            var ui = new GeneralUiScript { textTickets = new TextMeshProUGUI() };
            // Stepping one ticket from 0 would show "1". The test expects the display to begin at
            // the full 42.
            Traverse.Create(ui).Method("Update").GetValue();
            Assert.Equal("42" + TicketSprite, ui.textTickets.text);

            run.cloverTickets = 10_000_000_000_000;
            // Resets the shown count to 0, so the ten-trillion target lies far above it and must
            // print in E notation.
            Traverse.Create(ui).Field("ticketsOld").SetValue(0L);
            Traverse.Create(ui).Method("Update").GetValue();
            Assert.Equal("1.0000E+013" + TicketSprite, ui.textTickets.text);
        }

        [Fact]
        public void TicketsCounterMovesTowardALargeTargetWithoutPassingIt()
        {
            GameplayData run = NewRun();
            run.cloverTickets = 500_000_001;
            var ui = new GeneralUiScript { textTickets = new TextMeshProUGUI() };
            Traverse<long> shown = Traverse.Create(ui).Field<long>("ticketsOld");
            // Starting at 1, one Update must advance at least to 2 and must never pass
            // 500,000,001.
            shown.Value = 1;
            Traverse.Create(ui).Method("Update").GetValue();
            Assert.InRange(shown.Value, 2, run.cloverTickets);
        }

        [Fact]
        public void SaveDataDecryptsBackToWhatWasEncrypted()
        {
            // A twenty-digit number and non-ASCII characters check that the text survives the
            // round trip unchanged.
            const string save = "{\"coins\":\"12345678901234567890\",\"name\":\"Ünïcödé ✓\"}";
            string crypted = PlatformDataMaster.EncryptCustom(save, "password-42");
            Assert.NotEqual(save, crypted);
            Assert.Equal(save, PlatformDataMaster.DecryptCustom(crypted, "password-42"));
            // Worked by hand: the key of "abc" is 'b'^'a', 'a'^'b', 'c'^'c', that is 3, 3, 0.
            Assert.Equal("pbvf", PlatformDataMaster.EncryptCustom("save", "abc"));
            // An empty password and empty data are both expected to give an empty string.
            Assert.Equal("", PlatformDataMaster.EncryptCustom(save, ""));
            Assert.Equal("", PlatformDataMaster.DecryptCustom("", "password-42"));
        }

        [Fact]
        public void NegativeDebtIndexGivesTheFirstDebt()
        {
            GameplayData run = NewRun();
            // A negative index is expected to fall back to debtSteps[0], 100 in the default table.
            run.debtIndex = -3;
            Assert.Equal(run.debtSteps[0], GameplayData.DebtGet());
        }

        [Fact]
        public void DebtNextEndsTheDeadlineAndGrowsTheMultiplierPastTheRange()
        {
            GameplayData run = NewRun();
            run.debtIndex = 2;
            run.roundsLeftToDeadline = 3;
            GameplayData.Powerup_Rage_666Counter = 4;
            GameplayData.SymbolModifier_SMult_Quantity = 2;
            run.debtOutOfRangeMultiplier = 7;
            // From index 2 the next index is 3, still inside the eight-step table, so the
            // multiplier of 7 must stay as it is.
            GameplayMaster.FCall_DebtNext(true, false);
            Assert.Equal(3, run.debtIndex);
            Assert.Equal(1, run.stats_DeadlinesCompleted);
            Assert.Equal(7, run.debtOutOfRangeMultiplier);
            Assert.Equal((0, 0), (GameplayData.Powerup_Rage_666Counter, GameplayData.SymbolModifier_SMult_Quantity));
            // Charges are restored to 3, and because increaseRoundsAsWell is true the rounds go
            // from 3 to 4.
            Assert.Equal((3, 4), (RedButtonScript.restoredCharges, run.roundsLeftToDeadline));

            // Index 12 is five steps past the eight-step table.
            run.debtIndex = 11;
            GameplayMaster.FCall_DebtNext(false, false);
            Assert.Equal(BigInteger.Pow(96, 5) * 25, run.debtOutOfRangeMultiplier);

            run.debtIndex = 400;
            run.debtOutOfRangeMultiplier = 7;
            // Far past the table the expected multiplier is 1000 * 10^9, with the old multiplier
            // set back to 7 first.
            GameplayMaster.FCall_DebtNext(false, false);
            Assert.Equal(1000 * BigInteger.Pow(10, 9), run.debtOutOfRangeMultiplier);
        }

        [Fact]
        public void DebtNextAppliesTheRunModifiers()
        {
            GameplayData run = NewRun();
            run.runModifier = RunModifierScript.Identifier.DoomForward;
            // A marker value. Finding it unchanged shows RestoreCharges is not called under
            // DoomForward.
            RedButtonScript.restoredCharges = -1;
            GameplayMaster.FCall_DebtNext(false, false);
            Assert.Equal(-1, RedButtonScript.restoredCharges);

            run.runModifier = RunModifierScript.Identifier.GutCheck;
            // Equips one charm of each of the six identifiers, so the count of 5 afterwards means
            // exactly one was thrown away.
            foreach (PowerupScript.Identifier identifier in Enum.GetValues<PowerupScript.Identifier>())
            {
                PowerupScript.list_EquippedNormal.Add(Charm(identifier));
            }
            GameplayMaster.FCall_DebtNext(false, false);
            Assert.Equal(5, PowerupScript.list_EquippedNormal.Count);
            Assert.Equal(2, run.storeFreeRestocks);

            run.runModifier = RunModifierScript.Identifier.NoGoldensOrAlts;
            GameplayMaster.FCall_DebtNext(false, false);
            // Under NoGoldensOrAlts every store slot is expected to be empty after the deadline
            // ends.
            Assert.All(StoreCapsuleScript.storePowerups, Assert.Null);
        }

        [Fact]
        public void MenuHoverPicksTheNearestElementOfTheActiveMenuOnceAFrame()
        {
            // Collider.all is static and gathers every collider ever built, so earlier tests'
            // spheres would otherwise block the ray.
            Collider.all.Clear();
            var menu = new GameObject().AddComponent<DiegeticMenuController>();
            DiegeticMenuController.ActiveMenu = menu;
            var gameCamera = new GameObject().AddComponent<CameraGame>();
            gameCamera.myCamera = new GameObject().AddComponent<Camera>();
            CameraGame.list = new List<CameraGame> { gameCamera };
            DiegeticMenuElement near = MenuElement(menu, 5f), far = MenuElement(menu, 10f);
            DiegeticMenuElement otherMenu = MenuElement(new GameObject().AddComponent<DiegeticMenuController>(), 3f);
            // With the cursor hidden and the aim cross on, the hover check is expected to still
            // run.
            VirtualCursors.cursorVisible = false;
            AimCrossScript.aimCrossEnabled = true;

            // Advancing the frame makes the hover result be worked out anew for this frame.
            Time.frameCount++;
            // The element on another menu is nearest, at z 3, yet it is not chosen because only
            // the active menu's elements count.
            Assert.Equal((true, false, false), (near.IsMouseOver(), far.IsMouseOver(), otherMenu.IsMouseOver()));
            // The near sphere sits at z 5 with radius 0.5, so the ray meets it at 4.5, beyond this
            // limit of 4.
            Traverse.Create(near).Field("minimumMouseDistance").SetValue(4f);
            Assert.False(near.IsMouseOver());

            Traverse.Create(near).Field("minimumMouseDistance").SetValue(100f);
            // Moving the near element off the ray does not change the answer within the same
            // frame, because the choice is made once a frame.
            near.transform.position = new Vector3(50f, 0f, 5f);
            Assert.Equal((true, false), (near.IsMouseOver(), far.IsMouseOver()));
            Time.frameCount++;
            Assert.Equal((false, true), (near.IsMouseOver(), far.IsMouseOver()));

            AimCrossScript.aimCrossEnabled = false;
            // With neither the cursor nor the aim cross shown, nothing is hovered.
            Time.frameCount++;
            Assert.False(far.IsMouseOver());
        }

        private static DiegeticMenuElement MenuElement(DiegeticMenuController controller, float z)
        {
            var gameObject = new GameObject();
            gameObject.transform.position = new Vector3(0f, 0f, z);
            // The Collider constructor adds itself to Collider.all, and RaycastNonAlloc tests rays
            // against that list.
            gameObject.AddComponent<Collider>();
            var element = gameObject.AddComponent<DiegeticMenuElement>();
            Traverse.Create(element).Field("myController").SetValue(controller);
            return element;
        }

        [Fact]
        public void PatternValueKeepsTwoDecimalsAndClampsNonFiniteValues()
        {
            GameplayData run = NewRun();
            run.allSymbolsMultiplier = 2;
            run.allPatternsMultiplier = 5;
            Array.Fill(run.symbolValues, 3);
            Array.Fill(run.patternValues, 1.5);
            // 45 is 2 * 5 * 3 * 1.5, the two multipliers, the symbol value and the pattern value.
            Assert.Equal(45, SlotMachineScript._ComputePatternValue(PatternScript.Kind.A, SymbolScript.Kind.A));

            foreach (double value in new[] { double.PositiveInfinity, double.NaN })
            {
                run.patternValues[(int)PatternScript.Kind.A] = value;
                // 30 is 2 * 5 * 3. The division by 100 matches the two decimals kept once the
                // non-finite pattern value is replaced by double.MaxValue.
                Assert.Equal(30 * new BigInteger(double.MaxValue) / 100, SlotMachineScript._ComputePatternValue(PatternScript.Kind.A, SymbolScript.Kind.A));
            }

            // The game's own method gives 0 for these kinds.
            Assert.Equal(0, SlotMachineScript._ComputePatternValue(PatternScript.Kind.None, SymbolScript.Kind.A));
            Assert.Equal(0, SlotMachineScript._ComputePatternValue(PatternScript.Kind.LENGTH, SymbolScript.Kind.A));
            Assert.Equal(0, SlotMachineScript._ComputePatternValue(PatternScript.Kind.B, SymbolScript.Kind.None));
            Assert.Equal(0, SlotMachineScript._ComputePatternValue(PatternScript.Kind.B, SymbolScript.Kind.LENGTH));
        }

        [Fact]
        public void PosterFontSizeRunsFromLowestToHighestSymbolValue()
        {
            GameplayData run = NewRun();
            foreach (BigInteger unit in new[] { BigInteger.One, BigInteger.Pow(10, 30) })
            {
                // Index 0 is None. C's 150 lies halfway between the lowest value, 100, and the
                // highest, 200, so its size is halfway between 75 and 100.
                run.symbolValues = new[] { 0, 100 * unit, 200 * unit, 150 * unit };
                Assert.Equal(75f, PosterScript.FontSizePercGet_SymbolsValue(SymbolScript.Kind.A));
                Assert.Equal(100f, PosterScript.FontSizePercGet_SymbolsValue(SymbolScript.Kind.B));
                Assert.Equal(87.5f, PosterScript.FontSizePercGet_SymbolsValue(SymbolScript.Kind.C), 0.01f);
            }
            // When every symbol has the same value there is no spread, and the size is expected to
            // be 100.
            run.symbolValues = new BigInteger[] { 0, 7, 7, 7 };
            Assert.Equal(100f, PosterScript.FontSizePercGet_SymbolsValue(SymbolScript.Kind.A));
        }

        [Fact]
        public void SanitizeTurnsSpinAndCoinSignsIntoSprites()
        {
            Assert.Equal("plain text", Sanitize("plain text"));
            // The at sign becomes the spin sprite and the euro sign the coin sprite. The other
            // characters stay as they are.
            Assert.Equal("<sprite name=\"SpinSymbol32\">3 <sprite name=\"CoinSymbolOrange64\">", Sanitize("@3 €"));
            Assert.Null(Sanitize(null));
            Assert.Equal("", Sanitize(""));
        }

        private static string Sanitize(string input) => Strings.Sanitize(Strings.SantizationKind.A, input, Strings.SanitizationSubKind.A);

        [Fact]
        public void SpinsBuyableAndBetCostTextRedrawOnlyOnChange()
        {
            GameplayData run = NewRun();
            run.coins = 25;
            run.spinCost = 10;
            run.maxSpins = 5;
            // 25 coins at 10 a spin buy 2, the whole part of 2.5. A cost of 0 gives the cap of 5,
            // and a cost of 30 gives 0.
            Assert.Equal(2, GameplayData.GetHypotehticalMaxSpinsBuyable());
            run.spinCost = 0;
            Assert.Equal(5, GameplayData.GetHypotehticalMaxSpinsBuyable());
            run.spinCost = 30;
            Assert.Equal(0, GameplayData.GetHypotehticalMaxSpinsBuyable());

            var slot = new SlotMachineScript();
            run.spinCost = 10;
            slot.TopTextSet_BetCost(false);
            slot.betCostText = null;
            // Nothing has changed since the last call, so the text cleared to null must stay null.
            slot.TopTextSet_BetCost(false);
            Assert.Null(slot.betCostText);
            run.coins = 35;
            slot.TopTextSet_BetCost(false);
            Assert.Equal("3 spins: 30", slot.betCostText);
            // The spins stay at 3, but a changed cost alone must redraw the text.
            run.spinCost = 11;
            slot.TopTextSet_BetCost(false);
            Assert.Equal("3 spins: 33", slot.betCostText);
            slot.betCostText = null;
            // A forced call redraws even when nothing has changed.
            slot.TopTextSet_BetCost(true);
            Assert.Equal("3 spins: 33", slot.betCostText);
            run.coins = 22;
            // Coins of 22 give 2 spins. This forced redraw records that state, so going back to 35
            // counts as a change and redraws.
            slot.TopTextSet_BetCost(true);
            run.coins = 35;
            slot.TopTextSet_BetCost(false);
            Assert.Equal("3 spins: 33", slot.betCostText);
        }

        [Fact]
        public async Task RestockEndsWhenEveryCandidateIsForbiddenAndTheNextStartsAfresh()
        {
            NewRun();
            PowerupScript first = Charm(PowerupScript.Identifier.A), second = Charm(PowerupScript.Identifier.B);
            PowerupScript.list_All = new List<PowerupScript> { first, second };
            PowerupScript.list_EquippedNormal.AddRange(PowerupScript.list_All);
            // Both charms are equipped, so every candidate is forbidden. The ten-second WaitAsync
            // turns an endless candidate loop into a failed test instead of a hang.
            await Task.Run(StoreCapsuleScript.Restock).WaitAsync(TimeSpan.FromSeconds(10));
            Assert.All(StoreCapsuleScript.storePowerups, Assert.NotNull);

            PowerupScript.list_EquippedNormal.Remove(second);
            StoreCapsuleScript.Restock();
            // Once the second charm is no longer equipped, it is allowed and is expected in the
            // first slot of the new restock.
            Assert.Same(second, StoreCapsuleScript.storePowerups[0]);
        }

        [Fact]
        public void ToStringSmartPrintsTwelveDigitsInFullAndLargerInENotation()
        {
            Assert.Equal("999999999999", new BigInteger(999999999999).ToStringSmart());
            Assert.Equal("1.0000E+015", BigInteger.Pow(10, 15).ToStringSmart());
            Assert.Equal("1.6069E+60", BigInteger.Pow(2, 200).ToStringSmart());
            Assert.Equal("-1.6069E+60", (-BigInteger.Pow(2, 200)).ToStringSmart());
            Assert.Equal("-1.6069E+60", (-BigInteger.Pow(2, 200)).ToStringSmart());
        }

        [Fact]
        public void TwitchLoginNamesTheUserAndOpensTheLoginPageOnce()
        {
            TwitchMaster.twitchSupported = true;
            // A new instance is enabled by default, so MainMenuScript.IsEnabled holds and the
            // options update can be counted.
            MainMenuScript.instance = new MainMenuScript();
            var master = new TwitchMaster();
            Traverse fields = Traverse.Create(master);
            // Answer completes only the requests made before it, so anything UpdateAuthState asks
            // for in one round is answered in the next.
            void AnswerAndUpdate()
            {
                Twitch.API.Answer();
                master.UpdateAuthState();
            }

            // A pending request, not yet completed by any Answer.
            fields.Field("curAuthState").SetValue(Twitch.API.GetAuthState());
            Twitch.API.authState = new AuthState { Status = AuthStatus.LoggedIn };
            Twitch.API.userInfo = new UserInfo { DisplayName = "Clover" };
            master.UpdateAuthState();
            AnswerAndUpdate();
            AnswerAndUpdate();
            string loggedIn = Translation.Get("MENU_OPTION_SETTINGS_TWITCH_MODE_NAME") + "Clover";
            Assert.Equal(loggedIn, fields.Field<string>("twitchMenuString").Value);
            // The name must appear and the options be refreshed exactly once across the three
            // updates.
            Assert.Equal(1, MainMenuScript.instance.optionsUpdates);

            Twitch.API.authState = new AuthState { Status = AuthStatus.WaitingForCode };
            // This task is already complete, so the login address is on hand without a reply.
            fields.Field("AuthInfoTask").SetValue(new GameTask<AuthenticationInfo>(new AuthenticationInfo { Uri = "https://login.test/code" }));
            TextWriter console = Console.Out;
            var output = new StringWriter();
            // Console output is captured, because OpenURL only prints. One line after two rounds
            // shows the page was opened once.
            Console.SetOut(output);
            AnswerAndUpdate();
            AnswerAndUpdate();
            Console.SetOut(console);
            Assert.Equal("OpenURL https://login.test/code" + Environment.NewLine, output.ToString());
            Assert.True(fields.Field<bool>("urlOpened").Value);

            Twitch.API.authState = null;
            // A null state leaves the request pending. This round only has to pass without
            // throwing.
            AnswerAndUpdate();

            TwitchMaster.twitchSupported = false;
            Twitch.API.authState = new AuthState { Status = AuthStatus.LoggedIn };
            Twitch.API.userInfo = new UserInfo { DisplayName = "Other" };
            master.UpdateAuthState();
            // With Twitch unsupported, the new user must not replace the name shown before.
            Assert.Equal(loggedIn, fields.Field<string>("twitchMenuString").Value);
        }
    }
}
