/*
 * Code-behind for a properties user control whose constructor only builds the element tree defined
 * in its XAML markup.
 */
using System.Windows.Controls;

using MahApps.Metro.Controls;
using System.Windows;

using Build.ViewModel;

using Build.Common;
using Build.Common.PropertyClasses.Base;
using Build.Common.PropertyClasses.Project.Kinetics;
using System.Windows.Controls.Primitives;
using Telerik.Windows.Controls;
using Build.Common.PropertyClasses.Project;

using FirstFloor.ModernUI.Windows.Controls;
using Build.ViewModels.Base;

namespace Build.Pages
{

	/// <summary>
	/// Interaction logic for PropertiesView.xaml
	/// </summary>
	public partial class PropertiesView : UserControl {

		public PropertiesView() {
			// Must run first, so that the named elements from the markup exist.
			InitializeComponent();
        }

	}
}
