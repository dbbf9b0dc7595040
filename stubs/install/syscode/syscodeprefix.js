let ewOut = "";
