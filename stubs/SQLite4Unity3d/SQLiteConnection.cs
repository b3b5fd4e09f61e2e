// Stand-in for SQLite4Unity3d: its connection and open flags, handing on to sqlite-net-pcl.
using System;

namespace SQLite4Unity3d
{
    [Flags]
    public enum SQLiteOpenFlags
    {
        ReadOnly = 1,
        ReadWrite = 2,
        Create = 4
    }

    public class SQLiteConnection : SQLite.SQLiteConnection
    {
        public SQLiteConnection(string databasePath, SQLiteOpenFlags openFlags)
            : base(databasePath, (SQLite.SQLiteOpenFlags) openFlags)
        {
        }
    }
}
