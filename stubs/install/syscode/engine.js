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

// Output file name of a control by the project's output name type (prefix, infix, suffix), as the generation list names it
function outputName(tblVar, ofile) {
	let type = (PROJ.OutputNameType || "").toLowerCase(), ext = PROJ.OutputNameExt || "";
	let name = (type == "prefix") ? ext + tblVar + ofile : (type == "infix" && tblVar) ? tblVar + ext + ofile : (type == "suffix") ? tblVar + ofile + ext : tblVar + ofile;
	return PROJ.OutputNameLCase ? name.toLowerCase() : name;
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
			let name = outputName(t ? t.TblVar : "", ctrl.CtrlOFile) + "." + (ctrl.CtrlOExt == "*" ? "php" : ctrl.CtrlOExt);
			let file = path.join(PROJ.Destination, ctrl.CtrlOFolder, name);
			fs.mkdirSync(path.dirname(file), { recursive: true });
			fs.writeFileSync(file, module());
			console.log("Generated " + file);
		}
	}
};
