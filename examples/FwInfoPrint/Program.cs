/*
 * Command-line tool that builds a FwInfo from exactly four arguments and prints its version, date,
 * processor and description, one per line; the exit code tells a wrong argument count (2) from
 * rejected values (1) and success (0).
 */
using System;
using QuavoNex.Classes;

namespace FwInfoPrint
{
    /// <summary>
    /// Builds a FwInfo from its four arguments (version, date, processor, description) and prints it.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("usage: FwInfoPrint.exe VERSION DATE PROCESSOR DESCRIPTION");
                return 2;
            }

            FwInfo fw;
            // Any exception from the FwInfo constructor, such as an unparsable version, is
            // reported with its message and ends the run before anything reaches standard output.
            try
            {
                fw = new FwInfo(args[0], args[1], args[2], args[3]);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Invalid firmware info: " + ex.Message);
                return 1;
            }

            Console.WriteLine("Version:     " + fw.Version);
            Console.WriteLine("Date:        " + fw.Date);
            Console.WriteLine("Processor:   " + fw.Processor);
            Console.WriteLine("Description: " + fw.Descr);
            return 0;
        }
    }
}
