/*
 * Shows a print preview: SetContent puts the first of the supplied flow documents into the scroll
 * viewer.
 */
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for PrintPreviewView.xaml
    /// </summary>
    public partial class PrintPreviewView : UserControl
    {
        public PrintPreviewView(SalesViewModel model)
        {
            this.Content = model;
            InitializeComponent();
        }

        public void SetContent(List<FlowDocument> docs)
        {
            if (docs != null)
            {
                // A null list leaves the current document in place, while an empty list yields
                // null here and clears the viewer.
                Preview_FlowDocumentScrollViewer.Document = docs.FirstOrDefault();                
            }

        }
    }
}
