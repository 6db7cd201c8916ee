/*
 * Checks what a meltdown level turns into: the codes, links, logs, commands and lights after the
 * build, the elevator handler, the message for each reactor status, the vital-light timing, the
 * verify sound and the rewrite of UNSTUCK_REACTOR. Each test builds a new Level, which resets the
 * shared state, and then calls the game methods that the patches hook.
 */
using System;
using System.IO;
using LevelGeneration;
using UnityEngine;
using Xunit;

namespace Modulation.Tests
{
    public class MeltdownTests
    {
        [Fact]
        public void BuildLinksVerificationTerminalsAndMakesTheirSyncIdsTheCodes()
        {
            var level = new Level();
            // Waves 1 and 4 have no verification terminal and take the reactor terminal's 101.
            // Waves 2 and 5 take T303's 303. Wave 3 names zone 1, which is not on the floor, so it
            // keeps C.
            Assert.Equal(new[] { "101", "303", "C", "101", "303" }, level.Reactor.m_overrideCodes);
            Assert.Same(level.Reactor, level.Linked.ConnectedReactor);
            Assert.Null(level.Other.ConnectedReactor);
            // T303 loses its log even though its wave names "code.log" and the log is "CODE.LOG".
            // T202 is named by no wave and keeps its log.
            Assert.Empty(level.Linked.LocalLogs);
            Assert.Equal(new[] { "CODE.LOG" }, level.Other.LocalLogs);
            Assert.Single(level.ReactorTerminal.m_command.Commands, TERM_Command.UNSTUCK_REACTOR);
            Assert.Equal(new[] { TERM_Command.UNSTUCK_REACTOR }, level.Linked.m_command.Commands);
            Assert.Equal(new[] { level.Plain }, level.Reactor.m_lightCollection.m_lights);
        }

        [Fact]
        public void LevelWithoutTheTagTurnsMeltdownOff()
        {
            // A meltdown level is built first, so this test checks that a later untagged level
            // does not inherit its state.
            new Level();
            var level = new Level("Reactor Startup");
            // With meltdown off, nothing sets a message, so the field stays null.
            Assert.Null(level.Update(eReactorStatus.Complete));
            Assert.Equal(new[] { "A", "B", "C", "D", "E" }, level.Reactor.m_overrideCodes);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OnlyTheMasterStartsTheReactorWhenTheElevatorArrives(bool master)
        {
            var level = new Level(master: master);
            ElevatorRide.OnElevatorHasArrived?.Invoke();
            // The build adds UNSTUCK_REACTOR in both cases. Only the master's elevator handler
            // removes HideFog and VERIFY_REACTOR and starts the reactor.
            var commands = master ? new[] { TERM_Command.UNSTUCK_REACTOR } : new[] { TERM_Command.HideFog, TERM_Command.VERIFY_REACTOR, TERM_Command.UNSTUCK_REACTOR };
            Assert.Equal(commands, level.ReactorTerminal.m_command.Commands);
            Assert.Equal(master ? new[] { eReactorInteraction.StartInitiateSequence } : new eReactorInteraction[0], level.Reactor.Interactions);
        }

        /// <summary>
        /// A wave count of 2 out of 5 waves gives "2/5". Wave 1 names T303 in orange, while wave 0
        /// has no verification terminal and names "Main Terminal".
        /// </summary>
        [Theory]
        [InlineData(eReactorStatus.Startup_Intro, 1, "Intro 2/5")]
        [InlineData(eReactorStatus.WaveActive, 1, "Wave 2/5")]
        [InlineData(eReactorStatus.Verify, 1, "Verify 2/5 <color=orange>T303</color>")]
        [InlineData(eReactorStatus.Verify, 0, "Verify 2/5 <color=orange>Main Terminal</color>")]
        [InlineData(eReactorStatus.Complete, 1, "Done")]
        public void EachStatusSetsItsMessage(eReactorStatus status, int wave, string message)
        {
            var level = new Level();
            level.Reactor.m_currentWaveCount = 2;
            level.Reactor.m_currentWaveData = level.Waves[wave];
            Assert.Equal(message, level.Update(status));
        }

        [Fact]
        public void VitalLightColourChangesAtMostEvery150Milliseconds()
        {
            // Trace: at time T, Complete sets a non-default colour. At T plus 0.1 s, only 100 ms
            // have passed, which is under 150 ms, so the colour stays. At T plus 0.2 s, the
            // Shutdown_InProgress colour, black, applies. The General light is never touched.
            var level = new Level();
            level.Update(eReactorStatus.Complete);
            var cold = level.Vital.m_color;
            Assert.NotEqual(default, cold);
            Clock.Time += 0.1f;
            level.Update(eReactorStatus.Shutdown_InProgress);
            Assert.Equal(cold, level.Vital.m_color);
            Clock.Time += 0.1f;
            level.Update(eReactorStatus.Shutdown_InProgress);
            Assert.Equal(Color.black, level.Vital.m_color);
            Assert.Equal(default, level.Plain.m_color);
        }

        [Theory]
        [InlineData("[meltdown]", true)]
        [InlineData("Reactor", false)]
        public void VerifySoundOnlyInMeltdown(string objectiveName, bool posted)
        {
            var level = new Level(objectiveName);
            level.Reactor.OnTerminalStartupSequenceVerify();
            // The lower-case "[meltdown]" still counts as the tag, and "Reactor" without it posts
            // nothing.
            Assert.Equal(posted ? new[] { 1797090640u } : new uint[0], level.Reactor.m_sound.Posted);
        }

        [Fact]
        public void UnstuckOnALinkedTerminalArrivesAsVerifyWithItsSyncId()
        {
            var level = new Level();
            level.Reactor.m_currentWaveCount = 2;
            // Console output is captured so that the log line written on verify can be checked
            // afterwards.
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            // A wave count of 2 makes the current code "303", which replaces the parameter "x". A
            // terminal that is not linked, or any other command, passes through unchanged.
            Assert.Equal((TERM_Command.VERIFY_REACTOR, "303"), Receive(level.Linked, TERM_Command.UNSTUCK_REACTOR));
            Assert.Equal((TERM_Command.UNSTUCK_REACTOR, "x"), Receive(level.Other, TERM_Command.UNSTUCK_REACTOR));
            Assert.Equal((TERM_Command.HideFog, "x"), Receive(level.Linked, TERM_Command.HideFog));
            Console.SetOut(console);
            Assert.Contains("Reactor Verify: 303 303", log.ToString());
        }

        private static (TERM_Command, string) Receive(LG_ComputerTerminal terminal, TERM_Command cmd)
        {
            terminal.m_command.ReceiveCommand(cmd, "x");
            return (terminal.m_command.ReceivedCommand, terminal.m_command.ReceivedParam1);
        }
    }
}
