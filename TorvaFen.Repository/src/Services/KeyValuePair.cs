namespace TorvaFen.Repository.Services
{
    /// <summary>
    /// The key pair that stands for a user: Login hands it out, and the other operations take it
    /// back as key and value.
    /// </summary>
    public class KeyValuePair
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
