// Stand-in for Norberio.Devices, the maker's device library: only the processor enum FwInfo uses.
namespace Norberio.Devices
{
    public class WDevice
    {
        public enum Processor
        {
            Unknown,
            MSP430,
        }
    }
}
