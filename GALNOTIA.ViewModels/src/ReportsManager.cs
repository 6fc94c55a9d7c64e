/*
 * Writes two kinds of Excel workbook with ClosedXML, each holding one sheet named "Worksheet" with
 * a header row and then one row per item. The bars report lays out price and volume columns,
 * followed by a variable number of indicator columns taken from each ChartReportRow. The trades
 * report writes a fixed set of order columns and then a totals block beneath them. Both methods
 * build the whole workbook in memory, save it to the given path and dispose it, so calls share no
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces;

namespace GALNOTIA.ViewModels
{
    public class ReportsManager
    {
        private readonly IDataProvider _dataProvider;

        public ReportsManager(IDataProvider dataProvider)
        {
            _dataProvider = dataProvider;
        }

        /// <summary>
        /// A null fileName or values throws before any workbook is created. A null
        /// indicatorsHeaders only drops the indicator header cells, and an empty values list yields
        /// a file with just the header row.
        /// </summary>
        public void GenerateBarsReport(string fileName, List<ChartReportRow> values, IEnumerable<string> indicatorsHeaders )
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }
            using (var workbook = new XLWorkbook())
            {
                var ws = workbook.Worksheets.Add("Worksheet");
                int columnIndex = 1;
                ws.Cell(1, columnIndex++).Value = "Bar Time";
                ws.Cell(1, columnIndex++).Value = "Open";
                ws.Cell(1, columnIndex++).Value = "High";
                ws.Cell(1, columnIndex++).Value = "Low";
                ws.Cell(1, columnIndex++).Value = "Close";
                ws.Cell(1, columnIndex++).Value = "Volume";


                // Indicator headers start at column 7, right after the six fixed headers, and
                // follow enumeration order.
                if (indicatorsHeaders != null)
                {
                    foreach (var indicatorsHeader in indicatorsHeaders)
                    {
                        ws.Cell(1, columnIndex++).Value = indicatorsHeader;
                    }
                }

                const int startIndex = 1;
                for (int i = 0; i < values.Count; i++)
                {
                    columnIndex = 1;
                    // Data starts below the header, so i = 0 gives row 2 and i = 1 gives row 3.
                    int rowIndex = i + 1 + startIndex;
                    var row = values[i];
                    ws.Cell(rowIndex, columnIndex++).Value = row.Bar.BarTime;
                    ws.Cell(rowIndex, columnIndex++).Value = row.Bar.Open;
                    ws.Cell(rowIndex, columnIndex++).Value = row.Bar.High;
                    ws.Cell(rowIndex, columnIndex++).Value = row.Bar.Low;
                    ws.Cell(rowIndex, columnIndex++).Value = row.Bar.Close;
                    ws.Cell(rowIndex, columnIndex++).Value = row.Bar.Volume;

                    // Each row writes as many indicator values as its own list holds, starting at
                    // column 7, so values line up with the headers only by position.
                    for (int j = 0; j < row.IndicatorsValues.Count; j++)
                    {
                        ws.Cell(rowIndex, columnIndex++).Value = row.IndicatorsValues[j];
                    }
                }

                workbook.SaveAs(fileName);
            }
        }

        /// <summary>
        /// A null filename or orders throws before any workbook is created.
        /// </summary>
        public void GenerateTradesReport(string filename, IList<Order> orders)
        {
            if (filename == null)
            {
                throw new ArgumentNullException("filename");
            }
            if (orders == null)
            {
                throw new ArgumentNullException("orders");
            }

            using (var workbook = new XLWorkbook())
            {
                var ws = workbook.Worksheets.Add("Worksheet");
                int rowIndex = 1;
                int columnIndex = 1;
                ws.Cell(rowIndex, columnIndex++).Value = "Ticket";
                ws.Cell(rowIndex, columnIndex++).Value = "Open Time";
                ws.Cell(rowIndex, columnIndex++).Value = "Type";
                ws.Cell(rowIndex, columnIndex++).Value = "Side";
                ws.Cell(rowIndex, columnIndex++).Value = "Size";
                ws.Cell(rowIndex, columnIndex++).Value = "Item";
                ws.Cell(rowIndex, columnIndex++).Value = "Price";
                ws.Cell(rowIndex, columnIndex++).Value = "S/L";
                ws.Cell(rowIndex, columnIndex++).Value = "T/P";
                ws.Cell(rowIndex, columnIndex++).Value = "Close Time";
                ws.Cell(rowIndex, columnIndex++).Value = "Close Price";
                ws.Cell(rowIndex, columnIndex++).Value = "Commission";
                ws.Cell(rowIndex, columnIndex++).Value = "Agent Commission";
                ws.Cell(rowIndex, columnIndex++).Value = "Swap";
                ws.Cell(rowIndex, columnIndex++).Value = "Profit";
                ws.Cell(rowIndex, columnIndex++).Value = "Status";
                // Comment is the seventeenth and last column, so columnIndex is not advanced after
                // it; the data loop follows the same pattern.
                ws.Cell(rowIndex, columnIndex).Value = "Comment";

                for (int i = 0; i < orders.Count; i++)
                {
                    columnIndex = 1;
                    // rowIndex starts on the header row and is advanced before each order. The
                    // first order therefore lands on row 2, and after the loop rowIndex points at
                    // the last order's row, or at row 1 for an empty list.
                    rowIndex++;
                    Order order = orders[i];
                    ws.Cell(rowIndex, columnIndex++).Value = order.ServerOrderRef;
                    ws.Cell(rowIndex, columnIndex++).Value = order.OpenDate;
                    // Type, Side and Status are written as their ToString text.
                    ws.Cell(rowIndex, columnIndex++).Value = order.Type.ToString();
                    ws.Cell(rowIndex, columnIndex++).Value = order.Side.ToString();
                    ws.Cell(rowIndex, columnIndex++).Value = order.Quantity;
                    ws.Cell(rowIndex, columnIndex++).Value = order.Symbol;
                    ws.Cell(rowIndex, columnIndex++).Value = order.OpenPrice;
                    ws.Cell(rowIndex, columnIndex++).Value = order.StopLoss;
                    ws.Cell(rowIndex, columnIndex++).Value = order.TakeProfit;
                    ws.Cell(rowIndex, columnIndex++).Value = order.CloseDate;
                    ws.Cell(rowIndex, columnIndex++).Value = order.ClosePrice;
                    ws.Cell(rowIndex, columnIndex++).Value = order.TradeCommission;
                    ws.Cell(rowIndex, columnIndex++).Value = order.AgentCommission;
                    ws.Cell(rowIndex, columnIndex++).Value = order.Swap;
                    ws.Cell(rowIndex, columnIndex++).Value = order.Profit;
                    ws.Cell(rowIndex, columnIndex++).Value = order.Status.ToString();
                    ws.Cell(rowIndex, columnIndex).Value = order.Comment;
                }

                // Skipping two rows leaves one blank row between the orders and the totals labels.
                // With three orders, the last data row is 4, the labels go on row 6 and the sums
                // on row 7.
                rowIndex += 2;
                // The totals use hard-coded columns 13 to 16 rather than columnIndex, so adding or
                // removing an order column does not move them. Check them against the header
                // layout above when editing either one.
                ws.Cell(rowIndex, 13).Value = "Total Commission";
                ws.Cell(rowIndex, 14).Value = "Total Agent Commission";
                ws.Cell(rowIndex, 15).Value = "Total Swap";
                ws.Cell(rowIndex, 16).Value = "Total Profit";
                rowIndex++;

                // With no orders, the same four cells receive literal zeros.
                if (orders.Count > 0)
                {
                    ws.Cell(rowIndex, 13).Value = orders.Sum(c => c.TradeCommission);
                    ws.Cell(rowIndex, 14).Value = orders.Sum(c => c.AgentCommission);
                    ws.Cell(rowIndex, 15).Value = orders.Sum(c => c.Swap);
                    ws.Cell(rowIndex, 16).Value = orders.Sum(c => c.Profit);
                }
                else
                {
                    ws.Cell(rowIndex, 13).Value = 0;
                    ws.Cell(rowIndex, 14).Value = 0;
                    ws.Cell(rowIndex, 15).Value = 0;
                    ws.Cell(rowIndex, 16).Value = 0;
                }

                workbook.SaveAs(filename);
            }
        }

    }

    /// <summary>
    /// Base for the rows passed to GenerateBarsReport. The constructor starts every instance with
    /// an empty indicator list, so the report's Count loop works for subclasses that never add
    /// values.
    /// </summary>
    public abstract class ChartReportRow
    {
        protected ChartReportRow()
        {
            IndicatorsValues = new List<double?>();
        }
        public Bar Bar { get; set; }
        public List<double?> IndicatorsValues { get; set; }
    }
}
