// Stand-in for System.Windows.Interactivity triggers (TriggerBase, EventTrigger, collections), written
// from its callers: a trigger attaches to an element and invokes its actions when it fires.
using System.Collections.Specialized;
using System.Reflection;
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    /// <summary>A collection of attached objects that attaches each item to the owner's element.</summary>
    public abstract class AttachableCollection<T> : FreezableCollection<T>, IAttachedObject where T : DependencyObject, IAttachedObject
    {
        protected AttachableCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += this.OnItemsChanged;
        }

        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            this.AssociatedObject = dependencyObject;
            foreach (T item in this)
            {
                item.Attach(dependencyObject);
            }
        }

        public void Detach()
        {
            foreach (T item in this)
            {
                item.Detach();
            }
            this.AssociatedObject = null;
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (T item in e.OldItems)
                {
                    item.Detach();
                }
            }
            if (e.NewItems != null && this.AssociatedObject != null)
            {
                foreach (T item in e.NewItems)
                {
                    item.Attach(this.AssociatedObject);
                }
            }
        }
    }

    public sealed class TriggerCollection : AttachableCollection<TriggerBase>
    {
        protected override Freezable CreateInstanceCore() => new TriggerCollection();
    }

    public class TriggerActionCollection : AttachableCollection<TriggerAction>
    {
        protected override Freezable CreateInstanceCore() => new TriggerActionCollection();
    }

    /// <summary>Base of all triggers: holds actions and invokes them when the trigger fires.</summary>
    public abstract class TriggerBase : Animatable, IAttachedObject
    {
        // Held in a dependency property so the actions share the trigger's inheritance context and
        // their bindings resolve against the element's DataContext.
        private static readonly DependencyPropertyKey ActionsPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(Actions), typeof(TriggerActionCollection), typeof(TriggerBase), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ActionsProperty = ActionsPropertyKey.DependencyProperty;

        private DependencyObject associatedObject;

        protected TriggerBase()
        {
            this.SetValue(ActionsPropertyKey, new TriggerActionCollection());
        }

        public TriggerActionCollection Actions => (TriggerActionCollection)this.GetValue(ActionsProperty);

        public DependencyObject AssociatedObject => this.associatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == this.associatedObject)
            {
                return;
            }
            this.associatedObject = dependencyObject;
            this.Actions.Attach(dependencyObject);
            this.OnAttached();
        }

        public void Detach()
        {
            this.OnDetaching();
            this.associatedObject = null;
            this.Actions.Detach();
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        /// <summary>Invokes every action of this trigger with the given parameter.</summary>
        protected void InvokeActions(object parameter)
        {
            foreach (TriggerAction action in this.Actions)
            {
                action.CallInvoke(parameter);
            }
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(this.GetType());
    }

    public abstract class TriggerBase<T> : TriggerBase where T : DependencyObject
    {
        protected new T AssociatedObject => (T)base.AssociatedObject;
    }

    /// <summary>Fires when the named event of the associated object is raised.</summary>
    public class EventTrigger : TriggerBase<DependencyObject>
    {
        public static readonly DependencyProperty EventNameProperty = DependencyProperty.Register(
            nameof(EventName), typeof(string), typeof(EventTrigger), new FrameworkPropertyMetadata("Loaded", OnEventNameChanged));

        private EventInfo subscribedEvent;
        private Delegate handler;

        public EventTrigger()
        {
        }

        public EventTrigger(string eventName)
        {
            this.EventName = eventName;
        }

        public string EventName
        {
            get { return (string)this.GetValue(EventNameProperty); }
            set { this.SetValue(EventNameProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.Subscribe();
        }

        protected override void OnDetaching()
        {
            this.Unsubscribe();
            base.OnDetaching();
        }

        protected virtual void OnEvent(EventArgs eventArgs)
        {
            this.InvokeActions(eventArgs);
        }

        private void OnEventImpl(object sender, EventArgs eventArgs)
        {
            this.OnEvent(eventArgs);
        }

        private static void OnEventNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trigger = (EventTrigger)d;
            trigger.Unsubscribe();
            trigger.Subscribe();
        }

        private void Subscribe()
        {
            var source = this.AssociatedObject;
            if (source == null || string.IsNullOrEmpty(this.EventName))
            {
                return;
            }
            var eventInfo = source.GetType().GetEvent(this.EventName);
            if (eventInfo == null)
            {
                throw new ArgumentException("Event '" + this.EventName + "' not found on " + source.GetType().Name + ".");
            }
            var method = typeof(EventTrigger).GetMethod(nameof(OnEventImpl), BindingFlags.Instance | BindingFlags.NonPublic);
            this.handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, method);
            eventInfo.AddEventHandler(source, this.handler);
            this.subscribedEvent = eventInfo;
        }

        private void Unsubscribe()
        {
            if (this.subscribedEvent != null && this.AssociatedObject != null)
            {
                this.subscribedEvent.RemoveEventHandler(this.AssociatedObject, this.handler);
            }
            this.subscribedEvent = null;
            this.handler = null;
        }
    }

    /// <summary>Names the trigger an action gets by default on a given element type.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class DefaultTriggerAttribute : Attribute
    {
        public DefaultTriggerAttribute(Type targetType, Type triggerType, object parameter)
            : this(targetType, triggerType, new[] { parameter })
        {
        }

        public DefaultTriggerAttribute(Type targetType, Type triggerType, params object[] parameters)
        {
            this.TargetType = targetType;
            this.TriggerType = triggerType;
            this.Parameters = parameters;
        }

        public Type TargetType { get; }

        public Type TriggerType { get; }

        public object[] Parameters { get; }
    }
}
