using System;
using System.Data.Linq.Mapping;

namespace TorvaFen.Repository.Data
{
    /// <summary>
    /// A user's request for a file, with Path and User encrypted; DateSent stays null until the
    /// request has been handed out by GetRequests.
    /// </summary>
    [Table(Name = "Requests")]
    public class Request
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Path { get; set; }

        [Column]
        public string User { get; set; }

        [Column]
        public DateTime DateRequested { get; set; }

        [Column]
        public DateTime? DateSent { get; set; }
    }
}
