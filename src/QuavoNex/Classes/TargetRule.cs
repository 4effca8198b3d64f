/*
 * Holds the rule data for one model: option names, explicitly allowed and denied serials, allowed
 * and denied serial ranges, hardware revisions and warning messages. The constructor stores the
 * references it receives without checking or copying them. Each property hands back the same
 * instance, so a change made through any holder shows up everywhere. No matching against a device
 * happens in this class.
 */
using System.Collections.Specialized;

namespace QuavoNex.Classes
{
    public class TargetRule
    {
        string _model;
        StringCollection _scOptions;
        StringCollection _scSerialAllowed;
        StringCollection _scSerialDenied;
        /// <summary>
        /// Untyped lists; the element type isn't checked here and depends on whoever builds and
        /// reads them.
        /// </summary>
        System.Collections.ArrayList _alSerialRangeAllowed;
        System.Collections.ArrayList _alSerialRangeDenied;
        StringCollection _scHwRev;
        StringCollection _scWarningMsg;

        /// <summary>
        /// Any argument may be null; it is stored as given.
        /// </summary>
        public TargetRule(
            string model,
            StringCollection scOptions,
            StringCollection scSerialAllowed,
            StringCollection scSerialDenied,
            System.Collections.ArrayList alSerialRangeAllowed,
            System.Collections.ArrayList alSerialRangeDenied,
            StringCollection scHwRev,
            StringCollection scWarningMsg)
        {
            _model = model;
            _scOptions = scOptions;
            _scSerialAllowed = scSerialAllowed;
            _scSerialDenied = scSerialDenied;
            _alSerialRangeAllowed = alSerialRangeAllowed;
            _alSerialRangeDenied = alSerialRangeDenied;
            _scHwRev = scHwRev;
            _scWarningMsg = scWarningMsg;
        }

        public string Model
        {
            get { return _model; }
        }
        public StringCollection Options
        {
            get { return _scOptions; }
        }

        public StringCollection SerialAllowed
        {
            get { return _scSerialAllowed; }
        }

        public StringCollection SerialDenied
        {
            get { return _scSerialDenied; }
        }

        public System.Collections.ArrayList SerialRangeAllowed
        {
            get { return _alSerialRangeAllowed; }
        }

        public System.Collections.ArrayList SerialRangeDenied
        {
            get { return _alSerialRangeDenied; }
        }

        public StringCollection HwRev
        {
            get { return _scHwRev; }
        }

        public StringCollection WarningMsg
        {
            get { return _scWarningMsg; }
        }
    }
}
