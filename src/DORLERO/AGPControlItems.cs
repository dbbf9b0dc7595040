/*
 * Holds a list of control items, each with an id, a file name, a generate flag, header and footer
 * flags and a remark. AGControlItems finds items either by id string or by a 1-based Int16 or
 * Int32 position. Add refuses empty or duplicate ids, so through Add an id names at most one item
 * in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORLERO {
	//
	// AGControlItem
	//
	public class AGControlItem {
		public string ItemId = string.Empty;
		public string ItemFn = string.Empty;
		private bool _ItemGen = false;
		public bool ItemGen { // get
			get {
				// The global AGPVars.GenAllFiles switch overrides the stored flag, so ItemGen
				// reads true for every item while it is set; the setter still records the item's
				// own value.
				if (AGPVars.GenAllFiles)
					return true;
				return _ItemGen;
			}
			set {
				_ItemGen = value;
			}
		}
		public bool ItemHasHeaderFooter = false;
		public bool ItemSkipHeaderFooter = false;
		public string ItemDest = string.Empty;
		public string ItemRemark = string.Empty;
		public string Key
		{
			get { return ItemId; }
			set { ItemId = value; }
		}
	}

	//
	// AGControlItems class.
	//
	public class AGControlItems {
		private List<AGControlItem> _ControlList = new List<AGControlItem>();
		private int ControlItemCount {
			get { return _ControlList.Count; }
		}

		// Count
		public int Count() { return ControlItemCount; }

		// Clear Controls
		public void Clear() { _ControlList.Clear(); }

		// ControlExist(Index)
		public bool ItemExist(Object Index)
		{
			// Strings match ItemId exactly, with case; Int16 and Int32 are 1-based positions; any
			// other type, such as Int64, yields false.
			if (Index is string) {
				return ControlItemExist((string)Index);
			}
			else if (Index is Int16 || Index is Int32) {
				int _index = Convert.ToInt32(Index);
				return (_index >= 1 && _index <= ControlItemCount);
			}
			return false;
		}

		// ControlExist(Index as string)
		private bool ControlItemExist(string Index)
		{
			return (_ControlList.Find(item => item.ItemId == Index) != null);
		}

		// Item(Index)
		public AGControlItem Item(Object Index)
		{
			if (Index is string) {
				return _ControlList.Find(item => item.ItemId == (string)Index);
			}
			else if (Index is Int16 || Index is Int32) {
				int _index = Convert.ToInt32(Index);
				if (_index >= 1 && _index <= ControlItemCount) {
					return _ControlList.ElementAt(_index-1);
				}
			}
			return null;
		}

		// In Use
		// Add Controller Item
		public bool Add(string ItemId, string ItemFn, bool ItemGen, string ItemRemark)
		{
			// An empty id, or one already present compared with case, is rejected with false and
			// nothing is added.
			if (ItemId == string.Empty) return false;
			if (ControlItemExist(ItemId)) return false;
			AGControlItem controlitem = new AGControlItem();
			controlitem.ItemId = ItemId;
			controlitem.ItemFn = ItemFn;
			controlitem.ItemGen = ItemGen;
			controlitem.ItemHasHeaderFooter = true; // default to true, consistent with ctrl.xml
			controlitem.ItemSkipHeaderFooter = false;
			controlitem.ItemRemark = ItemRemark;
			_ControlList.Add(controlitem);
			return true;
		}

		// In Use
		// Delete Control Item
		public bool Delete(Object Index)
		{
			// Accepts the same id or position forms as Item, and returns false when nothing
			// matched.
			AGControlItem c = Item(Index);
			if (c != null) {
				_ControlList.Remove(c);
				return true;
			}
			return false;
		}
	} // end of class AGControlItems

} // end of namespace
