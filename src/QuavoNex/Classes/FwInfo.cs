/*
 * Immutable description of one firmware build. The version string is parsed into System.Version,
 * the processor name is mapped onto WDevice.Processor, and the date and description are kept as
 * given.
 */
using System;
using Norberio.Devices;

namespace QuavoNex.Classes
{
    public class FwInfo
    {
        #region Direct access

        private Version _version;
        private string _date;
        private WDevice.Processor _processor;
        private string _descr;

        // constructor
        public FwInfo(string ver, string date, string processor, string descr)
        {
            // Throws for strings that System.Version cannot parse, such as "1" or "1.x"; at least
            // a major and a minor part are required.
            _version = new Version(ver);
            _date = date;

            // Exact, case-sensitive match: only "MSP430" maps to a known processor, so "msp430" or
            // " MSP430" becomes Unknown.
            switch (processor)
            {
                case "MSP430":
                    _processor = WDevice.Processor.MSP430;
                    break;

                default:
                    _processor = WDevice.Processor.Unknown;
                    break;
            }

            _descr = descr;
        }

        #endregion


        #region Properties

        public Version Version
        {
            get
            {
                return _version;
            }
        }

        public string Date
        {
            get
            {
                return _date;
            }
        }

        public WDevice.Processor Processor
        {
            get
            {
                return _processor;
            }
        }

        public string Descr
        {
            get
            {
                return _descr;
            }
        }

        #endregion
    }
}
