/*
 * Runs the AI window against a Sim module and checks both what the window shows and what it writes
 * back into the Sim. Each test builds the Sim and passes the started window to Run with steps that
 * take the form. It then compares texts read in those steps, or found in Shown, with the Sim's
 * fields.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using LANNOTRA;
using ModuleSim;
using Xunit;
using static Harness;

public class AITests
{
    [Fact]
    public void ValuesFollowTheInputsInEachFormat()
    {
        // A 7017 gets code 0x08 from the Sim constructor, a range of ±10. So 0.5 and -0.25 read
        // +05.000 and -02.500 in engineering units, and +050.00 and -025.00 in percent. In 2's
        // complement, 0.5 × 32767 rounds to 0x4000, while -8191.75 rounds to -8192, masked to
        // E000.
        Sim sim = Module("7017", "C104", 8);
        sim.ai[0] = 0.5;
        sim.ai[7] = -0.25;
        String[] seen = new String[3];
        Run(Start(sim), f => Page(f, "tbAI"), f => seen[0] = Text(f, "txtAI0") + Text(f, "txtAI7"),
            f => { Page(f, "tbConfiguration"); Choose(f, "cboDataFormat", "% of FSR"); Click(f, "btnSetting"); },
            f => seen[1] = Text(f, "txtAI0") + Text(f, "txtAI7"),
            f => { Choose(f, "cboDataFormat", "2's"); Click(f, "btnSetting"); }, f => seen[2] = Text(f, "txtAI0") + Text(f, "txtAI7"));
        Assert.Equal(new[] { "+05.000-02.500", "+050.00-025.00", "4000E000" }, seen);
    }

    [Fact]
    public void ChannelCodesOf7017RFollowTheModuleWideCode()
    {
        Sim sim = Module("7017R", "B309", 8);
        String moduleWide = null;
        // With channel 2 changed to 0D the channels no longer share a code, so the Sim reports FF
        // as the module-wide code. Setting 08 must then rewrite every channel, channel 2 included.
        Run(Start(sim), f => Choose(f, "cboAIType2", "[0D]"),
            f => { moduleWide = Text(f, "cboTypeCode"); Choose(f, "cboTypeCode", "[08]"); Click(f, "btnSetting"); });
        Assert.StartsWith("[FF]", moduleWide);
        Assert.All(sim.codes.Take(8), code => Assert.Equal(0x08, code));
        Assert.StartsWith("[08]", Shown["cboAIType2"]);
    }

    [Fact]
    public void SetKeepsTheChannelCodesOfAModelWithoutAModuleWideCode()
    {
        Sim sim = Module("7017Z", "B405", 10);
        // Single-ended doubles the Sim's channel count of a 17Z to 20, so channel 12 exists. The
        // Sim's % command rewrites the codes only for a type code other than FF.
        sim.singleEnded = true;
        Run(Start(sim), f => Choose(f, "cboAIType12", "[09]"), f => { Choose(f, "cboDataFormat", "% of FSR"); Click(f, "btnSetting"); }, f => { });
        Assert.Equal(new[] { 0x09, 0x08, 0x01 }, new[] { sim.codes[12], sim.codes[0], sim.FF & 0x03 });
        Assert.StartsWith("[09]", Shown["cboAIType12"]);
    }

    [Fact]
    public void SingleEndedSwitchesTheChannelCount()
    {
        Sim sim = Module("7017Z", "B309", 10);
        int[] rows = new int[2];
        // Each count adds the number of controls found to AICount: 1 + 20 = 21 with single-ended
        // on, and 0 + 10 = 10 after it is turned off.
        Run(Start(sim), f => Click(f, "ckSingleEnded"), f => { rows[0] = f.Controls.Find("txtAI19", true).Length + sim.AICount(); Click(f, "ckSingleEnded"); },
            f => rows[1] = f.Controls.Find("txtAI10", true).Length + sim.AICount());
        Assert.Equal(new[] { 21, 10 }, rows);
    }

    [Fact]
    public void DSubConnectorStatusFollowsTheModule()
    {
        Sim sim = Module("7017D", "B309", 8);
        String before = null;
        // A second window for another module opened meanwhile leaves this one on its own module.
        Run(Start(sim), f => { before = Text(f, "txtDSub"); new frmAI_VC(Start(Module("7017D", "B309", 8)), false).Dispose(); sim.dsub = 1; }, f => { });
        Assert.Equal(new[] { "Connected", "Disconnected" }, new[] { before, Shown["txtDSub"] });
    }

    [Fact]
    public void TadModulesKeepTheirPagesAndWriteTheChosenTypeCode()
    {
        // tAD5C ends with C, so its Sim starts at code 07, and tAD8 starts at 08; each model
        // chooses a code it does not start with, so only a real write can pass.
        foreach (String[] model in new[] { new[] { "tAD8", "[09]" }, new[] { "tAD5C", "[1A]" } })
        {
            Sim sim = Module(model[0], "A102", 8);
            Run(Start(sim, "--debug"), f => { Choose(f, "cboDataFormat", "Engineering"); Choose(f, "cboTypeCode", model[1]); Click(f, "btnSetting"); });
            Assert.Equal("Configuration\nAI\nEvent Log\nAbout", Shown["tabAI"]);
            Assert.Equal(model[1], "[" + sim.codes[0].ToString("X2") + "]");
        }
    }

    [Fact]
    public void TwoSampleModeCombosOf7017HLSetBits5And7()
    {
        // 7017HL contains HL, so its Sim starts at code 07. Setting both combos to Fast must leave
        // bits 5 and 7 of FF set.
        Sim sim = Module("7017HL", "B309", 8);
        Run(Start(sim, "--debug"), f => { Choose(f, "cboFastMode", "Fast"); Choose(f, "cboInputFilter", "Fast"); Click(f, "btnSetting"); });
        Assert.Equal("Configuration\nAI\nEvent Log\nAbout", Shown["tabAI"]);
        Assert.Equal(0xA0, sim.FF & 0xA0);
    }
}
