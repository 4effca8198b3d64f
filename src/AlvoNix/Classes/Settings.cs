/*
 * Keeps the main window's size, maximized flag, location, main splitter position and a COM index,
 * and persists them in settings.xml through SwappLib's AppSettings store. The constructor sets
 * defaults first, makes sure the folder exists, then opens the store on the file and loads stored
 * values over the defaults. Any exception in that sequence is only traced, which leaves
 * _bXmlFileNotCreated true. Callers read and change values through the properties and then call
 * Save. Save clears the store, writes every field, and saves either to the file path or to the
 * store's own file, depending on that flag.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using AlvoNix.Properties;
using SwappLib.AppSettings;

namespace AlvoNix.Classes
{
    public class Settings
    {
        /// <summary>
        /// Internal data members.
        /// </summary>
        #region Internal data members.

        SwappLib.AppSettings.AppSettings apMgr;
        /// <summary>
        /// Full path of settings.xml, fixed in the constructor; Save passes it explicitly when the
        /// store was never tied to the file.
        /// </summary>
        readonly string strFName;
        readonly string strDir;

        Size szMainForm;
        bool bMainFormMaximized;
        Point ptMainFormLocation;
        int _splitterMain;

        short _comIndex = 1;

        /// <summary>
        /// Cleared only when the store was created and loaded without an exception; while it is
        /// true, Save gives the file path explicitly.
        /// </summary>
        bool _bXmlFileNotCreated = true;

        #endregion

        /// <summary>
        /// Sections and keys names
        /// </summary>
        #region Sections and Keys names

        private class SectNames
        {
            /// <summary>
            /// These section and key names are written into the XML; after a rename, values saved
            /// under the old name are no longer read back.
            /// </summary>
            public const string MAIN_FORM = "MAIN_FORM";
            public const string COM = "COM";

        }

        private class KeyNames
        {
            public const string Size = "Size";
            public const string Maximized = "Maximized";
            public const string Width = "Width";
            public const string Height = "Height";
            public const string Location = "Location";
            public const string Index = "Index";
            public const string SpliterMain = "SpliterMain";
        }

        #endregion


        /// <summary>
        /// Constructor code.
        /// </summary>
        #region Constructor code.

        public Settings()
        {
            strDir = UserSettingsLocation;
            strFName = UserSettingsFile;

            // Defaults are set before the try so every field has a value even if loading throws;
            // LoadFromSettings passes these values to GetVal as fallbacks.
            DefInit();

            try
            {
                if (!Directory.Exists(strDir))
                    Directory.CreateDirectory(strDir);

                apMgr = new SwappLib.AppSettings.AppSettings(strFName);

                LoadSettings();

                _bXmlFileNotCreated = false;
            }
            catch (Exception ex)
            {
                // A missing or unreadable file is only traced, and the object stays usable with
                // the values it holds so far.
                Trace.WriteLine(ex.Message);
            }
        }

        private void DefInit()
        {
            szMainForm = new Size(800, 640);
            bMainFormMaximized = false;
            ptMainFormLocation = new Point(0, 0);

            // Integer arithmetic: with the default height of 640, 4 * 640 / 5 gives 512.
            _splitterMain = 4 * szMainForm.Height / 5;

            _comIndex = 1;
        }

        #endregion


        /// <summary>
        /// Save settings.
        /// </summary>
        #region Save settings

        public void Save()
        {
            if (!Directory.Exists(strDir))
                Directory.CreateDirectory(strDir);

            SaveOnSettings();

            // After a failed constructor, SaveOnSettings may have created a store with no file
            // behind it, so the path has to be given here.
            if (_bXmlFileNotCreated)
                apMgr.Save(strFName);
            else
                apMgr.Save();
        }

        #endregion


        /// <summary>
        /// Properties.
        /// </summary>
        #region Static properties.

        public static string UserSettingsFile
        {
            get
            {
                return Path.Combine(UserSettingsLocation, "settings.xml");
            }
        }

        public static string UserSettingsLocation
        {
            get
            {
                // SettingsFolderName already returns an absolute path, so Path.Combine returns it
                // unchanged: the local application data folder plus the company folder and the
                // assembly-name folder.
                return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    SettingsFolderName);
            }
        }

        public static string WorkDir
        {
            get
            {
                // Subfolder of the settings folder; this class never creates it.
                return Path.Combine(UserSettingsLocation, "work");
            }
        }

        #endregion


        #region Protected properties.

        static string SettingsFolderName
        {
            get
            {
                // The leading backslashes let the plain concatenation below produce separate path
                // segments.
                string company = @"\Norberio";
                string product = @"\" + Assembly.GetExecutingAssembly().GetName().Name;
                return Environment.GetFolderPath(
                    Environment.SpecialFolder.LocalApplicationData) + company + product;
            }
        }

        #endregion


        #region Load and Save Internal.

        private void LoadSettings()
        {
            if (apMgr != null)
            {
                // Reads the file into the store before the fields are pulled out of it.
                apMgr.Load();
                LoadFromSettings();
            }
        }

        private void LoadFromSettings()
        {
            // Each read passes the field's current value as the default argument and casts the
            // result back to that field's type.
            szMainForm = (Size)apMgr.GetVal(SectNames.MAIN_FORM, KeyNames.Size, szMainForm);
            bMainFormMaximized = (bool)apMgr.GetVal(SectNames.MAIN_FORM, KeyNames.Maximized, bMainFormMaximized);
            ptMainFormLocation = (Point)apMgr.GetVal(SectNames.MAIN_FORM, KeyNames.Location, ptMainFormLocation);

            _splitterMain = (int)apMgr.GetVal(SectNames.MAIN_FORM, KeyNames.SpliterMain, _splitterMain);
             
            _comIndex = (short)apMgr.GetVal(SectNames.COM, KeyNames.Index, _comIndex);            
        }

        private void SaveOnSettings()
        {
            // apMgr is still null here if creating it in the constructor threw.
            if (apMgr == null)
                apMgr = new SwappLib.AppSettings.AppSettings();

            // Clearing first leaves the store holding exactly the keys written below.
            apMgr.RemoveAll();

            apMgr.SetVal(SectNames.MAIN_FORM, KeyNames.Size, szMainForm);
            apMgr.SetVal(SectNames.MAIN_FORM, KeyNames.Maximized, bMainFormMaximized);
            apMgr.SetVal(SectNames.MAIN_FORM, KeyNames.Location, ptMainFormLocation);
            apMgr.SetVal(SectNames.MAIN_FORM, KeyNames.SpliterMain, _splitterMain);

            apMgr.SetVal(SectNames.COM, KeyNames.Index, _comIndex);
        }

        #endregion


        /*********************************************************/
        #region Properties

        public Size MainFormSize
        {
            get { return szMainForm; }
            set { szMainForm = value; }
        }

        public bool MainFormMaximized
        {
            get { return bMainFormMaximized; }
            set { bMainFormMaximized = value; }
        }

        public Point MainFormLocation
        {
            set { ptMainFormLocation = value; }
            get { return ptMainFormLocation; }
        }


        public int SplitterMain
        {
            set { _splitterMain = value; }
            get { return _splitterMain; }
        }

        public short COMIndex
        {
            set { _comIndex = value; }
            get { return _comIndex; }
        }

        #endregion
    }
}
