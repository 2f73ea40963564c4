/*
 * Base cmdlet for database commands. It supplies the connection, a command timeout that defaults
 * to 60, a DBHelper bound to this cmdlet, and NZ, which maps null or DBNull to a default.
 */
using System;
using System.Management.Automation;
using System.Data;
namespace CalriZa
{
    public class DBCmdlet : PSCmdlet 
    {
        [Parameter( Mandatory=true,  
            HelpMessage="Database connection instance")]
        public IDbConnection Connection { get; set; }
        [Parameter(Mandatory = false,
            HelpMessage = "Command timeout")]
        public Int32 CommandTimeout { get; set; } = 60;

        public DBHelper GetDBHelper()
        {
            return new DBHelper(this, Connection);
        }

        public static T NZ<T>(Object input, T def)
        {
            if (Convert.IsDBNull(input) || input == null)
                return def;
            else
                return (T)Convert.ChangeType(input, typeof(T));
		}

        public static string NZ(Object input, string def) => NZ<string>(input, def);
	}
}
