/*
 * Low-level DXF text reading. A DXF file is a sequence of line pairs, a group code and a value,
 * and ReadSections groups those pairs by the SECTION/ENDSEC markers into per-section lists, which
 * SplitSection then cuts into per-entity or per-variable groups. The text helpers compare
 * fixed-length prefixes ordinally and parse numbers leniently, returning 0 instead of throwing.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using DxfImport;

namespace MeldaZa.CoreAssets.DataExchange.DXF.Legacy
{
    internal static class DxfHelper
    {
        #region Static Methods

        
        /// <summary>
        /// Compares only as many characters as the section name has, so any value starting with a
        /// known name maps to it; anything else is Unknown.
        /// </summary>
        public static SectionKind ParseSectionKind(string str)
        {
           if (CompareText(str, "HEADER", 6) == 0)
           {
              return SectionKind.Header;
           }
            
           if (CompareText(str, "CLASSES", 7) == 0)
           {
              return SectionKind.Classes;
           }
            
           if (CompareText(str, "TABLES", 6) == 0)
           {
              return SectionKind.Tables;
           }
            
           if (CompareText(str, "BLOCKS", 6) == 0)
           {
              return SectionKind.Blocks;
           }
            
           if (CompareText(str, "ENTITIES", 8) == 0)
           {
              return SectionKind.Entities;
           }
            
           if (CompareText(str, "OBJECTS", 7) == 0)
           {
              return SectionKind.Objects;
           }
            
           if (CompareText(str, "THUMBNAILIMAGE", 14) == 0)
           {
              return SectionKind.ThumbnailImage;
           }


           return SectionKind.Unknown;
        }

        /// <summary>
        /// Null counts as empty, and both strings are cut to at most count characters before an
        /// ordinal comparison, so ("ENDSEC\t", "ENDSEC", 6) gives 0 but ("END", "ENDSEC", 6) does
        /// not, because the shorter text is not padded.
        /// </summary>
        public static int CompareText(string str1, string str2, int count)
        {
           str1 = str1 ?? string.Empty;
           str2 = str2 ?? string.Empty;

           if (str1.Length > count)
           {
              str1 = str1.Substring(0, count);
           }

           if (str2.Length > count)
           {
              str2 = str2.Substring(0, count);
           }

           return string.CompareOrdinal(str1, str2);
        }

        /// <summary>
        /// Compares the full strings ordinally and case-sensitively, with no trimming.
        /// </summary>
        public static int CompareText(string str1, string str2)
        {
            return string.CompareOrdinal(str1, str2);
        }

        /// <summary>
        /// Keeps only the leading run of digits, '.', '-', '+', 'E' and 'e', so "1.5mm" parses as 1.5.
        /// Unparsable or empty input yields 0 rather than an error; "1e+3" parses as 1000.
        /// </summary>
        public static double ParseDouble(string str)
        {
            str = new string(str.Trim()
                              .TakeWhile(c => c == '.' || c == '-' || c == '+' || char.IsDigit(c) || c == 'E' || c == 'e')
                              .ToArray());
            double rtn;
            if (str.Length > 0 && double.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out rtn))
            {
                return rtn;
            }

            return 0;
        }
        
        /// <summary>
        /// Keeps only the leading run of '-' and digits, so "  70" gives 70 and "12abc" gives 12; a
        /// leading '+', an empty string or a value too large for an int yields 0.
        /// </summary>
        public static int ParseInt(string str)
        {
            str = new string(str.Trim()
                              .TakeWhile(c => c == '-' || char.IsDigit(c))
                              .ToArray());
            int rtn;
            if (str.Length > 0 && int.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out rtn))
            {
                return rtn;
            }

            return 0;
        }

         /// <summary>
         /// Pairs are read two lines at a time. A section is dispatched on a code 0 SECTION pair
         /// followed by a code 2 pair holding its name, and pairs outside a known section are read
         /// and dropped. The loop ends only at a value starting with EOF that is the last thing in
         /// the stream. The result holds header, classes, tables, blocks, entities and thumbnail
         /// image at indexes 0 to 5; the objects section is read but not returned.
         /// </summary>
         public static List<List<GroupPair>> ReadSections(StreamReader file)
        {
            CoreUtilities.Guard.RequireNotNull(file, "file", 
               MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.DataExchange, "{89A621D0-D361-449E-8443-C53F270CE363}");
            List<List<GroupPair>> contents = new List<List<GroupPair>>();

            List<GroupPair> header = new List<GroupPair>(16);
            List<GroupPair> classes = new List<GroupPair>(16);
            List<GroupPair> tables = new List<GroupPair>(16);
            List<GroupPair> blocks = new List<GroupPair>(16);
            List<GroupPair> entities = new List<GroupPair>(16);
            List<GroupPair> objects = new List<GroupPair>(16);
            List<GroupPair> thumbnailImage = new List<GroupPair>(16);

            while (!file.EndOfStream)
            {
                string str = file.ReadLine(); // Codes
                int code = ParseInt(str);

                str = file.ReadLine(); // Values
                while (true)
                {
                    if (code == 0 && CompareText(str, "SECTION", 7) == 0)
                    {
                        //new section
                        ReadPair(file, out code, out str);
                        // The name pair must have code 2; otherwise no section is read here, and
                        // its pairs are skipped one at a time by the read further down.
                        SectionKind section = ParseSectionKind(str);

                        //Next line code should be 2
                        if (code == 2)
                        {
                            switch (section)
                            {
                                case SectionKind.Header:
                                    // The header is read with isEndPossible true, so an immediate
                                    // ENDSEC ends the section instead of being stored as content.
                                    ReadSection(header, file, true);
                                    break;
                                case SectionKind.Classes:
                                    ReadSection(classes, file);
                                    break;
                                case SectionKind.Tables:
                                    ReadSection(tables, file);
                                    break;
                                case SectionKind.Blocks:
                                    ReadSection(blocks, file);
                                    break;
                                case SectionKind.Entities:
                                    ReadSection(entities, file);
                                    break;
                                case SectionKind.Objects:
                                    ReadSection(objects, file);
                                    break;
                                case SectionKind.ThumbnailImage:
                                    ReadSection(thumbnailImage, file);
                                    break;
                                default:
                                    ReadPair(file, out code, out str);
                                    break;
                            }
                        }
                    }

                    // Also consumes the pair after each ENDSEC, which is normally the next SECTION
                    // marker checked at the top of the loop.
                    ReadPair(file, out code, out str);
                    if (CompareText(str, "EOF", 3) == 0 && file.EndOfStream)
                    {
                        break;
                    }
                }
            }

            contents.AddRange(new[] { header, classes, tables, blocks, entities, thumbnailImage });
            return contents;
        }

        /// <summary>
        /// Starts a new group before each pair whose code equals groupCode: codes 0, 8, 10, 0, 8
        /// give groups [0, 8, 10] and [0, 8]. Pairs before the first matching code form their own
        /// group, and an empty section gives no groups. Each value loses one trailing character
        /// below a space, such as a stray carriage return.
        /// </summary>
        public static List<List<GroupPair>> SplitSection(List<GroupPair> section, int groupCode = 0)
        {
            CoreUtilities.Guard.RequireNotNull(section, "section", 
               MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.DataExchange, "{D77710C1-B547-4036-93E9-C0ACD3061113}");
            List<List<GroupPair>> result = new List<List<GroupPair>>();
            List<GroupPair> list = new List<GroupPair>(section.Count);
            for (int i = 0; i < section.Count; i++)
            {
                GroupPair info = section[i];
                if (info.Value.Any() && info.Value.Last() < ' ')
                {
                    info.Value.RemoveAt(info.Value.Count - 1);
                }

                list.Add(info);
                if (i + 1 >= section.Count || section[i + 1].GroupCode == groupCode)
                {
                    // A copy is stored because the working list is cleared and reused for the next
                    // group.
                    result.Add(list.ToList());
                    list.Clear();
                }
            }

            if (list.Count > 0)
            {
                result.Add(list.ToList());
                list.Clear();
            }

            return result;
        }

        /// <summary>
        /// With isEndPossible set, an ENDSEC right away ends an empty section; otherwise that first
        /// pair is stored and reading continues. Pairs are stored until a code 0 ENDSEC, which is
        /// consumed but not stored, or until the end of the stream, where the last pair read is
        /// dropped.
        /// </summary>
        private static void ReadSection(List<GroupPair> info, StreamReader file, bool isEndPossible = true)
        {
           //  Validate if end of section emerge
           int code1;
           string str;
           ReadPair(file, out code1, out str);
           if (code1 == 0 && CompareText(str, "ENDSEC", 6) == 0 && isEndPossible)
           {
              return;
           }

           while (true)
           {
              info.Add(new GroupPair(code1, str));
              ReadPair(file, out code1, out str);
              if (code1 == 0 && CompareText(str, "ENDSEC", 6) == 0)
              {
                 return;
              }

              if (file.EndOfStream)
              {
                 return;
              }
            }
        }

        /// <summary>
        /// Reads a code line, parsed leniently by ParseInt, and then its value line, so the stream
        /// must be positioned at a code line.
        /// </summary>
        private static void ReadPair(this StreamReader file, out int code, out string str)
        {
            str = file.ReadLine();
            code = ParseInt(str);
            str = file.ReadLine();
        }

        #endregion
    }
}
