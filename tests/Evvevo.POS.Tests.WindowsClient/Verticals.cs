using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Evvevo.POS.Client.View;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.Sales.View;
using Evvevo.POS.WPF.Shared.Controls;
using SQLiteNetExtensions.Extensions;

namespace Evvevo.POS.Tests.WindowsClient
{
    /// <summary>
    /// The trades' own screens: the organisation's vertical, the restaurant's bill grid
    /// with its Manage Cart dialog, and the doctor associated from the spotlight search.
    /// </summary>
    internal static partial class Program
    {
        /// <summary>
        /// The organisation's vertical (VerticalType number) as the sync stores it, with what that
        /// trade's sync brings (a restaurant's variants for dine-in, a pharmacy's doctor and its
        /// register's pharmacy validation), then the sales screen loaded again as sign-in loads it.
        /// </summary>
        private static async Task vertical(string id)
        {
            Organization organization = Till.Connection.Table<Organization>().First();
            organization.VerticalId = int.Parse(id);
            Till.Connection.Update(organization);
            AppSettings.WebReporter.ConfigurationFactory.Organization = organization;
            if (id == "7")
            {
                // A restaurant's product (ServeEasy), which sign-in makes from the registration.
                Till.Registration.BaseProductName = "SERVQUICK";
                Till.Connection.InsertOrReplaceWithChildren(Till.Registration);
                AppSettings.WebReporter.CurrentBaseProduct = (await new ProductSpecificationCreatorAccess().CreateProductSpecification(Till.Registration.BaseProductName, CancellationToken.None)).Result;
                Till.Connection.Insert(new OrderType { AutoId = 5, Id = 1, Name = "Dine in" });
                foreach (Product product in Till.Connection.Table<Product>().ToList())
                {
                    Till.Connection.Insert(new Variant { AutoId = (int)product.Id, Id = (int)product.Id, ItemId = product.Id, OrderTypeId = 5, Selling = product.Price, Status = "Active" });
                }
            }
            else if (id == "1")
            {
                Till.Connection.Insert(new Doctor { Id = 1, Name = "Dr Asha Mehta", Mobile = "9800011111", PracticeNumber = "PR-1001", PrescriberBhfNumber = "BHF-1", Status = "Active" });
                Till.Connection.Insert(new RegisterConfiguration { Id = 1, TagId = "PHARM_CTR", ConfigValue = "1" });
            }
            await Client.MainViewModel.RegisterViewModel.LoadSalesView();
            await Idle(TimeSpan.FromSeconds(60), () => Client.Content is SalesView view && view != Screen && view.IsLoaded && !AppSettings.WebReporter.IsLoginSync);
            Screen = Client.Content as SalesView;
            Report["vertical"] = AppSettings.WebReporter.CurrentVertical?.GetType().Name;
        }

        /// <summary>
        /// From now on each Manage Cart dialog (the line's editor a restaurant opens for each item
        /// added) is answered with its OK button (Apply).
        /// </summary>
        private static Task applyManageCart(string argument)
        {
            var timer = new DispatcherTimer(TimeSpan.FromMilliseconds(200), DispatcherPriority.Background, (sender, e) =>
            {
                foreach (Window window in Application.Current.Windows.OfType<Window>().Where(i => i.IsVisible && Find<Evvevo.POS.Platform.BillGridCustomization.View.BillGridCustomEdit>(i) != null).ToList())
                {
                    Button ok = Find<Button>(window, null, b => b.IsDefault);
                    if (ok != null && ok.IsEnabled)
                    {
                        Click(ok);
                    }
                }
            }, Application.Current.Dispatcher);
            timer.Start();
            return Task.CompletedTask;
        }

        /// <summary>
        /// What the bill grid on the sales screen shows: its view and the rows of its grid.
        /// </summary>
        private static async Task billGrid(string argument)
        {
            var billView = (BillView)Screen.FindName("BillView");
            DataGrid grid = null;
            // The grid's rows follow the bill's lines once the screen has laid them out.
            await Idle(TimeSpan.FromSeconds(5), () => (grid = Find<DataGrid>(billView, "Salescart")) != null && grid.Items.Count == Client.MainViewModel.SalesViewModel.BillGridViewModel.BindModelBillItem?.Count);
            Report["billGrid"] = new
            {
                View = Client.MainViewModel.SalesViewModel.BillGridViewModel.Content?.GetType().FullName,
                Shown = grid != null && grid.IsVisible && grid.ActualHeight > 0,
                Rows = grid?.Items.OfType<Product>().Select(i => new { i.Name, i.Quantity, i.Total }).ToList()
            };
        }

        /// <summary>
        /// The doctor associated from the sales screen: its doctor button (the sales view model's
        /// DoctorClickCommand) opens the spotlight, where NAME is typed and Return pressed. NAME=PRACTICE: no doctor of that
        /// name, so the add dialog opens; its fields are typed (address, and without a practice
        /// number first), then the practice and prescriber numbers and OK. Reports the suggestions,
        /// whether OK was refused without the practice number, and the bill's doctor.
        /// </summary>
        private static async Task doctor(string argument)
        {
            string[] parts = argument.Split('=');
            var report = new Dictionary<string, object> { ["searched"] = parts[0] };
            var timer = AnswerEachWindow(window =>
            {
                if (Find<SpotLightLiveSearchTextBox>(window) is SpotLightLiveSearchTextBox box)
                {
                    return async () =>
                    {
                        box.Focus();
                        TextCompositionManager.StartComposition(new TextComposition(InputManager.Current, box, parts[0]));
                        report["suggestions"] = (box.Template.FindName("PART_ListBox", box) as ListBox)?.Items.OfType<Doctor>().Select(i => i.Name).ToList();
                        // Return runs on its own: what it opens (the add dialog) is modal.
                        _ = Application.Current.Dispatcher.InvokeAsync(() => Press(box, Key.Enter));
                    };
                }
                if (Find<AddVerticalItemView>(window) is AddVerticalItemView add)
                {
                    return async () =>
                    {
                        List<TextBox> fields = FindAll<TextBox>(add);
                        Write(fields[0], parts[0]);
                        Write(fields[1], "12 Hill Road");
                        Button ok = Find<Button>(add, null, b => b.IsDefault);
                        await Settle();
                        report["refusedWithoutPracticeNumber"] = !ok.IsEnabled;
                        report["fields"] = fields.Where(i => i.IsVisible).Count();
                        Write(fields[3], parts[1]);
                        Write(fields[4], "BHF-2231");
                        await Settle();
                        report["acceptedWithPracticeNumber"] = ok.IsEnabled;
                        Click(ok);
                    };
                }
                return null;
            });
            Click(Find<Button>(Screen, null, b => b.Command == Client.MainViewModel.SalesViewModel.DoctorClickCommand));
            Func<Doctor> billsDoctor = () => Client.MainViewModel.SalesViewModel.CartSegment.VerticalObjects?.GetValueOrDefault("Doctor") as Doctor;
            await Idle(TimeSpan.FromSeconds(20), () => billsDoctor()?.Name.Contains(parts[0]) == true);
            timer.Stop();
            Doctor doctor = billsDoctor();
            report["doctor"] = doctor == null ? null : new { doctor.Name, doctor.PracticeNumber };
            Report["doctor:" + parts[0]] = report;
        }

        /// <summary>
        /// Text typed into a field, as the keyboard types it.
        /// </summary>
        private static void Write(TextBox box, string text)
        {
            box.Focus();
            TextCompositionManager.StartComposition(new TextComposition(InputManager.Current, box, text));
        }

        /// <summary>
        /// Lets the commands look again whether they can run (the buttons' IsEnabled).
        /// </summary>
        private static async Task Settle()
        {
            CommandManager.InvalidateRequerySuggested();
            await Task.Delay(300);
        }

        private static T Find<T>(DependencyObject root, string name, Func<T, bool> match) where T : FrameworkElement
        {
            return FindAll<T>(root).FirstOrDefault(i => (name == null || i.Name == name) && match(i));
        }

        private static List<T> FindAll<T>(DependencyObject root) where T : FrameworkElement
        {
            var found = new List<T>();
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(root); i++)
            {
                DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(root, i);
                if (child is T element)
                {
                    found.Add(element);
                }
                found.AddRange(FindAll<T>(child));
            }
            return found;
        }
    }
}
