/*
 * Exports chart bars or trading orders to a new Excel workbook through ClosedXML, with one
 * worksheet per call. Each method checks its arguments, writes a header row in row 1 and one data
 * row per input item, and then saves to the given path. The orders export also adds a totals block
 * under the data. The methods share no state, so they can be called independently and in any
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Common.Classes;
using GALNOTIA.MVVM.Properties;


namespace GALNOTIA.ViewModels.Helpers
{
    public static class ReportsManager
    {
        #region Methods

        /// <summary>
        /// Row i of values goes to sheet row i + 2, under the header. Indicator headers and values
        /// are matched only by position, and nothing checks that their counts agree.
        /// </summary>
        public static void GenerateBarsReport([NotNull] string fileName,
                                              [NotNull] List<ChartReportRow> values,
                                              [CanBeNull] IEnumerable<string> indicatorsHeaders)
        {
            // The null checks run before a workbook is created, so bad arguments fail without
            // building anything.
            if (fileName == null) throw new ArgumentNullException("fileName");
            if (values == null) throw new ArgumentNullException("values");

            using (var workbook = new XLWorkbook())
            {
                var worksheet = workbook.Worksheets.Add("Bars");

                // ClosedXML cells are 1-indexed. After the five price headers, currentColumn is 6,
                // the first indicator column.
                int currentColumn = 1;

                worksheet.Cell(1, currentColumn++).Value = "Bar Time";
                worksheet.Cell(1, currentColumn++).Value = "Open";
                worksheet.Cell(1, currentColumn++).Value = "High";
                worksheet.Cell(1, currentColumn++).Value = "Low";
                worksheet.Cell(1, currentColumn++).Value = "Close";

                // With null headers, the indicator columns are left unlabelled, but the data loop
                // still writes each row's IndicatorsValues.
                if (indicatorsHeaders != null)
                {
                    foreach (string header in indicatorsHeaders)
                    {
                        worksheet.Cell(1, currentColumn++).Value = header;
                    }
                }

                // This offset skips the header row. For i = 0, row = 0 + 1 + 1 = 2.
                int fixedRowOffset = 1;

                for (int i = 0; i < values.Count; i++)
                {
                    // Reset for each row so that every line starts again at column 1.
                    currentColumn = 1;

                    int row = i + 1 + fixedRowOffset;
                    ChartReportRow currentRow = values[i];

                    // Every row must carry a Bar, because its fields are read without a check.
                    worksheet.Cell(row, currentColumn++).Value = currentRow.Bar.BarTime;
                    worksheet.Cell(row, currentColumn++).Value = currentRow.Bar.Open;
                    worksheet.Cell(row, currentColumn++).Value = currentRow.Bar.High;
                    worksheet.Cell(row, currentColumn++).Value = currentRow.Bar.Low;
                    worksheet.Cell(row, currentColumn++).Value = currentRow.Bar.Close;

                    for (int k = 0; k < currentRow.IndicatorsValues.Count; k++)
                    {
                        // Values follow the Close column in list order. For example, two values
                        // land in columns 6 and 7.
                        worksheet.Cell(row, currentColumn++).Value = currentRow.IndicatorsValues[k];
                    }
                }

                // The workbook is saved once, after every row is filled. The using block disposes
                // it whether or not the save succeeds.
                workbook.SaveAs(fileName);
            }
        }

        /// <summary>
        /// Writes a 19-column header, one row per order with a running number, then labels and sums
        /// for the commission, swap and profit columns below the data.
        /// </summary>
        public static void GenerateOrdersReport([NotNull] string filename, [NotNull] IList<Order> orders)
        {
            if (filename == null) throw new ArgumentNullException("filename");
            if (orders == null) throw new ArgumentNullException("orders");

            using (var workbook = new XLWorkbook())
            {
                var worksheet = workbook.Worksheets.Add("Orders");
                // currentRow starts on the header row and is incremented before each order is
                // written, so order i lands in row i + 2.
                int currentRow = 1;
                int col = 1;

                // Data rows start with the row number under "№", so each value sits under its
                // header's name.
                worksheet.Cell(currentRow, col++).Value = "№";
                worksheet.Cell(currentRow, col++).Value = "Ticket";
                worksheet.Cell(currentRow, col++).Value = "Open Time";
                worksheet.Cell(currentRow, col++).Value = "Order Type";
                worksheet.Cell(currentRow, col++).Value = "Order Side";
                worksheet.Cell(currentRow, col++).Value = "Lots";
                worksheet.Cell(currentRow, col++).Value = "Symbol";
                worksheet.Cell(currentRow, col++).Value = "Order Price";
                worksheet.Cell(currentRow, col++).Value = "Open Price";
                worksheet.Cell(currentRow, col++).Value = "Stop Loss";
                worksheet.Cell(currentRow, col++).Value = "Take Profit";
                worksheet.Cell(currentRow, col++).Value = "Close Time";
                worksheet.Cell(currentRow, col++).Value = "Close Price";
                worksheet.Cell(currentRow, col++).Value = "Trade Commission";
                worksheet.Cell(currentRow, col++).Value = "Agent Commission";
                worksheet.Cell(currentRow, col++).Value = "Swap";
                worksheet.Cell(currentRow, col++).Value = "Profit";
                worksheet.Cell(currentRow, col++).Value = "Status";
                // The last header uses col without ++, which puts Comment in column 19. The data
                // loop ends the same way.
                worksheet.Cell(currentRow, col).Value = "Comment";

                for (int i = 0; i < orders.Count; i++)
                {
                    col = 1;
                    currentRow++;

                    Order order = orders[i];

                    // The running number is the list position plus one, not the ticket.
                    worksheet.Cell(currentRow, col++).Value = i + 1;
                    worksheet.Cell(currentRow, col++).Value = order.ServerOrderRef;
                    worksheet.Cell(currentRow, col++).Value = order.OpenDate;
                    // Enum values are written as their names, not as numbers.
                    worksheet.Cell(currentRow, col++).Value = order.Type.ToString();
                    worksheet.Cell(currentRow, col++).Value = order.Side.ToString();
                    worksheet.Cell(currentRow, col++).Value = order.Quantity;
                    worksheet.Cell(currentRow, col++).Value = order.Symbol;
                    worksheet.Cell(currentRow, col++).Value = order.Price;
                    worksheet.Cell(currentRow, col++).Value = order.OpenPrice;
                    worksheet.Cell(currentRow, col++).Value = order.StopLoss;
                    worksheet.Cell(currentRow, col++).Value = order.TakeProfit;
                    worksheet.Cell(currentRow, col++).Value = order.CloseDate;
                    worksheet.Cell(currentRow, col++).Value = order.ClosePrice;
                    worksheet.Cell(currentRow, col++).Value = order.TradeCommission;
                    worksheet.Cell(currentRow, col++).Value = order.AgentCommission;
                    worksheet.Cell(currentRow, col++).Value = order.Swap;
                    worksheet.Cell(currentRow, col++).Value = order.Profit;
                    worksheet.Cell(currentRow, col++).Value = order.Status.ToString();
                    worksheet.Cell(currentRow, col).Value = order.Comment;
                }

                // This leaves one blank row. With 3 orders, the last data row is 4, the labels go
                // in row 6 and the sums in row 7.
                currentRow = currentRow + 2;
                // Columns 14 to 17 are Trade Commission, Agent Commission, Swap and Profit in the
                // header above; reordering the headers means moving these indexes too.
                worksheet.Cell(currentRow, 14).Value = "Totals: ";
                worksheet.Cell(currentRow, 15).Value = "Totals: ";
                worksheet.Cell(currentRow, 16).Value = "Totals: ";
                worksheet.Cell(currentRow, 17).Value = "Totals: ";
                currentRow++;

                if (orders.Count > 0)
                {
                    // Every order in the list is summed, whatever its Status.
                    worksheet.Cell(currentRow, 14).Value = orders.Sum(c => c.TradeCommission);
                    worksheet.Cell(currentRow, 15).Value = orders.Sum(c => c.AgentCommission);
                    worksheet.Cell(currentRow, 16).Value = orders.Sum(c => c.Swap);
                    worksheet.Cell(currentRow, 17).Value = orders.Sum(c => c.Profit);

                }
                else
                {
                    // With no orders, each total is written as the literal 0.
                    worksheet.Cell(currentRow, 14).Value = 0;
                    worksheet.Cell(currentRow, 15).Value = 0;
                    worksheet.Cell(currentRow, 16).Value = 0;
                    worksheet.Cell(currentRow, 17).Value = 0;

                }

                // The file is written only once the totals are in place.
                workbook.SaveAs(filename);
            }
        }

        #endregion Methods
    }
}
