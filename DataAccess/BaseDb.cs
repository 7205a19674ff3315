using LiteDB;
using System;
using Tool.Common;
using Tool.Models;

namespace Tool.DataAccess
{
    internal abstract class BaseDb
    {
        /// <summary>
        /// Held by the Db helpers around each open, use and dispose of a database, so no two calls
        /// in this process overlap: LiteDB's shared mapper maps a type on its first use, and a task
        /// that uses the type meanwhile sees it half mapped.
        /// </summary>
        internal static readonly object Lock = new object();

        /// <summary>
        /// 连接 litdb 数据库操作
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="dbName"></param>
        protected void Db<T>(Action<ILiteCollection<T>> collection, string dbName) where T : IDb
        {
            // Each entity type maps to a collection named after its class name, so renaming a
            // model class points it at a different, empty collection.
            var key = typeof(T).Name;

            // The database file is opened and disposed on every call, so no handle or lock
            // outlives the callback; one call at a time.
            lock (Lock)
            using (var db = new LiteDatabase(new ConnectionString(dbName) { Connection = ConnectionType.Shared }))
            {
                var col = db.GetCollection<T>(key);

                collection.Invoke(col);
            }
        }

        protected void Db(Action<LiteDatabase> storage, string dbName)
        {
            lock (Lock)
            using (var db = new LiteDatabase(new ConnectionString(dbName) { Connection = ConnectionType.Shared }))
            {
                storage.Invoke(db);
            }
        }
    }
}
