/*
 * Drives Connection end to end once: after opening it and loading the schema, it adds a purchase
 * table and records a closing date of 2020-01-31. It then tries purchases dated after and on that
 * date, lists and counts the purchases, sets rights and asks for two permissions and the update
 * password. Last, it builds the critical stock report through its cache and prints the cache
 * settings and the section names.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using ProcurementManagment;

// Runs each job once against the database that the connection string (the only argument) names,
// loading the shipped schema there first.
Connection.connectionString = args[0];
// getPermission matches rights rows against this group and user, so they are set before any
// permission is asked for.
frmFrontClass.group = "Store";
frmFrontClass.user = "clerk";
Connection.open();
Console.WriteLine("connection: " + Connection.conObject.State);
Connection.executeQueryWithoutDateCheck(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")));
Connection.executeQueryWithoutDateCheck("create table purchase (item varchar(20), purchaseDate varchar(11))");
Console.WriteLine("closing date 2020-01-31 entered: " + Connection.executeQueryWithoutDateCheck("insert into closingEntry values ('2020-01-31')"));
// executeNonQuery checks the statement's date against the last closing date; 05-Feb-2020 is later
// and runs, while the next one, 31-Jan-2020, is not after 2020-01-31 and is refused with -1.
Console.WriteLine("purchase on 05-Feb-2020: " + Connection.executeNonQuery("insert into purchase values ('Paper', '05-Feb-2020')"));
Console.WriteLine("purchase on 31-Jan-2020: " + Connection.executeNonQuery("insert into purchase values ('Ink', '31-Jan-2020')"));
foreach (DataRow row in Connection.executeQuery("select item, purchaseDate from purchase").Rows)
    Console.WriteLine("purchase: " + string.Join(", ", row.ItemArray));
Console.WriteLine("purchases: " + Connection.executeScalarQuery("select count(*) from purchase"));
Connection.executeQueryWithoutDateCheck("insert into userRights values ('Purchase', 'Group', 'Store', 'Allow'), ('Purchase', 'User', 'clerk', 'ReadOnly')");
Console.WriteLine("permission for Purchase: " + Connection.getPermission("Purchase"));
Console.WriteLine("permission for Closing: " + Connection.getPermission("Closing"));
Console.WriteLine("update password: " + Connection.getUpdatePass());
CachedcrCriticalStock cache = new CachedcrCriticalStock();
Console.WriteLine($"report cache: cacheable {cache.IsCacheable}, shared logon {cache.ShareDBLogonInfo}, timeout {cache.CacheTimeOut}, key {cache.GetCustomizedCacheKey(null) ?? "default"}");
crCriticalStock report = (crCriticalStock)cache.CreateReport();
Console.WriteLine("sections: " + string.Join(", ", new[] { report.Section1, report.Section2, report.GroupHeaderSection1, report.Section3,
    report.GroupFooterSection1, report.Section4, report.Section5 }.Select(section => section.Name)));
