/*
 * xUnit tests that drive MainForm and ConnectionForm through their real controls and check that
 * Settings round-trips through its file. Each test gets a fresh random data folder through
 * XDG_DATA_HOME, and STUB_COM_PORTS and STUB_USB_DEVICES are cleared, so settings and port lists
 * come only from what the test itself sets. Modal dialogs are answered from Application.Idle by
 * Answer, which Connect wraps for the Connection menu. Controls are found by their Name through
 * Find. Environment variables are process-wide, so the tests must also run one at a time to keep
 * them apart.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlvoNix.Classes;
using AlvoNix.Forms;
using Norberio.DevComm.CommMgr;
using Xunit;

// Forms on parallel threads are flaky.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AlvoNixTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own random folder and
    /// never sees another test's settings file.
    /// </summary>
    private readonly string _dataHome = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public AlvoNixTests()
    {
        // Settings then lives under this folder, never under the user's own.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _dataHome);
        // Cleared so a port list set by an earlier test cannot leak in.
        Environment.SetEnvironmentVariable("STUB_COM_PORTS", null);
        Environment.SetEnvironmentVariable("STUB_USB_DEVICES", null);
    }

    public void Dispose()
    {
        // A test that never saved leaves no folder, hence the check before deleting.
        if (Directory.Exists(_dataHome))
            Directory.Delete(_dataHome, true);
    }

    private static T Find<T>(Control parent, string name) where T : Control
    {
        // Single throws on no match or several matches, so a renamed control fails the test
        // instead of being skipped silently.
        return (T)parent.Controls.Find(name, true).Single();
    }

    /// <summary>
    /// Runs open, which shows a modal dialog, and hands each modal form to answer once it is
    /// visible and on top. A form that answer leaves open is closed, so a test never hangs on it.
    /// </summary>
    private static void Answer(Action open, Action<Form> answer)
    {
        // Idle fires many times while a dialog stays open, so answered forms are remembered and
        // each is answered only once.
        List<Form> answered = new List<Form>();
        EventHandler idle = (s, e) =>
        {
            // Only the newest form is answered, so a message box comes before the dialog under it.
            if (Application.OpenForms.Count == 0)
                return;
            Form form = Application.OpenForms[Application.OpenForms.Count - 1];
            // MainForm itself is not modal and is skipped, as is a dialog not yet shown, so answer
            // never runs before the dialog has loaded its lists.
            if (!form.Modal || !form.Visible || answered.Contains(form))
                return;
            answered.Add(form);
            answer(form);
            // An answer that sets no DialogResult, such as one that only counts a message box,
            // would leave ShowDialog waiting; closing the form ends it.
            if (form.DialogResult == DialogResult.None)
                form.Close();
        };
        // Idle keeps firing inside the modal loop that ShowDialog runs, which is how the handler
        // reaches the dialog while open is still blocked.
        Application.Idle += idle;
        try
        {
            open();
        }
        finally
        {
            // Unhooked in finally so the handler never outlives the call, even when open throws.
            Application.Idle -= idle;
        }
    }

    private static void Connect(MainForm main, Action<ConnectionForm> use)
    {
        MenuStrip mnsMain = Find<MenuStrip>(main, "mnsMain");
        // PerformClick runs mnuConnection_Click, which blocks in ShowDialog until answer closes
        // the dialog.
        Answer(() => mnsMain.Items.Find("mnuConnection", true).Single().PerformClick(),
            form => use((ConnectionForm)form));
    }

    private static string StatusText(MainForm main)
    {
        return Find<StatusStrip>(main, "stsMain").Items.Find("lblConnection", true).Single().Text;
    }

    [Fact]
    public void MainForm_TakesLayoutFromSettingsAndWritesItBackOnClose()
    {
        // Saved before MainForm is built, because the form reads Settings when it is constructed.
        new Settings { MainFormSize = new Size(700, 500), MainFormLocation = new Point(30, 40), SplitterMain = 300 }.Save();

        using (MainForm main = new MainForm())
        {
            // Show raises Load, which applies the stored layout.
            main.Show();
            SplitContainer spcMain = Find<SplitContainer>(main, "spcMain");
            Assert.Equal(new Size(700, 500), main.Size);
            Assert.Equal(new Point(30, 40), main.Location);
            Assert.Equal(300, spcMain.SplitterDistance);

            main.Size = new Size(720, 520);
            main.Location = new Point(50, 60);
            spcMain.SplitterDistance = 250;
            // Close raises FormClosing, which saves; the window is still Normal, so size and
            // location are stored.
            main.Close();
        }

        // A fresh Settings reads the file again, so the values are shown to have reached disk and
        // not just memory.
        Settings saved = new Settings();
        Assert.Equal(new Size(720, 520), saved.MainFormSize);
        Assert.Equal(new Point(50, 60), saved.MainFormLocation);
        Assert.Equal(250, saved.SplitterMain);
        Assert.False(saved.MainFormMaximized);
    }

    [Fact]
    public void MainForm_ConnectsOverVirtualCom_AndKeepsThePort()
    {
        // Ports are out of order, and stored index 7 must select COM7 by its number, since the
        // list has no position 7.
        Environment.SetEnvironmentVariable("STUB_COM_PORTS", "COM3,COM12,COM7");
        new Settings { COMIndex = 7 }.Save();

        string preselected = null;
        using (MainForm main = new MainForm())
        {
            main.Show();
            Connect(main, dlg =>
            {
                ComboBox cmbComSelect = Find<ComboBox>(dlg, "cmbComSelect");
                preselected = (string)cmbComSelect.SelectedItem;
                cmbComSelect.SelectedItem = "COM12";
                Find<Button>(dlg, "btnOK").PerformClick();
            });

            Assert.Equal("COM7", preselected);
            Assert.Equal("MPR30_ENG on COM12", StatusText(main));
            main.Close();
        }

        // The serial choice was saved on close: COM12 gives index 12.
        Assert.Equal(12, new Settings().COMIndex);
    }

    [Fact]
    public void MainForm_ConnectsOverSilabsUsb()
    {
        Environment.SetEnvironmentVariable("STUB_COM_PORTS", "COM3");
        Environment.SetEnvironmentVariable("STUB_USB_DEVICES", "SiUSB-A,SiUSB-B");

        using (MainForm main = new MainForm())
        {
            main.Show();
            Connect(main, dlg =>
            {
                Find<RadioButton>(dlg, "rbPortSelUSB").PerformClick();
                // Index 1 picks SiUSB-B; the status text shows that index, not the device name.
                Find<ComboBox>(dlg, "cmbSiUSBSelect").SelectedIndex = 1;
                Find<Button>(dlg, "btnOK").PerformClick();
            });

            Assert.Equal("MPR30_ENG on Silabs USB device 1", StatusText(main));
            main.Close();
        }

        // The stored COM port is left alone.
        Assert.Equal(1, new Settings().COMIndex);
    }

    [Fact]
    public void ConnectionForm_SortsComPortsByNumber_AndRefreshLeavesOutBadNames()
    {
        // Numeric sorting is expected: in text order COM10 would come before COM2. The leading
        // space and lower case in " com10" must also be accepted.
        Environment.SetEnvironmentVariable("STUB_COM_PORTS", " com10,COM2,COM9");

        List<string> loaded = null, refreshed = null;
        string selected = null;
        int messages = 0;
        using (ConnectionForm dlg = new ConnectionForm { CommMgr = new CommMgr(), ComIndex = 9 })
        {
            Answer(() => dlg.ShowDialog(), form =>
            {
                // Any other modal form is a message box raised by the dialog; it is counted and
                // left for Answer to close.
                if (form != dlg)
                {
                    messages++;
                    return;
                }
                ComboBox cmbComSelect = Find<ComboBox>(dlg, "cmbComSelect");
                loaded = cmbComSelect.Items.Cast<string>().ToList();
                selected = (string)cmbComSelect.SelectedItem;

                // COMx carries no number and must be dropped from the refreshed list; the test
                // expects one message box in all.
                Environment.SetEnvironmentVariable("STUB_COM_PORTS", "COM4,COMx,COM1");
                Find<Button>(dlg, "btnRefreshComList").PerformClick();
                refreshed = cmbComSelect.Items.Cast<string>().ToList();
            });
        }

        Assert.Equal(new[] { "COM2", "COM9", "COM10" }, loaded);
        Assert.Equal("COM9", selected);
        Assert.Equal(new[] { "COM1", "COM4" }, refreshed);
        Assert.Equal(1, messages);
    }

    [Fact]
    public void ConnectionForm_EmptyOrUnparsablePortListsLeaveOkDisabled()
    {
        // Flags start true, so a handler that never ran cannot make the assertions pass.
        bool comOk = true, badComOk = true, usbOk = true;
        // The constructor cleared both environment variables, so the COM and USB lists both start
        // empty here.
        using (ConnectionForm dlg = new ConnectionForm { CommMgr = new CommMgr() })
        {
            Answer(() => dlg.ShowDialog(), form =>
            {
                if (form != dlg)
                    return;
                comOk = Find<Button>(dlg, "btnOK").Enabled;
                // An unparsable name alone must still count as an empty list.
                Environment.SetEnvironmentVariable("STUB_COM_PORTS", "COMx");
                Find<Button>(dlg, "btnRefreshComList").PerformClick();
                badComOk = Find<Button>(dlg, "btnOK").Enabled;
                Find<RadioButton>(dlg, "rbPortSelUSB").PerformClick();
                usbOk = Find<Button>(dlg, "btnOK").Enabled;
            });
        }

        Assert.False(comOk);
        Assert.False(badComOk);
        Assert.False(usbOk);
    }

    [Fact]
    public void ConnectionForm_UsbPresetBeforeLoad_ScansAndReturnsTheUsbDevice()
    {
        Environment.SetEnvironmentVariable("STUB_COM_PORTS", "COM3");
        Environment.SetEnvironmentVariable("STUB_USB_DEVICES", "SiUSB-A,SiUSB-B");

        bool usbGroup = false, comGroup = true;
        // The protocol is set before ShowDialog, so loading must enable the USB group and scan for
        // devices without a radio-button click.
        using (ConnectionForm dlg = new ConnectionForm { CommMgr = new CommMgr(), TransportProtocol = Protocol.USB_SILABS })
        {
            Answer(() => dlg.ShowDialog(), form =>
            {
                usbGroup = Find<GroupBox>(dlg, "grbSiUSBSelection").Enabled;
                comGroup = Find<GroupBox>(dlg, "grbComSelection").Enabled;
                Find<ComboBox>(dlg, "cmbSiUSBSelect").SelectedIndex = 1;
                Find<Button>(dlg, "btnOK").PerformClick();
            });

            Assert.True(usbGroup);
            Assert.False(comGroup);
            // The result and the chosen port are read after the dialog has closed but before using
            // disposes it.
            Assert.Equal(DialogResult.OK, dlg.DialogResult);
            Assert.Equal(CommPort.CommPort_USB, dlg.CommPort);
            Assert.Equal(1, dlg.UsbIndexDevice);
        }
    }

    [Fact]
    public void Settings_BringsBackEachSavedValueWithItsType()
    {
        // Every value differs from its default, including a negative X, so any setting that
        // silently fell back to its default would fail an assertion.
        new Settings
        {
            MainFormSize = new Size(640, 480),
            MainFormMaximized = true,
            MainFormLocation = new Point(-5, 12),
            SplitterMain = 123,
            COMIndex = 42,
        }.Save();

        Settings saved = new Settings();
        Assert.Equal(new Size(640, 480), saved.MainFormSize);
        Assert.True(saved.MainFormMaximized);
        Assert.Equal(new Point(-5, 12), saved.MainFormLocation);
        Assert.Equal(123, saved.SplitterMain);
        Assert.Equal(42, saved.COMIndex);
    }

    [Fact]
    public void Settings_MissingOrBrokenFileKeepsDefaults_AndSaveStillWrites()
    {
        foreach (bool broken in new[] { false, true })
        {
            // The first pass has no file at all. It saves, so on the second pass the folder exists
            // and the truncated XML overwrites a valid file.
            if (broken)
                File.WriteAllText(Settings.UserSettingsFile, "<settings><section");

            // Loading must swallow the missing or broken file and keep the defaults checked below.
            Settings settings = new Settings();
            Assert.Equal(new Size(800, 640), settings.MainFormSize);
            Assert.False(settings.MainFormMaximized);
            Assert.Equal(new Point(0, 0), settings.MainFormLocation);
            Assert.Equal(512, settings.SplitterMain);
            Assert.Equal(1, settings.COMIndex);

            settings.COMIndex = 5;
            // Save must still write after a failed load; a new Settings reads 5 back.
            settings.Save();
            Assert.Equal(5, new Settings().COMIndex);
        }
    }
}
