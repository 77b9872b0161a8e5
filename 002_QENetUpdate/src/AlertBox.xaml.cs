/*
 * Shows a modal message dialog for the WPF app. Callers use the static Show, which first moves
 * itself onto the UI thread if needed, then opens the window with ShowDialog. The application's
 * shutdown mode is switched around the dialog so closing it cannot end the app, then set to
 * OnLastWindowClose.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static QENetUpdate.Modelli.Costanti;

namespace QENetUpdate
{
	/// <summary>
	/// Interaction logic for AlertBox.xaml
	/// </summary>
	public partial class AlertBox : Window
	{
		public AlertBox()
		{
			InitializeComponent();
		}
        /// <summary>
        /// If initialization fails, the exception is only appended to App.log and not rethrown, so
        /// Show still tries to display the window.
        /// </summary>
        public AlertBox(string msg, AlertLevel level = AlertLevel.Info, string caption = "Quaderno Elettronico DotNet Update")
        {
            try
            {
                InitializeComponent();
                this.txtMsg.Text = msg;
                this.txtCaption.Content = caption;
            }
            catch (Exception ex)
            {
                App.log.AppendLine("Errore Alert Box: " + ex.Message);
            }
        }
        private void Drag_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user move the window by dragging; marking the event handled stops it from
            // bubbling further.
            this.DragMove();
            e.Handled = true;
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Mostra la messagebox
        /// </summary>
        public static void Show(string msg, AlertLevel level = AlertLevel.Info, string caption = "Quaderno Elettronico DotNet Update")
        {
            // Chiamata anche dal BackgroundWorker dei controlli: la finestra va aperta sul thread della UI.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                // Invoke blocks the background caller until the dialog closes, so it waits like a
                // UI-thread caller.
                Application.Current.Dispatcher.Invoke(() => Show(msg, level, caption));
                return;
            }
            // Without this, closing the dialog while it is the only open window would shut down
            // the application.
            Application.Current.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
            AlertBox box = new AlertBox(msg, level, caption);
            box.ShowDialog();
            Application.Current.ShutdownMode = System.Windows.ShutdownMode.OnLastWindowClose;
        }
	}
}
