/*
 * Event data that carries a list of models flagged as invalid, stored as given and exposed
 * unchanged.
 */
using System;
using System.Collections.Generic;

namespace SatmonPageEditor.Models
{
	public class CheckPageEventArgs : EventArgs
	{
		private readonly List<ModelBase> mInvalidItems;

		public List<ModelBase> InvalidItems
		{
			get { return mInvalidItems; }
		}

		public CheckPageEventArgs(List<ModelBase> invalidItems)
		{
			mInvalidItems = invalidItems;
		}
	}
}
