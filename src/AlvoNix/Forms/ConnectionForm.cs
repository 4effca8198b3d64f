/*
 * Modal dialog where the user picks a device and a transport, either a COM port or a USB device
 * from lists supplied by CommMgr, and reads the choice back through properties. The caller must
 * set CommMgr before the form loads, and may set ComIndex and TransportProtocol beforehand to
 * preselect. Each radio button click enables its own group, sets _port and _protocol, and rescans;
 * the refresh helpers fill the combos and enable OK only when something is listed. Clicking OK
 * stores the chosen entry in ComIndex or UsbIndexDevice. The form then closes with the button's OK
 * result, unless the handler has replaced it with Cancel.
 */
using System;
using System.Windows.Forms;
using Norberio.DevComm.CommMgr;
using AlvoNix.Classes;

namespace AlvoNix.Forms
{
    public class ConnectionForm : Form
    {
        /// <summary>
        /// Variables.
        /// </summary>
        #region Variables.

        private GroupBox grbDeviceSel;
        private ComboBox cmbDeviceSelection;
        /// <summary>
        /// Stays Unknown until a device is chosen; its numeric value doubles as the device combo
        /// position when a choice is rolled back.
        /// </summary>
        private Global.Devices _selDevice;
        private GroupBox grbCommSel;
        private Button btnOK;
        private Button btnCancel;
        private System.ComponentModel.IContainer components = null;
        private GroupBox grbSiUSBSelection;
        private Button btnRefreshSiUSBList;
        private ComboBox cmbSiUSBSelect;
        /// <summary>
        /// Port number without the "COM" prefix, e.g. 3 for COM3; compared against the scanned list
        /// to preselect an entry, and overwritten on OK.
        /// </summary>
        private short _comIndex = 0;
        private GroupBox grbComSelection;
        private Button btnRefreshComList;
        private ComboBox cmbComSelect;
        private int _usbDeviceIndex;

        private GroupBox grbPortSelection;
        /// <summary>
        /// Both list refreshes call into this, so it has to be set before Load runs.
        /// </summary>
        private CommMgr _commMgr = null;
        private RadioButton rbPortSelSerial;
        private RadioButton rbPortSelUSB;
        CommPort _port;
        Protocol _protocol;

        #endregion


        /// <summary>
        /// Constructor code.
        /// </summary>
        #region Constructor code.

        public ConnectionForm()
        {
            InitializeComponent();

            _selDevice = Global.Devices.Unknown;
            // The connection group stays disabled until the device combo handler accepts a device.
            grbCommSel.Enabled = false;

            rbPortSelSerial.Checked = true;
            grbSiUSBSelection.Enabled = false;

            // Matches the serial radio button checked above; the Load handler may switch both to
            // USB.
            _port = CommPort.CommPort_SER;
            _protocol = Protocol.Serial;
        }

        #endregion


        /// <summary>
        /// Form's methods.
        /// </summary>
        #region Form's methods.

        private void ConnectionForm_Load(object sender, EventArgs e)
        {
            cmbDeviceSelection.Items.Add("MPR30");
            // Setting the index raises SelectedIndexChanged, which rescans COM ports and then
            // enables OK whatever the scan found, so the refresh below is what settles OK's state.
            cmbDeviceSelection.SelectedIndex = 0;

            // The caller may set TransportProtocol before Load. For serial, the refresh highlights
            // the stored ComIndex; for USB, the USB handler switches the groups and scans the list.
            if (_protocol == Protocol.Serial)
                RefreshComPortList(true);
            else
            {
                rbPortSelUSB.Checked = true;
                // Setting Checked in code does not raise Click, so the handler is called directly
                // to switch groups and scan for USB devices.
                rbPortSelUSB_Click(rbPortSelUSB, EventArgs.Empty);
            }

            grbSiUSBSelection.Enabled = rbPortSelUSB.Checked;
            
        }

        #endregion


        /// <summary>
        /// Auxiliary methods.
        /// </summary>
        #region Auxiliary methods.

        private void RefreshComPortList(bool ShowSelected)
        {
            //Refresh the avaiable list
            string[] strListAvailCOM = _commMgr.AvailableCOMPorts;
            // With no ports reported, or none whose name parses, OK is disabled.
            if (strListAvailCOM.Length > 0)
            {
                System.Collections.ArrayList values = new System.Collections.ArrayList();
                int COMindex;

                foreach (string str in strListAvailCOM)
                {
                    try
                    {
                        string localstr = str.Trim();
                        localstr = localstr.ToLower();
                        // For example " COM3 " is trimmed and lowercased to "com3", and removing
                        // "com" leaves "3"; a name that isn't a base-10 number throws, is
                        // reported, and is skipped.
                        COMindex = Convert.ToInt32(localstr.Replace("com", ""), 10);
                        values.Add(COMindex);
                    }
                    catch (SystemException ex)
                    {
                        string msg = "Error extracting index from COM port";
                        msg += "\n";
                        msg += "COM value = '" + str + "'\n\n";
                        msg += "Error description:\n";
                        msg += ex.Message;
                        MessageBox.Show(this, msg, Global.MSG_BOX_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                // Sorting the numbers rather than the names puts COM3 before COM10.
                values.Sort();

                cmbComSelect.Items.Clear();

                int i = 0;
                int index_sel = 0;
                foreach (int val in values)
                {
                    if (val == _comIndex)
                        index_sel = i;
                    cmbComSelect.Items.Add("COM" + val.ToString());
                    i++;
                }

                // index_sel stays 0 when the stored number isn't listed, and a match at position 0
                // reaches the same entry through the else branch; e.g. _comIndex 10 with [3, 10]
                // selects COM10 only when ShowSelected is true.
                if (ShowSelected && index_sel > 0)
                    cmbComSelect.SelectedIndex = index_sel;
                else if (values.Count > 0)
                    cmbComSelect.SelectedIndex = 0;

                btnOK.Enabled = values.Count > 0;
            }
            else
            {
                btnOK.Enabled = false;
            }
        }


        /// <summary>
        /// The list is cleared only after the scan returns, so if FindSiUSBDevices throws, the
        /// previous entries remain while OK is disabled; a null result is treated as an empty list.
        /// </summary>
        private void RefreshUsbDevicesList()
        {
            try
            {
                string[] strLstUsbDevices = _commMgr.FindSiUSBDevices();
                cmbSiUSBSelect.Items.Clear();
                if (strLstUsbDevices != null)
                {
                    for (int i = 0; i < strLstUsbDevices.Length; i++)
                    {
                        cmbSiUSBSelect.Items.Add(strLstUsbDevices[i]);
                    }
                }
                if (cmbSiUSBSelect.Items.Count > 0)
                {
                    cmbSiUSBSelect.SelectedIndex = 0;
                    btnOK.Enabled = true;
                }
                else
                {
                    btnOK.Enabled = false;
                }
            }
            catch
            {
                btnOK.Enabled = false;
            }
        }

        #endregion

        #region Controls event handling.

        private void cmbDeviceSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (cmbDeviceSelection.SelectedIndex)
            {
                case 0:
                    _selDevice = Global.Devices.MPR30_ENG;
                    RefreshComPortList(false);
                    break;

                case -1:
                    break;

                default:
                    MessageBox.Show(this, "Device not yet supported!", Global.MSG_BOX_TITLE,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // Rolls back to the previous device by casting it to a combo position, which
                    // raises this event again; Unknown (-1) clears the selection.
                    cmbDeviceSelection.SelectedIndex = (int)_selDevice;
                    break;
            }
            grbCommSel.Enabled = _selDevice != Global.Devices.Unknown;

            // This overrides any OK state that the COM refresh in case 0 has set.
            btnOK.Enabled = grbCommSel.Enabled;
        }

        private void btnRefreshComList_Click(object sender, EventArgs e)
        {
            RefreshComPortList(false);
        }

        private void btnRefreshSiUSBList_Click(object sender, EventArgs e)
        {
            RefreshUsbDevicesList();
        }

        private void rbPortSelSerial_Click(object sender, EventArgs e)
        {
            grbComSelection.Enabled = true;
            grbSiUSBSelection.Enabled = false;
            _port = CommPort.CommPort_SER;
            _protocol = Protocol.Serial;
            RefreshComPortList(true);
        }

        private void rbPortSelUSB_Click(object sender, EventArgs e)
        {
            grbComSelection.Enabled = false;
            grbSiUSBSelection.Enabled = true;
            _port = CommPort.CommPort_USB;
            _protocol = Protocol.USB_SILABS;
            RefreshUsbDevicesList();
        }

        /// <summary>
        /// The button's DialogResult has already made the form's result OK when this runs, so
        /// assigning Cancel here replaces it whenever the active list is empty.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            switch (_port)
            {
                case CommPort.CommPort_SER:
                    if (cmbComSelect.Items.Count > 0)
                    {
                        string sel_val = (string)cmbComSelect.SelectedItem;
                        sel_val = sel_val.Replace("COM", "");
                        // "COM3" becomes 3, which the caller reads back through ComIndex.
                        _comIndex = Convert.ToInt16(sel_val);
                    }
                    else
                        DialogResult = DialogResult.Cancel;
                    break;

                case CommPort.CommPort_USB:
                    if (cmbSiUSBSelect.Items.Count > 0)
                        _usbDeviceIndex = cmbSiUSBSelect.SelectedIndex;
                    else
                        DialogResult = DialogResult.Cancel;
                    break;
            }
        }

        #endregion


        /// <summary>
        /// Properties.
        /// </summary>
        #region Properties.

        public CommMgr CommMgr
        {
            set { _commMgr = value; }
        }

        public CommPort CommPort
        {
            get { return _port; }
        }

        /// <summary>
        /// Set before showing to preselect a port; after OK on the serial path it holds the chosen
        /// number.
        /// </summary>
        public short ComIndex
        {
            set
            {
                _comIndex = value;
            }

            get
            {
                return _comIndex;
            }
        }

        public int UsbIndexDevice
        {
            get
            {
                return _usbDeviceIndex;
            }
        }

        public Global.Devices Device
        {
            get
            {
                return _selDevice;
            }
        }

        /// <summary>
        /// Read in Load: Serial starts on the COM list, and any other value starts on the USB list.
        /// </summary>
        public Protocol TransportProtocol
        {
            set { _protocol = value; }
            get { return _protocol; }
        }

        #endregion


        #region Object override methods and events.

        // dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        // Initialize component.
        // IMPORTANT: please do not modify this method's code!
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionForm));
            grbDeviceSel = new GroupBox();
            cmbDeviceSelection = new ComboBox();
            grbCommSel = new GroupBox();
            grbSiUSBSelection = new GroupBox();
            btnRefreshSiUSBList = new Button();
            cmbSiUSBSelect = new ComboBox();
            grbComSelection = new GroupBox();
            btnRefreshComList = new Button();
            cmbComSelect = new ComboBox();
            grbPortSelection = new GroupBox();
            rbPortSelSerial = new RadioButton();
            rbPortSelUSB = new RadioButton();
            btnOK = new Button();
            btnCancel = new Button();
            grbDeviceSel.SuspendLayout();
            grbCommSel.SuspendLayout();
            grbSiUSBSelection.SuspendLayout();
            grbComSelection.SuspendLayout();
            grbPortSelection.SuspendLayout();
            SuspendLayout();
            // 
            // grbDeviceSel
            // 
            grbDeviceSel.Controls.Add(cmbDeviceSelection);
            grbDeviceSel.Location = new System.Drawing.Point(12, 12);
            grbDeviceSel.Name = "grbDeviceSel";
            grbDeviceSel.Size = new System.Drawing.Size(114, 180);
            grbDeviceSel.TabIndex = 0;
            grbDeviceSel.TabStop = false;
            grbDeviceSel.Text = "Device selection";
            // 
            // cmbDeviceSelection
            // 
            cmbDeviceSelection.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbDeviceSelection.FormattingEnabled = true;
            cmbDeviceSelection.Location = new System.Drawing.Point(6, 19);
            cmbDeviceSelection.Name = "cmbDeviceSelection";
            cmbDeviceSelection.Size = new System.Drawing.Size(95, 21);
            cmbDeviceSelection.TabIndex = 0;
            cmbDeviceSelection.SelectedIndexChanged += new System.EventHandler(cmbDeviceSelection_SelectedIndexChanged);
            // 
            // grbCommSel
            // 
            grbCommSel.Controls.Add(grbSiUSBSelection);
            grbCommSel.Controls.Add(grbComSelection);
            grbCommSel.Controls.Add(grbPortSelection);
            grbCommSel.Location = new System.Drawing.Point(132, 12);
            grbCommSel.Name = "grbCommSel";
            grbCommSel.Size = new System.Drawing.Size(317, 151);
            grbCommSel.TabIndex = 1;
            grbCommSel.TabStop = false;
            grbCommSel.Text = "Connection selection";
            // 
            // grbSiUSBSelection
            // 
            grbSiUSBSelection.Controls.Add(btnRefreshSiUSBList);
            grbSiUSBSelection.Controls.Add(cmbSiUSBSelect);
            grbSiUSBSelection.Location = new System.Drawing.Point(114, 84);
            grbSiUSBSelection.Name = "grbSiUSBSelection";
            grbSiUSBSelection.Size = new System.Drawing.Size(186, 57);
            grbSiUSBSelection.TabIndex = 13;
            grbSiUSBSelection.TabStop = false;
            grbSiUSBSelection.Text = "Silabs USB devices";
            // 
            // btnRefreshSiUSBList
            // 
            btnRefreshSiUSBList.Location = new System.Drawing.Point(107, 23);
            btnRefreshSiUSBList.Name = "btnRefreshSiUSBList";
            btnRefreshSiUSBList.Size = new System.Drawing.Size(73, 25);
            btnRefreshSiUSBList.TabIndex = 4;
            btnRefreshSiUSBList.Text = "Refresh";
            btnRefreshSiUSBList.UseVisualStyleBackColor = true;
            btnRefreshSiUSBList.Click += new System.EventHandler(btnRefreshSiUSBList_Click);
            // 
            // cmbSiUSBSelect
            // 
            cmbSiUSBSelect.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbSiUSBSelect.FormattingEnabled = true;
            cmbSiUSBSelect.Location = new System.Drawing.Point(6, 23);
            cmbSiUSBSelect.Name = "cmbSiUSBSelect";
            cmbSiUSBSelect.Size = new System.Drawing.Size(80, 21);
            cmbSiUSBSelect.TabIndex = 3;
            // 
            // grbComSelection
            // 
            grbComSelection.Controls.Add(btnRefreshComList);
            grbComSelection.Controls.Add(cmbComSelect);
            grbComSelection.Location = new System.Drawing.Point(114, 19);
            grbComSelection.Name = "grbComSelection";
            grbComSelection.Size = new System.Drawing.Size(186, 59);
            grbComSelection.TabIndex = 12;
            grbComSelection.TabStop = false;
            grbComSelection.Text = "Virtual COM";
            // 
            // btnRefreshComList
            // 
            btnRefreshComList.Location = new System.Drawing.Point(107, 19);
            btnRefreshComList.Name = "btnRefreshComList";
            btnRefreshComList.Size = new System.Drawing.Size(73, 25);
            btnRefreshComList.TabIndex = 2;
            btnRefreshComList.Text = "Refresh";
            btnRefreshComList.UseVisualStyleBackColor = true;
            btnRefreshComList.Click += new System.EventHandler(btnRefreshComList_Click);
            // 
            // cmbComSelect
            // 
            cmbComSelect.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbComSelect.FormattingEnabled = true;
            cmbComSelect.Location = new System.Drawing.Point(6, 19);
            cmbComSelect.Name = "cmbComSelect";
            cmbComSelect.Size = new System.Drawing.Size(80, 21);
            cmbComSelect.TabIndex = 1;
            // 
            // grbPortSelection
            // 
            grbPortSelection.Controls.Add(rbPortSelSerial);
            grbPortSelection.Controls.Add(rbPortSelUSB);
            grbPortSelection.Location = new System.Drawing.Point(6, 19);
            grbPortSelection.Name = "grbPortSelection";
            grbPortSelection.Size = new System.Drawing.Size(90, 122);
            grbPortSelection.TabIndex = 11;
            grbPortSelection.TabStop = false;
            grbPortSelection.Text = "Port selection";
            // 
            // rbPortSelSerial
            // 
            rbPortSelSerial.AutoSize = true;
            rbPortSelSerial.Checked = true;
            rbPortSelSerial.Location = new System.Drawing.Point(15, 42);
            rbPortSelSerial.Name = "rbPortSelSerial";
            rbPortSelSerial.Size = new System.Drawing.Size(47, 17);
            rbPortSelSerial.TabIndex = 1;
            rbPortSelSerial.TabStop = true;
            rbPortSelSerial.Text = "USB";
            rbPortSelSerial.UseVisualStyleBackColor = true;
            rbPortSelSerial.Click += new System.EventHandler(rbPortSelSerial_Click);
            // 
            // rbPortSelUSB
            // 
            rbPortSelUSB.AutoSize = true;
            rbPortSelUSB.Location = new System.Drawing.Point(15, 19);
            rbPortSelUSB.Name = "rbPortSelUSB";
            rbPortSelUSB.Size = new System.Drawing.Size(47, 17);
            rbPortSelUSB.TabIndex = 0;
            rbPortSelUSB.Text = "UPK";
            rbPortSelUSB.UseVisualStyleBackColor = true;
            rbPortSelUSB.Click += new System.EventHandler(rbPortSelUSB_Click);
            // 
            // btnOK
            // 
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(293, 169);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 2;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new System.EventHandler(btnOK_Click);
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(374, 169);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 3;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // ConnectionForm
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(454, 197);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(grbCommSel);
            Controls.Add(grbDeviceSel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ConnectionForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Device connection";
            Load += new System.EventHandler(ConnectionForm_Load);
            grbDeviceSel.ResumeLayout(false);
            grbCommSel.ResumeLayout(false);
            grbSiUSBSelection.ResumeLayout(false);
            grbComSelection.ResumeLayout(false);
            grbPortSelection.ResumeLayout(false);
            grbPortSelection.PerformLayout();
            ResumeLayout(false);

        }

        #endregion
    }
}
