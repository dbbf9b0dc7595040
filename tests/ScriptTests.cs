/*
 * Tests the add, update, read and delete calls for master/detail links and custom scripts on an
 * AGP from Host.NewAGP, including the calls that are expected to return false.
 */
using System;
using DORLERO;
using Xunit;

namespace AGPTests
{
	public class ScriptTests
	{
		[Fact]
		public void MasterDetailsAndTheirRelations()
		{
			AGP agp = Host.NewAGP();
			Host.AddTables(agp);
			agp.AddMasterDetail("customers", "orders");
			agp.AddMasterDetailRelation("customers", "orders", "id", "customer_id");
			agp.AddMasterDetailRelation("customers", "orders", "name", "total");
			AGPMasterDetail md = agp.Project.MasterDetailItem("customers", "orders");
			// The id/customer_id pair already exists, so adding it again is refused and leaves two
			// relations.
			Assert.False(md.AddRelation("id", "customer_id")); // no duplicates
			agp.DeleteMasterDetailRelation("customers", "orders", "name", "total");
			// Removing name/total leaves the id pair as the only relation, at position 1.
			Assert.Equal(1, md.FieldCount);
			Assert.Equal("id", md.MasterField(1));
			agp.DeleteMasterDetail("customers", "orders");
			Assert.False(agp.Project.MasterDetailExist("customers", "orders"));
		}

		[Fact]
		public void CustomScripts()
		{
			AGP agp = Host.NewAGP();
			Assert.True(agp.AddCustomScript("Server", "Table", "Page_Load", "list", "orders", "", "load();"));
			// A script with an empty event name is refused.
			Assert.False(agp.AddCustomScript("Server", "Table", "", "list", "orders", "", "nameless();"));
			Assert.True(agp.UpdateCustomScript("Server", "Table", "Page_Load", "list", "orders", "", "reload();"));
			Assert.Equal("reload();", agp.LoadCustomScriptCode("Server", "Table", "Page_Load", "list", "orders", ""));
			Assert.True(agp.DeleteCustomScript("Server", "Table", "Page_Load", "list", "orders", ""));
			Assert.Equal(string.Empty, agp.GetCustomScript("Server", "Table", "Page_Load", "list", "orders", ""));
			// Updating a script that was deleted returns false rather than adding it again.
			Assert.False(agp.UpdateCustomScript("Server", "Table", "Page_Load", "list", "orders", "", "x"));
		}
	}
}
