/*
 * Derives a key from the last character of a range of Gv.A8 strings plus each Gv.A9 entry's B,
 * then decodes Gv.A8[Offsets.I] with it. A decoded record whose McId equals Gv.A7 and whose End
 * exceeds Gv.A11 sets Gv.A10 and Gv.A19.
 */
using System.Collections.Generic;
using System.Linq;
using Tool.Common;
using Tool.Models;
using Offsets = Tool.Common.Ns;
using SessionRecord = Tool.Models.BearerAndRefreshEntity;

namespace Tool.Common
{
    /// <summary>
    /// 授权信息管理类
    /// </summary>
    class SessionValidator
    {
        /// <summary>
        /// 验证软件授权
        /// </summary>       
        internal static void ValidateSession()
        {
            if (Gv.A8 != null && Gv.A8.Length > 0 && Gv.A9 != null && Gv.A9.Count > 0)
            {
                List<string> lists1 = new List<string>();
                
                // The upper bound is inclusive, so every index up to Offsets.Q + Offsets.R must
                // exist in Gv.A8.
                for (int i = Offsets.E; i <= Offsets.Q + Offsets.R; i++)
                {
                    lists1.Add(Gv.A8[i].Last().ToString());
                }

                // SqlGuid compares bytes in SQL Server order, not Guid order, which fixes the
                // key's character sequence.
                List<KeyEntry> lists2 = Gv.A9.OrderBy(p => new System.Data.SqlTypes.SqlGuid(p.Id)).ToList();
                List<string> lists3 = new List<string>();

                foreach (var a in lists2)
                {
                    lists3.Add(a.B.Last().ToString());
                }

                string key = string.Join("", lists1) + string.Join("", lists3);
                SessionRecord ret = TokenSerializer.De<SessionRecord>(Gv.A8[Offsets.I], key);

                // On any mismatch, Gv.A10 and Gv.A19 keep their prior values.
                if ((object)ret != null && Gv.A7 == ret.McId && ret.End > Gv.A11)
                {
                    Gv.A10 = Offsets.I;
                    Gv.A19 = true;
                }      
            }
        }
    }
}
