/*
 * Reads connection settings from Setting.xml in the working directory and exposes them as two
 * structs. It also defines the per-tanker state that XML_Serialize persists. The constructor loads
 * the document once. Each GetParams method scans the root's children for the element with its own
 * name and copies that element's attributes into a fresh struct. Tanker pairs a vehicle id with
 * the date string of its last forwarded row, and Tankers_fuel_Obj holds the list of them.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Export_Ora
{
    public class SettingXML
    {
        public struct Database_MSSQL
        {
            public string connection_string;
            public string check_sql;
            public string truncate_sql;
            public int db_reconnect_interval;
            public int db_read_interval;
            public int db_write_interval;

            public int db_message_max_send;
            public byte db_messages_per_transmition;
            public bool bUseOracleClient;
            public byte db_write_retryCount;
            public string FuelTankersData_sql;
            public byte FuelTankersData_Count_Param;
        }

        public struct Database_Ora
        {
            public string connection_string;
            public string check_sql;
            public string FuelTankersData_sql_test;
            public string FuelTankersData_sql;
            public byte FuelTankersData_Count_Param;
        }





        private XmlDocument doc;
        private string File_Name = "Setting.xml";

        /// <summary>
        /// A missing or malformed file is only logged, leaving doc without a root element. Each
        /// later GetParams call then throws inside its try and returns an all-default struct with
        /// null strings.
        /// </summary>
        public SettingXML()
        {
            try
            {
                doc = new XmlDocument();
                doc.Load(File_Name);
                Console.WriteLine("Setting.xml load is OK!");
            }catch(Exception e)
            {
                Console.WriteLine(String.Format("ERROR LOAD SETTING FROM FILE {0}", e.ToString()));
            }
        }

        public Database_MSSQL GetParams_Database_MSSQL()
        {
            Database_MSSQL db = new Database_MSSQL();

            try
            {
                foreach (XmlNode item in doc.DocumentElement)
                {
                    if (item.Name == "Database_MSSQL")
                    {
                        // Attributes are read one at a time. A missing attribute throws, and the
                        // struct returned after the catch keeps only the fields set before it. For
                        // example, without truncate_sql the first four fields are filled and
                        // truncate_sql stays null.
                        db.connection_string = item.Attributes["connection_string"].Value;
                        db.check_sql = item.Attributes["check_sql"].Value;
                        // Convert.ToByte throws for values above 255 or for non-numbers, which
                        // ends the copy the same way.
                        db.FuelTankersData_Count_Param = Convert.ToByte(item.Attributes["FuelTankersData_Count_Param"].Value);
                        db.FuelTankersData_sql = item.Attributes["FuelTankersData_sql"].Value;
                        db.truncate_sql = item.Attributes["truncate_sql"].Value;


                        return db;
                    }
                }
            }catch(Exception e)
            {
                Console.WriteLine(e);
            }
            return db;
        }

        public Database_Ora GetParams_Database_Ora()
        {
            Database_Ora db = new Database_Ora();

            try
            {
                foreach (XmlNode item in doc.DocumentElement)
                {
                    if (item.Name == "Database_Ora")
                    {
                        db.connection_string = item.Attributes["connection_string"].Value;
                        db.check_sql = item.Attributes["check_sql"].Value;
                        db.FuelTankersData_sql_test = item.Attributes["FuelTankersData_sql_test"].Value;
                        db.FuelTankersData_sql = item.Attributes["FuelTankersData_sql"].Value;
                        db.FuelTankersData_Count_Param = Convert.ToByte(item.Attributes["FuelTankersData_Count_Param"].Value);
                        return db;
                    }
                }
            }catch(Exception e)
            {
                Console.WriteLine(e);
            }
            return db;
        }

        /// <summary>
        /// Scans children for one whose name attribute equals key and returns "" when none does.
        /// This method has no try, so an unloaded document, or a child without a name attribute
        /// before the match, throws to the caller.
        /// </summary>
        public string GetStringValue(string key)
        {
            foreach (XmlNode node in doc.DocumentElement)
            {
                if (node.Attributes["name"].Value == key)
                {
                    return node.Attributes["value"].Value;
                }
            }
            return "";
        }

        /// <summary>
        /// Uses the same scan as GetStringValue. It returns 0 when no child matches and throws if
        /// the matched value is not an integer.
        /// </summary>
        public int GetIntValue(string key)
        {
            foreach (XmlNode node in doc.DocumentElement)
            {
                if (node.Attributes["name"].Value == key)
                {
                    return Convert.ToInt32(node.Attributes["value"].Value);
                }
            }
            return 0;

        }
    }

    /// <summary>
    /// XmlSerializer writes the two public properties. Reading them back goes through the default
    /// struct constructor, so a value missing from the file stays null despite the null checks
    /// below.
    /// </summary>
    [Serializable]
    public struct Tanker
    {
        public string _VEHID { get; set; }
        public string _DATETIME { get; set; }

        public Tanker(string VEHID, string DATETIME)
        {
            _VEHID = VEHID ?? throw new ArgumentNullException(nameof(VEHID));
            _DATETIME = DATETIME ?? throw new ArgumentNullException(nameof(DATETIME));
        }
    }

    [Serializable]
    public class Tankers_fuel_Obj
    {
        public List<Tanker> _Tankers { get; set; }
        /// <summary>
        /// Removes the entry with this VEHID and appends a replacement at the end, which changes
        /// its position, then rewrites Tankers_last_date.xml with the whole object.
        /// </summary>
        public void set_DATETIME(string VEHID, string DATETIME)
        {
            for(var i = 0; i < _Tankers.Count; i++)
            {
                if (_Tankers[i]._VEHID == VEHID)
                {
                    _Tankers.RemoveAt(i);
                    _Tankers.Add(new Tanker(VEHID,DATETIME));
                }
                    
            }
            XML_Serialize.Save(this,"Tankers_last_date.xml");
        }

        public Tankers_fuel_Obj()
        {
            _Tankers = new List<Tanker>();
        }

        public Tankers_fuel_Obj(List<Tanker> Tankers)
        {
            _Tankers = Tankers;
        }

        public void Greated_now()
        {
            // The "/" in the format becomes the current culture's date separator. This string is
            // later sent to Oracle as LastDate.
            string time_now = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
            // По умолчанию сегодняшняя дата
            _Tankers.Add(new Tanker("311", time_now));
            _Tankers.Add(new Tanker("312", time_now));
            _Tankers.Add(new Tanker("313", time_now));
        }

        public int Get_index_by_VEHID(string VEHID)
        {
            return -1;
        }
    }
}
