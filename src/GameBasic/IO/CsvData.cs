/*
 * Turns CSV text into typed lists by rewriting it as JSON that Unity's JsonUtility can read. The
 * constructor splits the text into a header row and data rows. ToJson builds
 * {"datas":[{...},...]}, and Parse<T> deserializes that into JsonArray<T>.
 */
using SimpleJson;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameBasic.IO
{
    public class CsvData
    {
        public string[] columnName;
        public string[][] rows;

        public CsvData(string data)
        {
            string[] lines = data.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            columnName = lines[0].Split(',');
            int dataCount = lines[lines.Length - 1] == string.Empty ? lines.Length - 2 : lines.Length - 1;
            rows = new string[dataCount][];
            for (int i = 0; i < dataCount; i++)
            {
                // Cells are split on every comma, with no quote handling, so a cell cannot contain
                // a comma.
                rows[i] = lines[i + 1].Split(',');
            }
        }

        public T Parse<T>(int row)
        {
            return JsonUtility.FromJson<T>(ToJson(row));
        }

        public JsonArray<T> Parse<T>()
        {
            return JsonUtility.FromJson<JsonArray<T>>(ToJson());
        }

        public string ToJson(int row)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            return sb.ToString();
        }

        public string ToJson()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // JsonUtility cannot read a top-level array, so the rows are wrapped in an object
            // whose key matches the datas field.
            sb.Append("{\"").Append(JsonArray<int>.ARRAY_NAME).Append("\":").Append("[");
            for (int i = 0; i < rows.Length; i++)
            {
                if (i > 0) sb.Append(",");
                ParseRow(sb, i);
            }
            sb.Append("]}");
            return sb.ToString();
        }

        private void ParseRow(System.Text.StringBuilder sb, int row)
        {
            sb.Append("{");
            for (int i = 0; i < rows[row].Length; i++)
            {
                string value = rows[row][i];
                if (i > 0) sb.Append(",");
                // The header name at the same index becomes the key, so a row must have no more
                // cells than there are header columns.
                sb.Append("\"").Append(columnName[i]).Append("\":");
                double x = 0;
                // A cell that parses as an invariant-culture number is written bare, so "3" becomes
                // 3 and "1.5" becomes 1.5, with a double's digits so that long ids stay whole; any
                // other cell is quoted, its backslashes and quotes escaped.
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out x))
                {
                    sb.Append(x.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    sb.Append("\"").Append(value.Replace("\\", "\\\\").Replace("\"", "\\\"")).Append("\"");
                }
            }
            sb.Append("}");
        }

        public int Count()
        {
            return 0;
        }
    }

    [Serializable]
    public class JsonArray<T>
    {
        /// <summary>
        /// This must equal the name of the datas field, because ToJson uses it as the wrapper key.
        /// </summary>
        public const string ARRAY_NAME = "datas";

        public List<T> datas;
    }
}
