/*
 * A bindable row for one frame or lens line, with category, barcode, MRP, quantity, pair and
 * price. Each notifying property stores its value and then raises OnPropertyChanged with its own
 * name, so bound views refresh. IsVisible is what FrameAndLensUXFilter reads to decide whether the
 * row is shown.
 */
using System;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.LibraryHelper;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public class FrameAndLensDtl : WPF.Shared.ViewModel.ViewModelBase
    {
        private double price;

        private string category;

        private string barcode;

        private double mrp;

        private int qty;

        private string pair;

        /// <summary>
        /// Starts false, so FrameAndLensUXFilter hides a new row until something sets IsVisible to
        /// true.
        /// </summary>
        private bool isVisible;

        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                // The string must match the property name exactly, or bindings on IsVisible will
                // not refresh.
                OnPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// These auto-properties raise no change notification, so a view bound to them does not
        /// update when they are reassigned.
        /// </summary>
        public FrameAndLensType Type { get; set; }

        public Product SelectedProduct { get; set; }

        public PrescriptionSearchViewModel PrescriptionSearchViewModel { get; set; }


        public string Category
        {
            get { return category; }
            set
            {
                category = value;
                OnPropertyChanged("Category");
            }
        }

        public string Barcode
        {
            get { return barcode; }
            set
            {
                barcode = value;
                OnPropertyChanged("Barcode");
            }
        }

        public double Mrp
        {
            get { return mrp; }
            set
            {
                mrp = value;
                OnPropertyChanged("Mrp");
            }
        }

        public string Pair
        {
            get { return pair; }
            set
            {
                pair = value;
                OnPropertyChanged("Pair");
            }
        }

        public int Qty
        {
            get { return qty; }
            set
            {
                qty = value;
                OnPropertyChanged("Qty");
            }
        }

        /// <summary>
        /// Price and Mrp are stored separately, and nothing here keeps one in step with the other.
        /// </summary>
        public double Price
        {
            get { return price; }
            set
            {
                price = value;
                OnPropertyChanged("Price");
            }
        }

    }
}
