/*
 * Supplies the file names the program uses; two are fixed and the settings path is rebuilt on each
 * access.
 */
namespace obdato
{
    class GetFilePath
    {
        private const string strCOLLECTION_FILE_NAME = "COLLECTION_File.psc";
        private const string strCODELOG_FILE_NAME = "CODELOG_File.psc";
        private const string strINI_FILE_NAME = "";

        public static string COLLECTION_FILE_NAME
        {
            get { return GetFilePath.strCOLLECTION_FILE_NAME; }
        }

        public static string CODELOG_FILE_NAME
        {
            get { return GetFilePath.strCODELOG_FILE_NAME; }
        }

        public static string INI_FILE_NAME
        {
            // Joins CFileOperation.GetCurentProjectDirectory() and ObdatoSet.psc with the
            // platform's directory separator.
            get { return CFileOperation.GetCurentProjectDirectory() + System.IO.Path.DirectorySeparatorChar + "ObdatoSet.psc"; }
        }
    }
}
