/*
 * Holds the settings shown in the configuration dialog: sound device names, sample rate choices,
 * window function choices and the volt scale, each with its selected index. OK and Cancel close
 * the dialog through IWindowService, passing true or false so the caller can tell which button
 * ended it.
 */
using AppFramework;
using OscilloScope.Logics;
using AppFramework.Wpf.Mvvm;
using AppFramework.Wpf.Mvvm.Service;
using OscilloScope.Configuration;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace OscilloScope.View
{
	public class ConfigDialogViewModel : ViewModelBase
	{
		private ObservableCollection<string> _soundDeviceList;
		private int _selectedDeviceIndex;
		private int _selectedSampleIndex;
		private ObservableCollection<int> _sampleRateSources;

		private ObservableCollection<WindowItem> _windowItems;

		private int _selectedWindowFuncIndex;
		private double _voltPer;
		private int _yDisplayRange;

		public ConfigDialogViewModel()
		{
			SoundDeviceList = new ObservableCollection<string>();
			SelectedDeviceIndex = 0;

			// Index 3 selects the last of the four sample rate entries (5). Index 1 below selects
			// Hanning, following the window list's order.
			SelectedSampleIndex = 3;
			SampleRateSources = new ObservableCollection<int>
			{ 2, 3, 4, 5 };
			SelectedWindowFuncIndex = 1;

			WindowItemSources = new ObservableCollection<WindowItem>
			{
				new WindowItem(WindowItem.FuncType.Rectangular),
				new WindowItem(WindowItem.FuncType.Hanning),
				new WindowItem(WindowItem.FuncType.Hamming),
				new WindowItem(WindowItem.FuncType.FlatTop)
			};

			VoltPer = Config.GraphConfig.VoltPer;
		}

		public ObservableCollection<string> SoundDeviceList
		{
			get => _soundDeviceList;
			set { SetProperty(ref _soundDeviceList, value); }
		}

		public int SelectedDeviceIndex
		{
			get => _selectedDeviceIndex;
			set { SetProperty(ref _selectedDeviceIndex, value); }
		}

		public string SelectedDeviceName
		{
			get
			{
				// Returns an empty string while no devices are listed. Otherwise an index past the
				// end throws ArgumentOutOfRangeException.
				if (SoundDeviceList.Count <= 0) return string.Empty;
				return SoundDeviceList[SelectedDeviceIndex];
			}
		}

		public int SelectedSampleIndex
		{
			get => _selectedSampleIndex;
			set
			{
				SetProperty(ref _selectedSampleIndex, value); 

			}
		}
		public ObservableCollection<int> SampleRateSources
		{
			get => _sampleRateSources;
			set { SetProperty(ref _sampleRateSources, value); }
		}

		public ObservableCollection<WindowItem> WindowItemSources
		{
			get => _windowItems; set
			{
				SetProperty(ref _windowItems, value);
			}
		}

		public int SelectedWindowFuncIndex
		{
			get => _selectedWindowFuncIndex;
			set
			{
				SetProperty(ref _selectedWindowFuncIndex, value);
			}
		}

		public double VoltPer
		{
			get => _voltPer;
			set
			{
				SetProperty(ref _voltPer, value);

			}
		}
		public int YDisplayRange
		{
			get => _yDisplayRange;
			set { SetProperty(ref _yDisplayRange, value); }
		}

		public ICommand OKCommand
		{
			get
			{
				// A new command is built on every read. The dialog result passed here is true, and
				// Cancel passes false.
				return new DelegateCommand(() =>
				{
					var windowService = GetService<IWindowService>();
					windowService.CloseDialog(true);
				});
			}
		}

		public ICommand CancelCommand
		{
			get
			{
				return new DelegateCommand(() =>
				{
					var windowService = GetService<IWindowService>();
					windowService.CloseDialog(false);
				});
			}
		}
	}
}
