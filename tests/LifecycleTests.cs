/*
 * Drives the stages a host runs on a connected component and checks which site events they raise,
 * in which order, and what is passed back. The configure callback given to Kernel subscribes to
 * site events. Start and the Finalize_ members then play the host's calls, and the site cast to
 * IComponentFinalize2 reports a cancelled shutdown. Shutdown votes come back through ref sbyte
 * parameters set to the characters '1' or '0'.
 */
using System.Collections.Generic;
using torneTec.Common.FrameComponent;
using torneTec.XDeskFrameLib2;
using Xunit;

namespace ComponentKernelNET.Tests
{
    public class LifecycleTests
    {
        [Fact]
        public void The_host_runs_every_stage_and_the_component_sees_each_in_order()
        {
            // Records each stage as its event fires, and the last assertion fixes the order.
            var seen = new List<string>();
            // Flipped between the two ShutDownRequest calls so that one handler first allows and
            // then vetoes the shutdown.
            bool veto = false;
            IEditBox box = null;
            var kernel = new Kernel(site =>
            {
                site.ConnectToOtherComponents += (s, e) => seen.Add("connect");
                site.CreateUserInterface += (s, e) => { seen.Add("ui"); box = e.CreateEditBox(7); };
                site.FinalizeInitialization += (s, e) => seen.Add("finalize");
                site.StartupCompleted += (s, e) => seen.Add("started");
                site.ShutdownRequest += (s, e) => e.Cancel = veto;
                site.StartShutdown += (s, e) => seen.Add("shutdown");
                site.StoppedShutdown += (s, e) => seen.Add(e.Reason.ToString());
                site.RemoveUserInterface += (s, e) => seen.Add("remove ui");
                site.RemoveComponentConnections += (s, e) => seen.Add("remove connections");
                site.Disconnect += (s, e) => seen.Add("disconnect");
            });
            // The kernel's Site is the component's site object, and connecting has already
            // registered one message sink.
            Assert.Same(kernel.Component.Site, kernel.Site);
            Assert.Single(kernel.Messages.Sinks);
            kernel.Start();
            Assert.Equal(7, kernel.Toolbars.InitialToolbar.Controls.Items[0].CommandID);

            // ShutDownRequest answers '1' when no handler cancels and '0' after the veto.
            // StartShutdown leaves '0' when no handler stops it.
            sbyte possible = 0, stop = 0;
            kernel.Finalize_.ShutDownRequest(ref possible);
            Assert.Equal((sbyte)'1', possible);
            veto = true;
            kernel.Finalize_.ShutDownRequest(ref possible);
            Assert.Equal((sbyte)'0', possible);
            kernel.Finalize_.StartShutdown(ref stop);
            Assert.Equal((sbyte)'0', stop);
            ((IComponentFinalize2)kernel.Site).ShutdownCanceled(ShutdownCanceledReasonConstants.xfscrUserCanceled);

            // The edit box handles notifications until RemoveGUIElements, after which the same
            // notify goes unhandled.
            Assert.True(kernel.Messages.SendControlNotify(7, 0x0200));
            kernel.Finalize_.RemoveGUIElements();
            Assert.False(kernel.Messages.SendControlNotify(7, 0x0200));
            kernel.Finalize_.RemoveComponentConnections();
            kernel.Disconnect();

            // Disconnect unregisters the sink added at connection.
            Assert.Empty(kernel.Messages.Sinks);
            // StoppedShutdown records the enum name of its reason, so the user cancel appears
            // between "shutdown" and "remove ui".
            Assert.Equal(new[] { "connect", "ui", "finalize", "started", "shutdown", "UserCanceledShutdown",
                "remove ui", "remove connections", "disconnect" }, seen);
        }

        [Fact]
        public void Shutdown_vote_cancelled_by_a_handler_stops_the_shutdown()
        {
            // Setting Cancel in StartShutdown turns the ref result into '1'.
            using var kernel = new Kernel(site => site.StartShutdown += (s, e) => e.Cancel = true);
            sbyte stop = 0;
            kernel.Finalize_.StartShutdown(ref stop);
            Assert.Equal((sbyte)'1', stop);
        }

        /// <summary>
        /// Each host cancel reason maps to one StoppedShutdownReason; the user cancel case is
        /// covered by the first test.
        /// </summary>
        [Theory]
        [InlineData(ShutdownCanceledReasonConstants.xfscrNone, StoppedShutdownReason.Unspecific)]
        [InlineData(ShutdownCanceledReasonConstants.xfscrComponentCanceled, StoppedShutdownReason.ComponentCanceledShutdown)]
        [InlineData(ShutdownCanceledReasonConstants.xfscrError, StoppedShutdownReason.AnErrorOccurred)]
        public void Stopped_shutdown_maps_the_host_reason(ShutdownCanceledReasonConstants reason, StoppedShutdownReason expected)
        {
            var got = new List<StoppedShutdownReason>();
            // No Start is needed: a shutdown cancel reaches StoppedShutdown on a connected kernel
            // that was never started.
            using var kernel = new Kernel(site => site.StoppedShutdown += (s, e) => got.Add(e.Reason));
            ((IComponentFinalize2)kernel.Site).ShutdownCanceled(reason);
            Assert.Equal(expected, Assert.Single(got));
        }

        [Fact]
        public void A_failing_connect_leaves_no_connected_frame_behind()
        {
            // A configure callback that throws makes the Kernel constructor throw, so the callback
            // runs inside the connection.
            Assert.Throws<System.InvalidOperationException>(() => new Kernel(site => throw new System.InvalidOperationException()));
            // A fresh connection still works, so the failed one was paired with a disconnect.
            using var kernel = new Kernel(hostName: "Second");
            // The application name comes from the hostName given to the kernel.
            Assert.Equal("Second", kernel.Component.Site.Application.Name);
        }
    }
}
