using System.Data.Linq.Mapping;

namespace TorvaFen.Repository.Data
{
    /// <summary>
    /// A site user, with Username and Password encrypted, and the key pair that the services take.
    /// </summary>
    [Table(Name = "Users")]
    public class User
    {
        [Column(IsPrimaryKey = true)]
        public string Username { get; set; }

        [Column]
        public string Password { get; set; }

        [Column]
        public string Key { get; set; }

        [Column]
        public string Value { get; set; }
    }
}
