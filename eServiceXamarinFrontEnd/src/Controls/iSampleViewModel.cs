/*
 * Lazily created shared view model that exposes one iOptionGroup filled with four sample options.
 */
using System.Linq.Expressions;

namespace eServiceXamarinFrontEnd.Controls
{
	public class iSampleViewModel
	{

		#region ctor

		private static iSampleViewModel _instance;
		public static iSampleViewModel Instance
		{
			get
			{
				if (_instance == null)
				{
					// Created on the first read of Instance; later reads return the same object.
					_instance = new iSampleViewModel();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Field initializers run before the constructor body, so the group exists when
		/// init_instance fills it.
		/// </summary>
		private iOptionGroup _sampleOptionGroup = new iOptionGroup("Sample option group");

		protected iSampleViewModel()
		{
			init_instance();
		}
		#endregion ctor

		#region options
		public iOptionGroup OptionGroup 
		{
			get { return _sampleOptionGroup; }
			set { _sampleOptionGroup = value; }
		}

		#endregion options

		#region initialize
		private void init_instance()
		{
			// Option 1 starts selected, so the group's SelectedItem returns it until it is
			// changed.
			_sampleOptionGroup.Add(
				new iOption {Id = 1, Label="Sample option 1", IsSelected = true}
			);
			_sampleOptionGroup.Add(
				new iOption { Id = 2, Label = "Sample option 2" ,IsSelected = false}
			);
			_sampleOptionGroup.Add(
				new iOption { Id = 3, Label = "Sample option 3", IsSelected = false }
			);
			_sampleOptionGroup.Add(
				new iOption { Id = 4, Label = "Sample option 4", IsSelected = false }
			);


		}
		#endregion initialize
	}
}
