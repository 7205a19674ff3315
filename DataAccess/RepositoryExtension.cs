/*
 * Extension methods on LiteDatabase that work on the collection LiteDB names after T. Insert and
 * Update pass an explicit key found by GetKeyValue. GetKeyValue uses type descriptors to read the
 * property named "id" or the first property marked [Key]. Get looks up one document by id, and
 * GetList and Delete take an optional or required predicate.
 */
using LiteDB;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Tool.DataAccess
{
    internal static class RepositoryExtension
    {
        /// <summary>
        /// A null predicate returns the whole collection.
        /// </summary>
        internal static List<T> GetList<T>(this LiteDatabase db, Expression<Func<T, bool>> predicate = null)
        {
            if (predicate != null)
            {
                return db.GetCollection<T>().Find(predicate).ToList();
            }
            else
            {
                return db.GetCollection<T>().FindAll().ToList();
            }
        }

        internal static void Insert<T>(this LiteDatabase db, T m)
        {
            BsonValue key = GetKeyValue<T>(m);
            db.GetCollection<T>().Insert(key, m);
        }

        internal static bool Update<T>(this LiteDatabase db, T m)
        {
            BsonValue key = GetKeyValue<T>(m);

            // LiteDB returns false when no document has that key, and nothing is inserted.
            return db.GetCollection<T>().Update(key, m);
        }

        internal static T Get<T>(this LiteDatabase db, BsonValue id)
        {
            var table = db.GetCollection<T>();

            return table.FindById(id);
        }

        internal static void Delete<T>(this LiteDatabase db, Expression<Func<T, bool>> predicate)
        {
            db.GetCollection<T>().DeleteMany(predicate);
        }

        /// <summary>
        /// 获取实体类 字段的值，如果其中带有 id 的字段，则直接返回
        /// 否则返回第一个 带有 key 标记的字段
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static BsonValue GetKeyValue<T>(T obj)
        {
            var type = typeof(T);

            // This provider also picks up attributes from a class linked through
            // MetadataTypeAttribute, so [Key] can be declared there.
            AssociatedMetadataTypeTypeDescriptionProvider typeProvider = new AssociatedMetadataTypeTypeDescriptionProvider(type);

            ICustomTypeDescriptor typeDescriptor = typeProvider.GetTypeDescriptor(type);

            if (typeDescriptor == null)
            {
                return null;
            }

            object keyValue = null;

            // Properties are walked in order, and the first one named "id" (any case) or marked
            // [Key] wins. Example: a [Key] Code listed before Id is used, and Id is never reached.
            foreach (PropertyDescriptor item in typeDescriptor.GetProperties())
            {
                // 先判断字段名中是否带 有 id 的字段
                if (string.Equals(item.Name,"id",StringComparison.OrdinalIgnoreCase))
                {
                    keyValue = item.GetValue(obj);

                    break;
                }

                var isKeyAttribute = false;

                foreach (Attribute att in item.Attributes)
                {
                    if (att is System.ComponentModel.DataAnnotations.KeyAttribute)
                    {
                        isKeyAttribute = true;

                        break;
                    }
                }// end for each each 1

                if (isKeyAttribute)
                {
                    keyValue = item.GetValue(obj);
                    break;
                }
            }// end for each each 2

            // The result is null when no property qualifies or the property's value is null.
            return keyValue == null ? null : new BsonValue(keyValue);
        }
    }
}
