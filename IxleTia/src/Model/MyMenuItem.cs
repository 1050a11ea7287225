using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace IxleTia.Model
{
	/// <summary>
	/// A row of a menu or list; the cells bind to its properties by name. Item holds the object the
	/// row stands for, Act the action a menu row runs when it is selected.
	/// </summary>
	public class MyMenuItem : INotifyPropertyChanged
	{
		public long Id { get; set; }
		public string Title { get; set; }
		public string Subtitle { get; set; }
		public string Sum { get; set; }
		public ImageSource Icon { get; set; }
		public object Item { get; set; }
		public bool IsItem { get; set; }
		public bool IsTotal { get; set; }
		public EventHandler<SelectedItemChangedEventArgs> Act { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Tells the bound cell that a property changed; with no name, that all of them did.
		/// </summary>
		public void OnPropertyChanged(string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
