/*
 * Code-behind for a WPF progress window that loads its XAML and leaves its indeterminate progress
 * bar hidden when construction ends.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace StbServiceTool
{
    /// <summary>
    /// Interaction logic for ProgressInfo.xaml
    /// </summary>
    public partial class ProgressInfo : Window
    {
        public ProgressInfo()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates the named bar; the later Hidden
            // assignment wins, so the bar starts hidden.
            progressbarIndeterminate.Visibility = Visibility.Visible;
            progressbarIndeterminate.Visibility = Visibility.Hidden;
        }
    }
}
