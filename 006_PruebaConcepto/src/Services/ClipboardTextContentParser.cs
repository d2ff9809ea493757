/*
 * Splits plain-text clipboard content into rows on CRLF and into cells on tabs, and returns the
 * result as an already completed task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PruebaConcepto.Services
{
    public class ClipboardTextContentParser : IClipboardContentParser
    {
        public Task<IList<string[]>> GetRows(string input)
        {
            List<string[]> rows = new List<string[]>();
            // Blank lines are dropped, but empty cells between adjacent tabs are kept.
            rows.AddRange(input.Split("\r\n", StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split("\t", StringSplitOptions.None).Select(y => y ?? string.Empty).ToArray()));
            return Task.FromResult((IList<string[]>)rows);
        }
        public string ValidMimeType { get; } = "text/plain";

    }
}
