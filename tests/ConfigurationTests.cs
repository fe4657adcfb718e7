/*
 * Checks the configuration page, the event log, About, exit with logging, and a failed start of
 * the AI window against a Sim module. Console output is captured with Console.SetOut where a test
 * expects a printed line.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LANNOTRA;
using ModuleSim;
using Xunit;
using static Harness;

public class ConfigurationTests
{
    [Fact]
    public void StartOpensTheWindowWithItsPagesAndShowsTheModuleConfiguration()
    {
        Sim sim = Module("7017", "C104", 8);
        StringWriter console = new StringWriter();
        Console.SetOut(console);
        frmAI_VC form = Run(Start(sim, "--debug"));
        Assert.Equal("7017 Firmware[C104]", form.Text);
        Assert.Equal("Configuration\nAI\nEvent Log\nAbout", Shown["tabAI"]);
        Assert.Contains("7017 opened", console.ToString());
        // The Sim starts at address 1 with CC 0x06 and FF 0, which the page is expected to show as
        // 9600, N81, Engineering and no checksum.
        Assert.Equal(new[] { "Engineering", "Normal Mode", "60Hz", "01", "9600", "N81", "False" },
            Showed("cboDataFormat", "cboFastMode", "cboInputFilter", "txtAddress", "cboBaud", "cboParity", "ckChecksum.Checked"));
        Assert.StartsWith("[08]", Shown["cboTypeCode"]);
    }

    [Fact]
    public void SetModuleConfigurationsWritesFormatFilterTypeCodeAndSampleMode()
    {
        Sim sim = Module("7017R", "B206", 8);
        Run(Start(sim), f => Choose(f, "cboDataFormat", "% of FSR"), f => Choose(f, "cboInputFilter", "50Hz"),
            f => Choose(f, "cboTypeCode", "[0D]"), f => Choose(f, "cboFastMode", "Fast"), f => Click(f, "btnSetting"));
        Assert.Equal(0x0D, sim.codes[0]);
        // 0xA1 is format 1, % of FSR, in the low two bits, plus bits 5 and 7 set by the sample
        // mode and filter choices.
        Assert.Equal(0xA1, sim.FF);
        // A second window on the same Sim must read the stored settings back.
        Run(Start(sim));
        Assert.Equal(new[] { "% of FSR", "Fast Mode", "50Hz" }, Showed("cboDataFormat", "cboFastMode", "cboInputFilter"));
        Assert.StartsWith("[0D]", Shown["cboTypeCode"]);
        // Before firmware B209 the module has no Modbus engineering format, and no protocol row.
        Assert.False(Shown.ContainsKey("cboProtocol"));
        // ZT models and 7017HL have the Modbus engineering format, and the protocol row, at any firmware.
        sim = Module("ZT-2017", "B102", 8);
        Run(Start(sim), f => Choose(f, "cboProtocol", "Modbus RTU"), f => Click(f, "btnSetting"));
        // The Sim keeps the hex value that follows $AAP, and Modbus RTU must arrive as 1.
        Assert.Equal(1, sim.protocol);
    }

    [Fact]
    public void BaudRateChangeNeedsInitMode()
    {
        Sim sim = Module("7017", "C104", 8);
        // Without INIT mode the Sim refuses a % command whose CC differs, so CC stays 0x06 and the
        // page gives the INIT hint. With init set, the same change goes through to 0x07.
        Run(Start(sim), f => Choose(f, "cboBaud", "19200"), f => Click(f, "btnSetting"));
        Assert.Contains(Messages, m => m.Contains(Var.possibleInitConfigInfo));
        Assert.Equal(0x06, sim.CC);
        sim.init = true;
        Run(Start(sim), f => Choose(f, "cboBaud", "19200"), f => Click(f, "btnSetting"));
        Assert.Equal(0x07, sim.CC);
    }

    [Fact]
    public void CommandTimeoutCheckSetsFormatBit4()
    {
        Sim sim = Module("7017", "C104", 8);
        Run(Start(sim), f => Click(f, "ckSoftWDT"), f => Click(f, "btnSetting"));
        // Only bit 4 of FF, 0x10, is checked; the other bits may be anything.
        Assert.Equal(0x10, sim.FF & 0x10);
    }

    [Fact]
    public void ModbusModuleListsHexThenEngineeringAndWritesTheMappedFormat()
    {
        Sim sim = Module("7017", "C104", 8);
        sim.protocol = 1;
        // Protocol 1 and format 2 make a Modbus module in 2's complement. The page must list just
        // two formats and write Engineering back as format 0.
        sim.FF = 0x02;
        String[] formats = null;
        Run(Start(sim), f => formats = Find<ComboBox>(f, "cboDataFormat").Items.Cast<String>().ToArray(),
            f => Choose(f, "cboDataFormat", "Engineering"), f => Click(f, "btnSetting"));
        Assert.Equal(new[] { "2's complement", "Engineering" }, formats);
        Assert.Equal(0, sim.FF & 0x03);
    }

    [Fact]
    public void MistypedNumberShowsTheExceptionAndTheWindowGoesOn()
    {
        Sim sim = Module("7017", "C104", 8);
        // An empty address is expected to raise ArgumentOutOfRangeException, reported in a
        // message. The AI page must still read afterwards: 0.5 on the ±10 code shows as +05.000.
        Run(Start(sim), f => { Find<TextBox>(f, "txtAddress").Text = ""; Find<Button>(f, "btnSetting").Focus(); SendKeys.Send(" "); },
            f => sim.ai[0] = 0.5, f => Page(f, "tbAI"), f => { });
        Assert.Contains(Messages, m => m.StartsWith("ArgumentOutOfRangeException"));
        Assert.Equal("+05.000", Shown["txtAI0"]);
    }

    [Fact]
    public void AutoConfigurationShowsEverySettingReadOnly()
    {
        Sim sim = Module("7017", "C104", 8);
        String[] editable = null;
        Run(Start(sim, "--autoconfig"), f => editable = new[] { "txtAddress", "cboBaud", "cboParity", "ckChecksum", "cboProtocol", "cboDataFormat", "btnSetting" }.Where(n => Find<Control>(f, n).Enabled).ToArray());
        Assert.Empty(editable);
    }

    [Fact]
    public void EventLogListsClearsAndSavesCommands()
    {
        Sim sim = Module("7017", "C104", 8);
        String logged = null;
        int cleared = -1;
        // The file is deleted first, so the check after the run passes only on this run's save.
        String saved = Path.Combine(Document.logPath, "7017_EventLog.txt");
        File.Delete(saved);
        Run(Start(sim, "--debug"), f => Click(f, "ckLogOption"),
            f => { Page(f, "tbEvent"); logged = String.Join("\n", Find<ListBox>(f, "lstEvent").Items.Cast<String>()); Click(f, "btnSaveEvent"); Click(f, "btnClear"); cleared = Find<ListBox>(f, "lstEvent").Items.Count; });
        // The log line holds the caller's name, the command sent to address 01 and the reply,
        // which starts with >.
        Assert.Contains("UpdateAI==>#01 ==> >", logged);
        Assert.Contains("UpdateAI==>#01 ==> >", File.ReadAllText(saved));
        Assert.Equal(0, cleared);
    }

    [Fact]
    public void AboutListsVersionsAndExitWithLogWritesTheCommandCsv()
    {
        Sim sim = Module("7017R", "B206", 8);
        sim.protocol = 1;
        sim.FF = 0x02;
        String csv = Path.Combine(Document.logPath, "7017R_B206.csv");
        File.Delete(csv);
        bool afterExit = false;
        // afterExit stays false because Exit is expected to end the run before the last step.
        Run(Start(sim, "--log"), f => Click(f, "btnExit"), f => afterExit = true);
        // LogProtocol is set back to false so the tests after this one do not log.
        Utility.LogProtocol = false;
        Assert.False(afterExit);
        Assert.Contains("AICtrl.dll Version :", Shown["lstAbout"]);
        // Comparing with its distinct lines proves About lists no line twice.
        Assert.Equal(Shown["lstAbout"].Split('\n').Distinct(), Shown["lstAbout"].Split('\n'));
        Assert.Contains("7017R,UpdateAI,#01,>", File.ReadAllText(csv));
        Assert.Contains("7017R", File.ReadAllLines(Path.Combine(Document.logPath, "ModbusRegisterSupportModuleList.txt")));
    }

    [Fact]
    public void StartWithoutAnAnsweringModuleSaysWhyAndFails()
    {
        // The Sim listens at address 2 and stays silent for any other, so the message names 01 and
        // Start gives null.
        Sim sim = new Sim("7017", "C104", 8, 0, 0, 0, 2);
        sim.Start(0);
        StringWriter console = new StringWriter();
        Console.SetOut(console);
        Assert.Null(Start(sim));
        Assert.Contains("No module answers at address 01", console.ToString());
    }
}
