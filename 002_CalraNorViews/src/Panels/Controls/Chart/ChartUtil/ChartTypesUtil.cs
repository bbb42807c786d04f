/*
 * Maps chart type names to Windows Forms chart types through one static table. The static
 * constructor fills the table once, and GetTypeByName reads it. Null or unknown names fall back to
 * Line, so a lookup never fails because of its input.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;
using CalraNor.Common.Utils;

namespace CalraNor.Views.Panels.Controls.Chart.ChartUtil
{
    public class ChartTypesUtil
    {

        /// <summary>
        /// Uses the default string comparer, so matching is case-sensitive: "line" is not found and
        /// falls back to Line.
        /// </summary>
        private static Dictionary<String, SeriesChartType> types = new Dictionary<string, SeriesChartType>();

        /// <summary>
        /// 返回图表类型
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static SeriesChartType GetTypeByName(String name)
        {
            // A name that Util.IsNull accepts gets the Line type instead of causing a failed
            // lookup.
            if (Util.IsNull(name))
            {
                return types["Line"];
            }
            // Checking the key first avoids a KeyNotFoundException. An unlisted or differently
            // cased name such as "pie" also gets Line.
            if (!types.ContainsKey(name))
            {
                return types["Line"];
            }
            return types[name];
        }

        /// <summary>
        /// Runs once, before the first call to GetTypeByName, so the table is always full before
        /// any lookup. "Line" must stay in the table because both fallbacks index it directly.
        /// </summary>
        static ChartTypesUtil()
        {
            InitTypes();
        }

        /// <summary>
        /// Each key is the spelling of its enum member. Dictionary.Add throws on a repeated key,
        /// and that would make the static constructor fail and leave the class unusable.
        /// </summary>
        private static void InitTypes()
        {
            types.Add("Area", SeriesChartType.Area);
            types.Add("Bar", SeriesChartType.Bar);
            types.Add("BoxPlot", SeriesChartType.BoxPlot);
            types.Add("Bubble", SeriesChartType.Bubble);
            types.Add("Candlestick", SeriesChartType.Candlestick);
            types.Add("Column", SeriesChartType.Column);
            types.Add("Doughnut", SeriesChartType.Doughnut);
            types.Add("ErrorBar", SeriesChartType.ErrorBar);
            types.Add("FastLine", SeriesChartType.FastLine);
            types.Add("FastPoint", SeriesChartType.FastPoint);
            types.Add("Funnel", SeriesChartType.Funnel);
            types.Add("Kagi", SeriesChartType.Kagi);
            types.Add("Line", SeriesChartType.Line);
            types.Add("Pie", SeriesChartType.Pie);
            types.Add("Point", SeriesChartType.Point);
            types.Add("PointAndFigure", SeriesChartType.PointAndFigure);
            types.Add("Polar", SeriesChartType.Polar);
            types.Add("Pyramid", SeriesChartType.Pyramid);
            types.Add("Radar", SeriesChartType.Radar);
            types.Add("Range", SeriesChartType.Range);
            types.Add("RangeBar", SeriesChartType.RangeBar);
            types.Add("RangeColumn", SeriesChartType.RangeColumn);
            types.Add("Renko", SeriesChartType.Renko);
            types.Add("Spline", SeriesChartType.Spline);
            types.Add("SplineArea", SeriesChartType.SplineArea);
            types.Add("SplineRange", SeriesChartType.SplineRange);
            types.Add("StackedArea", SeriesChartType.StackedArea);
            types.Add("StackedArea100", SeriesChartType.StackedArea100);
            types.Add("StackedBar", SeriesChartType.StackedBar);
            types.Add("StackedBar100", SeriesChartType.StackedBar100);
            types.Add("StackedColumn", SeriesChartType.StackedColumn);
            types.Add("StackedColumn100", SeriesChartType.StackedColumn100);
            types.Add("StepLine", SeriesChartType.StepLine);
            types.Add("Stock", SeriesChartType.Stock);
            types.Add("ThreeLineBreak", SeriesChartType.ThreeLineBreak);

        }
    }
}
