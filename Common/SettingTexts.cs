using System;
using System.Linq;
using System.Web;
using Tool.Models;

using DwrUtility;
using RestSharp;
using ExCSS;

namespace Tool.Common
{
    internal class SettingTexts
    {
        private static string _DefaultSettingsText { get; set; }
        internal static string DefaultSettingsText
        {
            get
            {
                if (_DefaultSettingsText == null)
                {
                    _DefaultSettingsText = String.Join("", new TextSourceA().Ot().Select(p=> (char)(((p - 6) / 9))));
                }
                return _DefaultSettingsText;
            }
        }

        private static string _ProfilePathText { get; set; }
        internal static string ProfilePathText
        {
            get
            {
                if (_ProfilePathText == null)
                {
                    _ProfilePathText = String.Join("", new TextSourceA().Pk().Select(p=> (char)(((p - 3) / 6))));
                }
                return _ProfilePathText;
            }
        }

        private static string _ClientNameText { get; set; }
        internal static string ClientNameText
        {
            get
            {
                if (_ClientNameText == null)
                {
                    _ClientNameText = String.Join("", new TextSourceA().Wm().Select(p=> (char)(((p - 15) / 23))));
                }
                return _ClientNameText;
            }
        }

        private static string _StatusText { get; set; }
        internal static string StatusText
        {
            get
            {
                if (_StatusText == null)
                {
                    _StatusText = String.Join("", new TextSourceA().Bh().Select(p=> (char)(((p - 23) / 20))));
                }
                return _StatusText;
            }
        }

        private static string _EyeLabelText { get; set; }
        internal static string EyeLabelText
        {
            get
            {
                if (_EyeLabelText == null)
                {
                    _EyeLabelText = String.Join("", new TextSourceA().Wf().Select(p=> (char)(((p - 21) / 16))));
                }
                return _EyeLabelText;
            }
        }

        private static string _ResultText { get; set; }
        internal static string ResultText
        {
            get
            {
                if (_ResultText == null)
                {
                    _ResultText = String.Join("", new TextSourceA().Ps().Select(p => (char)(((p - 23) / 5))));
                }
                return _ResultText;
            }
        }

        private static string _UpdateCodeText { get; set; }
        internal static string UpdateCodeText
        {
            get
            {
                if (_UpdateCodeText == null)
                {
                    _UpdateCodeText = String.Join("", new TextSourceA().At().Select(p => (char)(((p - 9) / 6))));
                }
                return _UpdateCodeText;
            }
        }

        private static string _MinimumText { get; set; }
        internal static string MinimumText
        {
            get
            {
                if (_MinimumText == null)
                {
                    _MinimumText = String.Join("", new TextSourceA().Ml().Select(p => (char)(((p - 11) / 17))));
                }
                return _MinimumText;
            }
        }

        private static string _EventHeaderText { get; set; }
        internal static string EventHeaderText
        {
            get
            {
                if (_EventHeaderText == null)
                {
                    _EventHeaderText = String.Join("", new TextSourceA().Et().Select(p => (char)(((p - 10) / 3))));
                }
                return _EventHeaderText;
            }
        }

        private static string _UserFormText { get; set; }
        internal static string UserFormText
        {
            get
            {
                if (_UserFormText == null)
                {
                    _UserFormText = String.Join("", new TextSourceA().No().Select(p => (char)(((p - 13) / 19))));
                }
                return _UserFormText;
            }
        }

        private static string _JournalText { get; set; }
        internal static string JournalText
        {
            get
            {
                if (_JournalText == null)
                {
                    _JournalText = String.Join("", new TextSourceA().Xe().Select(p => (char)(((p - 18) / 16))));
                }
                return _JournalText;
            }
        }

        private static string _BodyText { get; set; }
        internal static string BodyText
        {
            get
            {
                if (_BodyText == null)
                {
                    _BodyText = String.Join("", new TextSourceA().Oj().Select(p => (char)(((p - 13) / 11))));
                }
                return _BodyText;
            }
        }

        private static string _QueryHintText { get; set; }
        internal static string QueryHintText
        {
            get
            {
                if (_QueryHintText == null)
                {
                    _QueryHintText = String.Join("", new TextSourceA().Nn().Select(p => (char)(((p - 5) / 17))));
                }
                return _QueryHintText;
            }
        }

        private static string _VolumeText { get; set; }
        internal static string VolumeText
        {
            get
            {
                if (_VolumeText == null)
                {
                    _VolumeText = String.Join("", new TextSourceA().Ap().Select(p => (char)(((p - 22) / 17))));
                }
                return _VolumeText;
            }
        }
        
        private static string _IndexRowText { get; set; }
        internal static string IndexRowText
        {
            get
            {
                if (_IndexRowText == null)
                {
                    _IndexRowText = String.Join("", new TextSourceA().Kt().Select(p => (char)(((p - 1) / 8))));
                }
                return _IndexRowText;
            }
        }

        private static string _PixelText { get; set; }
        internal static string PixelText
        {
            get
            {
                if (_PixelText == null)
                {
                    _PixelText = String.Join("", new TextSourceA().Fv().Select(p => (char)(((p - 5) / 17))));
                }
                return _PixelText;
            }
        }

        private static string _KeyLabelText { get; set; }
        internal static string KeyLabelText
        {
            get
            {
                if (_KeyLabelText == null)
                {
                    _KeyLabelText = String.Join("", new TextSourceA().Ag().Select(p => (char)(((p - 5) / 24))));
                }
                return _KeyLabelText;
            }
        }

        private static string _GreetingText { get; set; }
        internal static string GreetingText
        {
            get
            {
                if (_GreetingText == null)
                {
                    _GreetingText = String.Join("", new TextSourceA().Ga().Select(p => (char)(((p - 20) / 2))));
                }
                return _GreetingText;
            }
        }

        private static string _YearNoteText { get; set; }
        internal static string YearNoteText
        {
            get
            {
                if (_YearNoteText == null)
                {
                    _YearNoteText = String.Join("", new TextSourceA().Sb().Select(p => (char)(((p - 21) / 4))));
                }
                return _YearNoteText;
            }
        }

        private static string _CommandText { get; set; }
        internal static string CommandText
        {
            get
            {
                if (_CommandText == null)
                {
                    _CommandText = String.Join("", new TextSourceA().Oy().Select(p => (char)(((p - 13) / 2))));
                }
                return _CommandText;
            }
        }

        private static string _FileHeaderText { get; set; }
        internal static string FileHeaderText
        {
            get
            {
                if (_FileHeaderText == null)
                {
                    _FileHeaderText = String.Join("", new TextSourceA().Ip().Select(p => (char)(((p - 7) / 10))));
                }
                return _FileHeaderText;
            }
        }

        private static string _SavedViewText { get; set; }
        internal static string SavedViewText
        {
            get
            {
                if (_SavedViewText == null)
                {
                    _SavedViewText = String.Join("", new TextSourceA().Hf().Select(p => (char)(((p - 21) / 2))));
                }
                return _SavedViewText;
            }
        }

        private static string _FooterText { get; set; }
        internal static string FooterText
        {
            get
            {
                if (_FooterText == null)
                {
                    _FooterText = String.Join("", new TextSourceA().Vf().Select(p => (char)(((p - 2) / 11))));
                }
                return _FooterText;
            }
        }

        private static string _ReplyText { get; set; }
        internal static string ReplyText
        {
            get
            {
                if (_ReplyText == null)
                {
                    _ReplyText = String.Join("", new TextSourceA().Ux().Select(p => (char)(((p - 14) / 17))));
                }
                return _ReplyText;
            }
        }

        private static string _TitleText { get; set; }
        internal static string TitleText
        {
            get
            {
                if (_TitleText == null)
                {
                    _TitleText = String.Join("", new TextSourceA().Df().Select(p => (char)(((p - 20) / 6))));
                }
                return _TitleText;
            }
        }
        private static string _NoteText { get; set; }
        internal static string NoteText
        {
            get
            {
                if (_NoteText == null)
                {
                    _NoteText = String.Join("", new TextSourceA().La().Select(p => (char)(((p - 16) / 17))));
                }
                return _NoteText;
            }
        }

        private static string _VerificationText { get; set; }
        internal static string VerificationText
        {
            get
            {
                if (_VerificationText == null)
                {
                    _VerificationText = String.Join("", new TextSourceA().Ee().Select(p => (char)(((p - 20) / 20))));
                }
                return _VerificationText;
            }
        }
        private static string _GuidText { get; set; }
        internal static string GuidText
        {
            get
            {
                if (_GuidText == null)
                {
                    _GuidText = String.Join("", new TextSourceA().Xq().Select(p => (char)(((p - 12) / 10))));
                }
                return _GuidText;
            }
        }
    }
}
