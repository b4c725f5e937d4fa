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
		            handler(this, new PropertyChangedEventArgs("ValueItem"));
			}
		}
		#endregion
	}
}
