Stand-in template file: the home page (session "index").
<!--##session index##-->
<?php
// <!--##=PROJ.ProjName##--> (<!--##=ewSB.ProductVersion##-->)
$tables = [<!--##=DB.Tables.filter(t => t.TblGen).map(t => "\"" + t.TblName + "\"").join(", ")##-->];
<!--##/session##-->
