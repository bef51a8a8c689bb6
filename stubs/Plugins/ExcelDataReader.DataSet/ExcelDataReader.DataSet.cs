// Stand-in for ExcelDataReader.DataSet (not served here): AsDataSet reads every sheet through ExcelDataReader's own reader.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ExcelDataReader
{
    public class ExcelDataSetConfiguration
    {
        public bool UseColumnDataType { get; set; } = true;
        public Func<IExcelDataReader, ExcelDataTableConfiguration> ConfigureDataTable { get; set; }
    }

    public class ExcelDataTableConfiguration
    {
        public bool UseHeaderRow { get; set; }
    }

    public static class ExcelDataReaderExtensions
    {
        // One table per sheet, one row per sheet row; a column's type is its values' type when UseColumnDataType and they agree.
        public static DataSet AsDataSet(this IExcelDataReader self, ExcelDataSetConfiguration configuration = null)
        {
            configuration ??= new ExcelDataSetConfiguration();
            self.Reset();
            var result = new DataSet();
            do
            {
                var tableConfiguration = configuration.ConfigureDataTable?.Invoke(self) ?? new ExcelDataTableConfiguration();
                var rows = new List<object[]>();
                while (self.Read())
                {
                    var row = new object[self.FieldCount];
                    for (int i = 0; i < row.Length; i++) row[i] = self.GetValue(i);
                    rows.Add(row);
                }
                var header = tableConfiguration.UseHeaderRow && rows.Count > 0 ? rows[0] : null;
                if (header != null) rows.RemoveAt(0);

                var table = new DataTable(self.Name);
                for (int i = 0; i < self.FieldCount; i++)
                {
                    var types = rows.Select(r => r[i]).Where(v => v != null).Select(v => v.GetType()).Distinct().ToList();
                    var name = header?[i]?.ToString() is { Length: > 0 } h && !table.Columns.Contains(h) ? h : "Column" + i;
                    table.Columns.Add(name, configuration.UseColumnDataType && types.Count == 1 ? types[0] : typeof(object));
                }
                foreach (var row in rows)
                    table.Rows.Add(row.Select(v => v ?? DBNull.Value).ToArray());
                result.Tables.Add(table);
            } while (self.NextResult());
            return result;
        }
    }
}
