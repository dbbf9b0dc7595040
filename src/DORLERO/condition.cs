/*
 * Predicates and option lookups over the current project in AGPVars.PROJ, recomputed on every
 * call: which database engines are in use, whether sign-in providers have credentials, and what
 * the CAPTCHA and DOMPDF extensions set. Most of them return false or a fixed default when no
 * project is loaded. PdfBackend calls PdfFont, so the chosen font can override the configured PDF
 * backend.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
 
namespace DORLERO
{
	[ComVisible(false)]
	public static class condition
	{
		public static bool UseGoogleMaps()
		{
			AGPProject proj = AGPVars.PROJ;
			if (proj == null)
				return false;

			// Scans every table and field, loaded or not, for a view template whose JSON "id" is
			// "googlemaps" in any case. Invalid JSON, a non-object value or a missing id is caught
			// and counts as false.
			return proj.DB._Tables.Any(t => t._Fields.Any(f => {
				string viewTemplate = f.FldViewTemplate;
				if (string.IsNullOrEmpty(viewTemplate))
					return false;

				try {
					var jsonItem = Newtonsoft.Json.JsonConvert.DeserializeObject(viewTemplate) as Newtonsoft.Json.Linq.JObject;
					string viewTempId = jsonItem["id"].Value<string>();
					if(viewTempId?.ToLowerInvariant() == "googlemaps")
						return true;
				} catch {}

				return false;
			}));
		}

		public static bool GoogleAuthEnabled()
		{
			// Both properties must exist and have non-empty string values; one without the other
			// gives false.
			AGPProject.AGProperty googleClientIdProp = AGPVars.PROJ?.PropertyItem("GoogleClientId");
			AGPProject.AGProperty googleClientSecretProp = AGPVars.PROJ?.PropertyItem("GoogleClientSecret");

			if(googleClientIdProp == null || googleClientSecretProp == null)
				return false;

			string GoogleClientId = Convert.ToString(googleClientIdProp.Value);
			string GoogleClientSecret = Convert.ToString(googleClientSecretProp.Value);
			return !string.IsNullOrEmpty(GoogleClientId) && !string.IsNullOrEmpty(GoogleClientSecret);
		}

		public static bool FacebookAuthEnabled()
		{
			AGPProject.AGProperty facebookAppIdProp = AGPVars.PROJ?.PropertyItem("FacebookAppId");
			AGPProject.AGProperty facebookAppSecretProp = AGPVars.PROJ?.PropertyItem("FacebookAppSecret");
			
			if(facebookAppIdProp == null || facebookAppSecretProp == null)
				return false;

			string FacebookAppId = Convert.ToString(facebookAppIdProp.Value);
			string FacebookAppSecret = Convert.ToString(facebookAppSecretProp.Value);
			return !string.IsNullOrEmpty(FacebookAppId) && !string.IsNullOrEmpty(FacebookAppSecret);
		}

		public static bool UseOAuth2()
		{
			return GoogleAuthEnabled() || FacebookAuthEnabled();
		}

		public static bool IsMySQL()
		{
			// Matches "MYSQL" in either DBType or DBDBMSName, upper-cased, so "mysql" counts. The
			// main database is checked first, then linked databases until one matches.
			string dbt = AGPVars.PROJ?.DB?.DBType.ToUpperInvariant() ?? String.Empty;
			string dbm = AGPVars.PROJ?.DB?.DBDBMSName.ToUpperInvariant() ?? String.Empty;
			bool bm = (dbt.Contains("MYSQL") || dbm.Contains("MYSQL"));
			if (!bm && AGPVars.PROJ?.LinkDBs != null)
			{
				foreach (AGPLinkDatabase ldb in AGPVars.PROJ.LinkDBs)
				{
					dbt = ldb.DBType.ToUpperInvariant();
					dbm = ldb.DBDBMSName.ToUpperInvariant();
					bm = (dbt.Contains("MYSQL") || dbm.Contains("MYSQL"));
					if (bm)
						break;
				}
			}
		
			return bm;
		}

		public static bool UseADOdb()
		{
			// A main database that is not MySQL gives true at once. This includes having no
			// project, where both names are empty. For a MySQL main database, the UseADOdb project
			// property decides; if it is false, any linked database that is not MySQL makes the
			// result true.
			string dbt = AGPVars.PROJ?.DB?.DBType.ToUpperInvariant() ?? String.Empty;
			string dbm = AGPVars.PROJ?.DB?.DBDBMSName.ToUpperInvariant() ?? String.Empty;
			bool b = (dbt.Contains("MYSQL") || dbm.Contains("MYSQL"));
			bool bm = !b;
			if (!bm)
			{
				AGPProject.AGProperty prop = AGPVars.PROJ?.PropertyItem("UseADOdb");
				if (prop != null)
					bm = (bool)common.cData(prop.Value, prop.Type);
			}
			if (!bm && AGPVars.PROJ?.LinkDBs != null)
			{
				foreach (AGPLinkDatabase ldb in AGPVars.PROJ.LinkDBs)
				{
					dbt = ldb.DBType.ToUpperInvariant();
					dbm = ldb.DBDBMSName.ToUpperInvariant();
					bm = !(dbt.Contains("MYSQL") || dbm.Contains("MYSQL"));
					if (bm)
					{
						bm = true;
						break;
					}
				}
			}
			return bm;
		}

		public static bool GenChangePwd()
		{
			// Needs either the change-password page option or MD5 passwords, and a security type
			// of "Use Table" or "Both".
			return (((AGPVars.PROJ?.SecChangePwdPage ?? false) || (AGPVars.PROJ?.MD5Password ?? false)) &&
				(AGPVars.PROJ?.SecType == "Use Table" || AGPVars.PROJ?.SecType == "Both"));
		}

		public static bool IsReCaptcha()
		{
			AGPExtension capExt = AGPVars.PROJ?.ExtensionItem("CAPTCHA");
			if (capExt != null)
			{
				AGPExtension.AGExtProperty prop = capExt.PROJ?.Properties
					.Find(p => (p.Id == "UseReCaptcha"));
				if (prop != null)
					return (bool)common.cData(prop.Value, prop.Type);
			}
			return false;
		}

		public static string CaptchaFont()
		{
			string font = "aftershock";
			AGPExtension capExt = AGPVars.PROJ?.ExtensionItem("CAPTCHA");
			if (capExt != null)
			{
				AGPExtension.AGExtProperty prop = capExt.PROJ?.Properties
					.Find(p => (p.Id == "Font"));
				if (prop != null)
					font = (string)common.cData(prop.Value, prop.Type);
			}
			// Removes the last extension only when the dot comes after the first character:
			// "aftershock.ttf" gives "aftershock", while ".ttf" is kept.
			if (font.LastIndexOf('.') > 0)
				font = font.Substring(0, font.LastIndexOf('.'));
			return font;
		}

		public static bool UseDHTMLEditor()
		{
			// Only tables with TblLoaded set are checked; the first field using the DHTML editor
			// returns true.
			if (AGPVars.PROJ?.DB != null)
				foreach (AGPTable tbl in AGPVars.PROJ.DB._Tables)
					if (tbl.TblLoaded)
						foreach (AGPField fld in tbl._Fields)
							if (fld.FldUseDHTMLEditor)
								return true;
			return false;
		}

		public static bool UseTCPDF()
		{
			return PdfBackend() == "TCPDF";
		}
		
		public static string PdfBackend()
		{
			string pdfBackend = "TCPDF";
			AGPExtension pdfExt = AGPVars.PROJ?.ExtensionItem("DOMPDF");
			if (pdfExt != null)
			{
				AGPExtension.AGExtProperty prop = pdfExt.PROJ?.Properties
					.Find(p => (p.Id == "PdfBackend"));
				if (prop != null)
					pdfBackend = (string)common.cData(prop.Value, prop.Type);
			}
			// The font adjusts the backend. A core or DejaVu font turns TCPDF into CPDF, and any
			// other font turns CPDF into TCPDF; other backend names pass through. Example: with
			// the defaults, PdfFont returns DejaVuSerif, which is in the list, so TCPDF becomes
			// CPDF and UseTCPDF is false.
			string pdfFont = PdfFont();
			List<string> CpdfFont = new List<string>(new string[] { "Courier", "Helvetica", "Times", "DejaVuSans", "DejaVuSansMono", "DejaVuSerif" });
			if (CpdfFont.Contains(pdfFont)) {
				if (pdfBackend == "TCPDF")
					pdfBackend = "CPDF";
			} else {
				if (pdfBackend == "CPDF")
					pdfBackend = "TCPDF";
			}
			return pdfBackend;
		}

		public static string PdfFont()
		{
			string pdfFont = "DejaVuSerif";
			AGPExtension pdfExt = AGPVars.PROJ?.ExtensionItem("DOMPDF");
			if (pdfExt != null)
			{
				AGPExtension.AGExtProperty prop = pdfExt.PROJ?.Properties
					.Find(p => (p.Id == "PdfFont"));
				if (prop != null)
					pdfFont = (string)common.cData(prop.Value, prop.Type);
			}
			string characterSet = AGPVars.PROJ?.CharSet?.ToLowerInvariant() ?? String.Empty;
			// For a UTF-8 project, the three core fonts are replaced with DejaVuSerif.
			if (characterSet == "utf-8" && (pdfFont == "Courier" || pdfFont == "Helvetica" || pdfFont == "Times")) {
				pdfFont = "DejaVuSerif";
			}
			return pdfFont;
		}

		public static bool IsPopupCalendar()
		{
			if (AGPVars.PROJ == null)
				return false;
			// Only generated tables and generated fields are considered. Once a project is set,
			// its DB is expected to be non-null here.
			foreach (AGPTable tbl in AGPVars.PROJ.DB._Tables)
				if (tbl.TblGen)
					foreach (AGPField fld in tbl._Fields)
						if (fld.FldGenerate)
							if (fld.FldPopCalendar)
								return true;
			return false;
		}
	}
}
