namespace telsaTia.Rave.Core.Manager
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;

    /// <summary>
    ///   A helper class for handling CSV files.
    /// </summary>
    public class CsvManager
    {
        /// <summary>
        /// The XML escape regex
        /// </summary>
        private static readonly Regex XmlEscapeRegex = new Regex(@"(?i)\<x\>(?<xml>[^\<]+)\</x\>");

        /// <summary>
        ///   Initializes a new instance of the <see cref="CsvManager" /> class.
        /// </summary>
        public CsvManager()
        {
            this.CsvSeparator = ";";
        }

        /// <summary>
        ///   Gets or sets the CSV separator.
        /// </summary>
        /// <value>
        ///   The CSV separator.
        /// </value>
        public string CsvSeparator { get; set; }

        /// <summary>
        /// Reads the next csv record.
        /// </summary>
        /// <param name="csv">The stream reader.</param>
        /// <returns>
        /// the splitted array of strings or null if csv file has ended.
        /// </returns>
        public virtual string[] ReadNextRecord(StreamReader csv)
        {
            string source;

            do
            {
                if (csv.EndOfStream)
                {
                    return null;
                }

                source = csv.ReadLine();
            }
            while (string.IsNullOrWhiteSpace(source) || source.StartsWith("#"));

            string[] identity = SplitCsvLine(csv, source, this.CsvSeparator[0]);
            return identity;
        }

        /// <summary>
        /// Splits the CSV line into pieces
        /// </summary>
        /// <param name="csv">The CSV.</param>
        /// <param name="line">The source.</param>
        /// <param name="csvSeparator">The source separator.</param>
        /// <returns>the splitted array of strings</returns>
        protected internal virtual string[] SplitCsvLine(StreamReader csv, string line, char csvSeparator)
        {
            var result = new List<string>(20);
            var currentPart = string.Empty;
            var isInQuote = false;

            while (true)
            {
                for (var i = 0; i < line.Length; i++)
                {
                    var chr = line[i];
                    if (!isInQuote && (chr == csvSeparator))
                    {
                        result.Add(currentPart);
                        currentPart = string.Empty;
                    }
                    else if (chr == '"')
                    {
                        if (isInQuote && i + 1 < line.Length && line[i + 1] == '"')
                        {
                            // Doubled quote inside quote section is a literal quote
                            currentPart += chr;
                            i++;
                        }
                        else
                        {
                            // Toggle inside/outside quote flag
                            isInQuote = !isInQuote;
                        }
                    }
                    else
                    {
                        currentPart += chr;
                    }
                }

                // End of line while still inside quote section?
                if (!isInQuote)
                {
                    break;
                }

                // Read new part of line (plus line break character)
                line = csv.ReadLine();

                if (line == null)
                {
                    break;
                }

                currentPart += Environment.NewLine;
            }

            result.Add(currentPart);
            return result.ToArray();
        }

        /// <summary>
        /// Escapes input string for XML. 
        /// </summary>
        /// <param name="value">The value (can be null).</param>
        /// <param name="encoding">The encoding.</param>
        /// <returns>The escaped text.</returns>
        public virtual string XmlEscape(string value, Encoding encoding)
        {
            using (var ms = new MemoryStream(value == null ? 0 : value.Length * 2))
            using (var xtw = new XmlTextWriter(ms, encoding))
            {
                xtw.WriteStartElement("x");
                xtw.WriteString(value);
                xtw.WriteEndElement();

                xtw.Flush();

                ms.Seek(0, SeekOrigin.Begin);

                var xml = new StreamReader(ms).ReadToEnd();

                var escapedValue = XmlEscapeRegex.Match(xml).Groups["xml"].Value;
                return escapedValue;
            }
        }
    }
}
