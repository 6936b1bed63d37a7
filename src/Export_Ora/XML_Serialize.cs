/*
 * Saves and loads the tanker state with XmlSerializer, using a path relative to the working
 * directory.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace Export_Ora
{
    public static class XML_Serialize
    {
        public static void Save(Tankers_fuel_Obj obj, string _fileName)
        {
            XmlSerializer formatter = new XmlSerializer(typeof(Tankers_fuel_Obj));

            // получаем поток, куда будем записывать сериализованный объект
            using (FileStream fs = new FileStream(_fileName, FileMode.Create))
            {
                // FileMode.Create has already truncated any existing file, so a failure during
                // Serialize loses the previous state.
                formatter.Serialize(fs, obj);

                Console.WriteLine("Объект сериализован");
            }
        }
        /// <summary>
        /// Throws if the file is missing or its XML does not fit Tankers_fuel_Obj. Main catches
        /// this and rebuilds the defaults.
        /// </summary>
        public static Tankers_fuel_Obj Load(string _fileName)
        {
            XmlSerializer formatter = new XmlSerializer(typeof(Tankers_fuel_Obj));

            // получаем поток, откуда будем читать данные
            using (FileStream fs = new FileStream(_fileName, FileMode.Open))
            {
                Tankers_fuel_Obj newObj = (Tankers_fuel_Obj)formatter.Deserialize(fs);
                Console.WriteLine("Объект десериализован");
                return newObj;
            }
        }

    }
}
