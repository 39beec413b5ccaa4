namespace ProcurementManagment
{
    /// <summary>
    /// Front form of the program; holds the signed-in user and group whose rights Connection.getPermission reads.
    /// </summary>
    class frmFrontClass
    {
        public static string user;
        public static string group;
    }
}
