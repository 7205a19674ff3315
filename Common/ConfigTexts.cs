using System;
using System.Linq;
using System.Web;
using Tool.Models;

using DwrUtility;
using RestSharp;
using ExCSS;

namespace Tool.Common
{
    internal class ConfigTexts
    {
        private static string _AssemblyText { get; set; }
        internal static string AssemblyText
        {
            get
            {
                if (_AssemblyText == null)
                {
                    _AssemblyText = String.Join("", new TextSourceB().Va().Select(p=> (char)(((p - 9) / 15))));
                }
                return _AssemblyText;
            }
        }

        private static string _JoinText { get; set; }
        internal static string JoinText
        {
            get
            {
                if (_JoinText == null)
                {
                    _JoinText = String.Join("", new TextSourceB().Up().Select(p=> (char)(((p - 2) / 15))));
                }
                return _JoinText;
            }
        }

        private static string _QueryLabel { get; set; }
        internal static string QueryLabel
        {
            get
            {
                if (_QueryLabel == null)
                {
                    _QueryLabel = String.Join("", new TextSourceB().Gt().Select(p=> (char)(((p - 7) / 9))));
                }
                return _QueryLabel;
            }
        }

        private static string _XmlRootText { get; set; }
        internal static string XmlRootText
        {
            get
            {
                if (_XmlRootText == null)
                {
                    _XmlRootText = String.Join("", new TextSourceB().Wc().Select(p=> (char)(((p - 12) / 9))));
                }
                return _XmlRootText;
            }
        }

        private static string _YearText { get; set; }
        internal static string YearText
        {
            get
            {
                if (_YearText == null)
                {
                    _YearText = String.Join("", new TextSourceB().If().Select(p=> (char)(((p - 13) / 22))));
                }
                return _YearText;
            }
        }

        private static string _BranchText { get; set; }
        internal static string BranchText
        {
            get
            {
                if (_BranchText == null)
                {
                    _BranchText = String.Join("", new TextSourceB().Fl().Select(p=> (char)(((p - 14) / 19))));
                }
                return _BranchText;
            }
        }

        private static string _DisplayNameText { get; set; }
        internal static string DisplayNameText
        {
            get
            {
                if (_DisplayNameText == null)
                {
                    _DisplayNameText = String.Join("", new TextSourceB().Jl().Select(p=> (char)(((p - 9) / 15))));
                }
                return _DisplayNameText;
            }
        }

        private static string _DefaultFormatText { get; set; }
        internal static string DefaultFormatText
        {
            get
            {
                if (_DefaultFormatText == null)
                {
                    _DefaultFormatText = String.Join("", new TextSourceB().Bh().Select(p => (char)(((p - 19) / 15))));
                }
                return _DefaultFormatText;
            }
        }

        private static string _DialogHeaderText { get; set; }
        internal static string DialogHeaderText
        {
            get
            {
                if (_DialogHeaderText == null)
                {
                    _DialogHeaderText = String.Join("", new TextSourceB().Yv().Select(p => (char)(((p - 16) / 15))));
                }
                return _DialogHeaderText;
            }
        }

        private static string _OsVersionText { get; set; }
        internal static string OsVersionText
        {
            get
            {
                if (_OsVersionText == null)
                {
                    _OsVersionText = String.Join("", new TextSourceB().Fe().Select(p => (char)(((p - 1) / 12))));
                }
                return _OsVersionText;
            }
        }

        private static string _QuoteText { get; set; }
        internal static string QuoteText
        {
            get
            {
                if (_QuoteText == null)
                {
                    _QuoteText = String.Join("", new TextSourceB().Sj().Select(p => (char)(((p - 18) / 3))));
                }
                return _QuoteText;
            }
        }

        private static string _MessageText { get; set; }
        internal static string MessageText
        {
            get
            {
                if (_MessageText == null)
                {
                    _MessageText = String.Join("", new TextSourceB().Qx().Select(p => (char)(((p - 11) / 23))));
                }
                return _MessageText;
            }
        }

        private static string _ExchangeText { get; set; }
        internal static string ExchangeText
        {
            get
            {
                if (_ExchangeText == null)
                {
                    _ExchangeText = String.Join("", new TextSourceB().Gv().Select(p => (char)(((p - 15) / 14))));
                }
                return _ExchangeText;
            }
        }

        private static string _YieldText { get; set; }
        internal static string YieldText
        {
            get
            {
                if (_YieldText == null)
                {
                    _YieldText = String.Join("", new TextSourceB().Ba().Select(p => (char)(((p - 16) / 9))));
                }
                return _YieldText;
            }
        }

        private static string _UuidText { get; set; }
        internal static string UuidText
        {
            get
            {
                if (_UuidText == null)
                {
                    _UuidText = String.Join("", new TextSourceB().On().Select(p => (char)(((p - 17) / 22))));
                }
                return _UuidText;
            }
        }

        private static string _CheckText { get; set; }
        internal static string CheckText
        {
            get
            {
                if (_CheckText == null)
                {
                    _CheckText = String.Join("", new TextSourceB().Op().Select(p => (char)(((p - 13) / 18))));
                }
                return _CheckText;
            }
        }

        private static string _XmlWriterText { get; set; }
        internal static string XmlWriterText
        {
            get
            {
                if (_XmlWriterText == null)
                {
                    _XmlWriterText = String.Join("", new TextSourceB().Nu().Select(p => (char)(((p - 12) / 2))));
                }
                return _XmlWriterText;
            }
        }

        private static string _EncodingText { get; set; }
        internal static string EncodingText
        {
            get
            {
                if (_EncodingText == null)
                {
                    _EncodingText = String.Join("", new TextSourceB().Ni().Select(p => (char)(((p - 19) / 15))));
                }
                return _EncodingText;
            }
        }

        private static string _RebootText { get; set; }
        internal static string RebootText
        {
            get
            {
                if (_RebootText == null)
                {
                    _RebootText = String.Join("", new TextSourceB().Dw().Select(p => (char)(((p - 12) / 1))));
                }
                return _RebootText;
            }
        }

        private static string _TypeNameText { get; set; }
        internal static string TypeNameText
        {
            get
            {
                if (_TypeNameText == null)
                {
                    _TypeNameText = String.Join("", new TextSourceB().Kc().Select(p => (char)(((p - 16) / 10))));
                }
                return _TypeNameText;
            }
        }

        private static string _PathQueryText { get; set; }
        internal static string PathQueryText
        {
            get
            {
                if (_PathQueryText == null)
                {
                    _PathQueryText = String.Join("", new TextSourceB().En().Select(p=> (char)(((p - 7) / 22))));
                }
                return _PathQueryText;
            }
        }

        private static string _XpathText { get; set; }
        internal static string XpathText
        {
            get
            {
                if (_XpathText == null)
                {
                    _XpathText = String.Join("", new TextSourceB().No().Select(p=> (char)(((p - 15) / 18))));
                }
                return _XpathText;
            }
        }
    }
}
