// Stand-in for System.Windows.Interactivity actions (TriggerAction, TargetedTriggerAction), written
// from its callers: an action is attached to an element and invoked by its trigger.
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    public abstract class TriggerAction : Animatable, IAttachedObject
    {
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register(
            nameof(IsEnabled), typeof(bool), typeof(TriggerAction), new FrameworkPropertyMetadata(true));

        private DependencyObject associatedObject;

        public bool IsEnabled
        {
            get { return (bool)this.GetValue(IsEnabledProperty); }
            set { this.SetValue(IsEnabledProperty, value); }
        }

        public DependencyObject AssociatedObject => this.associatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == this.associatedObject)
            {
                return;
            }
            this.associatedObject = dependencyObject;
            this.OnAttached();
        }

        public void Detach()
        {
            this.OnDetaching();
            this.associatedObject = null;
        }

        internal void CallInvoke(object parameter)
        {
            if (this.IsEnabled)
            {
                this.Invoke(parameter);
            }
        }

        protected abstract void Invoke(object parameter);

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(this.GetType());
    }

    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        protected new T AssociatedObject => (T)base.AssociatedObject;
    }

    /// <summary>An action that works on a target element: TargetObject, else the element named
    /// TargetName, else the associated object.</summary>
    public abstract class TargetedTriggerAction<T> : TriggerAction<DependencyObject> where T : class
    {
        public static readonly DependencyProperty TargetObjectProperty = DependencyProperty.Register(
            nameof(TargetObject), typeof(object), typeof(TargetedTriggerAction<T>), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty TargetNameProperty = DependencyProperty.Register(
            nameof(TargetName), typeof(string), typeof(TargetedTriggerAction<T>), new FrameworkPropertyMetadata(null));

        public object TargetObject
        {
            get { return this.GetValue(TargetObjectProperty); }
            set { this.SetValue(TargetObjectProperty, value); }
        }

        public string TargetName
        {
            get { return (string)this.GetValue(TargetNameProperty); }
            set { this.SetValue(TargetNameProperty, value); }
        }

        protected T Target
        {
            get
            {
                if (this.TargetObject != null)
                {
                    return this.TargetObject as T;
                }
                if (!string.IsNullOrEmpty(this.TargetName) && this.AssociatedObject is FrameworkElement element)
                {
                    return element.FindName(this.TargetName) as T;
                }
                return this.AssociatedObject as T;
            }
        }
    }
}
