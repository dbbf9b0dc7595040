// Stand-in for the maker's node-side generation engine: the globals that the generated script calls.
const fs = require("fs");
const path = require("path");

// Output buffer of a control module
global.StringBuilder = function () {
	let parts = [];
	this.ProductVersion = "";
	this.Append = s => parts.push(String(s));
	this.ToString = () => parts.join("");
};

// Current table of the module being run
global.LoadCurrent = function () {
	global.TABLE = DB.Tables.find(t => t.TblName == global.CurrentTable) || null;
};

// Whether a control is set to generate in a generation list ("id=state,...", state bit 1 = generate)
function genItem(list, id) {
	return (list || "").split(",").some(s => s.substring(0, s.lastIndexOf("=")) == id && (s.substring(s.lastIndexOf("=") + 1) & 1) == 1);
}

// Write the output of each control module into the destination (table controls once per generated table)
global.GenerateAllFiles = function () {
	for (let ctrl of CONTROLS) {
		let module = global[ctrl.CtrlID.replace(/\./g, "_") + ctrl.CtrlTagExt];
		let id = ctrl.CtrlID + (ctrl.CtrlTagExt ? "|" + ctrl.CtrlTagExt : "");
		if (typeof module != "function")
			continue;
		let tables = (ctrl.CtrlType == "table") ? DB.Tables.filter(t => t.TblGen && genItem(t.TblGenList, id)) : (genItem(PROJ.OtherGenList, id) ? [null] : []);
		for (let t of tables) {
			global.CurrentTable = t ? t.TblName : "";
			let name = (t ? t.TblVar : "") + ctrl.CtrlOFile + "." + (ctrl.CtrlOExt == "*" ? "php" : ctrl.CtrlOExt);
			let file = path.join(PROJ.Destination, ctrl.CtrlOFolder, PROJ.OutputNameLCase ? name.toLowerCase() : name);
			fs.mkdirSync(path.dirname(file), { recursive: true });
			fs.writeFileSync(file, module());
			console.log("Generated " + file);
		}
	}
};
