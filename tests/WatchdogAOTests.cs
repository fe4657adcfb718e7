/*
 * Tests the watchdog and the analog output pages on simulated modules, plus a read-only view
 * driven by the DIP switch.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using LANNOTRA;
using ModuleSim;
using Xunit;
using static Harness;

public class WatchdogAOTests
{
    [Fact]
    public void HostWatchdogHoldsWhileTheWindowRunsAndTimesOutAfter()
    {
        Sim sim = Module("7012", "B100", 1, 1, 2);
        // The eight steps, mostly empty, keep the window open over several updates while the
        // watchdog is enabled.
        Run(Start(sim), f => { Page(f, "tabAlarm"); Click(f, "ckWDT"); Find<TextBox>(f, "txtTimeout").Text = "2.0"; Click(f, "btnWDTSet"); },
            f => { }, f => { }, f => { }, f => { }, f => { }, f => { }, f => { });
        // The typed timeout of "2.0" reaches the module as 20, so the module counts in tenths.
        // Here 2.0 × 10 = 20.
        Assert.Equal(new object[] { true, 20, "WDT OK" }, new object[] { sim.wdtEnable, sim.wdtTimeout, Shown["lbWDTStatus"] });
        // The window is closed now, so nothing keeps the watchdog alive. Waiting 2.5 s passes the
        // 2.0 s timeout.
        Thread.Sleep(2500);
        String status = null;
        // The reopened form must first report the timeout. btnWDTReset must then clear it both on
        // the form and in the simulator.
        Run(Start(sim), f => { Page(f, "tabAlarm"); status = Text(f, "lbWDTStatus"); Click(f, "btnWDTReset"); }, f => { });
        Assert.Equal(new[] { "WDT timed out", "WDT OK" }, new[] { status, Shown["lbWDTStatus"] });
        Assert.False(sim.wdtTimedOut);
    }

    [Fact]
    public void AnalogOutputIsWrittenReadBackAndItsTypeCodeSet()
    {
        Sim sim = Module("XV310", "B100", 4, 4, 4, 2);
        Run(Start(sim), f => { Page(f, "tbAO"); Find<TextBox>(f, "txtAO0").Text = "5"; Click(f, "btnAO0"); }, f => Choose(f, "cboAOType1", "[03]"), f => { });
        // Writing "5" to AO0 reaches the module as 5.0 and reads back as "+05.000". Choosing [03]
        // for AO1 sets that channel's code to 3.
        Assert.Equal(new object[] { 5.0, (byte)3, "+05.000" }, new object[] { sim.ao[0], sim.aoCodes[1], Shown["txtAORead0"] });
        // A module built with 0 as its first count must still offer an AO tab and an AO1 row.
        Run(Start(Module("XV307", "B100", 0, 4, 4, 2)));
        Assert.Contains("AO", Shown["tabAI"].Split('\n'));
        Assert.True(Shown.ContainsKey("txtAO1"));
    }

    [Fact]
    public void DipSwitchOneOnShowsTheSwitchedConfigurationReadOnly()
    {
        Sim sim = Module("ZT-2017", "B100", 8);
        String seen = String.Empty;
        // The DIP value is set inside the first step, so the form reads it on the next step.
        Run(Start(sim), f => sim.dip = 1 | 1 << 1 | 2 << 7 | 6 << 9,
            f => { seen += Text(f, "lbDip0") + Text(f, "cboDataFormat") + f.Controls.Find("cboDataFormat", true)[0].Enabled + Find<Control>(f, "txtAddress").Enabled + Text(f, "cboAIType0").Substring(0, 4) + Find<Control>(f, "cboAIType0").Enabled; sim.dip = 0; },
            f => { });
        // With switch 1 on, lbDip0 shows "1 ON" and the form shows 2's complement with code [0D].
        // Format, address and channel code are all disabled.
        Assert.Equal("1 ON2's complementFalseFalse[0D]False", seen);
        // After dip returns to 0, the form must go back to the module's own Engineering format and
        // [08] code.
        Assert.Equal(new[] { "1 OFF", "Engineering", "[08]" }, new[] { Shown["lbDip0"], Shown["cboDataFormat"], Shown["cboAIType0"].Substring(0, 4) });
    }
}
