using System.Windows.Controls;

using MahApps.Metro.Controls;
using FirstFloor.ModernUI.Presentation;
using System.Windows;

using Build.ViewModel;

using Build.Common;
using Build.Common.Parser;
using Build.Common.PropertyClasses.Base;
using Build.Common.PropertyClasses.Project.InteractionsDataClasses;
using Build.Common.PropertyClasses.Project.Kinetics;
using Build.Common.PropertyClasses.Project.InteractionClasses;
using System.Windows.Controls.Primitives;
using Build.Common.PropertyClasses.Project.KineticsFit;
using MahApps.Metro.Controls.Dialogs;
using Build.Common.FittingBase;
using Telerik.Windows.Controls;
using Build.Common.PropertyClasses.Project;

using FirstFloor.ModernUI.Windows.Controls;
using T_S.WPF.CustomControl;
using Build.Common.Library;
using Build.ViewModels.Base;

namespace Build.Pages
#region Speichern
{

	/// <summary>
	/// Interaction logic for PropertiesView.xaml
	/// </summary>
	public partial class PropertiesView : UserControl {

		/// <summary>
		/// The code-behind only loads the XAML. This class never switches the GridVisibility states
		/// StateKinetics and StateUnkwown that the XAML defines.
		/// </summary>
		public PropertiesView() {
			InitializeComponent();
        }

	}
#endregion
}
