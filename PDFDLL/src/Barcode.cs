/*
 * Turns the raw bytes of a scanned identity document into text fields held in public static
 * strings, and returns a bit-coded result. Parse417 reads a scanner serial and model from a
 * 30-byte header, runs a one-time registration check, and decodes the payload: DES decryption
 * after one fixed header, table substitution after another, otherwise a plain copy. It picks a
 * layout parser by the payload's leading text. The parsers fill fields directly and leave raw
 * dates and names in shared buffers, which Parse417 reshapes, splits by state rules and cleans.
 * Each call overwrites the previous call's results.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.IO;

namespace PDFDLL
{
    /// <summary>
    /// Every member is static, so the class works as one shared parser: callers invoke Parse417 and
    /// then read the public fields, which keep their values until the next call replaces them.
    /// </summary>
    public class Barcode
    {
        public const string USA = "USA";
        public const string CAN = "CAN";
        /// <summary>
        /// Resolved once from the string table when the type is first initialised, and handed to
        /// callers unchanged.
        /// </summary>
        public static string Version = Bootstrap.StringTable.Get(-1233184485 ^ -1233182739);
        /// <summary>
        /// Byte buffers in this class end their text at the first zero byte, and several checks
        /// test a buffer's first byte against this value to decide whether a field was filled at
        /// all.
        /// </summary>
        private static byte NullTerminator = 0; // NULL terminator
        /// <summary>
        /// Result of the last parse: 0 when every tracked field was found, 99 when the registration
        /// check fails, 2048 when no layout matched; otherwise mostly an OR of bits, 1 licence
        /// number, 2 name, 4 address, 8 city, 16 state, 32 zip, 64 height, 128 eye colour, 256 sex,
        /// 512 expiry and 1024 birth date.
        /// </summary>
        public static int Problem = 0;
        /// <summary>
        /// Public result fields: Parse417 empties each one at the start of a call, a layout parser
        /// fills those its layout carries, and NormalizeFields removes commas and outer spaces from
        /// most of them before Parse417 returns.
        /// </summary>
        public static string State_DL;
        public static string City_DL;
        public static string Addr_DL;
        public static string First_DL;
        public static string Last_DL;
        public static string Mid_DL;
        public static string Title_DL;
        public static string Dl_DL;
        /// <summary>
        /// Expiry as eight characters, rebuilt by Parse417 from expBuffer; any value without a run
        /// of eight digits ends up empty.
        /// </summary>
        public static string Exp_DL;
        /// <summary>
        /// Four birth-year characters split out of dobBuffer by Parse417.
        /// </summary>
        public static string DobYear_DL;
        /// <summary>
        /// Four month-and-day characters split out of dobBuffer alongside DobYear_DL.
        /// </summary>
        public static string DobMMDD_DL;
        public static string Zip_DL;
        public static string Height_DL;
        public static string Eye_DL;
        public static string Sex_DL;
        /// <summary>
        /// Written only while the registration check runs, from the first ten header bytes;
        /// Parse417 never clears it, so after a successful check it keeps that first serial for all
        /// later calls.
        /// </summary>
        public static string ScannerSN;
        public static string Class_DL;
        public static string Hair_DL;
        public static string Wt_DL;
        public static string Endr_DL;
        public static string Rest_DL;
        public static string SSN_DL;
        public static string Rank_DL;
        public static string Country_DL;
        public static string Race_DL;
        /// <summary>
        /// Issue date from the element-based layout only; eight characters or empty.
        /// </summary>
        public static string DocIssDate_DL;
        public static string Addr2_DL;
        /// <summary>
        /// One character copied from its element by ParseAamvaFields; NormalizeFields leaves it as
        /// read.
        /// </summary>
        public static string RealID_DL;
        /// <summary>
        /// Decoded payload text that the prefix tests and all element searches run on; its
        /// character positions line up one-to-one with dataBuffer bytes because it comes from
        /// single-byte ASCII decoding.
        /// </summary>
        private static string rawText = "";
        /// <summary>
        /// Text of the whole working buffer up to its first zero byte, published for callers after
        /// decoding and before any field parsing.
        /// </summary>
        public static string PDF_String = "";
        /// <summary>
        /// Working copy of the payload that every layout parser reads; the decode steps replace it
        /// with the 2000-byte array that TranslateAnsi or DecryptAamva returns.
        /// </summary>
        private static byte[] dataBuffer = new byte[2000];
        /// <summary>
        /// Raw name text, 40 bytes, written by a layout parser and split into first, middle, last
        /// and title by Parse417 after the parser returns.
        /// </summary>
        private static byte[] nameBuffer = new byte[40];
        /// <summary>
        /// Separator chosen by DetectNameSeparator for the name in nameBuffer and handed to
        /// SplitName.
        /// </summary>
        private static char nameSeparator;
        /// <summary>
        /// Raw birth date in whatever form the layout carries; Parse417 splits it into dobYear and
        /// dobMonthDay.
        /// </summary>
        private static byte[] dobBuffer = new byte[15];
        /// <summary>
        /// Raw expiry date; Parse417 reorders it in place into year-first digits before building
        /// Exp_DL.
        /// </summary>
        private static byte[] expBuffer = new byte[15];
        /// <summary>
        /// Four year characters and a terminating zero.
        /// </summary>
        private static byte[] dobYear = new byte[5];
        /// <summary>
        /// Four month-day characters and a terminating zero.
        /// </summary>
        private static byte[] dobMonthDay = new byte[5];
        /// <summary>
        /// Becomes true after the first accepted registration check and is never reset, so later
        /// calls in the same process skip the check.
        /// </summary>
        private static bool registered = false;
        /// <summary>
        /// Starts each call as true; a matching prefix clears it, and a parser that decides the
        /// data is not its layout sets it back, which makes Parse417 return 2048.
        /// </summary>
        private static bool notRecognized;
        /// <summary>
        /// Set when the model text marks the scanner for social-security numbering; only ever set
        /// to true, so it stays on for all later calls and changes how ParseMilitaryCard fills
        /// Dl_DL.
        /// </summary>
        private static bool useSsnAsId = false;
        /// <summary>
        /// Scratch length shared by Parse417 and the stripe parsers; the date steps use it to tell
        /// an eight-character date from other forms.
        /// </summary>
        private static int fieldLength = 0;
        /// <summary>
        /// Scratch text paired with fieldLength and overwritten by each step that uses it.
        /// </summary>
        private static string fieldText;

        /// <summary>
        /// Expects bytes 0–9 to hold the scanner serial, 10–25 the model and the document payload
        /// to start at byte 30; bytes 26–29 are not read. The return value is also left in Problem.
        /// </summary>
        public static int Parse417(byte[] buf1_x)
        {
            // All result fields are emptied before the length check, so a rejected call never
            // hands back the previous document's values, and NormalizeFields later finds a string,
            // never null, in each field it touches.
            State_DL = "";
            City_DL = "";
            Addr_DL = "";
            First_DL = "";
            Last_DL = "";
            Mid_DL = "";
            Title_DL = "";
            Dl_DL = "";
            Exp_DL = "";
            DobYear_DL = "";
            DobMMDD_DL = "";
            Zip_DL = "";
            Height_DL = "";
            Eye_DL = "";
            Sex_DL = "";
            Rest_DL = "";
            Endr_DL = "";
            Class_DL = "";
            Hair_DL = "";
            Wt_DL = "";
            Country_DL = "";
            Race_DL = "";
            DocIssDate_DL = "";
            Addr2_DL = "";
            Rank_DL = "";
            SSN_DL = "";
            RealID_DL = "";

            // A buffer shorter than the 30-byte header has no payload at all and is reported with
            // 2048, the same code used when no layout matches.
            if (buf1_x.Length < 30)
            {
                rawText = "";
                PDF_String = "";
                Problem = 2048;
                return (Problem);
            }

            // The plain-copy path below writes only payload.Length bytes and PDF_String reads the
            // buffer up to its first zero, so clearing first keeps bytes from a longer earlier
            // scan out of this result.
            Array.Clear(dataBuffer, 0, dataBuffer.Length);
            // Example: a 530-byte input gives a 500-byte payload; a 2100-byte input gives 2070,
            // which is cut to 2000 so the copy into dataBuffer stays within its length.
            int payloadLength = Math.Min(buf1_x.Length - 30, dataBuffer.Length);
            byte[] payload = new byte[payloadLength];
            Array.Copy(buf1_x, 30, payload, 0, payloadLength);

            // These buffers are written only when a parser finds the field, and later steps decide
            // whether a field exists by testing the first byte against zero, so leftovers from the
            // previous call have to be removed here.
            Array.Clear(nameBuffer, 0, nameBuffer.Length);
            Array.Clear(dobBuffer, 0, dobBuffer.Length);
            Array.Clear(expBuffer, 0, expBuffer.Length);
            Array.Clear(dobMonthDay, 0, dobMonthDay.Length);
            Array.Clear(dobYear, 0, dobYear.Length);

            int i = 0;
            rawText = "";
            PDF_String = "";
            // Problem is zeroed only after the short-input exit, which has already returned its
            // own code.
            Problem = 0;
            notRecognized = true;
            string serialText = "";
            string modelText = "";
            int regResult = 0;
            // Fixed sizes: ten serial bytes from offset 0 and sixteen model bytes from offset 10.
            byte[] serialBytes = new byte[10];
            byte[] modelBytes = new byte[16];

            // The check runs until it succeeds once; from then on every call goes straight to
            // decoding, and a different serial or model is neither checked nor stored in
            // ScannerSN.
            if (registered == false)
            {
                try
                {
                    // Any exception in this block, for example a model text shorter than eight
                    // characters because ToText stopped at a zero byte, is caught below and
                    // reported as 99.
                    Array.Copy(buf1_x, 0, serialBytes, 0, 10);
                    Array.Copy(buf1_x, 10, modelBytes, 0, 16);

                    // ToText stops at the first zero byte, so a zero-padded serial or model gives
                    // a shorter string than its buffer.
                    serialText = ToText(serialBytes, serialBytes.Length);
                    modelText = ToText(modelBytes, modelBytes.Length);

                    ScannerSN = serialText;

                    // An '8' as the eighth model character makes ParseMilitaryCard use the decoded
                    // social-security value as the licence number instead of decoding a separate
                    // id.
                    if (modelText[7] == '8')
                    {
                        useSsnAsId = true;
                    }

                    // Each value is handed to the check framed by character 6 in front and a
                    // carriage return behind.
                    serialText = serialText + (Char)13;
                    modelText = modelText + (Char)13;

                    modelText = (Char)6 + modelText;
                    serialText = (Char)6 + serialText;

                    regResult = RegCheck.VolumeID.CHKREG(modelText, serialText);

                    // Only a result of 1 registers the parser; any other value returns 99 with all
                    // result fields still empty.
                    if (regResult == 1)
                    {
                        registered = true;
                    }
                    else
                    {
                        Problem = 99;
                        return (Problem);
                    }
                }
                catch
                {
                    Problem = 99;
                    return (Problem);
                }
            }

            // Both this text and the two header strings below are built with ASCIIEncoding, which
            // turns every byte above 127 into '?', so the StartsWith tests compare payload and
            // headers in the same decoded form.
            rawText = new System.Text.ASCIIEncoding().GetString(payload, 0, payload.Length);
            // A payload starting with this fixed byte sequence is treated as DES-encrypted and
            // goes through DecryptAamva.
            byte[] aamvaHeaderBytes = { 0xe7, 0x4a, 0x6c, 0x57, 0x1f, 0x55, 0x65, 0xde };
            string aamvaHeader = new System.Text.ASCIIEncoding().GetString(aamvaHeaderBytes, 0, aamvaHeaderBytes.Length);
            // A payload starting with this fixed byte sequence is a candidate for the byte
            // substitution done by TranslateAnsi.
            byte[] ansiHeaderBytes = { 0x40, 0x0A, 0x1C, 0x0D, 0x41, 0x4E, 0x53, 0x49, 0x20, 0x36, 0x33, 0x36, 0x30, 0x33, 0x35 };
            string ansiHeader = new System.Text.ASCIIEncoding().GetString(ansiHeaderBytes, 0, ansiHeaderBytes.Length);
            bool isAamva = rawText.StartsWith(aamvaHeader);
            bool isAnsi = rawText.StartsWith(ansiHeader);
            // The substitution path also needs a further string-table entry somewhere in the text;
            // without it the payload is handled as plain data.
            if (isAnsi && rawText.IndexOf(Bootstrap.StringTable.Get(352295495 ^ 352295495)) == -1)
            {
                isAnsi = false;
            }
            if (isAnsi)
            {
                // ToRawString stops at the first zero byte, and the payload is shrunk to that
                // length so the substitution covers the same bytes as the text, e.g. a 500-byte
                // payload with a zero at index 420 becomes 420 bytes.
                rawText = ToRawString(payload);
                int textLength = rawText.Length;
                Array.Resize(ref payload, textLength);
                // TranslateAnsi returns a fresh 2000-byte array that replaces dataBuffer; rawText
                // is rebuilt from its first payload.Length bytes so the prefix tests below see the
                // substituted text.
                dataBuffer = TranslateAnsi(payload);
                rawText = ToText(dataBuffer, payload.Length);
            }
            if (isAamva)
            {
                // The decrypted 2000-byte array replaces dataBuffer the same way, and rawText is
                // rebuilt from as many bytes as the encrypted payload had.
                dataBuffer = DecryptAamva(payload);
                rawText = ToText(dataBuffer, payload.Length);
            }

            // Unencoded payloads are copied with zero bytes turned into spaces, because ToText and
            // ToRawString stop at the first zero and would otherwise cut the text at an embedded
            // zero.
            if (!(isAamva) && !(isAnsi))
            {
                i = 0;
                for (; i < payload.Length; i++)
                {
                    dataBuffer[i] = payload[i];
                    if (dataBuffer[i] == NullTerminator)
                    {
                        dataBuffer[i] = 0x20;
                    }
                }
            }

            // Read from the full buffer but ending at the first zero, which for a plain payload is
            // the first cleared byte after its end.
            PDF_String = ToText(dataBuffer, dataBuffer.Length);

            // Prefix dispatch: each test is a separate if, so if two prefixes matched the same
            // text both parsers would run, and since every parser starts by setting Problem to 0,
            // the later parser's result would stand.
            if ((rawText.StartsWith(Bootstrap.StringTable.Get(1793934214 ^ -1043321351 ^ -1422037387))) ||
            (rawText.StartsWith(Bootstrap.StringTable.Get(428051499 ^ 428051517))))
            {
                notRecognized = false;
                // Fields at fixed byte offsets, with month names in the dates.
                Problem = ParseFixedLayout(dataBuffer);
            }

            if ((rawText.StartsWith(Bootstrap.StringTable.Get(~303660343 ^ -303660310))) ||
                (rawText.StartsWith(Bootstrap.StringTable.Get(676900084 << 4 ^ -2054500504))))
            {
                notRecognized = false;
                // Fixed-offset layout with base-32 numbers and day-count dates; the parser may
                // reject the data by setting notRecognized again.
                Problem = ParseMilitaryCard(dataBuffer);
            }

            if (rawText.StartsWith(Bootstrap.StringTable.Get(-115955056 >> 2 ^ -28988790)))
            {
                notRecognized = false;
                // Fields that follow labels and run to a carriage return.
                Problem = ParseLineFields(dataBuffer, rawText);
            }

            if (rawText.StartsWith(Bootstrap.StringTable.Get(774418223 ^ 774418195)))
            {
                notRecognized = false;
                // A '^'-delimited layout that must begin with two given letters; otherwise the
                // parser sets notRecognized.
                Problem = ParseOhioStripe(dataBuffer, rawText);
            }

            if (rawText.StartsWith(Bootstrap.StringTable.Get(1719287765 ^ 1719287697)))
            {
                notRecognized = false;
                // A second '^'-delimited layout with its own leading letters and offsets.
                Problem = ParseBritishColumbiaStripe(dataBuffer, rawText);
            }

            if (rawText.StartsWith(Bootstrap.StringTable.Get(16482078 ^ 16482128)))
            {
                notRecognized = false;
                // Separator-delimited elements found by their codes; this parser may also fill
                // nameBuffer for the split below.
                Problem = ParseAamvaFields(dataBuffer, rawText);
            }

            if (rawText.StartsWith(Bootstrap.StringTable.Get(-1285392142 ^ -1285392218)))
            {
                notRecognized = false;
                // Three fixed-offset fields that must each match a pattern, or the data is
                // rejected.
                Problem = ParseNumericLayout(dataBuffer, rawText);
            }

            if (rawText.StartsWith(Bootstrap.StringTable.Get(-1409528749 ^ -1409528819)))
            {
                notRecognized = false;
                // Values between markers that appear in a fixed order.
                Problem = ParseMarkedFields(dataBuffer, rawText);
            }

            // No prefix matched, or the chosen parser rejected the data: the working buffer and
            // text are cleared and 2048 replaces whatever the parser returned.
            if (notRecognized == true)
            {
                Problem = 2048;
                Array.Clear(dataBuffer, 0, dataBuffer.Length);
                rawText = "";
                return (Problem);
            }


            // Birth-date reshaping: the chain picks a splitter by state and layout so that dobYear
            // gets four year characters and dobMonthDay four month-day characters. A numeric
            // splitter whose year does not start with '19' or '20' sets bit 1024 but keeps the
            // bytes it copied; the month-name splitter empties both outputs on failure.
            if (dobBuffer[0] != NullTerminator)
            {
                // Besides giving fieldLength for the month-name test, ToTrimmedString turns
                // control bytes inside dobBuffer into spaces.
                fieldText = ToTrimmedString(dobBuffer);
                fieldLength = fieldText.Length;

                // A '-' (byte 45) as the third character marks the MM-DD-YYYY form: '03-14-1985'
                // splits into year '1985' and month-day '0314'.
                if ((State_DL.Equals(Bootstrap.StringTable.Get(unchecked(1476181073 + -788570212) ^ 687610733))) && (dobBuffer[2] == 45))
                {
                    if (SplitDashedDate(dobBuffer, dobYear, dobMonthDay) != 0)
                    {
                        Problem |= 1024;
                    }
                }
                else if ((State_DL.Equals(Bootstrap.StringTable.Get(267556287 ^ 267556151))) && (dobBuffer[2] == 45))
                {
                    // The same dashed form, tested for a second state entry.
                    if (SplitDashedDate(dobBuffer, dobYear, dobMonthDay) != 0)
                    {
                        Problem |= 1024;
                    }
                }
                else if (State_DL.Equals(Bootstrap.StringTable.Get(927716324 >> 4 ^ 57982382)))
                {
                    // For this state the buffer may be year-first or month-first: a leading '19'
                    // or '20' picks the year-first split, e.g. '19850314', and anything else is
                    // read as '03141985'.
                    if ((((dobBuffer[0] == 49) && (dobBuffer[1] == 57)) || ((dobBuffer[0] == 50) && (dobBuffer[1] == 48))))
                    {
                        if (SplitYearFirstDate(dobBuffer, dobYear, dobMonthDay) != 0)
                        {
                            Problem |= 1024;
                        }
                    }
                    else
                    {
                        if (SplitMonthDayDate(dobBuffer, dobYear, dobMonthDay) != 0)
                        {
                            Problem |= 1024;
                        }
                    }
                }
                else if ((State_DL.Equals(Bootstrap.StringTable.Get(unchecked(-(-464972914)) ^ 464973034))) && (fieldLength != 8))
                {
                    if (SplitMonthNameDate(dobBuffer, dobYear, dobMonthDay, 3, 0, 7) != 0)
                    {
                        Problem |= 1024;
                    }
                }
                else if ((((dobBuffer[0] == 49) && (dobBuffer[1] == 57)) || ((dobBuffer[0] == 50) && (dobBuffer[1] == 48))))
                {
                    if (SplitYearFirstDate(dobBuffer, dobYear, dobMonthDay) != 0)
                    {
                        Problem |= 1024;
                    }
                }
                else
                {
                    // Otherwise month and day come first, as in '03141985'.
                    if (SplitMonthDayDate(dobBuffer, dobYear, dobMonthDay) != 0)
                    {
                        Problem |= 1024;
                    }
                }
            }

            // If no parser supplied a birth date, both split buffers are still all zeros from the
            // start of the call, so both fields come out empty.
            DobYear_DL = ToTrimmedString(dobYear);
            DobMMDD_DL = ToTrimmedString(dobMonthDay);

            // Expiry reshaping works in place: each branch passes expBuffer as both source and
            // target and rewrites it as YYYYMMDD; a failed check sets bit 512.
            if (expBuffer[0] != NullTerminator)
            {
                fieldText = ToTrimmedString(expBuffer);
                fieldLength = fieldText.Length;

                // Dashed MM-DD-YYYY, recognised by a '-' third: '03-14-2027' becomes '20270314'.
                if ((State_DL.Equals(Bootstrap.StringTable.Get(unchecked(-(-464972914)) ^ 464973042))) && (expBuffer[2] == 45))
                {
                    if (ReorderDashedDate(expBuffer, expBuffer) != 0)
                    {
                        Problem |= 512;
                    }
                }
                else if ((State_DL.Equals(Bootstrap.StringTable.Get(unchecked(-234831186 - -1764371881) ^ 1529540831))) && (expBuffer[2] == 45))
                {
                    // The same dashed rule for a second state entry.
                    if (ReorderDashedDate(expBuffer, expBuffer) != 0)
                    {
                        Problem |= 512;
                    }
                }
                else if (State_DL.Equals(Bootstrap.StringTable.Get(45807821 ^ 45807709)))
                {
                    // A buffer already starting with '19' or '20' is left alone; otherwise
                    // '03142027' is reordered to '20270314'. The short-circuiting && means
                    // ReorderMonthDayDate runs only when both year-first tests fail.
                    if (((expBuffer[0] != 49) || (expBuffer[1] != 57)) && ((expBuffer[0] != 50) || (expBuffer[1] != 48)) && ReorderMonthDayDate(expBuffer, expBuffer) != 0)
                    {
                        Problem |= 512;
                    }
                }
                else if (State_DL.Equals(Bootstrap.StringTable.Get(1738590592 ^ 1738590496)))
                {
                    // Same rule as the previous branch for another state entry.
                    if (((expBuffer[0] != 49) || (expBuffer[1] != 57)) && ((expBuffer[0] != 50) || (expBuffer[1] != 48)) && ReorderMonthDayDate(expBuffer, expBuffer) != 0)
                    {
                        Problem |= 512;
                    }
                }
                else if ((State_DL.Equals(Bootstrap.StringTable.Get(unchecked(-(-1934305469)) ^ 1934305317))) && (fieldLength != 8))
                {
                    // Month-name form for texts that are not exactly eight characters:
                    // '14-MAR-2027' becomes '20270314'; on failure the buffer keeps its original
                    // bytes.
                    if (ReorderMonthNameDate(expBuffer, expBuffer, 3, 0, 7) != 0)
                    {
                        Problem |= 512;
                    }
                }
                else if ((expBuffer[0] != 49) || (expBuffer[1] != 57))
                {
                    if ((expBuffer[0] != 50) || (expBuffer[1] != 48))
                    {
                        if (ReorderMonthDayDate(expBuffer, expBuffer) != 0)
                        {
                            Problem |= 512;
                        }
                    }
                }
            }

            // Exp_DL is rebuilt from the buffer here, so any value a parser wrote straight into
            // Exp_DL is replaced by the reshaped buffer.
            Exp_DL = ToTrimmedString(expBuffer);

            // The pattern only needs a run of eight digits somewhere in the text; an empty buffer,
            // or one left in a non-digit form by a failed reorder, gives an empty Exp_DL.
            Regex expPattern = new Regex(@"(\d{8})");
            Match expMatch = expPattern.Match(Exp_DL);
            if (!expMatch.Success)
            {
                Exp_DL = "";
            }

            // For this one state entry a missing licence number is built from expiry, birth year
            // and month-day, e.g. '20270314' + '1985' + '0314' gives '2027031419850314'.
            if (State_DL.Equals(Bootstrap.StringTable.Get(unchecked(-(871312777)) ^ -871312657)) && Dl_DL.Length == 0)
            {
                Dl_DL = Exp_DL + DobYear_DL + DobMMDD_DL;
            }

            // Name splitting: a default split with order 0 always runs first, and the state tests
            // below may split again with another order, overwriting the name fields.
            if ((!(nameBuffer[0] == 0)) && (State_DL.Length != 0)) /* if have a name and a state */
            {
                int splitResult = 0;
                // DetectNameSeparator inspects the shared nameBuffer itself and also stores its
                // answer in the nameSeparator field.
                nameSeparator = DetectNameSeparator(nameBuffer);
                // With a space separator a double space would make an empty part in SplitName, so
                // once one is found every whitespace run is collapsed, e.g. 'DOE  JANE' becomes
                // 'DOE JANE'.
                if (nameSeparator == ' ')
                {
                    string nameText = ToTrimmedString(nameBuffer);
                    for (i = 0; i < nameBuffer.Length - 1; i++)
                    {
                        if ((nameBuffer[i] == 32) && (nameBuffer[i + 1] == 32)) /* look for two spaces in a row */
                        {
                            string collapsed = Regex.Replace(nameText, @"\s+", " ");
                            collapsed = collapsed.Trim();
                            nameBuffer = ToBytes(collapsed);
                            // ToBytes returns exactly as many bytes as the text; resizing back to
                            // 40 pads with zeros, which gives SplitName its end marker and the
                            // buffer its usual size.
                            Array.Resize(ref nameBuffer, 40);
                            break;
                        }
                    }
                }
                // With a comma separator, a double comma makes the name be rewritten: comma runs
                // collapse, every comma becomes a space and the separator switches to space, e.g.
                // 'DOE,,JANE' becomes 'DOE JANE'. Names with only single commas keep the comma
                // separator.
                if (nameSeparator == ',')
                {
                    string commaText = ToTrimmedString(nameBuffer);
                    for (i = 0; i < nameBuffer.Length - 1; i++)
                    {
                        if ((nameBuffer[i] == 44) && (nameBuffer[i + 1] == 44)) /* look for two commas in a row */
                        {
                            commaText = Regex.Replace(commaText, @"\,+", ",");
                            commaText = commaText.Replace(nameSeparator, ' ');
                            commaText = commaText.Trim();
                            nameSeparator = ' ';
                            nameBuffer = ToBytes(commaText);
                            Array.Resize(ref nameBuffer, 40);
                            break;
                        }
                    }
                }
                // Order 0 reads the parts as last, first, middle, or as last, title, first, middle
                // when there are four. A failure sets bit 2, which the check after the state tests
                // can clear again when first and last name both ended up filled.
                splitResult = SplitName(nameBuffer, 0, nameSeparator);
                if (splitResult == 1)
                {
                    Problem |= 2;
                }
                // Order 1 reads the first name first: two parts give first and last, three give
                // first, middle and last, and four add a trailing title.
                if (State_DL.Equals(Bootstrap.StringTable.Get(unchecked(1476181073 + -788570212) ^ 687610679)))
                {
                    splitResult = SplitName(nameBuffer, 1, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                // For this state a comma-separated name uses order 3 (first, middle, title, last)
                // and any other separator order 2.
                if (State_DL.Equals(Bootstrap.StringTable.Get(-572933862 >> 2 ^ -143233330)))
                {
                    if (nameSeparator == ',')
                    {
                        splitResult = SplitName(nameBuffer, 3, nameSeparator);
                        if (splitResult == 1)
                        {
                            Problem |= 2;
                        }
                    }
                    else
                    {
                        splitResult = SplitName(nameBuffer, 2, nameSeparator);
                        if (splitResult == 1)
                        {
                            Problem |= 2;
                        }
                    }
                }
                // Order 2 reads the last name first, then first name, middle name and a
                // fourth-part title.
                if (State_DL.Equals(Bootstrap.StringTable.Get(unchecked(-572396914 - 1196005998) ^ -1768402750)))
                {
                    splitResult = SplitName(nameBuffer, 2, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                // First-name-first order for this state entry, replacing the default split.
                if (State_DL.Equals(Bootstrap.StringTable.Get(-1427260297 ^ -1427260259)))
                {
                    splitResult = SplitName(nameBuffer, 1, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                if (State_DL.Equals(Bootstrap.StringTable.Get(-951448023 ^ -951447845)))
                {
                    splitResult = SplitName(nameBuffer, 2, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                if (State_DL.Equals(Bootstrap.StringTable.Get(-1921729857 ^ -1921729979)))
                {
                    splitResult = SplitName(nameBuffer, 2, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                if (State_DL.Equals(Bootstrap.StringTable.Get(-324116176 ^ -324116080)))
                {
                    splitResult = SplitName(nameBuffer, 2, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                // Last-name-first order with a trailing title for this state entry.
                if (State_DL.Equals(Bootstrap.StringTable.Get(unchecked(-(871312777)) ^ -871312523)))
                {
                    splitResult = SplitName(nameBuffer, 2, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                if (State_DL.Equals(Bootstrap.StringTable.Get(-891907240 >> 5 ^ -27871856)))
                {
                    splitResult = SplitName(nameBuffer, 1, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                if (State_DL.Equals(Bootstrap.StringTable.Get(unchecked(-(-1934305469)) ^ 1934305711)))
                {
                    splitResult = SplitName(nameBuffer, 2, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                // For this state, when the separator sits past index 2, the next space at least
                // two characters after it also becomes a separator, so first and middle names
                // part: 'DOE,JANE ANN' has ',' at 3, the search from 5 finds the space at 8,
                // giving 'DOE,JANE,ANN'.
                if (State_DL.Equals(Bootstrap.StringTable.Get(unchecked(1800352289 + -484866402) ^ 1315486117)))
                {
                    string nameText = ToTrimmedString(nameBuffer);
                    int sepPos = nameText.IndexOf(nameSeparator);
                    if (sepPos > 2)
                    {
                        int searchFrom = sepPos + 2;
                        int spacePos = nameText.IndexOf(' ', searchFrom);
                        if (spacePos != -1)
                        {
                            // The index is taken from the trimmed text and applied to nameBuffer
                            // directly.
                            nameBuffer.SetValue((byte)nameSeparator, spacePos);
                        }
                    }
                    splitResult = SplitName(nameBuffer, 2, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                if (State_DL.Equals(Bootstrap.StringTable.Get(1020269704 ^ 1020269994)))
                {
                    splitResult = SplitName(nameBuffer, 2, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                if (State_DL.Equals(Bootstrap.StringTable.Get(-1516072964 ^ -1516073258)))
                {
                    splitResult = SplitName(nameBuffer, 2, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                if (State_DL.Equals(Bootstrap.StringTable.Get(843496230 << 5 ^ 1222075890)))
                {
                    splitResult = SplitName(nameBuffer, 2, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                // First-name-first order for another state entry.
                if (State_DL.Equals(Bootstrap.StringTable.Get(-1799105659 ^ -1799105857)))
                {
                    splitResult = SplitName(nameBuffer, 1, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                if (State_DL.Equals(Bootstrap.StringTable.Get(-862384302 ^ -862384624)))
                {
                    splitResult = SplitName(nameBuffer, 2, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                if (State_DL.Equals(Bootstrap.StringTable.Get(-1968123726 ^ -1968123400)))
                {
                    splitResult = SplitName(nameBuffer, 2, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                if (State_DL.Equals(Bootstrap.StringTable.Get(-498230870 ^ -498231048)))
                {
                    splitResult = SplitName(nameBuffer, 1, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                if (State_DL.Equals(Bootstrap.StringTable.Get(-1516072964 ^ -1516073306)))
                {
                    splitResult = SplitName(nameBuffer, 1, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                // For this state, if the separator is followed by a space and no space comes
                // earlier, the next space from two characters after that one becomes a separator:
                // 'DOE, JANE ANN' gives ',' at 3, a space at 4, and a new separator at 9, so the
                // order-0 split yields last 'DOE', first 'JANE' and middle 'ANN'.
                if (State_DL.Equals(Bootstrap.StringTable.Get(267556287 ^ 267556061)))
                {
                    string nameText = ToTrimmedString(nameBuffer);
                    int sepPos = nameText.IndexOf(nameSeparator);
                    if (sepPos > 2)
                    {
                        int spacePos = nameText.IndexOf(' ');
                        if (spacePos == (sepPos + 1))
                        {
                            spacePos = spacePos + 2;
                            int nextSpace = nameText.IndexOf(' ', spacePos);
                            if (nextSpace != -1)
                            {
                                nameBuffer.SetValue((byte)nameSeparator, nextSpace);
                            }
                        }
                    }
                    splitResult = SplitName(nameBuffer, 0, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                // First-name-first order for this state entry.
                if (State_DL.Equals(Bootstrap.StringTable.Get(920536366 ^ 920536132)))
                {
                    splitResult = SplitName(nameBuffer, 1, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                // This state entry splits again with the default last-name-first order.
                if (State_DL.Equals(Bootstrap.StringTable.Get(920536366 ^ 920536156)))
                {
                    splitResult = SplitName(nameBuffer, 0, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                // The same space-after-separator rewrite as above, followed by a split with order
                // 2 so that a fourth part becomes the title.
                if (State_DL.Equals(Bootstrap.StringTable.Get(-1358826512 ^ -1358826870)))
                {
                    string nameText = ToTrimmedString(nameBuffer);
                    int sepPos = nameText.IndexOf(nameSeparator);
                    if (sepPos > 2)
                    {
                        int spacePos = nameText.IndexOf(' ');
                        if (spacePos == (sepPos + 1))
                        {
                            spacePos = spacePos + 2;
                            int nextSpace = nameText.IndexOf(' ', spacePos);
                            if (nextSpace != -1)
                            {
                                nameBuffer.SetValue((byte)nameSeparator, nextSpace);
                            }
                        }
                    }
                    splitResult = SplitName(nameBuffer, 2, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                // Order 2 for another state entry.
                if (State_DL.Equals(Bootstrap.StringTable.Get(-435213828 ^ -239352945 ^ 397732579)))
                {
                    splitResult = SplitName(nameBuffer, 2, nameSeparator);
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                // For this state the separator decides the order: space-separated names are read
                // first name first, others last name first.
                if (State_DL.Equals(Bootstrap.StringTable.Get(425671246 ^ 425671628)))
                {
                    if (nameSeparator == ' ')
                    {
                        splitResult = SplitName(nameBuffer, 1, nameSeparator);
                    }
                    else
                    {
                        splitResult = SplitName(nameBuffer, 2, nameSeparator);
                    }
                    if (splitResult == 1)
                    {
                        Problem |= 2;
                    }
                }
                // Cleaning up a name failure: if both first and last name were filled by some
                // split, bit 2 is removed with XOR, which is safe to apply because the bit is
                // known to be set.
                if ((Problem & 2) == 2)
                {
                    if (!string.IsNullOrEmpty(First_DL) && !string.IsNullOrEmpty(Last_DL))
                    {
                        Problem ^= 2;
                    }
                    // If both first and last name are still empty, the raw name is split at the
                    // first occurrence of a string-table entry: text before it becomes the last
                    // name and the rest, with leading spaces removed, the first name.
                    if (string.IsNullOrEmpty(First_DL) && string.IsNullOrEmpty(Last_DL))
                    {
                        string rawName = ToRawString(nameBuffer);
                        int splitPos = rawName.IndexOf(Bootstrap.StringTable.Get(434094870 ^ 434094748));
                        if (splitPos == -1) /* no separator: the whole name is the last name */
                        {
                            splitPos = rawName.Length;
                        }
                        Last_DL = rawName.Substring(0, splitPos);
                        First_DL = rawName.Substring(splitPos, (rawName.Length - splitPos));
                        First_DL = First_DL.TrimStart();
                    }
                }
            }

            // Without a state the name is always split first-name-first.
            if ((!(nameBuffer[0] == 0)) && (State_DL.Length == 0)) /* if have a name, but no state */
            {
                nameSeparator = DetectNameSeparator(nameBuffer);
                int splitResult = SplitName(nameBuffer, 1, nameSeparator);
                if (splitResult == 1)
                {
                    Problem |= 2;
                }
            }

            // Fields are cleaned only after every path that sets them has run, so the commas used
            // as name separators never reach the caller.
            NormalizeFields();
            return (Problem);
        }

        /// <summary>
        /// Replaces commas with spaces and trims each name, address and descriptive field;
        /// Country_DL, DocIssDate_DL, RealID_DL and ScannerSN are not touched. It relies on
        /// Parse417 having set each field it handles to a string, since Replace on a null field
        /// would throw.
        /// </summary>
        private static void NormalizeFields()
        {
            Title_DL = Title_DL.Replace(',', ' ');
            Title_DL = Title_DL.Trim();

            First_DL = First_DL.Replace(',', ' ');
            First_DL = First_DL.Trim();

            Mid_DL = Mid_DL.Replace(',', ' ');
            Mid_DL = Mid_DL.Trim();

            Last_DL = Last_DL.Replace(',', ' ');
            Last_DL = Last_DL.Trim();

            Addr_DL = Addr_DL.Replace(',', ' ');
            Addr_DL = Addr_DL.Trim();

            Addr2_DL = Addr2_DL.Replace(',', ' ');
            Addr2_DL = Addr2_DL.Trim();

            City_DL = City_DL.Replace(',', ' ');
            City_DL = City_DL.Trim();

            State_DL = State_DL.Replace(',', ' ');
            State_DL = State_DL.Trim();

            Zip_DL = Zip_DL.Replace(',', ' ');
            Zip_DL = Zip_DL.Trim();

            Dl_DL = Dl_DL.Replace(',', ' ');
            Dl_DL = Dl_DL.Trim();

            Exp_DL = Exp_DL.Replace(',', ' ');
            Exp_DL = Exp_DL.Trim();

            DobYear_DL = DobYear_DL.Replace(',', ' ');
            DobYear_DL = DobYear_DL.Trim();

            DobMMDD_DL = DobMMDD_DL.Replace(',', ' ');
            DobMMDD_DL = DobMMDD_DL.Trim();

            Class_DL = Class_DL.Replace(',', ' ');
            Class_DL = Class_DL.Trim();

            Rest_DL = Rest_DL.Replace(',', ' ');
            Rest_DL = Rest_DL.Trim();

            Endr_DL = Endr_DL.Replace(',', ' ');
            Endr_DL = Endr_DL.Trim();

            Sex_DL = Sex_DL.Replace(',', ' ');
            Sex_DL = Sex_DL.Trim();

            Height_DL = Height_DL.Replace(',', ' ');
            Height_DL = Height_DL.Trim();

            Wt_DL = Wt_DL.Replace(',', ' ');
            Wt_DL = Wt_DL.Trim();

            Hair_DL = Hair_DL.Replace(',', ' ');
            Hair_DL = Hair_DL.Trim();

            Eye_DL = Eye_DL.Replace(',', ' ');
            Eye_DL = Eye_DL.Trim();

            Race_DL = Race_DL.Replace(',', ' ');
            Race_DL = Race_DL.Trim();

            Rank_DL = Rank_DL.Replace(',', ' ');
            Rank_DL = Rank_DL.Trim();

            SSN_DL = SSN_DL.Replace(',', ' ');
            SSN_DL = SSN_DL.Trim();
        }

        /// <summary>
        /// Reads elements that start with the separator plus a looked-up code and run to the next
        /// separator; most fields try a main code and then a fallback. Values are copied from data
        /// at positions found in text, which lines up because the text is single-byte ASCII.
        /// Missing required elements set the bits described at Problem.
        /// </summary>
        private static int ParseAamvaFields(byte[] data, string text)
        {
            // The result built here becomes the starting Problem for Parse417's date and name
            // steps.
            Problem = 0;
            // Becomes 1 from the country element or from the state list below; it decides the
            // final Country_DL and which weight table applies.
            int isCanada = 0;
            int found = 0;
            bool titleMissing = false;
            string nameText = "";
            // Thirteen looked-up state entries; a State_DL equal to any of them counts as
            // Canadian.
            string[] canadianStates = { Bootstrap.StringTable.Get(-1799105659 ^ -1799105763), Bootstrap.StringTable.Get(-1516072964 ^ -1516073186), Bootstrap.StringTable.Get(434094870 ^ 434094724),
                Bootstrap.StringTable.Get(-1003858366 ^ -1805759933 ^ 1349787035), Bootstrap.StringTable.Get(-1484582492 ^ -1484582906), Bootstrap.StringTable.Get(~237793884 ^ -237794295),
                Bootstrap.StringTable.Get(925220921 ^ 925221259), Bootstrap.StringTable.Get(-862384302 ^ -862384408), Bootstrap.StringTable.Get(744070456 ^ 744070242),
                Bootstrap.StringTable.Get(unchecked(168879378 - -516362081) ^ 685241777), Bootstrap.StringTable.Get(701388994 ^ 701389064), Bootstrap.StringTable.Get(425671246 ^ 425671580),
                Bootstrap.StringTable.Get(~303660343 ^ -303660270) };
            // Thirteen looked-up suffixes tested with EndsWith against name text; a match becomes
            // Title_DL.
            string[] titleSuffixes = { Bootstrap.StringTable.Get(-1358826512 ^ -1358826990), Bootstrap.StringTable.Get(1850790212 ^ 1850790062), Bootstrap.StringTable.Get(unchecked(448686426 + 192060214) ^ 640746850),
                Bootstrap.StringTable.Get(-1679033769 ^ -1679033429), Bootstrap.StringTable.Get(-320026812 ^ -320027326), Bootstrap.StringTable.Get(-703209265 ^ -1827475041 ^ 1158091584),
                Bootstrap.StringTable.Get(unchecked(-(1682701916)) ^ -1682701378), Bootstrap.StringTable.Get(428051499 ^ 428051983), Bootstrap.StringTable.Get(654171022 ^ 654170532),
                Bootstrap.StringTable.Get(unchecked(1363356284 - -1127428270) ^ -1804183272), Bootstrap.StringTable.Get(1793934214 ^ -1043321351 ^ -1422037949), Bootstrap.StringTable.Get(1997398692 ^ 1997398246),
                Bootstrap.StringTable.Get(-1758945089 ^ -1758944523) };
            // The licence number is found by an entry without a leading separator, and its value
            // starts three characters after the match.
            int start = text.IndexOf(Bootstrap.StringTable.Get(-1654835466 ^ -1654836060));
            // The element separator is whatever the second payload byte holds, so every search
            // below depends on the layout putting it there.
            char separator = (char)data[1];
            if (start != -1)
            {
                start = start + 3;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                byte[] dlBytes = new byte[25];
                // Values longer than the buffer are cut, e.g. a 30-character number keeps its
                // first 25 characters.
                if (length > dlBytes.Length)
                {
                    length = dlBytes.Length;
                }
                // A missing closing separator gives end -1 and a negative length, and an empty
                // value gives 0; either way the field stays empty rather than being copied.
                if ((end != -1) && (length != 0))
                {
                    Array.Copy(data, start, dlBytes, 0, length);
                    Dl_DL = ToTrimmedString(dlBytes);
                }
            }
            else
            {
                // Bit 1 depends only on this first entry being absent.
                Problem |= 1;
            }

            // When the number found so far holds a run of 6 to 9 digits, a second element is
            // looked up and, when it has a value, replaces Dl_DL.
            Regex dlPattern = new Regex(@"(\d{6,9})");
            Match dlMatch = dlPattern.Match(Dl_DL);
            if (dlMatch.Success)
            {
                byte[] dlBytes2 = new byte[25];
                for (int k = 0; k < dlBytes2.Length; k++)
                {
                    dlBytes2[k] = 0;
                }
                // Separator plus entry: the value starts four characters after the match and ends
                // at the next separator.
                start = text.IndexOf(string.Concat(separator,
                Bootstrap.StringTable.Get(-572933862 >> 2 ^ -143234028)));
                if (start != -1)
                {
                    start = start + 4;
                    int end = text.IndexOf(separator, start);
                    int length = end - start;
                    if (length > dlBytes2.Length)
                    {
                        length = dlBytes2.Length;
                    }
                    if ((end != -1) && (length != 0))
                    {
                        Array.Copy(data, start, dlBytes2, 0, length);
                        Dl_DL = ToTrimmedString(dlBytes2);
                    }
                }
            }

            // Address: the main entry first; the fallback entry below is searched only when that
            // gave nothing.
            byte[] addressBytes = new byte[80];
            start = text.IndexOf(string.Concat(separator,
            Bootstrap.StringTable.Get(unchecked(-(120666784)) ^ -120666338)));
            if (start != -1)
            {
                start = start + 4;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if (length > addressBytes.Length)
                {
                    length = addressBytes.Length;
                }
                if ((end != -1) && (length != 0))
                {
                    Array.Copy(data, start, addressBytes, 0, length);
                    Addr_DL = ToTrimmedString(addressBytes);
                }
            }
            if (string.IsNullOrEmpty(Addr_DL))
            {
                start = text.IndexOf(string.Concat(separator,
                Bootstrap.StringTable.Get(~1653259105 ^ -1653258730)));
                if (start != -1)
                {
                    start = start + 4;
                    int end = text.IndexOf(separator, start);
                    int length = end - start;
                    if (length > addressBytes.Length)
                    {
                        length = addressBytes.Length;
                    }
                    if ((end != -1) && (length != 0))
                    {
                        Array.Copy(data, start, addressBytes, 0, length);
                        Addr_DL = ToTrimmedString(addressBytes);
                    }
                }
            }

            if (string.IsNullOrEmpty(Addr_DL)) /* if address is null */
            {
                Problem |= 4;
            }

            // The second address line is optional, so its absence sets no bit.
            byte[] address2Bytes = new byte[40];
            start = text.IndexOf(string.Concat(separator,
            Bootstrap.StringTable.Get(~237793884 ^ -237793487)));
            if (start != -1)
            {
                start = start + 4;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if (length > address2Bytes.Length)
                {
                    length = address2Bytes.Length;
                }
                if ((end != -1) && (length != 0))
                {
                    Array.Copy(data, start, address2Bytes, 0, length);
                    Addr2_DL = ToTrimmedString(address2Bytes);
                }
            }

            // City: main entry, then fallback; bit 8 when both come back empty.
            byte[] cityBytes = new byte[25];
            start = text.IndexOf(string.Concat(separator,
            Bootstrap.StringTable.Get(924379283 ^ 924379663)));
            if (start != -1)
            {
                start = start + 4;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if (length > cityBytes.Length)
                {
                    length = cityBytes.Length;
                }
                if ((end != -1) && (length != 0))
                {
                    Array.Copy(data, start, cityBytes, 0, length);
                    City_DL = ToTrimmedString(cityBytes);
                }
            }
            if (string.IsNullOrEmpty(City_DL))
            {
                start = text.IndexOf(string.Concat(separator,
                Bootstrap.StringTable.Get(1738590592 ^ 1738591014)));
                if (start != -1)
                {
                    start = start + 4;
                    int end = text.IndexOf(separator, start);
                    int length = end - start;
                    if (length > cityBytes.Length)
                    {
                        length = cityBytes.Length;
                    }
                    if ((end != -1) && (length != 0))
                    {
                        Array.Copy(data, start, cityBytes, 0, length);
                        City_DL = ToTrimmedString(cityBytes);
                    }
                }
            }

            if (string.IsNullOrEmpty(City_DL)) /* if city is null */
            {
                Problem |= 8;
            }

            // State uses a 5-byte buffer, so a longer value keeps its first five characters; bit
            // 16 when neither entry gives one.
            byte[] stateBytes = new byte[5];
            start = text.IndexOf(string.Concat(separator,
            Bootstrap.StringTable.Get(-572933862 >> 2 ^ -143233802)));
            if (start != -1)
            {
                start = start + 4;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if (length > stateBytes.Length)
                {
                    length = stateBytes.Length;
                }
                if ((end != -1) && (length != 0))
                {
                    Array.Copy(data, start, stateBytes, 0, length);
                    State_DL = ToTrimmedString(stateBytes);
                }
            }
            if (string.IsNullOrEmpty(State_DL))
            {
                start = text.IndexOf(string.Concat(separator,
                Bootstrap.StringTable.Get(-1075161798 ^ -1075161216)));
                if (start != -1)
                {
                    start = start + 4;
                    int end = text.IndexOf(separator, start);
                    int length = end - start;
                    if (length > stateBytes.Length)
                    {
                        length = stateBytes.Length;
                    }
                    if ((end != -1) && (length != 0))
                    {
                        Array.Copy(data, start, stateBytes, 0, length);
                        State_DL = ToTrimmedString(stateBytes);
                    }
                }
            }

            if (string.IsNullOrEmpty(State_DL)) /* if state is null */
            {
                Problem |= 16;
            }
            // Country: a 4-byte buffer, and because this element may be the last one, a carriage
            // return also ends it when no separator follows.
            byte[] countryBytes = new byte[4];
            start = text.IndexOf(string.Concat(separator,
            Bootstrap.StringTable.Get(~-482221465 ^ 482221916)));
            if (start != -1)
            {
                start = start + 4;
                int end = text.IndexOf(separator, start);
                if (end == -1)
                {
                    end = text.IndexOf('\r', start);
                }
                int length = end - start;
                if (length > countryBytes.Length)
                {
                    length = countryBytes.Length;
                }
                if ((end != -1) && (length != 0))
                {
                    Array.Copy(data, start, countryBytes, 0, length);
                    Country_DL = ToTrimmedString(countryBytes);
                    // One country value marks the document as Canadian; any value other than the
                    // two accepted ones is blanked.
                    if (Country_DL == Bootstrap.StringTable.Get(-1358826512 ^ -1358827202))
                    {
                        isCanada = 1;
                    }
                    if ((Country_DL != Bootstrap.StringTable.Get(-320026812 ^ -320027254)) &&
                        (Country_DL != Bootstrap.StringTable.Get(-1427260297 ^ -1427259729)))
                    {
                        Country_DL = "";
                    }
                }
            }
            // Once a state is known, Country_DL is set from isCanada alone, so the country
            // element's own value only survives when no state was found.
            if ((!string.IsNullOrEmpty(State_DL)))
            {
                foreach (string state in canadianStates)
                {
                    if (state == State_DL)
                    {
                        isCanada = 1;
                    }
                }
                if (isCanada == 1)
                {
                    Country_DL = Bootstrap.StringTable.Get(-1609267680 ^ -1609267986);
                }
                else
                {
                    Country_DL = Bootstrap.StringTable.Get(-143294107 ^ -143293507);
                }
            }

            // Zip: up to 12 characters, main entry then fallback; bit 32 when both are empty.
            byte[] zipBytes = new byte[12];
            start = text.IndexOf(string.Concat(separator,
            Bootstrap.StringTable.Get(783562404 >> 4 ^ 48972168)));
            if (start != -1)
            {
                start = start + 4;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if (length > zipBytes.Length)
                {
                    length = zipBytes.Length;
                }
                if ((end != -1) && (length != 0))
                {
                    Array.Copy(data, start, zipBytes, 0, length);
                    Zip_DL = ToTrimmedString(zipBytes);
                }
            }
            if (string.IsNullOrEmpty(Zip_DL))
            {
                start = text.IndexOf(string.Concat(separator,
                Bootstrap.StringTable.Get(1757605641 ^ 1757605349)));
                if (start != -1)
                {
                    start = start + 4;
                    int end = text.IndexOf(separator, start);
                    int length = end - start;
                    if (length > zipBytes.Length)
                    {
                        length = zipBytes.Length;
                    }
                    if ((end != -1) && (length != 0))
                    {
                        Array.Copy(data, start, zipBytes, 0, length);
                        Zip_DL = ToTrimmedString(zipBytes);
                    }
                }
            }
            if (string.IsNullOrEmpty(Zip_DL)) /* if zip is null */
            {
                Problem |= 32;
            }
            // Height: up to 6 characters, main entry then fallback; bit 64 when both are empty.
            byte[] heightBytes = new byte[6];
            start = text.IndexOf(string.Concat(separator,
            Bootstrap.StringTable.Get(unchecked(-770945336 - -1182409659) ^ 411463797)));
            if (start != -1)
            {
                start = start + 4;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if (length > heightBytes.Length)
                {
                    length = heightBytes.Length;
                }
                if ((end != -1) && (length != 0))
                {
                    Array.Copy(data, start, heightBytes, 0, length);
                    Height_DL = ToTrimmedString(heightBytes);
                }
            }
            if (string.IsNullOrEmpty(Height_DL))
            {
                start = text.IndexOf(string.Concat(separator,
                Bootstrap.StringTable.Get(~1083362305 ^ -1083363074)));
                if (start != -1)
                {
                    start = start + 4;
                    int end = text.IndexOf(separator, start);
                    int length = end - start;
                    if (length > heightBytes.Length)
                    {
                        length = heightBytes.Length;
                    }
                    if ((end != -1) && (length != 0))
                    {
                        Array.Copy(data, start, heightBytes, 0, length);
                        Height_DL = ToTrimmedString(heightBytes);
                    }
                }
            }
            if (string.IsNullOrEmpty(Height_DL)) /* if height is null */
            {
                Problem |= 64;
            }
            // Issue date: matched without a leading separator, and the value may end at a carriage
            // return when no separator follows.
            byte[] issueDateBytes = new byte[12];
            start = text.IndexOf(Bootstrap.StringTable.Get(-703209265 ^ -1827475041 ^ 1158091354));
            if (start != -1)
            {
                start = start + 3;
                int end = text.IndexOf(separator, start);
                if (end == -1)
                {
                    end = text.IndexOf('\r', start);
                }
                int length = end - start;
                if (length > issueDateBytes.Length)
                {
                    length = issueDateBytes.Length;
                }
                if ((end != -1) && (length != 0))
                {
                    Array.Copy(data, start, issueDateBytes, 0, length);
                    DocIssDate_DL = ToTrimmedString(issueDateBytes);
                }
                // If the value contains a looked-up entry and ReorderDashedDate confirms dashes at
                // positions 2 and 5, the reordered YYYYMMDD bytes replace it.
                if (DocIssDate_DL.Contains(Bootstrap.StringTable.Get(1020269704 ^ 1020270492)) &&
                    ReorderDashedDate(issueDateBytes, issueDateBytes) == 0)
                {
                    DocIssDate_DL = ToTrimmedString(issueDateBytes);
                }
                // Values longer than eight characters keep their first eight; any value that ends
                // up shorter than eight is blanked below.
                if (DocIssDate_DL.Length > 8)
                {
                    DocIssDate_DL = DocIssDate_DL.Substring(0, 8);
                }
                if (DocIssDate_DL.Length == 8)
                {
                    string firstHalf = DocIssDate_DL.Substring(0, 4);
                    string secondHalf = DocIssDate_DL.Substring(4, 4);
                    // The two four-character halves are swapped when the first half does not start
                    // with one entry or does start with another, e.g. 'ABCDEFGH' becomes
                    // 'EFGHABCD'.
                    if (!(firstHalf.StartsWith(Bootstrap.StringTable.Get(-788317987 ^ -1153894800 ^ 1782304183))) ||
                    (firstHalf.StartsWith(Bootstrap.StringTable.Get(unchecked(1363356284 - -1127428270) ^ -1804183544))))
                    {
                        DocIssDate_DL = secondHalf + firstHalf;
                    }
                }
                else
                {
                    DocIssDate_DL = "";
                }
            }

            // Hair colour: when no separator follows, the negative length is replaced by the full
            // 12 bytes, so this field is copied even without a closing separator.
            byte[] hairBytes = new byte[12];
            start = text.IndexOf(string.Concat(separator,
            Bootstrap.StringTable.Get(unchecked(-(-2086468512)) ^ 2086467722)));
            if (start != -1)
            {
                start = start + 4;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if ((length > hairBytes.Length) ||
                (length < 0))
                {
                    length = hairBytes.Length;
                }
                Array.Copy(data, start, hairBytes, 0, length);
                Hair_DL = ToTrimmedString(hairBytes);
            }
            // Restrictions: a second entry, matched without a leading separator, overwrites the
            // first value when present.
            byte[] restBytes = new byte[8];
            start = text.IndexOf(string.Concat(separator,
            Bootstrap.StringTable.Get(-1733479030 ^ -1733478722)));
            if (start != -1)
            {
                start = start + 4;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if ((length > restBytes.Length) ||
                (length < 0))
                {
                    length = restBytes.Length;
                }
                Array.Copy(data, start, restBytes, 0, length);
                Rest_DL = ToTrimmedString(restBytes);
            }
            byte[] restBytes2 = new byte[8];
            start = text.IndexOf(
            Bootstrap.StringTable.Get(385607275 ^ 385606997));
            if (start != -1)
            {
                start = start + 3;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if ((length > restBytes.Length) ||
                (length < 0))
                {
                    length = restBytes.Length;
                }
                Array.Copy(data, start, restBytes2, 0, length);
                Rest_DL = ToTrimmedString(restBytes2);
            }
            // Endorsements follow the same two-entry pattern, the second overwriting the first.
            byte[] endorsementBytes = new byte[8];
            start = text.IndexOf(string.Concat(separator,
            Bootstrap.StringTable.Get(-1427260297 ^ -1427259585)));
            if (start != -1)
            {
                start = start + 4;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if ((length > endorsementBytes.Length) ||
                (length < 0))
                {
                    length = endorsementBytes.Length;
                }
                Array.Copy(data, start, endorsementBytes, 0, length);
                Endr_DL = ToTrimmedString(endorsementBytes);
            }
            byte[] endorsementBytes2 = new byte[8];
            start = text.IndexOf(
            Bootstrap.StringTable.Get(-1610341880 >> 2 ^ -402584624));
            if (start != -1)
            {
                start = start + 3;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if ((length > endorsementBytes.Length) ||
                (length < 0))
                {
                    length = endorsementBytes.Length;
                }
                Array.Copy(data, start, endorsementBytes2, 0, length);
                Endr_DL = ToTrimmedString(endorsementBytes2);
            }

            // Class: a second entry below overwrites the first value when present.
            byte[] classBytes = new byte[8];
            start = text.IndexOf(string.Concat(separator,
            Bootstrap.StringTable.Get(-838936287 ^ -838935939)));
            if (start != -1)
            {
                start = start + 4;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if ((length > classBytes.Length) ||
                (length < 0))
                {
                    length = classBytes.Length;
                }
                Array.Copy(data, start, classBytes, 0, length);
                Class_DL = ToTrimmedString(classBytes);
            }
            byte[] classBytes2 = new byte[8];
            start = text.IndexOf(string.Concat(separator,
            Bootstrap.StringTable.Get(unchecked(16698301 + -217559724) ^ -200861065)));
            if (start != -1)
            {
                start = start + 4;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if ((length > classBytes2.Length) ||
                (length < 0))
                {
                    length = classBytes2.Length;
                }
                Array.Copy(data, start, classBytes2, 0, length);
                Class_DL = ToTrimmedString(classBytes2);
            }
            // Class fallbacks accept a match only before classLimit, the first separator at or
            // after index 5, so they look only near the start of the text; with no such separator
            // classLimit is -1 and neither fallback can match.
            if (string.IsNullOrEmpty(Class_DL))
            {
                int classLimit = text.IndexOf(separator);
                classLimit = text.IndexOf(separator, 5);
                start = text.IndexOf(
                Bootstrap.StringTable.Get(unchecked(-(-464972914)) ^ 464973588));
                if (start != -1 && start < classLimit)
                {
                    start = start + 3;
                    int end = text.IndexOf(separator, start);
                    int length = end - start;
                    if ((length > classBytes2.Length) ||
                    (length < 0))
                    {
                        length = classBytes2.Length;
                    }
                    Array.Copy(data, start, classBytes2, 0, length);
                    Class_DL = ToTrimmedString(classBytes2);
                }
                if (string.IsNullOrEmpty(Class_DL))
                {
                    start = text.IndexOf(
                    Bootstrap.StringTable.Get(345057769 ^ 345057973));
                    if (start != -1 && start < classLimit)
                    {
                        start = start + 3;
                        int end = text.IndexOf(separator, start);
                        int length = end - start;
                        if ((length > classBytes.Length) ||
                        (length < 0))
                        {
                            length = classBytes.Length;
                        }
                        Array.Copy(data, start, classBytes, 0, length);
                        Class_DL = ToTrimmedString(classBytes);
                    }
                }
            }

            // A single digit after this entry is a weight code looked up in one of two tables:
            // code 4 gives 78 for a Canadian document and 175 otherwise, code 9 gives 146 or 321.
            // A non-digit leaves Wt_DL empty.
            byte[] weightBytes = new byte[6];
            int weightCode = 0;
            int weight = 0;
            start = text.IndexOf(
            Bootstrap.StringTable.Get(-318749299 ^ -318748931));
            if (start != -1)
            {
                start = start + 3;
                // Only the one byte right after the entry is read.
                Byte code = data[start];
                if ((code > 47) && (code < 58)) /* check for a digit */
                {
                    weightCode = code - 48;
                    if (isCanada == 1)
                    {
                        if (weightCode == 0)
                        {
                            weight = 31;
                        }
                        if (weightCode == 1)
                        {
                            weight = 38;
                        }
                        if (weightCode == 2)
                        {
                            weight = 52;
                        }
                        if (weightCode == 3)
                        {
                            weight = 65;
                        }
                        if (weightCode == 4)
                        {
                            weight = 78;
                        }
                        if (weightCode == 5)
                        {
                            weight = 93;
                        }
                        if (weightCode == 6)
                        {
                            weight = 107;
                        }
                        if (weightCode == 7)
                        {
                            weight = 120;
                        }
                        if (weightCode == 8)
                        {
                            weight = 136;
                        }
                        if (weightCode == 9)
                        {
                            weight = 146;
                        }
                        Wt_DL = weight.ToString();
                    }
                    if (isCanada != 1)
                    {
                        if (weightCode == 0)
                        {
                            weight = 70;
                        }
                        if (weightCode == 1)
                        {
                            weight = 85;
                        }
                        if (weightCode == 2)
                        {
                            weight = 115;
                        }
                        if (weightCode == 3)
                        {
                            weight = 145;
                        }
                        if (weightCode == 4)
                        {
                            weight = 175;
                        }
                        if (weightCode == 5)
                        {
                            weight = 205;
                        }
                        if (weightCode == 6)
                        {
                            weight = 235;
                        }
                        if (weightCode == 7)
                        {
                            weight = 265;
                        }
                        if (weightCode == 8)
                        {
                            weight = 300;
                        }
                        if (weightCode == 9)
                        {
                            weight = 321;
                        }
                        Wt_DL = weight.ToString();
                    }
                }
                else
                {
                    Wt_DL = "";
                }
            }
            // An explicit weight element, main or fallback entry, replaces the code-based value
            // when it carries a non-empty value.
            start = text.IndexOf(string.Concat(separator,
            Bootstrap.StringTable.Get(-572933862 >> 2 ^ -143233732)));
            if (start == -1)
            {
                start = text.IndexOf(string.Concat(separator,
                Bootstrap.StringTable.Get(unchecked(-(-82336949)) ^ 82337585)));
            }
            if (start != -1)
            {
                start = start + 4;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if (length > weightBytes.Length)
                {
                    length = weightBytes.Length;
                }
                if ((end != -1) && (length != 0))
                {
                    Array.Copy(data, start, weightBytes, 0, length);
                    Wt_DL = ToTrimmedString(weightBytes);
                }
            }

            // Race is accepted only when it is one to three characters long; a longer value or a
            // missing closing separator leaves it empty.
            byte[] raceBytes = new byte[3];
            start = text.IndexOf(Bootstrap.StringTable.Get(1793934214 ^ -1043321351 ^ -1422037519));
            if (start != -1)
            {
                start = start + 3;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if ((length <= raceBytes.Length) && (length > 0))
                {
                    Array.Copy(data, start, raceBytes, 0, length);
                    Race_DL = ToTrimmedString(raceBytes);
                }
            }

            // Eye colour is read with ToPrintableString, which stops at the first control byte, so
            // a value is cut short at an embedded line break; a missing closing separator copies
            // the full 12 bytes.
            byte[] eyeBytes = new byte[12];
            start = text.IndexOf(string.Concat(separator,
            Bootstrap.StringTable.Get(1682086219 ^ 1682086611)));
            if (start != -1)
            {
                start = start + 4;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if ((length > eyeBytes.Length) ||
                (length < 0))
                {
                    length = eyeBytes.Length;
                }
                Array.Copy(data, start, eyeBytes, 0, length);
                Eye_DL = ToPrintableString(eyeBytes);
            }
            // For this state an empty value, or one starting with either of two entries in any
            // letter case, is replaced by the value after another entry.
            if (State_DL == Bootstrap.StringTable.Get(-369560468 ^ -369560114))
            {
                if ((Eye_DL.Length == 0) ||
                (Eye_DL.StartsWith(
                Bootstrap.StringTable.Get(unchecked(1254521718 - 1594703476) ^ -340181344), StringComparison.OrdinalIgnoreCase)) ||
                (Eye_DL.StartsWith(
                Bootstrap.StringTable.Get(-1921729857 ^ -1921730283), StringComparison.OrdinalIgnoreCase)))
                {
                    start = text.IndexOf(
                    Bootstrap.StringTable.Get(unchecked(-(120666784)) ^ -120666414));
                    if (start != -1)
                    {
                        start = start + 3;
                        int end = text.IndexOf(separator, start);
                        int length = end - start;
                        if ((length > eyeBytes.Length) ||
                        (length < 0))
                        {
                            length = eyeBytes.Length;
                        }
                        Array.Copy(data, start, eyeBytes, 0, length);
                        Eye_DL = ToTrimmedString(eyeBytes);
                    }
                }
            }
            // The same replacement rule for a second state entry with its own entries.
            if (State_DL == Bootstrap.StringTable.Get(unchecked(-234831186 - -1764371881) ^ 1529541013))
            {
                if ((Eye_DL.Length == 0) ||
                (Eye_DL.StartsWith(Bootstrap.StringTable.Get(428051499 ^ 428052361), StringComparison.OrdinalIgnoreCase)) ||
                (Eye_DL.StartsWith(
                Bootstrap.StringTable.Get(676900084 << 4 ^ -2054501142), StringComparison.OrdinalIgnoreCase)))
                {
                    start = text.IndexOf(
                    Bootstrap.StringTable.Get(unchecked(767090961 - 1300814976) ^ -533723347));
                    if (start != -1)
                    {
                        start = start + 3;
                        int end = text.IndexOf(separator, start);
                        int length = end - start;
                        if ((length > eyeBytes.Length) ||
                        (length < 0))
                        {
                            length = eyeBytes.Length;
                        }
                        Array.Copy(data, start, eyeBytes, 0, length);
                        Eye_DL = ToTrimmedString(eyeBytes);
                    }
                }
            }
            // Bit 128 reflects the value after any state-specific replacement.
            if (string.IsNullOrEmpty(Eye_DL)) /* if eye color is null */
            {
                Problem |= 128;
            }
            // Sex: the first byte decides: '1', '2', '9', 'M', 'F' and 'X' each give a looked-up
            // value and anything else gives empty. Bit 256 is set only when the entry itself is
            // missing, not when its value is unrecognised.
            byte[] sexBytes = new byte[2];
            start = text.IndexOf(
            Bootstrap.StringTable.Get(-1529311053 >> 2 ^ -382326806));
            if (start != -1)
            {
                start = start + 3;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if (length > sexBytes.Length)
                {
                    length = sexBytes.Length;
                }
                if ((end != -1) && (length != 0))
                {
                    Array.Copy(data, start, sexBytes, 0, length);
                    if (sexBytes[0] == 49)
                    {
                        Sex_DL = Bootstrap.StringTable.Get(~-482221465 ^ 482221640);
                    }
                    else if (sexBytes[0] == 50)
                    {
                        Sex_DL = Bootstrap.StringTable.Get(1738590592 ^ 1738590806);
                    }
                    else if (sexBytes[0] == 57)
                    {
                        Sex_DL = Bootstrap.StringTable.Get(-1609267680 ^ -1609267716);
                    }
                    else if (sexBytes[0] == 77)
                    {
                        Sex_DL = Bootstrap.StringTable.Get(unchecked(-155550013 - 726651177) ^ -882201014);
                    }
                    else if (sexBytes[0] == 70)
                    {
                        Sex_DL = Bootstrap.StringTable.Get(1746471826 ^ 1746470980);
                    }
                    else if (sexBytes[0] == 88)
                    {
                        Sex_DL = Bootstrap.StringTable.Get(1706557446 ^ 1706558426);
                    }
                    else
                    {
                        Sex_DL = "";
                    }
                }
            }
            else
            {
                Problem |= 256; /* if Sex is null */
            }

            // Expiry goes into the shared expBuffer for Parse417 to reshape; the Exp_DL set here
            // is replaced there. Bit 512 when the entry is missing.
            start = text.IndexOf(
            Bootstrap.StringTable.Get(927716324 >> 4 ^ 57982684));
            if (start != -1)
            {
                start = start + 3;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if (length > expBuffer.Length)
                {
                    length = expBuffer.Length;
                }
                if ((end != -1) && (length != 0))
                {
                    Array.Copy(data, start, expBuffer, 0, length);
                    Exp_DL = ToTrimmedString(expBuffer);
                }
                // When the first value lacks eight consecutive digits, a second entry is searched
                // from the first match onward and its value copied over expBuffer.
                Regex expPattern = new Regex(@"(\d{8})");
                Match expMatch = expPattern.Match(Exp_DL);
                if (!expMatch.Success)
                {
                    start = text.IndexOf(
                    Bootstrap.StringTable.Get(1020269704 ^ 1020270442), start);
                    if (start != -1)
                    {
                        start = start + 3;
                        int end2 = text.IndexOf(separator, start);
                        int length2 = end2 - start;
                        if (length2 > expBuffer.Length)
                        {
                            length2 = expBuffer.Length;
                        }
                        if ((end2 != -1) && (length2 != 0))
                        {
                            Array.Copy(data, start, expBuffer, 0, length2);
                        }
                    }
                }
            }
            else
            {
                Problem |= 512; /* if Exp is null */
            }

            // Birth date goes into dobBuffer for Parse417 to split; a carriage return ends it when
            // no separator follows, and bit 1024 marks a missing entry.
            start = text.IndexOf(
            Bootstrap.StringTable.Get(1333708229 >> 6 ^ 20838651));
            if (start != -1)
            {
                start = start + 3;
                int end = text.IndexOf(separator, start);
                if (end == -1)
                {
                    end = text.IndexOf('\r', start);
                }
                int length = end - start;
                if (length > dobBuffer.Length)
                {
                    length = dobBuffer.Length;
                }
                if ((end != -1) && (length != 0))
                {
                    Array.Copy(data, start, dobBuffer, 0, length);
                }
            }
            else
            {
                Problem |= 1024; /* if DOB is null */
            }

            // Local limits: 20 characters for first, middle and last name, 80 for the combined
            // given names and 3 for a title.
            byte[] lastNameBytes = new byte[20];
            byte[] givenNamesBytes = new byte[80];
            byte[] firstNameBytes = new byte[20];
            byte[] middleNameBytes = new byte[20];
            byte[] titleBytes = new byte[3];
            // First name, up to 20 characters.
            start = text.IndexOf(string.Concat(separator,
            Bootstrap.StringTable.Get(-262687831 ^ -262688673)));
            if (start != -1)
            {
                start = start + 4;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if (length > firstNameBytes.Length)
                {
                    length = firstNameBytes.Length;
                }
                if ((end != -1) && (length != 0))
                {
                    Array.Copy(data, start, firstNameBytes, 0, length);
                    First_DL = ToTrimmedString(firstNameBytes);
                }
            }
            // Middle name, up to 20 characters.
            start = text.IndexOf(string.Concat(separator,
            Bootstrap.StringTable.Get(-1285392142 ^ -1285391118)));
            if (start != -1)
            {
                start = start + 4;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if (length > middleNameBytes.Length)
                {
                    length = middleNameBytes.Length;
                }
                if ((end != -1) && (length != 0))
                {
                    Array.Copy(data, start, middleNameBytes, 0, length);
                    Mid_DL = ToTrimmedString(middleNameBytes);
                }
            }
            // A title is accepted only when it is one to three characters long.
            start = text.IndexOf(string.Concat(separator,
            Bootstrap.StringTable.Get(45807821 ^ 45808839)));
            if (start != -1)
            {
                start = start + 4;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if ((length <= titleBytes.Length) && (length > 0))
                {
                    Array.Copy(data, start, titleBytes, 0, length);
                    Title_DL = ToTrimmedString(titleBytes);
                }
            }
            // When the fallback title entry is present but its value is empty or too long,
            // titleMissing blocks the suffix-based title guess further down.
            if (string.IsNullOrEmpty(Title_DL)) /* if title is null */
            {
                start = text.IndexOf(
                Bootstrap.StringTable.Get(-498230870 ^ -498229826));
                if (start != -1)
                {
                    start = start + 3;
                    int end = text.IndexOf(separator, start);
                    int length = end - start;
                    if ((length <= titleBytes.Length) && (length > 0))
                    {
                        Array.Copy(data, start, titleBytes, 0, length);
                        Title_DL = ToTrimmedString(titleBytes);
                    }
                    else
                    {
                        titleMissing = true;
                    }
                }
            }
            // Presence of the last name is tested with one entry, and the value is then read after
            // a second entry.
            found = text.IndexOf(string.Concat(separator,
            Bootstrap.StringTable.Get(843496230 << 5 ^ 1222074590)));
            if (found != -1)
            {
                start = text.IndexOf(string.Concat(separator,
                Bootstrap.StringTable.Get(1757605641 ^ 1757604631)));
                start = start + 4;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if (length > lastNameBytes.Length)
                {
                    length = lastNameBytes.Length;
                }
                if (end != -1)
                {
                    Array.Copy(data, start, lastNameBytes, 0, length);
                    Last_DL = ToTrimmedString(lastNameBytes);
                }
            }
            // Fallback last-name lookup using entries without a leading separator.
            if (string.IsNullOrEmpty(Last_DL)) /* if last name is null */
            {
                found = text.IndexOf(
                Bootstrap.StringTable.Get(unchecked(-(2029114858)) ^ -2029113848));
                if (found != -1)
                {
                    start = text.IndexOf(
                    Bootstrap.StringTable.Get(-498230870 ^ -498229836));
                    start = start + 3;
                    int end = text.IndexOf(separator, start);
                    int length = end - start;
                    if (length > lastNameBytes.Length)
                    {
                        length = lastNameBytes.Length;
                    }
                    if (end != -1)
                    {
                        Array.Copy(data, start, lastNameBytes, 0, length);
                        Last_DL = ToTrimmedString(lastNameBytes);
                    }
                }
            }

            // A further last-name entry overwrites any earlier value. When that value holds a
            // space and no title is known, a trailing suffix from titleSuffixes becomes Title_DL
            // and Last_DL is cut before the first space, e.g. 'DOE JR' gives 'DOE' if 'JR' is
            // listed.
            start = text.IndexOf(
            Bootstrap.StringTable.Get(-853691101 ^ -853692149));
            if (start != -1)
            {
                start = start + 3;
                int end = text.IndexOf(separator, start);
                int length = end - start;
                if (length > lastNameBytes.Length)
                {
                    length = lastNameBytes.Length;
                }
                if ((end != -1) && (length != 0))
                {
                    Array.Copy(data, start, lastNameBytes, 0, length);
                    Last_DL = ToTrimmedString(lastNameBytes);
                }
                int spacePos = Last_DL.IndexOf(' ');
                if (spacePos != -1)
                {
                    nameText = ToText(lastNameBytes, length);
                    if ((Title_DL.Length == 0) && (nameText.Length != 0))
                    {
                        nameText = nameText.Trim();
                        foreach (string suffix in titleSuffixes)
                        {
                            if (nameText.EndsWith(suffix))
                            {
                                Title_DL = suffix;
                                Title_DL = Title_DL.Trim();
                                Last_DL = Last_DL.Substring(0, spacePos);
                            }
                        }
                    }
                }
            }
            // Last resort for the last name when every entry above gave nothing.
            if (string.IsNullOrEmpty(Last_DL))
            {
                start = text.IndexOf(
                    Bootstrap.StringTable.Get(unchecked(448686426 + 192060214) ^ 640745614));
                if (start != -1)
                {
                    start = start + 3;
                    int end = text.IndexOf(separator, start);
                    int length = end - start;
                    if (length > lastNameBytes.Length)
                    {
                        length = lastNameBytes.Length;
                    }
                    if ((end != -1) && (length != 0))
                    {
                        Array.Copy(data, start, lastNameBytes, 0, length);
                        Last_DL = ToTrimmedString(lastNameBytes);
                    }
                }

            }

            // When neither first nor middle name was found, a combined given-names element is
            // read: commas become spaces, the text is split with a looked-up pattern, and the
            // first two pieces become first and middle name.
            if (string.IsNullOrEmpty(First_DL) && string.IsNullOrEmpty(Mid_DL))
            {
                found = text.IndexOf(
                Bootstrap.StringTable.Get(-703209265 ^ -1827475041 ^ 1158092130));
                if (found != -1)
                {
                    start = text.IndexOf(
                    Bootstrap.StringTable.Get(45807821 ^ 45808895));
                    start = start + 3;
                    int end = text.IndexOf(separator, start);
                    int length = end - start;
                    if (length > givenNamesBytes.Length)
                    {
                        length = givenNamesBytes.Length;
                    }
                    if ((end != -1) && (length != 0))
                    {
                        Array.Copy(data, start, givenNamesBytes, 0, length);
                    }
                    else
                    {
                        // An empty or unterminated value returns at once with bit 2 flipped, so
                        // none of the elements below, including the state-based fallbacks, are
                        // read.
                        return (Problem = Problem ^ 2);
                    }
                    nameText = ToText(givenNamesBytes, length);
                    nameText = nameText.Replace(',', ' ');
                    string splitPattern = Bootstrap.StringTable.Get(unchecked(-155550013 - 726651177) ^ -882201306);
                    string[] nameParts = Regex.Split(nameText, splitPattern);
                    int partCount = nameParts.Length;
                    if (partCount == 1)
                    {
                        First_DL = nameParts[0];
                        First_DL = First_DL.Trim();
                    }
                    if (partCount >= 2)
                    {
                        First_DL = nameParts[0];
                        First_DL = First_DL.Trim();
                        if (!string.IsNullOrEmpty(nameParts[1]))
                        {
                            Mid_DL = nameParts[1];
                            Mid_DL = Mid_DL.Trim();
                        }
                    }
                }
                // A title can also come from the end of the given names, unless the title element
                // was present but unusable.
                if ((Title_DL.Length == 0) && (nameText.Length != 0) && (titleMissing == false))
                {
                    nameText = nameText.Trim();
                    foreach (string suffix in titleSuffixes)
                    {
                        if (nameText.EndsWith(suffix))
                        {
                            Title_DL = suffix;
                            Title_DL = Title_DL.Trim();
                        }
                    }
                }
            }

            // With neither first nor last name, the raw name element is copied into nameBuffer so
            // Parse417 splits it with its state rules; bit 2 when that entry is missing too.
            if (string.IsNullOrEmpty(First_DL) && string.IsNullOrEmpty(Last_DL))
            {
                start = text.IndexOf(
                    Bootstrap.StringTable.Get(434094870 ^ 434095914));
                if (start != -1)
                {
                    start = start + 3;
                    int end = text.IndexOf(separator, start);
                    int length = end - start;
                    if (length > nameBuffer.Length)
                    {
                        length = nameBuffer.Length;
                    }
                    if ((end != -1) && (length != 0))
                    {
                        Array.Copy(data, start, nameBuffer, 0, length);
                    }
                }
                else
                {
                    Problem |= 2;
                }
            }

            // For this state the address is read again from a different entry; if that yields a
            // value another entry supplies the second line, otherwise a further entry supplies the
            // address.
            if (State_DL.Equals(Bootstrap.StringTable.Get(-1758945089 ^ -1758944803)))
            {
                Addr_DL = string.Empty;
                start = text.IndexOf(string.Concat(separator,
                Bootstrap.StringTable.Get(unchecked(-234831186 - -1764371881) ^ 1529541161)));
                if (start != -1)
                {
                    start = start + 4;
                    int end = text.IndexOf(separator, start);
                    int length = end - start;
                    if (length > addressBytes.Length)
                    {
                        length = addressBytes.Length;
                    }
                    if ((end != -1) && (length != 0))
                    {
                        Array.Copy(data, start, addressBytes, 0, length);
                        Addr_DL = ToTrimmedString(addressBytes);
                    }
                }
                if (!string.IsNullOrEmpty(Addr_DL))
                {
                    start = text.IndexOf(string.Concat(separator,
                    Bootstrap.StringTable.Get(434094870 ^ 434094494)));
                    if (start != -1)
                    {
                        start = start + 4;
                        int end = text.IndexOf(separator, start);
                        int length = end - start;
                        if (length > addressBytes.Length)
                        {
                            length = addressBytes.Length;
                        }
                        if ((end != -1) && (length != 0))
                        {
                            Array.Copy(data, start, addressBytes, 0, length);
                            Addr2_DL = ToTrimmedString(addressBytes);
                        }
                    }
                }
                else
                {
                    start = text.IndexOf(string.Concat(separator,
                    Bootstrap.StringTable.Get(unchecked(1800352289 + -484866402) ^ 1315486263)));
                    if (start != -1)
                    {
                        start = start + 4;
                        int end = text.IndexOf(separator, start);
                        int length = end - start;
                        if (length > addressBytes.Length)
                        {
                            length = addressBytes.Length;
                        }
                        if ((end != -1) && (length != 0))
                        {
                            Array.Copy(data, start, addressBytes, 0, length);
                            Addr_DL = ToTrimmedString(addressBytes);
                        }
                    }
                }
            }

            // Exactly one character is copied after the entry, with no check for a separator.
            byte[] realIdBytes = new byte[3];
            start = text.IndexOf(string.Concat(separator,
            Bootstrap.StringTable.Get(~1390723092 ^ -1390724179)));
            if (start != -1)
            {
                start = start + 4;
                int length = 1;
                Array.Copy(data, start, realIdBytes, 0, length);
                RealID_DL = ToTrimmedString(realIdBytes);
            }

            // With no state found, the presence of any of three entries sets both state and
            // country, later matches overriding earlier ones, and bit 16 is then removed.
            if (string.IsNullOrEmpty(State_DL))
            {
                start = text.IndexOf(
                Bootstrap.StringTable.Get(924379283 ^ 924380355));
                if (start != -1)
                {
                    State_DL = Bootstrap.StringTable.Get(-1142522549 ^ -1142522767);
                    Country_DL = Bootstrap.StringTable.Get(-262687831 ^ -262688399);
                }

                start = text.IndexOf(
                Bootstrap.StringTable.Get(-572933862 >> 2 ^ -143234516));
                if (start != -1)
                {
                    State_DL = Bootstrap.StringTable.Get(-1733479030 ^ -1733479248);
                    Country_DL = Bootstrap.StringTable.Get(~237793884 ^ -237793413);
                }

                start = text.IndexOf(
                Bootstrap.StringTable.Get(~1653259105 ^ -1653260262));
                if (start != -1)
                {
                    State_DL = Bootstrap.StringTable.Get(unchecked(-937694902 + 302846221) ^ -634848521);
                    Country_DL = Bootstrap.StringTable.Get(-141353211 ^ -141353507);
                }

                if (!string.IsNullOrEmpty(State_DL) && ((Problem & 16) == 16))
                {
                    Problem ^= 16;
                }
            }

            return (Problem);
        }

        /// <summary>
        /// Reads a layout whose values follow markers in a fixed order: each marker is searched
        /// from one past the previous marker, and a value runs from three characters past its own
        /// marker to the next marker. Math.Clamp keeps each copy between 0 and the buffer size, so
        /// positions that overlap copy nothing and long values are cut.
        /// </summary>
        private static int ParseMarkedFields(byte[] data, string text)
        {
            Problem = 0;
            byte[] cityBytes = new byte[20];
            byte[] addrBytes = new byte[35];
            byte[] dlBytes = new byte[15];
            byte[] zipBytes = new byte[10];
            byte[] classBytes = new byte[20];
            byte[] restBytes = new byte[20];
            byte[] endrBytes = new byte[20];
            byte[] sexBytes = new byte[15];
            byte[] heightBytes = new byte[5];
            byte[] weightBytes = new byte[5];
            byte[] firstBytes = new byte[20];
            byte[] lastBytes = new byte[35];
            byte[] titleBytes = new byte[15];
            // State and country are fixed for this layout rather than read from the data.
            State_DL = Bootstrap.StringTable.Get(unchecked(-(-82336949)) ^ 82337535);
            Country_DL = Bootstrap.StringTable.Get(-1799105659 ^ -1799106211);

            int classPos, restPos, endrPos, expPos, lastPos, firstPos, titlePos, skipPos, dobPos, sexPos, heightPos, weightPos, addrPos, cityPos, statePos;
            // The class marker only anchors the chain; its value is copied once the restriction
            // marker shows where it ends.
            int found = text.IndexOf(Bootstrap.StringTable.Get(925220921 ^ 925221727));
            classPos = 0;
            if (found != -1)
            {
                classPos = found;
            }

            found = text.IndexOf(Bootstrap.StringTable.Get(unchecked(1401322481 + 1591009923) ^ -1302635190), classPos + 1);
            restPos = 0;
            if (found != -1)
            {
                restPos = found;
                // Example: class marker at 10 and restriction marker at 16 copy data[13..15],
                // three bytes.
                Array.Copy(data, classPos + 3, classBytes, 0, Math.Clamp(restPos - (classPos + 3), 0, classBytes.Length));
                Class_DL = ToTrimmedString(classBytes);
            }

            found = text.IndexOf(Bootstrap.StringTable.Get(920536366 ^ 920536700), restPos + 1);
            endrPos = 0;
            if (found != -1)
            {
                endrPos = found;
                Array.Copy(data, restPos + 3, restBytes, 0, Math.Clamp(endrPos - (restPos + 3), 0, restBytes.Length));
                Rest_DL = ToTrimmedString(restBytes);
            }

            found = text.IndexOf(Bootstrap.StringTable.Get(~1653259105 ^ -1653258372), endrPos + 1);
            expPos = 0;
            if (found != -1)
            {
                expPos = found;
                Array.Copy(data, endrPos + 3, endrBytes, 0, Math.Clamp(expPos - (endrPos + 3), 0, endrBytes.Length));
                Endr_DL = ToTrimmedString(endrBytes);
            }

            found = text.IndexOf(Bootstrap.StringTable.Get(unchecked(8345234 - -1825076284) ^ 1833422566), expPos + 1);
            lastPos = 0;
            if (found != -1)
            {
                lastPos = found;
                // The expiry value goes straight into expBuffer for Parse417 to reshape.
                Array.Copy(data, expPos + 3, expBuffer, 0, Math.Clamp(lastPos - (expPos + 3), 0, expBuffer.Length));
            }

            found = text.IndexOf(Bootstrap.StringTable.Get(1805774800 ^ 1805773794), lastPos + 1);
            firstPos = 0;
            if (found != -1)
            {
                firstPos = found;
                Array.Copy(data, lastPos + 3, lastBytes, 0, Math.Clamp(firstPos - (lastPos + 3), 0, lastBytes.Length));
                Last_DL = ToTrimmedString(lastBytes);
            }

            found = text.IndexOf(Bootstrap.StringTable.Get(-1176613350 ^ -1176614386), firstPos + 1);
            titlePos = 0;
            if (found != -1)
            {
                titlePos = found;
                Array.Copy(data, firstPos + 3, firstBytes, 0, Math.Clamp(titlePos - (firstPos + 3), 0, firstBytes.Length));
                First_DL = ToTrimmedString(firstBytes);
            }

            found = text.IndexOf(Bootstrap.StringTable.Get(-262687831 ^ -262688605), titlePos + 1);
            skipPos = 0;
            if (found != -1)
            {
                skipPos = found;
                Array.Copy(data, titlePos + 3, titleBytes, 0, Math.Clamp(skipPos - (titlePos + 3), 0, titleBytes.Length));
                Title_DL = ToTrimmedString(titleBytes);
            }

            // The birth-date marker is found first; its value is copied once the sex marker fixes
            // where it ends.
            found = text.IndexOf(Bootstrap.StringTable.Get(1719287765 ^ 1719286841), skipPos + 1);
            dobPos = 0;
            if (found != -1)
            {
                dobPos = found;
            }

            found = text.IndexOf(Bootstrap.StringTable.Get(unchecked(-155550013 - 726651177) ^ -882200996), dobPos + 1);
            sexPos = 0;
            if (found != -1)
            {
                sexPos = found;
                Array.Copy(data, dobPos + 3, dobBuffer, 0, Math.Clamp(sexPos - (dobPos + 3), 0, dobBuffer.Length));
                // The returned string is not kept; what the call leaves behind is dobBuffer with
                // its control bytes turned into spaces.
                ToTrimmedString(dobBuffer);
            }

            found = text.IndexOf(Bootstrap.StringTable.Get(unchecked(-(120666784)) ^ -120666218), sexPos + 1);
            heightPos = 0;
            if (found != -1)
            {
                heightPos = found;
                Array.Copy(data, sexPos + 3, sexBytes, 0, Math.Clamp(heightPos - (sexPos + 3), 0, sexBytes.Length));
                Sex_DL = ToTrimmedString(sexBytes);
                // Values starting with either of two entries are replaced by fixed entries.
                if (Sex_DL.StartsWith(Bootstrap.StringTable.Get(2774420 ^ 2774454)))
                {
                    Sex_DL = Bootstrap.StringTable.Get(1757605641 ^ 1757605081);
                }
                if (Sex_DL.StartsWith(Bootstrap.StringTable.Get(-1428040175 ^ -1428041073)))
                {
                    Sex_DL = Bootstrap.StringTable.Get(-1718925657 ^ -1718925967);
                }
            }

            found = text.IndexOf(Bootstrap.StringTable.Get(-1409528749 ^ -1409528029), heightPos + 1);
            weightPos = 0;
            if (found != -1)
            {
                weightPos = found;
                Array.Copy(data, heightPos + 3, heightBytes, 0, Math.Clamp(weightPos - (heightPos + 3), 0, heightBytes.Length));
                Height_DL = ToTrimmedString(heightBytes);
            }

            found = text.IndexOf(Bootstrap.StringTable.Get(-324116176 ^ -324115634), weightPos + 1);
            addrPos = 0;
            if (found != -1)
            {
                addrPos = found;
                Array.Copy(data, weightPos + 3, weightBytes, 0, Math.Clamp(addrPos - (weightPos + 3), 0, weightBytes.Length));
                Wt_DL = ToTrimmedString(weightBytes);
                // Nine chained tests swap particular weight values for looked-up ones; each test
                // sees the result of the previous one, so a replacement equal to a later test's
                // entry would be replaced again.
                if (Wt_DL == Bootstrap.StringTable.Get(-498230870 ^ -498230904))
                {
                    Wt_DL = Bootstrap.StringTable.Get(-262687831 ^ -262686963);
                }

                if (Wt_DL == Bootstrap.StringTable.Get(385607275 ^ 385606389))
                {
                    Wt_DL = Bootstrap.StringTable.Get(-1173840308 ^ -1173841160);
                }

                if (Wt_DL == Bootstrap.StringTable.Get(1997398692 ^ 1997399660))
                {
                    Wt_DL = Bootstrap.StringTable.Get(unchecked(-774371587 + 2000004736) ^ 1225632179);
                }

                if (Wt_DL == Bootstrap.StringTable.Get(unchecked(-234831186 - -1764371881) ^ 1529541811))
                {
                    Wt_DL = Bootstrap.StringTable.Get(unchecked(-2018022984 - 870214061) ^ 1406731489);
                }

                if (Wt_DL == Bootstrap.StringTable.Get(-1529311053 >> 2 ^ -382328532))
                {
                    Wt_DL = Bootstrap.StringTable.Get(1187153353 ^ 1187152079);
                }

                if (Wt_DL == Bootstrap.StringTable.Get(-1921729857 ^ -1921728605))
                {
                    Wt_DL = Bootstrap.StringTable.Get(-320026812 ^ -320028058);
                }

                if (Wt_DL == Bootstrap.StringTable.Get(-1173840308 ^ -1173841036))
                {
                    Wt_DL = Bootstrap.StringTable.Get(unchecked(-(-2086468512)) ^ 2086469278);
                }

                if (Wt_DL == Bootstrap.StringTable.Get(-1762991706 ^ -1762990862))
                {
                    Wt_DL = Bootstrap.StringTable.Get(~-1629942359 ^ 1629943564);
                }

                if (Wt_DL == Bootstrap.StringTable.Get(924379283 ^ 924380643))
                {
                    Wt_DL = Bootstrap.StringTable.Get(-262687831 ^ -262687009);
                }
            }

            found = text.IndexOf(Bootstrap.StringTable.Get(1719287765 ^ 1719287113), addrPos + 1);
            cityPos = 0;
            if (found != -1)
            {
                cityPos = found;
                Array.Copy(data, addrPos + 3, addrBytes, 0, Math.Clamp(cityPos - (addrPos + 3), 0, addrBytes.Length));
                Addr_DL = ToTrimmedString(addrBytes);
            }

            found = text.IndexOf(Bootstrap.StringTable.Get(unchecked(-(1682701916)) ^ -1682701548), cityPos + 1);
            statePos = 0;
            if (found != -1)
            {
                statePos = found;
                Array.Copy(data, cityPos + 3, cityBytes, 0, Math.Clamp(statePos - (cityPos + 3), 0, cityBytes.Length));
                City_DL = ToTrimmedString(cityBytes);
            }

            // The state marker only locates where the zip value starts; State_DL keeps the fixed
            // value set above.
            found = text.IndexOf(Bootstrap.StringTable.Get(-369560468 ^ -369559922), statePos + 1);
            int zipPos = 0;
            if (found != -1)
            {
                zipPos = found;
            }

            found = text.IndexOf(Bootstrap.StringTable.Get(unchecked(8345234 - -1825076284) ^ 1833420956), zipPos + 1);
            int dlPos = 0;
            if (found != -1)
            {
                dlPos = found;
                Array.Copy(data, zipPos + 3, zipBytes, 0, Math.Clamp(dlPos - (zipPos + 3), 0, zipBytes.Length));
                Zip_DL = ToTrimmedString(zipBytes);
            }

            // The licence number runs from its marker to the next marker.
            found = text.IndexOf(Bootstrap.StringTable.Get(~560163261 ^ -560163900), dlPos + 1);
            int dlEndPos = 0;
            if (found != -1)
            {
                dlEndPos = found;
                Array.Copy(data, dlPos + 3, dlBytes, 0, Math.Clamp(dlEndPos - (dlPos + 3), 0, dlBytes.Length));
                Dl_DL = ToTrimmedString(dlBytes);
            }

            return (Problem);
        }

        /// <summary>
        /// Reads values that follow looked-up labels and run to the next carriage return, or to the
        /// end of the text when none follows. State and country are fixed; missing labels set the
        /// usual Problem bits.
        /// </summary>
        private static int ParseLineFields(byte[] data, string text)
        {
            Problem = 0;
            int found = 0;
            char lineEnd = '\r';
            byte[] lastBytes = new byte[20];
            byte[] firstBytes = new byte[15];
            State_DL = Bootstrap.StringTable.Get(unchecked(-(-541342990)) ^ 541343150);
            Country_DL = Bootstrap.StringTable.Get(-1706799465 ^ -356249565 ^ 1887460460);

            // The presence test and the value position use two different entries: the value starts
            // six characters after the second one's match.
            found = text.IndexOf(Bootstrap.StringTable.Get(-1075161798 ^ -1075162966));
            if (found != -1)
            {
                int start = text.IndexOf(Bootstrap.StringTable.Get(1850790212 ^ 1850791124));
                start = start + 6;
                int end = text.IndexOf(lineEnd, start);
                CopyToLineEnd(data, text, start, end, lastBytes);
                Last_DL = ToTrimmedString(lastBytes);
            }
            else
            {
                Problem |= 2;
            }


            found = text.IndexOf(
            Bootstrap.StringTable.Get(330097552 ^ 500208124 ^ 243038156));
            if (found != -1)
            {
                int start = text.IndexOf(Bootstrap.StringTable.Get(1850790212 ^ 1850791140));
                start = start + 6;
                int end = text.IndexOf(lineEnd, start);
                CopyToLineEnd(data, text, start, end, firstBytes);
                First_DL = ToTrimmedString(firstBytes);
            }
            else
            {
                Problem |= 2;
            }


            // Height starts three characters after its label, eye colour four after its own.
            byte[] heightBytes = new byte[10];
            int heightStart = text.IndexOf(Bootstrap.StringTable.Get(925220921 ^ 925222281));
            if (heightStart != -1)
            {
                heightStart = heightStart + 3;
                int end = text.IndexOf(lineEnd, heightStart);
                CopyToLineEnd(data, text, heightStart, end, heightBytes);
                Height_DL = ToTrimmedString(heightBytes);
            }
            else
            {
                Problem |= 64;
            }

            byte[] eyeBytes = new byte[10];
            int eyeStart = text.IndexOf(Bootstrap.StringTable.Get(-1484582492 ^ -1484581858));
            if (eyeStart != -1)
            {
                eyeStart = eyeStart + 4;
                int end = text.IndexOf(lineEnd, eyeStart);
                CopyToLineEnd(data, text, eyeStart, end, eyeBytes);
                Eye_DL = ToTrimmedString(eyeBytes);
            }
            else
            {
                Problem |= 128;
            }

            byte[] sexBytes = new byte[3];
            // Sex: three bytes right after the label are copied without looking for a line end.
            int sexStart = text.IndexOf(Bootstrap.StringTable.Get(-324116176 ^ -324115210));
            if (sexStart != -1)
            {
                sexStart = sexStart + 4;
                Array.Copy(data, sexStart, sexBytes, 0, 3);
                // A leading space is skipped by moving the second byte into first place before the
                // value is read.
                if (sexBytes[0] == 0x20)
                {
                    sexBytes[0] = sexBytes[1];
                }

                if (sexBytes[0] == 102) /* replace 'f' with 'F' */
                {
                    sexBytes[0] = 0x46;
                }

                if (sexBytes[0] == 109) /* replace 'm' with 'M' */
                {
                    sexBytes[0] = 0x4d;
                }
                // '1', '2', 'M' and 'F' each map to a looked-up value, after lower-case letters
                // were raised above; anything else empties Sex_DL.
                if (sexBytes[0] == 49)
                {
                    Sex_DL = Bootstrap.StringTable.Get(-369560468 ^ -369559620);
                }
                else if (sexBytes[0] == 50)
                {
                    Sex_DL = Bootstrap.StringTable.Get(unchecked(-770945336 - -1182409659) ^ 411464021);
                }
                else if (sexBytes[0] == 77)
                {
                    Sex_DL = Bootstrap.StringTable.Get(145267685 ^ 145266741);
                }
                else if (sexBytes[0] == 70)
                {
                    Sex_DL = Bootstrap.StringTable.Get(625959629 ^ 625959195);
                }
                else
                {
                    Sex_DL = "";
                }
            }
            else
            {
                Problem |= 256;
            }

            // Expiry: a leading space is removed by shifting the first eleven bytes left by one,
            // then ReorderDashedDate turns MM-DD-YYYY into YYYYMMDD, e.g. ' 03-14-2027' becomes
            // '20270314'.
            found = text.IndexOf(Bootstrap.StringTable.Get(-1843223814 ^ -1843222744));
            if (found != -1)
            {
                int start = found + 6;
                int end = text.IndexOf(lineEnd, start);
                CopyToLineEnd(data, text, start, end, expBuffer);
                if (expBuffer[0] == 0x20)
                {
                    expBuffer[0] = expBuffer[1];
                    expBuffer[1] = expBuffer[2];
                    expBuffer[2] = expBuffer[3];
                    expBuffer[3] = expBuffer[4];
                    expBuffer[4] = expBuffer[5];
                    expBuffer[5] = expBuffer[6];
                    expBuffer[6] = expBuffer[7];
                    expBuffer[7] = expBuffer[8];
                    expBuffer[8] = expBuffer[9];
                    expBuffer[9] = expBuffer[10];
                    expBuffer[10] = 0;
                    Exp_DL = Exp_DL = ToTrimmedString(expBuffer);
                }
                // The reorder's result code is not used here; Parse417's eight-digit check later
                // decides whether Exp_DL is kept.
                ReorderDashedDate(expBuffer, expBuffer);
            }
            else
            {
                Problem |= 512; /* if Exp is null */
            }


            // Birth date: the same leading-space shift and dashed reorder, leaving YYYYMMDD in
            // dobBuffer.
            found = text.IndexOf(Bootstrap.StringTable.Get(-1484582492 ^ -1484581818));
            if (found != -1)
            {
                int start = found + 4;
                int end = text.IndexOf(lineEnd, start);
                CopyToLineEnd(data, text, start, end, dobBuffer);
                if (dobBuffer[0] == 0x20)
                {
                    dobBuffer[0] = dobBuffer[1];
                    dobBuffer[1] = dobBuffer[2];
                    dobBuffer[2] = dobBuffer[3];
                    dobBuffer[3] = dobBuffer[4];
                    dobBuffer[4] = dobBuffer[5];
                    dobBuffer[5] = dobBuffer[6];
                    dobBuffer[6] = dobBuffer[7];
                    dobBuffer[7] = dobBuffer[8];
                    dobBuffer[8] = dobBuffer[9];
                    dobBuffer[9] = dobBuffer[10];
                    dobBuffer[10] = NullTerminator;
                }
                ReorderDashedDate(dobBuffer, dobBuffer);
            }
            else
            {
                Problem |= 1024;
            }

            // Licence number: bytes 8 to 11 are overwritten with the month and day of the
            // reordered birth date and byte 12 ends the text, e.g. a birth date '19850314' puts
            // '0314' there.
            byte[] dlBytes = new byte[25];
            found = text.IndexOf(Bootstrap.StringTable.Get(-1516072964 ^ -1516074478));
            if (found != -1)
            {
                int start = found + 6;
                int end = text.IndexOf(lineEnd, start);
                CopyToLineEnd(data, text, start, end, dlBytes);
                // A value starting with a space is shifted left and then passed through
                // ReorderDashedDate, which rearranges its first bytes the way it would a dashed
                // date.
                if (dlBytes[0] == 0x20)
                {
                    dlBytes[0] = dlBytes[1];
                    dlBytes[1] = dlBytes[2];
                    dlBytes[2] = dlBytes[3];
                    dlBytes[3] = dlBytes[4];
                    dlBytes[4] = dlBytes[5];
                    dlBytes[5] = dlBytes[6];
                    dlBytes[6] = dlBytes[7];
                    dlBytes[7] = dlBytes[8];
                    dlBytes[8] = dlBytes[9];
                    dlBytes[9] = dlBytes[10];
                    ReorderDashedDate(dlBytes, dlBytes);
                }
                dlBytes[8] = dobBuffer[4];
                dlBytes[9] = dobBuffer[5];
                dlBytes[10] = dobBuffer[6];
                dlBytes[11] = dobBuffer[7];
                dlBytes[12] = NullTerminator;
                Dl_DL = ToTrimmedString(dlBytes);
            }
            else
            {
                Problem |= 1; /* if Dl is null */
            }

            return (Problem);
        }

        /// <summary>
        /// Every field sits at a fixed byte offset: name 10–36, licence 37–46, height 58–59, eye
        /// colour 65–66, birth year 67–70 with the month name at 71 and the day at 74–75, expiry
        /// year 114–117 with the month name at 118 and the day at 121–122. State, address and
        /// country are fixed entries.
        /// </summary>
        private static int ParseFixedLayout(byte[] data)
        {
            Problem = 0;
            byte[] work = new byte[25];
            State_DL = Bootstrap.StringTable.Get(-1926517490 << 1 ^ 441932654);
            Addr_DL = Bootstrap.StringTable.Get(-703209265 ^ -1827475041 ^ 1158091950);
            Country_DL = Bootstrap.StringTable.Get(1850790212 ^ 1850790812);

            // 27 name bytes fill nameBuffer[0..26] and index 27 receives the terminator.
            int i = 10;
            for (; i < 37; i++)
            {
                nameBuffer[i - 10] = data[i];
            }
            nameBuffer[i - 10] = NullTerminator;

            string name = ToTrimmedString(nameBuffer);
            // The space at least two characters after the first space becomes a comma unless it is
            // the last character, e.g. 'DOE JANE ANN' becomes 'DOE JANE,ANN', which
            // DetectNameSeparator then reads as comma-separated.
            int found = name.IndexOf(' ');
            if (found != -1)
            {
                i = name.IndexOf(' ', found + 2);
                if ((i != -1) && (i < (name.Length - 1)))
                {
                    nameBuffer[i] = (byte)',';
                }
            }

            i = 37;
            for (; i < 47; i++)
            {
                work[i - 37] = data[i];
            }
            work[i - 37] = NullTerminator;
            Dl_DL = ToTrimmedString(work);

            work[0] = data[58];
            work[1] = data[59];
            work[2] = NullTerminator;
            Height_DL = ToTrimmedString(work);

            work[0] = data[65];
            work[1] = data[66];
            work[2] = NullTerminator;
            Eye_DL = ToTrimmedString(work);

            // The birth date is assembled as four year digits, two month digits from the month
            // name and two day digits.
            dobBuffer[0] = data[67];
            dobBuffer[1] = data[68];
            dobBuffer[2] = data[69];
            dobBuffer[3] = data[70];

            // An unknown month sets bit 1024 and zeroes the first byte, so Parse417 skips
            // birth-date splitting altogether.
            found = MonthFromName(data, work, 71);

            if (found == 1) /* unknown month of birth */
            {
                Problem |= 1024;
                dobBuffer[0] = NullTerminator;
            }
            else
            {
                dobBuffer[4] = work[0];
                dobBuffer[5] = work[1];
            }

            dobBuffer[6] = data[74];
            dobBuffer[7] = data[75];
            dobBuffer[8] = NullTerminator;

            expBuffer[0] = data[114];
            expBuffer[1] = data[115];
            expBuffer[2] = data[116];
            expBuffer[3] = data[117];

            found = MonthFromName(data, work, 118);

            if (found == 1) /* unknown month of expiry */
            {
                Problem |= 512;
                expBuffer[0] = NullTerminator;
            }
            else
            {
                expBuffer[4] = work[0];
                expBuffer[5] = work[1];
            }

            expBuffer[6] = data[121];
            expBuffer[7] = data[122];
            expBuffer[8] = NullTerminator;

            // The assembled expiry must start with one of two entries; otherwise bit 512 is set
            // and the first nine bytes are zeroed, so Parse417 ends up with an empty Exp_DL.
            string expText = ToTrimmedString(expBuffer);
            if ((expText.StartsWith(Bootstrap.StringTable.Get(unchecked(8345234 - -1825076284) ^ 1833421292))) ||
                (expText.StartsWith(Bootstrap.StringTable.Get(1793934214 ^ -1043321351 ^ -1422037659))))
            {
                return (Problem);
            }
            else
            {
                Problem |= 512;
                found = 0;
                for (; found < 9; found++)
                {
                    expBuffer[found] = 0;
                }
            }

            return (Problem);
        }

        /// <summary>
        /// Reads a fixed-offset card layout: first name 15–34, last name 35–60, a base-32 id at
        /// 8–14, a base-32 number at 1–6, rank 69–74, class 77–78, and birth and expiry dates as
        /// base-32 day counts at 61–64 and 83–86. Both names must match looked-up patterns before
        /// anything else is set.
        /// </summary>
        private static int ParseMilitaryCard(byte[] data)
        {
            Problem = 0;
            byte[] work = new byte[25];
            int i;
            byte[] firstBytes = new byte[25];
            byte[] lastBytes = new byte[30];
            byte[] idBytes = new byte[10];
            ulong decoded, days;
            byte[] rankBytes = new byte[6];
            byte[] classBytes = new byte[3];
            int year, month, day;
            // The digit set for the id: '0'–'9' are worth 0–9 and 'A'–'V' 10–31.
            string base32Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUV";
            int power = 0;
            long idValue = 0L;
            string fullText = ToText(data, data.Length);
            // Fewer than ten characters before the first zero cannot hold this layout; 2048 is
            // returned and the data marked unrecognised.
            if (fullText.Length < 10)
            {
                notRecognized = true;
                return (2048);
            }

            // 20 first-name bytes, terminated at index 20 of the 25-byte buffer.
            i = 15;
            for (; i < 35; i++)
            {
                firstBytes[i - 15] = data[i];
            }
            firstBytes[i - 15] = NullTerminator;

            string firstText = ToTrimmedString(firstBytes);
            i = 35;
            for (; i < 61; i++)
            {
                lastBytes[i - 35] = data[i];
            }
            lastBytes[i - 35] = NullTerminator;

            string lastText = ToTrimmedString(lastBytes);

            // Each name must match a looked-up pattern; otherwise the data is treated as not this
            // layout and Parse417 reports 2048.
            Regex firstPattern = new Regex(Bootstrap.StringTable.Get(unchecked(-(-541342990)) ^ 541342590));
            Match firstMatch = firstPattern.Match(firstText);
            if (firstMatch.Success)
            {
                First_DL = ToTrimmedString(firstBytes);
            }
            else
            {
                notRecognized = true;
                return (Problem);
            }

            Regex lastPattern = new Regex(Bootstrap.StringTable.Get(-1409528749 ^ -1409529309));
            Match lastMatch = lastPattern.Match(lastText);
            if (lastMatch.Success)
            {
                Last_DL = ToTrimmedString(lastBytes);
            }
            else
            {
                notRecognized = true;
                return (Problem);
            }

            // State, address and country are fixed entries, set only after both names passed.
            State_DL = Bootstrap.StringTable.Get(-1769662403 ^ -1769662129);
            Addr_DL = Bootstrap.StringTable.Get(unchecked(-(-1934305469)) ^ 1934306861);
            Country_DL = Bootstrap.StringTable.Get(unchecked(1476181073 + -788570212) ^ 687610165);

            // Unless the model flag is set, bytes 8–14 hold an id number written in base 32.
            if (!useSsnAsId)
            {
                i = 8;
                for (; i < 15; i++)
                {
                    idBytes[i - 8] = data[i];
                }
                idBytes[i - 8] = NullTerminator;

                Dl_DL = ToTrimmedString(idBytes);

                // Digits are read from the last character backwards, each worth 32 to the power of
                // its place: '1A' gives 10 + 1×32 = 42. A character outside the digit set, or a
                // running sum that turns negative, sets Problem to 1 outright and returns,
                // skipping the dates.
                StringBuilder digits = new StringBuilder(Dl_DL);
                while (digits.Length > 0)
                {
                    int digit = Array.IndexOf(base32Digits.ToCharArray(), digits[digits.Length - 1]);
                    if (digit < 0)
                    {
                        Problem = 1;
                        return Problem;
                    }
                    else if (digit >= 32)
                    {
                        Problem = 1;
                        return Problem;
                    }
                    idValue += digit * (long)Math.Pow(32, power);

                    if (idValue < 0)
                    {
                        Problem = 1;
                        return Problem;
                    }

                    digits.Length -= 1;
                    power++;
                }

                // Endr_DL receives the id in decimal.
                Endr_DL = idValue.ToString();
            }

            i = 1;
            for (; i < 7; i++)
            {
                work[i - 1] = data[i];
            }
            work[i - 1] = NullTerminator;
            // Bytes 1–6 are decoded as base 32 and written in decimal; values of 6, 7 or 8 digits
            // get a looked-up prefix. The three length tests run in sequence, so a string
            // lengthened by one prefix can also meet a later test.
            decoded = DecodeBase32(work);
            SSN_DL = decoded.ToString();
            if (SSN_DL.Length == 6)
            {
                SSN_DL = Bootstrap.StringTable.Get(920536366 ^ 920535964) + SSN_DL;
            }
            if (SSN_DL.Length == 7)
            {
                SSN_DL = Bootstrap.StringTable.Get(unchecked(-572396914 - 1196005998) ^ -1768401252) + SSN_DL;
            }
            if (SSN_DL.Length == 8)
            {
                SSN_DL = Bootstrap.StringTable.Get(unchecked(-(-2086468512)) ^ 2086468964) + SSN_DL;
            }

            // With the model flag set, the decoded number also serves as the licence number.
            if (useSsnAsId)
            {
                Dl_DL = SSN_DL;
            }

            // Rank bytes 69–74; trailing spaces are turned into zeros from the end, but the loop
            // stops before index 1, so the first two bytes are kept as they are.
            i = 69;
            for (; i < 75; i++)
            {
                rankBytes[i - 69] = data[i];
            }
            i = (rankBytes.Length - 1);
            for (; i > 1; i--)
            {
                if (rankBytes[i] != 32)
                {
                    break;
                }
                rankBytes[i] = NullTerminator;
            }

            Rank_DL = ToTrimmedString(rankBytes);

            // Three bytes are copied and the third is then overwritten with zero, so the class
            // keeps two characters.
            i = 77;
            for (; i < 80; i++)
            {
                classBytes[i - 77] = data[i];
            }
            classBytes[2] = NullTerminator;
            Class_DL = ToTrimmedString(classBytes);

            // Clearing the first byte means a failed date decode leaves Parse417 with no birth
            // date to split.
            dobBuffer[0] = NullTerminator;

            work[0] = data[61];
            work[1] = data[62];
            work[2] = data[63];
            work[3] = data[64];
            work[4] = NullTerminator;
            // The four characters are decoded as base 32 and 328716 is subtracted to get a day
            // count for DateTime.FromOADate, whose day 0 is 30 December 1899: a decoded 328718
            // gives day 2, 1 January 1900, written as '19000101'.
            decoded = DecodeBase32(work);
            /* DecodeBase32 gives 0 for text that is not base-32; a value under 328716 is no date */
            if (decoded >= 328716L)
            {
                days = decoded - 328716L;
                DateTime dobDate = DateTime.FromOADate(days);
                year = dobDate.Year;
                month = dobDate.Month;
                day = dobDate.Day;

                // One-digit month and day receive a looked-up prefix before the year, month and
                // day text is copied into dobBuffer.
                string monthText = month.ToString();
                string dayText = day.ToString();
                if (monthText.Length < 2)
                {
                    monthText = Bootstrap.StringTable.Get(330097552 ^ 500208124 ^ 243037352) + monthText;
                }
                if (dayText.Length < 2)
                {
                    dayText = Bootstrap.StringTable.Get(unchecked(-774371587 + 2000004736) ^ 1225632697) + dayText;
                }
                string dobText = year.ToString() + monthText + dayText;
                work = ToBytes(dobText);
                Array.Copy(work, dobBuffer, 8);
            }
            else
            {
                Problem |= 1024;
            }
            // The expiry buffer starts empty for the same reason as the birth date.
            expBuffer[0] = NullTerminator;

            work[0] = data[83];
            work[1] = data[84];
            work[2] = data[85];
            work[3] = data[86];
            work[4] = NullTerminator;

            decoded = DecodeBase32(work);
            // Below the threshold the parser returns at once with bit 512 and an empty expiry.
            if (decoded < 328716L)
            {
                Problem |= 512;
                return (Problem);
            }

            // Same day-count conversion as the birth date, written into expBuffer as year, month
            // and day.
            days = decoded - 328716;
            DateTime expDate = DateTime.FromOADate(days);
            year = expDate.Year;
            month = expDate.Month;
            day = expDate.Day;

            string expMonthText = month.ToString();
            string expDayText = day.ToString();
            if (expMonthText.Length < 2)
            {
                expMonthText = Bootstrap.StringTable.Get(-262687831 ^ -262687379) + expMonthText;
            }
            if (expDayText.Length < 2)
            {
                expDayText = Bootstrap.StringTable.Get(-1358826512 ^ -1358826188) + expDayText;
            }
            string expText = year.ToString() + expMonthText + expDayText;
            work = ToBytes(expText);
            Array.Copy(work, expBuffer, 8);
            return (Problem);
        }

        /// <summary>
        /// Reads a '^'-delimited layout: city from byte 2 to the first '^', then the name to the
        /// next '^', then the address; a licence number ends at '='. A later entry introduces a
        /// 13-byte date block and a 42-byte block of fixed-offset descriptive fields.
        /// </summary>
        private static int ParseOhioStripe(byte[] data, string text)
        {
            Problem = 0;
            int found, i = 0;
            int nameLength = 35;
            byte[] work = new byte[45];
            byte[] cityBytes = new byte[15];
            byte[] addrBytes = new byte[35];
            byte[] dlBytes = new byte[15];
            byte[] zipBytes = new byte[6];
            byte[] classBytes = new byte[2];
            byte[] restBytes = new byte[2];
            byte[] sexBytes = new byte[2];
            byte[] heightBytes = new byte[4];
            byte[] eyeBytes = new byte[4];
            byte[] weightBytes = new byte[4];
            byte[] hairBytes = new byte[4];

            // Besides filling the scratch fields, ToTrimmedString turns every control byte in
            // dataBuffer before its first zero into a space.
            fieldText = ToTrimmedString(data);
            fieldLength = fieldText.Length;

            found = text.IndexOf(Bootstrap.StringTable.Get(-1843223814 ^ -1843223504));
            // Bytes 0 and 1 must be 'O' and 'H' and a looked-up entry must occur; otherwise the
            // data is rejected as not this layout.
            if ((data[0] == 79) && (data[1] == 72) && (found != -1))
            {
                State_DL = Bootstrap.StringTable.Get(unchecked(-(2022627107)) ^ -2022627103);
                Country_DL = Bootstrap.StringTable.Get(~1653259105 ^ -1653258682);
            }
            else
            {
                notRecognized = true;
                return Problem;
            }

            // The first '^' ends the city; a position past 15 is capped at 15 so the city,
            // starting at byte 2, fits its 15-byte buffer.
            found = text.IndexOf('^');
            if (found > 15)
            {
                found = 15;
            }
            if (found != -1)
            {
                i = 2;
                for (; i < found; i++)
                {
                    if (data[i] != 94)
                    {
                        cityBytes[i - 2] = data[i];
                    }
                    else
                    {
                        cityBytes[i - 2] = 0;
                        break;
                    }
                }
                City_DL = ToTrimmedString(cityBytes);
            }
            else
            {
                Problem |= 8;
            }

            // The name starts at the '^' that ended the city, or at 15 when no '^' was found; a
            // leading '^' is stepped over.
            int nameStart = found;
            if (nameStart == -1) /* no '^': the name starts where the city window ends */
            {
                nameStart = 15;
            }
            nameLength = 35;
            if (data[nameStart] == 94)
            {
                nameStart++;
            }
            i = nameStart;
            for (; i < (nameStart + nameLength); i++)
            {
                if (data[i] != 94)
                {
                    nameBuffer[i - nameStart] = data[i];
                }
                else
                {
                    nameBuffer[i - nameStart] = NullTerminator;
                    break;
                }
            }
            // When the name ended at a '^' before 35 bytes, i steps past that '^' so the address
            // starts on the next byte; a full 35-byte name gets a terminator instead.
            if (i < (nameStart + 35))
            {
                i++;
            }
            else
            {
                nameBuffer[i - nameStart] = NullTerminator;
            }

            // Address, up to 34 bytes: '^' or '?' ends it, and '$' becomes a space unless the next
            // byte is '^' or a space, in which case the address ends there.
            int addrStart = i;
            i = addrStart;
            for (; i < (addrStart + 34); i++)
            {
                if ((data[i] != 94) && (data[i] != 36) && (data[i] != 63))
                {
                    addrBytes[i - addrStart] = data[i];
                }
                else
                {
                    if ((data[i] == 94) || (data[i] == 63))
                    {
                        addrBytes[i - addrStart] = NullTerminator;
                        break;
                    }
                    else
                    {
                        if ((data[i] == 36) && (data[i + 1] != 94) && (data[i + 1] != 32)
                            && (data[i] != 63))
                        {
                            addrBytes[i - addrStart] = 0x20;
                        }
                        else
                        {
                            addrBytes[i - addrStart] = NullTerminator;
                            break;
                        }
                    }
                }
            }
            if (i == (addrStart + 34))
            {
                addrBytes[i - addrStart] = NullTerminator;
            }
            Addr_DL = ToTrimmedString(addrBytes);

            // The licence number starts six characters after its entry and runs to the first '='
            // in the text.
            found = text.IndexOf(Bootstrap.StringTable.Get(920536366 ^ 920536036));
            if (found != -1)
            {
                found = found + 6;
                int equalsPos = text.IndexOf('=');
                Array.Copy(data, found, dlBytes, 0, (equalsPos - found));
                fieldText = ToTrimmedString(dlBytes);
                fieldLength = fieldText.Length;

                // The first two digit pairs become letters by adding 64: '0102345' turns into 'A',
                // 'B' followed by the rest shifted two places left, giving 'AB345'.
                work[0] = dlBytes[0];
                work[1] = dlBytes[1];
                work[2] = NullTerminator;
                string firstPair = ToTrimmedString(work);
                int firstLetter = int.Parse(firstPair);
                firstLetter = firstLetter + 64;

                dlBytes[0] = (byte)firstLetter;
                work[0] = dlBytes[2];
                work[1] = dlBytes[3];
                work[2] = NullTerminator;
                string secondPair = ToTrimmedString(work);
                int secondLetter = int.Parse(secondPair);
                secondLetter = secondLetter + 64;
                dlBytes[1] = (byte)secondLetter;
                i = 2;
                i = 2;
                // The shift reads two bytes ahead, pulling in the zero bytes past the value so the
                // text ends cleanly.
                for (; i < fieldLength; i++)
                {
                    dlBytes[i] = dlBytes[i + 2];
                }

                Dl_DL = ToTrimmedString(dlBytes);
            }
            else
            {
                Problem |= 1; /* if Dl is null */
            }

            // The 13 bytes from this entry hold the dates: with '27' at 1–2, '1985' at 5–8 and
            // '0314' at 9–12, expiry becomes '20270314' and birth date '19850314', so both share
            // one month and day.
            found = text.IndexOf(Bootstrap.StringTable.Get(unchecked(-(-82336949)) ^ 82336367));
            if (found != -1)
            {
                Array.Copy(data, found, work, 0, 13);

                expBuffer[0] = 50;
                expBuffer[1] = 48;
                expBuffer[2] = work[1];
                expBuffer[3] = work[2];
                expBuffer[4] = work[9];
                expBuffer[5] = work[10];
                expBuffer[6] = work[11];
                expBuffer[7] = work[12];
                expBuffer[8] = 0;

                dobBuffer[0] = work[5];
                dobBuffer[1] = work[6];
                dobBuffer[2] = work[7];
                dobBuffer[3] = work[8];
                dobBuffer[4] = work[9];
                dobBuffer[5] = work[10];
                dobBuffer[6] = work[11];
                dobBuffer[7] = work[12];
                dobBuffer[8] = 0;

                // The next 42 bytes hold fixed fields: zip at 2–6, class at 13, restriction at 15,
                // sex at 29, height 30–32, weight 33–35, hair 36–38 and eye colour 39–41.
                found = found + 13;
                Array.Copy(data, found, work, 0, 42);
                zipBytes[0] = work[2];
                zipBytes[1] = work[3];
                zipBytes[2] = work[4];
                zipBytes[3] = work[5];
                zipBytes[4] = work[6];
                zipBytes[5] = NullTerminator;
                Zip_DL = ToTrimmedString(zipBytes);

                classBytes[0] = work[13];
                classBytes[1] = NullTerminator;
                Class_DL = ToTrimmedString(classBytes);

                restBytes[0] = work[15];
                restBytes[1] = NullTerminator;
                Rest_DL = ToTrimmedString(restBytes);

                // '1', '2', 'M', 'F' and '9' map to looked-up values; anything else leaves Sex_DL
                // empty.
                sexBytes[0] = work[29];
                sexBytes[1] = NullTerminator;
                if (sexBytes[0] == 49)
                {
                    Sex_DL = Bootstrap.StringTable.Get(-1003858366 ^ -1805759933 ^ 1349787601);
                }
                else if (sexBytes[0] == 50)
                {
                    Sex_DL = Bootstrap.StringTable.Get(1020269704 ^ 1020270430);
                }
                else if (sexBytes[0] == 77)
                {
                    Sex_DL = Bootstrap.StringTable.Get(-1718925657 ^ -1718925961);
                }
                else if (sexBytes[0] == 70)
                {
                    Sex_DL = Bootstrap.StringTable.Get(425671246 ^ 425671064);
                }
                else if (sexBytes[0] == 57)
                {
                    Sex_DL = Bootstrap.StringTable.Get(-1358826512 ^ -1358827476);
                }
                else
                {
                    Sex_DL = "";
                }

                heightBytes[0] = work[30];
                heightBytes[1] = work[31];
                heightBytes[2] = work[32];
                heightBytes[3] = NullTerminator;
                Height_DL = ToTrimmedString(heightBytes);

                weightBytes[0] = work[33];
                weightBytes[1] = work[34];
                weightBytes[2] = work[35];
                weightBytes[3] = NullTerminator;
                Wt_DL = ToTrimmedString(weightBytes);

                hairBytes[0] = work[36];
                hairBytes[1] = work[37];
                hairBytes[2] = work[38];
                hairBytes[3] = NullTerminator;
                Hair_DL = ToTrimmedString(hairBytes);

                eyeBytes[0] = work[39];
                eyeBytes[1] = work[40];
                eyeBytes[2] = work[41];
                eyeBytes[3] = NullTerminator;
                Eye_DL = ToTrimmedString(eyeBytes);
            }
            else
            {
                Problem |= 512; /* If Exp is null */
            }

            return Problem;
        }

        /// <summary>
        /// Same '^'-delimited approach as ParseOhioStripe with its own rules: the city starts at
        /// byte 3 and may be rebuilt from a longer run, commas in the name are dropped, the address
        /// may split into two lines at '$', and the second fixed block starts four bytes later with
        /// a six-character zip.
        /// </summary>
        private static int ParseBritishColumbiaStripe(byte[] data, string text)
        {
            Problem = 0;
            int found, i = 0;
            int nameLength = 35;
            byte[] work = new byte[45];
            byte[] cityBytes = new byte[15];
            byte[] addrBytes = new byte[35];
            byte[] addr2Bytes = new byte[25];
            byte[] dlBytes = new byte[15];
            byte[] zipBytes = new byte[7];
            byte[] classBytes = new byte[2];
            byte[] restBytes = new byte[2];
            byte[] sexBytes = new byte[2];
            byte[] heightBytes = new byte[4];
            byte[] eyeBytes = new byte[4];
            byte[] weightBytes = new byte[4];
            byte[] hairBytes = new byte[4];
            int equalsPos;
            int dollarCount = 0;
            int addr2Start = 0;

            // As in the other stripe parser, this also turns control bytes in dataBuffer into
            // spaces.
            fieldText = ToTrimmedString(data);
            fieldLength = fieldText.Length;

            found = text.IndexOf(Bootstrap.StringTable.Get(927716324 >> 4 ^ 57981918));
            // Bytes 1 and 2 must be 'B' and 'C' and a looked-up entry must occur; otherwise the
            // data is rejected.
            if ((data[1] == 66) && (data[2] == 67) && (found != -1))
            {
                State_DL = Bootstrap.StringTable.Get(-1968123726 ^ -1968123824);
                Country_DL = Bootstrap.StringTable.Get(unchecked(-(2022627107)) ^ -2022626797);
            }
            else
            {
                notRecognized = true;
                return Problem;
            }

            found = text.IndexOf('^');
            if (found > 15)
            {
                found = 15;
            }
            if (found != -1)
            {
                // City from byte 3 up to the first '^', which is capped at 15.
                i = 3;
                for (; i < found; i++)
                {
                    if (data[i] != 94)
                    {
                        cityBytes[i - 3] = data[i];
                    }
                    else
                    {
                        cityBytes[i - 3] = 0;
                        break;
                    }
                }
                City_DL = ToTrimmedString(cityBytes);
            }
            // When the '^' lies at 15 or beyond, a longer city is looked for: from the next
            // occurrence of the short city text up to one of two entries, used only when that span
            // is more than 13 characters.
            if (found == 15)
            {
                int cityStart = text.IndexOf(City_DL, found + 1);
                int cityEnd = text.IndexOf(Bootstrap.StringTable.Get(-318749299 ^ -318749329), found + 1);
                if (cityEnd == -1)
                {
                    cityEnd = text.IndexOf(Bootstrap.StringTable.Get(~268280442 ^ -268280971), found + 1);
                }
                if ((cityStart != -1) && (cityEnd != -1) && ((cityEnd - cityStart) > 13))
                {
                    City_DL = rawText.Substring(cityStart, cityEnd - cityStart);
                }
            }
            if (string.IsNullOrEmpty(City_DL)) /* if city is null */
            {
                Problem |= 8;
            }

            int nameStart = found;
            if (nameStart == -1) /* no '^': the name starts where the city window ends */
            {
                nameStart = 15;
            }
            nameLength = 35;
            if (data[nameStart] == 94)
            {
                nameStart++;
            }
            i = nameStart;
            // Name bytes up to 35: a '^' ends the name, and a comma is dropped without leaving a
            // gap because nameStart moves along with i.
            for (; i < (nameStart + nameLength); i++)
            {
                if ((data[i] != 94) && (data[i] != 44))
                {
                    nameBuffer[i - nameStart] = data[i];
                }
                if (data[i] == 94)
                {
                    break;
                }

                // A '$' already copied turns into a space unless the next byte is '^' or a space.
                if ((data[i] == 36) && (data[i + 1] != 94) && (data[i + 1] != 32)
                    && (data[i] != 63))
                {
                    nameBuffer[i - nameStart] = 0x20;
                }

                if (data[i] == 44)
                {
                    nameStart++;
                }
            }
            // Step past the '^' that ended the name, or terminate a full-length name.
            if (i < (nameStart + 35))
            {
                i++;
            }
            else
            {
                nameBuffer[i - nameStart] = NullTerminator;
            }

            int addrStart = i;
            dollarCount = 0;
            addr2Start = 0;
            i = addrStart;
            // The number of '$' signs in the next 34 bytes decides the address form; with neither
            // one nor two, the address stays empty.
            for (; i < (addrStart + 34); i++)
            {
                if (data[i] == 36)
                {
                    dollarCount++;
                }
            }

            // One '$': the address runs to the '$' or to a '?'.
            if (dollarCount == 1)
            {
                i = addrStart;
                for (; i < (addrStart + 34); i++)
                {
                    if ((data[i] != 94) && (data[i] != 36) && (data[i] != 63))
                    {
                        addrBytes[i - addrStart] = data[i];
                    }
                    else
                        if ((data[i] == 36) || (data[i] == 63))
                    {
                        addrBytes[i - addrStart] = NullTerminator;
                        break;
                    }
                }
                if (i == (addrStart + 34))
                {
                    addrBytes[i - addrStart] = NullTerminator;
                }
                Addr_DL = ToTrimmedString(addrBytes);
            }
            // Two '$': the first line ends at the first '$' or '?', and the second line starts on
            // the byte after it.
            if (dollarCount == 2)
            {
                i = addrStart;
                for (; i < (addrStart + 34); i++)
                {
                    if ((data[i] != 94) && (data[i] != 36) && (data[i] != 63))
                    {
                        addrBytes[i - addrStart] = data[i];
                    }
                    else
                        if ((data[i] == 36) || (data[i] == 63))
                    {
                        addrBytes[i - addrStart] = NullTerminator;
                        addr2Start = i + 1;
                        break;
                    }
                }
                // The second line takes up to 24 bytes; '^' and '$' are skipped without copying
                // and '?' writes a zero while the loop goes on.
                i = addr2Start;
                for (; i < (addr2Start + 24); i++)
                {
                    if ((data[i] != 94) && (data[i] != 36) && (data[i] != 63))
                    {
                        addr2Bytes[i - addr2Start] = data[i];
                    }
                    else
                        if (data[i] == 63)
                    {
                        addr2Bytes[i - addr2Start] = NullTerminator;
                    }
                }
                if (i == (addr2Start + 24))
                {
                    addr2Bytes[i - addr2Start] = NullTerminator;
                }
                Addr_DL = ToTrimmedString(addrBytes);
                // Addr2_DL is read with ToRawString, so it keeps surrounding spaces.
                Addr2_DL = ToRawString(addr2Bytes);
            }

            // The licence number starts six characters after its entry and runs to the first '='
            // in the text, without the digit-to-letter change of the other stripe layout.
            found = text.IndexOf(Bootstrap.StringTable.Get(-1233184485 ^ -1233182725));
            if (found != -1)
            {
                found = found + 6;
                equalsPos = text.IndexOf('=');
                Array.Copy(data, found, dlBytes, 0, (equalsPos - found));
                Dl_DL = ToTrimmedString(dlBytes);
            }
            else
            {
                Problem |= 1; /* if Dl is null */
            }

            // The 13-byte date block is read exactly as in the other stripe layout.
            found = text.IndexOf(Bootstrap.StringTable.Get(unchecked(-(-25585870)) ^ 25587220));
            if (found != -1)
            {
                Array.Copy(data, found, work, 0, 13);

                expBuffer[0] = 50;
                expBuffer[1] = 48;
                expBuffer[2] = work[1];
                expBuffer[3] = work[2];
                expBuffer[4] = work[9];
                expBuffer[5] = work[10];
                expBuffer[6] = work[11];
                expBuffer[7] = work[12];
                expBuffer[8] = 0;

                dobBuffer[0] = work[5];
                dobBuffer[1] = work[6];
                dobBuffer[2] = work[7];
                dobBuffer[3] = work[8];
                dobBuffer[4] = work[9];
                dobBuffer[5] = work[10];
                dobBuffer[6] = work[11];
                dobBuffer[7] = work[12];
                dobBuffer[8] = 0;

                // The descriptive block starts 17 bytes after the entry here, four more than in
                // the other layout, and its zip is six characters at 2–7.
                found = found + 13;
                found = found + 4;
                Array.Copy(data, found, work, 0, 42);
                zipBytes[0] = work[2];
                zipBytes[1] = work[3];
                zipBytes[2] = work[4];
                zipBytes[3] = work[5];
                zipBytes[4] = work[6];
                zipBytes[5] = work[7];
                zipBytes[6] = NullTerminator;
                Zip_DL = ToTrimmedString(zipBytes);

                classBytes[0] = work[13];
                classBytes[1] = NullTerminator;
                Class_DL = ToTrimmedString(classBytes);

                restBytes[0] = work[15];
                restBytes[1] = NullTerminator;
                Rest_DL = ToTrimmedString(restBytes);

                // Same sex mapping as the other stripe layout.
                sexBytes[0] = work[29];
                sexBytes[1] = NullTerminator;
                if (sexBytes[0] == 49)
                {
                    Sex_DL = Bootstrap.StringTable.Get(-1285392142 ^ -1285391582);
                }
                else if (sexBytes[0] == 50)
                {
                    Sex_DL = Bootstrap.StringTable.Get(-1174526753 ^ -1174526199);
                }
                else if (sexBytes[0] == 77)
                {
                    Sex_DL = Bootstrap.StringTable.Get(unchecked(-(-541342990)) ^ 541343454);
                }
                else if (sexBytes[0] == 70)
                {
                    Sex_DL = Bootstrap.StringTable.Get(118110826 ^ 118110652);
                }
                else if (sexBytes[0] == 57)
                {
                    Sex_DL = Bootstrap.StringTable.Get(unchecked(1620230286 - 238128365) ^ 1382101117);
                }
                else
                {
                    Sex_DL = "";
                }

                heightBytes[0] = work[30];
                heightBytes[1] = work[31];
                heightBytes[2] = work[32];
                heightBytes[3] = NullTerminator;
                Height_DL = ToTrimmedString(heightBytes);

                weightBytes[0] = work[33];
                weightBytes[1] = work[34];
                weightBytes[2] = work[35];
                weightBytes[3] = NullTerminator;
                Wt_DL = ToTrimmedString(weightBytes);

                hairBytes[0] = work[36];
                hairBytes[1] = work[37];
                hairBytes[2] = work[38];
                hairBytes[3] = NullTerminator;
                Hair_DL = ToTrimmedString(hairBytes);

                eyeBytes[0] = work[39];
                eyeBytes[1] = work[40];
                eyeBytes[2] = work[41];
                eyeBytes[3] = NullTerminator;
                Eye_DL = ToTrimmedString(eyeBytes);
            }
            else
            {
                Problem |= 512; /* If Exp is null */
            }

            return Problem;
        }

        /// <summary>
        /// Checks a fixed-offset layout: the licence number at 20–29, the name at 30–57 into
        /// nameBuffer, the birth date at 58–65 and the expiry at 75–82, each date checked against a
        /// looked-up pattern. Any failed pattern marks the data unrecognised and stops.
        /// </summary>
        private static int ParseNumericLayout(byte[] data, string text)
        {
            Problem = 0;
            byte[] dateBytes = new byte[40];
            byte[] dlBytes = new byte[15];

            State_DL = Bootstrap.StringTable.Get(-141353211 ^ -141353377);
            Country_DL = Bootstrap.StringTable.Get(345057769 ^ 345058087);

            int pos = 20;
            // Ten licence bytes; this pattern test also decides whether the data is this layout at
            // all.
            Array.Copy(data, pos, dlBytes, 0, 10);
            string fieldValue = ToTrimmedString(dlBytes);
            Regex pattern = new Regex(Bootstrap.StringTable.Get(-318749299 ^ -318749403));
            Match match = pattern.Match(fieldValue);
            if (match.Success)
            {
                notRecognized = false;
            }
            else
            {
                notRecognized = true;
                return Problem;
            }

            Dl_DL = ToTrimmedString(dlBytes);

            pos = 30;
            int datePos = 58;

            // 28 name bytes go to nameBuffer for Parse417 to split, and 30 bytes from offset 58
            // hold both dates.
            Array.Copy(data, pos, nameBuffer, 0, 28);
            Array.Copy(data, datePos, dateBytes, 0, 30);

            // The first eight bytes of the date block are the birth date.
            dobBuffer[0] = dateBytes[0];
            dobBuffer[1] = dateBytes[1];
            dobBuffer[2] = dateBytes[2];
            dobBuffer[3] = dateBytes[3];
            dobBuffer[4] = dateBytes[4];
            dobBuffer[5] = dateBytes[5];
            dobBuffer[6] = dateBytes[6];
            dobBuffer[7] = dateBytes[7];
            dobBuffer[8] = 0;

            fieldValue = ToTrimmedString(dobBuffer);
            pattern = new Regex(Bootstrap.StringTable.Get(~560163261 ^ -560163094));
            match = pattern.Match(fieldValue);
            if (match.Success)
            {
                notRecognized = false;
            }
            else
            {
                notRecognized = true;
                return Problem;
            }

            // Bytes 17–24 of the date block, data offsets 75–82, are the expiry.
            expBuffer[0] = dateBytes[17];
            expBuffer[1] = dateBytes[18];
            expBuffer[2] = dateBytes[19];
            expBuffer[3] = dateBytes[20];
            expBuffer[4] = dateBytes[21];
            expBuffer[5] = dateBytes[22];
            expBuffer[6] = dateBytes[23];
            expBuffer[7] = dateBytes[24];
            expBuffer[8] = 0;

            fieldValue = ToTrimmedString(expBuffer);
            pattern = new Regex(Bootstrap.StringTable.Get(267556287 ^ 267556119));
            match = pattern.Match(fieldValue);
            if (match.Success)
            {
                notRecognized = false;
            }
            else
            {
                notRecognized = true;
                return Problem;
            }

            return Problem;
        }

        /// <summary>
        /// Reads the trimmed text as base-32 digits, '0'–'9' worth 0–9 and 'A'–'V' worth 10–31,
        /// most significant first: '1A' gives 1×32 + 10 = 42. Any other character makes the whole
        /// result 0, which callers treat as invalid.
        /// </summary>
        private static UInt64 DecodeBase32(byte[] data)
        {
            // The sum is kept as a double and cast at the end; six digits reach at most 32^6 − 1 =
            // 1073741823.
            double value = 0;
            int i = 0;
            string text = ToTrimmedString(data);

            // The loop indexes data from 0 for as many characters as the trimmed text holds, so a
            // leading space in the bytes yields 0.
            for (i = 0; i < text.Length; i++)
            {
                if (((data[i] >= 0x30) && (data[i] <= 0x39)) ||
                ((data[i] >= 0x41) && (data[i] <= 0x56)))
                {
                    if ((data[i] >= 0x30) && (data[i] <= 0x39))
                    {
                        value = (value * 32) + (data[i] - 0x30);
                    }
                    else
                    {
                        value = (value * 32) + (data[i] - 0x41 + 10);
                    }
                }
                else
                {
                    return 0;
                }
            }

            return (UInt64)value;
        }

        /// <summary>
        /// Scans the shared nameBuffer directly, as both callers pass that array, for '$', ',' and
        /// '@' within 35 bytes or up to the first zero, and stores and returns the separator. '$'
        /// or ',' wins only when it is the sole one of the three present, '@' when neither '$' nor
        /// ',' is; everything else gives a space, e.g. a name with both '$' and ','.
        /// </summary>
        private static char DetectNameSeparator(byte[] data)
        {
            bool hasDollar = false;
            bool hasComma = false;
            bool hasAt = false;
            int i = 0;

            i = 0;
            for (; i < 35; i++)
            {
                if (nameBuffer[i] == 0x24)
                {
                    hasDollar = true;
                    break;
                }
                if (nameBuffer[i] == NullTerminator) /* terminator */
                {
                    break;
                }
            }

            i = 0;
            for (; i < 35; i++)
            {
                if (nameBuffer[i] == 0x2c)
                {
                    hasComma = true;
                    break;
                }
                if (nameBuffer[i] == NullTerminator) /* terminator */
                {
                    break;
                }
            }

            i = 0;
            for (; i < 35; i++)
            {
                if (nameBuffer[i] == 0x40)
                {
                    hasAt = true;
                    break;
                }
                if (nameBuffer[i] == NullTerminator) /* terminator */
                {
                    break;
                }
            }

            // Space is the default whenever the marks found don't settle on one separator.
            nameSeparator = ' ';
            if ((hasDollar == true) && (hasComma == false) && (hasAt == false))
            {
                nameSeparator = '$';
            }
            else if ((hasDollar == false) && (hasComma == true) && (hasAt == false))
            {
                nameSeparator = ',';
            }
            else if ((hasDollar == false) && (hasComma == false))
            {
                if (hasAt == true)
                {
                    nameSeparator = '@';
                }
            }

            return nameSeparator;
        }

        /// <summary>
        /// Splits a zero-terminated name at the separator into up to four parts and assigns them to
        /// First_DL, Mid_DL, Last_DL and Title_DL by order: 0 and 2 read the last name first, 1 the
        /// first name first, and 3 first name first with the last name in the fourth part. Returns
        /// 0 on success and 1 when the parts present don't fit the order, leaving the fields
        /// untouched.
        /// </summary>
        private static int SplitName(byte[] data, int order, char separator)
        {
            byte[] firstBytes = new byte[20];
            byte[] middleBytes = new byte[20];
            byte[] lastBytes = new byte[20];
            byte[] titleBytes = new byte[10];
            // Each part holds up to 35 bytes; a part counts as empty when its first byte is zero.
            byte[,] parts = new byte[4, 35]; /* Multidimensional Array, size 4,35 */
            int k;
            int i;
            int partStart;
            int failed = 1;
            int ok = 0;

            parts[0, 0] = NullTerminator;
            parts[1, 0] = NullTerminator;
            parts[2, 0] = NullTerminator;
            parts[3, 0] = NullTerminator;

            // Arrays longer than 40 bytes are refused with 1.
            if (data.Length > 40) /* if greater than 40, return problem because thats too long */
            {
                return failed;
            }

            k = 0;
            partStart = 0;
            string nameText = ToTrimmedString(data);
            // The scan runs one byte past the trimmed length, capped by the array, so the byte
            // just after the text is copied into the last part too.
            for (i = 0; i <= nameText.Length && i < data.Length; i++)
            {
                if (data[i] != separator)
                {
                    parts[k, i - partStart] = data[i];
                }
                else if (data[i] == separator)
                {
                    // Each separator ends the current part and starts the next one at the
                    // following byte; a fourth separator always ends the scan, since data[i]
                    // equals the separator in this branch, so text after it is ignored.
                    parts[k, i - partStart] = NullTerminator;
                    k++;

                    if ((k >= 4) && ((data[i + 1] == separator) || (data[i + 1] == 0x20) ||
                        (data[i + 1] == NullTerminator)
                        || (data[i] == separator)))
                    {
                        break;
                    }
                    else if (k >= 4)
                    {
                        return Problem;
                    }
                    else
                    {
                        partStart = i + 1;
                    }
                }
            }

            // Order 0: 'DOE,JANE,ANN' gives last 'DOE', first 'JANE', middle 'ANN'; four parts
            // 'DOE,JR,JANE,ANN' put 'JR' in Title_DL. A single part fails because no first name
            // follows.
            if (order == 0)
            {
                if (parts[0, 0] == NullTerminator)
                {
                    lastBytes[0] = NullTerminator;
                    return failed;
                }
                else
                {
                    k = 0;
                    for (; k < lastBytes.Length; k++)
                    {
                        lastBytes[k] = parts[0, k];
                    }
                    // With no third part the name must have two parts, last and first; middle and
                    // title are emptied.
                    if (parts[2, 0] == NullTerminator)
                    {
                        if (parts[1, 0] != NullTerminator)
                        {
                            k = 0;
                            for (; k < firstBytes.Length; k++)
                            {
                                firstBytes[k] = parts[1, k];
                            }

                            middleBytes[0] = NullTerminator;
                            titleBytes[0] = NullTerminator;

                            First_DL = ToTrimmedString(firstBytes);
                            Mid_DL = ToTrimmedString(middleBytes);
                            Last_DL = ToTrimmedString(lastBytes);
                            Title_DL = ToTrimmedString(titleBytes);

                            return ok;
                        }
                        else
                        {
                            return failed;
                        }
                    }
                    else
                    {
                        if (parts[3, 0] == NullTerminator)
                        {
                            if ((parts[1, 0] != NullTerminator) && (parts[2, 0] != NullTerminator))
                            {
                                k = 0;
                                for (; k < firstBytes.Length; k++)
                                {
                                    firstBytes[k] = parts[1, k];
                                }
                                k = 0;
                                for (; k < middleBytes.Length; k++)
                                {
                                    middleBytes[k] = parts[2, k];
                                }

                                titleBytes[0] = NullTerminator;

                                First_DL = ToTrimmedString(firstBytes);
                                Mid_DL = ToTrimmedString(middleBytes);
                                Last_DL = ToTrimmedString(lastBytes);
                                Title_DL = ToTrimmedString(titleBytes);
                                return ok;
                            }
                            else
                            {
                                return failed;
                            }
                        }
                        else
                        {
                            // Four parts require every one to be present.
                            if ((parts[1, 0] != NullTerminator) && (parts[2, 0] != NullTerminator)
                                && (parts[3, 0] != NullTerminator))
                            {
                                k = 0;
                                for (; k < titleBytes.Length; k++)
                                {
                                    titleBytes[k] = parts[1, k];
                                }

                                k = 0;
                                for (; k < firstBytes.Length; k++)
                                {
                                    firstBytes[k] = parts[2, k];
                                }

                                k = 0;
                                for (; k < middleBytes.Length; k++)
                                {
                                    middleBytes[k] = parts[3, k];
                                }

                                First_DL = ToTrimmedString(firstBytes);
                                Mid_DL = ToTrimmedString(middleBytes);
                                Last_DL = ToTrimmedString(lastBytes);
                                Title_DL = ToTrimmedString(titleBytes);
                                return ok;
                            }
                            else
                            {
                                return failed;
                            }
                        }
                    }
                }
            }
            else if (order == 1)
            {
                // Order 1: 'JANE ANN DOE' gives first 'JANE', middle 'ANN', last 'DOE'; a fourth
                // part becomes the title and a single part fails.
                if (parts[0, 0] == NullTerminator)
                {
                    firstBytes[0] = NullTerminator;
                    return failed;
                }
                else
                {
                    k = 0;
                    for (; k < firstBytes.Length; k++)
                    {
                        firstBytes[k] = parts[0, k];
                    }
                    if (parts[2, 0] == NullTerminator)
                    {
                        if (parts[1, 0] != NullTerminator)
                        {
                            k = 0;
                            for (; k < lastBytes.Length; k++)
                            {
                                lastBytes[k] = parts[1, k];
                            }

                            middleBytes[0] = NullTerminator;
                            titleBytes[0] = NullTerminator;

                            First_DL = ToTrimmedString(firstBytes);
                            Mid_DL = ToTrimmedString(middleBytes);
                            Last_DL = ToTrimmedString(lastBytes);
                            Title_DL = ToTrimmedString(titleBytes);

                            return ok;
                        }
                        else
                        {
                            return failed;
                        }
                    }
                    else
                    {
                        if (parts[3, 0] == NullTerminator)
                        {
                            if ((parts[1, 0] != NullTerminator) && (parts[2, 0] != NullTerminator))
                            {
                                k = 0;
                                for (; k < middleBytes.Length; k++)
                                {
                                    middleBytes[k] = parts[1, k];
                                }
                                k = 0;
                                for (; k < lastBytes.Length; k++)
                                {
                                    lastBytes[k] = parts[2, k];
                                }

                                titleBytes[0] = NullTerminator;

                                First_DL = ToTrimmedString(firstBytes);
                                Mid_DL = ToTrimmedString(middleBytes);
                                Last_DL = ToTrimmedString(lastBytes);
                                Title_DL = ToTrimmedString(titleBytes);
                                return ok;
                            }
                            else
                            {
                                return failed;
                            }
                        }
                        else
                        {
                            if ((parts[1, 0] != NullTerminator) && (parts[2, 0] != NullTerminator)
                                && (parts[3, 0] != NullTerminator))
                            {
                                k = 0;
                                for (; k < middleBytes.Length; k++)
                                {
                                    middleBytes[k] = parts[1, k];
                                }

                                k = 0;
                                for (; k < lastBytes.Length; k++)
                                {
                                    lastBytes[k] = parts[2, k];
                                }

                                k = 0;
                                for (; k < titleBytes.Length; k++)
                                {
                                    titleBytes[k] = parts[3, k];
                                }

                                First_DL = ToTrimmedString(firstBytes);
                                Mid_DL = ToTrimmedString(middleBytes);
                                Last_DL = ToTrimmedString(lastBytes);
                                Title_DL = ToTrimmedString(titleBytes);
                                return ok;
                            }
                            else
                            {
                                return failed;
                            }
                        }
                    }
                }
            }
            else if (order == 2)
            {
                // Order 2 reads two and three parts as order 0 does, but with four parts the
                // fourth is the title: 'DOE,JANE,ANN,JR'.
                if (parts[0, 0] == NullTerminator)
                {
                    lastBytes[0] = NullTerminator;
                    return failed;
                }
                else
                {
                    k = 0;
                    for (; k < lastBytes.Length; k++)
                    {
                        lastBytes[k] = parts[0, k];
                    }
                    if (parts[2, 0] == NullTerminator)
                    {
                        if (parts[1, 0] != NullTerminator)
                        {
                            k = 0;
                            for (; k < firstBytes.Length; k++)
                            {
                                firstBytes[k] = parts[1, k];
                            }

                            middleBytes[0] = NullTerminator;
                            titleBytes[0] = NullTerminator;
                            First_DL = ToTrimmedString(firstBytes);
                            Mid_DL = ToTrimmedString(middleBytes);
                            Last_DL = ToTrimmedString(lastBytes);
                            Title_DL = ToTrimmedString(titleBytes);

                            return ok;
                        }
                        else
                        {
                            return failed;
                        }
                    }
                    else
                    {
                        if (parts[3, 0] == NullTerminator)
                        {
                            if ((parts[1, 0] != NullTerminator) && (parts[2, 0] != NullTerminator))
                            {
                                k = 0;
                                for (; k < firstBytes.Length; k++)
                                {
                                    firstBytes[k] = parts[1, k];
                                }
                                k = 0;
                                for (; k < middleBytes.Length; k++)
                                {
                                    middleBytes[k] = parts[2, k];
                                }

                                titleBytes[0] = NullTerminator;

                                First_DL = ToTrimmedString(firstBytes);
                                Mid_DL = ToTrimmedString(middleBytes);
                                Last_DL = ToTrimmedString(lastBytes);
                                Title_DL = ToTrimmedString(titleBytes);
                                return ok;
                            }
                            else
                            {
                                return failed;
                            }
                        }
                        else
                        {
                            if ((parts[1, 0] != NullTerminator) && (parts[2, 0] != NullTerminator)
                                && (parts[3, 0] != NullTerminator))
                            {
                                k = 0;
                                for (; k < firstBytes.Length; k++)
                                {
                                    firstBytes[k] = parts[1, k];
                                }

                                k = 0;
                                for (; k < middleBytes.Length; k++)
                                {
                                    middleBytes[k] = parts[2, k];
                                }

                                k = 0;
                                for (; k < titleBytes.Length; k++)
                                {
                                    titleBytes[k] = parts[3, k];
                                }

                                First_DL = ToTrimmedString(firstBytes);
                                Mid_DL = ToTrimmedString(middleBytes);
                                Last_DL = ToTrimmedString(lastBytes);
                                Title_DL = ToTrimmedString(titleBytes);
                                return ok;
                            }
                            else
                            {
                                return failed;
                            }
                        }
                    }
                }
            }
            else if (order == 3)
            {
                // Order 3: the first part is the first name and the fourth the last name, both
                // required, while parts two and three, middle name and title, may each be empty,
                // e.g. 'JANE,,,DOE'.
                if (parts[0, 0] == NullTerminator)
                {
                    firstBytes[0] = NullTerminator;
                    return failed;
                }
                else
                {
                    k = 0;
                    for (; k < firstBytes.Length; k++)
                    {
                        firstBytes[k] = parts[0, k];
                    }

                    if (parts[3, 0] == NullTerminator)
                    {
                        lastBytes[0] = NullTerminator;
                        return failed;
                    }
                    else
                    {
                        k = 0;
                        for (; k < lastBytes.Length; k++)
                        {
                            lastBytes[k] = parts[3, k];
                        }

                        if ((parts[1, 0] == NullTerminator) && (parts[2, 0] == NullTerminator))
                        {
                            titleBytes[0] = NullTerminator;
                            middleBytes[0] = NullTerminator;

                            First_DL = ToTrimmedString(firstBytes);
                            Mid_DL = ToTrimmedString(middleBytes);
                            Last_DL = ToTrimmedString(lastBytes);
                            Title_DL = ToTrimmedString(titleBytes);
                            return ok;
                        }
                        else
                        {
                            if ((parts[1, 0] != NullTerminator) && (parts[2, 0] == NullTerminator))
                            {
                                k = 0;
                                for (; k < middleBytes.Length; k++)
                                {
                                    middleBytes[k] = parts[1, k];
                                }

                                titleBytes[0] = NullTerminator;

                                First_DL = ToTrimmedString(firstBytes);
                                Mid_DL = ToTrimmedString(middleBytes);
                                Last_DL = ToTrimmedString(lastBytes);
                                Title_DL = ToTrimmedString(titleBytes);
                                return ok;
                            }
                            else
                            {
                                if ((parts[1, 0] != NullTerminator) && (parts[2, 0] != NullTerminator))
                                {
                                    k = 0;
                                    for (; k < middleBytes.Length; k++)
                                    {
                                        middleBytes[k] = parts[1, k];
                                    }
                                    k = 0;
                                    for (; k < titleBytes.Length; k++)
                                    {
                                        titleBytes[k] = parts[2, k];
                                    }

                                    First_DL = ToTrimmedString(firstBytes);
                                    Mid_DL = ToTrimmedString(middleBytes);
                                    Last_DL = ToTrimmedString(lastBytes);
                                    Title_DL = ToTrimmedString(titleBytes);
                                    return ok;
                                }
                                else
                                {
                                    if ((parts[1, 0] == NullTerminator) && (parts[2, 0] != NullTerminator))
                                    {
                                        middleBytes[0] = NullTerminator;

                                        k = 0;
                                        for (; k < titleBytes.Length; k++)
                                        {
                                            titleBytes[k] = parts[2, k];
                                        }

                                        First_DL = ToTrimmedString(firstBytes);
                                        Mid_DL = ToTrimmedString(middleBytes);
                                        Last_DL = ToTrimmedString(lastBytes);
                                        Title_DL = ToTrimmedString(titleBytes);
                                        return ok;
                                    }
                                    else
                                    {
                                        return failed;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // An order outside 0 to 3 arrives here and sets all four fields from empty buffers,
            // returning 0.
            First_DL = ToTrimmedString(firstBytes);
            Mid_DL = ToTrimmedString(middleBytes);
            Last_DL = ToTrimmedString(lastBytes);
            Title_DL = ToTrimmedString(titleBytes);
            return ok;
        }

        /// <summary>
        /// Splits a year-first date: '19850314' gives year '1985' and month-day '0314'. Returns 0
        /// only when the year starts with '19' or '20', but copies the bytes either way.
        /// </summary>
        private static int SplitYearFirstDate(byte[] data, byte[] year, byte[] monthDay)
        {
            int i = 0;

            i = 0;
            for (; i < 4; i++)
            {
                year[i] = data[i];
            }

            i = 4;
            // Five bytes are copied and the fifth is then overwritten with the terminator, so
            // month-day keeps four characters.
            for (; i < 9; i++)
            {
                monthDay[i - 4] = data[i];
            }

            year[4] = NullTerminator;
            monthDay[4] = NullTerminator;

            if (((year[0] == 49) && (year[1] == 57)) || ((year[0] == 50) && (year[1] == 48)))
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Splits MM-DD-YYYY: '03-14-1985' gives year '1985' and month-day '0314', skipping the
        /// dashes at 2 and 5. The return value checks only the year's first two characters.
        /// </summary>
        private static int SplitDashedDate(byte[] data, byte[] year, byte[] monthDay)
        {
            year[0] = data[6];
            year[1] = data[7];
            year[2] = data[8];
            year[3] = data[9];

            monthDay[0] = data[0];
            monthDay[1] = data[1];
            monthDay[2] = data[3];
            monthDay[3] = data[4];

            year[4] = NullTerminator;
            monthDay[4] = NullTerminator;

            if (((year[0] == 49) && (year[1] == 57)) || ((year[0] == 50) && (year[1] == 48)))
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Splits MMDDYYYY: '03141985' gives year '1985' and month-day '0314', with the same year
        /// test as the other splitters.
        /// </summary>
        private static int SplitMonthDayDate(byte[] data, byte[] year, byte[] monthDay)
        {
            year[0] = data[4];
            year[1] = data[5];
            year[2] = data[6];
            year[3] = data[7];

            monthDay[0] = data[0];
            monthDay[1] = data[1];
            monthDay[2] = data[2];
            monthDay[3] = data[3];

            year[4] = NullTerminator;
            monthDay[4] = NullTerminator;

            if (((year[0] == 49) && (year[1] == 57)) || ((year[0] == 50) && (year[1] == 48)))
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Rewrites MM-DD-YYYY as YYYYMMDD: '03-14-2027' becomes '20270314'. The first 11 bytes are
        /// copied aside first because callers pass one array as both source and target, and the
        /// rewrite would otherwise overwrite bytes it still needs.
        /// </summary>
        private static int ReorderDashedDate(byte[] data, byte[] target)
        {
            int i = 0;
            byte[] copy = new byte[15];

            i = 0;
            for (; i < 11; i++)
            {
                copy[i] = data[i];
            }

            target[0] = copy[6];
            target[1] = copy[7];
            target[2] = copy[8];
            target[3] = copy[9];
            target[4] = copy[0];
            target[5] = copy[1];
            target[6] = copy[3];
            target[7] = copy[4];
            target[8] = NullTerminator;

            // The reorder happens in any case; the result only reports whether dashes sat at
            // positions 2 and 5.
            if ((copy[2] == 45) && (copy[5] == 45))
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Rewrites MMDDYYYY as YYYYMMDD through a copy of the first nine bytes, for the same
        /// in-place reason: '03142027' becomes '20270314'. Returns 0 when the result starts with
        /// '19' or '20'.
        /// </summary>
        private static int ReorderMonthDayDate(byte[] data, byte[] target)
        {
            int i = 0;
            byte[] copy = new byte[15];

            i = 0;
            for (; i < 9; i++)
            {
                copy[i] = data[i];
            }

            target[0] = copy[4];
            target[1] = copy[5];
            target[2] = copy[6];
            target[3] = copy[7];
            target[4] = copy[0];
            target[5] = copy[1];
            target[6] = copy[2];
            target[7] = copy[3];
            target[8] = NullTerminator;

            if (((target[0] == 49) && (target[1] == 57)) || ((target[0] == 50) && (target[1] == 48)))
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Turns a month abbreviation at data[pos] into two ASCII digits in month[0..1], using the
        /// first letter and, where needed, the second or third: 'APR' gives '04', 'JUL' '07', 'JUN'
        /// '06', 'MAR' '03', 'MAY' '05'. Returns 1 when the following letters match no month.
        /// </summary>
        private static int MonthFromName(byte[] data, byte[] month, int pos)
        {
            int error = 0;
            month[0] = NullTerminator;

            Byte letter = data[pos];
            switch (letter)
            {
                case 65: /* A */
                    if (data[pos + 1] == 0x50) /* P */
                    {
                        month[0] = 48;
                        month[1] = 0x34;
                    }
                    else
                        if (data[pos + 1] == 0x55) /* U */
                    {
                        month[0] = 48;
                        month[1] = 0x38;
                    }
                    else
                    {
                        error = 1;
                    }
                    break;
                case 68: /* D */
                    if (data[pos + 1] == 0x45) /* E */
                    {
                        month[0] = 0x31;
                        month[1] = 0x32;
                    }
                    else
                    {
                        error = 1;
                    }
                    break;
                case 70: /* F */
                    if (data[pos + 1] == 0x45) /* E */
                    {
                        month[0] = 0x30;
                        month[1] = 0x32;
                    }
                    else
                    {
                        error = 1;
                    }
                    break;
                case 74: /* J */
                    if (data[pos + 1] == 0x41) /* A */
                    {
                        month[0] = 0x30;
                        month[1] = 0x31;
                    }
                    else
                        if (data[pos + 1] == 0x55) /* U */
                    {
                        if (data[pos + 2] == 0x4C) /* L */
                        {
                            month[0] = 0x30;
                            month[1] = 0x37;
                        }
                        else if (data[pos + 2] == 0x4E) /* N */
                        {
                            month[0] = 0x30;
                            month[1] = 0x36;
                        }
                        else
                        {
                            error = 1;
                        }
                    }
                    else
                    {
                        error = 1;
                    }
                    break;
                // 'K', 'L' and any first letter without a case return 0 yet leave month[0] zero,
                // so the caller's date ends early.
                case 75: /* K */
                    break;
                case 76: /* L */
                    break;
                // Only the third letter is checked for 'M', to tell March from May.
                case 77: /* M */
                    if (data[pos + 2] == 0x52) /* R */
                    {
                        month[0] = 0x30;
                        month[1] = 0x33;
                    }
                    else if (data[pos + 2] == 0x59) /* Y */
                    {
                        month[0] = 0x30;
                        month[1] = 0x35;
                    }
                    else
                    {
                        error = 1;
                    }
                    break;
                case 78: /* N */
                    if (data[pos + 1] == 0x4F) /* O */
                    {
                        month[0] = 0x31;
                        month[1] = 0x31;
                    }
                    else
                    {
                        error = 1;
                    }
                    break;
                case 79: /* O */
                    if (data[pos + 1] == 0x43) /* C */
                    {
                        month[0] = 0x31;
                        month[1] = 0x30;
                    }
                    else
                    {
                        error = 1;
                    }
                    break;
                case 83: /* S */
                    if (data[pos + 1] == 0x45) /* E */
                    {
                        month[0] = 0x30;
                        month[1] = 0x39;
                    }
                    else
                    {
                        error = 1;
                    }
                    break;
            }

            return error;
        }

        /// <summary>
        /// Splits a date with a month name at given positions into year and month-day: with
        /// positions (3, 0, 7), '14-MAR-1985' gives '1985' and '0314'. The year must start with '1'
        /// or '2'; on any failure both outputs are emptied and 1 is returned.
        /// </summary>
        private static int SplitMonthNameDate(byte[] data, byte[] year, byte[] monthDay, int monthPos, int dayPos, int yearPos)
        {
            int error = 0;
            int monthError = 0;

            year[0] = NullTerminator;
            monthDay[0] = NullTerminator;

            year[0] = data[yearPos];
            year[1] = data[yearPos + 1];
            year[2] = data[yearPos + 2];
            year[3] = data[yearPos + 3];
            year[4] = NullTerminator;
            if ((year[0] != 0x32) && (year[0] != 0x31))
            {
                error = 1;
                year[0] = NullTerminator;
                monthDay[0] = NullTerminator;
                return error;
            }

            monthError = MonthFromName(data, monthDay, monthPos);
            if (monthError == 1)
            {
                error = 1; /* an error */
                year[0] = NullTerminator;
                monthDay[0] = NullTerminator;
                return error;
            }

            // The month digits are already in monthDay[0..1], so the day fills positions 2 and 3.
            monthDay[2] = data[dayPos];
            monthDay[3] = data[dayPos + 1];
            monthDay[4] = NullTerminator;

            return error;
        }

        /// <summary>
        /// Rewrites a month-name date as YYYYMMDD, e.g. '14-MAR-2027' with positions (3, 0, 7)
        /// becomes '20270314'. Both checks come before any write, so on failure target keeps its
        /// old bytes.
        /// </summary>
        private static int ReorderMonthNameDate(byte[] data, byte[] target, int monthPos, int dayPos, int yearPos)
        {
            int error = 0;
            byte[] copy = new byte[15];
            byte[] month = new byte[10];
            int i = 0;

            if ((data[yearPos] != 0x32) && (data[yearPos] != 0x31))
            {
                error = 1;
                return error;
            }

            // The source is copied aside because callers pass the same array as target.
            i = 0;
            for (; i < 11; i++)
            {
                copy[i] = data[i];
            }

            i = MonthFromName(data, month, monthPos);
            if (i == 1)
            {
                error = 1;
                return error;
            }

            target[4] = month[0];
            target[5] = month[1];

            target[0] = copy[yearPos];
            target[1] = copy[yearPos + 1];
            target[2] = copy[yearPos + 2];
            target[3] = copy[yearPos + 3];

            target[6] = copy[dayPos];
            target[7] = copy[dayPos + 1];

            target[8] = NullTerminator;

            return error;
        }

        /// <summary>
        /// Copies bytes before the first occurrence of a looked-up entry unchanged and substitutes
        /// the rest through the table, in groups of four counted from that point. The result is a
        /// 2000-byte array with bytes at the same offsets as in the input, plus one newline written
        /// before another entry.
        /// </summary>
        private static byte[] TranslateAnsi(byte[] data)
        {
            /*
            translation table indexed by character code: column 0 is used for the first three
            characters of each group of four, column 1 for the fourth
            */
            byte[,] table = new byte[,] {{0,0},{13,1},{2,2},{3,3},{4,4},{5,5},{10,6},{7,7},{8,8},{9,9},{10,10},{11,11},{12,12},
                {13,13},{14,14},{15,15},{16,16},{17,17},{18,18},{19,19},{20,20},{21,21},{22,22},{23,23},{24,24},{25,13},
                {26,26},{27,27},{28,28},{29,29},{30,10},{31,31},{32,52},{33,53},{34,54},{35,55},{36,48},{37,49},
                {38,50},{39,51},{40,40},{41,41},{42,42},{43,43},{32,56},{45,57},{46,58},{47,59},{60,36},{61,37},{62,38},{63,39},
                {56,32},{57,33},{58,34},{59,35},{52,51},{53,54},{54,58},{55,59},{48,60},{49,61},{50,62},{51,63},{76,84},
                {77,85},{78,86},{79,87},{72,80},{73,81},{74,82},{75,83},{68,72},{69,73},{70,74},{71,75},{64,88},{65,89},
                {66,90},{67,91},{80,68},{81,69},{82,70},{83,71},{88,64},{89,65},{90,66},{91,67},{84,76},{85,77},{86,78},
                {87,79},{80,72},{81,73},{82,74},{83,75},{96,96},{97,97},{98,98},{99,99},{100,100},{101,101},{102,102}, {103,103},{104,104},{105,105},{106,106},{107,107},{108,108},{109,109},{110,110},{111,111},{112,112},{113,113},{114,114},
                {115,115},{116,116},{117,117},{118,118},{119,119},{120,120},{121,121},{122,122},{123,123},{124,124},{125,125},{126,126},{127,127} };

            // Default sizes: a 200-byte tail, and a 2000-byte result matching dataBuffer.
            byte[] translated = new byte[300];
            byte[] tail = new byte[200];
            byte[] result = new byte[2000];
            string text = "";
            int index = 0;
            int code = 0;

            text = new System.Text.ASCIIEncoding().GetString(data, 0, data.Length);
            // Everything from tailStart to the end of the data forms the tail.
            int tailStart = text.IndexOf(Bootstrap.StringTable.Get(16482078 ^ 16482078));
            int tailLength = data.Length - tailStart;
            // A tail over 200 bytes gets buffers rounded up to a multiple of four, e.g. 205 bytes
            // become 208, so the last group of four has room.
            if (tailLength > tail.Length)
            {
                tail = new byte[(tailLength + 3) / 4 * 4];
                translated = new byte[tail.Length];
            }

            Array.Copy(data, tailStart, tail, 0, tailLength);
            Array.Copy(data, 0, result, 0, tailStart);

            // The loop walks the whole tail buffer, including the zero padding past the data, four
            // bytes per pass.
            for (; index <= (tail.Length - 2); index++) /* four characters are handled per pass */
            {
                object value = tail.GetValue(index); /* the character to change */
                // GetHashCode of a boxed byte is the byte's own value, so it serves as the table
                // row.
                code = value.GetHashCode(); /* its numeric value */
                object mapped = table.GetValue(code, 0); /* look it up in the table */
                translated.SetValue(mapped, index); /* place it into the new array */
                index++; /* second character */
                value = tail.GetValue(index);
                code = value.GetHashCode();
                mapped = table.GetValue(code, 0);
                translated.SetValue(mapped, index);
                index++; /* third character */
                value = tail.GetValue(index);
                code = value.GetHashCode();
                mapped = table.GetValue(code, 0);
                translated.SetValue(mapped, index);
                index++; /* fourth character */
                value = tail.GetValue(index);
                code = value.GetHashCode();
                // The fourth byte of each group is looked up in column 1 instead of column 0.
                mapped = table.GetValue(code, 1); /* use column 1 for the fourth character */
                translated.SetValue(mapped, index);
            }
            // Only tailLength substituted bytes are copied back, so the padding's results are
            // dropped.
            Array.Copy(translated, 0, result, tailStart, tailLength);

            byte newLine = 0x0a; /* New Line */
            // The newline goes one byte before the first occurrence of another entry, and only
            // when that occurrence is past index 0.
            int pos = text.IndexOf(Bootstrap.StringTable.Get(-1428040175 ^ -1428040205));
            if (pos > 0)
            {
                pos = pos - 1;
                result.SetValue(newLine, pos);
            }

            return result;
        }

        /// <summary>
        /// Decrypts the payload with DES in ECB mode with zero padding and returns the plaintext in
        /// a 2000-byte array; on any exception it marks the data unrecognised and returns null.
        /// </summary>
        private static byte[] DecryptAamva(byte[] data)
        {

            // ECB mode does not use the IV, so this zero block has no effect on the output.
            byte[] iv = new byte[8];
            byte[] key = Encoding.ASCII.GetBytes("PLACEHLD");

            // DES works on 8-byte blocks, so the input is cut to whole blocks: 50 bytes become 48
            // and the last 2 are dropped.
            int blockLength = (data.Length / 8) * 8;
            byte[] cipherBytes = new byte[blockLength];
            Array.Copy(data, cipherBytes, blockLength);

            try
            {
                MemoryStream stream = new MemoryStream(cipherBytes);
                var des = System.Security.Cryptography.DES.Create();
                des.Mode = System.Security.Cryptography.CipherMode.ECB;
                des.Padding = PaddingMode.Zeros;
                des.IV = iv;
                des.Key = key;
                CryptoStream decryptor = new CryptoStream(stream, des.CreateDecryptor(), CryptoStreamMode.Read);
                // The plaintext is read back into cipherBytes, the same array the MemoryStream was
                // built over, so stream.ToArray below returns the array as it stands after this
                // Read.
                decryptor.Read(cipherBytes, 0, cipherBytes.Length);
                byte[] plain = stream.ToArray();

                // Longer plaintext is cut to 2000 bytes and shorter plaintext is followed by
                // zeros.
                byte[] result = new byte[2000];
                Array.Copy(plain, result, Math.Min(plain.Length, result.Length));
                stream.Close();
                decryptor.Close();

                return (result);
            }
            catch
            {
                notRecognized = true;
                return null;
            }
        }

        /// <summary>
        /// Builds a string up to the first zero byte, replacing every control byte below 32 with a
        /// space in the caller's array as it goes, then trims both ends. Example: bytes 'A', 9,
        /// 'B', 0 leave the array as 'A', space, 'B', 0 and return 'A B'. Shared buffers such as
        /// dataBuffer and dobBuffer get this rewrite too.
        /// </summary>
        private static string ToTrimmedString(byte[] data)
        {
            string result = "";

            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] == 0) /* break at a NULL terminator */
                {
                    break;
                }

                if (data[i] < 32)
                {
                    data[i] = 32;
                }

                result = result + (char)data[i];
            }

            result = result.Trim();
            return (result);
        }

        /// <summary>
        /// Copies at most length bytes, stopping at the first zero, with no trimming and no
        /// control-byte changes; a length beyond the array is limited to the array.
        /// </summary>
        private static string ToText(byte[] data, int length)
        {
            string result = "";

            for (int i = 0; i < length && i < data.Length; i++)
            {
                if (data[i] == 0) /* break at a NULL terminator */
                {
                    break;
                }

                result = result + (char)data[i];
            }
            return (result);
        }

        /// <summary>
        /// Stops at the first zero or control byte instead of replacing it, trims, and leaves the
        /// array unchanged: 'BRO', a carriage return, 'X' gives 'BRO'.
        /// </summary>
        private static string ToPrintableString(byte[] data)
        {
            string result = "";

            for (int i = 0; i < data.Length; i++)
            {
                if ((data[i] == 0) || (data[i] < 32))
                {
                    break;
                }
                result = result + (char)data[i];
            }

            result = result.Trim();
            return (result);
        }

        /// <summary>
        /// Everything up to the first zero, untrimmed and with control bytes kept.
        /// </summary>
        private static string ToRawString(byte[] data)
        {
            string result = "";

            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] == 0) /* break at a NULL terminator */
                {
                    break;
                }

                result = result + (char)data[i];
            }
            return (result);
        }

        /// <summary>
        /// Copies from start up to end, at most target.Length bytes and never a negative count:
        /// start 10, end 40 and a 15-byte target copy 15 bytes, while an end before start copies
        /// nothing.
        /// </summary>
        private static void CopyToLineEnd(byte[] data, string text, int start, int end, byte[] target)
        {
            if (end == -1) /* no line end: the field runs to the end of the text */
            {
                end = text.Length;
            }
            Array.Copy(data, start, target, 0, Math.Clamp(end - start, 0, target.Length));
        }

        /// <summary>
        /// ASCII encoding writes '?' for any character above 127, and the array is exactly as long
        /// as the text.
        /// </summary>
        private static byte[] ToBytes(string text)
        {
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();

            byte[] bytes = encoding.GetBytes(text);
            return (bytes);
        }
    }
}
