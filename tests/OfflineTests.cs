/*
 * Tests the profile-driven modes. --offline edits one slot of a profile file without a module.
 * --remote edits a slot and also writes it to a simulated module. Each test works on its own
 * temporary copy of profile.ini, so edits cannot leak between tests. Many tests start the form a
 * second time on the same file to prove that edits were written out and read back.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LANNOTRA;
using ModuleSim;
using Xunit;
using static Harness;

public class OfflineTests
{
    /// <summary>
    /// Copies the profile.ini shipped next to the test binaries into a fresh temporary file and
    /// returns that path. The copy overwrites the empty file GetTempFileName creates.
    /// </summary>
    static String Profile()
    {
        String path = Path.GetTempFileName();
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "profile.ini"), path, true);
        return path;
    }

    [Fact]
    public void OfflineSlotKeepsSingleEndedFormatAndComment()
    {
        String profile = Profile();
        // The first step toggles single-ended mode. The second sets format and comment and saves.
        // The expected profile lines below are compared as a subset, so other lines may change
        // freely.
        frmAI_VC form = Run(Program.Start(new[] { "--offline", profile, "1" }), f => Click(f, "ckSingleEnded"),
            f => { Choose(f, "cboDataFormat", "% of FSR"); Find<TextBox>(f, "txtComment").Text = "rack 3"; Click(f, "btnSetting"); });
        Assert.Equal("7017Z [Offline Configuration]", form.Text);
        String[] lines = File.ReadAllLines(profile);
        Assert.Subset(lines.ToHashSet(), new[] { "SINGLE_ENDED=24S1", "MODULE_CONFIG=2501080601", "Comment=rack 3" }.ToHashSet());
        // A second start with no steps reloads the slot from the saved file. This proves all three
        // edits were stored and not just held on the form.
        Run(Program.Start(new[] { "--offline", profile, "1" }));
        Assert.Equal(new[] { "% of FSR", "True", "rack 3" }, Showed("cboDataFormat", "ckSingleEnded.Checked", "txtComment"));
        // The channel row numbered 19 must still be on the reloaded form.
        Assert.True(Shown.ContainsKey("txtAI19"));
    }

    [Fact]
    public void SlotWithMixedChannelCodesKeepsItsEditsAndAModuleWideCodeSetsEveryChannel()
    {
        String profile = Profile();
        // Giving channel 3 its own code leaves the channels mixed. The module-wide entry is then
        // stored and shown as [FF], while the per-channel line keeps 0D.
        Run(Program.Start(new[] { "--offline", profile, "2" }), f => Choose(f, "cboAIType3", "[0D]"),
            f => { Choose(f, "cboDataFormat", "% of FSR"); Click(f, "btnSetting"); }, f => { });
        Assert.Subset(File.ReadAllLines(profile).ToHashSet(), new[] { "MODULE_CONFIG=2502FF0601", "CH_TYPE_3=247C3R0D" }.ToHashSet());
        Assert.Equal("% of FSR[FF]", Shown["cboDataFormat"] + Shown["cboTypeCode"].Substring(0, 4));
        String restarted = null;
        // The reload must bring back the mixed [FF] state and channel 3's own [0D]. Then choosing
        // [08] module-wide and saving must overwrite every channel.
        Run(Program.Start(new[] { "--offline", profile, "2" }),
            f => { restarted = Text(f, "cboDataFormat") + Text(f, "cboTypeCode").Substring(0, 4) + Text(f, "cboAIType3").Substring(0, 4); Choose(f, "cboTypeCode", "[08]"); Click(f, "btnSetting"); });
        Assert.Equal("% of FSR[FF][0D]", restarted);
        // Exactly eight CH_TYPE lines end in R08, one for each channel of the slot.
        Assert.Equal(8, File.ReadAllLines(profile).Count(l => l.StartsWith("CH_TYPE_") && l.EndsWith("R08")));
    }

    [Fact]
    public void RemoteWriteLeavesTheModuleWithTheSlotsAddressAndChannelCodes()
    {
        String profile = Profile();
        Sim sim = Module("7017R", "B309", 8);
        // Channel 5 starts with a different code on the module. The write must replace it, not
        // just leave the old channel codes in place.
        sim.codes[5] = 0x0A;
        Run(Start(sim, "--remote", profile, "2"), f => Choose(f, "cboAIType3", "[0D]"), f => { Choose(f, "cboDataFormat", "2's"); Click(f, "btnSetting"); });
        // Only channel 3 differs (0x0D). Every other channel, including channel 5, takes 8.
        Assert.Equal(new byte[] { 8, 8, 8, 0x0D, 8, 8, 8, 8 }, sim.codes.Take(8).ToArray());
        // The low two bits of FF are 2 for the "2's" format. The module also ends with address 2,
        // the slot's address named in the test.
        Assert.Equal(new[] { 0x02, 0x02 }, new[] { sim.FF & 0x03, sim.address });
    }

    [Fact]
    public void OfflineAddressIsKept()
    {
        String profile = Profile();
        Run(Program.Start(new[] { "--offline", profile, "2" }), f => { Find<TextBox>(f, "txtAddress").Text = "05"; Click(f, "btnSetting"); });
        Run(Program.Start(new[] { "--offline", profile, "2" }));
        Assert.Equal("05", Shown["txtAddress"]);
    }

    [Fact]
    public void RemoteSlotStoresTheTypeCodeAndWritesItToTheModule()
    {
        String profile = Profile();
        Sim sim = Module("7017R", "B309", 8);
        String stored = null;
        Run(Start(sim, "--remote", profile, "2"), f => Choose(f, "cboTypeCode", "[0D]"),
            f => { stored = File.ReadAllLines(profile).Last(l => l.StartsWith("MODULE_CONFIG")); Choose(f, "cboDataFormat", "% of FSR"); Click(f, "btnSetting"); });
        Assert.Equal("MODULE_CONFIG=25020D0600", stored);
        // After the save the module has code 0x0D on channel 0 and FF equal to 1 for "% of FSR". A
        // message containing "taken" must also have been shown.
        Assert.Equal(new[] { 0x0D, 0x01 }, new int[] { sim.codes[0], sim.FF });
        Assert.Contains(Messages, m => m.Contains("taken"));
    }

    [Fact]
    public void RemoteProtocolChangeSwitchesTheFormatListAndIsWritten()
    {
        String profile = Profile();
        Sim sim = Module("7017R", "B309", 8);
        String[] formats = null;
        // After the switch to Modbus RTU the format list must hold only these two entries. The
        // choice of "2's" is then saved to both profile and module.
        Run(Start(sim, "--remote", profile, "2"), f => Choose(f, "cboProtocol", "Modbus RTU"),
            f => { formats = Find<ComboBox>(f, "cboDataFormat").Items.Cast<String>().ToArray(); Choose(f, "cboDataFormat", "2's"); Click(f, "btnSetting"); });
        Assert.Equal(new[] { "2's complement", "Engineering" }, formats);
        Assert.Contains("PROTOCOL=24P1", File.ReadAllLines(profile));
        Assert.Equal(new[] { 1, 0x02 }, new int[] { sim.protocol, sim.FF });
        // XV models list the engineering format with Modbus whatever their firmware.
        File.AppendAllText(profile, "[3]\nID=XV308\nFirmware=B100\nMODULE_CONFIG=2501080600\nPROTOCOL=24P0\n");
        sim = Module("XV308", "B100", 8, 4, 4);
        Run(Start(sim, "--remote", profile, "3"), f => Choose(f, "cboProtocol", "Modbus RTU"),
            f => { formats = Find<ComboBox>(f, "cboDataFormat").Items.Cast<String>().ToArray(); Click(f, "btnSetting"); });
        Assert.Equal(new[] { "2's complement", "Engineering" }, formats);
        // No format was chosen for XV308, so it saves the list's Engineering entry and FF's low
        // bits are 0.
        Assert.Equal(new[] { 1, 0x00 }, new int[] { sim.protocol, sim.FF & 0x03 });
        Assert.Equal("Engineering", Shown["cboDataFormat"]);
    }

    [Fact]
    public void MissingProfileOrSlotSaysWhyAndFails()
    {
        // Console output is redirected so the test can check the reasons printed for each refusal.
        StringWriter console = new StringWriter();
        Console.SetOut(console);
        // A missing file and a slot the profile lacks must both make Start return null instead of
        // a form.
        Assert.Null(Program.Start(new[] { "--offline", "no-such-profile.ini", "1" }));
        Assert.Null(Program.Start(new[] { "--offline", Profile(), "9" }));
        Assert.Contains("No profile no-such-profile.ini", console.ToString());
        Assert.Contains("has no slot 9", console.ToString());
    }
}
