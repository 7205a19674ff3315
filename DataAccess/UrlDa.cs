/*
 * Stores records in a LiteDB file under the temp save folder, with a collection named after the
 * type. Calls can upsert one or many, update many, insert in bulk, clear a collection or read it
 * all. Each call opens and closes the file through BaseDb.Db.
 */
using LiteDB;
using System.Collections.Generic;
using System.Linq;
using Tool.Common;
using Tool.Models;

namespace Tool.DataAccess
{
    internal class UrlDa : BaseDb
    {
        internal string DbName => $"{AppState.BaseDirWithSlash}{AppState.TempSaveDir}/{IndexNames.UrlDbFile}";

        #region Litedb 操作

        internal void Upsert<T>(T model) where T : IDb
        {
            // A document with the model's id is replaced; otherwise the model is added.
            Db<T>(db => db.Upsert(model), DbName);
        }

        internal void Trancate<T>() where T : IDb
        {
            // Deletes every document in T's collection. The file and collection remain.
            Db<T>(db => db.DeleteMany(p => true), DbName);
        }

        internal void Upserts<T>(List<T> lists) where T : IDb
        {
            if (lists.Count == 0)
            {
                return;
            }

            Db<T>(db =>
            {
                // Each item is upserted on its own, in one open, so a list mixing new and existing
                // ids is handled.
                lists.ForEach(p =>
                {
                    db.Upsert(p);
                });
            }, DbName);
        }

        internal void InsertBulk<T>(List<T> lists) where T : IDb
        {
            if (lists.Count == 0)
            {
                return;
            }

            Db<T>(db => {

                // Duplicates are dropped only when T overrides Equals. Inserts run in batches of
                // 5000.
                lists = lists.Distinct().ToList();

                db.InsertBulk(lists, 5000);

            }, DbName);

        }

        internal void Updates<T>(List<T> lists) where T : IDb
        {
            Db<T>(db =>
            {
                // Unlike Upserts, items with no stored document are not added.
                lists.ForEach(m => { db.Update(m); });
            }, DbName);
        }

        internal List<T> GetList<T>() where T : IDb
        {
            var lists = new List<T>();

            Db<T>(db => { lists = db.FindAll().ToList(); }, DbName);

            return lists;
        }
        #endregion
    }
}
