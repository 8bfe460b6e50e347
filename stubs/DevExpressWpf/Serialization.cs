// Stand-in for DevExpress WPF layout serialization (DevExpress.Xpf.Core.Serialization, not served): the
// attached events a layout's owner raises around saving and restoring, and the per-property filter.
using System.Windows;

namespace DevExpress.Xpf.Core.Serialization
{
    public class AllowPropertyEventArgs : RoutedEventArgs
    {
        public AllowPropertyEventArgs(DependencyProperty dependencyProperty)
            : base(DXSerializer.AllowPropertyEvent)
        {
            DependencyProperty = dependencyProperty;
        }

        public DependencyProperty DependencyProperty { get; }

        public bool Allow { get; set; } = true;
    }

    public delegate void AllowPropertyEventHandler(object sender, AllowPropertyEventArgs e);

    public class EndDeserializingEventArgs : RoutedEventArgs
    {
        public EndDeserializingEventArgs()
            : base(DXSerializer.EndDeserializingEvent)
        {
        }
    }

    public delegate void EndDeserializingEventHandler(object sender, EndDeserializingEventArgs e);

    public static class DXSerializer
    {
        public static readonly RoutedEvent AllowPropertyEvent =
            EventManager.RegisterRoutedEvent("AllowProperty", RoutingStrategy.Direct, typeof(AllowPropertyEventHandler), typeof(DXSerializer));
        public static readonly RoutedEvent EndDeserializingEvent =
            EventManager.RegisterRoutedEvent("EndDeserializing", RoutingStrategy.Direct, typeof(EndDeserializingEventHandler), typeof(DXSerializer));
        public static readonly RoutedEvent StartSerializingEvent =
            EventManager.RegisterRoutedEvent("StartSerializing", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(DXSerializer));
        public static readonly RoutedEvent EndSerializingEvent =
            EventManager.RegisterRoutedEvent("EndSerializing", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(DXSerializer));

        public static void AddAllowPropertyHandler(DependencyObject d, AllowPropertyEventHandler handler) => (d as UIElement)?.AddHandler(AllowPropertyEvent, handler);

        public static void RemoveAllowPropertyHandler(DependencyObject d, AllowPropertyEventHandler handler) => (d as UIElement)?.RemoveHandler(AllowPropertyEvent, handler);

        public static void AddEndDeserializingHandler(DependencyObject d, EndDeserializingEventHandler handler) => (d as UIElement)?.AddHandler(EndDeserializingEvent, handler);

        public static void RemoveEndDeserializingHandler(DependencyObject d, EndDeserializingEventHandler handler) => (d as UIElement)?.RemoveHandler(EndDeserializingEvent, handler);

        public static void AddStartSerializingHandler(DependencyObject d, RoutedEventHandler handler) => (d as UIElement)?.AddHandler(StartSerializingEvent, handler);

        public static void RemoveStartSerializingHandler(DependencyObject d, RoutedEventHandler handler) => (d as UIElement)?.RemoveHandler(StartSerializingEvent, handler);

        public static void AddEndSerializingHandler(DependencyObject d, RoutedEventHandler handler) => (d as UIElement)?.AddHandler(EndSerializingEvent, handler);

        public static void RemoveEndSerializingHandler(DependencyObject d, RoutedEventHandler handler) => (d as UIElement)?.RemoveHandler(EndSerializingEvent, handler);
    }
}
