/*
 * State of one update: communication profile, download and update times, file and manifest paths,
 * manifest digest and its algorithm, the parsed manifest, a retry count and the update state, with
 * times and state kept as strings.
 */
namespace StbVerwaltung.Data.DatenStb
{
    public class UpdateProfile
    {
        public string commProfile { get; set; }
        public string downloadTime { get; set; }
        public string filePath { get; set; }
        public string manifestDigest { get; set; }
        public string manifestDigestAlgo { get; set; }
        public string manifestPath { get; set; }
        public string name { get; set; }
        public UpdateManifest updateManifest { get; set; }
        public int updateRetries { get; set; }
        public string updateState { get; set; }
        public string updateTime { get; set; }
    }
}
