// Stand-in for the maker's SDK types (torneTec.Common.ContextMenuService.Com): the event sinks, event sources and
// event delegates of the context menu service.
namespace torneTec.Common.ContextMenuService.Com
{
    public delegate void MenuOpeningEventHandler(IDsContextMenu menu, ref bool cancel);

    public delegate void MenuClosedEventHandler(IDsContextMenu menu);

    public delegate void MenuInitializedEventHandler(IDsContextMenu menu);

    public interface IDsContextMenuEvents
    {
        void MenuOpening(IDsContextMenu menu, ref bool cancel);
        void MenuClosed(IDsContextMenu menu);
    }

    public interface IDsContextMenuEventSource
    {
        event MenuOpeningEventHandler MenuOpening;
        event MenuClosedEventHandler MenuClosed;
        int AdviseEvents(IDsContextMenuEvents events);
        void UnadviseEvents(int cookie);
    }

    public interface IDsContextMenuServiceEvents
    {
        void MenuInitialized(IDsContextMenu menu);
    }

    public interface IDsContextMenuServiceEventSource
    {
        event MenuInitializedEventHandler MenuInitialized;
        int AdviseEvents(IDsContextMenuServiceEvents eventSink);
        void UnadviseEvents(int cookie);
    }

    public interface IDsMenuButtonEvents
    {
        void Execute(IDsMenuButton button, IDsMenuContext context);
        void UpdateState(IDsMenuButton button, IDsMenuContext context);
    }

    public interface IDsMenuButtonEventSource
    {
        void AdviseEvents(IDsMenuButtonEvents events);
        void UnadviseEvents();
    }
}
