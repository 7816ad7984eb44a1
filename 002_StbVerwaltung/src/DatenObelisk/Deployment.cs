using System;
using System.Linq;

namespace StbVerwaltung.DatenObelisk
{
    public class cEep
    {
        //dauerhafte Daten im EEPROM des Obeliskcontrollers bzw. in der Obeliskdatei
        //Indexadressen der Programmdaten
        private const Int32 EepAdrObeliskvar = 5;
        private const Int32 EepAdrTJEinstellungen = 0;
        private const Int32 EepAdrTJProgramme = 2816;
        private const Int32 OffsTJOptionen = 10;
        private const Int32 OffsTJProg = 121;
        private const Int32 OffsTJCSProg = 8255;
        private const Int32 OffsTJProgrammeEnde = 8254;
        private const Int32 OffsTJCSEinstellungen = 2815;
        private const Int32 OffsTJEinstellungenEnde = 2814;
        private const Int32 LenSZ = 10;
        private const Int32 EepromByteMax = 65535; //Byte Maximum für Setwert und Programme
        private const Int32 Leer = 65535;//Wordgröße
        private const Int32 LeerProgNr = 63;

        public const Int32 SbSchaltz = 6; //Index Grundstruktur der DMX Schaltbefehle im Byte-Array
        public const Int32 SbImpuls = 5;
        public const Int32 SbZyklus = 4;
        public const Int32 SbZyklus2 = 3;
        public const Int32 SbFixSZ = 8;
        public const Int32 SbDatBer = 11;
        public const Int32 SbSerie = 12;

        // Index in der Grundstruktur der DMX Schaltbefehle im Byte-Array des Buffers
        public const Int32 SbAdrNext = 0;
        public const Int32 SbAdrProg = 2;
        public const Int32 SbAdrCode = 3;
        public const Int32 SbAdrZeit = 4;
        public const Int32 SbAdrSek = 6;
        public const Int32 SbAdrWeek = 7;
        public const Int32 SbAdrImpuls = 8;//bei Fix;
        public const Int32 SbAdrStartd = 4;//Daueradresse
        public const Int32 SbAdrEnded = 6;//Daueradresse
        public const Int32 SbAdrDauer = 7;
        public const Int32 SbAdrStarth = 8;
        public const Int32 SbAdrEndeh = 9;

        //Offsetadressen des Schaltbefehls-Array zur Obeliskvar
        private const Int32 OffsKennung = 0;
        private const Int32 OffsKennungS = 1;
        private const Int32 OffsVersion = 2;
        private const Int32 OffsGeraet = 3;
        private const Int32 OffsChksumObeliskvar = 4;

        //die Indexadressen im Datenarray sind gleich den Adressen im Eeprom
        private const Int32 AdrKennung = 5;
        private const Int32 AdrKennungS = 6;
        private const Int32 AdrVersion = 7;
        private const Int32 AdrGeraet = 8;
        private const Int32 AdrChksumObeliskvar = 9;

        //Konstanten des Programmobelisken
        private const Int32 VersionEeprom = 0;
        private const Int32 ProgObelisk = 130;
        private Int32 nextSBAdr; //Adresse des nächsten Schaltbefehls innerhalb des Applikationsprogramms
        private Int32 lastSBAdr; //Adresse des letzten geschriebenen Schaltbefehls im EEPROM
        private Int32 adrProg;

        public Int32 adrProgramme;
        public Int32 adrEinstellungen;
        public Int32 adrOption;

        private byte[] eeBuffer = new byte[EepromByteMax]; //Eepromdaten im Pc

        private Int32 adrChecksumDaten;
        private Int32 adrChecksumProg;
        private Int32 adrEinstellungenEnde;
        private byte[] buf = new byte[LenSZ];
        public cEep()
        {
            ClearBuffer();
        }

        private byte GetCS(Int32 start, Int32 ende)
        {
            byte check = 0;
            for (Int32 i = start; i <= ende; i++)
            {
                check += eeBuffer[i];
            }
            return check;
        }

        private byte GetCSProg()
        {
            // Sums every byte from the start of the program area through its end offset, so the
            // checksum byte stored just after that end is not part of its own sum.
            return GetCS(EepAdrTJProgramme, EepAdrTJProgramme + OffsTJProgrammeEnde);
        }

        private byte GetCSEinstellungen()
        {
            return GetCS(adrOption, adrEinstellungenEnde);
        }

        //berechnet die Checksumme mit dem Index Ergebnis
        private byte GetChecksumDaten()
        {
            // Stores the one's complement of the byte sum. Example: if the bytes add up to 0x3C,
            // the stored value is 0xC3, so the sum plus the checksum gives 0xFF.
            return (byte)(255 - GetCSEinstellungen());
        }

        //berechnet die Checksumme mit dem Index Ergebnis
        private byte GetChecksumProg()
        {
            return (byte)(255 - GetCSProg());
        }

        //berechnet die Checksumme in der Obeliskvar
        private byte GetChecksumObeliskvar()
        {
            // Covers only the header bytes from the identifier to the device byte, not the
            // checksum byte itself.
            return (byte)(255 - GetCS(AdrKennung, AdrChksumObeliskvar - 1));
        }

        //setzt die Checksummen für Daten und Programm im Datenarray
        public void SetCheckSum(cKonfig konfig)
        {
            eeBuffer[adrChecksumDaten] = GetChecksumDaten();
            // The program checksum is only written for device types whose ObeliskTyp mask has one
            // of the bits in 7 set. Others keep whatever is at that address, which is normally 255
            // after ClearBuffer.
            if (konfig.ObeliskTyp(7)) eeBuffer[adrChecksumProg] = GetChecksumProg();
        }

        //prüft die Checksummen für Daten und Programm im Datenarray
        public eErrorData CheckCheckSum(cKonfig konfig)
        {
            // SetAdressen must have run first. Otherwise the checksum addresses are still 0 and
            // the check compares byte 0 against a sum over a wrong range.
            if (eeBuffer[adrChecksumDaten] != GetChecksumDaten()) return eErrorData.Checksum;
            if (konfig.ObeliskTyp(7) && (eeBuffer[adrChecksumProg] != GetChecksumProg())) return eErrorData.Checksum;
            return eErrorData.Ok;
        }

        public byte GetByte(Int32 adr)
        {
            return eeBuffer[adr];
        }

        public void SetByte(Int32 adr, Int32 value)
        {
            // Writes to addresses at or beyond EepromByteMax are silently dropped, unlike SetWord
            // and SetString, which write without a bound check.
            if (adr < EepromByteMax)
                eeBuffer[adr] = (byte)value;
        }

        //Datenarray anhand des Parameters mit dem Index aus dem Programmbuffer füllen
        public void GetAll(byte[] progBuffer, Int32 len)
        {
            for (Int32 i = 0; i < len; i++)
            {
                progBuffer[i] = eeBuffer[i];
            }
        }

        //Programmbuffer mit dem Datenarray anhand des Index aus dem Parameter füllen
        public void SetAll(byte[] progBuffer, Int32 len)
        {
            for (Int32 i = 0; i < len; i++)
            {
                eeBuffer[i] = progBuffer[i];
            }
        }


        //ein boolscher Wert am Index werden ins Datenarray geschrieben
        public void SetBool(Int32 adr, Boolean b)
        {
            if (b) SetByte(adr, 1);
            else SetByte(adr, 0);
        }

        //ein Wert als Word wird am Index im Datenarray geschrieben
        public void SetWord(Int32 adr, Int32 value)
        {
            eeBuffer[adr] = (byte)value;
            eeBuffer[adr + 1] = (byte)(value >> 8);
        }

        //ein Wert als String wird am Index im Datenarray geschrieben
        public void SetString(Int32 adr, String svalue)
        {

            if (svalue.Length > 0)
            {
                Int32 i = 0;
                for (; i < (svalue.Length - 1); i++)
                {
                    eeBuffer[adr + i] = (byte)(svalue[i] & 127);
                }
                i = svalue.Length - 1;
                // The last character carries bit 7 as its end marker, so only the low 7 bits of
                // each character are kept. Example: "AB" is stored as 0x41, 0xC2. An empty string
                // writes nothing, and GetString then reads whatever is already at adr.
                eeBuffer[adr + i] = (byte)(svalue[i] | 0x80);//hier wird im letzten Zeichen das Endebit gesetzt
            }
        }

        //hier kann ein Programm im Datenarray als Adresse 0 bis Anzahl Schaltbefehle geschrieben werden
        private void PutSchaltbefehlAdr(Int32 adr)
        {
            for (Int32 i = 0; i < LenSZ; i++)
            {
                // Each switching command is a fixed 10-byte record, placed at adrProg + adr * 10.
                // Example: record 3 starts at 2937 + 30 = 2967.
                eeBuffer[adrProg + adr * LenSZ + i] = buf[i];
            }
            lastSBAdr = adr;
        }

        //ein Programm wird im Datenarray an der nexten geschrieben.
        public void PutSchaltbefehl()
        {
            PutSchaltbefehlAdr(nextSBAdr);
            nextSBAdr++;
        }

        public void SetLastAdrLeer()
        {
            // Writing 0xFFFF into the next-address word of the last record ends the chain.
            // GetNextSchaltbefehl stops when it reads back this value, which equals Leer.
            eeBuffer[adrProg + lastSBAdr * LenSZ + SbAdrNext] = 255; //Endkz. setzen
            eeBuffer[adrProg + lastSBAdr * LenSZ + SbAdrNext + 1] = 255;
        }

        //ein Programmstart wird im Datenarray erzeugt
        public void SetStart(Int32 ch)
        {
            // Link the start record of channel ch to the command slot that will be written next,
            // then store it in slot ch - 1, so the slots below the channel count act as
            // per-channel entry points.
            SetAdr(nextSBAdr);
            // Set after SetAdr because SetAdr zeroes bytes 2 to 9, including the program number.
            buf[SbAdrProg] = LeerProgNr;
            PutSchaltbefehlAdr(ch - 1);
        }

        //ein Wert wird als Byte im Buffer gesetzt
        public void SetBufByte(Int32 adr, Int32 value)
        {
            buf[adr] = (byte)value;
        }

        //ein Wert wird als Word im Buffer gesetzt
        public void SetBufWord(Int32 adr, Int32 value)
        {
            buf[adr] = (byte)value;
            buf[adr + 1] = (byte)(value >> 8);
        }

        //das Datenarray wird komplett mit 255 gefüllt
        public void ClearBuffer()
        {
            // 255 is the erased state. GetString, CheckObeliskVar and the end marker all treat 255
            // as "empty".
            for (int i = 0; i < EepromByteMax; i++)
                eeBuffer[i] = 255;
        }

        //am Ende wird das Leerprogramm abgelegt

        public void SetLeerbefehle(cKonfig konfig)
        {
            // The start record goes into slot anzKanalObelisk, right after the per-channel starts.
            // The loop then chains empty commands up to slot anzSZObelisk + anzKanalObelisk
            // inclusive. This assumes nextSBAdr already points past the used slots.
            SetStart(konfig.anzKanalObelisk + 1);
            while (nextSBAdr <= (konfig.anzSZObelisk + konfig.anzKanalObelisk))
            {
                // Each empty record points to the following slot, and SetLastAdrLeer then
                // overwrites the final link with the end marker.
                SetAdrNext();
                buf[SbAdrProg] = LeerProgNr;
                PutSchaltbefehl();
            } //Sonderkanal + Schaltzeiten
            SetLastAdrLeer();
        }

        //Wert aus dem Buffer am Index als Byte ausgeben
        public Int32 GetBufByte(Int32 adr)
        {
            return (buf[adr]);
        }

        //Wert aus dem Buffer am Index als Word ausgeben
        public Int32 GetBufWord(Int32 adr)
        {
            return (buf[adr] + buf[adr + 1] * 0x100);
        }

        //String aus dem Datenarray am Index ausgeben
        public String GetString(int adr)
        {
            String value = "";
            // A first byte of 255 means an unwritten string, so the result is empty. Otherwise
            // bytes are read until one has bit 7 set. If that bit never appears, the read runs to
            // the end of eeBuffer and throws.
            if (eeBuffer[adr] != 255)
            {
                byte c;
                do
                {
                    c = eeBuffer[adr];
                    value = value + (char)(c & 127);
                    adr++;
                } while ((c & 128) == 0);
            }
            return (value);
        }

        //Wert aus dem Datenarray am Index als Word ausgeben
        public Int32 GetWord(int adr)
        {
            return (eeBuffer[adr] + (eeBuffer[adr + 1] * 256));
        }

        //Wert aus dem Datenarray am Index als Bool ausgeben.
        public bool GetBool(int adr)
        {
            return (!(eeBuffer[adr] == 0));
        }

        //der nächste Schaltbefehl wird aus dem Datenarray gelesen
        public Boolean GetNextSchaltbefehl()
        {
            Boolean result = true;

            // The chain ends when the previous record's next-address word was 0xFFFF. A corrupt
            // link that points past the buffer throws IndexOutOfRangeException.
            if (nextSBAdr == Leer) //Endekennung ist hier Leer
                result = false;
            else
            {
                for (Int32 i = 0; i < LenSZ; i++)
                {
                    buf[i] = eeBuffer[adrProg + nextSBAdr * LenSZ + i];
                }
                // The next-address word is little-endian, low byte at SbAdrNext.
                nextSBAdr = GetBufWord(SbAdrNext);
            }
            return (result);
        }

        //nächste Schaltbefehlsadresse wird gesetzt
        public void SetNextSBAdr(Int32 adr)
        {
            nextSBAdr = adr;
        }

        //die Adr des aktuell gelegenen Schaltbefehls setzen, alle anderen Werte im Buffer auf Null setzen
        private void SetAdr(Int32 adr)
        {
            // Clears bytes 2 to 9 only. Bytes 0 and 1 are then overwritten with the link, so
            // nothing from the previous command survives in buf.
            for (Int32 i = SbAdrProg; i < (SbAdrProg + 8); i++)
                buf[i] = 0;
            SetBufWord(SbAdrNext, adr);
        }

        //Die Adresse vorsetzen.
        public void SetAdrNext()
        {
            SetAdr(nextSBAdr + 1);
        }

        //Setzen der Konfigurationsadressen innerhalb des Datenarrays für den aktuellen Datentyp
        public void SetAdressen()
        {
            //Adressen innerhalb des Eepromarrays fuer den Datensatz
            adrProg = EepAdrTJProgramme + OffsTJProg;

            adrProgramme = EepAdrTJProgramme;
            adrEinstellungen = EepAdrTJEinstellungen;

            // The settings checksum at 2815 lies just past the checked range 10 to 2814. The
            // header bytes 5 to 9 therefore sit outside it and have their own checksum.
            adrChecksumDaten = OffsTJCSEinstellungen;
            adrChecksumProg = EepAdrTJProgramme + OffsTJCSProg;
            adrOption = OffsTJOptionen;
            adrEinstellungenEnde = OffsTJEinstellungenEnde;
        }

        //den ProgObeliskvar setzen
        public void SetObeliskVar(cKonfig konfig)
        {
            // The identifier is written twice, and CheckObeliskVar requires both copies to match.
            eeBuffer[AdrKennung] = ProgObelisk;
            eeBuffer[AdrKennungS] = ProgObelisk;
            eeBuffer[AdrVersion] = VersionEeprom;
            // The device number is stored minus 1, and GetDevice adds the 1 back.
            eeBuffer[AdrGeraet] = (byte)(konfig.device - 1);
            // Must come last, because the checksum covers the bytes written just above.
            eeBuffer[AdrChksumObeliskvar] = GetChecksumObeliskvar();
        }

        //die ProgObeliskvar im Datenarray prüfen.
        public eErrorData CheckObeliskVar()
        {
            if (eeBuffer[AdrChksumObeliskvar] != GetChecksumObeliskvar())
            {
                // A failed checksum with the device byte still at 255 is reported as an empty key
                // rather than corrupt data.
                if (eeBuffer[AdrGeraet] == 255) return eErrorData.ObeliskEmpty;
                return eErrorData.ObeliskVar;
            }
            if (eeBuffer[AdrVersion] != VersionEeprom) return eErrorData.ObeliskVersion;
            if (eeBuffer[AdrKennung] != eeBuffer[AdrKennungS]) return eErrorData.KennungS;
            if (eeBuffer[AdrKennung] != ProgObelisk) return eErrorData.NoProgObelisk;
            return eErrorData.Ok;
        }

        public Int32 GetDevice()
        {
            return eeBuffer[AdrGeraet] + 1;
        }
    }


    //##############################################################################

    public class cIniFile
    {
        private System.Collections.Generic.List<System.String> ot2StringList;
        public cIniFile(System.Collections.Generic.List<System.String> tempot2StringList)
        {
            ot2StringList = tempot2StringList;
        }
        internal System.Collections.Generic.List<System.String> GetSection(System.String section)
        {
            System.Collections.Generic.List<System.String> result = new System.Collections.Generic.List<System.String>();
            System.Boolean running = false;
            foreach (System.String o in ot2StringList)
            {
                if (o.Length > 0)
                {
                    if (o == section)
                        running = true;
                    // Once the wanted header has been seen, the next line that is bracketed on
                    // both ends stops the scan. If the section header is missing, the result is
                    // empty.
                    if (running && o != section && o.Substring(0, 1) == "[" && o.Substring(o.Length - 1, 1) == "]") //eine neue Sektion beginnt
                        break;
                    // Lines starting with ';' and blank lines are skipped. The header line itself
                    // is added, and GetValue later drops it because it contains brackets.
                    if (running && o.Substring(0, 1) != ";" && !System.String.IsNullOrWhiteSpace(o)) //alle sonstigen Kommentarzeilen und Leerzeilen entfernen
                        result.Add(o);
                }
            }
            return result;
        }
        internal System.String GetValue(System.String section, System.String key, System.String def)
        {
            section = CheckSection(section);
            foreach (System.String o in GetSection(section))
                if (o.Contains("=") && !o.Contains("[") && !o.Contains("]")) //alles was keine Sektion und kein Key=Value-Paar ist wird verworfen
                {
                    // RemoveEmptyEntries makes "=5" yield key "5", and "k=a=b" yields only "a".
                    // The key match is exact and case-sensitive, with no trimming.
                    System.String[] kv = o.Split(new System.String[] { "=" }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (kv[0] == key && kv.Count() > 1)
                        return kv[1];
                }
            return def;
        }
        //überprüft, ob der String '[' am Anfang bzw. ']' am Ende hat. ansonsten werden diese hinzugefügt (Sektion)
        private System.String CheckSection(System.String section)
        {
            // A bracket is only added if both the opening and closing brackets are missing. An
            // empty section name throws ArgumentOutOfRangeException.
            if (section.Substring(0, 1) != "[" && section.Substring(section.Length - 1, 1) != "]")
                section = "[" + section + "]";
            return section;
        }

        public System.String IniReadValue(System.String Section, System.String Key, System.String sDef)
        {
            return GetValue(Section, Key, sDef);
        }

        public System.Int32 ReadInteger(System.String Section, System.String Key, System.Int32 def)
        {
            // A value that is not numeric makes Convert throw FormatException. The default is used
            // only when the key is absent.
            return System.Convert.ToInt32(IniReadValue(Section, Key, def.ToString()));
        }

        public System.UInt32 ReadUInteger(System.String Section, System.String Key, System.UInt32 def)
        {
            return System.Convert.ToUInt32(IniReadValue(Section, Key, def.ToString()));
        }

        public System.Boolean ReadBool(System.String Section, System.String Key, System.Boolean def)
        {
            // Only the exact text "0" is read as false. Any other value, including "false", counts
            // as true.
            return !IniReadValue(Section, Key, def ? "1" : "0").Equals("0");
        }

        public System.String ReadString(System.String Section, System.String Key, System.String def)
        {
            return IniReadValue(Section, Key, def);
        }
    }

    public static class cErrorData
    {
        public static String GetText(eErrorData error)
        {
            // Used for enum values that have no case below.
            String value = "Unbekannter Fehler " + error.ToString();
            switch (error)
            {
                case eErrorData.Ok: value = "kein Fehler"; break;
                case eErrorData.CheckSZ: value = "Fehler Schaltzeit"; break;
                case eErrorData.Full: value = "Fehler Voll"; break;
                case eErrorData.Paste: value = "Fehler Paste"; break;
                case eErrorData.Sort: value = "Fehler Sort"; break;
                case eErrorData.ChkObeliskVar: value = "Fehler ObeliskVar"; break;
                //Uploadfehler
                case eErrorData.KennungS: value = "falsche Kennung"; break;
                case eErrorData.NoProgObelisk: value = "kein Programmobelisk"; break;
                case eErrorData.Checksum: value = "Falsche Daten in der Datei"; break;
                case eErrorData.ObeliskVar: value = "Falsche Daten in der Datei"; break;
                case eErrorData.ObeliskEmpty: value = "Falsche Daten in der Datei"; break;
                case eErrorData.WrongDevice: value = "Falsches Device"; break;
                case eErrorData.ObeliskVersion: value = "Falsche Obeliskversion"; break;
                case eErrorData.FileLastAdr: value = "Fehler letze Adresse"; break;
                case eErrorData.FileLen: value = "Fehler FileLen"; break;
                case eErrorData.FileShort: value = "Fehler Sortieren"; break;
                case eErrorData.FileRead: value = "Fehler File lesen"; break;
                case eErrorData.FileName: value = "Falscher Filename"; break;
                case eErrorData.FileWrite: value = "Fehler File schreiben"; break;
                case eErrorData.FileIndex: value = "Unbekannte Daten in der Datei"; break;
                case eErrorData.FileDevice: value = "Unbekanntes Gerät in der Datei"; break;
                case eErrorData.FileError: value = "Die ot2-Datei oder das Programm enthält Fehler"; break;
                case eErrorData.DeviceNr: value = "Unbekanntes Gerät"; break;
            }
            return value;
        }
    }

    //Zuordnung eeprom device - app-Geraet 1-14; Deviceabfrage Offset-1
    public class cKonfig
    {
        //alle Programmparameter
        public struct Konfiguration
        {
            public eFamilie familie;
            public eKlasse klasse;
            public Int32 anzahlKanal;
            public Int32 anzahlSZ;
            public Int32 anzahlSonder;
            public String name;
        }

        public Int32 device;
        public Int32 anzKanal;
        public Int32 anzSonder;
        public Int32 anzSZ;
        public Int32 anzKanalObelisk;
        public Int32 anzSZObelisk;
        public eFamilie familie;
        public eKlasse klasse;
        public String nameTest; //Klartextname, wenn im Obelisk nicht vorhanden, zB. TC 2000 S31
        public String version;

        public cKonfig()
        {
            familie = eFamilie.Nix;
            klasse = eKlasse.Nix;
        }

        //Belegung der Konfigstruktur gemäß der Kenntnisse im Obelisk


        public void SetDevice(Int32 typ)
        {
            device = typ;
            // typ indexes the cKonstDevice tables directly. A value outside their length throws.
            anzKanal = cKonstDevice.CAnzKanalDev[typ] + cKonstDevice.CAnzKanalVirt[typ] + cKonstDevice.CAnzKanalErw[typ];
            anzSonder = cKonstDevice.CAnzSonder[typ];
            anzSZ = cKonstDevice.CAnzSZ[typ];
            anzKanalObelisk = cKonstDevice.CAnzKanalObelisk[typ];
            anzSZObelisk = cKonstDevice.CAnzSZObelisk[typ];
            nameTest = cKonstDevice.StringDeviceTest[typ];

            SetKlasse();

        }

        public void SetVersion(String _version)
        {
            version = _version;
        }

        private void SetKlasse()
        {
            // The class is inferred only from the switching-time count. Any other count gives Nix.
            if (anzSZ == 42) //Economy
                klasse = eKlasse.Economy;
            else if (anzSZ == 56) //Standard
                klasse = eKlasse.Standard;
            else if (anzSZ == 84) //Performance
                klasse = eKlasse.Performance;
            else if (anzSZ == 800) //Premium
                klasse = eKlasse.Premium;
            else
                klasse = eKlasse.Nix;
        }

        private Int32 CheckDeviceTR(Int32 index)
        {
            Int32 DeviceTR = 0;
            //Prüfen, ob es sich um ein Gerät der TERMINA-Familie handelt
            for (Int32 i = 1; i < 1; i++)
            {
                if (index == cKonstDevice.DeviceTabTR[i])
                {
                    DeviceTR = i;
                    return DeviceTR;
                }
            }
            return DeviceTR;
        }

        private Int32 CheckDeviceLU(Int32 index)
        {
            Int32 DeviceLU = 0;
            //Prüfen, ob es sich um ein Gerät der LUNA-Familie handelt
            for (Int32 i = 1; i < 1; i++)
            {
                if (index == cKonstDevice.DeviceTabLU[i])
                {
                    DeviceLU = i;
                    return DeviceLU;
                }
            }
            return DeviceLU;
        }

        private Int32 CheckDeviceSEL(Int32 index)
        {
            Int32 DeviceSEL = 0;
            //Prüfen, ob es sich um ein Gerät der SELEKTA-Familie handelt
            for (Int32 i = 1; i < 1; i++)
            {
                if (index == cKonstDevice.DeviceTabSEL[i])
                {
                    DeviceSEL = i;
                    return DeviceSEL;
                }
            }
            return DeviceSEL;
        }

        private Int32 CheckDeviceTC(Int32 index)
        {
            Int32 DeviceTC = 0;
            // Only table entries 1 and 2 are compared. Index 0 is never matched, and a 0 result
            // means "not found".
            for (Int32 i = 1; i < 3; i++)
            {
                if (index == cKonstDevice.DeviceTabTC[i])
                {
                    DeviceTC = i;
                    return DeviceTC;
                }
            }
            return DeviceTC;
        }

        public Boolean CheckDevice(Int32 index)
        {
            familie = eFamilie.Nix;
            // The order decides which family wins if an index appears in more than one table. As
            // the loops stand, only STB can result.
            if (CheckDeviceTR(index) > 0)
                familie = eFamilie.TERMINA;
            else if (CheckDeviceLU(index) > 0)
                familie = eFamilie.LUNA;
            else if (CheckDeviceSEL(index) > 0)
                familie = eFamilie.SELEKTA;
            else if (CheckDeviceTC(index) > 0)
                familie = eFamilie.STB;
            return familie != eFamilie.Nix;
        }

        public enum eFamilie
        {
            TERMINA = 0, SELEKTA = 1, LUNA = 2, STB = 3, Nix = 4
        }

        public enum eKlasse
        {
            Economy = 0, Standard = 1, Performance = 2, Premium = 3, Nix = 4
        }

        /*
         *  Gruppen
         */
        public Boolean UhrTypP(Int32 value)
        {
            // device must be set by SetDevice first, since all of these mask lookups index by it.
            // True if any bit of value is set for this device.
            return ((cKonstDevice.CUhrTypP[device] & value) > 0);
        }

        public Boolean UhrTypT(Int32 value)
        {
            return ((cKonstDevice.CUhrTypT[device] & value) > 0);
        }

        public Boolean UhrTypS(Int32 value)
        {
            return ((cKonstDevice.CUhrTypS[device] & value) > 0);
        }

        public Boolean ObeliskTyp(Int32 value)
        {
            return ((cKonstDevice.CObeliskTyp[device] & value) > 0);
        }

        //Auswertung der Bits zur UhrS
        public Int32 GetUhrTypS(Int32 value)
        {
            return (cKonstDevice.CUhrTypS[device] & value);
        }
    }
}
