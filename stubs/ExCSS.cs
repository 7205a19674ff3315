// Stand-in for the ExCSS 2 object model, which no registry serves (the served ExCSS is 4.x with
// another API): ExCSS 4 parses the sheet, and its rules' values are turned into ExCSS 2 terms
// (a url() value into a Uri PrimitiveTerm, several values into a TermList).
extern alias ExCSS4;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using V4 = ExCSS4::ExCSS;

namespace ExCSS
{
    public enum RuleType
    {
        Style,
        Import,
        FontFace
    }

    public enum UnitType
    {
        Ident,
        Uri
    }

    public class Term
    {
    }

    public class PrimitiveTerm : Term
    {
        public PrimitiveTerm(UnitType type, object value)
        {
            PrimitiveType = type;
            Value = value;
        }

        public UnitType PrimitiveType { get; }
        public object Value { get; }
    }

    public class TermList : Term, IEnumerable<Term>
    {
        private readonly List<Term> _items;

        public TermList(IEnumerable<Term> items)
        {
            _items = items.ToList();
        }

        public IEnumerator<Term> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Property
    {
        static readonly Regex Tokens = new Regex(@"url\(\s*(?:""([^""]*)""|'([^']*)'|([^)]*?))\s*\)|""[^""]*""|'[^']*'|[^\s,]+", RegexOptions.IgnoreCase);

        public Property(string name, string value)
        {
            Name = name;
            var terms = Tokens.Matches(value ?? "").Cast<Match>().Select(ToTerm).ToList();
            Term = terms.Count == 1 ? terms[0] : new TermList(terms);
        }

        public string Name { get; }
        public Term Term { get; }

        private static Term ToTerm(Match m)
        {
            if (!m.Value.StartsWith("url(", System.StringComparison.OrdinalIgnoreCase))
            {
                return new PrimitiveTerm(UnitType.Ident, m.Value);
            }
            var url = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
            return new PrimitiveTerm(UnitType.Uri, url);
        }
    }

    public class StyleRule
    {
        public List<Property> Declarations { get; } = new List<Property>();
    }

    public class FontFaceRule
    {
        public List<Property> Declarations { get; } = new List<Property>();
    }

    public class ImportRule
    {
        public string Href { get; set; }
        public RuleType RuleType => RuleType.Import;
    }

    public class StyleSheet
    {
        public List<StyleRule> StyleRules { get; } = new List<StyleRule>();
        public List<FontFaceRule> FontFaceDirectives { get; } = new List<FontFaceRule>();
        public List<ImportRule> ImportDirectives { get; } = new List<ImportRule>();
    }

    public class Parser
    {
        public StyleSheet Parse(string css)
        {
            // ExCSS 2 passed over stray semicolons between rules; ExCSS 4 would drop the next rule.
            var sheet = new V4.StylesheetParser().Parse(Regex.Replace(css ?? "", @"(^|\})\s*;+", "$1"));
            var result = new StyleSheet();
            result.ImportDirectives.AddRange(sheet.ImportRules.Select(r => new ImportRule { Href = r.Href }));
            foreach (var rule in sheet.StyleRules.OfType<V4.IStyleRule>())
            {
                var styleRule = new StyleRule();
                styleRule.Declarations.AddRange(rule.Style.Declarations.Select(p => new Property(p.Name, p.Value)));
                result.StyleRules.Add(styleRule);
            }
            foreach (var rule in sheet.FontfaceSetRules)
            {
                var fontFace = new FontFaceRule();
                fontFace.Declarations.AddRange(rule.Children.OfType<V4.IProperty>().Select(p => new Property(p.Name, p.Value)));
                result.FontFaceDirectives.Add(fontFace);
            }
            return result;
        }
    }
}
