/*
 * A Windows Forms dialog configures and monitors one analog-input I/O module held in gIO, and
 * shapes its tabs and child controls to fit the module ID and firmware. The constructor subscribes
 * to EventCenter events and calls ConfigID, which removes unused tabs, sets the support flags,
 * builds the supported type-code lists and places the per-function controls. Load reads the
 * current configuration through ioConfig and pushes gIO.FF and gIO.TT into the combo boxes through
 * LoadConfig. The first Activated event starts RunMonitor, a loop on the UI thread that polls
 * every present control and pumps messages until runFlag is cleared, and then unsubscribes. Most
 * combo handlers act only after activation, turning choices into FF bits through
 * ioConfig.SetFFBit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;
namespace LANNOTRA
{
    /// <summary>
    /// Summary description for frmAI_VC.
    /// </summary>
    public partial class frmAI_VC : System.Windows.Forms.Form
    {
        /// <summary>
        /// The module passed to this form's constructor.
        /// </summary>
        CIO gIO;
        /// <summary>
        /// Designer-created controls; InitializeComponent builds them, and ConfigID later hides,
        /// relabels, repositions or removes several of them depending on the module.
        /// </summary>
        private System.Windows.Forms.Label lbSingleEnd;
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.CheckBox ckSingleEnded;
        private TabControl tabAI;
        private TabPage tbConfiguration;
        private CheckBox ckSoftWDT;
        private Label lbDataFormat;
        private ComboBox cboDataFormat;
        private Label lbFastMode;
        private ComboBox cboFastMode;
        private Label lbFilter;
        private ComboBox cboInputFilter;
        private Label lbTypeCode;
        private ComboBox cboTypeCode;
        private TabPage tbAI;
        private TabPage tabAlarm;
        private TabPage tabWDT;
        private TabPage tbDI;
        private TabPage tbEvent;
        private CheckBox ckLogOption;
        private ListBox lstEvent;
        private Button btnSaveEvent;
        private Button btnClear;
        private TabPage tbAbout;
        private ListBox lstAbout;
        private Button btnExit;
        private Button btnSetting;
        private TextBox txtDSub;
        private Label lbDSub;
        private TabPage tbAO;


        /// <summary>
        /// Built in every ConfigID branch, so Load, LoadVer, btnSetting_Click and the FF-bit
        /// handlers use it without a null check.
        /// </summary>
        private ConfigCtrl ioConfig;
        /// <summary>
        /// Not created for XV307, where hasAI is false; LoadVer and the AI polling in RunMonitor
        /// read it only when hasAI is set.
        /// </summary>
        private AICtrl ai;
        /// <summary>
        /// AO type codes: the supported list is filled with 0 to 5 for XV310 and XV307, and the
        /// in-use array holds the last result of ao.UpdateAO.
        /// </summary>
        byte[] useAoChannelTypeCode = new byte[256];
        byte[] supportAoChannelTypeCode = new byte[256];
        /// <summary>
        /// Name and version of this assembly, read in the constructor and shown first in the About
        /// list.
        /// </summary>
        public String assemName = String.Empty;
        public String assemVer = String.Empty;
        /// <summary>
        /// Type code per AI channel; ConfigID resizes it to AICh after the module channel count is
        /// settled, and RunMonitor replaces it on every pass with the array returned by
        /// ai.UpdateAI.
        /// </summary>
        byte[] useChannelTypeCode = new byte[256];
        /// <summary>
        /// Type codes the module accepts, chosen per module branch in ConfigID and handed to AICtrl
        /// and to ai.UpdateUI.
        /// </summary>
        byte[] supportChannelTypeCode = new byte[256];
        /// <summary>
        /// DIP switch state filled by dipSW.UpdateDipSwich on each RunMonitor pass and then passed
        /// to ioConfig.UpdateZTSoftwareConfig.
        /// </summary>
        byte[] dipArray = new byte[16];
        String savePath = String.Empty;
        Label[] lbBit = new Label[4];
        private WDTCtrl wdt;
        private DICtrl di;
        private DILatchCtrl diLatch;
        private DICntCtrl diCnt;
        private aiAlarmCtrl aiAlarm;
        private DOAlarmCtrl doAlarm;
        private LEDCtrl led;
        private iniComment iniCtrl;
        private AOCtrl ao;
        /// <summary>
        /// Module-wide type code and format byte as read by ioConfig.GetConfig; a useTT of 0xFF
        /// drives the 7017R re-read rules in RunMonitor.
        /// </summary>
        byte useTT;
        byte useFF;
        /// <summary>
        /// Presence flags set in ConfigID (hasWDT through ConfigTypeWDT); RunMonitor polls and
        /// LoadVer lists only the child controls whose flag is true.
        /// </summary>
        bool hasDI;
        bool hasDILatch;
        bool hasWDT;
        bool hasCnt;
        bool hasAI = true;
        /// <summary>
        /// True when channels carry their own type codes; cboTypeCode is then hidden except on
        /// 7017R, and btnSetting_Click sends 0 as the module type code.
        /// </summary>
        bool multiTypeCode;
        short useDataFormat;
        /// <summary>
        /// Both flags are set on the first Activated event and cleared in Closing; frmActivated
        /// gates event handling and the single-ended checkbox, and activated, cleared again by
        /// Load, also gates exception boxes and the combo handlers.
        /// </summary>
        bool frmActivated;
        bool activated;
        /// <summary>
        /// Loop condition for RunMonitor; clearing it from Exit, Closing, a failed write or a
        /// grade-2 event ends the polling loop.
        /// </summary>
        bool runFlag;
        /// <summary>
        /// Constructor argument passed to every child control, and used to pick the offline paths
        /// for the DSub display and the single-ended mode.
        /// </summary>
        bool OfflineFlag;

        /// <summary>
        /// Capability flags computed in ConfigID from firmware and ID before each branch constructs
        /// ConfigCtrl, which receives them as constructor arguments.
        /// </summary>
        bool supportParity;
        bool supportDelay;
        bool supportModbusEngineer;
        bool supportModuleTypeCode;
        /// <summary>
        /// Set only for online IDs with D in the 7017D family branch; makes RunMonitor refresh
        /// txtDSub on each pass.
        /// </summary>
        bool hasDSub;
        bool isSingleEnded;
        /// <summary>
        /// DIP switch control and flag created only for ZT-2017 and ZT-2017C; RunMonitor takes the
        /// DIP path only when hasDipSW is true.
        /// </summary>
        dipSwCtrl dipSW;
        bool hasDipSW;
        /// <summary>
        /// Outputs of dipSW.UpdateDipSwich, written through ref arguments on each pass and then
        /// applied to gIO.FF, the format combo and the AI control.
        /// </summary>
        int hardwareAddress;
        bool hardwareConfig;
        int hardwareFormat;
        int hardwareTypeCode;
        /// <summary>
        /// Current and last seen software-configuration flag from ioConfig.UpdateZTSoftwareConfig;
        /// a difference between them marks the ZT configuration as changed.
        /// </summary>
        bool enableSoftwareConfig;
        bool preSoftwareFlag;
        bool hasAO;

        /// <summary>
        /// The assembly name and version are read first for the About list. The handlers are
        /// attached after InitializeComponent so they can touch the controls, and they stay
        /// attached until RunMonitor's loop ends and removes them. A failure inside ConfigID is
        /// reported through EventCenter.Raise, and the constructor still returns the form.
        /// </summary>
        public frmAI_VC(CIO io, Boolean ifOffline)
        {
            Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            AssemblyName myAssName = myAssembly.GetName();

            assemName = myAssName.Name;
            assemVer = myAssName.Version.ToString();
            gIO = io;
            activated = false;
            frmActivated = false;
            InitializeComponent();
            EventCenter.doConfigEvent += new EventCenter.ConfigEventHandler(OnConfigEvent);
            EventCenter.ExceptionEvent += new EventCenter.ExceptionHandler(OnExceptionMessage);
            EventCenter.ProtocolChangedEvent += new EventCenter.ProtocolChangedHandler(OnProtocolChanged);
            try
            {
                OfflineFlag = ifOffline;
                ConfigID();
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Init UI failed ");
                
            }
        }
        /// <summary>
        /// Only remote modules react: protocol 2 is stored as remoteProtocol 3 and any other value
        /// as given, and then the data-format list is rebuilt with the same rules used at the end
        /// of ConfigID. Below 1 the list holds formatString entries 0 to 2, so the index equals the
        /// FF format bits. Otherwise index 0 is formatString[2] and index 1, when present, is
        /// formatString[0], which matches the mapping in LoadConfig and
        /// cboDataFormat_SelectedIndexChanged.
        /// </summary>
        void OnProtocolChanged(int protocol)
        {
            if (gIO.isRemote)
            {
                if (protocol == 2)
                {
                    gIO.remoteProtocol = 3;
                }
                else
                {
                    gIO.remoteProtocol = (short)protocol;
                }
                this.cboDataFormat.Items.Clear();
                if (protocol < 1)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        cboDataFormat.Items.Add(Var.formatString[j]);
                    }
                }
                else
                {
                    // The second entry is offered for firmware at or above 0xB209, for the listed
                    // IDs, for IDs containing tAD or ZT, and for IDs starting with XV.
                    if (this.Firmware >= 0xB209 || ID == "7002" || ID == "87002" || ID == "2002" || ID == "7017HL" || ID.IndexOf("tAD") >= 0 || ID.Substring(0, 2) == "XV" || ID.IndexOf("ZT") >= 0)
                    {
                        supportModbusEngineer = true;
                        this.cboDataFormat.Items.Add(Var.formatString[2]);
                        this.cboDataFormat.Items.Add(Var.formatString[0]);
                    }
                    else
                    {
                        this.cboDataFormat.Items.Add(Var.formatString[2]);
                    }
                }
            }
        }
        /// <summary>
        /// Reads the input-mode byte. Only when the read returns 0 does it set isSingleEnded, the
        /// module's aiCh and the label. A mode byte of zero means differential, with 10 channels
        /// for IDs containing 17Z and 8 otherwise; any other value means single-ended, with 20 or
        /// 16 channels. Example: a 7017Z reporting 1 gets aiCh 20. On a failed read, aiCh and the
        /// UI keep their earlier values.
        /// </summary>
        public short GetSingleMode()
        {

            short stat = -1;
            byte bySingleDifferential = 0;
            String strID = gIO.module.ID;
            CmdDebug debug = new CmdDebug("GetSingleMode");
            stat = AIProtocol.Get17ZSingleEnded(gIO, ref debug, ref bySingleDifferential);
            if (stat == 0)
            {
                if (bySingleDifferential == 0)
                {
                    isSingleEnded = false;
                    if (strID.IndexOf("17Z") >= 0)
                    {
                        gIO.module.aiCh = 10;
                    }
                    else
                    {
                        gIO.module.aiCh = 8;
                    }
                    lbSingleEnd.Text = "Differential";
                }
                else
                {
                    isSingleEnded = true;
                    if (strID.IndexOf("17Z") >= 0)
                    {
                        gIO.module.aiCh = 20;
                    }
                    else
                    {
                        gIO.module.aiCh = 16;
                    }
                    lbSingleEnd.Text = "Single-Ended";
                }
                // CheckStateChanged fires only when the state really changes, and its handler
                // writes only after activation, so the call from ConfigID does not write the mode
                // back.
                this.ckSingleEnded.Checked = isSingleEnded;
                // A slot location of 0 or above means the offline command list is also updated to
                // match the mode just read.
                if (gIO.slotLocate >= 0)//offline 
                {
                    OffLineIO.ChangeSingle_DifferentConfigCmd(gIO, isSingleEnded);
                }
            }
            return stat;

        }

        /// <summary>
        /// Runs once from the constructor and shapes the whole form. It removes tabs by channel
        /// counts, sets support flags from firmware and ID, and then runs one branch per module
        /// family that builds the supported type codes, the combo entries and the child controls.
        /// After that it adds the data-format entries, the remote ini control, the debug tab rule
        /// and the auto-config lock. The support flags must be final before each branch constructs
        /// ConfigCtrl, and tabs are removed before branches that address pages by index.
        /// </summary>
        private void ConfigID()
        {
            // Because && binds tighter than ||, the WDT tab goes for any ID containing XV, or when
            // the module has neither AO nor DO channels.
            if ((ID.IndexOf("XV") >= 0) || (gIO.module.aoCh == 0) && (gIO.module.doCh == 0))
            {
                removeTab(this.tabWDT);
            }
            if (gIO.module.diCh == 0)
            {
                removeTab(this.tbDI);
            }
            if (gIO.module.doCh == 0)
            {
                removeTab(this.tabAlarm);
            }

            if (gIO.module.aiCh == 0)
            {
                removeTab(this.tbAI);
            }

            // Removes whatever page sits at position 2 after the removals above; with nothing
            // removed that page is tbAO, which is kept only for XV310 and XV307.
            if (ID != "XV310" && ID != "XV307")
            {
                tabAI.TabPages.RemoveAt(2);
            }
            int intFirmware = this.Firmware;
            String strID = gIO.module.ID;
            // Firmware thresholds are compared as plain numbers from the Firmware property, and
            // IDs containing 02 get each feature whatever their firmware.
            if (intFirmware >= 0xB206 || strID.IndexOf("02") >= 0)
            {
                supportParity = true;
            }
            if (intFirmware >= 0xB301 || strID.IndexOf("02") >= 0)
            {
                supportDelay = true;
            }
            if (intFirmware >= 0xB209 || strID.IndexOf("02") >= 0)
            {
                supportModbusEngineer = true;
            }
            // For IDs containing 17 under a protocol below 1, firmware 0xC104 turns delay off even
            // though it passes the 0xB301 test, and 7017A5 always has delay support under either
            // protocol.
            if (gIO.useProtocol < 1 && strID.IndexOf("17") >= 0)
            {
                if (intFirmware >= 0xB301)
                {
                    supportDelay = true;
                }
                if (intFirmware == 0xC104)
                {
                    supportDelay = false;
                }
                if (strID == "7017A5")
                {
                    supportDelay = true;
                }
            }
            else if (strID == "7017A5")
            {
                supportDelay = true;
            }
            // IDs containing tAD or starting with XV always get parity and engineering support,
            // and delay support unless the ID starts with ZT or 20.
            if (strID.IndexOf("tAD") >= 0 || strID.Substring(0, 2) == "XV")
            {
                supportParity = true;
                supportModbusEngineer = true;
                if (strID.Substring(0, 2) != "ZT" && strID.Substring(0, 2) != "20")
                {
                    supportDelay = true;
                }

            }
            // 7017HL gets no 60/50 Hz entries here, because Load refills this combo with mode
            // entries for that module.
            if (this.ID != "7017HL")
            {
                this.cboInputFilter.Items.Add("60Hz");
                this.cboInputFilter.Items.Add("50Hz");
            }
            this.cboFastMode.Items.Add("Normal Mode");
            this.cboFastMode.Items.Add("Fast Mode");
            // The sample-mode combo stays usable only for IDs containing any of these substrings
            // or equal to the named modules; elsewhere it only shows the value read.
            if (ID.IndexOf("F") >= 0 || ID.IndexOf("R") >= 0 || ID.IndexOf("A5") >= 0 || ID.IndexOf("87017") >= 0 || ID.IndexOf("002") >= 0 ||
                this.ID == "7017HL" || ID.IndexOf("tAD") >= 0 || this.ID == "XV308" || this.ID == "XV310")
            {
                cboFastMode.Enabled = true;
            }
            else
            {
                this.cboFastMode.Enabled = false;
            }
            // 7017D family: the loop writes codes 7 to 13 into slots 0 to 6 and slot 7 gets 26,
            // giving {7,8,9,10,11,12,13,26}. The DSub display appears only online and for IDs with
            // a D.
            if (this.ID == "7017D" || this.ID == "87017D" || this.ID == "87017Z" || this.ID == "7017Z")
            {
                supportModuleTypeCode = false;
                supportChannelTypeCode = new byte[8];
                for (byte j = 7; j <= 13; j++)
                {
                    supportChannelTypeCode[j - 7] = j;
                }
                supportChannelTypeCode[7] = 26;
                if (OfflineFlag == false)
                {
                    if (ID.IndexOf("D") >= 0)
                    {
                        hasDSub = true;
                        lbDSub.Visible = true;
                        txtDSub.Visible = true;
                    }

                }
                this.ckSingleEnded.Visible = true;
                this.lbSingleEnd.Visible = true;
                // The mode checkbox can be changed on a 7017Z, and on any of these modules
                // offline; online 7017D and 87017 variants only show it.
                if (this.ID == "7017Z")
                {
                    this.ckSingleEnded.Enabled = true;
                }
                else if (OfflineFlag == true)
                {
                    this.ckSingleEnded.Enabled = true;
                }
                else
                {
                    this.ckSingleEnded.Enabled = false;
                }
                // Must run before AICtrl is built and before useChannelTypeCode is sized from
                // AICh, because it sets the module channel count for the current mode.
                GetSingleMode();
                this.ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer,supportModuleTypeCode);
                this.tbConfiguration.Controls.Add(this.ioConfig);
                this.ai = new AICtrl(gIO, OfflineFlag, true, supportChannelTypeCode, useChannelTypeCode);
                this.tbAI.Controls.Add(ai);
                // Per-channel type codes with no WDT control; this also hides the module type-code
                // combo.
                ConfigTypeWDT(true, false);
                useChannelTypeCode = new byte[AICh];
                UpdateSingleEndedUI();
            }
            else if (this.ID == "ZT-2017" || this.ID == "ZT-2017C")
            {
                supportModbusEngineer = true;
                supportModuleTypeCode = false;
                if (this.ID == "ZT-2017")
                {
                    supportChannelTypeCode = new byte[8];
                    for (byte j = 7; j <= 13; j++)
                    {
                        supportChannelTypeCode[j - 7] = j;
                    }
                    supportChannelTypeCode[7] = 26;
                }
                else
                {
                    supportChannelTypeCode = new byte[3];
                    supportChannelTypeCode[0] = 7;
                    supportChannelTypeCode[1] = 13;
                    supportChannelTypeCode[2] = 26;
                }

                this.ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
                this.tbConfiguration.Controls.Add(this.ioConfig);
                this.ai = new AICtrl(gIO, OfflineFlag, true, supportChannelTypeCode, useChannelTypeCode);
                this.tbAI.Controls.Add(ai);
                ConfigTypeWDT(true, false);
                useChannelTypeCode = new byte[AICh];
                //掛載Software dipswitch
                dipSW = new dipSwCtrl(gIO, OfflineFlag, tbConfiguration.Height, 12, System.Drawing.Color.Red);
                this.tbConfiguration.Controls.Add(dipSW);
                // Aligns the DIP switch control with the right edge of the configuration page.
                dipSW.Left = tbConfiguration.Width - dipSW.Width;
                hasDipSW = true;
            }
            else if (this.ID == "7017HL")
            {
                supportModbusEngineer = true;
                supportModuleTypeCode = false;
                supportChannelTypeCode = new byte[9];
                for (byte j = 0; j < 8; j++)
                {
                    supportChannelTypeCode[j] = j;
                }
                supportChannelTypeCode[8] = 26;
                this.ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
                this.tbConfiguration.Controls.Add(this.ioConfig);
                this.tabAI.TabPages[0].Controls.Add(ioConfig);
                this.ai = new AICtrl(gIO, OfflineFlag, true, supportChannelTypeCode, useChannelTypeCode);
                this.tbAI.Controls.Add(ai);
                ConfigTypeWDT(true, false);
                useChannelTypeCode = new byte[AICh];
            }

            else if (this.ID == "7002" || this.ID == "2002")
            {
                supportModbusEngineer = true;
                supportModuleTypeCode = false;
                supportChannelTypeCode = new byte[8];
                for (byte j = 7; j <= 13; j++)
                {
                    supportChannelTypeCode[j - 7] = j;
                }
                supportChannelTypeCode[7] = 26;
                gIO.module.hasDIActive = true;
                this.ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
                this.tbConfiguration.Controls.Add(this.ioConfig);
                this.ai = new AICtrl(gIO, OfflineFlag, true, supportChannelTypeCode, useChannelTypeCode);
                this.tbAI.Controls.Add(ai);
                this.tbAI.Text = "AI/DO Alarm";
                removeTab(this.tabAlarm);
                ConfigTypeWDT(true, true);
                this.tabWDT.Controls.Add(wdt);
                hasDI = true;
                di = new DICtrl(gIO, OfflineFlag);
                tbDI.Controls.Add(di);
                di.Location = new Point(20, 5);
                hasDILatch = true;
                diLatch = new DILatchCtrl(gIO, OfflineFlag);
                tbDI.Controls.Add(diLatch);
                // Each stacked control starts 10 pixels below the previous one; with di at top 5
                // and height h, diLatch starts at 15 + h.
                diLatch.Location = new Point(di.Left, di.Top + di.Height + 10);
                hasCnt = true;
                diCnt = new DICntCtrl(gIO, OfflineFlag, false);
                tbDI.Controls.Add(diCnt);
                diCnt.Location = new Point(diLatch.Left, diLatch.Top + diLatch.Height + 10);
                aiAlarm = new aiAlarmCtrl(gIO, OfflineFlag, useChannelTypeCode);
                aiAlarm.Location = new Point(ai.Left + ai.Width - 10, ai.Top - 5);
                tbAI.Controls.Add(aiAlarm);
                // The AI control moves down 20 pixels after aiAlarm is placed against its old top,
                // so the alarm sits 25 pixels above it.
                ai.Top = ai.Top + 20;
                doAlarm = new DOAlarmCtrl(gIO, OfflineFlag, DOCh);
                this.tbAI.Controls.Add(doAlarm);
                doAlarm.Location = new Point(ai.Left, ai.Top + ai.Height);

            }
            else if (this.ID == "87002" || this.ID == "tAD4P2C2")
            {
                if (ID == "tAD4P2C2")
                {
                    supportModbusEngineer = true;
                }
                this.cboInputFilter.Visible = false;
                this.lbFilter.Visible = false;
                supportModuleTypeCode = false;
                supportChannelTypeCode = new byte[8];
                for (byte j = 5; j <= 10; j++)
                {
                    supportChannelTypeCode[j - 5] = j;
                }
                supportChannelTypeCode[6] = 13;
                supportChannelTypeCode[7] = 26;
                gIO.module.hasDIActive = true;
                this.ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
                this.tbConfiguration.Controls.Add(this.ioConfig);
                this.ai = new AICtrl(gIO, OfflineFlag, true, supportChannelTypeCode, useChannelTypeCode);
                this.tbAI.Controls.Add(ai);
                this.tbAI.Text = "AI/DO Alarm";
                removeTab(this.tabAlarm);
                ConfigTypeWDT(true, true);
                this.tabWDT.Controls.Add(wdt);
                hasDI = true;
                di = new DICtrl(gIO, OfflineFlag);
                tbDI.Controls.Add(di);
                di.Location = new Point(20, 10);
                hasDILatch = true;
                diLatch = new DILatchCtrl(gIO, OfflineFlag);
                tbDI.Controls.Add(diLatch);
                diLatch.Location = new Point(di.Left, di.Top + di.Height);
                hasCnt = true;
                diCnt = new DICntCtrl(gIO, OfflineFlag, false);
                tbDI.Controls.Add(diCnt);
                diCnt.Location = new Point(diLatch.Left, diLatch.Top + diLatch.Height);
                aiAlarm = new aiAlarmCtrl(gIO, OfflineFlag, useChannelTypeCode);
                aiAlarm.Location = new Point(ai.Left + ai.Width-10, ai.Top-5);
                tbAI.Controls.Add(aiAlarm);
                ai.Top = ai.Top + 20;
                doAlarm = new DOAlarmCtrl(gIO, OfflineFlag, DOCh);
                this.tbAI.Controls.Add(doAlarm);
                // The DO alarm sits 5 pixels below the AI control on tAD4P2C2 and below the AI
                // alarm control on 87002.
                if (ID == "tAD4P2C2")
                {
                    doAlarm.Location = new Point(ai.Left, ai.Top + ai.Height+5);
                }
                else
                {
                    doAlarm.Location = new Point(ai.Left, aiAlarm.Top + aiAlarm.Height + 5);
                }
            }
            else if (this.ID == "XV308" || this.ID == "XV310" || this.ID == "XV307" || this.ID == "XV306")
            {
                supportModbusEngineer = true;
                this.cboInputFilter.Visible = false;
                this.lbFilter.Visible = false;
                supportModuleTypeCode = false;
                supportChannelTypeCode = new byte[8];
                for (byte j = 5; j <= 10; j++)
                {
                    supportChannelTypeCode[j - 5] = j;
                }
                supportChannelTypeCode[6] = 13;
                supportChannelTypeCode[7] = 26;
                gIO.module.hasDIActive = true;
                this.ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
                this.tbConfiguration.Controls.Add(this.ioConfig);
                if (ID == "XV307")
                {
                    hasAI = false;
                }
                else
                {
                    this.ai = new AICtrl(gIO, OfflineFlag, true, supportChannelTypeCode, useChannelTypeCode);
                    this.tbAI.Controls.Add(ai);
                    this.tbAI.Text = "AI";
                    ai.Top = ai.Top + 20;
                }
                ConfigTypeWDT(true, false);

                hasDI = true;
                di = new DICtrl(gIO, OfflineFlag);
                tbDI.Controls.Add(di);
                di.Location = new Point(20, 10);
                hasDILatch = true;
                diLatch = new DILatchCtrl(gIO, OfflineFlag);
                tbDI.Controls.Add(diLatch);
                diLatch.Location = new Point(di.Left, di.Top + di.Height);
                hasCnt = true;
                diCnt = new DICntCtrl(gIO, OfflineFlag, false);
                tbDI.Controls.Add(diCnt);
                diCnt.Location = new Point(diLatch.Left, diLatch.Top + diLatch.Height);
                doAlarm = new DOAlarmCtrl(gIO, OfflineFlag, DOCh);
                tabAlarm.Text = "DO";
                this.tabAlarm.Controls.Add(doAlarm);
                // XV310 and XV307 get an AO control with AO codes 0 to 5; multiTypeCode is already
                // true here because ConfigTypeWDT ran above.
                if ((this.ID == "XV310") || (this.ID == "XV307"))
                {
                    hasAO = true;
                    supportAoChannelTypeCode = new byte[6];
                    for (byte j = 0; j < 6; j++)
                    {
                        supportAoChannelTypeCode[j] = j;
                    }
                    this.ao = new AOCtrl(gIO, OfflineFlag, multiTypeCode, supportAoChannelTypeCode);
                    this.tbAO.Controls.Add(this.ao); 
                }

            }
            else if (this.ID.IndexOf("7012") >= 0)
            {
                supportDelay = false;
                supportModuleTypeCode = true;
                supportChannelTypeCode = new byte[6];
                for (byte j = 8; j <= 13; j++)
                {
                    supportChannelTypeCode[j - 8] = j;
                }
                this.ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
                this.tbConfiguration.Controls.Add(this.ioConfig);
                this.ai = new AICtrl(gIO, OfflineFlag, false, supportChannelTypeCode, useChannelTypeCode);
                this.tbAI.Controls.Add(this.ai);
                useChannelTypeCode = new byte[1];
                useChannelTypeCode[0] = 8;
                aiAlarm = new aiAlarmCtrl(gIO, OfflineFlag, useChannelTypeCode);
                aiAlarm.Location = new Point(ai.Left + ai.Width, 0);
                this.tabAI.TabPages[1].Controls.Add(aiAlarm);

                doAlarm = new DOAlarmCtrl(gIO, OfflineFlag, DOCh);
                doAlarm.Location = new Point(ai.Left, aiAlarm.Top + aiAlarm.Height);
                this.tabAI.TabPages[1].Controls.Add(doAlarm);
                hasDI = true;
                di = new DICtrl(gIO, OfflineFlag);
                // The DI control takes its position from the DO alarm's coordinates but is added
                // to tbDI, so the offset is measured on a different page.
                di.Location = new Point(ai.Left, doAlarm.Height + doAlarm.Top + 10);
                this.tbDI.Controls.Add(di);
                hasDILatch = false;
                hasCnt = true;
                diCnt = new DICntCtrl(gIO, OfflineFlag, false);
                this.tbDI.Controls.Add(diCnt);
                diCnt.Location = new Point(di.Left + di.Width + 10, di.Top);
                led = new LEDCtrl(gIO, OfflineFlag);
                led.Location = new Point(di.Left, di.Top + di.Height + 10);
                this.tbAI.Controls.Add(led);
                ConfigTypeWDT(false, true);
                this.tabAI.TabPages[2].Controls.Add(wdt);
                // The combo entries match the supported list one to one, from [08] to [0D].
                for (int i = 8; i <= 13; i++)
                {
                    this.cboTypeCode.Items.Add("[" + Utility.Hex(i, 2) + "] " + Var.gsRangeCode[i]);
                }
            }
            else if (this.ID.IndexOf("tAD")>=0 && this.ID != "tAD4P2C2")
            {
                supportModuleTypeCode = true;
                if (this.ID == "tAD5")
                {
                    supportChannelTypeCode = new byte[4];
                    supportChannelTypeCode[0] = 0x05;
                    supportChannelTypeCode[1] = 0x08;
                    supportChannelTypeCode[2] = 0x09;
                    supportChannelTypeCode[3] = 0x0A;
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x05, 2) + "] " + Var.gsRangeCode[5]);
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x08, 2) + "] " + Var.gsRangeCode[8]);
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x09, 2) + "] " + Var.gsRangeCode[9]);
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x0A, 2) + "] " + Var.gsRangeCode[10]);
                }
                else if (this.ID == "tAD5C")
                {
                    supportChannelTypeCode = new byte[3];
                    supportChannelTypeCode[0] = 0x07;
                    supportChannelTypeCode[1] = 0x0D;
                    supportChannelTypeCode[2] = 0x1A;
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x07, 2) + "] " + Var.gsRangeCode[7]);
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x0D, 2) + "] " + Var.gsRangeCode[13]);
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x1A, 2) + "] " + Var.gsRangeCode[26]);
                }
                else if (this.ID == "tAD8")
                {
                    supportChannelTypeCode = new byte[5];
                    supportChannelTypeCode[0] = 0x05;
                    supportChannelTypeCode[1] = 0x08;
                    supportChannelTypeCode[2] = 0x09;
                    supportChannelTypeCode[3] = 0x0A;
                    supportChannelTypeCode[4] = 0x0B;
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x05, 2) + "] " + Var.gsRangeCode[5]);
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x08, 2) + "] " + Var.gsRangeCode[8]);
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x09, 2) + "] " + Var.gsRangeCode[9]);
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x0A, 2) + "] " + Var.gsRangeCode[10]);
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x0B, 2) + "] " + Var.gsRangeCode[11]);
                }
                else if (this.ID == "tAD8C")
                {
                    supportChannelTypeCode = new byte[3];
                    supportChannelTypeCode[0] = 0x07;
                    supportChannelTypeCode[1] = 0x0D;
                    supportChannelTypeCode[2] = 0x1A;
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x07, 2) + "] " + Var.gsRangeCode[7]);
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x0D, 2) + "] " + Var.gsRangeCode[13]);
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x1A, 2) + "] " + Var.gsRangeCode[26]);
                }
                this.ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
                this.tbConfiguration.Controls.Add(this.ioConfig);
                this.ai = new AICtrl(gIO, OfflineFlag, false, supportChannelTypeCode, useChannelTypeCode);
                this.tbAI.Controls.Add(this.ai);
                
                ConfigTypeWDT(false, false);

                useChannelTypeCode = new byte[AICh];
            }
            else
            {
                if (this.Firmware >= 0xB309&&this.ID=="7017R")
                {
                    supportModuleTypeCode = false;
                    supportChannelTypeCode = new byte[8];
                    for (byte j = 7; j <= 13; j++)
                    {
                        supportChannelTypeCode[j - 7] = j;
                        cboTypeCode.Items.Add("[" + Utility.Hex(j, 2) + "] " + Var.gsRangeCode[j]);
                    }
                    supportChannelTypeCode[7] = 0x1A;
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x1A, 2) + "] " + Var.gsRangeCode[0x1A]);
                    cboTypeCode.Items.Add("[" + Utility.Hex(0xFF, 2) + "] " + Var.gsRangeCode[0xFF]);

                    // ConfigTypeWDT has not run yet on this path, so hasWDT still holds its
                    // default false and no WDTCtrl is created.
                    ConfigTypeWDT(true, hasWDT);
                    this.ai = new AICtrl(gIO, OfflineFlag, true, supportChannelTypeCode, useChannelTypeCode);
                    this.tbAI.Controls.Add(ai);
                }
                else
                {
                    supportModuleTypeCode = true;
                    // IDs containing C get three codes when the firmware is at or above 0xB202 or
                    // reads as 0, and code 13 alone otherwise.
                    if (ID.IndexOf("C") >= 0)
                    {
                        if (this.Firmware >= 0xB202 || this.Firmware == 0)
                        {
                            supportChannelTypeCode = new byte[3];
                            supportChannelTypeCode[0] = 0x07;
                            supportChannelTypeCode[1] = 0x0D;
                            supportChannelTypeCode[2] = 0x1A;
                            cboTypeCode.Items.Add("[" + Utility.Hex(0x07, 2) + "] " + Var.gsRangeCode[7]);
                            cboTypeCode.Items.Add("[" + Utility.Hex(0x0D, 2) + "] " + Var.gsRangeCode[13]);
                            cboTypeCode.Items.Add("[" + Utility.Hex(0x1A, 2) + "] " + Var.gsRangeCode[0x1A]);
                        }
                        else
                        {
                            supportChannelTypeCode = new byte[1];
                            supportChannelTypeCode[0] = 0x0D;
                            cboTypeCode.Items.Add("[" + Utility.Hex(0x0D, 2) + "] " + Var.gsRangeCode[13]);
                        }
                    }
                    else if (ID.IndexOf("ML") >= 0 || ID.IndexOf("E5") >= 0)
                    {
                        if (this.Firmware >= 0xb108 || this.Firmware == 0)
                        {
                            supportChannelTypeCode = new byte[2];
                            supportChannelTypeCode[0] = 0x08;
                            supportChannelTypeCode[1] = 0x1B;
                            cboTypeCode.Items.Add("[" + Utility.Hex(0x08, 2) + "] " + Var.gsRangeCode[8]);
                            cboTypeCode.Items.Add("[" + Utility.Hex(0x1B, 2) + "] " + Var.gsRangeCode[27]);
                        }
                        else
                        {
                            supportChannelTypeCode = new byte[2];
                            supportChannelTypeCode[0] = 0x1B;
                            supportChannelTypeCode[1] = 0x1C;
                            for (int i = 0x1b; i <= 0x1c; i++)
                            {
                                cboTypeCode.Items.Add("[" + Utility.Hex(i, 2) + "] " + Var.gsRangeCode[i]);
                            }
                        }
                    }
                    else if (ID.IndexOf("A5") >= 0)
                    {
                        supportChannelTypeCode = new byte[2];
                        supportChannelTypeCode[0] = 0x1B;
                        supportChannelTypeCode[1] = 0x1C;
                        for (int i = 0x1b; i <= 0x1C; i++)
                        {
                            cboTypeCode.Items.Add("[" + Utility.Hex(i, 2) + "] " + Var.gsRangeCode[i]);
                        }
                    }
                    else if (ID.IndexOf("RM") >= 0)
                    {
                        supportChannelTypeCode = new byte[5];
                        for (byte j = 8; j <= 12; j++)
                        {
                            supportChannelTypeCode[j - 8] = j;
                            cboTypeCode.Items.Add("[" + Utility.Hex(j, 2) + "] " + Var.gRMSRangeCode[j]);
                        }
                    }
                    else if (ID == "87017R" && this.Firmware >= 0xF300)
                    {
                        supportDelay = false;
                        supportChannelTypeCode = new byte[9];
                        for (byte j = 7; j <= 13; j++)
                        {
                            supportChannelTypeCode[j - 7] = j;
                        }
                        supportChannelTypeCode[7] = 0x1A;
                        supportChannelTypeCode[8] = 0x1D;
                        for (int i = 7; i <= 13; i++)
                        {
                            cboTypeCode.Items.Add("[" + Utility.Hex(i, 2) + "] " + Var.gsRangeCode[i]);
                        }
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x1A, 2) + "] " + Var.gsRangeCode[26]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x1D, 2) + "] " + Var.gsRangeCode[29]);
                    }
                    else if (ID == "87017R" && this.Firmware < 0xF000 && this.Firmware >= 0xb202)
                    {
                        supportChannelTypeCode = new byte[8];
                        for (byte j = 7; j <= 13; j++)
                        {
                            supportChannelTypeCode[j - 7] = j;
                        }
                        supportChannelTypeCode[7] = 0x1A;

                        for (int i = 7; i <= 13; i++)
                        {
                            cboTypeCode.Items.Add("[" + Utility.Hex(i, 2) + "] " + Var.gsRangeCode[i]);
                        }
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x1A, 2) + "] " + Var.gsRangeCode[26]);
                    }
                    else
                    {
                        // General rule: firmware at or above 0xB202 gives {7..13,26}, and older
                        // firmware gives {8..13}.
                        if (this.Firmware >= 0xb202)
                        {
                            supportChannelTypeCode = new byte[8];
                            for (byte j = 7; j <= 13; j++)
                            {
                                supportChannelTypeCode[j - 7] = j;
                            }
                            supportChannelTypeCode[7] = 0x1A;
                            for (int i = 7; i <= 13; i++)
                            {
                                cboTypeCode.Items.Add("[" + Utility.Hex(i, 2) + "] " + Var.gsRangeCode[i]);
                            }
                            cboTypeCode.Items.Add("[" + Utility.Hex(0x1A, 2) + "] " + Var.gsRangeCode[26]);
                        }
                        else
                        {
                            supportChannelTypeCode = new byte[6];
                            for (byte j = 8; j <= 13; j++)
                            {
                                supportChannelTypeCode[j - 8] = j;
                            }                            
                            for (int i = 8; i <= 13; i++)
                            {
                                cboTypeCode.Items.Add("[" + Utility.Hex(i, 2) + "] " + Var.gsRangeCode[i]);
                            }
                        }
                        // Only a 7017 from firmware 0xC104 shows the command-timeout checkbox,
                        // which LoadConfig and its handler map to FF bit 4.
                        if (this.ID == "7017" && this.Firmware >= 0xC104)
                        {
                            this.ckSoftWDT.Visible = true;
                        }
                    }
                    ConfigTypeWDT(false, false);
                    this.ai = new AICtrl(gIO, OfflineFlag, false, supportChannelTypeCode, useChannelTypeCode);
                    this.tbAI.Controls.Add(this.ai);
                }
                // 7017R is forced to module type-code support before ConfigCtrl is built, even on
                // the per-channel path.
                if (this.ID == "7017R")
                {
                    this.supportModuleTypeCode = true;
                }
                this.ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
                this.tbConfiguration.Controls.Add(this.ioConfig);
                // Sized after the branch so AICh reflects any channel count set during it.
                useChannelTypeCode = new byte[AICh];
            }
            // Protocol 0 lists formatString entries 0 to 2 by index. Other protocols list
            // formatString[2] first and, for qualifying firmware or IDs, formatString[0] second,
            // matching the mapping used when reading and writing FF.
            if (gIO.useProtocol == 0)
            {
                for (int j = 0; j < 3; j++)
                {
                    cboDataFormat.Items.Add(Var.formatString[j]);
                }
            }
            else
            {
                if (this.Firmware >= 0xB209 || ID == "7002" || ID == "87002" || ID == "2002" || ID == "7017HL" || ID.IndexOf("tAD") >= 0 ||ID.Substring(0,2)=="XV"|| ID.IndexOf("ZT") >= 0)
                {
                    supportModbusEngineer = true;
                    this.cboDataFormat.Items.Add(Var.formatString[2]);
                    this.cboDataFormat.Items.Add(Var.formatString[0]);
                }
                else
                {
                    this.cboDataFormat.Items.Add(Var.formatString[2]);
                }
            }
            // Remote or slot-located modules that are not ru87K get an ini comment control placed
            // above the setting button, and the button is widened to match it and relabeled.
            if (gIO.isRemote || gIO.slotLocate >= 0)
            {
                if (gIO.module.ru87K == false)
                {
                    iniCtrl = new iniComment(gIO);
                    this.tbConfiguration.Controls.Add(iniCtrl);
                    iniCtrl.Location = new Point(btnSetting.Left, btnSetting.Top - btnSetting.Height - 10);
                    btnSetting.Width = iniCtrl.Width;
                    btnSetting.Text = "Write Configurations to I/O Module";
                }
            }
            // The event log tab is kept only when ifDebug is nonzero.
            if (gIO.ifDebug == 0)
            {
                removeTab(tbEvent);
            }
            // With auto configuration on a live module, every configuration input and the write
            // button are locked.
            if (gIO.module.autoConfig && !gIO.isOffline)
            {
                this.cboFastMode.Enabled = false;
                this.cboDataFormat.Enabled = false;
                this.cboTypeCode.Enabled = false;
                this.btnSetting.Enabled = false;
                this.ckSoftWDT.Enabled = false;
                this.cboInputFilter.Enabled = false;
            }
        }

        /// <summary>
        /// Finds the page's current position by Name and removes by that index, so earlier removals
        /// are already taken into account.
        /// </summary>
        private void removeTab(TabPage tb)
        {
            int i = 0;
            foreach (TabPage tp in this.tabAI.TabPages)
            {
                if (tp.Name == tb.Name)
                {
                    break;
                }
                i++;
            }
            this.tabAI.TabPages.RemoveAt(i);
        }

        /// <summary>
        /// Shown only while activated; the source string becomes the message text and msg becomes
        /// the caption.
        /// </summary>
        void OnExceptionMessage(String exceptionSource, String msg)
        {
            if (activated)
            {
                MessageBox.Show(exceptionSource, msg);
            }
        }

        /// <summary>
        /// Handled only after first activation. Grades 0 and 4 update the status bar, and grade 0
        /// is also logged when Log All Commands is checked. Grade 1 shows and logs the message,
        /// grade 2 stops the monitor and closes the form, grade 3 logs and shows a communication
        /// error, and grade 5 shows the init-config info and logs.
        /// </summary>
        void OnConfigEvent(int grade, String title, String message)
        {
            if (frmActivated)
            {
                switch (grade)
                {
                    case 0:
                    case 4:
                        if (ckLogOption.Checked && grade == 0)
                        {
                            lstEvent.Items.Add(title + "==>" + message);
                        }
                        statusBar.Text = title + "==>" + message;
                        //for 7017R
                        if (this.ID == "7017R" && this.Firmware >= 0xB309)
                        {
                            // On a 7017R from firmware 0xB309, a status event whose title contains
                            // GetChTypeCode triggers a fresh read of the module configuration and
                            // a reload of the combos.
                            byte tempFF = 0;
                            byte tempTT = 0;
                            if (title.IndexOf("GetChTypeCode") >= 0)
                            {
                                this.ioConfig.GetConfig(ref tempTT, ref tempFF);
                                LoadConfig(gIO);
                            }
                        }                 
                        break;
                    case 1:
                        MessageBox.Show(message, title);
                        lstEvent.Items.Add(title + "==>" + message);
                        break;
                    case 2:
                        if (ckLogOption.Checked)
                        {
                            lstEvent.Items.Add(title + "==>" + message);
                        }
                        
                     // A grade-2 event ends RunMonitor's loop through runFlag before closing the
                     // form.
                     MessageBox.Show(Var.communicationConfigInfo, message);
                        runFlag = false;
                        this.Close();
                        break;
                    case 3:
                        lstEvent.Items.Add(title + "==>" + message);
                        MessageBox.Show(Var.communicationConfigError, message);
                        break;
                    case 5:
                        MessageBox.Show(Var.possibleInitConfigInfo, title);
                        lstEvent.Items.Add(title + "==>" + message);
                        break;
                }
               // Pumps messages so the status bar and list repaint, even when this handler is
               // raised from inside RunMonitor's loop.
               Application.DoEvents();
            }
        }

        /// <summary>
        /// Moves gIO.FF and gIO.TT into the combos; the protocol comes from remoteProtocol for
        /// remote modules and from useProtocol otherwise. Example: FF 0xA2 has format bits 2, bit 5
        /// set and bit 7 set, which gives format index 0 under a protocol of 1 or above, sample
        /// mode index 1 and filter index 1. Once activated, any index change made here also reaches
        /// the combo handlers, which call SetFFBit.
        /// </summary>
        private void LoadConfig(CIO io)
        {
            bool findType = false;
            gIO = io;
            int protocol = 0;
            if (gIO.isRemote)
            {
                protocol = gIO.remoteProtocol;
            }
            else
            {
                protocol = gIO.useProtocol;
            }
            if (protocol < 1)
            {
                // Below protocol 1 the list index equals the two format bits, so FF 0x01 selects
                // index 1.
                this.cboDataFormat.SelectedIndex = gIO.FF & 0x03;
            }
            else
            {
                // Protocol 1 and above has at most two entries: format 0 selects index 1, and any
                // other format selects index 0.
                if ((gIO.FF & 0x03) == 0)
                {
                    cboDataFormat.SelectedIndex = 1;
                }
                else
                {
                    cboDataFormat.SelectedIndex = 0;
                }
            }
            useDataFormat = (short)(gIO.FF & 0x03);
            this.cboFastMode.SelectedIndex = (gIO.FF >> 5) & 0x01;
            // These IDs get no filter entries from ConfigID, so setting an index on the empty
            // combo is skipped.
            if (ID != "87002" && ID != "tAD4P2C2" && ID != "XV308" && ID != "XV310")
            {
                this.cboInputFilter.SelectedIndex = (gIO.FF >> 7) & 0x01;
            }
            if (this.ID == "7017" && this.Firmware >= 0xC104)
            {
                if ((gIO.FF & 0x10) > 0)
                {
                    ckSoftWDT.Checked = true;
                }
                else
                {
                    ckSoftWDT.Checked = false;
                }
            }

            // Only for a module-wide code, or on 7017R: every combo entry is compared with gIO.TT,
            // and the last match wins. If nothing matches, an error box names the missing code in
            // hex.
            if (multiTypeCode == false || this.ID=="7017R")
            {
                for (int i = 0; i < cboTypeCode.Items.Count; i++)
                {
                    string str = cboTypeCode.Items[i].ToString();

                    // Entries look like "[0D] ...", so the two characters after the bracket parse
                    // as hex; "0D" gives 13.
                    if (Convert.ToByte(str.Substring(1, 2),16) == gIO.TT)
                    {
                        this.useChannelTypeCode[0] = gIO.TT;
                        cboTypeCode.SelectedIndex = i;
                        findType = true;
                    }
                }
                if (findType == false)
                {
                    MessageBox.Show(gIO.module.ID + "has not type " + String.Format("{0:X2}h", gIO.TT),"Error");
                }

            }
        }

        /// <summary>
        /// activated is cleared first so that index changes made while loading do not write back to
        /// the module. 7017HL turns the filter and sample-mode rows into per-channel-group mode
        /// selectors. The module configuration is then read into useTT and useFF before LoadConfig
        /// fills the combos from gIO.
        /// </summary>
        private void frmAI_VC_Load(object sender, System.EventArgs e)
        {

            try
            {
                activated = false;

                if (ID == "7017HL")
                {
                    lbFilter.Text = "Mode CH:4~7";
                    this.cboInputFilter.Items.Clear();
                    this.cboInputFilter.Items.Add("Normal Mode");
                    this.cboInputFilter.Items.Add("Fast Mode");
                    lbFastMode.Text = "Mode Ch:0~3";
                }

                ioConfig.GetConfig(ref useTT, ref useFF);
                LoadConfig(gIO);
                LoadVer();
                Thread.Sleep(100);
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Exception at Form Load");
            }
            // Title examples: a live 7017 with firmware 0xB309 shows "7017 Firmware[B309]", and an
            // offline local module shows "7017 [Offline Configuration]".
            if (gIO.isRemote)
            {
                this.Text = ID + " Firmware[" + String.Format("{0:X4}", Firmware) + "] [Offline Configuration]";
            }
            else
            {
                if (gIO.isOffline && !gIO.isRemote)
                {
                    this.Text = ID + " [Offline Configuration]";
                }
                else
                {
                    this.Text = ID + " Firmware[" + String.Format("{0:X4}", Firmware) + "]";
                }
            }

            tabAI.SelectedIndex = 0;
            EventCenter.ActivatedEvent(ID, this.Handle);
        }
        /// <summary>
        /// Lists the name and version of each loaded assembly in the About tab. hasWDT is set only
        /// in the ConfigID branches that also create aiAlarm and doAlarm, so those three are listed
        /// together. The LED line needs a module ID ending in D and an existing LED control, which
        /// only the 7012 branch creates.
        /// </summary>
        private void LoadVer()
        {
            lstAbout.Items.Add(assemName + ".dll Version :" + assemVer);
            lstAbout.Items.Add(IOModule.assemName + ".dll Version :" + IOModule.assemVer);
            lstAbout.Items.Add(Utility.assemName + ".dll Version :" + Utility.assemVer);
            lstAbout.Items.Add(Protocol.assemName + ".dll Version :" + Protocol.assemVer);
            lstAbout.Items.Add(ioConfig.assemName + ".dll Version :" + ioConfig.assemVer);
            if (hasAI)
            {
                lstAbout.Items.Add(ai.assemName + ".dll Version :" + ai.assemVer);
            }
            if (hasWDT)
            {
                lstAbout.Items.Add(aiAlarm.assemName + ".dll Version :" + aiAlarm.assemVer);
                lstAbout.Items.Add(wdt.assemName + ".dll Version :" + wdt.assemVer);
                lstAbout.Items.Add(doAlarm.assemName + ".dll Version :" + doAlarm.assemVer);
            }
            if (this.hasAO)
            {
                lstAbout.Items.Add(ao.assemName + ".dll Version :" + ao.assemVer);
            }
            if (hasDI)
            {
                lstAbout.Items.Add(di.assemName + ".dll Version :" + di.assemVer);
                if (hasCnt)
                {
                    lstAbout.Items.Add(diCnt.assemName + ".dll Version :" + diCnt.assemVer);
                }
                if (hasDILatch)
                {
                    lstAbout.Items.Add(diLatch.assemName + ".dll Version :" + diLatch.assemVer);
                }
            }
            if ((gIO.module.ID.Substring(ID.Length - 1, 1) == "D") && led != null)
            {
                lstAbout.Items.Add(led.assemName + ".dll Version :" + led.assemVer);
            }
            if (gIO.isRemote)
            {
                lstAbout.Items.Add(iniCtrl.assemName + ".dll Version :" + iniCtrl.assemVer);
            }
        }
        /// <summary>
        /// Records the per-channel and WDT choices for later use by LoadConfig, btnSetting_Click,
        /// RunMonitor and LoadVer. Per-channel modules other than 7017R hide the module type-code
        /// row. The WDT control is only created here; callers add it to a page themselves.
        /// </summary>
        private void ConfigTypeWDT(bool multitype, bool ifWdt)
        {
            multiTypeCode = multitype;
            hasWDT = ifWdt;
            if (multitype == true && this.ID!="7017R")
            {
                this.cboTypeCode.Visible = false;
                this.lbTypeCode.Visible = false;
            }
            if (ifWdt)
            {
                wdt = new WDTCtrl(gIO, OfflineFlag);                
            }
        }

        /// <summary>
        /// Numeric firmware from Utility.ToFirmware, compared throughout against hex thresholds
        /// such as 0xB209 and shown as four hex digits in the title.
        /// </summary>
        public int Firmware
        {
            get
            {
                return Utility.ToFirmware(gIO.module.Firmware);
            }
        }

        public String ID
        {
            get
            {
                return gIO.module.ID;
            }
        }

        public short DOCh
        {
            get
            {
                return gIO.module.doCh;
            }
        }

        public short DICh
        {
            get
            {
                return gIO.module.diCh;
            }
        }

        public short AICh
        {
            get
            {
                return gIO.module.aiCh;
            }
        }

        public short CommunicationInterface
        {
            get
            {
                return gIO.useInterface;
            }
        }

        public short Comport
        {
            get
            {
                return gIO.usePort;
            }
        }

        /// <summary>
        /// Clearing the flags lets RunMonitor's loop exit at its next check and stops the event
        /// handlers from reacting. When protocol logging is on and the protocol is above 0, the
        /// service commands go to a CSV named from ID and firmware; for example 7017 with 0xB309
        /// gives 7017_B309.csv.
        /// </summary>
        private void frmAI_VC_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.runFlag = false;
            this.activated = false;
            this.frmActivated = false;
            if (Utility.LogProtocol && gIO.useProtocol > 0)
            {
                gIO.SaveServiceCmd(Document.logPath, ID + "_" + Firmware.ToString("X4") + ".csv", ID);
                ModTable.UpdateModbusRegisterSupportModuleList();
            }
        }

        /// <summary>
        /// Only the first activation starts monitoring. RunMonitor does not return until its loop
        /// ends, so this handler stays on the stack while the form runs through
        /// Application.DoEvents. The catch covers failures outside the loop's own handler.
        /// </summary>
        private void frmAI_VC_Activated(object sender, System.EventArgs e)
        {
            if (frmActivated == false)
            {
                frmActivated = true;
                this.runFlag = true;
                activated = true;
                try
                {
                    RunMonitor();
                }
                catch (Exception ex)
                {
                    this.runFlag = false;
                    
                    EventCenter.Raise(ex.Message, "Run Monitor Error");
                }
            }
        }

        /// <summary>
        /// Polling loop on the UI thread: on each pass it reads the DIP switches (ZT), AI and 7017R
        /// type codes, WDT, DO and alarms, DI, latch and counter, DSub and AO, then pumps messages.
        /// Any exception shows the step reached and stops the loop. On exit it removes the three
        /// EventCenter handlers.
        /// </summary>
        private void RunMonitor()
        {
            int step = 0;
            bool typeCodesDiffer = false;
            // Declared outside the loop, so its value carries into the next pass unless
            // UpdateDipSwich changes it through its ref argument.
            bool changedZTConfig = false;
            byte firstTypeCode;
            // Sized from the DO channel count before the first pass, then replaced by the AI alarm
            // result on non-XV modules; XV modules keep passing this first array.
            short[] doValue = new short[DOCh];
            while (runFlag)
            {
                try
                {
                    if (hasDipSW == true)
                    {
                        step = 0;
                        dipSW.UpdateDipSwich(dipArray, ref hardwareAddress, ref hardwareConfig, ref hardwareFormat, ref hardwareTypeCode,ref changedZTConfig );
                        step = 1;
                        //LC-2013-R2,ZT-2017,ZT-2017C
                        if (gIO.module.ID.Substring(0, 1) == "Z" || gIO.module.ID.Substring(0, 2) == "LC")
                        {
                            step = 4;
                            // For Z and LC IDs the software-configuration flag decides the mode: a
                            // change from the last seen value marks the configuration as changed,
                            // and hardware mode is the opposite of software mode, overriding the
                            // switch reading.
                            enableSoftwareConfig = ioConfig.UpdateZTSoftwareConfig(dipArray);
                            //software先off 轉為開機前的值,觸發更正UI
                            if (enableSoftwareConfig != preSoftwareFlag)
                            {
                                changedZTConfig = true;
                                preSoftwareFlag = enableSoftwareConfig;
                            }
                            hardwareConfig = !enableSoftwareConfig;//dip1=1 時為hardware  其他為Software


                        }
                        // In hardware mode FF comes from the switches on every pass, and the
                        // format combo follows it with the same protocol mapping as LoadConfig.
                        if (hardwareConfig)//dip1=1 時為hardware  其他為Software
                        {
                            gIO.FF = (byte)hardwareFormat;
                            if (gIO.useProtocol < 1)
                            {
                                this.cboDataFormat.SelectedIndex = gIO.FF & 0x03;
                            }
                            else
                            {
                                if ((gIO.FF & 0x03) == 0)
                                {
                                    cboDataFormat.SelectedIndex = 1;
                                }
                                else
                                {
                                    cboDataFormat.SelectedIndex = 0;
                                }
                            }
                        }
                        else
                        {
                            // In software mode the module configuration is re-read only after a
                            // change, and then copied into gIO before the combo is updated.
                            if (changedZTConfig == true)
                            {
                                step = 2;
                                ioConfig.GetConfig(ref useTT, ref useFF);
                                step = 3;
                                gIO.TT = useTT;
                                gIO.FF = useFF;
                                if (gIO.useProtocol < 1)
                                {
                                    this.cboDataFormat.SelectedIndex = gIO.FF & 0x03;
                                }
                                else
                                {
                                    if ((gIO.FF & 0x03) == 0)
                                    {
                                        cboDataFormat.SelectedIndex = 1;
                                    }
                                    else
                                    {
                                        cboDataFormat.SelectedIndex = 0;
                                    }
                                }
                            }
                        }
                        // The format combo is locked in hardware mode and open in software mode,
                        // and the AI control receives the switch address, mode and type code.
                        if (AICh > 0)
                        {
                            useDataFormat = (short)(gIO.FF & 0x03);
                            step = 4;
                            if (hardwareConfig)
                            {
                                this.cboDataFormat.Enabled = false;
                            }
                            else
                            {
                                this.cboDataFormat.Enabled = true;
                            }
                            ai.UpdateZTDipswitchConfig(false, hardwareAddress, hardwareConfig, hardwareTypeCode, changedZTConfig);
                            step = 5;
                        }

                    }

                    step = 3;
                    if (hasAI)
                    {
                        useChannelTypeCode = ai.UpdateAI();
                        // 7017R check: channel codes that differ while useTT is not 0xFF, or
                        // matching codes while useTT is 0xFF, both trigger a fresh configuration
                        // read and LoadConfig. Because typeCodesDiffer is cleared after the first
                        // read, the second test can also run in the same pass if useTT became
                        // 0xFF.
                        if (this.ID == "7017R")
                        {
                            typeCodesDiffer = false;
                            firstTypeCode = this.useChannelTypeCode[0];
                            //檢查byte是否有不同
                            for (int ch = 1; ch < gIO.module.aiCh; ch++)
                            {
                                if (this.useChannelTypeCode[ch] != firstTypeCode)
                                {
                                    typeCodesDiffer = true;
                                    break;
                                }
                            }
                            //檢查model type code是否與讀到的不同
                            if (typeCodesDiffer && this.useTT != 0xFF)
                            {
                                this.ioConfig.GetConfig(ref useTT, ref useFF);
                                typeCodesDiffer = false;
                                LoadConfig(gIO);
                            }
                            //檢查model type code是否與讀到的不同
                            if (typeCodesDiffer == false && this.useTT == 0xFF)
                            {
                                this.ioConfig.GetConfig(ref useTT, ref useFF);
                                LoadConfig(gIO);
                            }
                        }
                    }
                    if (hasWDT)
                    {
                        step = 0;
                        wdt.UpdateWDT();
                    }
                    // DO values are pushed to the DO alarm control, then non-XV modules take the
                    // next values from the AI alarm control using the current channel type codes.
                    if (gIO.module.doCh > 0)
                    {
                        step = 1;
                        doAlarm.UpdateAlarmDO(doValue);
                        if (ID.Substring(0, 2) != "XV")
                        {
                            step = 2;
                            doValue = aiAlarm.UpdateUseTypeCode(useChannelTypeCode);
                        }
                    }
                    // Short pause between the output and input polls on each pass.
                    Thread.Sleep(5);
                    if (hasDI)
                    {
                        short diAlarmValue = 0;
                        short diLatchValue = 0;
                        short counter = 0;
                        step = 4;
                        // The DI alarm, latch and counter values are read into locals that nothing
                        // below uses.
                        di.UpdateAlarmDIO(ref diAlarmValue, ref diLatchValue, ref counter);
                        step = 5;
                        if (hasDILatch)
                        {
                            diLatch.UpdateDILatch();
                        }
                        step = 6;
                        if (hasCnt)
                        {
                            diCnt.UpdateCnt();
                        }
                    }
                    step = 7;
                    if (hasDSub)
                    {
                        GetDSubStatus();
                    }
                    if (hasAO)
                    {
                        useAoChannelTypeCode = ao.UpdateAO();
                    }
                    // Lets clicks, closing and repaints run inside this loop; the handlers that
                    // clear runFlag get their chance to run here.
                    Application.DoEvents();
                }
                catch (Exception ex)
                {
                    // step shows how far the pass got; any exception ends monitoring rather than
                    // retrying.
                    MessageBox.Show(ex.Message, "RunMonitor Exception happened at Step " + step.ToString());
                    Console.WriteLine(ex.Message);
                    runFlag = false;
                }
            }
            // Removing with a new delegate for the same method and target detaches the handler
            // attached in the constructor.
            EventCenter.doConfigEvent -= new EventCenter.ConfigEventHandler(OnConfigEvent);
            EventCenter.ExceptionEvent -= new EventCenter.ExceptionHandler(OnExceptionMessage);
            EventCenter.ProtocolChangedEvent -= new EventCenter.ProtocolChangedHandler(OnProtocolChanged);
        }

        /// <summary>
        /// The 50/60 Hz index goes into FF bit 7, so index 1 sets the bit.
        /// </summary>
        private void cboInputFilter_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (frmActivated && activated)
            {
                this.ioConfig.SetFFBit(7, (byte)cboInputFilter.SelectedIndex);
            }
        }

        /// <summary>
        /// The sample-mode index goes into FF bit 5.
        /// </summary>
        private void cboFastMode_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (frmActivated && activated)
            {
                this.ioConfig.SetFFBit(5, (byte)cboFastMode.SelectedIndex);
            }
        }

        /// <summary>
        /// Maps the combo index to a format code and writes it to FF bits 0 and 1. Under a protocol
        /// of 1 or above, index 0 means format 2 and index 1 means format 0; below 1 the index is
        /// the format. Example: index 0 under Modbus gives 2, so bit 0 is 0 and bit 1 is 1, which
        /// puts binary 10 in the low bits.
        /// </summary>
        private void cboDataFormat_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (frmActivated && activated)
            {
                byte modifyFormat = 0;
                if (gIO.isRemote)
                {
                    if (gIO.remoteProtocol > 0)
                    {
                        switch (cboDataFormat.SelectedIndex)
                        {
                            case 0:
                                modifyFormat = 2;
                                break;
                            case 1:
                                modifyFormat = 0;
                                break;
                        }
                    }
                    else
                    {
                        modifyFormat = (byte)cboDataFormat.SelectedIndex;
                    }
                    switch (modifyFormat)
                    {
                        case 0:
                        case 1:
                            ioConfig.SetFFBit(0, modifyFormat);
                            ioConfig.SetFFBit(1, 0);
                            break;
                        case 2:
                            ioConfig.SetFFBit(0, 0);
                            ioConfig.SetFFBit(1, 1);
                            break;
                        // Only the remote path maps format 3, which sets both bits.
                        case 3:
                            ioConfig.SetFFBit(0, 1);
                            ioConfig.SetFFBit(1, 1);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    if (gIO.useProtocol > 0)
                    {
                        switch (cboDataFormat.SelectedIndex)
                        {
                            case 0:
                                modifyFormat = 2;
                                break;
                            case 1:
                                modifyFormat = 0;
                                break;
                        }
                    }
                    else
                    {
                        modifyFormat = (byte)cboDataFormat.SelectedIndex;
                    }
                    switch (modifyFormat)
                    {
                        case 0:
                        case 1:
                            ioConfig.SetFFBit(0, modifyFormat);
                            ioConfig.SetFFBit(1, 0);
                            break;
                        case 2:
                            ioConfig.SetFFBit(0, 0);
                            ioConfig.SetFFBit(1, 1);
                            break;
                        default:
                            break;
                    }
                }

            }
        }

        /// <summary>
        /// Sends the selected module type code, or 0 when channels carry their own codes (except on
        /// 7017R), through ioConfig.UpdateModuleConfig. A nonzero status stops monitoring and
        /// closes the form; otherwise the combos are reloaded. Remote modules then push the
        /// configuration to the ini control either way.
        /// </summary>
        private void btnSetting_Click(object sender, System.EventArgs e)
        {
            byte modifyTypeCode = 0;
            short stat = 0;
            if (multiTypeCode == false || this.ID=="7017R")
            {
                string str = cboTypeCode.Items[cboTypeCode.SelectedIndex].ToString();
                modifyTypeCode = Convert.ToByte(str.Substring(1, 2), 16);
            }
            stat = ioConfig.UpdateModuleConfig(modifyTypeCode);
            if (stat != 0)
            {
                this.runFlag = false;
                this.Close();
            }
            else
            {
                // A 7017R from firmware 0xB309 with a real code (not 0xFF) re-reads every
                // channel's type code and records the new code for each channel in the local
                // array.
                if (this.Firmware >= 0xB309 && this.ID == "7017R" && modifyTypeCode != 0xFF)
                {
                    for (short i = 0; i < this.AICh; i++)
                    {
                        this.ai.GetChTypeCode(i);
                        this.useChannelTypeCode[i] = modifyTypeCode;
                    }

                }
                LoadConfig(gIO);
            }
            if (gIO.isRemote)
            {
                this.iniCtrl.ToRemote();
            }
        }

        private void btnExit_Click(object sender, System.EventArgs e)
        {
            // Clearing runFlag first lets RunMonitor finish its current pass and detach its
            // handlers.
            this.runFlag = false;
            this.Close();
        }


        /// <summary>
        /// Status byte 0x01 shows Disconnected and any other value Connected; on a failed read the
        /// text keeps its last value. The protocol status is returned to the caller.
        /// </summary>
        public short GetDSubStatus()
        {
            byte byStatus = 0;
            short stat = 0;
            CmdDebug debug = new CmdDebug("GetDSubStatus");
            stat = Protocol.GetDSubConnector(gIO, ref debug, ref byStatus);
            if (stat == 0)
            {
                if (byStatus == 0x01)
                {
                    this.txtDSub.Text = "Disconnected";
                }
                else
                {
                    this.txtDSub.Text = "Connected";
                }
            }


            return stat;
        }
        /// <summary>
        /// Only IDs containing 17Z or 17D are handled; any other module returns -1 untouched.
        /// Offline, the checkbox goes straight into the offline command list; online, it is written
        /// to the module. On success the mode is read back, which resets aiCh, and the AI UI is
        /// redrawn.
        /// </summary>
        public short SetSingleMode()
        {
            short stat = -1;
            byte bySingleDifferential = 0;
            String strID = gIO.module.ID;
            try
            {
                if (strID.IndexOf("17Z") >= 0 || strID.IndexOf("17D") >= 0)
                {
                    CmdDebug debug = new CmdDebug("SetSingleMode");
                    if (this.ckSingleEnded.Checked)
                    {
                        bySingleDifferential = 1;
                    }
                    else
                    {
                        bySingleDifferential = 0;
                    }
                    if (OfflineFlag)
                    {
                        isSingleEnded = bySingleDifferential == 1;
                        OffLineIO.ChangeSingle_DifferentConfigCmd(gIO, isSingleEnded);
                        stat = 0;
                    }
                    else
                    {
                        stat = AIProtocol.Set17ZSingleEnded(gIO, ref debug, bySingleDifferential);
                    }
                    if (stat == 0)
                    {
                        GetSingleMode();
                        UpdateSingleEndedUI();
                    }
                }
            }
            catch (Exception ex)
            {

                EventCenter.Raise(ex.Message, "Exception at SetSingleMode");
            }
            return stat;

        }
        /// <summary>
        /// Only reached on the 7017D family path, where ai is always created.
        /// </summary>
        private void UpdateSingleEndedUI()
        {

            ai.UpdateUI(isSingleEnded, supportChannelTypeCode);
                
        }
        /// <summary>
        /// Ignored before first activation, so setting Checked from ConfigID does not write to the
        /// module.
        /// </summary>
        private void ckSingleEnded_CheckStateChanged(object sender, System.EventArgs e)
        {
            if (frmActivated)
            {
                SetSingleMode();              
            }
        }



        /// <summary>
        /// Remote modules only: the selected code is written into the stored MODULE_CONFIG command
        /// for this slot. The two data characters after the first pair are replaced; for data
        /// "AABBCCDD" and code 0x1A the result is "AA1ACCDD". Nothing happens when no such command
        /// is stored.
        /// </summary>
        private void cboTypeCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = -1;
            string cmdStr = String.Empty;
            if (gIO.isRemote == true)
            {
                byte byTypeCode = 0;
                string str = cboTypeCode.Items[cboTypeCode.SelectedIndex].ToString();
                byTypeCode = Convert.ToByte(str.Substring(1, 2), 16);
                cmdStr = OffLineIO.GetCmd(gIO.slotLocate, "MODULE_CONFIG", ref index);
                if (index != -1)
                {
                    String configData = cmdStr.Substring(2, 8);
                    configData = configData.Substring(0, 2) + byTypeCode.ToString("X2") + configData.Substring(4, 4);
                    OffLineIO.SetCmd(gIO, gIO.netAddress, gIO.slotLocate, ref index, "25", "MODULE_CONFIG", configData);
                }
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            this.lstEvent.Items.Clear();
        }

        /// <summary>
        /// Writes the event list to ID_EventLog.txt in log_report beside the program.
        /// </summary>
        private void btnSaveEvent_Click(object sender, EventArgs e)
        {
            savePath = System.IO.Path.Combine(Document.logPath, ID + "_EventLog.txt");
            // CreateDirectory does nothing if the folder exists, and WriteAllLines replaces any
            // earlier file with the same name.
            System.IO.Directory.CreateDirectory(Document.logPath);
            String[] lines = new String[lstEvent.Items.Count];
            lstEvent.Items.CopyTo(lines, 0);
            System.IO.File.WriteAllLines(savePath, lines);
            statusBar.Text = "Saved to " + savePath;
        }

        /// <summary>
        /// Mirrors the checkbox into FF bit 4 with no activation check, so LoadConfig setting
        /// Checked also reaches SetFFBit.
        /// </summary>
        private void ckSoftWDT_CheckStateChanged(object sender, EventArgs e)
        {
            if (ckSoftWDT.Checked == true)
            {
                ioConfig.SetFFBit(4, 1);
            }
            else
            {
                ioConfig.SetFFBit(4, 0);
            }
        }
    }
}
