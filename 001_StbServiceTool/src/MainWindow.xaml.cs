using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Newtonsoft.Json;

namespace StbServiceTool
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml. Offers every public method of Protocol and calls the
    /// chosen one with the values of the input boxes.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            comboBoxOperation.ItemsSource = typeof(Protocol).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            comboBoxOperation.SelectedIndex = 0;
        }

        /// <summary>
        /// Calls the chosen operation while ProgressInfo is shown and writes its raw reply into the
        /// reply box. A failed request has already been reported by HttpRequest's message box.
        /// </summary>
        private void ButtonSend_Click(object sender, RoutedEventArgs e)
        {
            MethodInfo method = (MethodInfo)comboBoxOperation.SelectedItem;
            object[] args;
            try
            {
                args = method.GetParameters().Select(GetArgument).ToArray();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ungültige Eingabe: " + ex.Message, "Eingabe", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            ProgressInfo progress = new ProgressInfo { Owner = this };
            progress.labelProgress.Content = method.Name + " läuft ...";
            progress.Show();
            // Lets the progress window draw before the request blocks this thread.
            Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
            try
            {
                string reply = (string)method.Invoke(new Protocol(), args);
                textBoxReply.Text = reply ?? "keine Antwort";
            }
            finally
            {
                progress.Close();
            }
        }

        /// <summary>
        /// Builds one argument from the input box that belongs to the parameter's name and type. Out
        /// parameters get null, ref parameters the JSON body parsed into their StbTypes class.
        /// </summary>
        private object GetArgument(ParameterInfo p)
        {
            if (p.IsOut)
            {
                return null;
            }
            if (p.ParameterType.IsByRef)
            {
                return JsonConvert.DeserializeObject(textBoxBody.Text, p.ParameterType.GetElementType());
            }
            if (p.ParameterType == typeof(bool))
            {
                return checkBoxActive.IsChecked == true;
            }
            if (p.ParameterType == typeof(int))
            {
                return int.Parse(textBoxValue.Text);
            }
            if (p.ParameterType == typeof(long))
            {
                return textBoxPulseTime.Text == "" ? 0L : long.Parse(textBoxPulseTime.Text);
            }
            switch (p.Name)
            {
                case "url":
                    return textBoxAddress.Text.Trim().TrimEnd('/');
                case "value":
                    return textBoxValue.Text;
                case "dateFrom":
                    return textBoxDateFrom.Text == "" ? null : textBoxDateFrom.Text;
                case "dateTo":
                    return textBoxDateTo.Text == "" ? null : textBoxDateTo.Text;
                default:
                    return textBoxName.Text;
            }
        }
    }
}
