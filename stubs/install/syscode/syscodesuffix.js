// Fire event for User Code
let args = { code: ewOut };
if (global.usercode && typeof usercode.<name> == "function")
	usercode.<name>(args);
return args.code;
