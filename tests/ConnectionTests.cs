/*
 * Starts the SQLite-backed server from SqlServerStandIn once, in the static constructor, then
 * opens Connection and loads the schema plus a purchase table. Connection keeps its connection and
 * connection string in static fields that the facts change, so the instance constructor restores
 * the string and empties the tables before every fact. The facts pin down Connection's results:
 * reopening on a changed string, scalar values, the closing-date lock, -1 with a written cause on
 * failure, DataTable rows, permission precedence and the fixed update password.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ProcurementManagment;
using Xunit;
using static ProcurementManagment.Connection;

// Runs Connection against the SQL Server stand-in, started here on a free loopback port.
public class ConnectionTests
{
    private static readonly string server;

    static ConnectionTests()
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint after
        // Start.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        new Thread(() => SqlServerStandIn.Server.Serve(listener)) { IsBackground = true }.Start();
        server = "Server=127.0.0.1," + ((IPEndPoint)listener.LocalEndpoint).Port + ";User ID=app;Password=app";
        connectionString = server;
        open();
        executeQueryWithoutDateCheck(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")));
        executeQueryWithoutDateCheck("create table purchase (item varchar(20), purchaseDate varchar(11))");
    }

    /// <summary>
    /// xUnit builds a new instance for every fact, so this runs before each one and undoes the
    /// connection string changed in OpenReopensWithAChangedConnectionString.
    /// </summary>
    public ConnectionTests()
    {
        connectionString = server;
        executeQueryWithoutDateCheck("delete from closingEntry; delete from userRights; delete from purchase");
    }

    [Fact]
    public void OpenReopensWithAChangedConnectionString()
    {
        connectionString = server + ";Application Name=Procurement";
        open();
        Assert.Equal(ConnectionState.Open, conObject.State);
        Assert.Contains("Application Name=Procurement", conObject.ConnectionString);
    }

    [Fact]
    public void ScalarQueryGivesTheFirstValueNullForNoRowAndEmptyForNull()
    {
        executeQueryWithoutDateCheck("insert into purchase values ('Paper', NULL)");
        Assert.Equal("Paper", executeScalarQuery("select item, purchaseDate from purchase"));
        Assert.Equal("", executeScalarQuery("select purchaseDate from purchase"));
        Assert.Null(executeScalarQuery("select item from purchase where item = 'Ink'"));
    }

    [Fact]
    public void ClosingDateLockRunsOnlyStatementsDatedAfterTheLastClosingDate()
    {
        Assert.Equal(1, executeNonQuery("insert into purchase values ('Ink', '15-Jan-2020')"));
        executeQueryWithoutDateCheck("insert into closingEntry values ('2019-12-31'), ('2020-01-31')");
        Assert.Equal(1, executeNonQuery("insert into purchase values ('Paper', '01-Feb-2020')"));
        // 31-Jan-2020 equals the later closing date, so the lock needs a date strictly after
        // 2020-01-31; the earlier 2019-12-31 entry plays no part.
        Assert.Equal(-1, executeNonQuery("insert into purchase values ('Pen', '31-Jan-2020')"));
        Assert.Equal(-1, executeNonQuery("update purchase set item = 'Pen' where purchaseDate <> '5/1/2019'"));
        // Only Ink and Paper are counted, which shows that the refused insert and update changed
        // no row.
        Assert.Equal("2", executeScalarQuery("select count(*) from purchase where item <> 'Pen'"));
    }

    [Fact]
    public void FailingStatementsGiveMinusOneAndWriteTheCause()
    {
        TextWriter console = Console.Out;
        StringWriter written = new StringWriter();
        Console.SetOut(written);
        try
        {
            Assert.Equal(-1, executeNonQuery("insert into missingTable values (1)"));
            Assert.Contains("missingTable", written.ToString());
            Assert.Equal(-1, executeQueryWithoutDateCheck("insert into missingTable values (1)"));
        }
        finally
        {
            // Restoring Console.Out in finally keeps later output from going into the StringWriter
            // when an assertion fails.
            Console.SetOut(console);
        }
    }

    [Fact]
    public void QueryGivesRowsWithColumnNames()
    {
        executeQueryWithoutDateCheck("insert into purchase values ('Paper', '05-Feb-2020')");
        DataTable table = executeQuery("select item, purchaseDate from purchase");
        Assert.Equal("purchaseDate", table.Columns[1].ColumnName);
        Assert.Equal(new object[] { "Paper", "05-Feb-2020" }, table.Rows[0].ItemArray);
    }

    [Fact]
    public void StatementWithoutDateCheckRunsPastTheClosingDate()
    {
        executeQueryWithoutDateCheck("insert into closingEntry values ('2020-01-31')");
        Assert.Equal(1, executeQueryWithoutDateCheck("insert into purchase values ('Ink', '15-Jan-2020')"));
    }

    [Fact]
    public void PermissionIsTheUserRowOverTheGroupRowElseDeny()
    {
        frmFrontClass.group = "Store's";
        frmFrontClass.user = "clerk";
        // The doubled quote stores Store's, so getPermission has to cope with a quote in the group
        // name; for Issue, the clerk's user row wins over the group's Allow.
        executeQueryWithoutDateCheck("insert into userRights values ('Purchase', 'Group', 'Store''s', 'Allow'), ('Issue', 'Group', 'Store''s', 'Allow'), ('Issue', 'User', 'clerk', 'ReadOnly')");
        Assert.Equal("Allow", getPermission("Purchase"));
        Assert.Equal("ReadOnly", getPermission("Issue"));
        Assert.Equal("Deny", getPermission("Closing"));
    }

    [Fact]
    public void UpdatePassIsNopass()
    {
        Assert.Equal("nopass", getUpdatePass());
    }
}
