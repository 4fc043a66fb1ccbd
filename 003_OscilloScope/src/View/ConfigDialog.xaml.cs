using AppFramework.Wpf.Mvvm.Service;
using System.Windows;

namespace OscilloScope.View
{
	/// <summary>
	/// Interaction logic for ConfigDialog.xaml
	/// </summary>
	public partial class ConfigDialog : Window
	{
		public ConfigDialog()
		{
			InitializeComponent();

			// The handler is empty; no load-time setup is done.
			Loaded += (sender, e) =>
			{
			};
		}
	}
}
