/*
 * Stores key/salt records (D23) and server-time records (D24) in the LiteDB file
 * AppState.BaseDirWithSlash + IndexNames.KeyDbFile. Each write first runs Check, which compares
 * the newest stored Id with a freshly generated NewId. If the stored Id ranks higher, nothing is
 * written. Reads return the record whose Id ranks highest. Every open goes through the Db helpers,
 * which hold BaseDb.Lock, so these calls never overlap the BaseDb subclasses.
 */
using LiteDB;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using DwrUtility;
using MassTransit;
using Tool.Common;
using Tool.Models;

namespace Tool.DataAccess
{
    internal class KaMiDa
    {
        #region get \ set

        /// <summary>
        /// 数据连接字符串
        /// </summary>
        private static readonly string ConnString = $"{AppState.BaseDirWithSlash}{IndexNames.KeyDbFile}";

        protected T Db<T>(Func<LiteDatabase, T> func)
        {
            lock (BaseDb.Lock)
            using (var db = new LiteDatabase(new ConnectionString(ConnString) { Connection = ConnectionType.Shared }))
            {
                return func.Invoke(db);
            }
        }
        protected void Db(Action<LiteDatabase> action)
        {
            lock (BaseDb.Lock)
            using (var db = new LiteDatabase(new ConnectionString(ConnString) { Connection = ConnectionType.Shared }))
            {
                action.Invoke(db);
            }
        }

        #endregion

        #region 内部方法

        /// <summary>
        /// 检查数据库是否被更改 加入系统时间更改判断
        /// 如果已有数据的 Id 比新生成的 Id 更大，说明时间回退，数据被修改
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        private bool Check<T>() where T : IId
        {
            // All Ids of T are converted to SqlGuid, and the highest is taken. On an empty
            // collection FirstOrDefault gives default(SqlGuid), whose IsNull is true, so the check
            // passes.
            var sqlGuid = Db(db => db.GetList<T>().Select(p => p.Id.ToSqlGuid()).OrderByDescending(p => p).FirstOrDefault());

            if (!sqlGuid.IsNull)
            {
                var nowData = MassTransit.NewId.NextGuid().ToSqlGuid();

                var list = new List<SqlGuid> { sqlGuid.Value, nowData };

                // The two values are ordered by SqlGuid comparison. The check fails only when the
                // stored Id sorts strictly above the new one.
                if (!(list.OrderByDescending(p => p).FirstOrDefault() == nowData))
                {
                    // 最新的取出来的值和MassTransit.NewId.NextGuid()这个不同，说明系统时间被回调了
                    return false;
                }
            }

            return true;
        }

        #endregion

        /// <summary>
        /// 保存卡密
        /// </summary>
        /// <param name="key"></param>
        /// <param name="salt"></param>
        /// <returns></returns>
        internal bool AddKaMi(string key, string salt)
        {
            // A false result from Check means the key and salt are not stored.
            if (!Check<D23>())
            {
                return false;
            }

            var sk = new D23
            {
                K = key,
                S = salt,
            };

            // RepositoryExtension.Insert takes the key from the record's id or [Key] property.
            Db(db => db.Insert(sk));

            return true;
        }

        /// <summary>
        /// 保存服务器时间
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        internal bool AddServerTime(DateTime dt)
        {
            if (!Check<D24>())
            {
                return false;
            }

            var sk = new D24
            {
                A = dt.Ticks,
            };

            Db(db => db.Insert(sk));

            return true;
        }

        /// <summary>
        /// 获取卡密
        /// </summary>
        /// <returns></returns>
        internal D23 GetKaMi()
        {
            return Get<D23>();
        }

        internal D24 GetServer()
        {
            return Get<D24>();
        }

        #region private

        private T Get<T>() where T : IId
        {
            // Loads the whole collection and returns the entry with the highest SqlGuid Id, or
            // default(T) when the collection is empty.
            var kaLists = Db(db => db.GetList<T>().OrderByDescending(p => p.Id.ToSqlGuid()).FirstOrDefault());

            return kaLists;
        }

        #endregion
    }
}
