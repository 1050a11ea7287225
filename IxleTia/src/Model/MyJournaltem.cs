using System;
using Xamarin.Forms;

namespace IxleTia.Model
{
	/// <summary>
	/// A row of a journal: a document (IsItem, with the document in Item), a heading (IsTitle) or a
	/// total (IsTotal); the cells bind to its properties by name.
	/// </summary>
	public class MyJournaltem
	{
		public long Id { get; set; }
		public string Title { get; set; }
		public string Subtitle { get; set; }
		public string Summa { get; set; }
		public DateTime Date { get; set; }
		public string DayMonth { get; set; }
		public string DayWeek { get; set; }
		public string DayTime { get; set; }
		public Color DayOfWeekColor { get; set; }
		public bool IsDetail { get; set; }
		public bool IsItem { get; set; }
		public bool IsTitle { get; set; }
		public bool IsTotal { get; set; }
		public object Item { get; set; }
	}
}
