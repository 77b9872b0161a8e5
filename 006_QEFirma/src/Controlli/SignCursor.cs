/*
 * Builds a 200 by 50 WPF control: a blue-bordered, translucent blue box that holds a text box for
 * the signer's name and two buttons. The buttons raise OnConfirm and OnDelete with the control
 * itself as sender. Firmatario reads and writes the text box directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QEFirma.Controlli
{
    /// <summary>
    /// A signature field placed in the editor, 200 by 50 like the editor's pointer box: the
    /// signer's name can be typed in it, ✓ confirms it and ✕ removes it.
    /// </summary>
    public class SignCursor : UserControl
    {
        private readonly TextBox txtFirmatario = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
        public event EventHandler OnConfirm;
        public event EventHandler OnDelete;

        public string Firmatario
        {
            get { return txtFirmatario.Text; }
            set { txtFirmatario.Text = value; }
        }

        public SignCursor()
        {
            Width = 200;
            Height = 50;
            Button btnConferma = new Button { Content = "✓", Width = 24 };
            Button btnElimina = new Button { Content = "✕", Width = 24 };
            btnConferma.Click += (s, e) => OnConfirm?.Invoke(this, EventArgs.Empty);
            btnElimina.Click += (s, e) => OnDelete?.Invoke(this, EventArgs.Empty);
            DockPanel pannello = new DockPanel();
            // DockPanel places children in the order they are added, so ✕, docked right first,
            // sits at the far edge and ✓ sits to its left. The text box is added last, and it
            // fills the remaining width because LastChildFill is on by default.
            DockPanel.SetDock(btnElimina, Dock.Right);
            DockPanel.SetDock(btnConferma, Dock.Right);
            pannello.Children.Add(btnElimina);
            pannello.Children.Add(btnConferma);
            pannello.Children.Add(txtFirmatario);
            Content = new Border { BorderBrush = Brushes.Blue, BorderThickness = new Thickness(1), Background = new SolidColorBrush(Color.FromArgb(0x33, 0, 0, 0xFF)), Child = pannello };
        }
    }
}
