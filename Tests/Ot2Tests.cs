/*
 * Tests the OT2 side without a device. Sample reads Data/Sample.OT2 as CRLF-separated lines, Read
 * feeds them to cData.GetOT2, and SetOT2 writes the text again. The round-trip tests read, write,
 * read again and compare the results. The mapping test expands the data before JData turns it into
 * profiles and programs. The values asserted here, such as channel 2's astro offset or the dates,
 * come from the sample file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbVerwaltung.DatenJson;
using StbVerwaltung.DatenObelisk;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the OT2 upload and read-back rest on: cData's OT2 reading and writing, JTools
    /// names and JData's mapping.
    /// </summary>
    public class Ot2Tests
    {
        public static List<string> Sample()
        {
            // Splits on CRLF only, the same separator the SetOT2 output is split on.
            return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Sample.OT2")).Split(new[] { "\r\n" }, StringSplitOptions.None).ToList();
        }

        static cData Read(List<string> lines)
        {
            cData data = new cData();
            data.GetOT2(lines);
            return data;
        }

        [Fact]
        public void WrittenOt2ReadsBackToTheSameSettings()
        {
            string text = Read(Sample()).SetOT2();
            cData again = Read(text.Split(new[] { "\r\n" }, StringSplitOptions.None).ToList());
            // Writing twice has to give identical text, so reading back must not lose or change
            // anything.
            Assert.Equal(text, again.SetOT2());
            Assert.Equal(cKanal.kfAstro, again.Kanal[2].KanalFunktion);
            Assert.Equal(-10, again.Kanal[2].Astro.offsetAbends);
            Assert.Equal(3, again.Kanal[1].Prog[0].Sz.Count);
            // 31 sets bits 0 to 4, which are weekdays 1 to 5, Monday to Friday; 21600 seconds is
            // 06:00.
            Assert.Equal(31, again.Kanal[1].Prog[0].Sz[0].WeekDay.Value);
            Assert.Equal(21600, again.Kanal[1].Prog[0].Sz[0].Zeit.ToSek());
            Assert.Equal(new DateTime(2026, 12, 24), again.Kanal[1].Prog[1].Db[0].Start.Termin.Datum.ToDateTime());
            Assert.Equal(cDB.TypOstern, again.Kanal[2].Prog[3].Db[0].Typ);
        }

        [Fact]
        public void FavouritesBehindAnEmptySlotAreWritten()
        {
            List<string> lines = Sample();
            // F1 is missing between F0 and F2, and the written file has to keep F2 in the third
            // slot with the empty slot before it.
            lines.AddRange(new[] { "[DataF0]", "Na=Berlin", "[DataF2]", "Na=Wien", "La=1637" });
            cData again = Read(Read(lines).SetOT2().Split(new[] { "\r\n" }, StringSplitOptions.None).ToList());
            Assert.Equal(new[] { "Berlin", "", "Wien" }, again.Fav.favorit.Take(3).Select(f => f.stadt.name));
            Assert.Equal(1637, again.Fav.favorit[2].stadt.laenge);
        }

        [Theory]
        [InlineData("Name=OBELISK top2", "Name=Fremd", "Unbekannte Daten")]
        [InlineData("Error=0", "Error=1", "")]
        [InlineData("Device=1", "Device=9", "")]
        public void GetOT2RefusesForeignFaultyAndUnknownDeviceFiles(string line, string replacement, string text)
        {
            // Each case changes one line of the sample; only the foreign name has its message text
            // checked, since the empty string matches any message.
            List<string> lines = Sample().Select(l => l == line ? replacement : l).ToList();
            cData data = new cData();
            Exception ex = Assert.ThrowsAny<Exception>(() => data.GetOT2(lines));
            Assert.Contains(text, ex.Message);
            Assert.NotEqual(eErrorData.Ok, data.Error);
        }

        [Fact]
        public void JToolsNamesAndNumbersGoBothWays()
        {
            Assert.Equal("Kanal03", JTools.GetNameKanal(3));
            Assert.Equal(3, JTools.GetNummerKanal(JTools.GetNameKanalProg(3, 1)));
            Assert.Equal(1, JTools.GetNummerProg(JTools.GetNameKanalProg(3, 1)));
            // DauerEin and DauerAus take program numbers 2 and 3.
            Assert.Equal(2, JTools.GetNummerProg("Kanal03DauerEin"));
            Assert.Equal(3, JTools.GetNummerProg("Kanal03DauerAus"));
            Assert.Equal(4, JTools.GetNummerRelais(new JLogicalDeviceProfile(4).logicalDeviceProfile.devices[0]));
        }

        [Fact]
        public void JDataMapsSwitchingTimesDateEntriesAndAstro()
        {
            cData data = Read(Sample());
            // Expand runs before JData is built from the data.
            data.Expand();
            JData jData = new JData(data);
            ObeliskControlProfile prog0 = jData.JKanalList[0].jProgList[0].obeliskControlProfile;
            // The weekday mask 31 becomes the names MONDAY to FRIDAY, and 21600 stays the time in
            // seconds.
            Assert.Equal(new[] { "MONDAY", "TUESDAY", "WEDNESDAY", "THURSDAY", "FRIDAY" }, prog0.entries[0].weekDays);
            Assert.Equal(21600, prog0.entries[0].time);
            Assert.Equal(1, prog0.entries[0].value);
            ObeliskControlProfileCalendar date = jData.JKanalList[0].jProgList[1].obeliskControlProfile.calendars[0];
            Assert.Equal("DATE", date.calendarType);
            Assert.Equal(new object[] { 2026, "DECEMBER", 24, 6 }, new object[] { date.startPoint.year, date.startPoint.month, date.startPoint.day, date.startPoint.hour });
            Assert.False(jData.JKanalList[1].jProgList[1].obeliskControlProfile.active);
            ObeliskControlProgram astro = jData.JKanalList[1].jObeliskControlProgram.obeliskControlProgram;
            Assert.Equal("ASTRO", astro.programFunction);
            // Only programs 0 and 3 of Kanal02 are listed for the astro program.
            Assert.Equal(new[] { "Kanal02Prog0", "Kanal02Prog3" }, astro.profileNames);
            Assert.Equal(15, astro.astroConfig.offsetMorning);
            Assert.Equal("TWILIGHT", astro.astroConfig.astroZeit);
        }
    }
}
