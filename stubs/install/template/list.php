Stand-in template file: a table's list page (session "list").
<!--##session list##-->
<?php
// Table <!--##=TABLE.TblName##-->
$fields = [<!--##=FieldNames()##-->];
<!--##/session##-->
