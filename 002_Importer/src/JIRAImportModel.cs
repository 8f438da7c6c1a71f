/*
 * Holds one import request: the file to import and a handler name.
 */
namespace Importer
{
    public class JIRAImportModel
    {
        #region Public Properties

        public string ImportFile { get; set; }
        public string Handler { get; set; }

        #endregion
    }
}
