using HtmlAgilityPack;
using LiteDB;
using System;
using Tool.Common;
using Tool.Models;

namespace Tool.DataAccess
{
    internal class StartConfig
    {
        internal static void ConfigFilter()
        {
            try
            {
                // KeySetup.All runs before the mappings. If it throws, none of the Ignore mappings
                // below are registered, and the error is swallowed.
                KeySetup.All();

                //使用Ignore方法忽略实体类型中不想映射到数据库中的属性
                BsonMapper.Global.Entity<D7>()
                    .Ignore(m => m.HtmlAttribute);

                BsonMapper.Global.Entity<D8>()
                    .Ignore(m => m.HtmlAttribute);

                BsonMapper.Global.Entity<D10>()
                    .Ignore(m => m.HtmlAttribute);

                BsonMapper.Global.Entity<D16>()
                    .Ignore(m => m.HtmlAttribute);

                BsonMapper.Global.Entity<D14>()
                    .Ignore(m => m.HtmlAttribute);
            }
            catch (Exception)
            {
            }
        }
    }
}
