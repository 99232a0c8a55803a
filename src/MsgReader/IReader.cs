/*
 * COM-style contract with fixed dispatch IDs: ID 1 takes an input file and an output folder and
 * returns a string array, and ID 2 returns an error message.
 */
using System.Runtime.InteropServices;

namespace MsgReader
{
    internal interface IReader
    {
        [DispId(1)]
        string[] ExtractToFolderFromCom(string inputFile, string outputFolder, bool hyperlinks = false, string culture = "");

        [DispId(2)]
        string GetErrorMessage();
    }
}
