/*
 * Inclusive range of eight-character serials, compared only by the number formed from their last
 * five characters. The constructor parses both ends and throws unless the start is strictly below
 * the stop, so a range of a single serial is rejected.
 */
using System;

namespace QuavoNex.Classes
{
    class SerialRange
    {
        string _start;
        string _end;
        int _nStart;
        int _nStop;

        public SerialRange(string start, string stop)
        {
            _start = start;
            _end = stop;

            _nStart = SerialToNumber(start);
            _nStop = SerialToNumber(stop);

            if (!(_nStart < _nStop))
                throw new SystemException(string.Format("Invalid serial range: {0} - {1}.", start, stop));
        }


        public static int SerialToNumber(string serial)
        {
            string localser = serial.Trim();

            if (localser.Length != 8)
                throw new SystemException("Invalid serila length.");

            // For example "ABC01234" keeps "01234", which parses as 1234; a non-digit among these
            // five characters makes Convert.ToInt32 throw.
            localser = localser.Substring(localser.Length - 5, 5);

            return Convert.ToInt32(localser, 10);
        }


        public bool IsInRange(string serial)
        {
            int nSerial = SerialToNumber(serial);

            return (nSerial >= _nStart) && (nSerial <= _nStop);
        }


        /// <summary>
        /// Serials whose first three characters differ still compare equal when their last five
        /// match.
        /// </summary>
        public static bool AreEqual(string s1, string s2)
        {
            int n1 = SerialToNumber(s1);
            int n2 = SerialToNumber(s2);

            return n1 == n2;
        }


        /// <summary>
        /// Returns the string as passed, untrimmed.
        /// </summary>
        public string Start
        {
            get { return _start; }
        }

        public string End
        {
            get { return _end; }
        }
    }
}
