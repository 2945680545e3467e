/*
 * Holds two array lists, a file factory and a file callback together as public fields of one
 * object.
 */
using System.Collections;

namespace EnterpriseDT.Net.Ftp
{
    internal class DirProcessState
    {
        public System.Collections.ArrayList fileStrings;
        public FTPFileFactory fileFactory;
        public FTPFileCallback fileCallback;
        public System.Collections.ArrayList files;
    }
}
