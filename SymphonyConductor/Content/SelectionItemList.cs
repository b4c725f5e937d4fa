/*
 * A list of value and description pairs that also reports changes to ValueIndex through
 * PropertyChanged; only that setter raises the event, so adding or removing items notifies no
 * listener.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Symphony.Conductor.Content
{
	public class SelectionItemList : List<SelectionItem>, INotifyPropertyChanged
	{
		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;

		private int mValueIndex;
		public int ValueIndex
		{
			get{return mValueIndex;}
			set{
				mValueIndex = value;
				var handler = PropertyChanged;
	            if (handler != null)
		            handler(this, new PropertyChangedEventArgs("ValueIndex"));
			}
		}
		#endregion
	}

	/// <summary>
	/// A value and its description, an item of a SelectionItemList
	/// </summary>
	public class SelectionItem
	{
		public string Value { get; set; }
		public string Description { get; set; }
	}
}
