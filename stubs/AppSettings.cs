// Stand-in for SwappLib.AppSettings, an outside library that no registry serves. It keeps values by
// section and key in an XML file, each with its type, so GetVal gives back the type that was saved.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;

namespace SwappLib.AppSettings
{
    /// <summary>
    /// Values by section and key, loaded from and saved to one XML file.
    /// </summary>
    public class AppSettings
    {
        #region Variables.

        private string _fileName;
        private readonly Dictionary<string, Dictionary<string, object>> _sections =
            new Dictionary<string, Dictionary<string, object>>();

        #endregion


        /// <summary>
        /// Constructor code.
        /// </summary>
        #region Constructor code.

        public AppSettings()
        {
        }

        public AppSettings(string fileName)
        {
            _fileName = fileName;
        }

        #endregion


        /// <summary>
        /// Values.
        /// </summary>
        #region Values.

        public object GetVal(string section, string key, object defaultValue)
        {
            Dictionary<string, object> keys;
            object value;
            if (_sections.TryGetValue(section, out keys) && keys.TryGetValue(key, out value))
                return value;
            return defaultValue;
        }

        public void SetVal(string section, string key, object value)
        {
            Dictionary<string, object> keys;
            if (!_sections.TryGetValue(section, out keys))
            {
                keys = new Dictionary<string, object>();
                _sections[section] = keys;
            }
            keys[key] = value;
        }

        public void RemoveAll()
        {
            _sections.Clear();
        }

        #endregion


        /// <summary>
        /// Load and save. A missing or broken file throws.
        /// </summary>
        #region Load and save.

        public void Load()
        {
            XmlDocument doc = new XmlDocument();
            // Read through a stream: XmlDocument.Load(string) takes backslashes as URL separators.
            using (FileStream stream = File.OpenRead(_fileName))
                doc.Load(stream);

            _sections.Clear();
            foreach (XmlElement sect in doc.DocumentElement.SelectNodes("section"))
            {
                foreach (XmlElement key in sect.SelectNodes("key"))
                {
                    Type type = Type.GetType(key.GetAttribute("type"), true);
                    object value = TypeDescriptor.GetConverter(type).ConvertFromInvariantString(key.InnerText);
                    SetVal(sect.GetAttribute("name"), key.GetAttribute("name"), value);
                }
            }
        }

        public void Save()
        {
            Save(_fileName);
        }

        public void Save(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("settings");
            doc.AppendChild(root);
            foreach (KeyValuePair<string, Dictionary<string, object>> sect in _sections)
            {
                XmlElement sectElem = doc.CreateElement("section");
                sectElem.SetAttribute("name", sect.Key);
                root.AppendChild(sectElem);
                foreach (KeyValuePair<string, object> key in sect.Value)
                {
                    XmlElement keyElem = doc.CreateElement("key");
                    keyElem.SetAttribute("name", key.Key);
                    keyElem.SetAttribute("type", key.Value.GetType().AssemblyQualifiedName);
                    keyElem.InnerText = TypeDescriptor.GetConverter(key.Value).ConvertToInvariantString(key.Value);
                    sectElem.AppendChild(keyElem);
                }
            }

            using (FileStream stream = File.Create(fileName))
                doc.Save(stream);
            _fileName = fileName;
        }

        #endregion
    }
}
