/*
 * Reads pending fuel rows from Oracle over one connection opened in the constructor, using a
 * single command reused by every call. Read_FUEL_DATE turns each row into a dictionary keyed
 * @v1..@vN. That is the form SendMessage_to_FuelTankersData binds as SQL Server parameters, so
 * column k of the Oracle query becomes parameter @v(k+1) there. Errors are logged to the console,
 * not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Oracle.DataAccess.Client;


namespace Export_Ora
{
    public class DB_Ora
    {
        public ConnectionState _Status_Connect
        {
            get { return _cmd.Connection.State; }
        }

        /// <summary>
        /// Created when the object is built, so Connect_Open only sets the connection string.
        /// _cmd.Connection stays null until Open succeeds.
        /// </summary>
        private OracleConnection _con = new OracleConnection();
        private OracleCommand _cmd = new OracleCommand();
        private OracleDataReader _reader = null;

        private SettingXML.Database_Ora _setting_connection;

        public DB_Ora(SettingXML.Database_Ora setting_connection)
        {
            _setting_connection = setting_connection;
            Connect_Open();
        }

        public void Connect_Open()
        {
            try
            {
                _con.ConnectionString = _setting_connection.connection_string;
                _con.Open();
                _cmd.Connection = _con;
                Console.WriteLine("ORA Connection successfully");
            }catch(Exception e)
            {
                Console.WriteLine("ORA Connection not successful");
                Console.WriteLine(e);
            }
        }

        public void Connect_Close()
        {
            try
            {
                _con.Close();
                Console.WriteLine("ORA Connection close");
            }catch(Exception e)
            {
                
                Console.WriteLine("ORA CLose connection error:");
                Console.WriteLine(e);
            }
        }

        public List<Dictionary<string, object>> Read_FUEL_DATE(string VEHID, string LastDate)
        {
            List<Dictionary<string, object>> Lists_parameters = null;
            Dictionary<string, object> _object = null;
            try
            {
                if (_Status_Connect == ConnectionState.Open)
                {
                    // Clearing is needed because _cmd is reused and Program calls this once per
                    // tanker on every pass.
                    _cmd.Parameters.Clear();
                    _cmd.CommandText = _setting_connection.FuelTankersData_sql_test;
                    _cmd.CommandType = CommandType.Text;

                    // ODP.NET binds by position unless BindByName is set, so these three Add calls
                    // must follow the placeholder order of FuelTankersData_sql_test. The first
                    // passes the constant 50.
                    _cmd.Parameters.Add(":param_CountRow", 50);
                    _cmd.Parameters.Add(":param_VEHID", VEHID);
                    _cmd.Parameters.Add(":param_DATE", LastDate);

                    _reader = _cmd.ExecuteReader();


                    if (_reader.HasRows)
                    {
                        while (_reader.Read())
                        {
                            _object = new Dictionary<string, object>();

                            // Copies columns 0 to FuelTankersData_Count_Param-1. With a count of
                            // 3, a row becomes @v1=col0, @v2=col1, @v3=col2. A count above the
                            // column count makes GetValue throw mid-batch.
                            for (byte i = 0; i < _setting_connection.FuelTankersData_Count_Param; i++)
                            {
                                _object.Add("@v" + (i + 1).ToString(), _reader.GetValue(i));

                                Console.Write("\t " + _reader.GetValue(i));
                            }
                            Console.WriteLine();

                            // The list is created on the first row, so a query with no rows
                            // returns null, not an empty list.
                            if (Lists_parameters == null)
                            {
                                Lists_parameters = new List<Dictionary<string, object>>();
                                Lists_parameters.Add(_object);
                            }
                            else
                                Lists_parameters.Add(_object);
                        }

                    }
                    _reader.Close();
                    Console.WriteLine("ORA: Read {0} messages", Lists_parameters == null ? 0 : Lists_parameters.Count);


                    return Lists_parameters;
                }
            }catch(Exception e)
            {
                Console.WriteLine("Ora Error param[VEHID {0}, LastDate {1}] : {2}", VEHID, LastDate, e);
                if (_reader != null)
                    _reader.Close();
            }
            // Reached after an exception, returning the rows collected before it. Also reached
            // when the connection was not open, returning null.
            return Lists_parameters;

        }


    }



}
