/*
 * Generic insert, update, delete and read calls on a LiteDB file inside the temp save folder. Each
 * call opens the file through BaseDb.Db with a collection named after the type. D6 records are
 * also checked and removed by their URL field.
 */
using LiteDB;
using System.Collections.Generic;
using System.Linq;
using Tool.Common;
using Tool.Models;

namespace Tool.DataAccess
{
    internal class PageObjectDa : BaseDb
    {
        internal string DbName => $"{AppState.BaseDirWithSlash}{AppState.TempSaveDir}{PageIndexNames.DbFile}";

        #region Litedb 操作

        internal void Insert<T>(T model) where T : IDb
        {
            Db<T>(db => db.Insert(model), DbName);
        }

        internal void InsertBulk<T>(List<T> lists) where T : IDb
        {
            // An empty list returns before the database file is opened.
            if (lists.Count == 0)
            {
                return;
            }

            Db<T>(db => {

                // Distinct uses T's own equality, so duplicates are dropped only if T overrides
                // Equals. The rest are inserted in batches of 5000.
                lists = lists.Distinct().ToList();

                db.InsertBulk(lists, 5000);

            }, DbName);

        }

        internal void Update<T>(T model) where T : IDb
        {
            Db<T>(db => db.Update(model), DbName);
        }

        internal void Update<T>(List<T> lists) where T : IDb
        {
            // The whole list is updated in one open. Entries with no matching document are not
            // added.
            Db<T>(db => db.Update(lists), DbName);
        }

        internal void Delete<T>(List<int> lists) where T : IDb
        {
            Db<T>(db =>
            {
                // Each int id is deleted on its own. An id with no document is passed over.
                lists.ForEach(id =>
                {
                    db.Delete(id);
                });
            }, DbName);
        }

        internal List<T> GetList<T>() where T : IDb
        {
            var lists = new List<T>();

            // The result is assigned inside the callback, so it is only returned after the
            // database has been closed.
            Db<T>(db => { lists = db.FindAll().ToList(); }, DbName);

            return lists;
        }

        internal bool IsExists(string url)
        {
            bool isExis = false;

            // IndexNames.ObjectUrlField names the field that holds the URL. The match is exact.
            Db<D6>(db => isExis = db.Exists(Query.EQ(IndexNames.ObjectUrlField, url)), DbName);

            return isExis;
        }

        internal void DeletePageUrlModel(string url)
        {
            // Removes every D6 whose URL field equals url exactly.
            Db<D6>(db => db.DeleteMany(Query.EQ(IndexNames.ObjectUrlField, url)), DbName);
        }

        internal int[] Kt()
        {
            return new[] { 68, 89, 118, 137, 118, 98, 118, 133, 133, 122, 135, 67, 121, 119 };
        }
        #endregion
    }
}
