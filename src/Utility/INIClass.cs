using System;
using System.IO;

namespace ValteLio.Utility
{
    /// <summary>
    /// Reads one section of the program's settings file, ValteLio.ini beside the program.
    /// </summary>
    public class INIClass
    {
        private string _strSection;

        //  Reading needs no rights, so bAdministrator changes nothing for getKeyValue
        public INIClass(string strSection, bool bAdministrator)
        {
            _strSection = strSection;
        }

        //  The key's value in this section, or strDefault when the file, section or key is absent
        public string getKeyValue(string strKey, string strDefault)
        {
            string strFile = Path.Combine(Path.GetDirectoryName(typeof(INIClass).Assembly.Location), "ValteLio.ini");
            if (!File.Exists(strFile))
            {
                return strDefault;
            }

            bool bInSection = false;
            foreach (string strRawLine in File.ReadAllLines(strFile))
            {
                string strLine = strRawLine.Trim();
                if (strLine.StartsWith("[") && strLine.EndsWith("]"))
                {
                    bInSection = string.Equals(strLine.Substring(1, strLine.Length - 2).Trim(), _strSection, StringComparison.OrdinalIgnoreCase);
                    continue;
                }

                int nEqual = strLine.IndexOf('=');
                if (bInSection && nEqual > 0 && !strLine.StartsWith(";") &&
                    string.Equals(strLine.Substring(0, nEqual).Trim(), strKey, StringComparison.OrdinalIgnoreCase))
                {
                    return strLine.Substring(nEqual + 1).Trim();
                }
            }
            return strDefault;
        }
    }
}
