/*
 * Turns a ServiceStatus into a brush for WPF binding: green for Running, red for Stopped, grey for
 * NotInstalled and purple for any other value; conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using UsbChanger.Classi;
namespace UsbChanger.Resources.Converter
{
    
    public class StatusTocolor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SolidColorBrush brush = new SolidColorBrush(Color.FromRgb(217, 24, 24));
            // The value is unboxed straight to ServiceStatus, so a bound value of any other type
            // throws here; every branch replaces the initial red brush with a new one.
            switch ((ServiceStatus)value)
            {
                case ServiceStatus.Running:
                    brush = new SolidColorBrush(Color.FromRgb(20, 201, 26));
                    break;
                case ServiceStatus.Stopped:
                    brush = new SolidColorBrush(Color.FromRgb(217, 24, 24));
                    break;
                case ServiceStatus.NotInstalled:
                    brush = new SolidColorBrush(Color.FromRgb(156, 156, 156));
                    break;
                default:
                    brush = new SolidColorBrush(Color.FromRgb(189, 20, 201));
                    break;
            }
            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
