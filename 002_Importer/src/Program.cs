/*
 * Console entry point that takes a handler name and an import file from the command line, runs one
 * import through a controller built by Starter, then prints each imported item or a notice that
 * nothing was imported, and waits for a key.
 */
using System;
using LanraLix.CommonLibrary.Algorithms;

namespace Importer
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            // The first argument is the handler and the second the file; with fewer than two
            // arguments the indexing throws before any import starts.
            var handlerName = args[0];
            var importFile = args[1];

            var jiraImportController = new Starter().BuildJIRAImportController();
            jiraImportController.Import(new JIRAImportModel{Handler=handlerName, ImportFile=importFile});

            // ImportedList is read only after Import has returned.
            if (jiraImportController.ImportedList.IsNullOrEmpty())
            {
                Console.WriteLine("nothing imported. press any key to continue.");
                Console.Read();
            }
            else
            {
                jiraImportController.ImportedList.SafeForEach(n => Console.WriteLine(n));
                Console.WriteLine("items imported successfully");
                Console.Read();
            }
        }
    }
}
