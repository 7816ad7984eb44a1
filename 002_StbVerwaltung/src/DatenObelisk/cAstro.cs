/*
 * cAstro holds the astronomical switching settings of the channel numbered kNr. These are the
 * morning and evening offsets, which astronomical time to use, a switching mode and, for pulse
 * switching, which edges pulse and for how long. The values move between the OT2 section
 * "Data<kNr>A", an EEPROM record and a JSON-side ObeliskAstroConfig. In the EEPROM, mode and
 * impulsMode share one byte: values 0 and 1 are stored as they are, and mode 2 is stored as 2 plus
 * impulsMode, so SetEep and GetEep must stay exact mirrors of each other. astroZeit is only
 * exchanged with the file and the JSON, because neither EEPROM method touches it.
 */
using System;
using StbVerwaltung.DatenJson;

namespace StbVerwaltung.DatenObelisk
{
    public class cAstro
    {
        public const int amNormal = 0;
        public const int amInvertiert = 1;
        public const int amInaktiv = 2;
        public const int amImpuls = 3;

        public const int azUnter = 0;
        public const int azDaemmer = 1;
        public const int azDunkel = 2;

        public const int aiMorgensAbends = 0;
        public const int aiMorgens = 1;
        public const int aiAbends = 2;

        int kNr;

        public int offsetMorgens;
        public int offsetAbends;
        public int astroZeit;
        public int mode;
        public int impulsMode;
        /// <summary>
        /// The default pulse length is one second.
        /// </summary>
        public cZeit impulsZeit = new cZeit(0, 0, 1);

        int adrEep;
        const int OffsTJAstro = 596;
        const int OffsAstroOffsMorgens = 6;
        const int OffsAstroOffsAbends = 8;
        const int OffsAstroMode = 10;
        const int OffsAstroJOffsMorgens = 6;
        const int OffsAstroJOffsAbends = 7;
        const int OffsAstroJMode = 8;
        const int OffsAstroJImpulsMin = 9;
        const int OffsAstroJImpulsSek = 10;
        const int OffsAstroJNext = 5;

        public cAstro(int nr)
        {
            kNr = nr;
        }

        string GetNameA()
        {
            return "Data" + kNr + "A";
        }

        /// <summary>
        /// The offsets, astroZeit and mode fall back to 0 when their keys are missing, while
        /// impulsMode and impulsZeit keep their current values. IZ is in seconds.
        /// </summary>
        public void ReadOT2(cIniFile ini, cKonfig konfig)
        {
            if (konfig.UhrTypT((int)cDefinition.tUhrTyp.Astrodat))
            {
                string sectionName = GetNameA();
                offsetMorgens = ini.ReadInteger(sectionName, "OM", 0);
                offsetAbends = ini.ReadInteger(sectionName, "OA", 0);
                astroZeit = ini.ReadInteger(sectionName, "AZ", 0);
                mode = ini.ReadInteger(sectionName, "Mo", 0);
                impulsMode = ini.ReadInteger(sectionName, "IM", impulsMode);
                impulsZeit.SekToZeit(ini.ReadInteger(sectionName, "IZ", impulsZeit.ToSek()));
            }
        }

        public void WriteOT2(cFileOT2 fileOT2, cKonfig konfig)
        {
            if (konfig.UhrTypT((int)cDefinition.tUhrTyp.Astrodat))
            {
                string sectionName = GetNameA();
                fileOT2.WriteInteger(sectionName, "OM", offsetMorgens);
                fileOT2.WriteInteger(sectionName, "OA", offsetAbends);
                fileOT2.WriteInteger(sectionName, "AZ", astroZeit);
                fileOT2.WriteInteger(sectionName, "Mo", mode);
                fileOT2.WriteInteger(sectionName, "IM", impulsMode);
                fileOT2.WriteInteger(sectionName, "IZ", impulsZeit.ToSek());
            }
        }

        /// <summary>
        /// Each channel gets its own record, five bytes apart. For example, kNr 3 gives
        /// offset+596+10, which is offset+606.
        /// </summary>
        public void SetAdressenEep(int offset)
        {
            adrEep = offset + OffsTJAstro + (kNr - 1) * OffsAstroJNext;
        }

        /// <summary>
        /// The local mode copy leaves the field itself unchanged. For example, mode 2 with
        /// impulsMode aiAbends (2) stores the byte 4. Only the minutes and seconds of impulsZeit
        /// are stored, so its hours are not part of the record.
        /// </summary>
        public void SetEep(cEep eeprom, cKonfig konfig)
        {
            if (konfig.ObeliskTyp((int)cDefinition.eType.MOro))
            {
                eeprom.SetByte(adrEep + OffsAstroJOffsMorgens, offsetMorgens);
                eeprom.SetByte(adrEep + OffsAstroJOffsAbends, offsetAbends);
                int mode = this.mode;
                if (mode == 2)
                {
                    mode += impulsMode;
                }
                eeprom.SetByte(adrEep + OffsAstroJMode, mode);
                eeprom.SetByte(adrEep + OffsAstroJImpulsMin, impulsZeit.Min);
                eeprom.SetByte(adrEep + OffsAstroJImpulsSek, impulsZeit.Sek);
            }
        }

        public void GetEep(cEep eeprom, cKonfig konfig)
        {
            if (konfig.ObeliskTyp((int)cDefinition.eType.MOro))
            {
                // The sbyte cast lets an offset be negative, so a stored byte of 251 comes back as
                // -5.
                offsetMorgens = (sbyte)eeprom.GetByte(adrEep + OffsAstroJOffsMorgens);
                offsetAbends = (sbyte)eeprom.GetByte(adrEep + OffsAstroJOffsAbends);
                // This decodes the combined byte written by SetEep. A value of 4 gives mode 2 and
                // impulsMode 2, while values 0 and 1 reset impulsMode to 0.
                int TeilMode = eeprom.GetByte(adrEep + OffsAstroJMode);
                if (TeilMode < 2)
                {
                    mode = TeilMode;
                    impulsMode = 0;
                }
                else
                {
                    mode = 2;
                    impulsMode = TeilMode - 2;
                }
                // Only the minutes and seconds are loaded, so the hours of impulsZeit keep
                // whatever value they had.
                impulsZeit.Min = eeprom.GetByte(adrEep + OffsAstroJImpulsMin);
                impulsZeit.Sek = eeprom.GetByte(adrEep + OffsAstroJImpulsSek);
            }
        }

        /// <summary>
        /// Maps the JSON enum names onto the numeric fields, with PULSE becoming the pulse value 2
        /// that SetEep combines with impulsMode. An unknown mode or pulse mode throws, but an
        /// unknown astroZeit leaves the field unchanged without an error. If the pulse mode check
        /// throws, the mode and offsets set before it have already been changed.
        /// </summary>
        internal void GetStbAstroConfig(ObeliskAstroConfig obeliskAstroConfig)
        {
            if (obeliskAstroConfig.astroMode == ObeliskAstroConfig.eAstroMode.EVENING_ON_MORNING_OFF.ToString())
            {
                mode = amNormal;
            }
            else if (obeliskAstroConfig.astroMode == ObeliskAstroConfig.eAstroMode.EVENING_OFF_MORNING_ON.ToString())
            {
                mode = amInvertiert;
            }
            else if (obeliskAstroConfig.astroMode == ObeliskAstroConfig.eAstroMode.PULSE.ToString())
            {
                mode = 2;
            }
            else 
            {
                throw new Exception(System.Reflection.MethodBase.GetCurrentMethod().Name + " : Astromode unbekannt " + obeliskAstroConfig.astroMode);
            }
            offsetMorgens = obeliskAstroConfig.offsetMorning;
            offsetAbends = obeliskAstroConfig.offsetEvening;
            if (obeliskAstroConfig.astroZeit == ObeliskAstroConfig.eAstroTime.SUNSET.ToString())
            {
                astroZeit = azUnter;
            }
            else if (obeliskAstroConfig.astroZeit == ObeliskAstroConfig.eAstroTime.TWILIGHT.ToString())
            {
                astroZeit = azDaemmer;
            }
            else if (obeliskAstroConfig.astroZeit == ObeliskAstroConfig.eAstroTime.DARKNESS.ToString())
            {
                astroZeit = azDunkel;
            }
            if (obeliskAstroConfig.astroPulseMode == ObeliskAstroConfig.eAstroPulseMode.EVENING_MORNING.ToString())
            {
                impulsMode = aiMorgensAbends;
            }
            else if (obeliskAstroConfig.astroPulseMode == ObeliskAstroConfig.eAstroPulseMode.MORNING.ToString())
            {
                impulsMode = aiMorgens;
            }
            else if (obeliskAstroConfig.astroPulseMode == ObeliskAstroConfig.eAstroPulseMode.EVENING.ToString())
            {
                impulsMode = aiAbends;
            }
            else
            {
                throw new Exception(System.Reflection.MethodBase.GetCurrentMethod().Name + " : AstroPulsMode unbekannt " + obeliskAstroConfig.astroPulseMode);
            }
            // pulseDuration is taken as a number of seconds.
            impulsZeit.SekToZeit(obeliskAstroConfig.pulseDuration);
        }
    }
}
