/*
 * Device identifiers and constants shared across the application, including the title shown on
 * message boxes.
 */
namespace AlvoNix.Classes
{
    public class Global
    {
        #region Enums

        public enum Devices
        {
            MPR30_ENG = 0,
            MPR30_IEM = 1,
            MTK952 = 2,
            /// <summary>
            /// Means no device has been selected.
            /// </summary>
            Unknown = -1,
        }

        #endregion


        #region Constant data members

        public const string MSG_BOX_TITLE = "AlvoNix";
        public const double ONE_MHZ = 1e6;
        
        #endregion
    }
}
