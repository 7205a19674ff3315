using System;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using Tool.Models;

using DwrUtility;
using RestSharp;
using ExCSS;

namespace Tool.Common
{
    internal class LookupTexts
    {
        internal static string GetA1()
        {
            // Each getter rebuilds its string on every call, and only RrText and BhText are
            // cached.
            return String.Join("", CodeTableA.Dm1.Select(p=> (char)(p - 1)));
        }

        internal static string GetA2()
        {
            return String.Join("", CodeTableA.Dm2.Select(p=> (char)(((p - 1) / 2))));
        }
        
        internal static string GetA3()
        {
            return String.Join("", CodeTableA.Dm3.Select(p=> (char)(((p - 2) / 3))));
        }

        internal static string GetA4()
        {
            return String.Join("", CodeTableA.Dm4.Select(p=> (char)(((p - 3) / 3))));
        }

        private static string _RrText { get; set; }
        internal static string RrText
        {
            get
            {
                // The cache has no lock, so concurrent first reads may each build the text.
                if (_RrText == null)
                {
                    _RrText = String.Join("", new CodeTableA().Rr().Select(p=> (char)(((p - 3) / 23))));
                }
                return _RrText;
            }
        }               
       

        internal static List<string> GetB3
        {
            get
            {
                // A new list is returned on each call, in this fixed order. GetA3 is not part of
                // it.
                return new List<string>()
                {
                    LookupTexts.GetA1(),
                    ConfigKeys.HtmlContentType,
                    ConfigKeys.CssContentType,
                    LookupTexts.GetA2(),
                    LookupTexts.GetA4(),
                    LookupTexts.RrText
                };
            }
        }

        internal static string GetB1()
        {
            return String.Join("", CodeTableA.B1.Select(p=> (char)(((p - 5) / 7))));
        }

        internal static string GetB2()
        {
            return String.Join("", CodeTableA.B2.Select(p=> (char)(((p - 3) / 11))));
        }

        internal static string GetC1()
        {
            return String.Join("", CodeTableB.A1.Select(p=> (char)(((p - 13) / 15))));
        }

        internal static string GetC2()
        {
            return String.Join("", CodeTableB.A2.Select(p=> (char)(((p - 3) / 14))));
        }

        private static string _BhText { get; set; }
        internal static string BhText
        {
            get
            {
                if (_BhText == null)
                {
                    _BhText = String.Join("", new CodeTableB().Bh().Select(p=> (char)(((p - 2) / 16))));
                }
                return _BhText;
            }
        }                
    }
}
