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

// Output file name of an other control by the project's output name type (prefix, suffix), as the generation list names it
function outputName(ofile) {
	let type = (PROJ.OutputNameType || "").toLowerCase(), ext = PROJ.OutputNameExt || "";
	let name = (type == "prefix") ? ext + ofile : (type == "suffix") ? ofile + ext : ofile;
	return PROJ.OutputNameLCase ? name.toLowerCase() : name;
}

// Table and field pages that the generated script queues: output file, control module, table and field
let queue = [];
global.generateFile = function (file, fileOnly, module, ctrlId, table, field) {
	queue.push({ file: file, module: module, table: table, field: field || "" });
};

function writeFile(file, text) {
	fs.mkdirSync(path.dirname(file), { recursive: true });
	fs.writeFileSync(file, text);
	console.log("Generated " + file);
}

// Write the output of each other control module into the destination, then the queued pages
global.GenerateAllFiles = function () {
	for (let ctrl of CONTROLS) {
		let module = global[ctrl.CtrlID.replace(/\./g, "_") + ctrl.CtrlTagExt];
		let id = ctrl.CtrlID + (ctrl.CtrlTagExt ? "|" + ctrl.CtrlTagExt : "");
		if (typeof module != "function" || ctrl.CtrlType == "table" || !genItem(PROJ.OtherGenList, id))
			continue;
		global.CurrentTable = "";
		let name = outputName(ctrl.CtrlOFile) + "." + (ctrl.CtrlOExt == "*" ? "php" : ctrl.CtrlOExt);
		writeFile(path.join(PROJ.Destination, ctrl.CtrlOFolder, name), module());
	}
	for (let q of queue) {
		global.CurrentTable = q.table;
		global.CurrentField = q.field;
		writeFile(q.file, q.module());
	}
};
