// Stand-in for the maker's SDK types (torneTec.Common.HelpAccess): the host's help manager.
namespace torneTec.Common.HelpAccess
{
    using System.Runtime.InteropServices;

    [Guid("0c9e5d42-3a77-4b18-8f26-95e1d4a6b702")]
    public interface IHelpManager
    {
        void DisplayHelp(string helpFile, int helpId, HelpCommands command, int data);
    }

    /// <summary>What DisplayHelp shows; values as the Win32 help commands.</summary>
    public enum HelpCommands
    {
        HELP_CONTEXT = 1,
    }
}
