/*
 * Immutable record of one package: its revision and date, plus the names of a firmware file and an
 * XML file, each with a hash. All six values are strings stored exactly as passed in; nothing here
 * parses or checks them or computes a hash.
 */
using Norberio.Devices;

namespace QuavoNex.Classes
{
    public class PkgInfo
    {
        #region Direct access

        private string _pkgRev;
        private string _pkgDate;
        private string _fwFile;
        /// <summary>
        /// The hash as the caller gave it; comparing it against the file's content happens outside
        /// this class.
        /// </summary>
        private string _fwHash;
        private string _xmlFile;
        private string _xmlHash;

        /// <summary>
        /// Nothing is checked, so null or empty strings pass straight through to the properties.
        /// </summary>
        public PkgInfo(string pkgRev, string pkgDate, string fwFile, string fwHash,
            string xmlFile, string xmlHash)
        {
            _pkgRev = pkgRev;
            _pkgDate = pkgDate;
            _fwFile = fwFile;
            _fwHash = fwHash;
            _xmlFile = xmlFile;
            _xmlHash = xmlHash;
        }

        #endregion


        #region Properties

        public string PkgRev
        {
            get
            {
                return _pkgRev;
            }
        }

        public string PkgDate
        {
            get
            {
                return _pkgDate;
            }
        }

        public string FwFile
        {
            get
            {
                return _fwFile; 
            }
        }

        public string FwHash
        {
            get
            {
                return _fwHash;
            }
        }

        public string XmlFile
        {
            get
            {
                return _xmlFile;
            }
        }

        public string XmlHash
        {
            get
            {
                return _xmlHash;
            }
        }

        #endregion
    }
}
