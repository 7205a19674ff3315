namespace Tool.Models
{
    /// <summary>
    /// The kinds of object a site is made of (01..08). The second and third sets of names are the
    /// same kinds as other parts of the program call them.
    /// </summary>
    internal enum TypeEnum
    {
        Page = 1,
        Link = 2,
        Scriipt = 3,
        Picture = 4,
        BgImg = 5,
        Font = 6,
        Flash = 7,
        File = 8,
        Xml = 9,

        Pag = Page,
        Lik = Link,
        Sct = Scriipt,
        Pit = Picture,
        BgI = BgImg,
        Fnt = Font,
        Fsh = Flash,
        Fil = File,
        CSS_LINK = Link,

        Html = Page,
        Css = Link,
        Js = Scriipt,
        Image = Picture,
        Rich = Flash,
        Other = File
    }

    /// <summary>
    /// What a run copies: the whole site, only pictures, background pictures and files, or the
    /// whole site with the first page written as the index page.
    /// </summary>
    internal enum Dte
    {
        All = 0,
        E = 1,
        Second = E,
        _W = E,
        Thrid = 2
    }

    /// <summary>
    /// How cache and output folders are named (CacheNaming).
    /// </summary>
    internal enum DateRangeOptions
    {
        Aaa,
        Bbb,
        Ccc,
        Ddd
    }
}
