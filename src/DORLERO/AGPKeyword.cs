/*
 * Loads a case-insensitive keyword set from an XML file and answers whether a word is in it. Load
 * scans for every start element named keyword, LoadKeyword gathers that element's attributes into
 * an AGKeyword value, and the lowercased value attribute becomes the dictionary key, so IsKeyword
 * lowercases its argument the same way before looking it up.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace DORLERO
{
	public class AGPKeyword
	{
		public int Count
		{
			get
			{
				return m_keyword.Count;
			}
		}

		public bool IsKeyword(string k)
		{
			string lkw = k.ToLowerInvariant();
			return m_keyword.ContainsKey(lkw);
		}

		public bool Load(string file)
		{
			XmlTextReader theReader = null;
			try
			{
				theReader = new XmlTextReader(file);
				// With no resolver, external DTDs and entities referenced by the file are not
				// fetched.
				theReader.XmlResolver = null;
				theReader.WhitespaceHandling = WhitespaceHandling.None;
				while (!theReader.EOF)
				{
					while (!theReader.EOF && (theReader.Name.ToLowerInvariant() != "keyword" || !theReader.IsStartElement()))
						theReader.Read();
					if (!theReader.EOF)
					{
						LoadKeyword(theReader);
						// Steps past the handled element so the inner loop searches for the next
						// one.
						theReader.Read();
					}
				}
				return true;
			}
			catch (Exception)
			{
				if (AGPVars.PROJ != null)
					AGPVars.PROJ.ProjErr = "Load keyword file " + common.GetFileName(file) + " failed.";
				return false;
			}
			finally
			{
				theReader?.Close();
			}
		}

		private void LoadKeyword(XmlTextReader xtr)
		{
			if (xtr.HasAttributes)
			{
				AGKeyword k = new AGKeyword();

				xtr.MoveToFirstAttribute();
				LoadKeywordAttribute(xtr, ref k);

				while (xtr.MoveToNextAttribute())
					LoadKeywordAttribute(xtr, ref k);

				xtr.MoveToElement();

				// With no value attribute Keyword stays null, and the exception that follows is
				// caught by Load, which then returns false.
				string lkw = k.Keyword.ToLowerInvariant();

				// Keywords that differ only in case keep the first entry read.
				if (!m_keyword.ContainsKey(lkw))
					m_keyword.Add(lkw, k);
			}
		}

		private void LoadKeywordAttribute(XmlTextReader xtr, ref AGKeyword keyword)
		{
			switch (xtr.Name.ToLowerInvariant())
			{
				case "lang":
					keyword.Lang = xtr.Value;
					break;
				case "value":
					keyword.Keyword = xtr.Value;
					break;
			}
		}

		private struct AGKeyword
		{
			public string Lang;
			public string Keyword;

			public static AGKeyword CreateInstance()
			{
				return new AGKeyword { Lang = string.Empty, Keyword = string.Empty };
			}
		}

		private Dictionary<string, AGKeyword> m_keyword = new Dictionary<string, AGKeyword>();
	}
}
