/*
 * Keeps a per-template list of cached items and saves it as XML in a cache folder under the
 * template's directory. Each item is identified by a Group and Key and stamped with a time and a
 * byte size. The constructor builds the folder path, creating any missing directories, and loads
 * an existing cache.xml into the in-memory list. Add, Delete and Check calls then work only on
 * that list until WriteCacheFile rewrites the whole file from it. Group and Key lookups ignore
 * case, incoming timestamps pass through ConvertDate before they are stored or compared, and
 * construction errors go to AGPVars.PROJ.ProjErr instead of being thrown.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace DORLERO {

	// AGPCache class
	internal class AGPCache {
		/// <summary>
		/// One cache record: Group plus Key, compared without regard to case, identify it, and
		/// TimeStamp with FileSize describe the state of the cached item.
		/// </summary>
		private class AGCache {
			internal string Group = string.Empty;
			internal string Key = string.Empty;
			internal DateTime TimeStamp = DateTime.MinValue;
			internal Int64 FileSize = 0; // bytes
		}

		// prop
		private string CacheFile; // cache.xml file
		internal string CacheFolder = string.Empty; // cache folder for the specific template
		/// <summary>
		/// AddCache keeps at most one record per case-insensitive Group and Key pair, but entries
		/// read by LoadCache are added as they appear in the file.
		/// </summary>
		private List<AGCache> CacheList = new List<AGCache>();

		//
		// sub new
		//
		internal AGPCache(string TemplateName)
		{
			// ProjErr is cleared first, so after construction an empty value means every step
			// succeeded and any text is the message of the failure.
			AGPVars.PROJ.ProjErr = string.Empty;
			try {

				CacheList.Clear();

				string fp = AGPVars.RootFolder;

				// check dir Templates
				fp = common.CombinePath(fp, "Templates");
				if (!System.IO.Directory.Exists(fp)) System.IO.Directory.CreateDirectory(fp);

				// check dir Templates/templatename
				fp = common.CombinePath(fp, TemplateName);
				if (!System.IO.Directory.Exists(fp)) System.IO.Directory.CreateDirectory(fp);

				// check dir Templates/templatename/cache
				fp = common.CombinePath(fp, "cache");
				if (!System.IO.Directory.Exists(fp)) System.IO.Directory.CreateDirectory(fp);

				// CacheFile must be set before LoadCache, which reads from it; if LoadCache fails
				// partway, CacheList holds only the entries parsed before the failure.
				CacheFile = common.CombinePath(fp, "cache.xml");
				if (System.IO.File.Exists(CacheFile)) LoadCache();

				// Assigned last, so CacheFolder stays empty when creating a directory or loading
				// the file throws.
				CacheFolder = fp;
			}
			catch (Exception e) {
				AGPVars.PROJ.ProjErr = e.Message;
			}
		}

		//
		// add
		//
		internal bool AddCache(string Group, string Key, DateTime Dt, Int64  Filesize)
		{
			// Normalised here so the stored value matches what CheckCache computes for the same
			// input time.
			Dt = ConvertDate(Dt);
			// A matching entry is updated in place rather than added again, which keeps Group and
			// Key unique; the entry keeps the spelling of Group and Key it was first added with.
			AGCache oldc = CacheList.Find(c => c.Group.ToLowerInvariant() == Group.ToLowerInvariant() &&
				c.Key.ToLowerInvariant() == Key.ToLowerInvariant());
			if (oldc != null) { // exists!! update datetime
				oldc.TimeStamp = Dt;
				oldc.FileSize = Filesize;
				return true;
			}
			AGCache c = new AGCache();
			c.Group = Group;
			c.Key = Key;
			c.TimeStamp = Dt;
			c.FileSize = Filesize;
			CacheList.Add(c);
			// Returns true whether the entry was new or updated; the change stays in memory until
			// WriteCacheFile runs.
			return true;
		}

		//
		// delete
		//
		internal bool DeleteCache(string Group, string Key)
		{
			AGCache c = CacheList.Find(c1 => c1.Group.ToLowerInvariant() == Group.ToLowerInvariant() &&
				c1.Key.ToLowerInvariant() == Key.ToLowerInvariant());
			if (c != null) {
				CacheList.Remove(c);
				return true;
			}
			return false;
		}

		//
		// delete group
		//
		internal bool DeleteCacheGroup(string Group)
		{
			List<AGCache> groupList = CacheList.FindAll(c1 => c1.Group.ToLowerInvariant() == Group.ToLowerInvariant());
			// False when no entry belongs to the group, so the caller can tell whether anything
			// was removed.
			if (groupList.Count <= 0) return false;

			CacheList.RemoveAll(c1 => c1.Group.ToLowerInvariant() == Group.ToLowerInvariant());
			return true;
		}

			//
		// delete all
		//
		internal bool DeleteAllCache()
		{
			CacheList.Clear();
			return true;
		}

		//
		// check cache. if group and key is found and datetime / filesize is same, return 0, if not same, return 1, if not found, return 2
		//
		internal int CheckCache(string Group, string Key, DateTime Dt, Int64 Filesize)
		{
			// Same normalisation as AddCache, so an out-of-range time that was stored and is
			// checked again still compares equal.
			Dt = ConvertDate(Dt);
			AGCache c = CacheList.Find(c1 => c1.Group.ToLowerInvariant() == Group.ToLowerInvariant() &&
				c1.Key.ToLowerInvariant() == Key.ToLowerInvariant());
			if (c != null) {
				// The default ToString format has no fractional seconds, so a timestamp read back
				// from cache.xml, which FormatDateTime writes only to the second, still matches a
				// file time that carries milliseconds. Example: stored 10:15:30 and input
				// 10:15:30.450, with the same size, give 0.
				return (c.TimeStamp.ToString() == Dt.ToString() && c.FileSize == Filesize) ? 0 : 1;
			}
			return 2;
		}

		//
		// get Datetime of key Group
		//
		internal DateTime GetCacheDate(string Group, string Key)
		{
			AGCache c = CacheList.Find(c1 => c1.Group.ToLowerInvariant() == Group.ToLowerInvariant() &&
				c1.Key.ToLowerInvariant() == Key.ToLowerInvariant());
			if (c != null) {
				return c.TimeStamp;
			}
			// MinValue signals that no entry matches Group and Key.
			return DateTime.MinValue;
		}

		//
		// match group
		//
		internal bool MatchCacheGroup(string Group, List<string> KeyList)
		{
			List<AGCache> c = CacheList.FindAll(c1 => c1.Group.ToLowerInvariant() == Group.ToLowerInvariant());
			// The group must have exactly as many entries as KeyList has keys, and each key must
			// be found among them; an empty group and an empty list match.
			if (c.Count != KeyList.Count) return false;

			bool r;
			foreach (string key in KeyList) {
				r = (c.Find (c1 => c1.Key.ToLowerInvariant() == key.ToLowerInvariant()) != null);
				if (!r) return false;
			}
			return true;
		}

		//
		// Convert_Date
		// if the year is more than 50 years away from this year, return January 1 of this year.
		//
		private DateTime ConvertDate(DateTime dt)
		{
			int iRange = 50;
			int iYear = DateTime.Now.Year;
			// A year more than 50 years either side of the current year is replaced, while exactly
			// 50 years away is kept. Example: DateTime.MinValue, year 1, is far outside the range,
			// so it becomes midnight on January 1 of the current year.
			if ((dt.Year - iYear > iRange) || (iYear - dt.Year > iRange)) return new DateTime(iYear, 1, 1, 0, 0, 0);
			return dt;
		}

		//
		// FormatDateTime
		//
		private string FormatDateTime(DateTime dt)
		{
			// Fields run from year down to second, separated by slashes and colons, so any
			// fraction of a second is dropped in the file.
			return common.ZeroPad(dt.Year, 4) + "/" + common.ZeroPad(dt.Month, 2) + "/" + common.ZeroPad(dt.Day, 2) + " " +
				common.ZeroPad(dt.Hour, 2) + ":" + common.ZeroPad(dt.Minute, 2) + ":" + common.ZeroPad(dt.Second, 2);
		}

		//
		// Write cache file
		//
		internal void WriteCacheFile()
		{
			// Builds a fresh document from CacheList and saves it over CacheFile, so entries
			// removed in memory also disappear from the file.
			XmlDocument xmldoc = new XmlDocument();

			// <?xml ... ?>
			XmlNode xmldecl;
			xmldecl = xmldoc.CreateXmlDeclaration("1.0", "UTF-8", null);
			xmldoc.AppendChild(xmldecl);

			// <Cache Product="..." Version="...">
			XmlNode xmlelem;
			xmlelem = xmldoc.CreateElement("Cache");

			var attrProdName = xmldoc.CreateAttribute("Product");
			attrProdName.Value = AGPVars.ProductName;
			xmlelem.Attributes.Append(attrProdName);

			var attrProdVer = xmldoc.CreateAttribute("Version");
			attrProdVer.Value = AGPVars.ProductVersion;
			xmlelem.Attributes.Append(attrProdVer);

			xmldoc.AppendChild(xmlelem);

			foreach (AGCache _cache in CacheList) {
				// for each cache entry, write <CacheEntry Group="groupa" Key="keya" DateTime="dt" Size="bytes" />

				XmlNode entry;
				entry = xmldoc.CreateElement("CacheEntry");

				var attrGroup = xmldoc.CreateAttribute("Group");
				attrGroup.Value = _cache.Group;
				entry.Attributes.Append(attrGroup);

				var attrKey = xmldoc.CreateAttribute("Key");
				attrKey.Value = _cache.Key;
				entry.Attributes.Append(attrKey);

				var attrDt = xmldoc.CreateAttribute("DateTime");
				attrDt.Value = FormatDateTime(_cache.TimeStamp);
				entry.Attributes.Append(attrDt);

				var attrSize = xmldoc.CreateAttribute("Size");
				attrSize.Value = _cache.FileSize.ToString();
				entry.Attributes.Append(attrSize);

				xmlelem.AppendChild(entry);
			}

			try {
				// Save failures propagate to the caller; unlike in the constructor, nothing is
				// recorded in ProjErr.
				xmldoc.Save(CacheFile);
			}
			catch (Exception e) {
				throw e;
			}
		}

		//
		// LoadCache
		//
		private void LoadCache()
		{
			XmlDocument xmldoc = new XmlDocument();
			// With no resolver, Load fetches no external resources, such as DTDs, that the file
			// refers to.
			xmldoc.XmlResolver = null;
			try {
				xmldoc.Load(CacheFile);

				XmlNodeList nodelistEntry = xmldoc.SelectNodes("/Cache/CacheEntry");

				// load nodes to each object
				CacheList.Clear();

				foreach (XmlNode nCacheEntry in nodelistEntry)
				{
					AGCache c = new AGCache();
					// GetNamedItem returns null for a missing attribute, so an entry without
					// Group, Key, DateTime or Size throws and ends the load.
					c.Group = nCacheEntry.Attributes.GetNamedItem("Group").Value;
					c.Key = nCacheEntry.Attributes.GetNamedItem("Key").Value;
					// The text written by FormatDateTime is parsed with the current culture's
					// rules.
					c.TimeStamp = Convert.ToDateTime(nCacheEntry.Attributes.GetNamedItem("DateTime").Value);
					c.FileSize = Convert.ToInt64(nCacheEntry.Attributes.GetNamedItem("Size").Value);
					CacheList.Add(c);
				}
			}
			catch (Exception e) {
				throw e;
			}
		}
	} // end of class AGPCache

} // end of namespace
