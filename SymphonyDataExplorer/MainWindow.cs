/*
 * Builds the whole main window in code. Option fields on the left are bound to
 * MainViewModel.Options, and the statement editor, Run button, status line and result grid fill
 * the rest. Each field is added through addField, which stacks a heading above the control and
 * optionally binds one property. The view model receives the grid's column collection and a width
 * getter, so it can lay out result columns itself while the grid shows its Results list.
 */
using Symphony.Conductor.Converters;
using SymphonyDataExplorer.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SymphonyDataExplorer
{
    /// <summary>
    /// Main window, built in code: program options, data object types, field picker, command text and results
    /// </summary>
    public class MainWindow : Window
    {
        /// <summary>
        /// Initializes a new MainWindow
        /// </summary>
        public MainWindow()
        {
            Title = "Symphony Data Explorer";
            DataGrid results = new DataGrid { AutoGenerateColumns = false, IsReadOnly = true };
            // Columns are not generated automatically, so the rows show only the columns the view
            // model adds to results.Columns.
            results.SetBinding(ItemsControl.ItemsSourceProperty, "Results");
            // The width is passed as a lambda so ActualWidth is read when a query runs, not while
            // the window is still being built.
            MainViewModel viewModel = new MainViewModel(results.Columns, () => results.ActualWidth);
            DataContext = viewModel;

            StackPanel options = new StackPanel { Width = 300, Margin = new Thickness(4) };
            SynergyAlphaConverter alphaConverter = new SynergyAlphaConverter();
            addField(options, "Username", new TextBox(), TextBox.TextProperty, "Options.Username", alphaConverter);
            // PasswordBox.Password is not a dependency property and cannot be bound. No property
            // is passed here, and the next line copies the password into the options on every
            // change instead.
            PasswordBox password = addField(options, "Password", new PasswordBox(), null, null, null);
            password.PasswordChanged += (sender, e) => viewModel.Options.Password = password.Password;
            addField(options, "Bridge server name", new TextBox(), TextBox.TextProperty, "Options.Server_name", alphaConverter);
            addField(options, "Bridge server port #", new TextBox(), TextBox.TextProperty, "Options.Port_number", new SynergyDecimalConverter());
            addField(options, "Data object assembly", new TextBox(), TextBox.TextProperty, "Options.Data_assembly", alphaConverter);
            // addField returns the control, so the editable combo box can also get its list of
            // mapper methods from Options.MapperList.
            addField(options, "Table mapping method", new ComboBox { IsEditable = true }, ComboBox.TextProperty, "Options.Table_mapper_method", alphaConverter)
                .SetBinding(ItemsControl.ItemsSourceProperty, "Options.MapperList");
            // A null heading still adds an empty TextBlock above the button.
            addField(options, null, new Button { Content = "Connect" }, Button.CommandProperty, "ConnectCommand", null);
            addField(options, "Data object", new ComboBox { DisplayMemberPath = "SimpleName" }, ComboBox.SelectedItemProperty, "SelectedDataObject", null)
                .SetBinding(ItemsControl.ItemsSourceProperty, "DataObjects");
            FrameworkElementFactory fieldCheck = new FrameworkElementFactory(typeof(CheckBox));
            fieldCheck.SetBinding(ContentControl.ContentProperty, new Binding("Field_name"));
            // OneWay keeps the check box from writing Select_data directly. A click runs the
            // item's ChangeStateCommand instead.
            fieldCheck.SetBinding(CheckBox.IsCheckedProperty, new Binding("Select_data") { Mode = BindingMode.OneWay });
            fieldCheck.SetBinding(CheckBox.CommandProperty, new Binding("ChangeStateCommand"));
            addField(options, "Fields", new ListBox { Height = 200, ItemTemplate = new DataTemplate { VisualTree = fieldCheck } }, ItemsControl.ItemsSourceProperty, "Fields", null);

            DockPanel statement = new DockPanel { Margin = new Thickness(4) };
            TextBox commandText = new TextBox { AcceptsReturn = true, Height = 80 };
            // PropertyChanged pushes every keystroke into CommandText, instead of waiting for the
            // text box to lose focus.
            commandText.SetBinding(TextBox.TextProperty, new Binding("CommandText") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            Button run = new Button { Content = "Run" };
            run.SetBinding(Button.CommandProperty, "RunCommand");
            TextBlock status = new TextBlock();
            status.SetBinding(TextBlock.TextProperty, "Status");
            foreach (UIElement top in new UIElement[] { commandText, run, status })
            {
                DockPanel.SetDock(top, Dock.Top);
                statement.Children.Add(top);
            }
            // Added last, so with the DockPanel's default last-child fill the grid takes the space
            // left below the text, button and status.
            statement.Children.Add(results);

            DockPanel main = new DockPanel();
            // Options dock left, and the statement panel, added last, fills the remaining width.
            DockPanel.SetDock(options, Dock.Left);
            main.Children.Add(options);
            main.Children.Add(statement);
            Content = main;
        }

        /// <summary>
        /// Always adds a heading TextBlock and the element to the panel. A binding is created only
        /// when a property is given. The converter may be null.
        /// </summary>
        private static T addField<T>(Panel panel, string heading, T element, DependencyProperty property, string path, IValueConverter converter) where T : FrameworkElement
        {
            panel.Children.Add(new TextBlock { Text = heading });
            panel.Children.Add(element);
            if (property != null)
            {
                element.SetBinding(property, new Binding(path) { Converter = converter });
            }
            return element;
        }
    }
}
