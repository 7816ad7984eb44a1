using System.Collections.Generic;
using Newtonsoft.Json;

namespace StbVerwaltung.DatenJson
{
    /// <summary>
    /// Programm eines Kanals im Stb (/obelisk/control/programs) mit seinem Json
    /// </summary>
    public class JObeliskControlProgram
    {
        public ObeliskControlProgram obeliskControlProgram { get; set; }

        public string Json { get; set; }

        public JObeliskControlProgram()
        {
        }

        /// <summary>
        /// Json is serialized once here, so later changes to obeliskControlProgram do not reach
        /// Json.
        /// </summary>
        public JObeliskControlProgram(ObeliskControlProgram program)
        {
            obeliskControlProgram = program;
            Json = JsonConvert.SerializeObject(program);
        }
    }

    /// <summary>
    /// Liste der Programme aus der Antwort des Stb
    /// </summary>
    public class JObeliskControlProgramList
    {
        public List<JObeliskControlProgram> jObeliskControlProgramList { get; set; } = new List<JObeliskControlProgram>();

        public JObeliskControlProgramList(string json)
        {
            // json must be an array of programs. Each one is serialized again, so Json holds the
            // library's form, not the text the device sent.
            foreach (ObeliskControlProgram program in JsonConvert.DeserializeObject<List<ObeliskControlProgram>>(json))
            {
                jObeliskControlProgramList.Add(new JObeliskControlProgram(program));
            }
        }
    }
}
