namespace Tool.Models
{
    /// <summary>
    /// The kinds of object a site is made of (01..08).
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
        Xml = 9
    }

    /// <summary>
    /// What a run copies: the whole site, only pictures, background pictures and files, or the
    /// whole site with the first page written as the index page.
    /// </summary>
    internal enum CopyMode
    {
        All = 0,
        Second = 1,
        Thrid = 2
    }

    /// <summary>
    /// How cache and output folders are named (CacheNaming).
    /// </summary>
    internal enum CacheNamingOptions
    {
        Aaa,
        Bbb,
        Ccc,
        Ddd
    }
}
