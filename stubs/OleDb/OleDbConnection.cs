// Stand-in for the Jet OLE DB provider's connection (System.Data.OleDb.OleDbConnection), compiled into the
// client on non-Windows builds only: Mono's own constructor throws "OleDb is not implemented", which closed
// the settings window as it loaded. Only the constructor that FrmInitData calls; nothing opens the database.
namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        public OleDbConnection(string connectionString)
        {
        }
    }
}
