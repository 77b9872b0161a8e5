using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

namespace QEFirma
{
    /// <summary>
    /// Main Window.
    /// </summary>
    public partial class Primary: System.Windows.Window
    {
        /*******************************************************************************************/
        public Primary()
        {
            InitializeComponent();
            WindowState = System.Windows.WindowState.Normal;
            Activate();
            //
            // For going to fullscreen, we need to do this after the window handle has been created, which happens when calling "show".
            // So we move to the desired monitor in this event handler, which is triggered after the window handle has been created.
            SourceInitialized += Primary_SourceInitialized;
        }
        /****************************************************************/
        void Primary_SourceInitialized(object sender, EventArgs e)
        {
            MaximizeToSecondaryMonitor();
        }
        /****************************************************************/
        public void MaximizeToSecondaryMonitor()
        {
            //Used for getting second screen
            System.Windows.Forms.Screen secondaryScreen = System.Windows.Forms.Screen.AllScreens[0];
            //
            // A saved screen that is no longer connected falls back to the automatic choice.
            if (App.config.indiceSchermoWacom > 0 && App.config.indiceSchermoWacom <= System.Windows.Forms.Screen.AllScreens.Length)
            {
                // Get index 0 based...
                secondaryScreen = System.Windows.Forms.Screen.AllScreens[App.config.indiceSchermoWacom - 1];
            }
            else
            {
                //
                foreach (var screen in System.Windows.Forms.Screen.AllScreens.Where(s => !s.Primary))
                {
                    // The non-primary screen that reaches farthest right wins. With a single
                    // screen, screen 0 is kept.
                    if (screen.WorkingArea.Right > secondaryScreen.WorkingArea.Right)
                    {
                        secondaryScreen = screen;
                    }
                }
            }
            //
            Left = secondaryScreen.WorkingArea.Left;
            // Only the position is set, not the size.
            Top = secondaryScreen.WorkingArea.Top;
            //
            File.AppendAllText(App.fileLog, "Acquisisco schermo principale " + App.config.indiceSchermoWacom.ToString() +  " in posizione: " + Left.ToString() + " " + Top.ToString() + Environment.NewLine);
            //
            Activate();
        }
        /*******************************************************************************************/
    }//****************************
}//*******************************
