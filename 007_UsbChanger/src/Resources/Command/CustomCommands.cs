/*
 * Declares two routed commands for the views to bind: Configura, which has no shortcut, and
 * Refresh, labelled Aggiorna, which F5 also raises; both use this class as their owner type.
 */
using System.Windows.Input;
namespace UsbChanger.Resources.Command
{
    public static class CustomCommands
    {
        public static readonly RoutedUICommand Configura = new RoutedUICommand
            (
                "Configura",
                "Configura",
                typeof(CustomCommands)
            );

        public static readonly RoutedUICommand Refresh = new RoutedUICommand
            (
                "Aggiorna",
                "Aggiorna",
                typeof(CustomCommands),
                new InputGestureCollection()
                {
                    new KeyGesture(Key.F5)
                }
            );
    }
}
