/*
 * Wraps one SQL Server connection and one SqlCommand that every method shares. The constructor
 * opens the connection from the settings struct. Each query method then resets the command text,
 * type and parameters of _cmd before executing, and closes _reader afterwards so the next call can
 * run on the same connection. Failures are written to the console rather than thrown. Callers
 * learn of a failure only through a false or null return, or not at all.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Export_Ora
{
    public class DB_MSSQL
    {
        /// <summary>
        /// Goes through _cmd.Connection, which Connect_Open assigns only after Open succeeds. If
        /// opening failed, that connection is still null, so this getter throws and the query
        /// methods' catch blocks log it.
        /// </summary>
        public ConnectionState _Status_Connect
        {
            get { return _cmd.Connection.State; }
        }
        private SqlConnection _con = null;
        private SqlCommand _cmd = null;
        private SqlDataReader _reader = null;

        private SettingXML.Database_MSSQL _setting_connection;

        public DB_MSSQL(SettingXML.Database_MSSQL setting_connection)
        {
            _setting_connection = setting_connection;
            // Opening failures are only logged, so a constructed object may hold a connection that
            // never opened.
            Connect_Open();
        }

        public void Connect_Open()
        {
            try
            {
                _con = new SqlConnection(_setting_connection.connection_string);
                _cmd = new SqlCommand();

                _con.Open();

                _cmd.Connection = _con;

                Console.WriteLine("MSSQL Connection successfully");
            }catch(Exception e)
            {
                Console.WriteLine("MSSQL Connection not successful");
                Console.Write(e);
            }
        }

        public void Connect_Close()
        {
            try
            {
                if (_con.State == ConnectionState.Open)
                    _con.Close();
                Console.WriteLine("MySQL Connection close");
            }catch(Exception e)
            {
                Console.WriteLine("MySQL CLose connection error:");
                Console.Write(e);
            }
        }

        public void truncate()
        {
            try
            {
                if (_Status_Connect == ConnectionState.Open)
                {
                    _cmd.Parameters.Clear();
                    _cmd.CommandText = _setting_connection.truncate_sql;
                    _cmd.CommandType = CommandType.Text;
                    // The rows the statement returns are not read; the reader is closed at once.
                    _reader = _cmd.ExecuteReader();

                    _reader.Close();
                }
                else
                {
                    throw new InvalidExpressionException("ConnectionState != Open");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public Boolean check_Select()
        {
            try
            {
                
                // When the connection is not open, the query is skipped and false is returned
                // without logging.
                if (_Status_Connect == ConnectionState.Open)
                {
                    _cmd.Parameters.Clear();
                    _cmd.CommandText = _setting_connection.check_sql;
                    _cmd.CommandType = CommandType.Text;
                    _reader = _cmd.ExecuteReader();

                    if (_reader.HasRows)
                    {
                        while (_reader.Read())
                        {
                            const byte cnt_collum = 10;
                            // Because of <=, at most 11 columns are printed per row (indices 0 to
                            // 10). A 4-column result prints columns 0 to 3.
                            for (byte i = 0; i <= cnt_collum && i < _reader.FieldCount; i++)
                            {
                                Console.Write("\t" + _reader.GetValue(i).ToString());
                            }
                            Console.WriteLine();
                        }
                    }

                    _reader.Close();
                    // True means the query ran, even when it returned no rows.
                    return true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                if (_reader != null)
                    _reader.Close();
            }
            return false;
        }

        public string SendMessage_to_FuelTankersData(Dictionary<string, object> sql_parameters)
        {
            string VEHID = null;
            try
            {
                if (_Status_Connect == ConnectionState.Open)
                {
                    _cmd.CommandText = _setting_connection.FuelTankersData_sql;
                    _cmd.CommandType = CommandType.Text;
                    _cmd.Parameters.Clear();

                    foreach (KeyValuePair<string, object> item in sql_parameters)
                    {
                        // The @v1 value, which is column 0 of the Oracle row, is returned as text.
                        // Program stores it as the tanker's new last date.
                        if (item.Key == "@v1")
                            VEHID = item.Value.ToString();
                        // AddWithValue infers each SQL type from the value's runtime type, and a
                        // DBNull from Oracle is sent as SQL NULL.
                        _cmd.Parameters.AddWithValue(item.Key, item.Value);
                    }
                    _reader = _cmd.ExecuteReader();
                    _reader.Close();
                }
                else
                {
                    throw new InvalidExpressionException("ConnectionState != Open");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // Null tells Program the row was not sent, which stops its send loop for that
                // tanker.
                VEHID = null;
            }
            return VEHID;
        }
    }
}
