/*
 * Runs the application's main window. On Load it restores size, location, splitter position and
 * maximized state from Settings, and on FormClosing it stores them back and saves the file. The
 * Connection menu opens ConnectionForm modally with the shared CommMgr and the stored COM index,
 * then shows the chosen device and port in the status bar. A serial choice also updates the stored
 * COM index; a USB choice leaves it alone.
 */
using System;
using System.Windows.Forms;
using Norberio.DevComm.CommMgr;
using AlvoNix.Classes;

namespace AlvoNix.Forms
{
    /// <summary>
    /// Main window. It takes its layout from Settings when it loads and writes it back when it
    /// closes, and opens ConnectionForm to pick the device and its connection.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Variables.
        /// </summary>
        #region Variables.

        private System.ComponentModel.IContainer components = null;
        private MenuStrip mnsMain;
        private ToolStripMenuItem mnuConnection;
        private SplitContainer spcMain;
        private StatusStrip stsMain;
        private ToolStripStatusLabel lblConnection;

        /// <summary>
        /// Read when the window is built and written back in FormClosing; it carries the layout and
        /// the COM index from one run to the next.
        /// </summary>
        private Settings _settings;
        /// <summary>
        /// One manager per window, handed to every ConnectionForm this window opens.
        /// </summary>
        private CommMgr _commMgr;

        #endregion


        /// <summary>
        /// Constructor code.
        /// </summary>
        #region Constructor code.

        public MainForm()
        {
            InitializeComponent();

            _settings = new Settings();
            _commMgr = new CommMgr();
        }

        #endregion


        /// <summary>
        /// Form's methods.
        /// </summary>
        #region Form's methods.

        private void MainForm_Load(object sender, EventArgs e)
        {
            // StartPosition is Manual, so this stored Location is used instead of a default
            // placement.
            Size = _settings.MainFormSize;
            Location = _settings.MainFormLocation;
            spcMain.SplitterDistance = _settings.SplitterMain;

            // Maximizing comes after Size and Location are set, so restoring from maximized
            // returns to the stored normal bounds.
            if (_settings.MainFormMaximized)
                WindowState = FormWindowState.Maximized;
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Size and location are kept only from the normal state, so a maximized window comes
            // back to its last normal bounds.
            if (WindowState == FormWindowState.Normal)
            {
                _settings.MainFormSize = Size;
                _settings.MainFormLocation = Location;
            }
            // A minimized window stores neither new bounds nor the maximized flag, so it reopens
            // normal at its last normal bounds.
            _settings.MainFormMaximized = WindowState == FormWindowState.Maximized;
            _settings.SplitterMain = spcMain.SplitterDistance;

            _settings.Save();
        }

        #endregion


        #region Controls event handling.

        private void mnuConnection_Click(object sender, EventArgs e)
        {
            using (ConnectionForm frmConnection = new ConnectionForm())
            {
                frmConnection.CommMgr = _commMgr;
                // The stored index goes in so the dialog can preselect that port by its number.
                frmConnection.ComIndex = _settings.COMIndex;

                // Cancel, or closing the dialog, leaves both the settings and the status label
                // unchanged.
                if (frmConnection.ShowDialog(this) != DialogResult.OK)
                    return;

                if (frmConnection.CommPort == CommPort.CommPort_SER)
                {
                    // Only a serial choice updates the stored index; picking COM12, for example,
                    // stores 12 and shows "MPR30_ENG on COM12".
                    _settings.COMIndex = frmConnection.ComIndex;
                    lblConnection.Text = frmConnection.Device + " on COM" + frmConnection.ComIndex;
                }
                else
                {
                    // UsbIndexDevice is the position in the Silabs list, so choosing the second
                    // device shows index 1.
                    lblConnection.Text = frmConnection.Device + " on Silabs USB device " +
                        frmConnection.UsbIndexDevice;
                }
            }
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
        private void InitializeComponent()
        {
            mnsMain = new MenuStrip();
            mnuConnection = new ToolStripMenuItem();
            spcMain = new SplitContainer();
            stsMain = new StatusStrip();
            lblConnection = new ToolStripStatusLabel();
            mnsMain.SuspendLayout();
            spcMain.SuspendLayout();
            stsMain.SuspendLayout();
            SuspendLayout();
            // 
            // mnsMain
            // 
            mnsMain.Items.Add(mnuConnection);
            mnsMain.Location = new System.Drawing.Point(0, 0);
            mnsMain.Name = "mnsMain";
            mnsMain.TabIndex = 0;
            // 
            // mnuConnection
            // 
            mnuConnection.Name = "mnuConnection";
            mnuConnection.Text = "Connection...";
            mnuConnection.Click += new System.EventHandler(mnuConnection_Click);
            // 
            // spcMain
            // 
            spcMain.Dock = DockStyle.Fill;
            // The top panel keeps its height when the window is resized or maximized, so the
            // stored distance means the same in every window state.
            spcMain.FixedPanel = FixedPanel.Panel1;
            spcMain.Name = "spcMain";
            spcMain.Orientation = Orientation.Horizontal;
            spcMain.TabIndex = 1;
            // 
            // stsMain
            // 
            stsMain.Items.Add(lblConnection);
            stsMain.Name = "stsMain";
            stsMain.TabIndex = 2;
            // 
            // lblConnection
            // 
            lblConnection.Name = "lblConnection";
            lblConnection.Text = "Not connected";
            // 
            // MainForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(784, 601);
            Controls.Add(spcMain);
            Controls.Add(stsMain);
            Controls.Add(mnsMain);
            MainMenuStrip = mnsMain;
            Name = "MainForm";
            StartPosition = FormStartPosition.Manual;
            Text = Global.MSG_BOX_TITLE;
            Load += new System.EventHandler(MainForm_Load);
            FormClosing += new FormClosingEventHandler(MainForm_FormClosing);
            mnsMain.ResumeLayout(false);
            mnsMain.PerformLayout();
            spcMain.ResumeLayout(false);
            stsMain.ResumeLayout(false);
            stsMain.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion
    }
}
