/*
 * Tests for the digital pages of the form: DI state, counters and latches, DO boxes, latched
 * alarms that drive DO1, and the host-controlled LED. Each test builds a simulated module, starts
 * the form on it and passes Run a chain of steps. A step often changes the simulator and the next
 * step reads the form, so the order of the steps matters. Shown and Showed read what the form
 * displayed when the run ended.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LANNOTRA;
using ModuleSim;
using Xunit;
using static Harness;

public class DigitalTests
{
    /// <summary>
    /// Gives the checked state of the named CheckBox on the form.
    /// </summary>
    static bool Checked(Control form, String name)
    {
        return Find<CheckBox>(form, name).Checked;
    }

    [Fact]
    public void DIAndCounterFollowTheModule()
    {
        Sim sim = Module("7012", "B100", 1, 1, 2);
        String seen = String.Empty;
        // DI0 is set before the first reading. Between the two readings it goes false, true,
        // false: one more rising edge, ending low.
        Run(Start(sim), f => { Page(f, "tbDI"); sim.SetDI(0, true); },
            f => { seen += Checked(f, "ckDI0") + Text(f, "txtCnt0"); sim.SetDI(0, false); sim.SetDI(0, true); sim.SetDI(0, false); },
            f => { seen += Checked(f, "ckDI0") + Text(f, "txtCnt0"); Click(f, "btnCntClear0"); }, f => { });
        // The first reading gives True and count 1. After the extra pulse the second gives False
        // and count 2.
        Assert.Equal("True1False2", seen);
        // btnCntClear0 was clicked in the last action step, so the counter's final display must be
        // back to zero.
        Assert.Equal("0", Shown["txtCnt0"]);
    }

    [Fact]
    public void LatchedHighAlarmDrivesDO1UntilClearedAndDisabledLetsDOBeSet()
    {
        Sim sim = Module("7012", "B100", 1, 1, 2);
        String seen = String.Empty;
        // The alarm is armed in Latch mode with limits 5 and -5 before the input changes. So the
        // alarm state comes from the new setting, not the module's old one.
        Run(Start(sim), f => Page(f, "tbAI"),
            f => { Choose(f, "cboAlarmMode", "Latch"); Find<TextBox>(f, "txtHigh").Text = "5"; Find<TextBox>(f, "txtLow").Text = "-5"; Click(f, "btnAlarmSet"); sim.ai[0] = 0.6; },
            f => { seen += Text(f, "ckDO1") + Checked(f, "ckDO1"); sim.ai[0] = 0; },
            f => { seen += Checked(f, "ckDO1"); Click(f, "btnClearLatch"); },
            f => { seen += Checked(f, "ckDO1"); Choose(f, "cboAlarmMode", "Disabled"); Click(f, "btnAlarmSet"); },
            f => Click(f, "ckDO0"), f => { });
        // DO1's caption changes to "DO1 alarm". It stays checked after the input drops back to 0
        // and clears only after btnClearLatch.
        Assert.Equal("DO1 alarmTrueTrueFalse", seen);
        // After the alarm is disabled, clicking ckDO0 sets bit 0 only. DO1 was released, so the DO
        // value is 0x01.
        Assert.Equal(0x01, sim.doValue);
        Assert.Equal(new[] { 5.0, -5.0 }, new[] { sim.high, sim.low });
    }

    [Fact]
    public void DOBoxesOf87002ClearTheAIRowsAndSetTheDO()
    {
        Sim sim = Module("87002", "B100", 8, 4, 4);
        Rectangle rows = Rectangle.Empty, boxes = Rectangle.Empty, page = Rectangle.Empty;
        // The parent panels of the last AI row (txtAI7) and of the last DO box (ckDO3) are
        // captured. This checks that the eight rows of an 87002 leave room for the DO boxes inside
        // the tab page.
        Run(Start(sim), f => { Page(f, "tbAI"); rows = Find<Control>(f, "txtAI7").Parent.Bounds; boxes = Find<Control>(f, "ckDO3").Parent.Bounds; page = Find<Control>(f, "tbAI").ClientRectangle; },
            f => { Click(f, "ckDO0"); Click(f, "ckDO2"); }, f => { });
        Assert.False(rows.IntersectsWith(boxes));
        Assert.True(page.Contains(boxes));
        // DO0 and DO2 together give bit 0 plus bit 2, that is 1 + 4 = 0x05.
        Assert.Equal(0x05, sim.doValue);
    }

    [Fact]
    public void LEDTakesHostControlAndAValue()
    {
        Sim sim = Module("7012D", "B100", 1, 1, 2);
        // Choosing Host and then clicking btnLED must send the mode and the typed text. The text
        // reaches the simulator unchanged as "12.34".
        Run(Start(sim), f => { Page(f, "tbAI"); Choose(f, "cboLED", "Host"); Find<TextBox>(f, "txtLED").Text = "12.34"; }, f => Click(f, "btnLED"));
        Assert.Equal(2, sim.ledMode);
        Assert.Equal("12.34", sim.ledValue);
    }

    [Fact]
    public void DIPageShowsEveryChannelWithLatchesAndAlarmPageShowsAlarmAndDO()
    {
        // Both module IDs must give the same DI page layout and the same alarm page layout.
        foreach (String id in new[] { "7002", "87002" })
        {
            Sim sim = Module(id, "B100", 8, 4, 3);
            bool latched = false;
            // Raising DI3 must set its high latch before btnLatchClear is clicked. After the click
            // the final display shows it cleared.
            Run(Start(sim), f => { Page(f, "tbDI"); sim.SetDI(3, true); }, f => { latched = Checked(f, "ckLatchHigh3"); Click(f, "btnLatchClear"); }, f => { });
            Assert.True(latched);
            Assert.Equal("False", Shown["ckLatchHigh3.Checked"]);
            Assert.Contains("AI/DO Alarm", Shown["tabAI"]);
            Assert.True(new[] { "ckDI3", "txtCnt3", "ckLatchLow3", "cboAlarmMode", "ckDO2" }.All(Shown.ContainsKey));
        }
    }

    [Fact]
    public void XV308SetsAndShowsEachDOAndItsDI()
    {
        Sim sim = Module("XV308", "B100", 8, 4, 4);
        Run(Start(sim), f => { Page(f, "tabAlarm"); Click(f, "ckDO0"); }, f => { Click(f, "ckDO3"); sim.SetDI(1, true); }, f => { });
        // DO0 and DO3 give 1 + 8 = 0x09. Raising DI1 in the same step must show on ckDI1 by the
        // end of the run.
        Assert.Equal(0x09, sim.doValue);
        Assert.Equal(new[] { "True", "True", "True" }, Showed("ckDO0.Checked", "ckDO3.Checked", "ckDI1.Checked"));
    }
}
