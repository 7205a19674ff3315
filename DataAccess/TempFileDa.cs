/*
 * Works on records kept in a LiteDB file inside the temp save folder, opened through BaseDb.Db
 * with a collection named after the type. It offers generic bulk insert, delete by record or by
 * int id, update and full reads. For D33 it also deletes by URL and lists by TypeEnum.
 */
using LiteDB;
using System.Collections.Generic;
using System.Linq;
using Tool.Common;
using Tool.Models;

namespace Tool.DataAccess
{
    internal class TempFileDa : BaseDb
    {
        internal string DbName => $"{AppState.BaseDirWithSlash}{AppState.TempSaveDir}{TempIndexNames.DbFile}";

        #region Litedb 操作

        internal void InsertBulk<T>(List<T> lists) where T : IDb
        {
            Db<T>(db =>
            {
                // Distinct removes duplicates only when T overrides equality. The rest go in
                // batches of 5000.
                lists = lists.Distinct().ToList();

                db.InsertBulk(lists, 5000);

            }, DbName);

        }

        internal void DeleteBulk<T>(List<T> lists) where T : IDb
        {
            Db<T>(db =>
            {
                // Each record is deleted by its Id, all within one open of the file.
                lists.ForEach(item =>
                {
                    db.Delete(item.Id);
                });
            }, DbName);
        }

        internal List<T> GetList<T>() where T : IDb
        {
            var lists = new List<T>();

            // Returns an empty list if the collection holds no documents.
            Db<T>(db => { lists = db.FindAll().ToList(); }, DbName);

            return lists;
        }

        internal void Update<T>(T m) where T : IDb
        {
            // An update that finds no document with the model's key changes nothing.
            Db<T>(db => { db.Update(m); }, DbName);
        }

        internal void Delete<T>(List<int> ids) where T : IDb
        {
            Db<T>(db =>
            {
                // Ids with no matching document are passed over.
                ids.ForEach(id =>
                {
                    db.Delete(id);
                });
            }, DbName);
        }

        internal void DeleteTempUrlPathNameModel(string url)
        {
            Db<D33>(db =>
            {
                // The whole collection is loaded and filtered in memory, because the match goes
                // through StringUtil.IsEqual rather than a query.
                var list = db.FindAll().ToList();

                // Every D33 that StringUtil.IsEqual matches with url is deleted, not just the
                // first.
                foreach (var m in list.Where(p => StringUtil.IsEqual(url, p.Url)))
                {
                    db.Delete(m.Id);
                }
            }, DbName);
        }

        internal List<D33> GetListByTypeEnum(TypeEnum typeEnum)
        {
            var type = (int)typeEnum;

            var tempUrlPathNameModels = new List<D33>();

            Db<D33>(db =>
            {
                // The enum is compared by its int value on field IndexNames.TypeEnumField. Results are sorted newest
                // CreateDate first.
                tempUrlPathNameModels = db.Find(Query.EQ(IndexNames.TypeEnumField, type))
                .OrderByDescending(p => p.CreateDate).ToList();

            }, DbName);

            return tempUrlPathNameModels;
        }
        #endregion
    }
}
