/*
 * Runs the export. It loads each tanker's last-sent date from Tankers_last_date.xml and opens the
 * Oracle and SQL Server connections. It then starts a thread that, every 10 seconds, reads new
 * rows per tanker from Oracle and forwards them one by one to SQL Server. After each pass the
 * tanker list is rebuilt with advanced dates and saved, so a restart resumes from the saved dates.
 * The thread is a foreground thread, so the process keeps running after Main returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Export_Ora
{
    class Program
    {
        static void Main(string[] args)
        {
            SettingXML setting_connection = new SettingXML();

            Tankers_fuel_Obj Curent_Tanker_data= new Tankers_fuel_Obj();

            try
            {   

                // Any load failure, such as a missing or unreadable file, falls back to three
                // default tankers dated now, which are saved at once.
                Curent_Tanker_data = XML_Serialize.Load("Tankers_last_date.xml");
            }catch (Exception)
            {
                Curent_Tanker_data.Greated_now();
                XML_Serialize.Save(Curent_Tanker_data, "Tankers_last_date.xml");
                
            }

            DB_Ora OraDB = new DB_Ora(setting_connection.GetParams_Database_Ora());

            DB_MSSQL MSSQL_DB = new DB_MSSQL(setting_connection.GetParams_Database_MSSQL());

            Console.WriteLine();
            MSSQL_DB.check_Select();
            Console.WriteLine();

            try
            {
                Thread currentThread = new Thread(new ThreadStart(() =>
                {
                    while (true)
                    {
                        try
                        {

                            List<Tanker> LT = new List<Tanker>();

                            foreach (Tanker item_tanker in Curent_Tanker_data._Tankers)
                            {
                                List<Dictionary<string, object>> list_Object = OraDB.Read_FUEL_DATE(item_tanker._VEHID, item_tanker._DATETIME);
                                string VEHID = null;

                                if (list_Object != null)
                                {
                                    Console.WriteLine("Process sending {0} messages", list_Object.Count);
                                    // Rows are sent in read order and the loop stops at the first
                                    // failed send. VEHID therefore holds the @v1 value of the last
                                    // row that did go out, and the stored date advances no further
                                    // than that row.
                                    foreach (Dictionary<string, object> din in list_Object)
                                    {
                                        string VEHID_sent = MSSQL_DB.SendMessage_to_FuelTankersData(din);
                                        if (VEHID_sent == null)
                                            break;
                                        VEHID = VEHID_sent;
                                    }
                                    Console.WriteLine("Send OK!");

                                    list_Object.Clear();
                                    list_Object = null;



                                }


                                // If nothing was sent the old date is kept; otherwise the date
                                // becomes the @v1 value of the last sent row.
                                if (VEHID != null)
                                {
                                    LT.Add(new Tanker(item_tanker._VEHID, VEHID));
                                }
                                else
                                {
                                    LT.Add(new Tanker(item_tanker._VEHID, item_tanker._DATETIME));
                                }
                            }
                            
                            // The whole state is replaced and saved after each pass. An exception
                            // anywhere in the pass skips the save, so the previous file remains.
                            Curent_Tanker_data = new Tankers_fuel_Obj(LT);
                            XML_Serialize.Save(Curent_Tanker_data, "Tankers_last_date.xml");


                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Program error: {0},", e.Message);
                        }
                        Console.WriteLine("Program is live");
                        Thread.Sleep(10000);
                    }
                }));
                currentThread.Start();
            }catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }







        }



    }


}
