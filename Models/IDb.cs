using System;

namespace Tool.Models
{
    /// <summary>
    /// A row with LiteDB's auto id.
    /// </summary>
    internal interface IDb
    {
        int Id { get; set; }
    }

    /// <summary>
    /// A row keyed by a Guid (KaMiDa orders these ids by time).
    /// </summary>
    internal interface IId
    {
        Guid Id { get; set; }
    }

    /// <summary>
    /// A downloaded object: its address, its temp copy and its output path and name.
    /// </summary>
    internal interface IDbObject : IDb
    {
        string ObjectUrl { get; set; }
        string FilePath { get; set; }
        string FileName { get; set; }
        string TempFilePath { get; set; }
        string TempFileName { get; set; }
        string FileExtensionName { get; set; }
        string Md5Value { get; set; }
        int Depth { get; set; }
        int ObjId { get; set; }
        int StatusCode { get; set; }
    }

    /// <summary>
    /// The members every downloaded object has.
    /// </summary>
    internal abstract class DbObject : IDbObject
    {
        public int Id { get; set; }
        public string ObjectUrl { get; set; }
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string TempFilePath { get; set; }
        public string TempFileName { get; set; }
        public string FileExtensionName { get; set; }
        public string Md5Value { get; set; }
        public int Depth { get; set; }
        public int ObjId { get; set; }
        public int StatusCode { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
