/*
 * Keeps the full list of Ctm records in the LiteDB file at the base directory, trailing slash
 * trimmed, plus IndexNames.StDbFile. Upsert replaces the stored list in one open. GetList reads it
 * back sorted by Guid.
 */
using LiteDB;
using System.Collections.Generic;
using System.Linq;
using Tool.Common;
using Tool.Models;
using System.Data.SqlTypes;
using System.IO;

namespace Tool.DataAccess
{
    internal class StDa : BaseDb
    {
        internal string DbName => $"{StringUtil.TrimEndSlash(AppState.BaseDirWithSlash)}{IndexNames.StDbFile}";

        #region Litedb 操作

        internal void Upsert(List<Ctm> list)
        {
            Db<Ctm>(db =>
            {
                // Every document is deleted and the new list is inserted in the same callback, so
                // no other call sees the collection in between.
                db.DeleteMany(p => true);
                
                db.InsertBulk(list,5000);

            }, DbName);
        }

        internal List<Ctm> GetList()
        {
            // Returning early avoids opening LiteDatabase, which would create the file.
            if (!File.Exists(DbName))
            {
                return new List<Ctm>();
            }

            var list = new List<Ctm>();

            Db<Ctm>(db =>
            {
                var dblist = db.FindAll().ToList();

                list.AddRange(dblist);
            }, DbName);

            // SqlGuid orders by the last six bytes first, so this order differs from
            // Guid.CompareTo.
            return list.OrderBy(p => new SqlGuid(p.Guid)).ToList();
        }
        #endregion
    }
}
