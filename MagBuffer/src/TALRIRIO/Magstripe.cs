/*
 * Turns the raw buffer from a magnetic-stripe reader into driver's-licence or payment-card fields
 * held in public static strings. ParseDL splits the buffer into three tracks with
 * MagBuffer.Divider.Divide3 and clears every output field. It runs a one-time registration check
 * on the first 26 bytes, then picks track parsers by matching the start of track 2 against
 * StringTable strings. Each parser reads fixed offsets or '^'-separated fields, writes the shared
 * fields and returns 0 or 1, which it also leaves in Problem. All state is static, so each ParseDL
 * call replaces the last results, and a later parser in a branch can overwrite fields an earlier
 * one set.
 */
using System;
using System.Text;
using StringTables;

namespace TALRIRIO
{
    /// <summary>
    /// All results live in public static fields, and nothing here is per instance. A caller reads
    /// the fields after ParseDL returns and before the next call, because that call clears them
    /// first.
    /// </summary>
    public class Magstripe
    {
        /// <summary>
        /// Public text looked up once in StringTable while the class is initialised.
        /// </summary>
        public static string Version = StringTable.Get(-1984982923 << 6 ^ 1810110936);

        /// <summary>
        /// Zero byte that ends a field inside a byte array. ToText stops at the first 0, so writing
        /// Terminator at an index cuts the text there. Some parsers write a literal 0 instead,
        /// which works only because this value is 0.
        /// </summary>
        private static byte Terminator = 0;

        /// <summary>
        /// Status shared by every parser. Each Parse* method sets it to 0 on entry and leaves its
        /// own return value in it. ParseDL collects 1 for a failed track 1, 2 for track 2 and 4 for
        /// track 3 apart from it, and leaves them here masked with 14 when it returns.
        /// </summary>
        public static int Problem = 0;

        // State/Province
        public static string stateP_DL;

        // City field
        public static string cityP_DL;

        // Address
        public static string addrP_DL;

        // First name from DL
        public static string firstnameP_DL;

        // Last name from DL
        public static string lastnameP_DL;

        // Middle name from DL
        public static string midnameP_DL;

        // Title from DL
        public static string titleP_DL;

        // DL #
        public static string LicenseNumber;

        // DL exp date
        public static string expP_DL;

        // Birthday Year
        public static string dobyearP_DL;

        // Birthday MMDD
        public static string BirthMonthDay;

        // Zip code
        public static string zipP_DL;

        // Class info
        public static string ClassP_DL;

        // Restrictions
        public static string RestrictionsP_DL;

        // Endorsements
        public static string EndorsementsP_DL;

        // Sex
        public static string Sex;

        // Height
        public static string HeightP_DL;

        // Weight
        public static string WeightP_DL;

        // Haircolor
        public static string HairP_DL;

        // Eyecolor
        public static string EyeColor;

        /// <summary>
        /// Set by ParseDL from bytes 0-9 of the raw buffer, but only on a call that runs the
        /// registration check. After registered turns true it keeps that value, and ParseDL's field
        /// reset does not clear it.
        /// </summary>
        public static string ScannerSN;

        // CC first name
        public static string firstname_CC;

        // CC last name
        public static string lastname_CC;

        // CC number (Primary Account Number)
        public static string CardNumber;

        // CC expiration year
        public static string CardExpiryYear;

        // CC expiration month
        public static string EXPMM_CC;

        // Holds track 2 text
        private static string track2Text;

        // Holds DL/CC Track 1 info
        private static byte[] track1Bytes = new byte[108];

        // Holds DL/CC Track 2 info
        private static byte[] track2Bytes = new byte[108];

        // Holds DL Track 3 info
        private static byte[] track3Bytes = new byte[108];

        /// <summary>
        /// Text form of each track, refreshed by every ParseDL call that gets past Divide3. The
        /// branch choices in ParseDL and the layout choice in ParseCOTrack3Long read the length of
        /// track3.
        /// </summary>
        public static string track1, track2, track3;

        /// <summary>
        /// Turns true the first time CHKREG returns 1 and is never set back. Later calls therefore
        /// skip both the check and the copy of bytes 0-25.
        /// </summary>
        private static bool registered = false;

        /// <summary>
        /// ParseTrack1Tabbed sets this to true when it turned at least one tab byte into '^', and
        /// to false otherwise.
        /// </summary>
        private static bool tabsFound = false;

        // Splits the buffer into tracks and parses them by issuer prefix
        public static int ParseDL(byte[] bufM_b)
        {
            // Divide3 splits the buffer into Divider.Track1 to Track3. A result of -1 is returned
            // at once, before any field is cleared, so the fields and Problem keep what the
            // previous call left.
            int divideResult = MagBuffer.Divider.Divide3(bufM_b);
            if (divideResult == -1)
            {
                return divideResult;
            }
            // The parsers read these arrays at fixed indexes, up to byte 42 of track 3 in
            // ParseAamvaTrack3 and up to byte 101 of track 1 in ParseTrack1FixedPositions. An
            // index past an array's end throws IndexOutOfRangeException, and nothing in ParseDL
            // catches it.
            track1Bytes = MagBuffer.Divider.Track1;
            track2Bytes = MagBuffer.Divider.Track2;
            track3Bytes = MagBuffer.Divider.Track3;
            // Each text ends at the array's first zero byte and holds one character per byte. A
            // position found with IndexOf in the text is therefore also the position in the bytes,
            // and many parsers below depend on that.
            track1 = ToText(track1Bytes);
            track2 = ToText(track2Bytes);
            track3 = ToText(track3Bytes);
            // Every output field is emptied before parsing, so a field the chosen layout never
            // writes reads as empty instead of holding the previous card's value. RemoveCommas and
            // several parsers also depend on none of these fields being null. ScannerSN is not
            // reset here.
            stateP_DL = "";
            cityP_DL = "";
            addrP_DL = "";
            firstnameP_DL = "";
            lastnameP_DL = "";
            LicenseNumber = "";
            expP_DL = "";
            dobyearP_DL = "";
            BirthMonthDay = "";
            zipP_DL = "";
            midnameP_DL = "";
            titleP_DL = "";
            ClassP_DL = "";
            RestrictionsP_DL = "";
            EndorsementsP_DL = "";
            Sex = "";
            HeightP_DL = "";
            WeightP_DL = "";
            HairP_DL = "";
            EyeColor = "";
            firstname_CC = "";
            lastname_CC = "";
            CardNumber = "";
            CardExpiryYear = "";
            EXPMM_CC = "";
            // Same conversion as track2. All prefix tests below read this copy, and each track-2
            // parser gets it as bufS next to the bytes.
            track2Text = ToText(track2Bytes);
            // A track 2 under 10 characters stops the call here with 2. This happens after the
            // fields were cleared and before the registration check, so a short swipe never
            // reaches CHKREG.
            if (track2Text.Length < 10)
            {
                Problem = 2;
                return Problem;
            }

            // On a call that runs the check, bytes 0-9 of the raw buffer become the serial and
            // bytes 10-25 the key. Once registered is true these locals stay empty.
            string serial = "";
            string key = "";
            byte[] array = new byte[10];
            byte[] array2 = new byte[16];
            if (!registered)
            {
                try
                {
                    // Array.Copy throws when the buffer has fewer than 26 bytes. The catch below
                    // turns that exception, like any exception from CHKREG, into 99.
                    Array.Copy(bufM_b, 0, array, 0, 10);
                    Array.Copy(bufM_b, 10, array2, 0, 16);
                    serial = ToText(array);
                    key = ToText(array2);
                    // ScannerSN gets the ten serial characters before the framing bytes are added.
                    // It keeps that value on later calls, because this block no longer runs once
                    // registered is true.
                    ScannerSN = serial;
                    serial = serial + "\r";
                    key = key + "\r";
                    key = "\u0006" + key;
                    serial = "\u0006" + serial;
                    // Only a return of exactly 1 marks the process as registered. Any other value
                    // makes the call return 99 with the fields empty and no layout parsed.
                    if (RegCheck.VolumeID.CHKREG(key, serial) == 1)
                    {
                        registered = true;
                    }
                    else
                    {
                        Problem = 99;
                        return Problem;
                    }
                }
                catch
                {
                    // registered stays false after a failure, so the next call copies the bytes
                    // and runs the check again.
                    Problem = 99;
                    return Problem;
                }
            }

            // The issuer prefix picks the layout. These are separate ifs, not else-ifs, so if two
            // prefixes both match, both layouts run and the later one's fields win. In each branch
            // a track-1 failure adds bit 1, track 2 adds bit 2 and track 3 adds bit 4. The bits are
            // kept in failedTracks, because every Parse* method sets Problem to its own result.
            int failedTracks = 0;
            // If no prefix test in this chain matches, no parser runs and failedTracks stays 0.
            // The call then returns 0 with every field empty, so a result of 0 alone does not show
            // that anything was parsed.
            if (track2Text.StartsWith(StringTable.Get(1049324740 >> 4 ^ 65582796)))
            {
                // This layout pairs ParseTrack1SlashName, which reads the name around a '/', with
                // ParseTrack2DateBasedNumber, which builds the licence number from the birth date.
                // Track 3 is not read.
                if (ParseTrack1SlashName(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseTrack2DateBasedNumber(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    // The state comes from StringTable only when track 2 parsed. Otherwise
                    // stateP_DL keeps the two characters ParseTrack1SlashName took from bytes 1
                    // and 2 of track 1.
                    stateP_DL = StringTable.Get(-1166420525 ^ -1166420519);
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-935873395 ^ -935873377)))
            {
                if (ParseTrack1SlashName(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseTrack2DateBasedNumber(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(1121146071 ^ 1121146077);
                }
            }
            // The common three-parser pattern. ParseAamvaTrack3 runs after the state has been set,
            // which matters because it compares stateP_DL to decide whether to read the zip from
            // its fallback position.
            if (track2Text.StartsWith(StringTable.Get(1403101930 >> 1 ^ 701550953)))
            {
                if (ParseAamvaTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(unchecked(-1109400188 - 1530297916) ^ 1655269222);
                }
                // ParseAamvaTrack3 returns 1 when the zip's first byte is not printable and no
                // fallback applies, or when the sex byte is unknown. An empty class, weight or
                // other field does not set bit 4 on its own.
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            // Same three parsers as the branch above, with another prefix and another state value.
            // Most later branches repeat this shape with one parser swapped.
            if (track2Text.StartsWith(StringTable.Get(-1939045067 ^ 237062003 ^ -2108833168)))
            {
                if (ParseAamvaTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(-461605635 ^ -461605707);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(182095538 ^ 182095586)))
            {
                if (ParseAamvaTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(-1322761658 ^ -1322761692);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            // Track 1 here goes through ParseTrack1FirstNameFirst. It splits the name first name
            // first (ParseName order 1) and ends the address at the first '$'.
            if (track2Text.StartsWith(StringTable.Get(-618808228 ^ -618808266)))
            {
                if (ParseTrack1FirstNameFirst(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(1997677774 ^ 1997677746);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-523980956 ^ -523980832)))
            {
                if (ParseAamvaTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(-1640580198 ^ -1640580340);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            // ParseTrack1FixedWidth and ParseTrack2FixedWidth handle tracks whose fields sit in
            // fixed columns. Here the licence number is always the nine bytes 7-15 of track 2.
            if (track2Text.StartsWith(StringTable.Get(unchecked(1066707993 + 957757598) ^ 2024465449)))
            {
                if (ParseTrack1FixedWidth(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseTrack2FixedWidth(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(unchecked(-1002217573 - -1449769811) ^ 447552094);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            // ParseTrack1LastNameFirst splits the name with ParseName order 2 (last, first,
            // middle, title). It uses ',' as the delimiter when the name holds no '$'.
            if (track2Text.StartsWith(StringTable.Get(880560576 ^ -1759668569 ^ -1553866785)))
            {
                if (ParseTrack1LastNameFirst(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(-561466619 << 2 ^ 2049101022);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(unchecked(-(1528679112)) ^ -1528678934)))
            {
                if (ParseTrack1FirstNameFirst(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(unchecked(-(-1421238638)) ^ 1421238666);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-592290743 >> 5 ^ -18509298)))
            {
                // ParseTrack1Compacted squeezes doubled separators out of the name and splits it
                // first name first. ParseTrack2AfterSeparator then reads the licence number
                // between two '=' marks.
                if (ParseTrack1Compacted(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                // ParseTrack2AfterSeparator writes its date fields only after ExpandYear succeeds.
                // On failure dobyearP_DL is still the empty value set at the top of ParseDL, and
                // the length test below relies on that.
                if (ParseTrack2AfterSeparator(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(unchecked(-1506233037 + 1176026497) ^ -330206646);
                }
                // If ParseTrack2AfterSeparator left no four-digit birth year, which happens on a
                // missing '=' or a bad expiry year, the bits are reset and both tracks are parsed
                // again with the AAMVA layout. The state is then set whether or not that second
                // pass succeeds.
                if (dobyearP_DL.Length < 4)
                {
                    // Resetting also discards a track-1 failure from ParseTrack1Compacted, so bits
                    // 1 and 2 come only from the second pass. Fields from the first pass stay
                    // wherever ParseAamvaTrack1 and ParseAamvaTrack2 do not overwrite them.
                    failedTracks = 0;
                    if (ParseAamvaTrack1(track1Bytes) == 1)
                    {
                        failedTracks |= 1;
                    }
                    if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                    {
                        failedTracks |= 2;
                    }
                    stateP_DL = StringTable.Get(unchecked(-733873277 + -1850961750) ^ 1710132435);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-388924627 ^ -388924885)))
            {
                // ParseTrack1Tabbed changes tab bytes in track1Bytes to '^' in place. track1 was
                // already made from the same array, so it still shows the tabs.
                if (ParseTrack1Tabbed(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                // ParseTrack2WithSuffix adds one character from after the birth date to the
                // licence number. This branch has no else: the state is set further down whatever
                // any parser returned.
                if (ParseTrack2WithSuffix(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
                // When ParseAamvaTrack3 failed, track 3 is read again with the ParseFLTrack3 layout,
                // and bit 4 is dropped if that succeeds.
                if ((failedTracks & 4) == 4 && ParseFLTrack3(track3Bytes) == 0)
                {
                    failedTracks &= ~4;
                }
                // Set last, replacing the two characters ParseTrack1Tabbed took from track 1, even
                // when all three tracks failed.
                stateP_DL = StringTable.Get(unchecked(-(-779335168)) ^ 779335448);
            }
            if (track2Text.StartsWith(StringTable.Get(1175099453 ^ 1175099677)))
            {
                // ParseTrack1CommaName also ends the address at ',' and folds ",$" in the name
                // into one ','. ParseTrack2WithCheckDigits then adds three characters from after
                // the birth date to the licence number.
                if (ParseTrack1CommaName(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseTrack2WithCheckDigits(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(1346052766 ^ 1346053036);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(1346052766 ^ 1346053028)))
            {
                if (ParseAamvaTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(-1352683654 ^ -1352683978);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(unchecked(-(1276704551)) ^ -1276704371)))
            {
                // ParseTrack1Mixed splits a name containing '$' with order 2 and a name without
                // one with order 0. ParseAAMVA_DL2AlphaTrackTwo turns the first two licence digits
                // into a letter.
                if (ParseTrack1Mixed(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAAMVA_DL2AlphaTrackTwo(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(1702821248 ^ 1702821094);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(2124132286 >> 4 ^ 132758421)))
            {
                if (ParseTrack1LastNameFirst(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(~-1392226499 ^ 1392226626);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(1122996519 ^ 1122996399)))
            {
                // ParseTrack1LongCity can take a city longer than 13 characters from further along
                // track 1. ParseTrack2FixedDates reads the dates at fixed track positions instead
                // of after '='.
                if (ParseTrack1LongCity(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseTrack2FixedDates(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(-629448833 ^ -629448987);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-404082423 ^ -404082517)))
            {
                if (ParseAamvaTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                // ParseIowaTrackTwo returns 1 unless the licence number has exactly 11 characters.
                // When both digit pairs inside it are valid letter codes, it rebuilds them as two
                // letters.
                if (ParseIowaTrackTwo(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(unchecked(-1002217573 - -1449769811) ^ 447552346);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(1684575275 ^ 1684575639)))
            {
                if (ParseAamvaTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                // Track 3 is picked by the length of its text, which counts the characters before
                // the first zero. Over 40 uses ParseAamvaTrack3, 25 uses ParseCOTrack3Short, and
                // 29 or 32 uses ParseCOTrack3Long. Any other length, 0 included, only sets bit 4.
                if (track3.Length > 40)
                {
                    if (ParseAamvaTrack3(track3Bytes) == 1)
                    {
                        failedTracks |= 4;
                    }
                }
                else if (track3.Length == 25)
                {
                    if (ParseCOTrack3Short(track3Bytes) == 1)
                    {
                        failedTracks |= 4;
                    }
                }
                else if (track3.Length == 29 || track3.Length == 32)
                {
                    if (ParseCOTrack3Long(track3Bytes) == 1)
                    {
                        failedTracks |= 4;
                    }
                }
                else
                {
                    failedTracks |= 4;
                }
                // Set after all the parsers whatever they returned, replacing the two characters
                // ParseAamvaTrack1 read from track 1.
                stateP_DL = StringTable.Get(-1676279930 ^ -1676280248);
            }
            if (track2Text.StartsWith(StringTable.Get(-1939045067 ^ 237062003 ^ -2108832880)))
            {
                if (ParseTrack1LastNameFirst(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(881276613 ^ 881276717);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
                // Drops the first character of the licence number, so "X1234" becomes "1234". This
                // runs even when ParseAamvaTrack2 failed. If the number is still empty, Substring
                // throws ArgumentOutOfRangeException and the exception leaves ParseDL.
                LicenseNumber = LicenseNumber.Substring(1, LicenseNumber.Length - 1);
            }
            if (track2Text.StartsWith(StringTable.Get(-1939045067 ^ 237062003 ^ -2108832842)))
            {
                if (ParseAamvaTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(1132787241 ^ 1132786731);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-1415399739 >> 2 ^ -353849413)))
            {
                // ParseTrack1DollarName always splits the name on '$' with order 2.
                // ParseTrack2TwoLetterPrefix turns the first four licence digits into two letters.
                if (ParseTrack1DollarName(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseTrack2TwoLetterPrefix(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(1403101930 >> 1 ^ 701551465);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-713089160 ^ -713089700)))
            {
                if (ParseAamvaTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                // ParseTrack2ZeroDates handles a licence number or expiry month written as zeros,
                // and rebuilds such a number from the birth date.
                if (ParseTrack2ZeroDates(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(1121146071 ^ 1121146593);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(1403101930 >> 1 ^ 701551435)))
            {
                // ParseTrack1Alternate reads a name containing '$' last name first and a
                // space-separated name first name first.
                if (ParseTrack1Alternate(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
                // Set at the end whatever the parsers returned, as in the branch that uses
                // ParseTrack1Tabbed.
                stateP_DL = StringTable.Get(708292173 >> 5 ^ 22134562);
            }
            if (track2Text.StartsWith(StringTable.Get(unchecked(-(-6810984)) ^ 6811440)))
            {
                if (ParseAamvaTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                // ParseTrack2AlphaPrefix drops a leading '@' left by the letter step. For one
                // prefix after '=', it sets the expiry year to the birth year plus 60.
                if (ParseTrack2AlphaPrefix(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(259769964 << 3 ^ 2078159114);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-1352683654 ^ -1352684280)))
            {
                if (ParseAamvaTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(1940511865 ^ 1940512509);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-404082423 ^ -404081787)))
            {
                if (ParseTrack1LongCity(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(1238459779 >> 4 ^ 77403334);
                }
                // ParseTrack3Numeric reads the same track-3 positions as ParseAamvaTrack3, but
                // only zip, sex, height, weight, hair and eyes. It compares stateP_DL, so it sees
                // whichever state value was set above.
                if (ParseTrack3Numeric(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-1442743233 ^ -796105016 ^ 2056067153)))
            {
                if (ParseAamvaTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(unchecked(-(-779335168)) ^ 779334840);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(~1647114306 ^ -1647114883)))
            {
                if (ParseTrack1DollarName(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseTrack2AlphaPrefix(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(1997677774 ^ 1997678108);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            // Only track 2 is parsed for this prefix, so name, address and the track-3 fields stay
            // empty. stateP_DL is set only when ParseTrack2TrailingLetter succeeds and is
            // otherwise the empty reset value.
            if (track2Text.StartsWith(StringTable.Get(~-1208433116 ^ 1208433409)))
            {
                if (ParseTrack2TrailingLetter(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(-1984982923 << 6 ^ 1810112428);
                }
            }
            if (track2Text.StartsWith(StringTable.Get(unchecked(-1732203192 + 195434937) ^ -1536768523)))
            {
                if (ParseTrack1Alternate(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                // ParseTrack2VariableLetter looks for the licence letter code in one of two
                // places, depending on where '=' sits. With '=' anywhere else it returns 1.
                if (ParseTrack2VariableLetter(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                // The state is set before track 3 is read, so the stateP_DL test in
                // ParseAamvaTrack3 sees this value.
                stateP_DL = StringTable.Get(unchecked(1066707993 + 957757598) ^ 2024466353);
                // Same length-based choice as the earlier branch, except that 29 goes to
                // ParseMNTrack3Long and 25 to ParseMNTrack3Short. A 32-character track 3 gets no
                // parser here and sets bit 4.
                if (track3.Length > 40)
                {
                    if (ParseAamvaTrack3(track3Bytes) == 1)
                    {
                        failedTracks |= 4;
                    }
                }
                else if (track3.Length == 29)
                {
                    if (ParseMNTrack3Long(track3Bytes) == 1)
                    {
                        failedTracks |= 4;
                    }
                }
                else if (track3.Length == 25)
                {
                    if (ParseMNTrack3Short(track3Bytes) == 1)
                    {
                        failedTracks |= 4;
                    }
                }
                else
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-1442743233 ^ -796105016 ^ 2056067577)))
            {
                if (ParseAamvaTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(-1954305023 ^ -1954304223);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-1829835585 ^ -1829834857)))
            {
                if (ParseAamvaTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                // Here the state is set between track 1 and track 2, replacing the characters
                // ParseAamvaTrack1 read, and it is kept whatever the later parsers return.
                // ParseTrack3Numeric then compares this value.
                stateP_DL = StringTable.Get(182095538 ^ 182095240);
                if (ParseTrack2NoExpiry(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                if (ParseTrack3Numeric(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(unchecked(-(470197223)) ^ -470196389)))
            {
                if (ParseTrack1LastNameFirst(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(-2058460919 ^ -2058460579);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-214300133 ^ -214300345)))
            {
                // All three tracks use fixed-column parsers. ParseTrack1FixedPositions sets its
                // own constant state and always returns 0, so this branch never sets bit 1.
                if (ParseTrack1FixedPositions(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseTrack2Short(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(unchecked(241367105 - -1626524487) ^ 1867891438);
                }
                if (ParseTrack3FixedPositions(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-1999097471 ^ -1999097109)))
            {
                if (ParseTrack1Compacted(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                // ParseTrack2Offset needs a ';' somewhere in the text and reads the licence number
                // from byte 3 instead of 7.
                if (ParseTrack2Offset(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(1175099453 ^ 1175099587);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(510610617 ^ 510611405)))
            {
                if (ParseTrack1FirstNameFirst(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                // ParseTrack2BirthBasedExpiry reads the licence number from byte 8 and sets the
                // expiry to the birth year plus 60, with the birth month and day.
                if (ParseTrack2BirthBasedExpiry(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(~1647114306 ^ -1647114793);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(485247731 ^ 485247349)))
            {
                if (ParseTrack1LastNameFirst(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(-2015561334 ^ -2015561630);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-2015561334 ^ -2015561188)))
            {
                // Only ParseTrack1WithDates runs, and it fills the licence number, name, dates and
                // sex from track 1 alone. The state below is set whatever it returns, and tracks 2
                // and 3 are not read.
                if (ParseTrack1WithDates(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                stateP_DL = StringTable.Get(295262775 ^ 295262981);
            }
            if (track2Text.StartsWith(StringTable.Get(295262775 ^ 295262623)))
            {
                if (ParseTrack1LastNameFirst(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseAamvaTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
                else
                {
                    stateP_DL = StringTable.Get(-713089160 ^ -713089854);
                }
                if (ParseAamvaTrack3(track3Bytes) == 1)
                {
                    failedTracks |= 4;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-1121995014 ^ -1121995464)))
            {
                // These five prefixes end the call with 86 at once. Any earlier branch that also
                // matched has already written fields, and RemoveCommas is skipped. Problem is not
                // written here, so it keeps whatever the last parser left.
                return 86;
            }
            if (track2Text.StartsWith(StringTable.Get(-1742788174 ^ -1742787998)))
            {
                return 86;
            }
            if (track2Text.StartsWith(StringTable.Get(-1676279930 ^ -1676280744)))
            {
                return 86;
            }
            if (track2Text.StartsWith(StringTable.Get(251354172 ^ 251355088)))
            {
                return 86;
            }
            if (track2Text.StartsWith(StringTable.Get(-461605635 ^ -461605113)))
            {
                return 86;
            }
            // The remaining prefixes select payment cards. ParseCardTrack1 and ParseCardTrack2
            // fill the *_CC fields and CardNumber, and no state or track 3 is read. The nine card
            // branches differ only in their prefix.
            if (track2Text.StartsWith(StringTable.Get(-1442743233 ^ -796105016 ^ 2056068863)))
            {
                if (ParseCardTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseCardTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(1353733613 ^ 1353732605)))
            {
                if (ParseCardTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseCardTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-499983218 ^ -499984236)))
            {
                if (ParseCardTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseCardTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(111931210 ^ 111930222)))
            {
                if (ParseCardTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseCardTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-458970694 ^ -458969708)))
            {
                if (ParseCardTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseCardTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-461605635 ^ -461606715)))
            {
                if (ParseCardTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseCardTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(~-1208433116 ^ 1208434073)))
            {
                if (ParseCardTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseCardTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(unchecked(-1002217573 - -1449769811) ^ 447553186)))
            {
                if (ParseCardTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseCardTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
            }
            if (track2Text.StartsWith(StringTable.Get(-1919412325 << 5 ^ -1291651274)))
            {
                if (ParseCardTrack1(track1Bytes) == 1)
                {
                    failedTracks |= 1;
                }
                if (ParseCardTrack2(track2Bytes, track2Text) == 1)
                {
                    failedTracks |= 2;
                }
            }

            // Reached on every path that ran the prefix tests, except the early returns of 86.
            RemoveCommas();
            // Masking with 14 keeps bits 2 and 4 and drops bit 1, so a failed track 1 on its own
            // gives 0. Example: tracks 1 and 3 failed gives 1 | 4 = 5, and 5 & 14 = 4.
            Problem = failedTracks & 14;
            return Problem;
        }

        // Replaces commas in all parsed DL fields with spaces
        private static void RemoveCommas()
        {

            // Runs once after all branches, so no parsed licence field holds a comma; the card
            // fields stay as parsed. Replace needs every field to be non-null. That holds because
            // ParseDL empties each field before parsing and the parsers only assign strings from
            // ToText, Substring, concatenation or "".
            stateP_DL = stateP_DL.Replace(',', ' ');
            cityP_DL = cityP_DL.Replace(',', ' ');
            addrP_DL = addrP_DL.Replace(',', ' ');
            firstnameP_DL = firstnameP_DL.Replace(',', ' ');
            lastnameP_DL = lastnameP_DL.Replace(',', ' ');
            LicenseNumber = LicenseNumber.Replace(',', ' ');
            expP_DL = expP_DL.Replace(',', ' ');
            dobyearP_DL = dobyearP_DL.Replace(',', ' ');
            BirthMonthDay = BirthMonthDay.Replace(',', ' ');
            zipP_DL = zipP_DL.Replace(',', ' ');
            midnameP_DL = midnameP_DL.Replace(',', ' ');
            titleP_DL = titleP_DL.Replace(',', ' ');
            ClassP_DL = ClassP_DL.Replace(',', ' ');
            RestrictionsP_DL = RestrictionsP_DL.Replace(',', ' ');
            EndorsementsP_DL = EndorsementsP_DL.Replace(',', ' ');
            Sex = Sex.Replace(',', ' ');
            HeightP_DL = HeightP_DL.Replace(',', ' ');
            WeightP_DL = WeightP_DL.Replace(',', ' ');
            HairP_DL = HairP_DL.Replace(',', ' ');
            EyeColor = EyeColor.Replace(',', ' ');
        }

        // Parse AAMVA DL
        private static int ParseAamvaTrack1(byte[] bufP)
        {
            // Problem is cleared first because every parser shares it, and the value left at
            // return is ParseName's result. Layout read: byte 0 is skipped and bytes 1-2 are the
            // state. City, name and address follow, each ended by '^'.
            Problem = 0;
            int nameStart = 0;
            int pos = 0;
            // 36 bytes, so that index 35 can hold the closing zero when a name fills all 35 bytes.
            // The address array is 35 bytes for a 34-byte field and the city array 14 for 13.
            byte[] name = new byte[36];
            byte[] address = new byte[35];
            byte[] city = new byte[14];
            // State
            stateP_DL = ToText(new byte[]
            {
                bufP[1],
                bufP[2],
                0
            });
            // City
            pos = 3;
            // The city is bytes 3-15 at most and ends at the first '^' (94). Example: bytes from 3
            // reading "SPRINGFIELD^DOE$JOHN^" give city "SPRINGFIELD", with pos left on the '^' at
            // index 14.
            while (pos < 16)
            {
                if (bufP[pos] == 94)
                {
                    city[pos - 3] = Terminator;
                    break;
                }
                city[pos - 3] = bufP[pos];
                pos++;
            }
            // When a '^' ends the city, step past it. If 13 characters fill the city with no '^',
            // pos stays at 16 and nothing is skipped.
            if (pos < 16)
            {
                pos++;
            }
            else
            {
                // city[13] is the last slot of the 14-byte array, so a city of a full 13
                // characters still ends in a zero.
                city[pos - 3] = Terminator;
            }
            cityP_DL = ToText(city);
            nameStart = pos;
            byte nameLength = 35;
            // A full city leaves pos on its separator, and an empty field leaves pos on a second
            // '^'. Either way a '^' here is stepped over and the name may then use 34 bytes.
            // Example: "CITY^^DOE" starts the name at 'D'.
            if (bufP[nameStart] == 94)
            {
                nameStart++;
                nameLength -= 1;
            }
            // Name
            pos = nameStart;
            // Name bytes are copied up to '^'. Any '$' and spaces stay in the text and are split
            // later by ParseName.
            while (pos < nameStart + nameLength)
            {
                if (bufP[pos] == 94)
                {
                    name[pos - nameStart] = Terminator;
                    break;
                }
                name[pos - nameStart] = bufP[pos];
                pos++;
            }
            // When the loop stopped on a '^', pos moves past it so the address starts on the next
            // byte.
            if (pos < nameStart + 35)
            {
                pos++;
            }
            else
            {
                name[pos - nameStart] = Terminator;
            }
            // addressStart is a track position, so pos - addressStart is the column inside the
            // address array.
            int addressStart = pos;

            // Address
            pos = addressStart;
            // The address ends at '^', at '?', or at a '$' followed by '^' or a space; any other
            // '$' becomes a space. Example: "123 MAIN ST$APT 4^" gives "123 MAIN ST APT 4", while
            // "123 MAIN ST$^" gives "123 MAIN ST".
            while (pos < addressStart + 34)
            {
                if (bufP[pos] == 94 || bufP[pos] == '?')
                {
                    address[pos - addressStart] = Terminator;
                    break;
                }
                if (bufP[pos] == '$')
                {
                    if (bufP[pos + 1] == 94 || bufP[pos + 1] == 32)
                    {
                        address[pos - addressStart] = Terminator;
                        break;
                    }
                    address[pos - addressStart] = 32;
                }
                else
                {
                    address[pos - addressStart] = bufP[pos];
                }
                pos++;
            }
            // True only when all 34 bytes were copied with no end mark. address[34] is the last
            // slot of the 35-byte array.
            if (pos == addressStart + 34)
            {
                address[pos - addressStart] = Terminator;
            }
            addrP_DL = ToText(address);

            // Name now parse name
            bool hasDollar = false;
            // Looks for '$' (36) only up to the first zero, so leftover bytes after the name
            // cannot choose the delimiter.
            pos = 0;
            while (pos < 35)
            {
                if (name[pos] == 36)
                {
                    hasDollar = true;
                    break;
                }
                if (name[pos] == Terminator)
                {
                    break;
                }
                pos++;
            }
            // Both calls use order 0, so the first part is the last name and only the separator
            // differs. "DOE$JOHN$A" gives last DOE, first JOHN, middle A. "DOE JOHN" gives last
            // DOE, first JOHN.
            if (hasDollar)
            {
                // Assume name is LAST$FIRST
                Problem = ParseName(name, 0, '$');
            }
            else
            {
                // Assume name is LAST FIRST
                Problem = ParseName(name, 0, ' ');
            }
            return Problem;
        }

        // Parse AAMVA track 2
        private static int ParseAamvaTrack2(byte[] bufP, string bufS)
        {
            // Layout read: the licence number runs from index 7 to the first '='. After '=' come
            // two expiry-year digits, two expiry-month digits, a four-digit birth year and the
            // birth month-day. LicenseNumber is set before the date steps that can return 1; the
            // other fields are set only at the end.
            Problem = 0;
            int pos = 0;
            byte[] copy = new byte[30];
            byte[] twoDigits = new byte[10];
            byte[] expanded = new byte[10];
            byte[] licence = new byte[15];
            byte[] expiry = new byte[9];
            byte[] birthYear = new byte[5];
            byte[] birthMonthDay = new byte[5];
            // Now lets double check the DL parsing
            if (!bufS.StartsWith(StringTable.Get(-713089160 ^ -713090276)))
            {
                // A failed prefix check returns 1 before any field is written.
                Problem = 1;
                return Problem;
            }
            // Only the first 25 bytes are copied, so the number search never sees later bytes.
            // copy is reused below for the bytes that follow '='.
            Array.Copy(bufP, 0, copy, 0, 25);
            pos = 7;
            // Indexes 7-20 allow at most 14 licence characters. With no '=' in that range all 14
            // are kept, still followed by a zero because licence has 15 slots.
            while (pos < 21)
            {
                if (copy[pos] != 61)
                {
                    licence[pos - 7] = copy[pos];
                }
                if (copy[pos] == 61)
                {
                    licence[pos - 7] = Terminator;
                    break;
                }
                pos++;
            }
            LicenseNumber = ToText(licence);
            // '=' is found in the text and used as a byte index, which works because ToText keeps
            // positions. copy[0] is then the '=' itself, and the date digits start at copy[1].
            int equalsPos = bufS.IndexOf('=');
            Array.Copy(bufP, equalsPos, copy, 0, 13);
            twoDigits[0] = copy[1];
            twoDigits[1] = copy[2];
            twoDigits[2] = Terminator;
            // Worked through with "=270519850415" after the licence: the year digits "27" become
            // "2027", the month "05" becomes "0531", and the later steps take birth year "1985"
            // and month-day "0415".
            Problem = ExpandYear(twoDigits, expanded);
            if (Problem == 1)
            {
                return Problem;
            }
            expiry[0] = expanded[0];
            expiry[1] = expanded[1];
            expiry[2] = expanded[2];
            expiry[3] = expanded[3];
            twoDigits[0] = copy[3];
            twoDigits[1] = copy[4];
            twoDigits[2] = Terminator;
            // A month outside 1-12 returns 1 here, with LicenseNumber already set but no date
            // field written. Text that is not a number makes int.Parse inside LastDayOfMonth
            // throw.
            Problem = LastDayOfMonth(twoDigits, expanded);
            if (Problem == 1)
            {
                return Problem;
            }
            expiry[4] = expanded[0];
            expiry[5] = expanded[1];
            expiry[6] = expanded[2];
            expiry[7] = expanded[3];
            expiry[8] = Terminator;
            birthYear[0] = copy[5];
            birthYear[1] = copy[6];
            birthYear[2] = copy[7];
            birthYear[3] = copy[8];
            birthYear[4] = Terminator;
            birthMonthDay[0] = copy[9];
            birthMonthDay[1] = copy[10];
            birthMonthDay[2] = copy[11];
            birthMonthDay[3] = copy[12];
            birthMonthDay[4] = Terminator;
            // A birth month whose first digit is '9' is replaced by the expiry month. Example:
            // birth digits "9915" with expiry month "05" become "0515".
            if (birthMonthDay[0] == '9')
            {
                birthMonthDay[0] = copy[3];
                birthMonthDay[1] = copy[4];
            }
            // The expiry's day becomes the birth day, so the example ends with expP_DL "20270515".
            // LastDayOfMonth contributes only the month digits and the check that the month is
            // 1-12.
            expiry[6] = birthMonthDay[2];
            expiry[7] = birthMonthDay[3];
            expP_DL = ToText(expiry);
            BirthMonthDay = ToText(birthMonthDay);
            dobyearP_DL = ToText(birthYear);
            return Problem;
        }

        public static int ParseAAMVA_DL2AlphaTrackTwo(byte[] bufP, string bufS)
        {
            // Same steps as ParseAamvaTrack2, except that the first two licence characters, read
            // as a number, become one letter. The date handling, including the '9' month fix and
            // the birth-day swap, is unchanged.
            Problem = 0;
            int num = 0;
            byte[] array = new byte[30];
            byte[] array2 = new byte[10];
            byte[] array3 = new byte[10];
            byte[] array4 = new byte[15];
            byte[] array5 = new byte[9];
            byte[] array6 = new byte[5];
            byte[] array7 = new byte[5];
            // Now lets double check the DL parsing
            if (!bufS.StartsWith(StringTable.Get(1132787241 ^ 1132786253)))
            {
                Problem = 1;
                return Problem;
            }
            Array.Copy(bufP, 0, array, 0, 25);
            num = 7;
            while (num < 21)
            {
                if (array[num] != 61)
                {
                    array4[num - 7] = array[num];
                }
                if (array[num] == 61)
                {
                    array4[num - 7] = 0;
                    break;
                }
                num++;
            }
            int num3 = 0;
            (num3) = ToText(array4).Length;
            // array is borrowed to hold the two digits and is refilled from the track further
            // down. int.Parse throws if the two characters are not digits, and nothing in this
            // class catches it.
            array[0] = array4[0];
            array[1] = array4[1];
            array[2] = Terminator;
            int num4 = int.Parse(ToText(array));
            // Adding 64 maps 1 to 'A' and 26 to 'Z'. Example: a number starting "05" gives 5 + 64
            // = 69, which is 'E'.
            num4 += 64;
            array4[0] = (byte)num4;
            num = 1;
            // Shifts the rest left by one to close the gap. "E512345" becomes "E12345", and the
            // zero after the text moves up to end it.
            while (num < num3)
            {
                array4[num] = array4[num + 1];
                num++;
            }
            LicenseNumber = ToText(array4);

            int num2 = bufS.IndexOf('=');
            Array.Copy(bufP, num2, array, 0, 13);
            array2[0] = array[1];
            array2[1] = array[2];
            array2[2] = Terminator;
            Problem = ExpandYear(array2, array3);
            if (Problem == 1)
            {
                return Problem;
            }
            array5[0] = array3[0];
            array5[1] = array3[1];
            array5[2] = array3[2];
            array5[3] = array3[3];
            array2[0] = array[3];
            array2[1] = array[4];
            array2[2] = Terminator;
            Problem = LastDayOfMonth(array2, array3);
            if (Problem == 1)
            {
                return Problem;
            }
            array5[4] = array3[0];
            array5[5] = array3[1];
            array5[6] = array3[2];
            array5[7] = array3[3];
            array5[8] = 0;
            array6[0] = array[5];
            array6[1] = array[6];
            array6[2] = array[7];
            array6[3] = array[8];
            array6[4] = 0;
            array7[0] = array[9];
            array7[1] = array[10];
            array7[2] = array[11];
            array7[3] = array[12];
            array7[4] = 0;
            if (array7[0] == '9')
            {
                array7[0] = array[3];
                array7[1] = array[4];
            }
            array5[6] = array7[2];
            array5[7] = array7[3];
            expP_DL = ToText(array5);
            BirthMonthDay = ToText(array7);
            dobyearP_DL = ToText(array6);
            return Problem;
        }

        private static int ParseTrack2NoExpiry(byte[] bufP, string bufS)
        {
            // Reads the licence number like ParseAamvaTrack2 but takes no expiry from the track.
            // The expiry is a fixed digit string whose last two characters are the birth day.
            Problem = 0;
            int num = 0;
            byte[] array = new byte[30];
            byte[] array4 = new byte[15];
            byte[] array5 = new byte[9];
            byte[] array6 = new byte[5];
            byte[] array7 = new byte[5];
            // Now lets double check the DL parsing
            if (!bufS.StartsWith(StringTable.Get(-1954305023 ^ -1954305947)))
            {
                Problem = 1;
                return Problem;
            }
            Array.Copy(bufP, 0, array, 0, 25);
            num = 7;
            while (num < 21)
            {
                if (array[num] != 61)
                {
                    array4[num - 7] = array[num];
                }
                if (array[num] == 61)
                {
                    array4[num - 7] = 0;
                    break;
                }
                num++;
            }
            LicenseNumber = ToText(array4);
            int num2 = bufS.IndexOf('=');
            // Unlike ParseAamvaTrack2, a missing '=' returns 1. LicenseNumber has already been set
            // by then.
            if (num2 == -1)
            {
                Problem = 1;
                return Problem;
            }
            // The copy starts one byte after '=', and array[0] is skipped as well, so the birth
            // year is the second to fifth bytes after '='. Example: "X19850415" after '=' gives
            // year "1985" and month-day "0415".
            num2++;
            Array.Copy(bufP, num2, array, 0, 13);
            array6[0] = array[1];
            array6[1] = array[2];
            array6[2] = array[3];
            array6[3] = array[4];

            array6[4] = 0;
            array7[0] = array[5];
            array7[1] = array[6];
            array7[2] = array[7];
            array7[3] = array[8];
            array7[4] = 0;
            // The first six expiry bytes are constants and bytes 6-7 take the birth day, so the
            // result always has eight characters.
            array5[0] = 50;
            array5[1] = 49;
            array5[2] = 48;
            array5[3] = 48;
            array5[4] = 48;
            array5[5] = 48;
            array5[6] = array7[2];
            array5[7] = array7[3];
            array5[8] = 0;
            expP_DL = ToText(array5);
            BirthMonthDay = ToText(array7);
            dobyearP_DL = ToText(array6);
            return Problem;
        }

        // Parse AAMVA DL2 Numeric
        private static int ParseTrack3Numeric(byte[] bufP)
        {
            // Reads track 3 at the ParseAamvaTrack3 offsets but writes no class, restrictions or
            // endorsements. Problem becomes 1 when byte 3 is not printable or the sex byte is
            // unknown.
            Problem = 0;
            byte[] array = new byte[11];
            byte[] array2 = new byte[2];
            byte[] array3 = new byte[4];
            byte[] array4 = new byte[4];
            byte[] array5 = new byte[4];
            byte[] array6 = new byte[4];
            // 33 to 125 is the printable range without the space. A field whose first byte is a
            // space, zero or control byte is left empty. Zip is bytes 3-12.
            if (bufP[3] > 32 && bufP[3] < 126)
            {
                array[0] = bufP[3];
                array[1] = bufP[4];
                array[2] = bufP[5];
                array[3] = bufP[6];
                array[4] = bufP[7];
                array[5] = bufP[8];
                array[6] = bufP[9];
                array[7] = bufP[10];
                array[8] = bufP[11];
                array[9] = bufP[12];
                array[10] = Terminator;
            }
            else
            {
                array[0] = Terminator;
                array[1] = Terminator;
                array[2] = Terminator;
                array[3] = Terminator;
                array[4] = Terminator;
                array[5] = Terminator;
                array[6] = Terminator;
                array[7] = Terminator;
                array[8] = Terminator;
                array[9] = Terminator;
                array[10] = Terminator;
                Problem = 1;
            }
            // 'M' (77) and 'F' (70) are kept as they are, and '1' and '2' become 'M' and 'F'.
            // Anything else leaves sex empty and sets Problem to 1.
            if (bufP[30] == 77 || bufP[30] == 70)
            {
                array2[0] = bufP[30];
            }
            else if (bufP[30] == 49)
            {
                array2[0] = 77;
            }
            else if (bufP[30] == 50)
            {
                array2[0] = 70;
            }
            else
            {
                array2[0] = Terminator;
                Problem = 1;
            }
            array2[1] = Terminator;
            // Only the first byte of each field is range-checked; the bytes after it are copied
            // whatever they hold.
            if (bufP[31] > 32 && bufP[31] < 126)
            {
                array3[0] = bufP[31];
                array3[1] = bufP[32];
                array3[2] = bufP[33];
                array3[3] = Terminator;
            }
            else
            {
                array3[0] = Terminator;
                array3[1] = Terminator;
                array3[2] = Terminator;
                array3[3] = Terminator;
            }
            if (bufP[35] > 32 && bufP[35] < 126)
            {
                array4[0] = bufP[35];
                array4[1] = bufP[36];
                array4[2] = bufP[37];
                array4[2] = Terminator;
                array4[3] = Terminator;
            }
            else
            {
                array4[0] = Terminator;
                array4[1] = Terminator;
                array4[2] = Terminator;
                array4[3] = Terminator;
            }
            if (bufP[37] > 32 && bufP[37] < 126)
            {
                array5[0] = bufP[37];
                array5[1] = bufP[38];
                array5[2] = bufP[39];
                array5[3] = Terminator;
            }
            else
            {
                array5[0] = Terminator;
                array5[1] = Terminator;
                array5[2] = Terminator;
                array5[3] = Terminator;
            }
            if (bufP[40] > 32 && bufP[40] < 126)
            {
                array6[0] = bufP[40];
                array6[1] = bufP[41];
                array6[2] = bufP[42];
                array6[3] = Terminator;
            }
            else
            {
                array6[0] = Terminator;
                array6[1] = Terminator;
                array6[2] = Terminator;
                array6[3] = Terminator;
            }
            // For one state value from StringTable, zip, weight and hair are emptied by zeroing
            // their first byte. Problem keeps any 1 set above.
            if (stateP_DL.Equals(StringTable.Get(-1920214832 ^ -1920214038)))
            {
                array[0] = Terminator;
                array4[0] = Terminator;
                array5[0] = Terminator;
            }
            // Unlike ParseAamvaTrack3 nothing is trimmed, so padding spaces inside a field stay.
            zipP_DL = ToText(array);
            Sex = ToText(array2);
            HeightP_DL = ToText(array3);
            WeightP_DL = ToText(array4);
            EyeColor = ToText(array6);
            HairP_DL = ToText(array5);
            return Problem;
        }

        private static int ParseAamvaTrack3(byte[] bufP)
        {
            // Fixed offsets on track 3: zip 3-12, class 14-15, restrictions 16-25, endorsements
            // 26-29, sex 30, height 31-33, weight 34-36, hair 37-39, eyes 40-42. bufP therefore
            // needs at least 43 bytes. Only an empty zip or an unknown sex sets Problem to 1.
            Problem = 0;
            byte[] zip = new byte[11];
            byte[] licenceClass = new byte[3];
            byte[] restrictions = new byte[11];
            byte[] endorsements = new byte[5];
            byte[] sex = new byte[2];
            byte[] height = new byte[4];
            byte[] weight = new byte[4];
            byte[] hair = new byte[4];
            byte[] eyes = new byte[4];
            if (bufP[3] > 32 && bufP[3] < 126)
            {
                zip[0] = bufP[3];
                zip[1] = bufP[4];
                zip[2] = bufP[5];
                zip[3] = bufP[6];
                zip[4] = bufP[7];
                zip[5] = bufP[8];
                zip[6] = bufP[9];
                zip[7] = bufP[10];
                zip[8] = bufP[11];
                zip[9] = bufP[12];
                zip[10] = Terminator;
            }
            else
            {
                zip[0] = Terminator;
                zip[1] = Terminator;
                zip[2] = Terminator;
                zip[3] = Terminator;
                zip[4] = Terminator;
                zip[5] = Terminator;
                zip[6] = Terminator;
                zip[7] = Terminator;
                zip[8] = Terminator;
                zip[9] = Terminator;
                zip[10] = Terminator;
                Problem = 1;
            }
            // For one state value from StringTable, a zip whose byte 3 failed the check is read
            // from bytes 5-13 instead, when byte 5 is printable, and Problem goes back to 0. This
            // depends on ParseDL having set stateP_DL before the call.
            if (stateP_DL.Equals(StringTable.Get(-1425196444 ^ -1425196702)) && Problem == 1 && bufP[5] > 32 && bufP[5] < 126)
            {
                zip[0] = bufP[5];
                zip[1] = bufP[6];
                zip[2] = bufP[7];
                zip[3] = bufP[8];
                zip[4] = bufP[9];
                zip[5] = bufP[10];
                zip[6] = bufP[11];
                zip[7] = bufP[12];
                zip[8] = bufP[13];
                zip[9] = Terminator;
                zip[10] = Terminator;
                Problem = 0;
            }
            if (bufP[14] > 32 && bufP[14] < 126)
            {
                licenceClass[0] = bufP[14];
                licenceClass[1] = bufP[15];
                licenceClass[2] = Terminator;
            }
            else
            {
                licenceClass[0] = Terminator;
                licenceClass[1] = Terminator;
                licenceClass[2] = Terminator;
            }
            if (bufP[16] > 32 && bufP[16] < 126)
            {
                restrictions[0] = bufP[16];
                restrictions[1] = bufP[17];
                restrictions[2] = bufP[18];
                restrictions[3] = bufP[19];
                restrictions[4] = bufP[20];
                restrictions[5] = bufP[21];
                restrictions[6] = bufP[22];
                restrictions[7] = bufP[23];
                restrictions[8] = bufP[24];
                restrictions[9] = bufP[25];
                restrictions[10] = Terminator;
            }
            else
            {
                restrictions[0] = Terminator;
                restrictions[1] = Terminator;
                restrictions[2] = Terminator;
                restrictions[3] = Terminator;
                restrictions[4] = Terminator;
                restrictions[5] = Terminator;
                restrictions[6] = Terminator;
                restrictions[7] = Terminator;
                restrictions[8] = Terminator;
                restrictions[9] = Terminator;
                restrictions[10] = Terminator;
            }
            if (bufP[26] > 32 && bufP[26] < 126)
            {
                endorsements[0] = bufP[26];
                endorsements[1] = bufP[27];
                endorsements[2] = bufP[28];
                endorsements[3] = bufP[29];
                endorsements[4] = Terminator;
            }
            else
            {
                endorsements[0] = Terminator;
                endorsements[1] = Terminator;
                endorsements[2] = Terminator;
                endorsements[3] = Terminator;
                endorsements[4] = Terminator;
            }
            if (bufP[30] == 77 || bufP[30] == 70)
            {
                sex[0] = bufP[30];
            }
            else if (bufP[30] == 49)
            {
                sex[0] = 77;
            }
            else if (bufP[30] == 50)
            {
                sex[0] = 70;
            }
            else
            {
                sex[0] = Terminator;
                Problem = 1;
            }
            sex[1] = Terminator;
            if (bufP[31] > 32 && bufP[31] < 126)
            {
                height[0] = bufP[31];
                height[1] = bufP[32];
                height[2] = bufP[33];
                height[3] = Terminator;
            }
            else
            {
                height[0] = Terminator;
                height[1] = Terminator;
                height[2] = Terminator;
                height[3] = Terminator;
            }
            if (bufP[34] > 32 && bufP[34] < 126)
            {
                weight[0] = bufP[34];
                weight[1] = bufP[35];
                weight[2] = bufP[36];
                weight[3] = Terminator;
            }
            else
            {
                weight[0] = Terminator;
                weight[1] = Terminator;
                weight[2] = Terminator;
                weight[3] = Terminator;
            }
            if (bufP[37] > 32 && bufP[37] < 126)
            {
                hair[0] = bufP[37];
                hair[1] = bufP[38];
                hair[2] = bufP[39];
                hair[3] = Terminator;
            }
            else
            {
                hair[0] = Terminator;
                hair[1] = Terminator;
                hair[2] = Terminator;
                hair[3] = Terminator;
            }
            if (bufP[40] > 32 && bufP[40] < 126)
            {
                eyes[0] = bufP[40];
                eyes[1] = bufP[41];
                eyes[2] = bufP[42];
                eyes[3] = Terminator;
            }
            else
            {
                eyes[0] = Terminator;
                eyes[1] = Terminator;
                eyes[2] = Terminator;
                eyes[3] = Terminator;
            }
            // Every text is trimmed, so a space-padded zip such as "12345     " becomes "12345".
            zipP_DL = ToText(zip);
            ClassP_DL = ToText(licenceClass);
            EndorsementsP_DL = ToText(endorsements);
            RestrictionsP_DL = ToText(restrictions);
            Sex = ToText(sex);
            HeightP_DL = ToText(height);
            WeightP_DL = ToText(weight);
            HairP_DL = ToText(hair);
            EyeColor = ToText(eyes);
            zipP_DL = zipP_DL.Trim();
            ClassP_DL = ClassP_DL.Trim();
            EndorsementsP_DL = EndorsementsP_DL.Trim();
            RestrictionsP_DL = RestrictionsP_DL.Trim();
            Sex = Sex.Trim();
            HeightP_DL = HeightP_DL.Trim();
            WeightP_DL = WeightP_DL.Trim();
            HairP_DL = HairP_DL.Trim();
            EyeColor = EyeColor.Trim();
            return Problem;
        }

        private static int ParseTrack1FirstNameFirst(byte[] bufP)
        {
            // Same field layout as ParseAamvaTrack1, with two differences. The address ends at the
            // first '$' instead of turning it into a space, and the name is split with order 1,
            // first name first.
            Problem = 0;
            int num = 0;
            int num2 = 0;
            byte[] array = new byte[36];
            byte[] array2 = new byte[35];
            byte[] array3 = new byte[14];
            byte[] value = new byte[3];
            value[0] = bufP[1];
            value[1] = bufP[2];
            value[2] = 0;
            stateP_DL = ToText(value);
            num2 = 3;
            while (num2 < 16)
            {
                if (bufP[num2] == 94)
                {
                    array3[num2 - 3] = 0;
                    break;
                }
                array3[num2 - 3] = bufP[num2];
                num2++;
            }
            value[0] = bufP[1];
            value[1] = bufP[2];
            value[2] = 0;
            stateP_DL = ToText(value);
            num2 = 3;
            while (num2 < 16)
            {
                if (bufP[num2] == 94)
                {
                    array3[num2 - 3] = 0;
                    break;
                }
                array3[num2 - 3] = bufP[num2];
                num2++;
            }
            if (num2 < 16)
            {
                num2++;
            }
            else
            {
                array3[num2 - 3] = Terminator;
            }
            cityP_DL = ToText(array3);
            num = num2;
            byte b = 35;
            if (bufP[num] == 94)
            {
                num++;
                b -= 1;
            }
            num2 = num;
            while (num2 < num + b)
            {
                if (bufP[num2] == 94)
                {
                    array[num2 - num] = Terminator;
                    break;
                }
                array[num2 - num] = bufP[num2];
                num2++;
            }
            if (num2 < num + 35)
            {
                num2++;
            }
            else
            {
                array[num2 - num] = Terminator;
            }
            int num3 = num2;
            num2 = num3;
            while (num2 < num3 + 34)
            {
                // '$' ends the address here, so "123 MAIN ST$APT 4^" gives "123 MAIN ST".
                if (bufP[num2] == 94 || bufP[num2] == '$' || bufP[num2] == '?')
                {
                    array2[num2 - num3] = Terminator;
                    break;
                }
                array2[num2 - num3] = bufP[num2];
                num2++;
            }
            if (num2 == num3 + 34)
            {
                array2[num2 - num3] = Terminator;
            }
            addrP_DL = ToText(array2);

            // Name now parse name
            bool flag = false;
            num2 = 0;
            while (num2 < 35)
            {
                if (array[num2] == 36)
                {
                    flag = true;
                    break;
                }
                if (array[num2] == Terminator)
                {
                    break;
                }
                num2++;
            }
            // Order 1 with '$': "JOHN$A$DOE" gives first JOHN, middle A, last DOE. Without '$':
            // "JOHN DOE" gives first JOHN, last DOE.
            if (flag)
            {
                // Assume name is FIRST$...$LAST
                Problem = ParseName(array, 1, '$');
            }
            else
            {
                // Assume name is FIRST ... LAST
                Problem = ParseName(array, 1, ' ');
            }
            return Problem;
        }

        private static int ParseTrack1FixedWidth(byte[] bufP)
        {
            // Handles two forms. If bytes 18 and 19 are both spaces, the track is read in fixed
            // columns, with trailing spaces cut from city and name. Otherwise it reads
            // '^'-separated fields like ParseAamvaTrack1, without the empty-field skip.
            Problem = 0;
            int num = 0;
            int num2 = 0;
            byte[] array = new byte[36];
            byte[] array2 = new byte[35];
            byte[] array3 = new byte[14];
            byte[] value = new byte[3];
            bool flag;
            bool flag2 = false;
            value[0] = bufP[1];
            value[1] = bufP[2];
            value[2] = 0;
            stateP_DL = ToText(value);
            num2 = 3;
            while (num2 < 16)
            {
                if (bufP[num2] == 94)
                {
                    array3[num2 - 3] = 0;
                    break;
                }
                array3[num2 - 3] = bufP[num2];
                num2++;
            }
            if (num2 < 16)
            {
                num2++;
            }
            else
            {
                array3[num2 - 3] = Terminator;
            }
            cityP_DL = ToText(array3);
            num = num2;
            // Two spaces at bytes 18 and 19 select the fixed-column form. The name then starts at
            // byte 20 and the address at byte 50, whatever the '^' search found.
            if (bufP[18] == 32 && bufP[19] == 32)
            {
                flag2 = true;
            }
            if (flag2)
            {
                num = 20;
                // Walks back from the city's last character, zeroing spaces until it meets a
                // non-space. It stops above index 4, so the first five characters are never cut.
                // Example: "ELM CITY     " becomes "ELM CITY".
                num2 = ToText(array3).Length - 1;
                while (num2 > 4)
                {
                    if (array3[num2] != 32)
                    {
                        break;
                    }
                    array3[num2] = Terminator;
                    num2--;
                }
                cityP_DL = ToText(array3);
            }
            num2 = num;
            while (num2 < num + 35)
            {
                if (bufP[num2] == 94)
                {
                    array[num2 - num] = Terminator;
                    break;
                }
                array[num2 - num] = bufP[num2];
                num2++;
            }
            if (num2 < num + 35)
            {
                num2++;
            }
            else
            {
                array[num2 - num] = Terminator;
            }
            int num3 = num2;
            if (flag2)
            {
                // In fixed-column form the address starts at byte 50. The name is trimmed back
                // from index 29, which is track byte 49, in the same way as the city.
                num3 = 50;
                num2 = 29;
                while (num2 > 4)
                {
                    if (array[num2] != 32)
                    {
                        break;
                    }
                    array[num2] = Terminator;
                    num2--;
                }
            }
            num2 = num3;
            while (num2 < num3 + 34)
            {
                if (bufP[num2] == 94 || bufP[num2] == '?')
                {
                    array2[num2 - num3] = Terminator;
                    break;
                }
                if (bufP[num2] == '$')
                {
                    if (bufP[num2 + 1] == 94 || bufP[num2 + 1] == 32)
                    {
                        array2[num2 - num3] = Terminator;
                        break;
                    }
                    array2[num2 - num3] = 32;
                }
                else
                {
                    array2[num2 - num3] = bufP[num2];
                }
                num2++;
            }
            if (num2 == num3 + 34)
            {
                array2[num2 - num3] = Terminator;
            }
            addrP_DL = ToText(array2);

            // Name now parse name
            flag = false;
            num2 = 0;
            while (num2 < 35)
            {
                if (array[num2] == 36)
                {
                    flag = true;
                    break;
                }
                if (array[num2] == Terminator)
                {
                    break;
                }
                num2++;
            }
            // In fixed-column form ',' is always the delimiter, even when a '$' is present.
            // ParseName also splits on spaces, so with order 0 "DOE,JOHN A" gives last DOE, first
            // JOHN, middle A.
            if (flag && !flag2)
            {
                // Assume name is LAST$FIRST
                Problem = ParseName(array, 0, '$');
            }
            else
            {
                // Assume name is LAST,FIRST
                Problem = ParseName(array, 0, ',');
            }
            return Problem;
        }

        private static int ParseTrack2FixedWidth(byte[] bufP, string bufS)
        {
            // The licence number is always the nine bytes 7-15. An '=' at byte 16 is skipped if
            // present, and the dates follow with no gaps: expiry year, expiry month, birth year,
            // birth month-day.
            Problem = 0;
            int num = 0;
            byte[] array = new byte[30];
            byte[] array2 = new byte[10];
            byte[] array3 = new byte[10];
            byte[] array4 = new byte[15];
            byte[] array5 = new byte[9];
            byte[] array6 = new byte[5];
            byte[] array7 = new byte[5];
            // Now lets double check the DL parsing
            if (!bufS.StartsWith(StringTable.Get(2017072660 ^ 1334718922 ^ 934552506)))
            {
                Problem = 1;
                return Problem;
            }
            Array.Copy(bufP, 0, array, 0, 25);
            num = 7;
            while (num < 16)
            {
                array4[num - 7] = array[num];
                num++;
            }
            array4[num - 7] = 0;
            LicenseNumber = ToText(array4);
            // The '=' is optional. Without it the year digits start at byte 16 directly.
            if (bufP[num] == 61)
            {
                num++;
            }
            // num advances with each read, so the positions depend only on whether the '=' was
            // there. Example: "=270519850415" from byte 16 gives expiry "20270531", birth year
            // "1985" and month-day "0415"; the expiry keeps the month's last day here.
            array2[0] = bufP[num++];
            array2[1] = bufP[num++];
            array2[2] = Terminator;
            Problem = ExpandYear(array2, array3);
            if (Problem == 1)
            {
                return Problem;
            }
            array5[0] = array3[0];
            array5[1] = array3[1];
            array5[2] = array3[2];
            array5[3] = array3[3];
            array2[0] = bufP[num++];
            array2[1] = bufP[num++];
            array2[2] = Terminator;
            Problem = LastDayOfMonth(array2, array3);
            if (Problem == 1)
            {
                return Problem;
            }
            array5[4] = array3[0];
            array5[5] = array3[1];
            array5[6] = array3[2];
            array5[7] = array3[3];
            array5[8] = 0;
            array6[0] = bufP[num++];
            array6[1] = bufP[num++];
            array6[2] = bufP[num++];
            array6[3] = bufP[num++];
            array6[4] = 0;
            array7[0] = bufP[num++];
            array7[1] = bufP[num++];
            array7[2] = bufP[num++];
            array7[3] = bufP[num++];
            array7[4] = 0;
            expP_DL = ToText(array5);
            BirthMonthDay = ToText(array7);
            dobyearP_DL = ToText(array6);
            return Problem;
        }

        private static int ParseTrack1LastNameFirst(byte[] bufP)
        {
            // Same layout as ParseAamvaTrack1, but without the empty-name-field skip. The name is
            // split with order 2, so "DOE$JOHN$A$JR" gives last, first, middle and title in that
            // order.
            Problem = 0;
            int num = 0;
            int num2 = 0;
            byte[] array = new byte[36];
            byte[] array2 = new byte[35];
            byte[] array3 = new byte[14];

            stateP_DL = ToText(new byte[]
            {
                bufP[1],
                bufP[2],
                0
            });
            num2 = 3;
            while (num2 < 16)
            {
                if (bufP[num2] == 94)
                {
                    array3[num2 - 3] = 0;
                    break;
                }
                array3[num2 - 3] = bufP[num2];
                num2++;
            }
            if (num2 < 16)
            {
                num2++;
            }
            else
            {
                array3[num2 - 3] = Terminator;
            }
            cityP_DL = ToText(array3);
            // A '^' right after the city ends the name at once and leaves it empty. ParseName then
            // returns 1 without writing any name field.
            num = num2;
            num2 = num;
            while (num2 < num + 35)
            {
                if (bufP[num2] == 94)
                {
                    array[num2 - num] = Terminator;
                    break;
                }
                array[num2 - num] = bufP[num2];
                num2++;
            }
            if (num2 < num + 35)
            {
                num2++;
            }
            else
            {
                array[num2 - num] = Terminator;
            }
            int num3 = num2;
            num2 = num3;
            while (num2 < num3 + 34)
            {
                if (bufP[num2] == 94 || bufP[num2] == '?')
                {
                    array2[num2 - num3] = Terminator;
                    break;
                }
                if (bufP[num2] == '$')
                {
                    if (bufP[num2 + 1] == 94 || bufP[num2 + 1] == 32)
                    {
                        array2[num2 - num3] = Terminator;
                        break;
                    }
                    array2[num2 - num3] = 32;
                }
                else
                {
                    array2[num2 - num3] = bufP[num2];
                }
                num2++;
            }
            if (num2 == num3 + 34)
            {
                array2[num2 - num3] = Terminator;
            }
            addrP_DL = ToText(array2);

            // Name now parse name
            bool flag = false;
            num2 = 0;
            while (num2 < 35)
            {
                if (array[num2] == 36)
                {
                    flag = true;
                    break;
                }
                if (array[num2] == Terminator)
                {
                    break;
                }
                num2++;
            }
            // ',' is the delimiter only when no '$' was found. "DOE,JOHN" gives last DOE, first
            // JOHN.
            if (flag)
            {
                // Assume name is LAST$FIRST
                Problem = ParseName(array, 2, '$');
            }
            else
            {
                // Assume name is LAST,FIRST
                Problem = ParseName(array, 2, ',');
            }
            return Problem;
        }

        private static int ParseTrack1Compacted(byte[] bufP)
        {
            // Reads state, city, name and address like ParseTrack1LastNameFirst. It then squeezes
            // doubled separators out of the name before splitting it with order 1.
            Problem = 0;
            int num = 0;
            int num2 = 0;
            int num3 = 0;
            byte[] array = new byte[36];
            byte[] array2 = new byte[36];
            byte[] array3 = new byte[35];
            byte[] array4 = new byte[14];
            stateP_DL = ToText(new byte[]
            {
                bufP[1],
                bufP[2],
                0
            });
            num2 = 3;
            while (num2 < 16)
            {
                if (bufP[num2] == 94)
                {
                    array4[num2 - 3] = 0;
                    break;
                }
                array4[num2 - 3] = bufP[num2];
                num2++;
            }
            if (num2 < 16)
            {
                num2++;
            }
            else
            {
                array4[num2 - 3] = Terminator;
            }
            cityP_DL = ToText(array4);

            num = num2;
            num2 = num;
            while (num2 < num + 35)
            {
                if (bufP[num2] == 94)
                {
                    array[num2 - num] = Terminator;
                    break;
                }
                array[num2 - num] = bufP[num2];
                num2++;
            }
            if (num2 < num + 35)
            {
                num2++;
            }
            else
            {
                array[num2 - num] = Terminator;
            }
            int num4 = num2;

            // Drop doubled separators from the name
            num3 = 1;
            string text = ToText(array);
            Array.Copy(array, array2, text.Length);

            // array2 is the unchanged source, and num3 runs ahead of num2 by one for each byte
            // dropped; index 0 is never moved. "DOE  JOHN" becomes "DOE JOHN", and "DOE$ $JOHN"
            // becomes "DOE$$JOHN", which ParseName treats as one separator.
            num2 = 1;
            while (num2 < text.Length)
            {
                if ((((array2[num2 - 1] == 36) && (array2[num2] == 32)) && (array2[num2 + 1] == 36)))
                {
                    num3++;
                }
                if ((array2[num2] == 32) && (array2[num2 + 1] == 32))
                {
                    num3++;
                }
                array[num2] = array2[num3];
                num3++;
                num2++;
            }

            num2 = num4;
            while (num2 < num4 + 34)
            {
                if (bufP[num2] == 94 || bufP[num2] == '?')
                {
                    array3[num2 - num4] = Terminator;
                    break;
                }
                if (bufP[num2] == '$')
                {
                    if (bufP[num2 + 1] == 94 || bufP[num2 + 1] == 32)
                    {
                        array3[num2 - num4] = Terminator;
                        break;
                    }
                    array3[num2 - num4] = 32;
                }
                else
                {
                    array3[num2 - num4] = bufP[num2];
                }
                num2++;
            }
            if (num2 == num4 + 34)
            {
                array3[num2 - num4] = Terminator;
            }
            addrP_DL = ToText(array3);

            // Name now parse name
            bool flag = false;
            num2 = 0;
            while (num2 < 35)
            {
                if (array[num2] == 36)
                {
                    flag = true;
                    break;
                }
                if (array[num2] == Terminator)
                {
                    break;
                }
                num2++;
            }
            // Both calls use order 1, so the first word is taken as the first name even after
            // compaction.
            if (flag)
            {
                Problem = ParseName(array, 1, '$');
            }
            else
            {
                Problem = ParseName(array, 1, ' ');
            }
            return Problem;
        }

        private static int ParseTrack2Offset(byte[] bufP, string bufS)
        {
            // Needs a ';' somewhere in track 2. The licence number starts at byte 3 and runs to
            // '=' or for 10 characters. The '=' that leads the dates is then searched from byte 4
            // on.
            Problem = 0;
            int num = 0;
            int num2 = 0;
            byte[] array = new byte[35];
            byte[] array2 = new byte[35];
            byte[] array3 = new byte[10];
            byte[] array4 = new byte[10];
            byte[] array5 = new byte[15];
            byte[] array6 = new byte[9];
            byte[] array7 = new byte[5];
            byte[] array8 = new byte[5];
            num2 = bufS.IndexOf(';');
            if(num2 == -1)
            {
                Problem = 1;
                return Problem;
            }

            Array.Copy(bufP, 0, array, 0, 30);
            num = 3;
            while (num < 13)
            {
                if (array[num] != 61)
                {
                    array5[num - 3] = array[num];
                }
                if (array[num] == 61)
                {
                    array5[num - 3] = 0;
                    break;
                }
                num++;
            }
            LicenseNumber = ToText(array5);
            // array now holds track bytes from 4 on, so num2 is counted from byte 4, and array2
            // starts at that '='.
            Array.Copy(bufP, 4, array, 0, 30);
            num2 = ToText(array).IndexOf('=');
            Array.Copy(array, num2, array2, 0, 13);
            array3[0] = array2[1];
            array3[1] = array2[2];
            array3[2] = Terminator;
            Problem = ExpandYear(array3, array4);
            if (Problem == 1)
            {
                return Problem;
            }
            array6[0] = array4[0];
            array6[1] = array4[1];
            array6[2] = array4[2];
            array6[3] = array4[3];
            array3[0] = array2[3];
            array3[1] = array2[4];
            array3[2] = Terminator;
            // The expiry keeps the last day of its month here, with no birth-day swap. Example:
            // "=270519850415" gives expP_DL "20270531".
            Problem = LastDayOfMonth(array3, array4);
            if (Problem == 1)
            {
                return Problem;
            }
            array6[4] = array4[0];
            array6[5] = array4[1];
            array6[6] = array4[2];
            array6[7] = array4[3];
            array6[8] = 0;
            array7[0] = array2[5];
            array7[1] = array2[6];
            array7[2] = array2[7];
            array7[3] = array2[8];
            array7[4] = 0;
            array8[0] = array2[9];
            array8[1] = array2[10];
            array8[2] = array2[11];
            array8[3] = array2[12];
            array8[4] = 0;
            expP_DL = ToText(array6);
            BirthMonthDay = ToText(array8);
            dobyearP_DL = ToText(array7);
            return Problem;
        }

        private static int ParseTrack2AfterSeparator(byte[] bufP, string bufS)
        {
            // The licence number follows the first '=' and ends at a second '='; the dates follow
            // that second '='. The expiry month is copied as it stands, without going through
            // LastDayOfMonth.
            Problem = 0;
            int num = 0;
            byte[] array = new byte[35];
            byte[] array2 = new byte[10];
            byte[] array3 = new byte[10];
            byte[] array4 = new byte[15];
            byte[] array5 = new byte[9];
            byte[] array6 = new byte[5];
            byte[] array7 = new byte[5];
            int num2 = bufS.IndexOf('=');
            if(num2 == -1)
            {
                Problem = 1;
                return Problem;
            }

            Array.Copy(bufP, num2, array, 0, 30);
            // array[0] is the first '='. The number is read from array[1] up to the next '=' or
            // for 12 characters, and num is left on that '=', or at 13 if none was found.
            num = 1;
            while (num < 13)
            {
                if (array[num] != 61)
                {
                    array4[num - 1] = array[num];
                }
                if (array[num] == 61)
                {
                    array4[num - 1] = 0;
                    break;
                }
                num++;
            }
            LicenseNumber = ToText(array4);
            // Offsets count from num. Example: "=A1234567=270519850415" leaves num at 9. The year
            // "27" is at 10-11 and the month "05" at 12-13, followed by birth year "1985" and
            // month-day "0415", so expP_DL becomes "20270515".
            array6[0] = array[num + 5];
            array6[1] = array[num + 6];
            array6[2] = array[num + 7];
            array6[3] = array[num + 8];
            array6[4] = 0;
            array7[0] = array[num + 9];
            array7[1] = array[num + 10];
            array7[2] = array[num + 11];
            array7[3] = array[num + 12];
            array7[4] = 0;
            array5[4] = array[num + 3];
            array5[5] = array[num + 4];
            array5[6] = array7[2];
            array5[7] = array7[3];
            array5[8] = 0;
            array2[0] = array[num + 1];
            array2[1] = array[num + 2];
            array2[2] = Terminator;
            // ExpandYear runs last of the date steps. On failure it returns before any field but
            // LicenseNumber has been written.
            Problem = ExpandYear(array2, array3);
            if (Problem == 1)
            {
                return Problem;
            }
            array5[0] = array3[0];
            array5[1] = array3[1];
            array5[2] = array3[2];
            array5[3] = array3[3];
            expP_DL = ToText(array5);
            BirthMonthDay = ToText(array7);
            dobyearP_DL = ToText(array6);
            return Problem;
        }

        private static int ParseTrack1Tabbed(byte[] bufP)
        {
            // Turns tabs into '^', then reads the same fields as ParseAamvaTrack1, including the
            // empty-field skip and the '$'-as-space address rule. It also reworks the name before
            // ParseName and tidies hyphens and titles afterwards.
            Problem = 0;
            int num = 0;
            int num2 = 0;
            byte[] array = new byte[36];
            byte[] array2 = new byte[35];
            byte[] array3 = new byte[14];
            stateP_DL = ToText(new byte[]
            {
                bufP[1],
                bufP[2],
                0
            });
            tabsFound = false;

            // If a tab is embedded as a separator, change it to ^
            for (num = 0; num < bufP.Length; num++)
            {
                // The change is made in the caller's array and stops at the first '?', so any tabs
                // after the '?' stay.
                if (bufP[num] == '\t')
                {
                    bufP[num] = 94;
                    tabsFound = true;
                }
                if (bufP[num] == '?')
                {
                    break;
                }
            }

            num = 3;
            while (num < 16)
            {
                if (bufP[num] != 94)
                {
                    array3[num - 3] = bufP[num];
                }
                else
                {
                    array3[num - 3] = 0;
                    break;
                }
                num++;
            }
            if (num < 16)
            {
                num++;
            }
            else
            {
                array3[num - 3] = Terminator;
            }
            cityP_DL = ToText(array3);
            num2 = num;
            byte b = 35;
            if (bufP[num2] == 94)
            {
                num2++;
                b -= 1;
            }
            num = num2;
            while (num < num2 + b)
            {
                if (bufP[num] != 94)
                {
                    array[num - num2] = bufP[num];
                }
                else
                {
                    array[num - num2] = Terminator;
                    break;
                }
                num++;
            }
            if (num < num2 + 35)
            {
                num++;
            }
            else
            {
                array[num - num2] = Terminator;
            }
            int num3 = num;
            num = num3;
            while (num < num3 + 34)
            {
                if (bufP[num] != 94 && bufP[num] != '$' && bufP[num] != '?')
                {
                    array2[num - num3] = bufP[num];
                }
                else
                {
                    if (bufP[num] == 94 || bufP[num] == '?')
                    {
                        array2[num - num3] = Terminator;
                        break;
                    }
                    // Turn a '$' between address parts into a space
                    if (bufP[num] == '$' && bufP[num + 1] != 94 && bufP[num + 1] != 32)
                    {
                        array2[num - num3] = 32;
                    }
                    else
                    {
                        array2[num - num3] = Terminator;
                        break;
                    }
                }
                num++;
            }
            if (num == num3 + 34)
            {
                array2[num - num3] = Terminator;
            }
            addrP_DL = ToText(array2);
            // Lets reparse NAME
            bool flag = false;
            int num4 = 0;
            int num5 = 0;
            num = 0;
            while (num < 35)
            {
                if (array[num] == 36)
                {
                    flag = true;
                    num4 = num;
                    break;
                }
                if (array[num] == Terminator)
                {
                    break;
                }
                num++;
            }
            // "VAN DYKE$JOHN A" has its first space (index 3) before the '$' (index 8), so it
            // becomes "VAN-DYKE$JOHN A" and then "VAN-DYKE$JOHN$A". Order 0 then gives last
            // VAN-DYKE, first JOHN, middle A.
            if (flag)
            {
                // Assume name is LAST$FIRST
                // A space before the first $ joins a hyphenated name
                num = 0;
                while (num < 35)
                {
                    if (array[num] == 32)
                    {
                        num5 = num;
                        break;
                    }
                    num++;
                }
                if (num5 < num4)
                {
                    num = 0;
                    while (num < 35)
                    {
                        if (array[num] == 32)
                        {
                            array[num] = 45;
                            break;
                        }
                        num++;
                    }
                }
                // convert other spaces to $
                num = 0;
                while (num < 35)
                {
                    if (array[num] == 32)
                    {
                        array[num] = 36;
                    }
                    num++;
                }
                Problem = ParseName(array, 0, '$');
            }
            else
            {
                // Assume name is LAST FIRST
                Problem = ParseName(array, 0, ' ');
            }

            // Clean up hyphens
            if (lastnameP_DL.Contains(StringTable.Get(68596410 ^ 68597456)))
            {
                // Runs only when the field contains the StringTable text tested above; every '-'
                // then becomes a space. This can undo the joining done for a name containing '$'.
                lastnameP_DL = lastnameP_DL.Replace('-', ' ');
            }
            if (midnameP_DL.Contains(StringTable.Get(-1742788174 ^ -1742787112)))
            {
                midnameP_DL = midnameP_DL.Replace('-', ' ');
            }
            // Move a long title into the first name
            if (titleP_DL.Length > 3 && firstnameP_DL.Length != 0)
            {
                // With order 0, a four-part name puts its second part in the title, and a title
                // over three characters replaces the first name here. Example: "DOE$ANNE$MARIE$B"
                // gives title ANNE and first MARIE, then first ANNE and an empty title.
                firstnameP_DL = titleP_DL;
                titleP_DL = "";
            }

            // Done
            return Problem;
        }

        private static int ParseTrack2WithSuffix(byte[] bufP, string bufS)
        {
            // Like ParseAAMVA_DL2AlphaTrackTwo, then adds the byte after the birth month-day to
            // the end of the licence number. The expiry keeps the month's last day, with no
            // birth-day swap.
            Problem = 0;
            int num = 0;
            byte[] array = new byte[30];
            byte[] array2 = new byte[10];
            byte[] array3 = new byte[10];
            byte[] array4 = new byte[15];
            byte[] array5 = new byte[5];
            byte[] array6 = new byte[9];
            byte[] array7 = new byte[5];
            byte[] array8 = new byte[5];
            // Now lets double check the DL parsing
            if (!bufS.StartsWith(StringTable.Get(264772894 ^ 264771962)))
            {
                Problem = 1;
                return Problem;
            }
            Array.Copy(bufP, 0, array, 0, 25);
            num = 7;
            while (num < 21)
            {
                if (array[num] != 61)
                {
                    array4[num - 7] = array[num];
                }
                if (array[num] == 61)
                {
                    array4[num - 7] = 0;
                    break;
                }
                num++;
            }

            int num2 = 0;
            (num2) = ToText(array4).Length;
            array[0] = array4[0];
            array[1] = array4[1];
            array[2] = Terminator;
            int num3 = int.Parse(ToText(array));
            num3 += 64;
            array4[0] = (byte)num3;
            num = 1;
            while (num < num2)
            {
                array4[num] = array4[num + 1];
                num++;
            }
            LicenseNumber = ToText(array4);

            int num4 = bufS.IndexOf('=');
            // 20 bytes are copied from '=' so that index 13, the suffix, is included.
            Array.Copy(bufP, num4, array, 0, 20);
            array2[0] = array[1];
            array2[1] = array[2];
            array2[2] = Terminator;
            Problem = ExpandYear(array2, array3);
            if (Problem == 1)
            {
                return Problem;
            }
            array6[0] = array3[0];
            array6[1] = array3[1];
            array6[2] = array3[2];
            array6[3] = array3[3];
            array2[0] = array[3];
            array2[1] = array[4];
            array2[2] = Terminator;
            Problem = LastDayOfMonth(array2, array3);
            if (Problem == 1)
            {
                return Problem;
            }
            array6[4] = array3[0];
            array6[5] = array3[1];
            array6[6] = array3[2];
            array6[7] = array3[3];
            array6[8] = 0;
            array7[0] = array[5];
            array7[1] = array[6];
            array7[2] = array[7];
            array7[3] = array[8];
            array7[4] = 0;
            array8[0] = array[9];
            array8[1] = array[10];
            array8[2] = array[11];
            array8[3] = array[12];
            array8[4] = 0;
            // Example: "=2705198504157" with licence "0512345" gives LicenseNumber "E123457" and
            // expP_DL "20270531".
            array5[0] = array[13];
            array5[1] = 0;
            // Suffix character appended to the licence number
            string dec=(ToText(array5));

            if (array8[0] == '9')
            {
                array8[0] = array[3];
                array8[1] = array[4];
            }
            LicenseNumber += dec;
            expP_DL = ToText(array6);
            BirthMonthDay = ToText(array8);
            dobyearP_DL = ToText(array7);
            return Problem;
        }

        public static int ParseFLTrack3(byte[] bufP)
        {
            // A shorter track-3 layout: zip bytes 3-7, class byte 10, sex byte 26, height bytes
            // 27-29. It also empties endorsements, restrictions, weight, hair and eyes, so values
            // left by an earlier ParseAamvaTrack3 call do not remain.
            Problem = 0;
            byte[] array = new byte[6];
            byte[] array2 = new byte[3];
            byte[] array3 = new byte[2];
            byte[] array4 = new byte[4];
            if (bufP[3] > 32 && bufP[3] < 126)
            {
                // Zip
                array[0] = bufP[3];
                array[1] = bufP[4];
                array[2] = bufP[5];
                array[3] = bufP[6];
                array[4] = bufP[7];
                array[5] = Terminator;
            }
            else
            {
                array[0] = Terminator;
                array[1] = Terminator;
                array[2] = Terminator;
                array[3] = Terminator;
                array[4] = Terminator;
                array[5] = Terminator;
                Problem = 1;
            }
            if (bufP[10] > 32 && bufP[10] < 126)
            {
                // Class
                array2[0] = bufP[10];
                array2[1] = Terminator;
                array2[2] = Terminator;
            }
            else
            {
                array2[0] = Terminator;
                array2[1] = Terminator;
                array2[2] = Terminator;
            }
            if (bufP[26] == 77 || bufP[26] == 70)
            {
                // Sex
                array3[0] = bufP[26];
            }
            else if (bufP[26] == 49)
            {
                array3[0] = 77;
            }
            else if (bufP[26] == 50)
            {
                array3[0] = 70;
            }
            else
            {
                array3[0] = Terminator;
                Problem = 1;
            }
            array3[1] = Terminator;
            if (bufP[27] > 32 && bufP[27] < 126)
            {
                // Height
                array4[0] = bufP[27];
                array4[1] = bufP[28];
                array4[2] = bufP[29];
                array4[3] = Terminator;
            }
            else
            {
                array4[0] = Terminator;
                array4[1] = Terminator;
                array4[2] = Terminator;
                array4[3] = Terminator;
            }
            zipP_DL = ToText(array);
            ClassP_DL = ToText(array2);
            Sex = ToText(array3);
            HeightP_DL = ToText(array4);
            zipP_DL = zipP_DL.Trim();
            ClassP_DL = ClassP_DL.Trim();
            Sex = Sex.Trim();
            HeightP_DL = HeightP_DL.Trim();
            EndorsementsP_DL = "";
            RestrictionsP_DL = "";
            WeightP_DL = "";
            HairP_DL = "";
            EyeColor = "";
            return Problem;
        }

        private static int ParseTrack1CommaName(byte[] bufP)
        {
            // Same fields as ParseAamvaTrack1. The address also ends at ',', and ",$" in the name
            // is reduced to "," before ParseName runs with order 2.
            Problem = 0;
            int num = 0;
            byte[] array = new byte[35];
            byte[] array2 = new byte[14];
            byte[] value = new byte[3];
            byte[] array3 = new byte[36];

            value[0] = bufP[1];
            value[1] = bufP[2];
            value[2] = 0;
            stateP_DL = ToText(value);
            num = 3;
            while (num < 16)
            {
                if (bufP[num] != 94)
                {
                    array2[num - 3] = bufP[num];
                }
                else
                {
                    array2[num - 3] = 0;
                    break;
                }
                num++;
            }
            if (num < 16)
            {
                num++;
            }
            else
            {
                array2[num - 3] = Terminator;
            }
            cityP_DL = ToText(array2);
            int num2 = num;
            byte b = 35;
            if (bufP[num2] == 94)
            {
                num2++;
                b -= 1; 
            }
            num = num2;
            while (num < num2 + b)
            {
                if (bufP[num] != 94)
                {
                    array3[num - num2] = bufP[num];
                }
                else
                {
                    array3[num - num2] = Terminator;
                    break;
                }
                num++;
            }
            if (num < num2 + 35)
            {
                num++;
            }
            else
            {
                array3[num - num2] = Terminator;
            }
            int num3 = num;
            num = num3;
            while (num < num3 + 34)
            {
                // ',' is a fourth end mark for the address, so "123 MAIN ST,APT 4^" gives "123
                // MAIN ST".
                if (bufP[num] != 94 && bufP[num] != '$' && bufP[num] != '?' && bufP[num] != ',')
                {
                    array[num - num3] = bufP[num];
                }
                else
                {
                    if (bufP[num] == 94 || bufP[num] == '?' || bufP[num] == ',')
                    {
                        array[num - num3] = Terminator;
                        break;
                    }
                    // Turn a '$' between address parts into a space
                    if (bufP[num] == '$' && bufP[num + 1] != 94 && bufP[num + 1] != 32)
                    {
                        array[num - num3] = 32;
                    }
                    else
                    {
                        array[num - num3] = Terminator;
                        break;
                    }
                }
                num++;
            }
            if (num == num3 + 34)
            {
                array[num - num3] = Terminator;
            }
            addrP_DL = ToText(array);
            // Collapse ",$" in the name into ","
            num = 0;
            while (num < 35)
            {
                // The '$' is overwritten with ',' and the bytes from num on shift left by one, so
                // "DOE,$JOHN" becomes "DOE,JOHN". ParseName then sees a single ',' separator.
                if (array3[num] == ',' && array3[num + 1] == '$')
                {
                    array3[num + 1] = 44;
                    for (int i = num; i < 35; i++)
                    {
                        array3[i] = array3[i + 1];
                        if (array3[i] == Terminator)
                        {
                            break;
                        }
                    }
                }
                if (array3[num] == Terminator)
                {
                    break;
                }
                num++;
            }
            // Lets reparse NAME
            bool flag = false;
            num = 0;
            while (num < 35)
            {
                if (array3[num] == 36)
                {
                    flag = true;
                    break;
                }
                if (array3[num] == Terminator)
                {
                    break;
                }
                num++;
            }
            if (flag)
            {
                // Assume name is LAST$FIRST
                Problem = ParseName(array3, 2, '$');
            }
            else
            {
                // Assume name is LAST,FIRST
                Problem = ParseName(array3, 2, ',');
            }
            return Problem;
        }

        private static int ParseTrack2WithCheckDigits(byte[] bufP, string bufS)
        {
            // The licence letter is made as in ParseAAMVA_DL2AlphaTrackTwo. 16 bytes from '=' give
            // the dates plus a three-character suffix at 13-15 that is added to the licence. The
            // expiry is year, raw month and birth day; LastDayOfMonth is not used.
            Problem = 0;
            int num = 0;
            byte[] array = new byte[30];
            byte[] array2 = new byte[10];
            byte[] array3 = new byte[10];
            byte[] array4 = new byte[15];
            byte[] array5 = new byte[7];
            byte[] array6 = new byte[9];
            byte[] array7 = new byte[5];
            byte[] array8 = new byte[5];
            // Now lets double check the DL parsing
            if (!bufS.StartsWith(StringTable.Get(-1536051823 << 6 ^ 476930084)))
            {
                Problem = 1;
                return Problem;
            }
            Array.Copy(bufP, 0, array, 0, 25);
            num = 7;
            while (num < 21)
            {
                if (array[num] != 61)
                {
                    array4[num - 7] = array[num];
                }
                if (array[num] == 61)
                {
                    array4[num - 7] = 0;
                    break;
                }
                num++;
            }

            int num2 = 0;
            (num2) = ToText(array4).Length;
            array[0] = array4[0];
            array[1] = array4[1];
            array[2] = Terminator;
            int num3 = int.Parse(ToText(array));
            num3 += 64;
            array4[0] = (byte)num3;
            num = 1;
            while (num < num2)
            {
                array4[num] = array4[num + 1];
                num++;
            }
            LicenseNumber = ToText(array4);

            int num4 = bufS.IndexOf('=');
            Array.Copy(bufP, num4, array, 0, 16);
            array2[0] = array[1];
            array2[1] = array[2];
            array2[2] = Terminator;
            Problem = ExpandYear(array2, array3);
            if (Problem == 1)
            {
                return Problem;
            }
            array6[0] = array3[0];
            array6[1] = array3[1];
            array6[2] = array3[2];
            array6[3] = array3[3];
            // Example: "=270519850415ABC" with licence "0512345" gives expP_DL "20270515" and
            // LicenseNumber "E12345ABC".
            array6[4] = array[3];
            array6[5] = array[4];
            array6[6] = array[11];
            array6[7] = array[12];
            array6[8] = 0;
            array7[0] = array[5];
            array7[1] = array[6];
            array7[2] = array[7];
            array7[3] = array[8];
            array7[4] = 0;
            array8[0] = array[9];
            array8[1] = array[10];
            array8[2] = array[11];
            array8[3] = array[12];
            array8[4] = 0;
            array5[0] = array[13];
            array5[1] = array[14];
            array5[2] = array[15];
            array5[3] = Terminator;
            string dec = (ToText(array5));

            LicenseNumber += dec;
            expP_DL = ToText(array6);
            BirthMonthDay = ToText(array8);
            dobyearP_DL = ToText(array7);
            return Problem;
        }

        private static int ParseTrack1Mixed(byte[] bufP)
        {
            // Reads the fields like ParseAamvaTrack1. A name containing '$' is split with order 2
            // (last, first, middle, title), and a name without one is split on spaces with order
            // 0.
            Problem = 0;
            int num = 0;
            int num2 = 0;
            int num3 = 0;
            byte[] array = new byte[36];
            byte[] array2 = new byte[35];
            byte[] array3 = new byte[14];
            stateP_DL = ToText(new byte[]
            {
                bufP[1],
                bufP[2],
                0
            });
            num2 = 3;
            while (num2 < 16)
            {
                if (bufP[num2] == 94)
                {
                    array3[num2 - 3] = 0;
                    break;
                }
                array3[num2 - 3] = bufP[num2];
                num2++;
            }
            if (num2 < 16)
            {
                num2++;
            }
            else
            {
                array3[num2 - 3] = Terminator;
            }
            cityP_DL = ToText(array3);
            num = num2;
            num3 = 35;
            if (bufP[num] == 94)
            {
                num++;
                num3--;
            }
            num2 = num;
            while (num2 < num + num3)
            {
                if (bufP[num2] != 94)
                {
                    array[num2 - num] = bufP[num2];
                }
                else
                {
                    array[num2 - num] = Terminator;
                    break;
                }
                num2++;
            }
            if (num2 < num + 35)
            {
                num2++;
            }
            else
            {
                array[num2 - num] = Terminator;
            }
            int num4 = num2;
            num2 = num4;
            while (num2 < num4 + 34)
            {
                if (bufP[num2] != 94 && bufP[num2] != '$' && bufP[num2] != '?')
                {
                    array2[num2 - num4] = bufP[num2];
                }
                else
                {
                    if (bufP[num2] == 94 || bufP[num2] == '?')
                    {
                        array2[num2 - num4] = Terminator;
                        break;
                    }
                    // Turn a '$' between address parts into a space
                    if (bufP[num2] == '$' && bufP[num2 + 1] != 94 && bufP[num2 + 1] != 32)
                    {
                        array2[num2 - num4] = 32;
                    }
                    else
                    {
                        array2[num2 - num4] = Terminator;
                        break;
                    }
                }
                num2++;
            }
            if (num2 == num4 + 34)
            {
                array2[num2 - num4] = Terminator;
            }
            addrP_DL = ToText(array2);
            // Name now parse name
            bool flag = false;
            num2 = 0;
            while (num2 < 35)
            {
                if (array[num2] == 36)
                {
                    flag = true;
                    break;
                }
                if (array[num2] == Terminator)
                {
                    break;
                }
                num2++;
            }
            if (flag)
            {
                // Assume name is LAST$FIRST
                Problem = ParseName(array, 2, '$');
            }
            else
            {
                // Assume name is LAST FIRST and treat it as parse 0
                Problem = ParseName(array, 0, ' ');
            }
            return Problem;
        }

        private static int ParseTrack2AlphaPrefix(byte[] bufP, string bufS)
        {
            // The licence letter is made as in ParseAAMVA_DL2AlphaTrackTwo. A code of "00" gives
            // '@' (64), which is then removed. The dates follow one of two forms, chosen by a
            // StringTable prefix after '='.
            Problem = 0;
            int num = 0;
            byte[] array = new byte[30];
            byte[] array2 = new byte[10];
            byte[] array3 = new byte[10];
            byte[] array4 = new byte[15];
            byte[] array6 = new byte[9];
            byte[] array7 = new byte[5];
            byte[] array8 = new byte[5];
            // Now lets double check the DL parsing
            if (!bufS.StartsWith(StringTable.Get(unchecked(-733873277 + -1850961750) ^ 1710131273)))
            {
                Problem = 1;
                return Problem;
            }
            Array.Copy(bufP, 0, array, 0, 25);
            num = 7;
            while (num < 21)
            {
                if (array[num] != 61)
                {
                    array4[num - 7] = array[num];
                }
                if (array[num] == 61)
                {
                    array4[num - 7] = 0;
                    break;
                }
                num++;
            }
            int num2 = 0;
            (num2) = ToText(array4).Length;
            array[0] = array4[0];
            array[1] = array4[1];
            array[2] = Terminator;
            int num3 = int.Parse(ToText(array));
            num3 += 64;
            array4[0] = (byte)num3;
            num = 1;
            while (num < num2)
            {
                array4[num] = array4[num + 1];
                num++;
            }
            // Example: "001234" becomes "@1234" and then "1234". The shift stops at the zero after
            // the text.
            if (array4[0] == '@')
            {
                num = 0;
                while (num < num2)
                {
                    if (array4[num] == 0)
                    {
                        break;
                    }
                    array4[num] = array4[num + 1];
                    num++;
                }
            }
            LicenseNumber = ToText(array4);

            int num4 = bufS.IndexOf('=');
            Array.Copy(bufP, num4, array, 0, 20);

            // Expiry derived from the birth year
            if (ToText(array).StartsWith(StringTable.Get(-1919412325 << 5 ^ -1291651312)))
            {
                // No expiry is read from the track in this form. The year is the birth year plus
                // 60 and the month-day is the birth month-day, so "1985" and "0415" give
                // "20450415". int.Parse throws on a birth year that is not numeric.
                array7[0] = array[5];
                array7[1] = array[6];
                array7[2] = array[7];
                array7[3] = array[8];
                array7[4] = 0;
                array8[0] = array[9];
                array8[1] = array[10];
                array8[2] = array[11];
                array8[3] = array[12];
                array8[4] = 0;
                array6[4] = array8[0];
                array6[5] = array8[1];
                array6[6] = array8[2];
                array6[7] = array8[3];
                array6[8] = 0;
                BirthMonthDay = ToText(array8);
                dobyearP_DL = ToText(array7);
                int expyr = int.Parse(dobyearP_DL);
                expyr = expyr + 60;
                array = ToBytes(expyr.ToString());
                array6[0] = array[0];
                array6[1] = array[1];
                array6[2] = array[2];
                array6[3] = array[3];
                expP_DL = ToText(array6);
                return Problem;
            }

            // Otherwise the ParseAamvaTrack2 form: expiry year, last day of the expiry month and
            // the '9' birth-month fix. The expiry day is not replaced by the birth day here.
            array2[0] = array[1];
            array2[1] = array[2];
            array2[2] = Terminator;
            Problem = ExpandYear(array2, array3);
            if (Problem == 1)
            {
                return Problem;
            }
            array6[0] = array3[0];
            array6[1] = array3[1];
            array6[2] = array3[2];
            array6[3] = array3[3];
            array2[0] = array[3];
            array2[1] = array[4];
            array2[2] = Terminator;
            Problem = LastDayOfMonth(array2, array3);
            if (Problem == 1)
            {
                return Problem;
            }
            array6[4] = array3[0];
            array6[5] = array3[1];
            array6[6] = array3[2];
            array6[7] = array3[3];
            array6[8] = 0;
            array7[0] = array[5];
            array7[1] = array[6];
            array7[2] = array[7];
            array7[3] = array[8];
            array7[4] = 0;
            array8[0] = array[9];
            array8[1] = array[10];
            array8[2] = array[11];
            array8[3] = array[12];
            array8[4] = 0;
            if (array8[0] == '9')
            {
                array8[0] = array[3];
                array8[1] = array[4];
            }
            expP_DL = ToText(array6);
            BirthMonthDay = ToText(array8);
            dobyearP_DL = ToText(array7);
            return Problem;
        }

        private static int ParseTrack2BirthBasedExpiry(byte[] bufP, string bufS)
        {
            // The licence number starts at index 8 rather than 7. Letter and '@' handling match
            // ParseTrack2AlphaPrefix, and the expiry is always the birth year plus 60 with the
            // birth month-day.
            Problem = 0;
            int num = 0;
            byte[] array = new byte[30];
            byte[] array4 = new byte[15];
            byte[] array6 = new byte[9];
            byte[] array7 = new byte[5];
            byte[] array8 = new byte[5];
            // Now lets double check the DL parsing
            if (!bufS.StartsWith(StringTable.Get(264772894 ^ 264771962)))
            {
                Problem = 1;
                return Problem;
            }
            Array.Copy(bufP, 0, array, 0, 25);
            num = 8;
            while (num < 21)
            {
                if (array[num] != 61)
                {
                    array4[num - 8] = array[num];
                }
                if (array[num] == 61)
                {
                    array4[num - 8] = 0;
                    break;
                }
                num++;
            }

            int num2 = 0;
            (num2) = ToText(array4).Length;
            array[0] = array4[0];
            array[1] = array4[1];
            array[2] = Terminator;
            int num3 = int.Parse(ToText(array));
            num3 += 64;
            array4[0] = (byte)num3;
            num = 1;
            while (num < num2)
            {
                array4[num] = array4[num + 1];
                num++;
            }
            if (array4[0] == '@')
            {
                num = 0;
                while (num < num2)
                {
                    array4[num] = array4[num + 1];
                    num++;
                }
            }
            LicenseNumber = ToText(array4);

            int num4 = bufS.IndexOf('=');
            Array.Copy(bufP, num4, array, 0, 20);
            array7[0] = array[5];
            array7[1] = array[6];
            array7[2] = array[7];
            array7[3] = array[8];
            array7[4] = 0;
            array8[0] = array[9];
            array8[1] = array[10];
            array8[2] = array[11];
            array8[3] = array[12];
            array8[4] = 0;
            array6[4] = array8[0];
            array6[5] = array8[1];
            array6[6] = array8[2];
            array6[7] = array8[3];
            array6[8] = 0;
            BirthMonthDay = ToText(array8);
            dobyearP_DL = ToText(array7);
            // Example: birth year "1990" and month-day "0704" give expP_DL "20500704".
            int num5 = int.Parse(dobyearP_DL);
            num5 = num5 + 60;
            array = ToBytes(num5.ToString());

            array6[0] = array[0];
            array6[1] = array[1];
            array6[2] = array[2];
            array6[3] = array[3];
            expP_DL = ToText(array6);
            return Problem;
        }

        private static int ParseTrack1LongCity(byte[] bufP)
        {
            // Reads state, city, name and address like ParseAamvaTrack1, with two differences. A
            // city that fills its 13 bytes may be replaced by a longer span from further along the
            // track, and the address ends at the first '$'.
            Problem = 0;
            int num = 0;
            int num2 = 0;
            int num3 = 0;
            byte[] array = new byte[36];
            byte[] array2 = new byte[35];
            byte[] array3 = new byte[14];
            stateP_DL = ToText(new byte[]
            {
                bufP[1],
                bufP[2],
                0
            });
            num2 = 3;
            while (num2 < 16)
            {
                if (bufP[num2] == 94)
                {
                    array3[num2 - 3] = 0;
                    break;
                }
                array3[num2 - 3] = bufP[num2];
                num2++;
            }
            if (num2 < 16)
            {
                num2++;
            }
            else
            {
                array3[num2 - 3] = Terminator;
            }
            cityP_DL = ToText(array3);

            // A city that fills the whole field may continue further on the track
            if (num2 == 16 && stateP_DL.Equals(StringTable.Get(-1244702440 ^ -1244701818)))
            {
                // num2 is 16 both when 13 characters filled the city and when a '^' sat at byte
                // 15. pos1 finds the city text again from byte 17 on; pos2 finds a StringTable
                // marker, trying a second if absent. The city becomes pos1 to pos2 when that span
                // exceeds 13; the name is still read from num2.
                int startpos = num2;
                string tmpStr = ToText(bufP);
                int pos1 = tmpStr.IndexOf(cityP_DL, startpos + 1);
                int pos2 = tmpStr.IndexOf(StringTable.Get(-495916591 ^ -495916209), startpos + 1);
                if (pos2 == -1)
                {
                    pos2 = tmpStr.IndexOf(StringTable.Get(2138389526 ^ 2138388584), startpos + 1);
                }
                if (pos1 != -1 && pos2 != -1 && (pos2 - pos1) > 13)
                {
                    cityP_DL = tmpStr.Substring(pos1, pos2 - pos1);

                }
            }
            num3 = 35;
            if (bufP[num2] == 94)
            {
                num2++;
                num3--;
            }
            num = num2;
            while (num < num2 + num3)
            {
                if (bufP[num] != 94)
                {
                    array[num - num2] = bufP[num];
                }
                else
                {
                    array[num - num2] = Terminator;
                    break;
                }
                num++;
            }
            if (num < num2 + 35)
            {
                num++;
            }
            else
            {
                array[num - num2] = Terminator;
            }
            int num4 = num;
            num = num4;
            while (num < num4 + 34)
            {
                if (bufP[num] != 94 && bufP[num] != '$' && bufP[num] != '?')
                {
                    array2[num - num4] = bufP[num];
                }
                else
                {
                    array2[num - num4] = Terminator;
                    break;
                }
                num++;
            }
            if (num == num4 + 34)
            {
                array2[num - num4] = Terminator;
            }
            addrP_DL = ToText(array2);
            // Name now parse name
            bool flag = false;
            num = 0;
            while (num < 35)
            {
                if (array[num] == 36)
                {
                    flag = true;
                    break;
                }
                if (array[num] == Terminator)
                {
                    break;
                }
                num++;
            }
            // A name with '$' uses order 2; a name without one uses order 0, split on spaces.
            if (flag)
            {
                // Assume name is LAST$FIRST
                Problem = ParseName(array, 2, '$');
            }
            else
            {
                // Assume name is LAST FIRST
                Problem = ParseName(array, 0, ' ');
            }
            return Problem;
        }

        private static int ParseTrack2FixedDates(byte[] bufP, string bufS)
        {
            // The licence number runs from index 7 to '=' as usual, but the dates sit at fixed
            // track positions rather than after '='. Expiry year is 21-22, birth year 25-28 and
            // birth month-day 29-32; bytes 23-24 are not read.
            Problem = 0;
            int num = 0;
            byte[] array = new byte[30];
            byte[] array2 = new byte[10];
            byte[] array4 = new byte[15];
            byte[] array5 = new byte[9];
            byte[] array6 = new byte[5];
            byte[] array7 = new byte[5];
            // Now lets double check the DL parsing
            if (!bufS.StartsWith(StringTable.Get(445775389 ^ 445774457)))
            {
                Problem = 1;
                return Problem;
            }
            Array.Copy(bufP, 0, array, 0, 25);
            num = 7;
            while (num < 21)
            {
                if (array[num] != 61)
                {
                    array4[num - 7] = array[num];
                }
                if (array[num] == 61)
                {
                    array4[num - 7] = 0;
                    break;
                }
                num++;
            }
            LicenseNumber = ToText(array4);
            array[0] = bufP[21];
            array[1] = bufP[22];
            array[2] = Terminator;
            Problem = ExpandYear(array, array2);
            if (Problem == 1)
            {
                return Problem;
            }
            array5[0] = array2[0];
            array5[1] = array2[1];
            array5[2] = array2[2];
            array5[3] = array2[3];
            // The expiry's month and day both come from the birth date. Year bytes "27" with birth
            // "19850415" give expP_DL "20270415".
            array5[4] = bufP[29];
            array5[5] = bufP[30];
            array5[6] = bufP[31];
            array5[7] = bufP[32];
            array5[8] = 0;
            array6[0] = bufP[25];
            array6[1] = bufP[26];
            array6[2] = bufP[27];
            array6[3] = bufP[28];
            array6[4] = 0;
            array7[0] = bufP[29];
            array7[1] = bufP[30];
            array7[2] = bufP[31];
            array7[3] = bufP[32];
            array7[4] = 0;
            expP_DL = ToText(array5);
            BirthMonthDay = ToText(array7);
            dobyearP_DL = ToText(array6);
            return Problem;
        }

        /// <summary>
        /// After the prefix check the licence number runs from index 7 to '=' (at most 11 chars);
        /// a shorter one returns 1. Characters 3-6 are two two-digit codes that become letters
        /// when both are 1-26. Example: "123" + "0512" + "3456" gives "123EL3456". Dates are read
        /// as in ParseTrack2FixedDates.
        /// </summary>
        public static int ParseIowaTrackTwo(byte[] bufP, string bufS)
        {
            Problem = 0;
            int num = 0;
            byte[] array = new byte[30];
            byte[] array2 = new byte[10];
            byte[] array3 = new byte[15];
            byte[] array4 = new byte[9];
            byte[] array5 = new byte[5];
            byte[] array6 = new byte[5];
            // Now lets double check the DL parsing
            if (!bufS.StartsWith(StringTable.Get(-318459331 ^ -318458279)))
            {
                Problem = 1;
                return Problem;
            }
            Array.Copy(bufP, 0, array, 0, 25);
            num = 7;
            // A bound of 18 allows at most 11 characters (indexes 7-17), and the length test below
            // then requires exactly 11.
            while (num < 18)
            {
                if (array[num] != 61)
                {
                    array3[num - 7] = array[num];
                }
                if (array[num] == 61)
                {
                    array3[num - 7] = 0;
                    break;
                }
                num++;
            }
            LicenseNumber = ToText(array3);
            if (LicenseNumber.Length < 11)
            {
                Problem = 1;
                return Problem;
            }
            string h = LicenseNumber.Substring(0, 3);

            string p = LicenseNumber.Substring(3, 4);

            string t = LicenseNumber.Substring(7, 4);
            string j1 = p.Substring(0, 2);
            string j2 = p.Substring(2, 2);
            // int.Parse throws if either pair is not digits, and nothing in this class catches it.
            int csk1 = int.Parse(j1);
            int csk2 = int.Parse(j2);
            // insure both are letters
            if (csk1 < 1 || csk1 > 26 || csk2 < 1 || csk2 > 26)
            {
                // When either code is outside 1-26, the number is cut to 9 characters by zeroing
                // index 9. Example: "12300993456" becomes "123009934".
                array3[9] = 0;
                LicenseNumber = ToText(array3);

            }   
            else
            {
                
                csk1 = csk1 + 64;
                csk2 = csk2 + 64;
                // convert back to strings
                array[0] = (byte)csk1;
                array[1] = 0;
                string j3 = ToText(array);
                array[0] = (byte)csk2;
                array[1] = 0;
                string j4 = ToText(array);
                // array serves as a one-character string buffer here. It is refilled from bufP for
                // the dates below.
                p = j3 + j4;
                // reproduce DL
                LicenseNumber = h + p + t;
            }

            array[0] = bufP[21];
            array[1] = bufP[22];
            array[2] = Terminator;
            Problem = ExpandYear(array, array2);
            if (Problem == 1)
            {
                return Problem;
            }
            array4[0] = array2[0];
            array4[1] = array2[1];
            array4[2] = array2[2];
            array4[3] = array2[3];
            array4[4] = bufP[29];
            array4[5] = bufP[30];
            array4[6] = bufP[31];
            array4[7] = bufP[32];
            array4[8] = 0;
            array5[0] = bufP[25];
            array5[1] = bufP[26];
            array5[2] = bufP[27];
            array5[3] = bufP[28];
            array5[4] = 0;
            array6[0] = bufP[29];
            array6[1] = bufP[30];
            array6[2] = bufP[31];
            array6[3] = bufP[32];
            array6[4] = 0;
            
            expP_DL = ToText(array4);
            BirthMonthDay = ToText(array6);
            dobyearP_DL = ToText(array5);
            return Problem;
        }

        private static int ParseTrack1DollarName(byte[] bufP)
        {
            // Reads the fields like ParseTrack1Mixed, but always splits the name on '$' and spaces
            // with order 2, whether or not a '$' is present.
            Problem = 0;
            int num = 0;
            int num2 = 0;
            int num3 = 0;
            byte[] array = new byte[36];
            byte[] array2 = new byte[35];
            byte[] array3 = new byte[14];
            stateP_DL = ToText(new byte[]
            {
                bufP[1],
                bufP[2],
                0
            });
            num2 = 3;
            while (num2 < 16)
            {
                if (bufP[num2] == 94)
                {
                    array3[num2 - 3] = 0;
                    break;
                }
                array3[num2 - 3] = bufP[num2];
                num2++;
            }
            if (num2 < 16)
            {
                num2++;
            }
            else
            {
                array3[num2 - 3] = Terminator;
            }
            cityP_DL = ToText(array3);
            num = num2;
            num3 = 35;
            if (bufP[num] == 94)
            {
                num++;
                num3--;
            }
            num2 = num;
            while (num2 < num + num3)
            {
                if (bufP[num2] != 94)
                {
                    array[num2 - num] = bufP[num2];
                }
                else
                {
                    array[num2 - num] = Terminator;
                    break;
                }
                num2++;
            }
            if (num2 < num + 35)
            {
                num2++;
            }
            else
            {
                array[num2 - num] = Terminator;
            }
            int num4 = num2;
            num2 = num4;
            while (num2 < num4 + 34)
            {
                if (bufP[num2] != 94 && bufP[num2] != '$' && bufP[num2] != '?')
                {
                    array2[num2 - num4] = bufP[num2];
                }
                else
                {
                    if (bufP[num2] == 94 || bufP[num2] == '?')
                    {
                        array2[num2 - num4] = Terminator;
                        break;
                    }
                    // Turn a '$' between address parts into a space
                    if (bufP[num2] == '$' && bufP[num2 + 1] != 94 && bufP[num2 + 1] != 32)
                    {
                        array2[num2 - num4] = 32;
                    }
                    else
                    {
                        array2[num2 - num4] = Terminator;
                        break;
                    }
                }
                num2++;
            }
            if (num2 == num4 + 34)
            {
                array2[num2 - num4] = Terminator;
            }
            addrP_DL = ToText(array2);
            Problem = ParseName(array, 2, '$');
            return Problem;
        }

        private static int ParseTrack2TwoLetterPrefix(byte[] bufP, string bufS)
        {
            // Turns the first four licence digits into two letters. The dates are then read at a
            // position after '=' that depends on three '0' bytes.
            Problem = 0;
            int num = 0;
            byte[] array = new byte[30];
            byte[] array2 = new byte[10];
            byte[] array3 = new byte[10];
            byte[] array4 = new byte[15];
            byte[] array5 = new byte[9];
            byte[] array6 = new byte[5];
            byte[] array7 = new byte[5];
            // Now lets double check the DL parsing
            if (!bufS.StartsWith(StringTable.Get(24064881 ^ 24065813)))
            {

                Problem = 1;
                return Problem;
            }
            Array.Copy(bufP, 0, array, 0, 25);
            num = 7;
            while (num < 21)
            {
                if (array[num] != 61)
                {
                    array4[num - 7] = array[num];
                }
                if (array[num] == 61)
                {
                    array4[num - 7] = 0;
                    break;
                }
                num++;
            }

            int num2 = 0;
            (num2) = ToText(array4).Length;
            // Example: "0102345" gives 'A' from 01 and 'B' from 02, and the shift by two leaves
            // "AB345".
            array[0] = array4[0];
            array[1] = array4[1];
            array[2] = Terminator;
            int num3 = int.Parse(ToText(array));
            num3 += 64;
            array4[0] = (byte)num3;
            array[0] = array4[2];
            array[1] = array4[3];
            array[2] = Terminator;
            int num5 = int.Parse(ToText(array));
            num5 += 64;
            array4[1] = (byte)num5;
            num = 2;
            while (num < num2)
            {
                array4[num] = array4[num + 2];
                num++;
            }
            LicenseNumber = ToText(array4);

            int num4 = bufS.IndexOf('=');
            Array.Copy(bufP, num4, array, 0, 16);

            // If the three bytes after '=' are not all '0', every byte from array[0] moves three
            // places right, highest index first so none is overwritten before it moves.
            // "=270519850415" and "=000270519850415" then give the same dates: expiry "20270531",
            // birth "1985" and "0415".
            if (array[1] != 48 || array[2] != 48 || array[3] != 48)
            {
                array[17] = Terminator;
                array[16] = array[13];
                array[15] = array[12];
                array[14] = array[11];
                array[13] = array[10];
                array[12] = array[9];
                array[11] = array[8];
                array[10] = array[7];
                array[9] = array[6];
                array[8] = array[5];
                array[7] = array[4];
                array[6] = array[3];
                array[5] = array[2];
                array[4] = array[1];
                array[3] = array[0];
            }
            array2[0] = array[4];
            array2[1] = array[5];
            array2[2] = Terminator;
            Problem = ExpandYear(array2, array3);
            if (Problem == 1)
            {
                return Problem;
            }
            array5[0] = array3[0];
            array5[1] = array3[1];
            array5[2] = array3[2];
            array5[3] = array3[3];
            array2[0] = array[6];
            array2[1] = array[7];
            array2[2] = Terminator;
            Problem = LastDayOfMonth(array2, array3);
            if (Problem == 1)
            {
                return Problem;
            }
            array5[4] = array3[0];
            array5[5] = array3[1];
            array5[6] = array3[2];
            array5[7] = array3[3];
            array5[8] = 0;
            array6[0] = array[8];
            array6[1] = array[9];
            array6[2] = array[10];
            array6[3] = array[11];
            array6[4] = 0;
            array7[0] = array[12];
            array7[1] = array[13];
            array7[2] = array[14];
            array7[3] = array[15];
            array7[4] = 0;
            expP_DL = ToText(array5);
            BirthMonthDay = ToText(array7);
            dobyearP_DL = ToText(array6);
            return Problem;
        }
        
        private static int ParseTrack2ZeroDates(byte[] bufP, string bufS)
        {
            // A licence number with '0' at positions 0, 5 and 7 is rebuilt from the birth date. An
            // expiry month of "00" gives a fixed expiry start. Either way the last two expiry
            // characters are the birth day.
            Problem = 0;
            int num = 0;
            byte[] array = new byte[30];
            byte[] array2 = new byte[10];
            byte[] array3 = new byte[10];
            byte[] array4 = new byte[15];
            byte[] array5 = new byte[9];
            byte[] array6 = new byte[5];
            byte[] array7 = new byte[5];
            // Now lets double check the DL parsing
            if (!bufS.StartsWith(StringTable.Get(-694777304 ^ -694776244)))
            {
                Problem = 1;
                return Problem;
            }
            Array.Copy(bufP, 0, array, 0, 25);
            num = 7;
            while (num < 21)
            {
                if (array[num] != 61)
                {
                    array4[num - 7] = array[num];
                }
                if (array[num] == 61)
                {
                    array4[num - 7] = 0;
                    break;
                }
                num++;
            }
            if (array4[0] == '0' && array4[5] == '0' && array4[7] == '0')
            {
                array5[0] = 50;
                array5[1] = 49;
                array5[2] = 48;
                array5[3] = 48;
                array5[4] = 48;
                array5[5] = 48;
            }
            int num2 = bufS.IndexOf('=');
            Array.Copy(bufP, num2, array, 0, 20);
            // Example: "=270019850415" has month "00", so the fixed start is used with day "15".
            // "=270519850415" gives "20270515".
            if (array[3] == '0' && array[4] == '0')
            {
                array5[0] = 50;
                array5[1] = 49;
                array5[2] = 48;
                array5[3] = 48;
                array5[4] = 48;
                array5[5] = 48;
            }
            else
            {
                array2[0] = array[1];
                array2[1] = array[2];
                array2[2] = Terminator;
                Problem = ExpandYear(array2, array3);
                if (Problem == 1)
                {
                    return Problem;
                }
                array5[0] = array3[0];
                array5[1] = array3[1];
                array5[2] = array3[2];
                array5[3] = array3[3];
                array5[4] = array[3];
                array5[5] = array[4];
            }
            array6[0] = array[5];
            array6[1] = array[6];
            array6[2] = array[7];
            array6[3] = array[8];
            array6[4] = 0;
            array7[0] = array[9];
            array7[1] = array[10];
            array7[2] = array[11];
            array7[3] = array[12];
            array7[4] = 0;
            array5[6] = array7[2];
            array5[7] = array7[3];
            array5[8] = 0;
            // A zeroed licence number is rebuilt from the birth date
            if (array4[0] == '0' && array4[5] == '0' && array4[7] == '0')
            {
                // Example: birth year "1985" and month-day "0415" give LicenseNumber "19850415".
                array4[0] = array6[0];
                array4[1] = array6[1];
                array4[2] = array6[2];
                array4[3] = array6[3];
                array4[4] = array7[0];
                array4[5] = array7[1];
                array4[6] = array7[2];
                array4[7] = array7[3];
                array4[8] = Terminator;
            }
            LicenseNumber = ToText(array4);

            expP_DL = ToText(array5);
            BirthMonthDay = ToText(array7);
            dobyearP_DL = ToText(array6);
            return Problem;
        }

        private static int ParseTrack1Alternate(byte[] bufP)
        {
            // Reads the fields as in ParseAamvaTrack1, without the empty-field skip. With '$' the
            // name is read last name first (order 0). Without it, order 1 applies, so "JOHN A DOE"
            // gives first JOHN, middle A, last DOE.
            Problem = 0;
            int num = 0;
            int num2 = 0;
            int num3 = 0;
            byte[] array = new byte[36];
            byte[] array2 = new byte[35];
            byte[] array3 = new byte[14];
            stateP_DL = ToText(new byte[]
            {
                bufP[1],
                bufP[2],
                0
            });
            num2 = 3;
            while (num2 < 16)
            {
                if (bufP[num2] == 94)
                {
                    array3[num2 - 3] = 0;
                    break;
                }
                array3[num2 - 3] = bufP[num2];
                num2++;
            }
            if (num2 < 16)
            {
                num2++;
            }
            else
            {
                array3[num2 - 3] = Terminator;
            }
            cityP_DL = ToText(array3);
            num = num2;
            num3 = 35;
            num2 = num;
            while (num2 < num + num3)
            {
                if (bufP[num2] != 94)
                {
                    array[num2 - num] = bufP[num2];
                }
                else
                {
                    array[num2 - num] = Terminator;
                    break;
                } 
                num2++;
            }
            if (num2 < num + 35)
            {
                num2++;
            }
            else
            {
                array[num2 - num] = Terminator;
            }
            int num4 = num2;
            num2 = num4;
            while (num2 < num4 + 34)
            {
                if (bufP[num2] != 94 && bufP[num2] != '$' && bufP[num2] != '?')
                {
                    array2[num2 - num4] = bufP[num2];
                }
                else
                {
                    if (bufP[num2] == 94 || bufP[num2] == '?')
                    {
                        array2[num2 - num4] = Terminator;
                        break;
                    }
                    // Turn a '$' between address parts into a space
                    if (bufP[num2] == '$' && bufP[num2 + 1] != 94 && bufP[num2 + 1] != 32)
                    {
                        array2[num2 - num4] = 32;
                    }
                    else
                    {
                        array2[num2 - num4] = Terminator;
                        break;
                    }
                }
                num2++;
            }
            if (num2 == num4 + 34)
            {
                array2[num2 - num4] = Terminator;
            }
            addrP_DL = ToText(array2);
            // Name now parse name
            bool flag = false;
            num2 = 0;
            while (num2 < 35)
            {
                if (array[num2] == 36)
                {
                    flag = true;
                    break;
                }
                if (array[num2] == Terminator)
                {
                    break;
                }
                num2++;
            }
            if (flag)
            {
                // Assume name is LAST$FIRST and treat it as parse 0
                  Problem = ParseName(array, 0, '$');
            }
            else
            {
                // Assume name is FIRST LAST and treat it as parse 1
                  Problem = ParseName(array, 1, ' ');
            }
            return Problem;
        }

        private static int ParseTrack2TrailingLetter(byte[] bufP, string bufS)
        {
            // The licence letter is not at the front of the number; its two-digit code comes after
            // the birth month-day. The number is moved right by one to make room at index 0.
            Problem = 0;
            int num = 0;
            byte[] array = new byte[30];
            byte[] array2 = new byte[10];
            byte[] array3 = new byte[10];
            byte[] array4 = new byte[15];
            byte[] array5 = new byte[9];
            byte[] array6 = new byte[5];
            byte[] array7 = new byte[5];
            // Now lets double check the DL parsing
            if (!bufS.StartsWith(StringTable.Get(254889602 << 3 ^ 2039115892)))
            {
                Problem = 1;
                return Problem;
            }
            Array.Copy(bufP, 0, array, 0, 25);
            num = 7;
            while (num < 21)
            {
                if (array[num] != 61)
                {
                    array4[num - 7] = array[num];
                }
                if (array[num] == 61)
                {
                    array4[num - 7] = 0;
                    break;
                }
                num++;
            }
            // Copies run from the top down so each byte moves before it is overwritten. "1234567"
            // becomes " 1234567", with the space holding index 0 until the letter is written.
            array4[14] = array4[13];
            array4[13] = array4[12];
            array4[12] = array4[11];
            array4[11] = array4[10];
            array4[10] = array4[9];
            array4[9] = array4[8];
            array4[8] = array4[7];
            array4[7] = array4[6];
            array4[6] = array4[5];
            array4[5] = array4[4];
            array4[4] = array4[3];
            array4[3] = array4[2];
            array4[2] = array4[1];
            array4[1] = array4[0];
            array4[0] = 0x20;
            int num2 = bufS.IndexOf('=');
            Array.Copy(bufP, num2, array, 0, 20);
            array2[0] = array[1];
            array2[1] = array[2];
            array2[2] = Terminator;
            Problem = ExpandYear(array2, array3);
            if (Problem == 1)
            {
                array5[0] = 0;
                return Problem;
            }
            array5[0] = array3[0];
            array5[1] = array3[1];
            array5[2] = array3[2];
            array5[3] = array3[3];
            array5[4] = array[3];
            array5[5] = array[4];
            array6[0] = array[5];
            array6[1] = array[6];
            array6[2] = array[7];
            array6[3] = array[8];
            array6[4] = 0;
            array7[0] = array[9];
            array7[1] = array[10];
            array7[2] = array[11];
            array7[3] = array[12];
            array7[4] = 0;
            array5[6] = array7[2];
            array5[7] = array7[3];
            array5[8] = 0;
            // Example: "=270519850415X12" holds code "12" at bytes 14-15, which gives 12 + 64 =
            // 76, 'L'. The result is LicenseNumber "L1234567" and expP_DL "20270515". Byte 13 is
            // not read, and int.Parse throws on a code that is not digits.
            array[0] = array[14];
            array[1] = array[15];
            array[2] = Terminator;
            int result = int.Parse(ToText(array));
            result += 64;
            array4[0] = (byte)result;
            LicenseNumber = ToText(array4);
            expP_DL = ToText(array5);
            BirthMonthDay = ToText(array7);
            dobyearP_DL = ToText(array6);
            return Problem;
        }

        private static int ParseTrack2VariableLetter(byte[] bufP, string bufS)
        {
            // The position of '=' chooses where the letter code is. With '=' at 19 the code is the
            // two digits after the birth month-day; with '=' at 20 it is the first two licence
            // digits.
            Problem = 0;
            int num = 0;
            byte[] array = new byte[30];
            byte[] array2 = new byte[10];
            byte[] array3 = new byte[10];
            byte[] array4 = new byte[15];
            byte[] array5 = new byte[9];
            byte[] array6 = new byte[5];
            byte[] array7 = new byte[5];
            byte[] array8 = new byte[2];
            // Now lets double check the DL parsing
            if (!bufS.StartsWith(StringTable.Get(-561466619 << 2 ^ 2049099888)))
            {
                Problem = 1;
                return Problem;

            }
            Array.Copy(bufP, 0, array, 0, 25);
            num = 7;
            while (num < 21)
            {
                if (array[num] != 61)
                {
                    array4[num - 7] = array[num];
                }
                if (array[num] == 61)
                {
                    array4[num - 7] = 0;
                    break;
                }
                num++;
            }
            // '=' at 19 means a 12-character number. It moves right one place, and index 0 waits
            // for the letter.
            if (num == 19)
            {
                array4[14] = array4[13];
                array4[13] = array4[12];
                array4[12] = array4[11];
                array4[11] = array4[10];
                array4[10] = array4[9];
                array4[9] = array4[8];
                array4[8] = array4[7];
                array4[7] = array4[6];
                array4[6] = array4[5];
                array4[5] = array4[4];
                array4[4] = array4[3];
                array4[3] = array4[2];
                array4[2] = array4[1];
                array4[1] = array4[0];
                array4[0] = 0x20;
            }
            // '=' at 20 means a 13-character number. The first two characters are kept as the
            // letter code and the rest move left behind the placeholder at index 0, so
            // "0512345678901" becomes " 12345678901" with code "05".
            if (num == 20)
            {
                array8[0] = array4[0];
                array8[1] = array4[1];
                array4[0] = 0x20;
                array4[1] = array4[2];
                array4[2] = array4[3];
                array4[3] = array4[4];
                array4[4] = array4[5];
                array4[5] = array4[6];
                array4[6] = array4[7];
                array4[7] = array4[8];
                array4[8] = array4[9];
                array4[9] = array4[10];
                array4[10] = array4[11];
                array4[11] = array4[12];
                array4[12] = array4[13];
            }
            int num2 = bufS.IndexOf('=');

            Array.Copy(bufP, num2, array, 0, 20);
            array2[0] = array[1];
            array2[1] = array[2];
            array2[2] = Terminator;
            Problem = ExpandYear(array2, array3);
            if (Problem == 1)
            {
                array5[0] = 0;
                return Problem;
            }
            array5[0] = array3[0];
            array5[1] = array3[1];
            array5[2] = array3[2];
            array5[3] = array3[3];
            array5[4] = array[3];
            array5[5] = array[4];
            array6[0] = array[5];
            array6[1] = array[6];
            array6[2] = array[7];
            array6[3] = array[8];
            array6[4] = 0;
            array7[0] = array[9];
            array7[1] = array[10];
            array7[2] = array[11];
            array7[3] = array[12];
            array7[4] = 0;
            array5[6] = array7[2];
            array5[7] = array7[3];
            array5[8] = 0;
            // Example for '=' at 19: "=270519850415" followed by "12" at indexes 13-14 puts 'L' in
            // front of the 12 licence characters.
            if (num == 19)
            {
                array[0] = array[13];
                array[1] = array[14];
                array[2] = Terminator;
            }
            if (num == 20)
            {
                array[0] = array8[0];
                array[1] = array8[1];
                array[2] = Terminator;
                // For '=' at 20, the byte after the birth month-day is added as the last licence
                // character. With code "05" the number becomes "E12345678901" followed by that
                // byte.
                array4[12] = array[13];
                array4[13] = Terminator;
            }
            string dec = ToText(array);
            int result = 0;

            // With '=' at neither index 19 nor 20 there is no letter code, and the track is not
            // this layout.
            if (!int.TryParse(dec, out result))
            {
                Problem = 1;
                return Problem;
            }
            result += 64;
            array4[0] = (byte)result;
            LicenseNumber = ToText(array4);
            expP_DL = ToText(array5);
            BirthMonthDay = ToText(array7);
            dobyearP_DL = ToText(array6);
            return Problem;
        }

        public static int ParseMNTrack3Long(byte[] bufP)
        {
            // 29-character track-3 layout: zip 4-12, class 13, one restriction byte at 15, sex 17,
            // height 19-20, weight 21-23, eyes 25-27. Hair and endorsements are not written here.
            Problem = 0;
            byte[] array = new byte[11];
            byte[] array2 = new byte[3];
            byte[] array3 = new byte[11];
            byte[] array5 = new byte[2];
            byte[] array6 = new byte[4];
            byte[] array7 = new byte[4];
            byte[] array9 = new byte[4];
            if (bufP[4] > 32 && bufP[4] < 126)
            {
                array[0] = bufP[4];
                array[1] = bufP[5];
                array[2] = bufP[6];
                array[3] = bufP[7];
                array[4] = bufP[8];
                array[5] = bufP[9];
                array[6] = bufP[10];
                array[7] = bufP[11];
                array[8] = bufP[12];
                array[9] = Terminator;
                array[10] = Terminator;
            }
            else
            {
                array[0] = Terminator;
                array[1] = Terminator;
                array[2] = Terminator;
                array[3] = Terminator;
                array[4] = Terminator;
                array[5] = Terminator;
                array[6] = Terminator;
                array[7] = Terminator;
                array[8] = Terminator;
                array[9] = Terminator;
                array[10] = Terminator;
                Problem = 1;
            }
            if (bufP[13] > 32 && bufP[13] < 126)
            {
                array2[0] = bufP[13];
                array2[1] = Terminator;
            }
            else
            {
                array2[0] = Terminator;
                array2[1] = Terminator;
                array2[2] = Terminator;
            }
            if (bufP[15] > 32 && bufP[15] < 126)
            {
                array3[0] = bufP[15];
                array3[1] = Terminator;
                array3[2] = Terminator;
                array3[3] = Terminator;
                array3[4] = Terminator;
                array3[5] = Terminator;
                array3[6] = Terminator;
                array3[7] = Terminator;
                array3[8] = Terminator;
                array3[9] = Terminator;
                array3[10] = Terminator;
            }
            else
            {
                array3[0] = Terminator;
                array3[1] = Terminator;
                array3[2] = Terminator;
                array3[3] = Terminator;
                array3[4] = Terminator;
                array3[5] = Terminator;
                array3[6] = Terminator;
                array3[7] = Terminator;
                array3[8] = Terminator;
                array3[9] = Terminator;
                array3[10] = Terminator;
            }
            if (bufP[17] == 77 || bufP[17] == 70)
            {
                array5[0] = bufP[17];
            }
            else if (bufP[17] == 49)
            {
                array5[0] = 77;
            }
            else if (bufP[17] == 50)
            {
                array5[0] = 70;
            }
            else
            {
                array5[0] = Terminator;
                Problem = 1;
            }
            array5[1] = Terminator;
            if (bufP[19] > 32 && bufP[19] < 126)
            {
                array6[0] = bufP[19];
                array6[1] = bufP[20];
                array6[2] = Terminator;
                array6[3] = Terminator;
            }
            else
            {
                array6[0] = Terminator;
                array6[1] = Terminator;
                array6[2] = Terminator;
                array6[3] = Terminator;
            }
            if (bufP[21] > 32 && bufP[21] < 126)
            {
                array7[0] = bufP[21];
                array7[1] = bufP[22];
                array7[2] = bufP[23];
                array7[3] = Terminator;
            }
            else
            {
                array7[0] = Terminator;
                array7[1] = Terminator;
                array7[2] = Terminator;
                array7[3] = Terminator;
            }
            if (bufP[25] > 32 && bufP[25] < 126)
            {
                array9[0] = bufP[25];
                array9[1] = bufP[26];
                array9[2] = bufP[27];
                array9[3] = Terminator;
            }
            else
            {
                array9[0] = Terminator;
                array9[1] = Terminator;
                array9[2] = Terminator;
                array9[3] = Terminator;
            }
            zipP_DL = ToText(array);
            ClassP_DL = ToText(array2);
            RestrictionsP_DL = ToText(array3);
            Sex = ToText(array5);
            HeightP_DL = ToText(array6);
            WeightP_DL = ToText(array7);
            EyeColor = ToText(array9);
            zipP_DL = zipP_DL.Trim();
            ClassP_DL = ClassP_DL.Trim();
            RestrictionsP_DL = RestrictionsP_DL.Trim();
            Sex = Sex.Trim();
            HeightP_DL = HeightP_DL.Trim();
            WeightP_DL = WeightP_DL.Trim();
            EyeColor = EyeColor.Trim();
            return Problem;
        }

        public static int ParseMNTrack3Short(byte[] bufP)
        {
            // 25-character layout of the same kind: zip 4-8, class 9, restriction 11, sex 13,
            // height 15-16, weight 17-19, eyes 21-23. Hair and endorsements are not written.
            Problem = 0;
            byte[] array = new byte[11];
            byte[] array2 = new byte[3];
            byte[] array3 = new byte[11];
            byte[] array5 = new byte[2];
            byte[] array6 = new byte[4];
            byte[] array7 = new byte[4];
            byte[] array9 = new byte[4];
            if (bufP[4] > 32 && bufP[4] < 126)
            {
                array[0] = bufP[4];
                array[1] = bufP[5];
                array[2] = bufP[6];
                array[3] = bufP[7];
                array[4] = bufP[8];
                array[5] = Terminator;
                array[6] = Terminator;
                array[7] = Terminator;
                array[8] = Terminator;
                array[9] = Terminator;
                array[10] = Terminator;
            }
            else
            {
                array[0] = Terminator;
                array[1] = Terminator;
                array[2] = Terminator;
                array[3] = Terminator;
                array[4] = Terminator;
                array[5] = Terminator;
                array[6] = Terminator;
                array[7] = Terminator;
                array[8] = Terminator;
                array[9] = Terminator;
                array[10] = Terminator;
                Problem = 1;
            }
            if (bufP[9] > 32 && bufP[9] < 126)
            {
                array2[0] = bufP[9];
                array2[1] = Terminator;
            }
            else
            {
                array2[0] = Terminator;
                array2[1] = Terminator;
                array2[2] = Terminator;
            }
            if (bufP[11] > 32 && bufP[11] < 126)
            {
                array3[0] = bufP[11];
                array3[1] = Terminator;
                array3[2] = Terminator;
                array3[3] = Terminator;
                array3[4] = Terminator;
                array3[5] = Terminator;
                array3[6] = Terminator;
                array3[7] = Terminator;
                array3[8] = Terminator;
                array3[9] = Terminator;
                array3[10] = Terminator;
            }
            else
            {
                array3[0] = Terminator;
                array3[1] = Terminator;
                array3[2] = Terminator;
                array3[3] = Terminator;
                array3[4] = Terminator;
                array3[5] = Terminator;
                array3[6] = Terminator;
                array3[7] = Terminator;
                array3[8] = Terminator;
                array3[9] = Terminator;
                array3[10] = Terminator;
            }
            if (bufP[13] == 77 || bufP[13] == 70)
            {
                array5[0] = bufP[13];
            }
            else if (bufP[13] == 49)
            {
                array5[0] = 77;
            }
            else if (bufP[13] == 50)
            {
                array5[0] = 70;
            }
            else
            {
                array5[0] = Terminator;
                Problem = 1;
            }
            array5[1] = Terminator;
            if (bufP[15] > 32 && bufP[15] < 126)
            {
                array6[0] = bufP[15];
                array6[1] = bufP[16];
                array6[2] = Terminator;
                array6[3] = Terminator;
            }
            else
            {
                array6[0] = Terminator;
                array6[1] = Terminator;
                array6[2] = Terminator;
                array6[3] = Terminator;
            }
            if (bufP[17] > 32 && bufP[17] < 126)
            {
                array7[0] = bufP[17];
                array7[1] = bufP[18];
                array7[2] = bufP[19];
                array7[3] = Terminator;
            }
            else
            {
                array7[0] = Terminator;
                array7[1] = Terminator;
                array7[2] = Terminator;
                array7[3] = Terminator;
            }
            if (bufP[21] > 32 && bufP[21] < 126)
            {
                array9[0] = bufP[21];
                array9[1] = bufP[22];
                array9[2] = bufP[23];
                array9[3] = Terminator;
            }
            else
            {
                array9[0] = Terminator;
                array9[1] = Terminator;
                array9[2] = Terminator;
                array9[3] = Terminator;
            }
            zipP_DL = ToText(array);
            ClassP_DL = ToText(array2);
            RestrictionsP_DL = ToText(array3);
            Sex = ToText(array5);
            HeightP_DL = ToText(array6);
            WeightP_DL = ToText(array7);
            EyeColor = ToText(array9);
            zipP_DL = zipP_DL.Trim();
            ClassP_DL = ClassP_DL.Trim();
            RestrictionsP_DL = RestrictionsP_DL.Trim();
            Sex = Sex.Trim();
            HeightP_DL = HeightP_DL.Trim();
            WeightP_DL = WeightP_DL.Trim();
            EyeColor = EyeColor.Trim();
            return Problem;
        }

        public static int ParseCOTrack3Long(byte[] bufP)
        {
            // Picks the layout by the length of the static track3 text, not by bufP, so it relies
            // on ParseDL having set track3 from the same track. Zip 3-7 and class 9 are shared.
            // With 29 characters the rest starts at byte 11; with 32, restrictions take four bytes
            // and later fields shift three places.
            Problem = 0;
            byte[] array = new byte[6];
            byte[] array2 = new byte[2];
            byte[] array3 = new byte[5];
            byte[] array4 = new byte[2];
            byte[] array6 = new byte[4];
            byte[] array7 = new byte[4];
            byte[] array8 = new byte[4];
            byte[] array9 = new byte[4];
            bool flag = false;
            if (track3.Length == 29)
            {
                flag = true;
            }
            bool flag2 = false;
            if (track3.Length == 32)
            {
                flag2 = true;
            }
            if (bufP[3] > 32 && bufP[3] < 126)
            {
                array[0] = bufP[3];
                array[1] = bufP[4];
                array[2] = bufP[5];
                array[3] = bufP[6];
                array[4] = bufP[7];
                array[5] = Terminator;
            }
            else
            {
                array[0] = Terminator;
                array[1] = Terminator;
                array[2] = Terminator;
                array[3] = Terminator;
                array[4] = Terminator;
                array[5] = Terminator;
                Problem = 1;
            }
            if (bufP[9] > 32 && bufP[9] < 126)
            {
                array2[0] = bufP[9];
                array2[1] = Terminator;
            }
            else
            {
                array2[0] = Terminator;
                array2[1] = Terminator;
            }
            // For a length other than 29 or 32 neither block runs. Only zip and class are filled,
            // and sex cannot set Problem.
            if (flag)
            {
                // 29 char track 3 length
                if (bufP[11] > 32 && bufP[11] < 126)
                {
                    array3[0] = bufP[11];
                    array3[1] = Terminator;
                    array3[2] = Terminator;
                    array3[3] = Terminator;
                    array3[4] = Terminator;
                }
                else
                {
                    array3[0] = Terminator;
                    array3[1] = Terminator;
                    array3[2] = Terminator;
                    array3[3] = Terminator;
                    array3[4] = Terminator;
                }
                if (bufP[13] == 77 || bufP[13] == 70)
                {
                    array4[0] = bufP[13];
                }
                else if (bufP[13] == 49)
                {
                    array4[0] = 77;
                }
                else if (bufP[13] == 50)
                {
                    array4[0] = 70;
                }
                else
                {
                    array4[0] = Terminator;
                    Problem = 1;
                }
                array4[1] = Terminator;
                if (bufP[14] > 32 && bufP[14] < 126)
                {
                    array6[0] = bufP[14];
                    array6[1] = bufP[15];
                    array6[2] = bufP[16];
                    array6[3] = Terminator;
                }
                else
                {
                    array6[0] = Terminator;
                    array6[1] = Terminator;
                    array6[2] = Terminator;
                    array6[3] = Terminator;
                }
                if (bufP[17] > 32 && bufP[17] < 126)
                {
                    array7[0] = bufP[17];
                    array7[1] = bufP[18];
                    array7[2] = bufP[19];
                    array7[3] = Terminator;
                }
                else
                {
                    array7[0] = Terminator;
                    array7[1] = Terminator;
                    array7[2] = Terminator;
                    array7[3] = Terminator;
                }
                if (bufP[20] > 32 && bufP[20] < 126)
                {
                    array8[0] = bufP[20];
                    array8[1] = bufP[21];
                    array8[2] = bufP[22];
                    array8[3] = Terminator;
                }
                else
                {
                    array8[0] = Terminator;
                    array8[1] = Terminator;
                    array8[2] = Terminator;
                    array8[3] = Terminator;
                }
                if (bufP[23] > 32 && bufP[23] < 126)
                {
                    array9[0] = bufP[23];
                    array9[1] = bufP[24];
                    array9[2] = bufP[25];
                    array9[3] = Terminator;
                }
                else
                {
                    array9[0] = Terminator;
                    array9[1] = Terminator;
                    array9[2] = Terminator;
                    array9[3] = Terminator;
                }
            }
            if (flag2)
            {
                // 32 char track 3 length
                if (bufP[11] > 32 && bufP[11] < 126)
                {
                    array3[0] = bufP[11];
                    array3[1] = bufP[12];
                    array3[2] = bufP[13];
                    array3[3] = bufP[14];
                    array3[4] = Terminator;
                }
                else
                {
                    array3[0] = Terminator;
                    array3[1] = Terminator;
                    array3[2] = Terminator;
                    array3[3] = Terminator;
                    array3[4] = Terminator;
                }
                if (bufP[16] == 77 || bufP[16] == 70)
                {
                    array4[0] = bufP[16];
                }
                else if (bufP[16] == 49)
                {
                    array4[0] = 77;
                }
                else if (bufP[16] == 50)
                {
                    array4[0] = 70;
                }
                else
                {
                    array4[0] = Terminator;
                    Problem = 1;
                }
                array4[1] = Terminator;
                if (bufP[17] > 32 && bufP[17] < 126)
                {
                    array6[0] = bufP[17];
                    array6[1] = bufP[18];
                    array6[2] = bufP[19];
                    array6[3] = Terminator;
                }
                else
                {
                    array6[0] = Terminator;
                    array6[1] = Terminator;
                    array6[2] = Terminator;
                    array6[3] = Terminator;
                }
                if (bufP[20] > 32 && bufP[20] < 126)
                {
                    array7[0] = bufP[20];
                    array7[1] = bufP[21];
                    array7[2] = bufP[22];
                    array7[3] = Terminator;
                }
                else
                {
                    array7[0] = Terminator;
                    array7[1] = Terminator;
                    array7[2] = Terminator;
                    array7[3] = Terminator;
                }
                if (bufP[23] > 32 && bufP[23] < 126)
                {
                    array8[0] = bufP[23];
                    array8[1] = bufP[24];
                    array8[2] = bufP[25];
                    array8[3] = Terminator;
                }
                else
                {
                    array8[0] = Terminator;
                    array8[1] = Terminator;
                    array8[2] = Terminator;
                    array8[3] = Terminator;
                }
                if (bufP[26] > 32 && bufP[26] < 126)
                {
                    array9[0] = bufP[26];
                    array9[1] = bufP[27];
                    array9[2] = bufP[28];
                    array9[3] = Terminator;
                }
                else
                {
                    array9[0] = Terminator;
                    array9[1] = Terminator;
                    array9[2] = Terminator;
                    array9[3] = Terminator;
                }
            }

            zipP_DL = ToText(array);
            ClassP_DL = ToText(array2);
            RestrictionsP_DL = ToText(array3);
            Sex = ToText(array4);
            HeightP_DL = ToText(array6);
            WeightP_DL = ToText(array7);
            HairP_DL = ToText(array8);
            EyeColor = ToText(array9);
            zipP_DL = zipP_DL.Trim();
            ClassP_DL = ClassP_DL.Trim();
            RestrictionsP_DL = RestrictionsP_DL.Trim();
            Sex = Sex.Trim();
            HeightP_DL = HeightP_DL.Trim();
            WeightP_DL = WeightP_DL.Trim();
            HairP_DL = HairP_DL.Trim();
            EyeColor = EyeColor.Trim();
            return Problem;
        }

        public static int ParseCOTrack3Short(byte[] bufP)
        {
            // Fixed layout: zip 3-7, sex 9, height 10-12, weight 13-15, hair 16-18, eyes 19-21.
            // Class and restrictions are not written.
            Problem = 0;
            byte[] array = new byte[11];
            byte[] array2 = new byte[2];
            byte[] array3 = new byte[4];
            byte[] array4 = new byte[4];
            byte[] array5 = new byte[4];
            byte[] array6 = new byte[4];
            if (bufP[3] > 32 && bufP[3] < 126)
            {
                array[0] = bufP[3];
                array[1] = bufP[4];
                array[2] = bufP[5];
                array[3] = bufP[6];
                array[4] = bufP[7];
                array[5] = Terminator;
                array[6] = Terminator;
                array[7] = Terminator;
                array[8] = Terminator;
                array[9] = Terminator;
                array[10] = Terminator;
            }
            else
            {
                array[0] = Terminator;
                array[1] = Terminator;
                array[2] = Terminator;
                array[3] = Terminator;
                array[4] = Terminator;
                array[5] = Terminator;
                array[6] = Terminator;
                array[7] = Terminator;
                array[8] = Terminator;
                array[9] = Terminator;
                array[10] = Terminator;
                Problem = 1;
            }
            if (bufP[9] == 77 || bufP[9] == 70)
            {
                array2[0] = bufP[9];
            }
            else if (bufP[9] == 49)
            {
                array2[0] = 77;
            }
            else if (bufP[9] == 50)
            {
                array2[0] = 70;
            }
            else
            {
                array2[0] = Terminator;
                Problem = 1;
            }
            array2[1] = Terminator;
            if (bufP[10] > 32 && bufP[10] < 126)
            {
                array3[0] = bufP[10];
                array3[1] = bufP[11];
                array3[2] = bufP[12];
                array3[3] = Terminator;
            }
            else
            {
                array3[0] = Terminator;
                array3[1] = Terminator;
                array3[2] = Terminator;
                array3[3] = Terminator;
            }
            if (bufP[13] > 32 && bufP[13] < 126)
            {
                array4[0] = bufP[13];
                array4[1] = bufP[14];
                array4[2] = bufP[15];
                array4[3] = Terminator;
            }
            else
            {
                array4[0] = Terminator;
                array4[1] = Terminator;
                array4[2] = Terminator;
                array4[3] = Terminator;
            }
            if (bufP[16] > 32 && bufP[16] < 126)
            {
                array5[0] = bufP[16];
                array5[1] = bufP[17];
                array5[2] = bufP[18];
                array5[3] = Terminator;
            }
            else
            {
                array5[0] = Terminator;
                array5[1] = Terminator;
                array5[2] = Terminator;
                array5[3] = Terminator;
            }
            if (bufP[19] > 32 && bufP[19] < 126)
            {
                array6[0] = bufP[19];
                array6[1] = bufP[20];
                array6[2] = bufP[21];
                array6[3] = Terminator;
            }
            else
            {
                array6[0] = Terminator;
                array6[1] = Terminator;
                array6[2] = Terminator;
                array6[3] = Terminator;
            }
            zipP_DL = ToText(array);
            Sex = ToText(array2);
            HeightP_DL = ToText(array3);
            WeightP_DL = ToText(array4);
            HairP_DL = ToText(array5);
            EyeColor = ToText(array6);
            zipP_DL = zipP_DL.Trim();
            Sex = Sex.Trim();
            HeightP_DL = HeightP_DL.Trim();
            WeightP_DL = WeightP_DL.Trim();
            HairP_DL = HairP_DL.Trim();
            EyeColor = EyeColor.Trim();
            return Problem;
        }

        private static int ParseTrack1FixedPositions(byte[] bufP)
        {
            // Reads track 1 by column with no separators. The state is a constant built from two
            // bytes, the city is bytes 89-101, the names start at byte 2 and the address is bytes
            // 60-87. It calls no helper that can fail, so it always returns 0.
            Problem = 0;
            int num = 0;
            int num2 = 0;
            int num3 = 0;
            byte[] array = new byte[20];
            byte[] array2 = new byte[20];
            byte[] array3 = new byte[35];
            byte[] array4 = new byte[14];
            byte[] array5 = new byte[3];
            num = 0;

            array5[0] = 67;
            array5[1] = 65;
            array5[2] = Terminator;
            stateP_DL = ToText(array5);
            num3 = 89;
            while (num3 < 102)
            {
                array4[num3 - 89] = bufP[num3];
                num3++;
            }
            array4[num3 - 89] = Terminator;
            cityP_DL = ToText(array4);
            num3 = 2;
            // The first name runs from byte 2 to the first space. num2 keeps that space's position
            // for the last-name scan.
            while (num3 < 30)
            {
                array[num3 - 2] = bufP[num3];
                if (bufP[num3] == 32)
                {
                    array[num3 - 2] = Terminator;
                    num2 = num3;
                    break;
                }
                num3++;
            }
            firstnameP_DL = ToText(array);
            num3 = num2 + 1;
            // The last name runs to the second space after the first name, so it can hold two
            // words. Example: "JOHN DOE SMITH X" gives first JOHN and last "DOE SMITH".
            while (num3 < 30)
            {
                array2[num3 - (num2 + 1)] = bufP[num3];
                if (bufP[num3] == 32)
                {
                    num++;
                    if (num == 2)
                    {
                        array2[num3 - (num2 + 1)] = Terminator;
                        break;
                    }
                }
                num3++;
            }
            lastnameP_DL = ToText(array2);
            num3 = 60;
            while (num3 < 88)
            {
                array3[num3 - 60] = bufP[num3];
                num3++;
            }
            // Bytes 0-27 of the address were copied, so the address is those 28 bytes up to any
            // zero among them.
            array3[29] = Terminator;
            addrP_DL = ToText(array3);
            return Problem;
        }

        private static int ParseTrack2Short(byte[] bufP, string bufS)
        {
            // Only 20 bytes are copied for the licence search, which stops at '=' or at the end of
            // that copy. Dates are at fixed positions: expiry year 18-19, month 20-21, birth year
            // 23-26, month-day 27-30; byte 22 is not read. The expiry keeps the month's last day.
            Problem = 0;
            int num = 0;
            byte[] array = new byte[30];
            byte[] array2 = new byte[10];
            byte[] array3 = new byte[10];
            byte[] array4 = new byte[15];
            byte[] array5 = new byte[9];
            byte[] array6 = new byte[5];
            byte[] array7 = new byte[5];
            // Now lets double check the DL parsing
            if (!bufS.StartsWith(StringTable.Get(-1999097471 ^ -1999096347)))
            {
                Problem = 1;
                return Problem;
            }
            Array.Copy(bufP, 0, array, 0, 20);
            num = 7;
            while (num < 22)
            {
                if (array[num] != 61)
                {
                    array4[num - 7] = array[num];
                }
                if (array[num] == 61)
                {
                    array4[num - 7] = 0;
                    break;
                }
                num++;
            }
            LicenseNumber = ToText(array4);
            array2[0] = bufP[18];
            array2[1] = bufP[19];
            array2[2] = Terminator;
            Problem = ExpandYear(array2, array3);
            if (Problem == 1)
            {
                return Problem;
            }
            array5[0] = array3[0];
            array5[1] = array3[1];
            array5[2] = array3[2];
            array5[3] = array3[3];
            array2[0] = bufP[20];
            array2[1] = bufP[21];
            array2[2] = Terminator;
            Problem = LastDayOfMonth(array2, array3);
            if (Problem == 1)
            {
                return Problem;
            }
            array5[4] = array3[0];
            array5[5] = array3[1];
            array5[6] = array3[2];
            array5[7] = array3[3];
            array5[8] = 0;
            array6[0] = bufP[23];
            array6[1] = bufP[24];
            array6[2] = bufP[25];
            array6[3] = bufP[26];
            array6[4] = 0;
            array7[0] = bufP[27];
            array7[1] = bufP[28];
            array7[2] = bufP[29];
            array7[3] = bufP[30];
            array7[4] = 0;
            expP_DL = ToText(array5);
            BirthMonthDay = ToText(array7);
            dobyearP_DL = ToText(array6);
            return Problem;
        }

        private static int ParseTrack3FixedPositions(byte[] bufP)
        {
            // Reads track 3 by column, testing fields against a space rather than the printable
            // range: zip 11-15, class 2-3, endorsements 6-9, sex 20, hair 21-23, eyes 24-26,
            // height 27-29, weight 30-32, restrictions 33-42. Nothing is trimmed, and only the sex
            // byte can set Problem to 1.
            Problem = 0;
            byte[] array = new byte[11];
            byte[] array2 = new byte[3];
            byte[] array3 = new byte[11];
            byte[] array4 = new byte[5];
            byte[] array5 = new byte[2];
            byte[] array6 = new byte[4];
            byte[] array7 = new byte[4];
            byte[] array8 = new byte[4];
            byte[] array9 = new byte[4];
            int num = 0;
            num = 11;
            while (num < 16)
            {
                array[num - 11] = bufP[num];
                num++;
            }
            array[5] = Terminator;
            if (bufP[2] != 32)
            {
                array2[0] = bufP[2];
                array2[1] = bufP[3];
                array2[2] = Terminator;
            }
            else
            {
                array2[0] = Terminator;
                array2[1] = Terminator;
                array2[2] = Terminator;
            }
            if (bufP[33] != 32)
            {
                array3[0] = bufP[33];
                array3[1] = bufP[34];
                array3[2] = bufP[35];
                array3[3] = bufP[36];
                array3[4] = bufP[37];
                array3[5] = bufP[38];
                array3[6] = bufP[39];
                array3[7] = bufP[40];
                array3[8] = bufP[41];
                array3[9] = bufP[42];
                array3[10] = Terminator;
            }
            else
            {
                array3[0] = Terminator;
                array3[1] = Terminator;
                array3[2] = Terminator;
                array3[3] = Terminator;
                array3[4] = Terminator;
                array3[5] = Terminator;
                array3[6] = Terminator;
                array3[7] = Terminator;
                array3[8] = Terminator;
                array3[9] = Terminator;
                array3[10] = Terminator;
            }
            if (bufP[5] != 32)
            {
                array4[0] = bufP[6];
                array4[1] = bufP[7];
                array4[2] = bufP[8];
                array4[3] = bufP[9];
                array4[4] = Terminator;
            }
            else
            {
                array4[0] = Terminator;
                array4[1] = Terminator;
                array4[2] = Terminator;
                array4[3] = Terminator;
                array4[4] = Terminator;
            }
            if (bufP[20] == 77 || bufP[20] == 70)
            {
                array5[0] = bufP[20];
            }
            else if (bufP[20] == 49)
            {
                array5[0] = 77;
            }
            else if (bufP[20] == 50)
            {
                array5[0] = 70;
            }
            else
            {
                array5[0] = Terminator;
                Problem = 1;
            }
            array5[1] = Terminator;
            if (bufP[27] != 32)
            {
                array6[0] = bufP[27];
                array6[1] = bufP[28];
                array6[2] = bufP[29];
                array6[3] = Terminator;
            }
            else
            {
                array6[0] = Terminator;
                array6[1] = Terminator;
                array6[2] = Terminator;
                array6[3] = Terminator;
            }
            if (bufP[30] != 32)
            {
                array7[0] = bufP[30];
                array7[1] = bufP[31];
                array7[2] = bufP[32];
                array7[3] = Terminator;
            }
            else
            {
                array7[0] = Terminator;
                array7[1] = Terminator;
                array7[2] = Terminator;
                array7[3] = Terminator;
            }
            if (bufP[21] != 32)
            {
                array8[0] = bufP[21];
                array8[1] = bufP[22];
                array8[2] = bufP[23];
                array8[3] = Terminator;
            }
            else
            {
                array8[0] = Terminator;
                array8[1] = Terminator;
                array8[2] = Terminator;
                array8[3] = Terminator;
            }
            if (bufP[24] != 32)
            {
                array9[0] = bufP[24];
                array9[1] = bufP[25];
                array9[2] = bufP[26];
                array9[3] = Terminator;
            }
            else
            {
                array9[0] = Terminator;
                array9[1] = Terminator;
                array9[2] = Terminator;
                array9[3] = Terminator;
            }
            zipP_DL = ToText(array);
            ClassP_DL = ToText(array2);
            EndorsementsP_DL = ToText(array4);
            RestrictionsP_DL = ToText(array3);
            Sex = ToText(array5);
            HeightP_DL = ToText(array6);
            WeightP_DL = ToText(array7);
            HairP_DL = ToText(array8);
            EyeColor = ToText(array9);
            return Problem;
        }

        private static int ParseTrack1WithDates(byte[] bufP)
        {
            // Reads a whole licence from track 1 after a StringTable prefix check. The number runs
            // from index 8 to '^', and the name runs to the next '^' with '/' turned into a space.
            // The dates come right after that second '^'.
            Problem = 0;
            int num = 0;
            byte[] array = new byte[60];
            byte[] array2 = new byte[10];
            byte[] array3 = new byte[10];
            int num2 = 0;
            int num3 = 0;
            byte[] array4 = new byte[36];
            byte[] array5 = new byte[15];
            byte[] array6 = new byte[9];
            byte[] array7 = new byte[5];
            byte[] array8 = new byte[5];
            byte[] array9 = new byte[2];
            if (!ToText(bufP).StartsWith(StringTable.Get(68596410 ^ 68597310)))
            {
                Problem = 1;
                return Problem;
            }
            Array.Copy(bufP, 0, array, 0, 55);
            num3 = 8;
            while (num3 < 19)
            {
                if (array[num3] != 94)
                {
                    array5[num3 - 8] = array[num3];
                }
                if (array[num3] == 94)
                {
                    array5[num3 - 8] = 0;
                    break;
                }
                num3++;
            }
            // num3 at most 18 means a '^' stopped the loop. Stepping past it puts num on the name.
            if (num3 <= 18)
            {
                num3++;
            }
            else
            {
                array5[num3 - 8] = Terminator;
            }
            num = num3;
            num2 = num;
            while (num2 < num + 35)
            {
                if (bufP[num2] != 94)
                {
                    array4[num2 - num] = bufP[num2];
                }
                else
                {
                    array4[num2 - num] = Terminator;
                    break;
                }
                // The '/' is copied first and then overwritten with a space, so "DOE/JOHN" reaches
                // ParseName as "DOE JOHN".
                if (bufP[num2] == 47)
                {
                    array4[num2 - num] = 32;
                }
                num2++;
            }
            // Dates are read only when the name ended on '^'; a name running 35 bytes without one
            // returns 1. From that '^': year at 1-2, month at 3-4, birth year at 9-12, month-day
            // at 13-16. The expiry is year, month and birth day.
            if (bufP[num2] == 94)
            {
                array7[0] = bufP[num2 + 9];
                array7[1] = bufP[num2 + 10];
                array7[2] = bufP[num2 + 11];
                array7[3] = bufP[num2 + 12];
                array7[4] = 0;
                array8[0] = bufP[num2 + 13];
                array8[1] = bufP[num2 + 14];
                array8[2] = bufP[num2 + 15];
                array8[3] = bufP[num2 + 16];
                array8[4] = 0;
                array6[4] = array[num2 + 3];
                array6[5] = array[num2 + 4];
                array6[6] = array8[2];
                array6[7] = array8[3];
                array6[8] = 0;
                array2[0] = bufP[num2 + 1];
                array2[1] = bufP[num2 + 2];
                array2[2] = Terminator;
                Problem = ExpandYear(array2, array3);
                if (Problem == 1)
                {
                    return Problem;
                }
                array6[0] = array3[0];
                array6[1] = array3[1];
                array6[2] = array3[2];
                array6[3] = array3[3];
            }
            else
            {
                Problem = 1;
                return Problem;
            }
            if (bufP[num2 + 9] == 77 || bufP[num2 + 9] == 70)
            {
                array9[0] = bufP[num2 + 9];
            }
            else if (bufP[num2 + 9] == 49)
            {
                array9[0] = 77;
            }
            else if (bufP[num2 + 9] == 50)
            {
                array9[0] = 70;
            }
            else
            {
                array9[0] = Terminator;
            }
            array9[1] = Terminator;
            // ParseName runs last, so its result replaces the ExpandYear result as the return
            // value. Order 2 with spaces gives last DOE, first JOHN for "DOE JOHN".
            Problem = ParseName(array4, 2, ' ');
            LicenseNumber = ToText(array5);
            expP_DL = ToText(array6);
            BirthMonthDay = ToText(array8);
            dobyearP_DL = ToText(array7);
            Sex = ToText(array9);
            return Problem;
        }

        // Parse payment card track 1 (LAST/FIRST)
        private static int ParseCardTrack1(byte[] bufP)
        {
            // Splits the card holder name. The text after the first '^' up to '/' is the last
            // name, and the text after '/' up to the next '^' is the first name, so "^DOE/JOHN^27"
            // gives "DOE" and "JOHN". Returns 1 when there is no '^' or no '/'.
            Problem = 0;
            byte[] name = new byte[45];
            byte[] afterSlash = new byte[30];
            int pos = 0;
            int secondCaret = 0;
            byte[] firstName = new byte[20];
            byte[] lastName = new byte[20];
            pos = ToText(bufP).IndexOf('^');
            if (pos == -1)
            {
                Problem = 1;
                return Problem;
            }
            Array.Copy(bufP, pos + 1, name, 0, 40);
            string text = ToText(name);
            pos = text.IndexOf('/');
            if (pos == -1)
            {
                Problem = 1;
                return Problem;
            }
            secondCaret = text.IndexOf('^');
            Array.Copy(name, 0, lastName, 0, pos);
            // afterSlash receives the first name with its closing '^' and is then cut at that '^'.
            Array.Copy(name, pos + 1, afterSlash, 0, secondCaret - pos);
            int firstNameEnd = ToText(afterSlash).IndexOf('^');
            Array.Copy(afterSlash, 0, firstName, 0, firstNameEnd);
            firstname_CC = ToText(firstName);
            lastname_CC = ToText(lastName);
            return Problem;
        }

        // Parse payment card track 2 (number and expiry)
        private static int ParseCardTrack2(byte[] bufP, string bufS)
        {
            // The card number runs from index 1 to '=', at most 16 digits. The four bytes after
            // '=' become the two-digit year and month, kept as digits with no century added, so
            // "=2705" gives "27" and "05".
            Problem = 0;
            int pos = 0;
            byte[] copy = new byte[30];
            byte[] cardNumber = new byte[17];
            byte[] yearMonth = new byte[4];
            byte[] year = new byte[3];
            byte[] month = new byte[3];
            // Now lets double check the card parsing
            if (!bufS.StartsWith(StringTable.Get(-1442743233 ^ -796105016 ^ 2056068755)))
            {
                Problem = 1;
                return Problem;
            }
            Array.Copy(bufP, 0, copy, 0, 25);
            pos = 1;
            while (pos < 17)
            {
                if (copy[pos] != 61)
                {
                    cardNumber[pos - 1] = copy[pos];
                }
                if (copy[pos] == 61)
                {
                    cardNumber[pos - 1] = Terminator;
                    break;
                }
                pos++;
            }
            CardNumber = ToText(cardNumber);
            int equalsPos = bufS.IndexOf('=');
            Array.Copy(bufP, equalsPos + 1, yearMonth, 0, 4);
            year[0] = yearMonth[0];
            year[1] = yearMonth[1];
            year[2] = Terminator;
            month[0] = yearMonth[2];
            month[1] = yearMonth[3];
            month[2] = Terminator;
            CardExpiryYear = ToText(year);
            EXPMM_CC = ToText(month);
            return Problem;
        }

        private static int ParseTrack1SlashName(byte[] bufP)
        {
            // State is bytes 1-2, and the city is all of bytes 3-15 with no '^' test, so padding
            // stays. The last name runs from byte 16 to the first space. First and middle names
            // come from the 16 bytes after the first '/'. The address is up to 25 bytes from 16
            // places past the '/', ending at '?'.
            Problem = 0;
            byte[] array = new byte[45];
            byte[] array2 = new byte[45];
            int num = 0;
            byte[] array3 = new byte[20];
            byte[] value = new byte[20];
            byte[] array5 = new byte[35];
            byte[] array6 = new byte[14];
            byte[] array7 = new byte[3];
            string dec = ToText(bufP);

                array7[0] = bufP[1];
                array7[1] = bufP[2];
                array7[2] = 0;
                stateP_DL = ToText(array7);

                num = 3;
                while (num < 16)
                {
                    array6[num - 3] = bufP[num];
                    num++;
                }
                cityP_DL = ToText(array6);

                num = 16;
                while (num < 55)
                {
                    if (bufP[num] != 32)
                    {
                        array2[num - 16] = bufP[num];
                    }
                    else
                    {
                        array2[num - 16] = 0;
                        break;
                    }
                    num++;
                }
                lastnameP_DL = ToText(array2);

                int num2 = dec.IndexOf('/');
                if (num2 == -1)
                {
                    Problem = 1;
                    return Problem;
                }
                Array.Copy(bufP, num2 + 1, array, 0, 16);
                num = 0;
                while (num < 16)
                {
                    if (array[num] != 32)
                    {
                        array3[num] = array[num];
                    }
                    else
                    {
                        array3[num] = 0;
                        break;
                    }
                    num++;
                }
                firstnameP_DL = ToText(array3);
                // The middle name is the rest of the 16 bytes starting at the space that ended the
                // first name, so it begins with that space; nothing here trims it.
                Array.Copy(array, num, value, 0, 16 - num);
                midnameP_DL = ToText(value);
                Array.Copy(bufP, num2 + 16, array, 0, 25);
                num = 0;
                while (num < 25)
                {
                    if (array[num] != 63)
                    {
                        array5[num] = array[num];
                    }
                    else
                    {
                        array5[num] = 0;
                        break;
                    }
                    num++;
                }
                addrP_DL = ToText(array5);
            
            return Problem;
        }

        // Licence number built from birth date and track digits
        private static int ParseTrack2DateBasedNumber(byte[] bufP, string bufS)
        {
            // Builds the licence number instead of reading it: the last two birth-year digits, the
            // birth month-day, then track-2 bytes 14-19. Birth "1985", "0415" and bytes "123456"
            // give "850415123456". Dates count from the first '='; the expiry is year, raw month
            // and birth day.
            Problem = 0;
            int num = 0;
            byte[] array = new byte[30];
            byte[] array2 = new byte[10];
            byte[] array3 = new byte[10];
            byte[] array4 = new byte[15];
            byte[] array5 = new byte[9];
            byte[] array6 = new byte[5];
            byte[] array7 = new byte[5];
            int num2 = bufS.IndexOf('=');
            if (num2 == -1)
            {
                Problem = 1;
                return Problem;
            }
            Array.Copy(bufP, num2, array, 0, 17);
            num = 0;

            array6[0] = array[num + 5];
            array6[1] = array[num + 6];
            array6[2] = array[num + 7];
            array6[3] = array[num + 8];
            array6[4] = 0;
            array7[0] = array[num + 9];
            array7[1] = array[num + 10];
            array7[2] = array[num + 11];
            array7[3] = array[num + 12];
            array7[4] = 0;
            array5[4] = array[num + 3];
            array5[5] = array[num + 4];
            array5[6] = array7[2];
            array5[7] = array7[3];
            array5[8] = 0;
            array2[0] = array[num + 1];
            array2[1] = array[num + 2];
            array2[2] = Terminator;
            Problem = ExpandYear(array2, array3);
            if (Problem == 1)
            {
                return Problem;
            }
            array5[0] = array3[0];
            array5[1] = array3[1];
            array5[2] = array3[2];
            array5[3] = array3[3];

            array4[0] = array6[2];
            array4[1] = array6[3];
            array4[2] = array7[0];
            array4[3] = array7[1];
            array4[4] = array7[2];
            array4[5] = array7[3];
            array4[6] = bufP[14];
            array4[7] = bufP[15];
            array4[8] = bufP[16];
            array4[9] = bufP[17];
            array4[10] = bufP[18];
            array4[11] = bufP[19];
            array4[12] = Terminator;

            LicenseNumber = ToText(array4);
            expP_DL = ToText(array5);
            BirthMonthDay = ToText(array7);
            dobyearP_DL = ToText(array6);

            return Problem;
        }

        // Classifies track 1 text by known leading strings
        private static int CheckTrack1Text(byte[] bufP)
        {
            // Gives a code from the start of the track-1 text. It is 5 when no prefix matches;
            // otherwise the last matching test wins, because later ifs overwrite earlier ones.
            // Text shorter than 10 characters gives 1 whatever matched, and the result is also
            // left in Problem.
            Problem = 5;

            string text = ToText(bufP);

            if(text.StartsWith(StringTable.Get(880560576 ^ -1759668569 ^ -1553867757)))
            {
                Problem = 0;
            }
            if(text.StartsWith(StringTable.Get(251354172 ^ 251355066)))
            {
                Problem = 0;
            }
            if(text.StartsWith(StringTable.Get(unchecked(-(-1421238638)) ^ 1421238638)))
            {
                Problem = 0;
            }
            if(text.StartsWith(StringTable.Get(unchecked(1299535323 - -1579051125) ^ -1416380862)))
            {
                Problem = 0;
            }
            if(text.StartsWith(StringTable.Get(~-1208433116 ^ 1208434123)))
            {
                Problem = 2;
            }
            if(text.StartsWith(StringTable.Get(1403101930 >> 1 ^ 701551983)))
            {
                Problem = 2;
            }
            if(text.StartsWith(StringTable.Get(-1121995014 ^ -1121996046)))
            {
                Problem = 3;
            }
            if(text.StartsWith(StringTable.Get(1540578349 ^ 1540579311)))
            {
                Problem = 6;
            }
            if(text.StartsWith(StringTable.Get(unchecked(-1732203192 + 195434937) ^ -1536768815)))
            {
                Problem = 6;
            }
            if(text.StartsWith(StringTable.Get(2052225907 ^ -1545006342 ^ -642028969)))
            {
                Problem = 6;
            }
            if(text.StartsWith(StringTable.Get(unchecked(-1506233037 + 1176026497) ^ -330205552)))
            {
                Problem = 4;
            }
            if(text.StartsWith(StringTable.Get(-1735837937 ^ -1735838943)))
            {
                Problem = 4;
            }
            if(text.StartsWith(StringTable.Get(655387528 << 5 ^ -502434504)))
            {
                Problem = 4;
            }
            if(text.StartsWith(StringTable.Get(unchecked(-(470197223)) ^ -470198181)))
            {
                Problem = 4;
            }
            if(text.StartsWith(StringTable.Get(-1121995014 ^ -1121996106)))
            {
                Problem = 4;
            }
            if(text.StartsWith(StringTable.Get(-1881101895 ^ -1881101739)))
            {
                Problem = 6;
            }
            if(text.StartsWith(StringTable.Get(2052225907 ^ -1545006342 ^ -642028843)))
            {
                Problem = 0;
            }
            if(text.StartsWith(StringTable.Get(unchecked(1299535323 - -1579051125) ^ -1416381946)))
            {
                Problem = 5;
            }
            if(text.StartsWith(StringTable.Get(-318459331 ^ -318459477)))
            {
                Problem = 0;
            }
            if(text.StartsWith(StringTable.Get(-458970694 ^ -458970560)))
            {
                Problem = 6;
            }
            if(text.StartsWith(StringTable.Get(-618808228 ^ -618809130)))
            {
                Problem = 0;
            }
            if(text.StartsWith(StringTable.Get(1326064004 ^ 2123328305 ^ 830818783)))
            {
                Problem = 0;
            }
            
            if(text.Length < 10)
            {
              Problem = 1;
            }
            return(Problem);
        }

        // Expands a two digit year into four digits
        private static int ExpandYear(byte[] byteRawYear, byte[] byteNewYear)
        {
            // Widens a two-digit year to four digits. A leading '9' gives 19xx and a leading '0'
            // to '8' gives 20xx, so "95" becomes "1995", "27" becomes "2027" and "85" becomes
            // "2085". Any other first byte returns 1 and writes nothing. The second digit is
            // copied unchecked. Five bytes are written, so byteNewYear needs a length of at least
            // 5.
            int pos = 0;
            if (byteRawYear[0] == 57)
            {
                byteNewYear[pos++] = 49;
                byteNewYear[pos++] = 57;
                byteNewYear[pos++] = byteRawYear[0];
                byteNewYear[pos++] = byteRawYear[1];
                byteNewYear[pos] = Terminator;
                return 0;
            }
            if (byteRawYear[0] < 57 && byteRawYear[0] >= 48)
            {
                byteNewYear[pos++] = 50;
                byteNewYear[pos++] = 48;
                byteNewYear[pos++] = byteRawYear[0];
                byteNewYear[pos++] = byteRawYear[1];
                byteNewYear[pos] = Terminator;
                return 0;
            }
            return 1;
        }

        // Appends the last day of the given month
        private static int LastDayOfMonth(byte[] byteRawMonth, byte[] byteNewDay)
        {
            // Writes the two month digits, the last day of that month and a zero into byteNewDay.
            // "04" gives "0430". February always gives "0228"; the year is never consulted.
            // int.Parse throws on text that is not a number, and nothing in this class catches it.
            // A month of 0 or above 12 returns 1 with bytes 0, 1 and 4 written and bytes 2 and 3
            // left as they were. byteRawMonth must hold a zero at index 2 so that ToText reads
            // exactly two digits.
            int result = 0;
            int month = int.Parse(ToText(byteRawMonth));
            byteNewDay[0] = byteRawMonth[0];
            byteNewDay[1] = byteRawMonth[1];
            switch (month)
            {
                case 1:
                    byteNewDay[2] = 51;
                    byteNewDay[3] = 49;
                    break;
                case 2:
                    byteNewDay[2] = 50;
                    byteNewDay[3] = 56;
                    break;
                case 3:
                    byteNewDay[2] = 51;
                    byteNewDay[3] = 49;
                    break;
                // The 30-day months 4, 6, 9 and 11 get day 30, and the other months except 2 get
                // day 31.
                case 4:
                    byteNewDay[2] = 51;
                    byteNewDay[3] = 48;
                    break;
                case 5:
                    byteNewDay[2] = 51;
                    byteNewDay[3] = 49;
                    break;
                case 6:
                    byteNewDay[2] = 51;
                    byteNewDay[3] = 48;
                    break;
                case 7:
                    byteNewDay[2] = 51;
                    byteNewDay[3] = 49;
                    break;
                case 8:
                    byteNewDay[2] = 51;
                    byteNewDay[3] = 49;
                    break;
                case 9:
                    byteNewDay[2] = 51;
                    byteNewDay[3] = 48;
                    break;
                case 10:
                    byteNewDay[2] = 51;
                    byteNewDay[3] = 49;
                    break;
                case 11:
                    byteNewDay[2] = 51;
                    byteNewDay[3] = 48;
                    break;
                case 12:
                    byteNewDay[2] = 51;
                    byteNewDay[3] = 49;
                    break;
                default:
                    result = 1;
                    break;
            }
            byteNewDay[4] = Terminator;
            return result;
        }

        // Splits a name into first, middle, last and title.
        // order 0 and 2: last name first; order 1: first name first
        private static int ParseName(byte[] name, int order, char delimiter)
        {
            // Splits name into at most four parts and assigns them by order. A part ends at
            // delimiter and also at any space, whatever delimiter is, so "DOE$JOHN A" with '$'
            // gives three parts. order 0 puts part 0 in last name, part 1 in first name and part 2 in
            // middle name; with four parts it puts part 1 in title, part 2 in first name and part
            // 3 in middle name. order 2 maps parts 0 to 3 to last, first, middle and title. order
            // 1 puts part 0 in first name; with two parts part 1 is the last name, with three
            // parts it is middle then last, and with four parts title comes last. On success it
            // writes all four fields and returns 0. It returns 1 and leaves the fields alone when
            // name is longer than 40, when part 0 is empty, when there is only one part, or
            // when a part the branch needs is empty.
            byte[] firstName = new byte[20];
            byte[] middleName = new byte[20];
            byte[] lastName = new byte[20];
            byte[] title = new byte[10];
            byte[,] parts = new byte[4, 25];
            int index = 0;
            int partStart = 0;
            parts[0, 0] = Terminator;
            parts[1, 0] = Terminator;
            parts[2, 0] = Terminator;
            parts[3, 0] = Terminator;
            // Tests the array length, not the text length. Every caller in this class passes a
            // 36-byte array, so this test never returns 1 for them.
            if (name.Length > 40)
            {
                return 1;
            }
            index = 0;
            partStart = 0;
            string text = ToText(name);
            // The bound is <= and not <, so the zero after the text is copied into the current
            // part and ends it. This relies on name holding a byte at text.Length, which is true
            // when the text ends inside the array.
            for (int i = 0; i <= text.Length; i++)
            {
                if (name[i] != delimiter && name[i] != 32)
                {
                    parts[index, i - partStart] = name[i];
                }
                else if (name[i] == delimiter && name[i + 1] == delimiter)
                {
                    // A delimiter followed by another delimiter writes only a zero and starts no
                    // new part; the second one then closes the part. So "DOE$$JOHN" gives two
                    // parts. With '$' as delimiter, two spaces leave an empty second part, and the
                    // call returns 1.
                    parts[index, i - partStart] = Terminator;
                }
                else if (name[i] == delimiter || name[i] == 32)
                {
                    if (name[i + 1] != delimiter)
                    {
                        parts[index, i - partStart] = Terminator;
                        index++;
                        // After a fourth part closes, the loop stops at one of these breaks, so
                        // later words are dropped. "JOHN A B DOE JR" keeps JOHN, A, B and DOE.
                        if (index >= 4 & (name[i + 1] == delimiter || name[i + 1] == 32))
                        {
                            break;
                        }

                        if (index >= 4 & (name[i] == delimiter || name[i] == 32))
                        {
                            break;
                        }
                        
                        if (index >= 4)
                        {
                            return 1;
                        }
                        // partStart is the index in name where the next part starts, so i - partStart
                        // is the column inside that part's row.
                        partStart = i + 1;
                    }
                }
            }

            if (order == 0)
            {
                if (parts[0, 0] == Terminator)
                {
                    lastName[0] = Terminator;
                    return 1;
                }
                for (index = 0; index < lastName.Length; index++)
                {
                    lastName[index] = parts[0, index];
                }

                if (parts[2, 0] == Terminator)
                {
                    if (parts[1, 0] != Terminator)
                    {
                        for (index = 0; index < firstName.Length; index++)
                        {
                            firstName[index] = parts[1, index];
                        }
                        middleName[0] = Terminator;
                        title[0] = Terminator;
                        firstnameP_DL = ToText(firstName);
                        midnameP_DL = ToText(middleName);
                        lastnameP_DL = ToText(lastName);
                        titleP_DL = ToText(title);
                        return 0;
                    }
                    return 1;
                }
                if (parts[3, 0] == Terminator)
                {
                    if (parts[1, 0] != Terminator && parts[2, 0] != Terminator)
                    {
                        for (index = 0; index < firstName.Length; index++)
                        {
                            firstName[index] = parts[1, index];
                        }
                        for (index = 0; index < middleName.Length; index++)
                        {
                            middleName[index] = parts[2, index];
                        }
                        title[0] = Terminator;
                        firstnameP_DL = ToText(firstName);
                        midnameP_DL = ToText(middleName);
                        lastnameP_DL = ToText(lastName);
                        titleP_DL = ToText(title);
                        return 0;
                    }
                    return 1;
                }
                // Four parts with order 0 are read as last, title, first, middle: "DOE$JR$JOHN$A"
                // gives last DOE, title JR, first JOHN, middle A.
                if (parts[1, 0] != Terminator && parts[2, 0] != Terminator && parts[3, 0] != Terminator)
                {
                    // title holds only 10 bytes, so only the first 10 characters of that part are
                    // kept. The name arrays hold 20.
                    for (index = 0; index < title.Length; index++)
                    {
                        title[index] = parts[1, index];
                    }
                    for (index = 0; index < firstName.Length; index++)
                    {
                        firstName[index] = parts[2, index];
                    }
                    for (index = 0; index < middleName.Length; index++)
                    {
                        middleName[index] = parts[3, index];
                    }

                    firstnameP_DL = ToText(firstName);
                    midnameP_DL = ToText(middleName);
                    lastnameP_DL = ToText(lastName);
                    titleP_DL = ToText(title);
                    return 0;
                }
                return 1;
            }
            if (order == 1)
            {

                if (parts[0, 0] == Terminator)
                {
                    firstName[0] = Terminator;
                    return 1;
                }
                for (index = 0; index < firstName.Length; index++)
                {
                    firstName[index] = parts[0, index];
                }
                if (parts[2, 0] == Terminator)
                {
                    if(parts[1, 0] != Terminator)
                    {
                        for (index = 0; index < lastName.Length; index++)
                        {
                            lastName[index] = parts[1, index];
                        }
                        middleName[0] = Terminator;
                        title[0] = Terminator;
                        firstnameP_DL = ToText(firstName);
                        midnameP_DL = ToText(middleName);
                        lastnameP_DL = ToText(lastName);
                        titleP_DL = ToText(title);
                        return 0;
                    }
                    return 1;
                }
                if (parts[3, 0] == Terminator)
                {
                    if (parts[1, 0] != Terminator && parts[2, 0] != Terminator)
                    {
                        for (index = 0; index < middleName.Length; index++)
                        {
                            middleName[index] = parts[1, index];
                        }
                        for (index = 0; index < lastName.Length; index++)
                        {
                            lastName[index] = parts[2, index];
                        }
                        title[0] = Terminator;
                        firstnameP_DL = ToText(firstName);
                        midnameP_DL = ToText(middleName);
                        lastnameP_DL = ToText(lastName);
                        titleP_DL = ToText(title);
                        return 0;
                    }
                    return 1;
                }
                // Four parts with order 1 are read as first, middle, last, title: "JOHN A DOE JR"
                // gives first JOHN, middle A, last DOE, title JR.
                if (parts[1, 0] != Terminator && parts[2, 0] != Terminator && parts[3, 0] != Terminator)
                {
                    for (index = 0; index < middleName.Length; index++)
                    {
                        middleName[index] = parts[1, index];
                    }
                    for (index = 0; index < lastName.Length; index++)
                    {
                        lastName[index] = parts[2, index];
                    }
                    for (index = 0; index < title.Length; index++)
                    {
                        title[index] = parts[3, index];
                    }
                    firstnameP_DL = ToText(firstName);
                    midnameP_DL = ToText(middleName);
                    lastnameP_DL = ToText(lastName);
                    titleP_DL = ToText(title);
                    return 0;
                }
                return 1;
            }
            else if (order == 2)
            {
                if (parts[0, 0] == Terminator)
                {
                    lastName[0] = Terminator;
                    return 1;
                }
                for (index = 0; index < lastName.Length; index++)
                {
                    lastName[index] = parts[0, index];
                }
                if (parts[2, 0] == Terminator)
                {
                    if (parts[1, 0] != Terminator)
                    {
                        for (index = 0; index < firstName.Length; index++)
                        {
                            firstName[index] = parts[1, index];
                        }
                        middleName[0] = Terminator;
                        title[0] = Terminator;
                        firstnameP_DL = ToText(firstName);
                        midnameP_DL = ToText(middleName);
                        lastnameP_DL = ToText(lastName);
                        titleP_DL = ToText(title);
                        return 0;
                    }
                    return 1;
                }
                if (parts[3, 0] == Terminator)
                {
                    if (parts[1, 0] != Terminator && parts[2, 0] != Terminator)
                    {
                        for (index = 0; index < firstName.Length; index++)
                        {
                            firstName[index] = parts[1, index];
                        }
                        for (index = 0; index < middleName.Length; index++)
                        {
                            middleName[index] = parts[2, index];
                        }
                        title[0] = Terminator;
                        firstnameP_DL = ToText(firstName);
                        midnameP_DL = ToText(middleName);
                        lastnameP_DL = ToText(lastName);
                        titleP_DL = ToText(title);
                        return 0;
                    }
                    return 1;
                }
                // Four parts with order 2 are read as last, first, middle, title: "DOE$JOHN$A$JR".
                if (parts[1, 0] != Terminator && parts[2, 0] != Terminator && parts[3, 0] != Terminator)
                {
                    for (index = 0; index < firstName.Length; index++)
                    {
                        firstName[index] = parts[1, index];
                    }
                    for (index = 0; index < middleName.Length; index++)
                    {
                        middleName[index] = parts[2, index];
                    }
                    for (index = 0; index < title.Length; index++)
                    {
                        title[index] = parts[3, index];
                    }
                    firstnameP_DL = ToText(firstName);
                    midnameP_DL = ToText(middleName);
                    lastnameP_DL = ToText(lastName);
                    titleP_DL = ToText(title);
                    return 0;
                }
                return 1;
            }
            else if (order == 3)
            {
                return 1;
            }
            // Only reached for an order outside 0 to 3. It writes four empty fields and returns 0.
            firstnameP_DL = ToText(firstName);
            midnameP_DL = ToText(middleName);
            lastnameP_DL = ToText(lastName);
            titleP_DL = ToText(title);
            return 0;
        }

        // Converts a zero-terminated single byte array to a string
        private static string ToText(byte[] data)
        {
            // Each byte becomes the character with the same code, so text positions equal array
            // positions up to the first zero; callers rely on this when they use IndexOf on the
            // text as a byte index. An array with no zero is converted whole, and a leading zero
            // gives "".
            string text = "";
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] == 0)
                {
                    break;
                }
                text += (char)data[i];
            }
            return text;
        }

        // Converts a string to a single byte array
        private static byte[] ToBytes(string text)
        {
            // ASCII encoding gives one byte per character and no closing zero. It is used only for
            // four-digit expiry years, which callers copy out byte by byte.
            return new ASCIIEncoding().GetBytes(text);
        }
    }
}
