using System;
using Stubs.Host;
using torneTec.Common.FrameComponent;
using torneTec.XDeskFrame.Component;
using torneTec.XDeskFrameLib2;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ComponentKernelNET.Tests
{
    /// <summary>A plug-in component for the tests: it runs the test's setup when it gets its site.</summary>
    public class TestComponent : IFrameComponent
    {
        internal static Action<IFrameComponentSite> Setup;
        internal static TestComponent Last;

        public TestComponent() => Last = this;
        public IFrameComponentSite Site { get; private set; }
        public string Name => "TestComponent";

        public void SetSite(IFrameComponentSite site)
        {
            Site = site;
            Setup?.Invoke(site);
        }
    }

    /// <summary>
    /// Does the host's part: starts a test component through the kernel's start on the stand-in
    /// host and connects it; Dispose disconnects it.
    /// </summary>
    internal sealed class Kernel : IDisposable
    {
        public readonly HostApplication Host;
        public readonly object Site;
        public TestComponent Component;
        private bool m_connected;

        public Kernel(Action<IFrameComponentSite> setup = null, string hostName = "XDesk")
        {
            Host = new HostApplication(hostName, "7.1");
            TestComponent.Setup = setup;
            Site = ComponentKernel.CreateComponentSite(typeof(TestComponent).Assembly.Location, typeof(TestComponent).FullName);
            Component = TestComponent.Last;
            Initialize.Connect(Host, null);
            m_connected = true;
        }

        public IComponentInitialize Initialize => (IComponentInitialize)Site;
        public IComponentFinalize Finalize_ => (IComponentFinalize)Site;
        public HostMessageManager Messages => Host.MessageManager;
        public HostToolbars Toolbars => Host.MainWindow.Toolbars;

        /// <summary>The start-up stages after Connect, in the host's order.</summary>
        public Kernel Start()
        {
            Initialize.ConnectToOtherComponents();
            Initialize.InsertGUIElements();
            ((IComponentInitialize2)Site).FinalizeInitialization();
            Initialize.StartupCompleted();
            return this;
        }

        public void Disconnect()
        {
            m_connected = false;
            Finalize_.Disconnect();
        }

        public void Dispose()
        {
            if (m_connected)
                Disconnect();
        }
    }
}
