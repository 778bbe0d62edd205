// Stands in for the standalone file browser (SFB): instead of a dialog it prints its title and
// reads the answer from the next input line (paths separated by ';', an empty line cancels).
using System.Linq;
using StandIn;

namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;
        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    public static class StandaloneFileBrowser
    {
        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect) =>
            Ask($"{title} ({directory}, *.{extension})", multiselect);
        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect) =>
            Ask($"{title} ({directory}, {string.Join("; ", extensions.Select(e => e.Name + ": " + string.Join(",", e.Extensions)))})", multiselect);
        public static string[] OpenFolderPanel(string title, string directory, bool multiselect) =>
            Ask($"{title} ({directory}, folder)", multiselect);

        static string[] Ask(string prompt, bool multiselect)
        {
            string[] paths = Commands.ReadAnswer("dialog: " + prompt).Split(';').Select(p => p.Trim()).Where(p => p.Length > 0).ToArray();
            return multiselect ? paths : paths.Take(1).ToArray();
        }
    }
}
