namespace LANNOTRA
{
    partial class frmAI_VC
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAI_VC));
            this.lbSingleEnd = new System.Windows.Forms.Label();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.ckSingleEnded = new System.Windows.Forms.CheckBox();
            this.tabAI = new System.Windows.Forms.TabControl();
            this.tbConfiguration = new System.Windows.Forms.TabPage();
            this.txtDSub = new System.Windows.Forms.TextBox();
            this.lbDSub = new System.Windows.Forms.Label();
            this.btnSetting = new System.Windows.Forms.Button();
            this.ckSoftWDT = new System.Windows.Forms.CheckBox();
            this.lbDataFormat = new System.Windows.Forms.Label();
            this.cboDataFormat = new System.Windows.Forms.ComboBox();
            this.lbFastMode = new System.Windows.Forms.Label();
            this.cboFastMode = new System.Windows.Forms.ComboBox();
            this.lbFilter = new System.Windows.Forms.Label();
            this.cboInputFilter = new System.Windows.Forms.ComboBox();
            this.lbTypeCode = new System.Windows.Forms.Label();
            this.cboTypeCode = new System.Windows.Forms.ComboBox();
            this.tbAI = new System.Windows.Forms.TabPage();
            this.tbAO = new System.Windows.Forms.TabPage();
            this.tabAlarm = new System.Windows.Forms.TabPage();
            this.tbDI = new System.Windows.Forms.TabPage();
            this.tabWDT = new System.Windows.Forms.TabPage();
            this.tbEvent = new System.Windows.Forms.TabPage();
            this.ckLogOption = new System.Windows.Forms.CheckBox();
            this.lstEvent = new System.Windows.Forms.ListBox();
            this.btnSaveEvent = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.tbAbout = new System.Windows.Forms.TabPage();
            this.lstAbout = new System.Windows.Forms.ListBox();
            this.btnExit = new System.Windows.Forms.Button();
            this.tabAI.SuspendLayout();
            this.tbConfiguration.SuspendLayout();
            this.tbEvent.SuspendLayout();
            this.tbAbout.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbSingleEnd
            // 
            this.lbSingleEnd.Location = new System.Drawing.Point(248, 398);
            this.lbSingleEnd.Name = "lbSingleEnd";
            this.lbSingleEnd.Size = new System.Drawing.Size(108, 20);
            this.lbSingleEnd.Text = "SingleEnd";
            this.lbSingleEnd.Visible = false;
            // 
            // statusBar
            // 
            this.statusBar.Location = new System.Drawing.Point(0, 431);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(673, 24);
            // 
            // ckSingleEnded
            // 
            this.ckSingleEnded.Location = new System.Drawing.Point(86, 397);
            this.ckSingleEnded.Name = "ckSingleEnded";
            this.ckSingleEnded.Size = new System.Drawing.Size(138, 22);
            this.ckSingleEnded.TabIndex = 57;
            this.ckSingleEnded.Text = "Enable SingleEnded";
            this.ckSingleEnded.Visible = false;
            this.ckSingleEnded.CheckStateChanged += new System.EventHandler(this.ckSingleEnded_CheckStateChanged);
            // 
            // tabAI
            // 
            this.tabAI.Controls.Add(this.tbConfiguration);
            this.tabAI.Controls.Add(this.tbAI);
            this.tabAI.Controls.Add(this.tbAO);
            this.tabAI.Controls.Add(this.tabAlarm);
            this.tabAI.Controls.Add(this.tbDI);
            this.tabAI.Controls.Add(this.tabWDT);
            this.tabAI.Controls.Add(this.tbEvent);
            this.tabAI.Controls.Add(this.tbAbout);
            this.tabAI.Location = new System.Drawing.Point(1, 3);
            this.tabAI.Name = "tabAI";
            this.tabAI.SelectedIndex = 0;
            this.tabAI.Size = new System.Drawing.Size(669, 386);
            this.tabAI.TabIndex = 56;
            // 
            // tbConfiguration
            // 
            this.tbConfiguration.Controls.Add(this.txtDSub);
            this.tbConfiguration.Controls.Add(this.lbDSub);
            this.tbConfiguration.Controls.Add(this.btnSetting);
            this.tbConfiguration.Controls.Add(this.ckSoftWDT);
            this.tbConfiguration.Controls.Add(this.lbDataFormat);
            this.tbConfiguration.Controls.Add(this.cboDataFormat);
            this.tbConfiguration.Controls.Add(this.lbFastMode);
            this.tbConfiguration.Controls.Add(this.cboFastMode);
            this.tbConfiguration.Controls.Add(this.lbFilter);
            this.tbConfiguration.Controls.Add(this.cboInputFilter);
            this.tbConfiguration.Controls.Add(this.lbTypeCode);
            this.tbConfiguration.Controls.Add(this.cboTypeCode);
            this.tbConfiguration.Location = new System.Drawing.Point(4, 25);
            this.tbConfiguration.Name = "tbConfiguration";
            this.tbConfiguration.Size = new System.Drawing.Size(661, 357);
            this.tbConfiguration.Text = "Configuration";
            // 
            // txtDSub
            // 
            this.txtDSub.Location = new System.Drawing.Point(114, 313);
            this.txtDSub.Name = "txtDSub";
            this.txtDSub.Size = new System.Drawing.Size(94, 23);
            this.txtDSub.TabIndex = 112;
            this.txtDSub.Text = "0";
            this.txtDSub.Visible = false;
            // 
            // lbDSub
            // 
            this.lbDSub.Location = new System.Drawing.Point(8, 313);
            this.lbDSub.Name = "lbDSub";
            this.lbDSub.Size = new System.Drawing.Size(109, 19);
            this.lbDSub.Text = "DSub Connector";
            this.lbDSub.Visible = false;
            // 
            // btnSetting
            // 
            this.btnSetting.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.btnSetting.Location = new System.Drawing.Point(305, 283);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(234, 27);
            this.btnSetting.TabIndex = 106;
            this.btnSetting.Text = "Set Module Configurations";
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            // 
            // ckSoftWDT
            // 
            this.ckSoftWDT.Location = new System.Drawing.Point(7, 288);
            this.ckSoftWDT.Name = "ckSoftWDT";
            this.ckSoftWDT.Size = new System.Drawing.Size(292, 22);
            this.ckSoftWDT.TabIndex = 101;
            this.ckSoftWDT.Text = "Enable Check Command Received Timeout";
            this.ckSoftWDT.Visible = false;
            this.ckSoftWDT.CheckStateChanged += new System.EventHandler(this.ckSoftWDT_CheckStateChanged);
            // 
            // lbDataFormat
            // 
            this.lbDataFormat.Location = new System.Drawing.Point(8, 147);
            this.lbDataFormat.Name = "lbDataFormat";
            this.lbDataFormat.Size = new System.Drawing.Size(109, 16);
            this.lbDataFormat.Text = "Analog Format";
            // 
            // cboDataFormat
            // 
            this.cboDataFormat.Location = new System.Drawing.Point(126, 142);
            this.cboDataFormat.Name = "cboDataFormat";
            this.cboDataFormat.Size = new System.Drawing.Size(124, 23);
            this.cboDataFormat.TabIndex = 78;
            this.cboDataFormat.SelectedIndexChanged += new System.EventHandler(this.cboDataFormat_SelectedIndexChanged);
            // 
            // lbFastMode
            // 
            this.lbFastMode.Location = new System.Drawing.Point(7, 171);
            this.lbFastMode.Name = "lbFastMode";
            this.lbFastMode.Size = new System.Drawing.Size(110, 16);
            this.lbFastMode.Text = "Sample Mode";
            // 
            // cboFastMode
            // 
            this.cboFastMode.Location = new System.Drawing.Point(125, 166);
            this.cboFastMode.Name = "cboFastMode";
            this.cboFastMode.Size = new System.Drawing.Size(124, 23);
            this.cboFastMode.TabIndex = 75;
            this.cboFastMode.SelectedIndexChanged += new System.EventHandler(this.cboFastMode_SelectedIndexChanged);
            // 
            // lbFilter
            // 
            this.lbFilter.Location = new System.Drawing.Point(7, 195);
            this.lbFilter.Name = "lbFilter";
            this.lbFilter.Size = new System.Drawing.Size(110, 16);
            this.lbFilter.Text = "60/50 Hz";
            // 
            // cboInputFilter
            // 
            this.cboInputFilter.Location = new System.Drawing.Point(125, 190);
            this.cboInputFilter.Name = "cboInputFilter";
            this.cboInputFilter.Size = new System.Drawing.Size(124, 23);
            this.cboInputFilter.TabIndex = 72;
            this.cboInputFilter.SelectedIndexChanged += new System.EventHandler(this.cboInputFilter_SelectedIndexChanged);
            // 
            // lbTypeCode
            // 
            this.lbTypeCode.Location = new System.Drawing.Point(7, 219);
            this.lbTypeCode.Name = "lbTypeCode";
            this.lbTypeCode.Size = new System.Drawing.Size(76, 16);
            this.lbTypeCode.Text = "Type Code";
            // 
            // cboTypeCode
            // 
            this.cboTypeCode.Location = new System.Drawing.Point(125, 214);
            this.cboTypeCode.Name = "cboTypeCode";
            this.cboTypeCode.Size = new System.Drawing.Size(124, 23);
            this.cboTypeCode.TabIndex = 69;
            this.cboTypeCode.SelectedIndexChanged += new System.EventHandler(this.cboTypeCode_SelectedIndexChanged);
            // 
            // tbAI
            // 
            this.tbAI.Location = new System.Drawing.Point(4, 25);
            this.tbAI.Name = "tbAI";
            this.tbAI.Size = new System.Drawing.Size(661, 357);
            this.tbAI.Text = "AI";
            // 
            // tbAO
            // 
            this.tbAO.Location = new System.Drawing.Point(4, 25);
            this.tbAO.Name = "tbAO";
            this.tbAO.Size = new System.Drawing.Size(661, 357);
            this.tbAO.Text = "AO";
            // 
            // tabAlarm
            // 
            this.tabAlarm.Location = new System.Drawing.Point(4, 25);
            this.tabAlarm.Name = "tabAlarm";
            this.tabAlarm.Size = new System.Drawing.Size(661, 357);
            this.tabAlarm.Text = "DO/Alarm";
            // 
            // tbDI
            // 
            this.tbDI.Location = new System.Drawing.Point(4, 25);
            this.tbDI.Name = "tbDI";
            this.tbDI.Size = new System.Drawing.Size(661, 357);
            this.tbDI.Text = "DI";
            // 
            // tabWDT
            // 
            this.tabWDT.Location = new System.Drawing.Point(4, 25);
            this.tabWDT.Name = "tabWDT";
            this.tabWDT.Size = new System.Drawing.Size(661, 357);
            this.tabWDT.Text = "Host WDT";
            // 
            // tbEvent
            // 
            this.tbEvent.Controls.Add(this.ckLogOption);
            this.tbEvent.Controls.Add(this.lstEvent);
            this.tbEvent.Controls.Add(this.btnSaveEvent);
            this.tbEvent.Controls.Add(this.btnClear);
            this.tbEvent.Location = new System.Drawing.Point(4, 25);
            this.tbEvent.Name = "tbEvent";
            this.tbEvent.Size = new System.Drawing.Size(661, 357);
            this.tbEvent.Text = "Event Log";
            // 
            // ckLogOption
            // 
            this.ckLogOption.Location = new System.Drawing.Point(315, 283);
            this.ckLogOption.Name = "ckLogOption";
            this.ckLogOption.Size = new System.Drawing.Size(147, 15);
            this.ckLogOption.TabIndex = 110;
            this.ckLogOption.Text = "Log All Commands";
            // 
            // lstEvent
            // 
            this.lstEvent.Location = new System.Drawing.Point(3, 3);
            this.lstEvent.Name = "lstEvent";
            this.lstEvent.Size = new System.Drawing.Size(633, 258);
            this.lstEvent.TabIndex = 109;
            // 
            // btnSaveEvent
            // 
            this.btnSaveEvent.Location = new System.Drawing.Point(3, 281);
            this.btnSaveEvent.Name = "btnSaveEvent";
            this.btnSaveEvent.Size = new System.Drawing.Size(177, 23);
            this.btnSaveEvent.TabIndex = 108;
            this.btnSaveEvent.Text = "Save to path\\log_report\\";
            this.btnSaveEvent.Click += new System.EventHandler(this.btnSaveEvent_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(198, 280);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(102, 23);
            this.btnClear.TabIndex = 107;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // tbAbout
            // 
            this.tbAbout.Controls.Add(this.lstAbout);
            this.tbAbout.Location = new System.Drawing.Point(4, 25);
            this.tbAbout.Name = "tbAbout";
            this.tbAbout.Size = new System.Drawing.Size(661, 357);
            this.tbAbout.Text = "About";
            // 
            // lstAbout
            // 
            this.lstAbout.Location = new System.Drawing.Point(8, 8);
            this.lstAbout.Name = "lstAbout";
            this.lstAbout.Size = new System.Drawing.Size(621, 274);
            this.lstAbout.TabIndex = 0;
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(6, 395);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(74, 24);
            this.btnExit.TabIndex = 55;
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // frmAI_VC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(673, 455);
            this.Controls.Add(this.lbSingleEnd);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.ckSingleEnded);
            this.Controls.Add(this.tabAI);
            this.Controls.Add(this.btnExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAI_VC";
            this.Text = "frmAI_VC";
            this.Load += new System.EventHandler(this.frmAI_VC_Load);
            this.Activated += new System.EventHandler(this.frmAI_VC_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmAI_VC_Closing);
            this.tabAI.ResumeLayout(false);
            this.tbConfiguration.ResumeLayout(false);
            this.tbEvent.ResumeLayout(false);
            this.tbAbout.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
