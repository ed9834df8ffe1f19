/*
 * Shows a frame component from both sides. ExampleComponent receives an IFrameComponentSite in
 * SetSite and uses it to bind command 1001, request edit box 1002 on CreateUserInterface, and log
 * shutdown and disconnect. Main builds a HostApplication and obtains a component site for this
 * type from ComponentKernel. It then drives the site through the host calls in order: Connect
 * through StartupCompleted, then host messages, then ShutDownRequest, StartShutdown,
 * RemoveGUIElements and Disconnect.
 */
using System;
using System.Reflection;
using Stubs.Host;
using torneTec.Common.FrameComponent;
using torneTec.XDeskFrame.Component;
using torneTec.XDeskFrameLib2;

namespace Example
{
    /// <summary>
    /// An example component: it binds one command and creates one toolbar control when the host
    /// asks for its user interface.
    /// </summary>
    public class ExampleComponent : IFrameComponent
    {
        public const int HelloCommand = 1001;
        public const int SearchBox = 1002;
        /// <summary>
        /// Written by the execute handler and read by the state handler, so the command reports
        /// checked only after it has run at least once; one SendCommand reaching the handler makes
        /// it 1 and the later state query then sees IsChecked = true.
        /// </summary>
        public int Executed;

        public string Name => "Example";

        public void SetSite(IFrameComponentSite site)
        {
            var hello = new FrameCommandBinding(HelloCommand);
            // The pre-increment makes the first execution print 1x.
            hello.Executed += (s, e) => Console.WriteLine($"  component: command {HelloCommand} executed ({++Executed}x)");
            hello.UpdateCommandState += (s, e) => { e.IsEnabled = true; e.IsChecked = Executed > 0; };
            site.Commands.Add(hello);
            site.CreateUserInterface += (s, e) => e.CreateEditBox(SearchBox).EditHint = "Search";
            site.ShutdownRequest += (s, e) => Console.WriteLine("  component: shutdown requested, agreeing");
            site.Disconnect += (s, e) => Console.WriteLine("  component: disconnecting");
        }
    }

    /// <summary>Does the host's part, on the stand-in host from stubs/, and prints what the kernel did.</summary>
    internal static class Program
    {
        private static void Main()
        {
            var host = new HostApplication("XDesk", "7.1");
            // The kernel receives this assembly's file path and the component's full type name, so
            // it finds the component by name; the result is typed object and is used only through
            // the interface casts below.
            object site = ComponentKernel.CreateComponentSite(Assembly.GetExecutingAssembly().Location, typeof(ExampleComponent).FullName);
            var init = (IComponentInitialize)site;
            var fin = (IComponentFinalize)site;

            Console.WriteLine("Connect");
            init.Connect(host, null);
            Console.WriteLine($"  host: {host.MessageManager.Sinks.Count} message sink advised");
            Console.WriteLine("ConnectToOtherComponents");
            init.ConnectToOtherComponents();
            Console.WriteLine("InsertGUIElements");
            init.InsertGUIElements();
            foreach (HostControl c in host.MainWindow.Toolbars.InitialToolbar.Controls.Items)
                Console.WriteLine($"  host: toolbar control {c.CommandID} ({c.Type})");
            Console.WriteLine("FinalizeInitialization");
            ((IComponentInitialize2)site).FinalizeInitialization();
            Console.WriteLine("StartupCompleted");
            init.StartupCompleted();

            Console.WriteLine($"Host message: command {ExampleComponent.HelloCommand}");
            Console.WriteLine($"  host: handled = {host.MessageManager.SendCommand(ExampleComponent.HelloCommand)}");
            Console.WriteLine($"Host message: state of command {ExampleComponent.HelloCommand}");
            bool handled = host.MessageManager.QueryCommandState(ExampleComponent.HelloCommand, out bool enabled, out bool isChecked);
            Console.WriteLine($"  host: handled = {handled}, enabled = {enabled}, checked = {isChecked}");

            Console.WriteLine("ShutDownRequest");
            // Starts at 0 and is cast to char when printed, so any character code the site writes
            // back shows as that character; the same variable is then passed on to StartShutdown.
            sbyte flag = 0;
            fin.ShutDownRequest(ref flag);
            Console.WriteLine($"  host: shutdown possible = '{(char)flag}'");
            Console.WriteLine("StartShutdown");
            fin.StartShutdown(ref flag);
            Console.WriteLine($"  host: stop shutdown = '{(char)flag}'");
            Console.WriteLine("RemoveGUIElements");
            fin.RemoveGUIElements();
            // Sent after RemoveGUIElements, so it shows whether control 1002 is still answered
            // once the interface elements are gone.
            Console.WriteLine($"  host: notification to control {ExampleComponent.SearchBox} handled = {host.MessageManager.SendControlNotify(ExampleComponent.SearchBox, 0x0200)}");
            Console.WriteLine("Disconnect");
            fin.Disconnect();
            // Compared with the count printed after Connect, this shows whether Disconnect took
            // the message sink away.
            Console.WriteLine($"  host: {host.MessageManager.Sinks.Count} message sinks advised");
        }
    }
}
