/*
 * Holds hex colour strings as public static fields and groups them into ordered palettes for chart
 * series. Each palette property builds a new array from the fields' current values on every read.
 * Callers can therefore change the returned array without affecting other readers, and any field
 * reassigned at runtime appears in the next read. The market-share handler indexes colorarray by
 * series position and reserves draviria_color for one highlighted column.
 */
using System.Web;

namespace WebApplication.Code
{
    public class ColorList
    {


        /// <summary>
        /// Not included in colorarray; the market-share handler gives it only to the highlighted
        /// column.
        /// </summary>
        public static string draviria_color = "#c51919";
        public static string blue_0070c0 = "#0070c0";
        public static string blue_33ccff = "#33ccff";
        public static string red_c00000 = "#c00000";
        public static string black_000000 = "#000000";
        public static string purple_8064a2 = "#8064a2";
        public static string green_00b050 = "#00b050";
        public static string orange_ffc000 = "#ffc000";

        public static string green_90ed7d = "#90ed7d";
        public static string pink_f15c80 = "#f15c80";
        public static string blue_91e8e1 = "#91e8e1";
        public static string red_8d4653 = "#8d4653";

        public static string yellow_F3F781 = "#F3F781";
        public static string green_0B615E = "#0B615E";
        public static string grey_E3CEF6 = "#E3CEF6";
        public static string pink_F8E0E6 = "#F8E0E6";
        public static string green_E3F6CE = "#E3F6CE";
        public static string orange_B18904 = "#B18904";
        public static string blue_0080FF = "#0080FF";
        public static string green_BEF781 = "#BEF781";
        public static string red_F78181 = "#F78181";
        public static string blue_B9A2F3 = "#B9A2F3";




        /// <summary>
        /// Order matters because the market-share handler picks entries by series position and
        /// wraps around at the array's length of 18, so reordering changes every slice colour. The
        /// array leaves out draviria_color, red_c00000 and black_000000.
        /// </summary>
        public static string[] colorarray
        {
            get {
                return new string[] {
                    blue_0070c0,
                    purple_8064a2,
                    blue_33ccff,
                    green_00b050,
                    orange_ffc000,
                    green_90ed7d,
                    pink_f15c80,
                    blue_91e8e1,
                    yellow_F3F781,
                    green_0B615E,
                    grey_E3CEF6,
                    pink_F8E0E6,
                    green_E3F6CE,
                    orange_B18904,
                    blue_0080FF,
                    green_BEF781,
                    red_F78181,
                    blue_B9A2F3

                }; }
        }


        /// <summary>
        /// Each read allocates a new fixed-length array: five entries here, then two, three and
        /// seven in the properties below.
        /// </summary>
        public static string[] chart1 { get { return new string[] { blue_0070c0, red_c00000, green_BEF781, black_000000, purple_8064a2 }; } }// blue, red, green, black, purple
        public static string[] chart2 { get { return new string[] { blue_33ccff, red_c00000 }; } }// blue, red
        public static string[] chart3 { get { return new string[] { blue_0070c0, green_00b050, orange_ffc000 }; } }// dark-blue , green, orange
        
        public static string[] chart4 { get { return new string[] { blue_0070c0, green_00b050, orange_ffc000, red_c00000, black_000000, purple_8064a2, blue_33ccff }; } }// dark-blue , green, orange,Marron, Black, Purple , Blue

    }
}
