/*
 * Opens the LiteDB file dbName with password dc and inserts one Prs record, with a new random Guid
 * as Id and pwd in S, into collection tableName.
 */
using System;
using Tool.Models;
using LiteDB;

namespace Tool.DataAccess
{
    internal class PrsDa
    {
        internal void Prs(string pwd, string dbName, string dc, string tableName)
        {
            using (var litDatabase = new LiteDatabase(new ConnectionString { Filename = dbName, Password = dc, Connection = ConnectionType.Shared }))
            {
                var col = litDatabase.GetCollection<Prs>(tableName);

                col.Insert(new Prs
                {
                    Id = Guid.NewGuid(),
                    S = pwd,
                });
            }
        }
    }
}
