// Stand-in for T_S.WPF.CustomControls, which no package registry here serves: only the
// SwitchCheckBox of the Kinetics page, as a plain WPF CheckBox.
using System.Windows.Controls;

namespace T_S.WPF.CustomControls
{
    public class SwitchCheckBox : CheckBox
    {
    }
}
