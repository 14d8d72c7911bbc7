// Stand-in for the StandaloneFileBrowser (SFB) file dialog: a plain stand-in; answers "cancelled" (an empty array) unless a host or test set ChosenFiles.
using System;

namespace SFB
{
    public static class StandaloneFileBrowser
    {
        public static string[] ChosenFiles = Array.Empty<string>();

        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect)
        {
            if (ChosenFiles == null || ChosenFiles.Length == 0)
            {
                return Array.Empty<string>();
            }
            return multiselect ? (string[])ChosenFiles.Clone() : new[] { ChosenFiles[0] };
        }
    }
}
