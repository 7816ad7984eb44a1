/*
 * Update manifest listing its files, the name of their digest algorithm, the firmware type and
 * version it brings, and the firmware versions and hardware types and versions it targets.
 */
using System.Collections.Generic;

namespace StbVerwaltung.Data.DatenStb
{
    public class UpdateManifest
    {
        public List<UpdateFileInfo> files { get; set; }
        public string fileDigestAlgo { get; set; }
        public List<Version> fwTargetVersions { get; set; }
        public string fwType { get; set; }
        public Version fwVersion { get; set; }
        public List<string> hwTargetTypes { get; set; }
        public List<string> hwTargetVersions { get; set; }
    }
}
