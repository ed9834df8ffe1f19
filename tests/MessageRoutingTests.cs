/*
 * Checks how host messages sent through kernel.Messages reach the component. Commands run
 * FrameCommandBinding.Executed, state queries take enabled and checked from UpdateCommandState,
 * and control notifications go to the toolbar control with the matching id. Each send returns
 * whether anything handled it.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.FrameComponent;
using Xunit;

namespace ComponentKernelNET.Tests
{
    public class MessageRoutingTests
    {
        [Fact]
        public void Host_commands_and_state_queries_reach_the_components_binding()
        {
            int executed = 0;
            using var kernel = new Kernel(site =>
            {
                // A binding added to site.Commands while connecting is live once the kernel has
                // started, without any toolbar control.
                var binding = new FrameCommandBinding(100);
                binding.Executed += (s, e) => executed++;
                binding.UpdateCommandState += (s, e) => { e.IsEnabled = true; e.IsChecked = true; };
                site.Commands.Add(binding);
            }).Start();

            Assert.True(kernel.Messages.SendCommand(100));
            Assert.Equal(1, executed);
            // The query returns true and copies IsEnabled and IsChecked as the handler set them.
            Assert.True(kernel.Messages.QueryCommandState(100, out bool enabled, out bool isChecked));
            Assert.True(enabled);
            Assert.True(isChecked);
            // Unbound id 101 gets false from both calls, with the out values discarded.
            Assert.False(kernel.Messages.SendCommand(101));
            Assert.False(kernel.Messages.QueryCommandState(101, out _, out _));
        }

        [Fact]
        public void A_toolbar_controls_binding_answers_after_the_components_own_commands()
        {
            IEditBox box = null;
            using var kernel = new Kernel(site => site.CreateUserInterface += (s, e) =>
            {
                box = e.CreateEditBox(200);
                box.UpdateCommandState += (o, a) => throw new InvalidOperationException("broken handler");
            }).Start();

            // A throwing handler is logged and the control answers disabled and unchecked.
            Assert.True(kernel.Messages.QueryCommandState(200, out bool enabled, out bool isChecked));
            Assert.False(enabled);
            Assert.False(isChecked);

            // Once the component binds the same id itself, its own binding wins.
            var own = new FrameCommandBinding(200);
            // Only IsEnabled is set; the query now reads this binding, added after startup,
            // instead of the control's throwing handler.
            own.UpdateCommandState += (s, e) => e.IsEnabled = true;
            kernel.Component.Site.Commands.Add(own);
            Assert.True(kernel.Messages.QueryCommandState(200, out enabled, out _));
            Assert.True(enabled);
        }

        [Fact]
        public void Control_notifications_reach_only_the_control_with_that_command_id()
        {
            int lostFocus = 0;
            using var kernel = new Kernel(site => site.CreateUserInterface += (s, e) =>
                e.CreateEditBox(300).LostFocus += (o, a) => lostFocus++).Start();

            // An unknown id and an unhandled notification code both return false without raising
            // LostFocus; only id 300 with 0x0200 counts.
            Assert.False(kernel.Messages.SendControlNotify(301, 0x0200));
            Assert.False(kernel.Messages.SendControlNotify(300, 1));
            Assert.True(kernel.Messages.SendControlNotify(300, 0x0200));
            Assert.Equal(1, lostFocus);
        }
    }
}
