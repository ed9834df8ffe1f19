// Stand-in for the maker's SDK types (torneTec.Common.FrameComponent.Impl): the user-interface creation part of
// the component site, which CreateUserInterfaceEventArgs forwards to.
namespace torneTec.Common.FrameComponent.Impl
{
    using System;

    public interface ICreateUserInterface
    {
        IDocumentType CreateDocumentType(int documentTypeId);
        IMenuExpander CreateMenuExpander(int commandId);
        IEditBox CreateEditBox(int commandId);
        IComboBox CreateComboBox(int commandId);
        void AddRibbonBackstageWindow(int tabId, Func<int, object> createControl);
    }
}
