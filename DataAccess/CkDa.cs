/*
 * Reads every document of one collection from a password-protected LiteDB file. The file name
 * comes from Gv.A1 and the collection name from Gv.A2. The password is taken from the first entry
 * of Gv.ValueKeys and cached for the process. An empty password, or an exception while reading,
 * gives an empty list.
 */
using LiteDB;
using System;
using System.Collections.Generic;
using System.Linq;
using DwrUtility;
using MassTransit;
using System.Data.SqlTypes;
using Tool.Common;
using Tool.Models;

namespace Tool.DataAccess
{
    internal class CkDa
    {
        private static string Password { get; set; }

        internal List<T> GetList<T>()
        {
            if (Password == null)
            {
                // Example: " abc ;def" splits on ';' into " abc " and "def", and the trimmed first
                // piece "abc" is kept. Once set, even to "", the value is not read again.
                Password = Models.Gv.ValueKeys != null && Models.Gv.ValueKeys.Length > 0 && Models.Gv.ValueKeys[0] != null ? Models.Gv.ValueKeys[0].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)[0].Trim() : "";
            }
            
            if (string.IsNullOrWhiteSpace(Password))
            {
                return new List<T>();
            }// end if

            using (var lg = new LiteDatabase(new ConnectionString { Filename = Models.Gv.A1, Password = Password, Connection = ConnectionType.Shared }))
            {
                var col = lg.GetCollection<T>(Models.Gv.A2);

                try
                {
                    var lists = col.FindAll().ToList();

                    return lists;
                }
                catch (Exception)
                {
                    return new List<T>();

                }// end try catch
            }// end using
        }
    }
}
