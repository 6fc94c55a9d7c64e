/*
 * Keeps a named list of double-valued global variables in memory and stores it in an encrypted XML
 * file in a given directory. The constructor loads the file, drops entries not used in the last 28
 * days, and then makes sure the file exists. Lookups scan the list by exact key match, and reads
 * stamp LastUsage in UTC so that later loads keep recently read entries. Changes stay in memory
 * until Save writes the whole list back through XmlSecureSerialize, which uses the same key string
 * that loading decrypts with.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using NLog;

namespace GALNOTIA.GlobalManager
{
    public class GlobalManager : IGlobalManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Full path of the store, fixed at construction; Load, Create and Save all use this same
        /// file.
        /// </summary>
        private readonly string globalVariablesFileName;
        private List<GlobalVariableItem> mVariables;
        public List<GlobalVariableItem> Variables
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return mVariables; }
            [MethodImpl(MethodImplOptions.NoInlining)] private set { mVariables = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GlobalManager(string directoryPath)
        {
            // The list must exist before loading, because LoadGlobalVariables fills it in place
            // and returns early when there is no file.
            Variables = new List<GlobalVariableItem>();
            globalVariablesFileName = Path.Combine(directoryPath, "globalvariables.xml");

            // Loading comes before file creation, so a missing file is never read as empty data;
            // on a first run the object starts with an empty list and an empty file is left
            // behind.
            LoadGlobalVariables();
            CreateGlobalVariablesFile();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsGlobalVariableExist(string name)
        {
            // A successful existence check also counts as a use and refreshes LastUsage.
            var gv = Variables.FirstOrDefault(p => p.Key.Equals(name));
            if (gv == null)
                return false;
            gv.LastUsage = DateTime.UtcNow;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteGlobalVariable(string name)
        {
            var gv = Variables.FirstOrDefault(p => p.Key.Equals(name));
            if (gv == null)
                throw new KeyNotFoundException("Global variable " + name + " not found");

            // Only the first item with a matching key is removed.
            return Variables.Remove(gv);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetGlobalVariable(string name)
        {
            var gv = Variables.FirstOrDefault(p => p.Key.Equals(name));
            if (gv == null)
                throw new KeyNotFoundException("Global variable " + name + " not found");

            gv.LastUsage = DateTime.UtcNow;
            return gv.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetVariableNameAtIndex(int index)
        {
            // Valid indexes run from 0 to Count-1; with 3 variables, index 3 or -1 throws.
            if (index >= Variables.Count || index < 0)
                throw new ArgumentOutOfRangeException("Index " + index + " exceed variable's list size");

            Variables[index].LastUsage = DateTime.UtcNow;
            return Variables[index].Key;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetGlobalVariable(string name, double value)
        {
            // Writing a value does not touch LastUsage; only reads and existence checks do.
            var gv = Variables.FirstOrDefault(p => p.Key.Equals(name));
            if (gv != null)
                gv.Value = value;
            else
                Variables.Add(new GlobalVariableItem { Key = name, Value = value });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetGlobalVariableOnCondition(string name, double value, double checkValue)
        {
            var gv = Variables.FirstOrDefault(p => p.Key.Equals(name));
            if (gv == null)
                throw new KeyNotFoundException("Global variable " + name + " not found");

            // This works as a compare-and-set that is in effect exact equality: with a stored 1.0
            // and checkValue 1.0 the difference is 0, so the value is replaced, while any
            // representable difference returns false and leaves the value unchanged.
            if (Math.Abs(gv.Value - checkValue) > double.Epsilon)
                return false;

            gv.Value = value;
            return true;
        }

        /// <summary>
        /// Deletes all the global variables that begins with given prefix
        /// </summary>
        /// <returns>Number of variables that were deleted</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GlobalVariablesDeleteAll(string prefixName)
        {
            // A null or empty prefix clears everything and returns the previous count.
            if (string.IsNullOrEmpty(prefixName))
            {
                var count = Variables.Count;
                Variables.Clear();
                return count;
            }

            // Matches are collected into their own list first, so Variables is not changed while
            // it is being enumerated.
            var filtered = Variables.Where(p => p.Key.StartsWith(prefixName)).ToList();
            foreach (var item in filtered)
                Variables.Remove(item);

            return filtered.Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GlobalVariablesTotal()
        {
            return Variables.Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save()
        {
            CreateGlobalVariablesFile();

            try
            {
                // A fresh list of copied items is serialized, holding key, value and LastUsage.
                XmlSecureSerialize(typeof(List<GlobalVariableItem>), globalVariablesFileName, Variables.Select(o => new GlobalVariableItem
                {
                    Key = o.Key,
                    Value = o.Value,
                    LastUsage = o.LastUsage
                }).ToList(), "o5ix4obj", typeof(GlobalVariableItem));
            }
            catch (Exception ex)
            {
                // Failures are only logged, so a caller of Save gets no signal that the write did
                // not happen.
                Logger.Log(LogLevel.Error, ex, "Failed to save globalvariables.xml file: " + globalVariablesFileName);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateGlobalVariablesFile()
        {
            if (File.Exists(globalVariablesFileName))
                return;

            try
            {
                var fs = File.Create(globalVariablesFileName);
                fs.Close();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, "Failed to create globalvariables.xml file: " + globalVariablesFileName);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadGlobalVariables()
        {
            try
            {
                if (!File.Exists(globalVariablesFileName))
                    return;

                // Any decryption or parse failure, including on an empty file, lands in the catch,
                // and the list stays as it was.
                var list = (List<GlobalVariableItem>)XmlSecureDeserialize(typeof(List<GlobalVariableItem>), 
                    globalVariablesFileName, "o5ix4obj", typeof(GlobalVariableItem));
                Variables.Clear();

                // An entry is kept only if its LastUsage is strictly after now minus 28 days:
                // loaded on day 30, an entry last used on day 5 (25 days back) stays, while one
                // from day 1 (29 days back) is dropped.
                var span = DateTime.UtcNow.AddDays(-28);
                //add only variables which have last usage of 28 days (4 weeks).
                Variables.AddRange(list.Where(p => (p.LastUsage - span).TotalSeconds > 0));
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, "Failed to read globalvariables.xml file: " + globalVariablesFileName);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void XmlSecureSerialize(Type type, string file, object obj, string key, params Type[] extraTypes)
        {
            // FileMode.Create truncates any existing content, so every save replaces the whole
            // file.
            using (var stream = File.Open(file, FileMode.Create)) //here the FileMode will create the file if it doesn't exist
            {
                // DES needs 8 key bytes, so the key string must be 8 ASCII characters; the same
                // bytes serve as both key and IV, so XmlSecureDeserialize must be given the
                // identical string.
                var dsp = new DESCryptoServiceProvider { Key = Encoding.ASCII.GetBytes(key), IV = Encoding.ASCII.GetBytes(key) };
                // Disposing the CryptoStream before the file stream writes the final padded block;
                // without that order the file would be cut short.
                using (var crs = new CryptoStream(stream, dsp.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    var xmlSerializer = new XmlSerializer(type, extraTypes);
                    xmlSerializer.Serialize(crs, obj);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object XmlSecureDeserialize(Type type, string file, string key, params Type[] extraTypes)
        {
            // Returns null when there is no file, so callers that cast the result must handle
            // null.
            if (!File.Exists(file))
                return null;

            using (var stream = File.Open(file, FileMode.Open))
            {
                var dsp = new DESCryptoServiceProvider { Key = Encoding.ASCII.GetBytes(key), IV = Encoding.ASCII.GetBytes(key) };
                using (var crs = new CryptoStream(stream, dsp.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    var xmlSerializer = new XmlSerializer(type, extraTypes);
                    return xmlSerializer.Deserialize(crs);
                }
            }
        }
    }
}
