// Stand-in for HandyControl.Data: event argument types.
using System.Windows;

namespace HandyControl.Data
{
    /// <summary>Routed event arguments carrying one value.</summary>
    public class FunctionEventArgs<T> : RoutedEventArgs
    {
        public FunctionEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }

        public T Info { get; set; }
    }
}
