/*
 * Checks the AGP extension API on a project built by Host. Adding an extension loads its attribute
 * defaults at project, database, table and field level, while unknown names give null or false.
 * Deleting an extension removes it. A second test shows that view and edit template extensions are
 * dropped before a project is saved and come back in GenCheck from a field's view template.
 */
using System;
using System.IO;
using DORLERO;
using Xunit;

namespace AGPTests
{
	public class ExtensionTests
	{
		[Fact]
		public void AddExtensionLoadsAttributeDefaults()
		{
			AGP agp = Host.NewAGP();
			Host.AddTables(agp);
			Assert.True(agp.AddExtension("CAPTCHA", "", "captcha.xml"));
			// These values are the defaults loaded from captcha.xml; a field attribute with no
			// default reads as an empty string, not null.
			Assert.Equal(false, agp.GetExtProjAtt("CAPTCHA", "UseReCaptcha"));
			Assert.Equal(6, agp.GetExtDbAtt("CAPTCHA", "Length"));
			Assert.Equal(true, agp.GetExtTblAtt("CAPTCHA", "orders", "UseCaptcha")); // each loaded table
			Assert.Equal(string.Empty, agp.GetExtFldAtt("CAPTCHA", "orders", "total", "Hint"));
			Assert.Equal("aftershock", agp.GetExtDefault("CAPTCHA", "project", "Font"));
			Assert.Null(agp.GetExtProjAtt("CAPTCHA", "NoSuchAttribute"));
			// Setting an attribute on a table the project lacks fails instead of adding the table.
			Assert.False(agp.SetExtTblAtt("CAPTCHA", "missing", "UseCaptcha", true));
			Assert.True(agp.DeleteExtension("CAPTCHA"));
			Assert.Null(agp.Extensions.Item("CAPTCHA"));
			Assert.False(agp.AddExtension("Other", "other.zip", "other.xml")); // no extension folder holds it
			// The failed add still leaves an entry that keeps the given template name.
			Assert.Equal("other.zip", agp.Extensions.Item("Other").Template);
		}

		[Fact]
		public void ViewAndEditTemplateExtensionsLiveOnlyForGeneration()
		{
			AGP agp = Host.NewAGP();
			Host.AddTables(agp);
			Assert.True(agp.AddViewTemplateExtension("QRCode", "qrcode.xml"));
			Assert.True(agp.AddEditTemplateExtension("ColorPicker", "colorpicker.xml"));
			Assert.False(agp.AddViewTemplateExtension("Barcode", "barcode.xml"));
			Assert.True(agp.Extensions.Item("QRCode").IsViewTemplate);
			agp.Save(Path.Combine(Host.TempDir(), "shop.pmp"));
			Assert.Equal(0, agp.Project.ExtensionCount); // removed before saving
			// GenCheck needs both a destination and a field whose view template JSON names the
			// extension id.
			agp.Project.DB.TableItem("orders").FieldItem("total").FldViewTemplate = "{\"id\":\"QRCode\"}";
			agp.Project.Destination = Host.TempDir();
			agp.GenCheck();
			Assert.True(agp.Extensions.Item("QRCode").IsViewTemplate); // set up again from the field's view template
		}
	}
}
