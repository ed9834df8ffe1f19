// Stand-in for the host (in-memory): the application object and the services it hands out (messages, files,
// keyboard, help, application variables).
namespace Stubs.Host
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using torneTec.Common.HelpAccess;
    using torneTec.Common.Keyboard;
    using torneTec.XDeskFrameLib2;

    /// <summary>
    /// The application object a component is connected to (<c>IComponentInitialize.Connect(host, null)</c>).
    /// </summary>
    public class HostApplication : IXFApplication, _Application, IConnectionPointContainer
    {
        private const int E_NOINTERFACE = unchecked((int)0x80004002);

        public HostApplication(string name, string version)
        {
            Name = name;
            Version = version;
            Events = new HostConnectionPoint<_ApplicationEvents>(this);
            MainWindow = new HostMainWindow(MessageManager);
        }

        public string Name { get; }
        public string Version { get; }
        /// <summary>The host's visibility flag; any non-zero value means visible.</summary>
        public int Visible { get; set; }
        public HostConnectionPoint<_ApplicationEvents> Events { get; }
        public HostMainWindow MainWindow { get; }
        public HostApplicationVariables Variables { get; } = new HostApplicationVariables();
        public HostMessageManager MessageManager { get; } = new HostMessageManager();
        public HostFileManager FileManager { get; } = new HostFileManager();
        public HostKeyboardManager KeyboardManager { get; } = new HostKeyboardManager();
        public HostHelpManager HelpManager { get; } = new HostHelpManager();
        public List<string> RecentFiles { get; } = new List<string>();
        /// <summary>Indexes of the recent files the kernel opened, in order.</summary>
        public List<int> OpenedRecentFiles { get; } = new List<int>();
        public int MaximalRecentFileListLength { get; set; } = 4;

        IXFMainWindow3 IXFApplication.MainWindow => MainWindow;
        _MainWindow _Application.MainWindow => MainWindow;
        _ApplicationVariables _Application.Variables => Variables;
        public object RecentFileList => RecentFiles.ToArray();

        /// <summary>Shows or hides the application; the main window's sinks hear of it.</summary>
        public void SetVisible(bool visible)
        {
            Visible = visible ? 1 : 0;
            MainWindow.Events.Raise(s => s.VisibleChanged(visible));
        }

        /// <summary>Replaces the recent file list; the application's sinks hear of it.</summary>
        public void SetRecentFiles(params string[] files)
        {
            RecentFiles.Clear();
            RecentFiles.AddRange(files);
            Events.Raise(s => s.RecentFileListChanged());
        }

        public void AddToRecentFileList(string path)
        {
            RecentFiles.Remove(path);
            RecentFiles.Insert(0, path);
            if (RecentFiles.Count > MaximalRecentFileListLength)
                RecentFiles.RemoveRange(MaximalRecentFileListLength, RecentFiles.Count - MaximalRecentFileListLength);
            Events.Raise(s => s.RecentFileListChanged());
        }

        public int CanOpenRecentFile(int index) => (0 <= index && index < RecentFiles.Count) ? 1 : 0;

        public void OpenRecentFile(int index) =>
            OpenedRecentFiles.Add((0 != CanOpenRecentFile(index)) ? index : throw new ArgumentOutOfRangeException(nameof(index)));

        public void GetKeyboardManager(ref Guid riid, out object ppv) => ppv = Answer(KeyboardManager, riid);
        public void GetHelpManager(ref Guid riid, out object ppv) => ppv = Answer(HelpManager, riid);
        public void GetFileManager(ref Guid riid, out object ppv) => ppv = Answer(FileManager, riid);
        public void GetMessageManager(ref Guid riid, out object ppv) => ppv = Answer(MessageManager, riid);

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP) => ppCP = Events.Find(riid);
        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) => throw HostConnectionPoint<_ApplicationEvents>.NotOffered();

        /// <summary>Hands out a service only for an interface id it implements, as QueryInterface does.</summary>
        private static object Answer(object service, Guid riid) =>
            service.GetType().GetInterfaces().Any(i => i.GUID == riid) ? service : throw new COMException("No such interface.", E_NOINTERFACE);
    }

    /// <summary>Delivers host messages to the advised sinks and reports what they answered.</summary>
    public class HostMessageManager : IMessageManager
    {
        private uint m_nextCookie = 1;

        public Dictionary<uint, IMessageSink> Sinks { get; } = new Dictionary<uint, IMessageSink>();

        public void AdviseAll(ref Guid riid, object sink, out uint cookie)
        {
            if (riid != typeof(IMessageSink).GUID)
            {
                throw new ArgumentException("Only IMessageSink can be advised.");
            }
            Sinks.Add(m_nextCookie, (IMessageSink)sink);
            cookie = m_nextCookie++;
        }

        public void Unadvise(uint cookie)
        {
            if (!Sinks.Remove(cookie))
            {
                throw new ArgumentException("Unknown sink cookie.");
            }
        }

        /// <summary>Sends a command to the sinks until one handles it; true when one did.</summary>
        public bool SendCommand(int commandId) => Sinks.Values.ToList().Any(s =>
        {
            s.OnCommand(commandId, out int handled);
            return 0 != handled;
        });

        /// <summary>Asks the sinks for a command's state until one handles it; false when none did.</summary>
        public bool QueryCommandState(int commandId, out bool enabled, out bool isChecked)
        {
            foreach (IMessageSink s in Sinks.Values.ToList())
            {
                s.OnUpdateCommandUI(commandId, out int e, out int c, out int handled);
                if (0 != handled)
                {
                    enabled = (0 != e);
                    isChecked = (0 != c);
                    return true;
                }
            }
            enabled = isChecked = false;
            return false;
        }

        /// <summary>Sends a control notification to the sinks until one handles it; true when one did.</summary>
        public bool SendControlNotify(int commandId, int code) => Sinks.Values.ToList().Any(s =>
        {
            s.OnControlNotify(commandId, code, out int handled);
            return 0 != handled;
        });
    }

    /// <summary>A file type registered with the file manager.</summary>
    public class HostFileTemplate
    {
        internal HostFileTemplate(uint cookie, Guid iid, object fileType, string docString, int flags)
        {
            Cookie = cookie;
            Iid = iid;
            FileType = fileType;
            DocString = docString;
            Flags = flags;
        }

        public uint Cookie { get; }
        public Guid Iid { get; }
        /// <summary>The object the host calls back for files of this type (an IManagedFileType).</summary>
        public object FileType { get; }
        public string DocString { get; }
        public int Flags { get; }
    }

    public class HostFileManager : IFileManager
    {
        private uint m_nextCookie = 1;

        public List<HostFileTemplate> Templates { get; } = new List<HostFileTemplate>();
        /// <summary>Icon slot per document type id.</summary>
        public Dictionary<int, HostIcon> Icons { get; } = new Dictionary<int, HostIcon>();
        public uint ActiveCookie { get; private set; }
        public int ActiveDocumentID { get; private set; }

        public void AddFileTemplate(ref Guid iid, object fileType, string docString, int flags, ref uint cookie)
        {
            cookie = m_nextCookie++;
            Templates.Add(new HostFileTemplate(cookie, iid, fileType, docString, flags));
        }

        public IXFIcon GetIcon(int typeId)
        {
            if (!Icons.TryGetValue(typeId, out HostIcon icon))
            {
                Icons[typeId] = icon = new HostIcon();
            }
            return icon;
        }

        public void SetActiveFileID(uint cookie, int docId)
        {
            ActiveCookie = cookie;
            ActiveDocumentID = docId;
        }
    }

    public class HostApplicationVariable : _ApplicationVariable
    {
        internal HostApplicationVariable(string name) => Name = name;
        public string Name { get; }
        public string Value { get; set; }
    }

    public class HostApplicationVariables : _ApplicationVariables
    {
        public List<HostApplicationVariable> Items { get; } = new List<HostApplicationVariable>();
        public int Find(string name) => Items.FindIndex(v => v.Name == name);
        public _ApplicationVariable Item(int index) => Items[index];

        public void SetVariable(string name, string value)
        {
            int i = Find(name);
            if (0 > i)
            {
                Items.Add(new HostApplicationVariable(name));
                i = Items.Count - 1;
            }
            Items[i].Value = value;
        }
    }

    /// <summary>The keyboard manager, which is also the global keyboard context.</summary>
    public class HostKeyboardManager : IKeyboardManager
    {
        private string m_contextId = "Global";
        private IKeyboardContext m_parent;

        public void GetContextID(out string contextId) => contextId = m_contextId;
        public void SetContextID(string contextId) => m_contextId = contextId;
        public void GetParent(out IKeyboardContext parent) => parent = m_parent;
        public void SetParent(IKeyboardContext parent) => m_parent = parent;
    }

    public class HostHelpManager : IHelpManager
    {
        /// <summary>Help requests in order: (help file, help id, command, data).</summary>
        public List<Tuple<string, int, HelpCommands, int>> Requests { get; } = new List<Tuple<string, int, HelpCommands, int>>();

        public void DisplayHelp(string helpFile, int helpId, HelpCommands command, int data) =>
            Requests.Add(Tuple.Create(helpFile, helpId, command, data));
    }
}
