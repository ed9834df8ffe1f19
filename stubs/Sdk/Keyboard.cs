// Stand-in for the maker's SDK types (torneTec.Common.Keyboard): keyboard contexts and the host's keyboard
// manager, which is itself the global context.
namespace torneTec.Common.Keyboard
{
    using System.Runtime.InteropServices;

    public interface IKeyboardContext
    {
        void GetContextID(out string contextId);
        void SetContextID(string contextId);
        void GetParent(out IKeyboardContext parent);
        void SetParent(IKeyboardContext parent);
    }

    [Guid("6f3b2a10-8c1d-4e55-9a7e-2d41c0b7e311")]
    public interface IKeyboardManager : IKeyboardContext
    {
    }
}
