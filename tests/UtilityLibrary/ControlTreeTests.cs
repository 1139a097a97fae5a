using System;
using System.ComponentModel;
using System.Windows.Forms;
using cyviRix.Prm.Client.UtilityLibrary;
using Xunit;

namespace cyviRix.Tests.UtilityLibrary
{
    /// <summary>
    /// Lookups through a form's control tree, context values, and event subscribers.
    /// </summary>
    public class ControlTreeTests
    {
        /// <summary>
        /// A Panel subclass lets the lookups be told apart by exact type versus subclass.
        /// </summary>
        private class Pane : Panel
        {
        }

        /// <summary>
        /// The handler lives in Component.Events under a static key rather than in a delegate
        /// field. The subscribers must be read from that list.
        /// </summary>
        private class Notifier : Component
        {
            private static readonly object EventChanged = new object();

            public event EventHandler Changed
            {
                add { Events.AddHandler(EventChanged, value); }
                remove { Events.RemoveHandler(EventChanged, value); }
            }
        }

        [Fact]
        public void ControlsAreFoundUpAndDownTheTree()
        {
            using (Form form = new Form { Name = "form" })
            {
                Pane pane = new Pane { Name = "pane" };
                Panel inner = new Panel { Name = "inner" };
                TextBox box = new TextBox { Name = "box" };
                form.Controls.Add(pane);
                pane.Controls.Add(inner);
                inner.Controls.Add(box);

                // The generic lookup returns the nearest Panel, while the Type overload needs the
                // exact type Pane. GetSubclassOfParent skips Panel itself.
                Assert.Same(inner, Uty.GetParentControl<Panel>(box));
                Assert.Same(pane, Uty.GetParentControl(box, typeof(Pane)));
                Assert.Same(pane, Uty.GetSubclassOfParent<Panel>(box));
                Assert.Same(form, Uty.GetParentControlInterface<IContainerControl>(box));
                // The search starts at the parent, so the form cannot find itself.
                Assert.Null(Uty.GetParentControl<Form>(form));
                Assert.Same(box, Uty.GetChildControl<TextBox>(form));
                Assert.Same(box, Uty.GetChildControlInstance<TextBoxBase>(form));
                // With false, the box is not found, because the form holds it only through pane
                // and inner.
                Assert.Null(Uty.GetChildControlInstance<TextBox>(form, false));
                Assert.Equal("form/pane/inner/box", Uty.GetControlPath(box));
            }
        }

        [Fact]
        public void ContextValuesPassBetweenControls()
        {
            ControlContext context = new ControlContext();
            context.Add("PatientUid", 5, false, true);
            ControlContext copy = new ControlContext();
            copy.Add("PatientUid", new ControlContextValue(7));
            // With false, an existing value in the target is kept. Without it, the value is
            // overwritten along with its visibility.
            context.Copy(copy, false);
            Assert.Equal(7, copy.GetControlContextValue<int>("PatientUid"));
            context.Copy(copy);
            Assert.Equal(5, copy.GetControlContextValue<int>("PatientUid"));
            Assert.False(copy.GetValue("PatientUid").IsVisible);
            Assert.Null(copy.GetValue("Missing"));
        }

        [Fact]
        public void EventSubscribersAreReadFromTheEventList()
        {
            EventHandler handler = (sender, e) => { };
            using (Notifier notifier = new Notifier())
            {
                notifier.Changed += handler;
                Assert.Equal(new Delegate[] { handler }, Uty.GetEventSubscribers(typeof(Notifier), notifier, "Changed"));
            }
        }
    }
}
