/*
 * Renders a preview bitmap of a digital clock the size of the panel in pbe, holding optional free
 * text, a date, a weekday label and a time, each in its own colour. It also prepares per-glyph
 * data on the clock parameters held in pbe.Data. The method first measures glyph sizes from the
 * font and renders three glyph strips into Destbmp. It then works out each row's width and the
 * total height for the chosen formats, and places every character cell in a 23-slot point array,
 * either on one line or in up to three rows. It draws the current date and time at those cells.
 * Finally it copies the positions of the clock-driven cells into Location, so
 * Digiwid/Digihei/Weekwid/Weekhei, Destbmp and Location are all rewritten on every call.
 */
using System;
using System.Drawing;
using System.Xml.XPath;
using System.IO.Ports;
using System.Windows.Forms;
using System.Management;
using LEDShowCX.UserClass;
using PelvoMex;
using EidtTextLibrary;

namespace LEDShowCX
{
    public partial class MainForm : Form
    {
		#region 初始化电子钟
        /// <summary>
        /// 初始化电子钟
        /// </summary>
        /// <param name="pbe"></param>
        /// <returns></returns>
        private Bitmap InitDigitalLayout(BaseEntity pbe)
        {
            // A null entity skips all work, and the 1x1 bitmap at the end is returned instead.
            if (pbe != null)
            {
                // pbe.Data must hold a BaseEntity.Diaitall, or the cast throws
                // InvalidCastException. Every size, strip and location written below is stored on
                // this object.
                BaseEntity.Diaitall digPara = (BaseEntity.Diaitall)pbe.Data;
                // One brush per element, so text, date, weekday and time can each have their own
                // colour. All four are disposed after drawing.
                Brush clrText = new SolidBrush(digPara.TextColor);
                Brush clrDate = new SolidBrush(digPara.DateColor);
                Brush clrWeek = new SolidBrush(digPara.WeekColor);
                Brush clrTime = new SolidBrush(digPara.TimeColor);

                // The preview covers the whole panel and is handed to the caller. Everything below
                // draws into it through g.
                Bitmap destbmp = new Bitmap(pbe.Width, pbe.Height);
                Graphics g = Graphics.FromImage(destbmp);
                // Single-bit-per-pixel grid fitting turns off anti-aliasing, so each pixel is
                // either the text colour or the black background, with no blended edges.
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                g.Clear(Color.Black);

                // destHei is the height of the content; maxLen is the widest row in multi-line
                // mode.
                int destHei = 0;
                int maxLen = 0;
                // Row widths: [0] date, [1] weekday, [2] time, [3] free text. A row that is
                // hidden, or whose format matches no case below, keeps width 0.
                int[] destLen = new int[4] { 0, 0, 0, 0 };
                // pot is where the free text is drawn. Only the single-line branch moves it off
                // (0,0).
                Point pot = new Point();

                #region 尺寸

                // One slot per character cell: 0-10 date, 11-13 weekday, 14-22 time. The
                // single-line branch also uses [11] and [14] as running cursors for where the
                // weekday and time begin.
                Point[] potArray = new Point[23];
                // Only these indexes are used: [0] row height, [1] width of a wide cell (CJK glyph
                // or weekday), [2] width of a digit cell, [3] width of a time separator, [4] width
                // of a date separator. The first three are also stored on digPara.
                int[] timeSize = UserAPI.GetSizeByFont(digPara.TextFont);
                digPara.Digiwid = timeSize[2];
                digPara.Digihei = timeSize[0];
                digPara.Weekwid = timeSize[1];
                digPara.Weekhei = timeSize[0];

                #endregion

                #region 初始化数字
                // Clearing first keeps repeated calls from piling up strips. The three Adds below
                // fix the order: index 0 date digits, 1 weekdays, 2 time digits.
                digPara.Destbmp.Clear();
                //绘制数字图像集合
                Bitmap bmpDigital = new Bitmap(timeSize[2], timeSize[0] * 10);
                Graphics digitalg = Graphics.FromImage(bmpDigital);
                digitalg.Clear(Color.Black);
                digitalg.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                for (int i = 0; i < 10; i++)
                {
                    // These digits use the date colour. The time strip further down repeats this
                    // loop in the time colour.
                    digitalg.DrawString(i.ToString(), digPara.TextFont, clrDate, new PointF(0, i * timeSize[0]),
                        StringFormat.GenericTypographic);
                }
                digitalg.Dispose();
                // The strip bitmap is not disposed here; it now belongs to Destbmp.
                digPara.Destbmp.Add(bmpDigital);

                #endregion

                #region 初始化星期
                // Seven wide cells stacked vertically, one per weekday.
                Bitmap bmpWeek = new Bitmap(timeSize[1], timeSize[0] * 7);
                Graphics weekg = Graphics.FromImage(bmpWeek);
                weekg.Clear(Color.Black);
                weekg.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                String mon = "一", tues = "二", wed = "三", thur = "四", fri = "五", sat = "六", sun = "日";
                // The weekday names come from the language file, replacing the defaults assigned
                // just above. The reader is closed once all seven have been read.
                CustomCultureInfo cls = new CustomCultureInfo(ConstPara.AppLanguageFile);
                mon = cls.GetElemName("//Language/Disarray/Week/Week1");
                tues = cls.GetElemName("//Language/Disarray/Week/Week2");
                wed = cls.GetElemName("//Language/Disarray/Week/Week3");
                thur = cls.GetElemName("//Language/Disarray/Week/Week4");
                fri = cls.GetElemName("//Language/Disarray/Week/Week5");
                sat = cls.GetElemName("//Language/Disarray/Week/Week6");
                sun = cls.GetElemName("//Language/Disarray/Week/Week7");
                cls.Close();

                // Rows run Sunday (0) through Saturday (6), the same numbering as
                // System.DayOfWeek, even though the names are read Week1..Week7 with Week7 used as
                // Sunday.
                weekg.DrawString(sun, digPara.TextFont, clrWeek, new PointF(0, 0 * timeSize[0]),
                    StringFormat.GenericTypographic);
                weekg.DrawString(mon, digPara.TextFont, clrWeek, new PointF(0, 1 * timeSize[0]),
                    StringFormat.GenericTypographic);
                weekg.DrawString(tues, digPara.TextFont, clrWeek, new PointF(0, 2 * timeSize[0]),
                    StringFormat.GenericTypographic);
                weekg.DrawString(wed, digPara.TextFont, clrWeek, new PointF(0, 3 * timeSize[0]),
                    StringFormat.GenericTypographic);
                weekg.DrawString(thur, digPara.TextFont, clrWeek, new PointF(0, 4 * timeSize[0]),
                    StringFormat.GenericTypographic);
                weekg.DrawString(fri, digPara.TextFont, clrWeek, new PointF(0, 5 * timeSize[0]),
                     StringFormat.GenericTypographic);
                weekg.DrawString(sat, digPara.TextFont, clrWeek, new PointF(0, 6 * timeSize[0]),
                     StringFormat.GenericTypographic);
                weekg.Dispose();
                // Ownership of the weekday strip passes to Destbmp at index 1.
                digPara.Destbmp.Add(bmpWeek);
                #endregion

                #region 初始化时间
                // Built the same way as the date-digit strip, but in the time colour, and stored
                // at index 2.
                Bitmap bmpTime = new Bitmap(timeSize[2], timeSize[0] * 10);
                Graphics timeg = Graphics.FromImage(bmpTime);
                timeg.Clear(Color.Black);
                timeg.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                for (int i = 0; i < 10; i++)
                {
                    timeg.DrawString(i.ToString(), digPara.TextFont, clrTime, new PointF(0, i * timeSize[0]),
                        StringFormat.GenericTypographic);
                }
                timeg.Dispose();
                digPara.Destbmp.Add(bmpTime);
                #endregion

                #region 计算目标图像的尺寸
                // Row widths come from the cell counts of each format. Row heights are always one
                // font row, timeSize[0].
                if (digPara.Dateshow)
                {
                    switch (digPara.Dateformat)
                    {
                        case "YYYY-MM-DD":
                        case "YYYY/MM/DD":
                        case "MM/DD/YYYY":
                            // Eight digits plus three separator widths. With digits 8 px and
                            // separators 4 px this gives 64 + 12 = 76.
                            destLen[0] = timeSize[2] * 8 + timeSize[4] * 3;
                            break;
                        case "YYYY年MM月DD日":
                            // Eight digits plus three wide cells for 年, 月 and 日. With digits 8 px
                            // and wide cells 16 px this gives 64 + 48 = 112.
                            destLen[0] = timeSize[2] * 8 + timeSize[1] * 3;
                            break;
                    }
                    destHei = timeSize[0];
                }
                if (digPara.Weekshow)
                {
                    switch (digPara.Weekformat)
                    {
                        case "Mon":
                            // The Latin label is sized as three digit cells, the CJK label as
                            // three wide cells.
                            destLen[1] = timeSize[2] * 3;
                            break;
                        case "星期一":
                            destLen[1] = timeSize[1] * 3;
                            break;
                    }
                    // Multi-line stacks rows, so each shown row adds one row height, and hidden
                    // rows add nothing. On a single line the height stays one row.
                    if (!digPara.Singleline)
                    {
                        destHei += timeSize[0];
                    }
                    else
                        destHei = timeSize[0];
                }
                if (digPara.Timeshow)
                {
                    switch (digPara.Timeformat)
                    {
                        case "HH:mm:ss":
                            // Six digits and two separators. "HH:mm" below uses four digits and
                            // one separator.
                            destLen[2] = timeSize[2] * 6 + timeSize[3] * 2;
                            break;
                        case "HH:mm":
                            destLen[2] = timeSize[2] * 4 + timeSize[3] * 1;
                            break;
                        case "HH時mm分ss秒":
                        case "HH时mm分ss秒":
                            // The CJK formats use wide cells for 时/時, 分 and, when seconds are
                            // shown, 秒.
                            destLen[2] = timeSize[2] * 6 + timeSize[1] * 3;
                            break;
                        case "HH時mm分":
                        case "HH时mm分":
                            destLen[2] = timeSize[2] * 4 + timeSize[1] * 2;
                            break;
                    }
                    if (!digPara.Singleline)
                    {
                        destHei += timeSize[0];
                    }
                    else
                        destHei = timeSize[0];
                }
                if (digPara.Textshow)
                {
                    // The text is measured on one unwrapped line (layout width int.MaxValue) with
                    // the same typographic format it is drawn with. Convert.ToInt32 rounds the
                    // float width to the nearest integer.
                    destLen[3] = Convert.ToInt32(g.MeasureString(
                        digPara.Text, digPara.TextFont, int.MaxValue,
                        StringFormat.GenericTypographic).Width);
                }
                #endregion

                int x = 0, y = 0;
                // Single-line mode places the text, date, weekday and time left to right as one
                // centred run.
                if (digPara.Singleline)
                {
                    //计算左上角坐标(需要加上文字的长度，这个文字的长度在左侧情况下会影响好几个坐标)
                    //x-要添加的文字长度
                    if (pbe.Width > (destLen[0] + destLen[1] + destLen[2] + destLen[3]))
                    {
                        // Centres the combined width. With a panel 128 px wide and a total of 112,
                        // x = 8. A run that is too wide starts at 0 and is cut off on the right.
                        x = (pbe.Width - (destLen[0] + destLen[1] + destLen[2] + destLen[3])) / 2;
                    }
                    else
                        x = 0;
                    if (pbe.Height > destHei)
                    {
                        // Centres the single row vertically; a row taller than the panel starts at
                        // the top.
                        y = (pbe.Height - destHei) / 2;
                    }
                    else
                        y = 0;

                    // The text sits at the start of the run, and the three cursors start at the
                    // same point.
                    pot = new Point(x, y);
                    potArray[0] = new Point(x, y);
                    potArray[11] = new Point(x, y);
                    potArray[14] = new Point(x, y);
                    //如果还要加上文字
                    if (digPara.Textshow)
                    {
                        // The text comes first, so the date, weekday and time cursors all shift
                        // right by its measured width.
                        potArray[0] = new Point(pot.X + destLen[3], y);
                        potArray[11] = new Point(pot.X + destLen[3], y);
                        potArray[14] = new Point(pot.X + destLen[3], y);
                    }

                    if (digPara.Dateshow)
                    {
                        switch (digPara.Dateformat)
                        {
                            case "YYYY-MM-DD":
                            case "YYYY/MM/DD":
                                potArray[0] = new Point(potArray[0].X, y);
                                // Every cell, the separator cells [4] and [7] included, advances
                                // by one digit width. So here the separators get a digit-wide slot
                                // rather than timeSize[4].
                                potArray[1] = new Point((potArray[0].X + timeSize[2]), y);
                                potArray[2] = new Point((potArray[1].X + timeSize[2]), y);
                                potArray[3] = new Point((potArray[2].X + timeSize[2]), y);
                                potArray[4] = new Point((potArray[3].X + timeSize[2]), y);
                                potArray[5] = new Point((potArray[4].X + timeSize[2]), y);
                                potArray[6] = new Point((potArray[5].X + timeSize[2]), y);
                                potArray[7] = new Point((potArray[6].X + timeSize[2]), y);
                                potArray[8] = new Point((potArray[7].X + timeSize[2]), y);
                                potArray[9] = new Point((potArray[8].X + timeSize[2]), y);
                                potArray[10] = new Point((potArray[9].X + timeSize[2]), y);
                                potArray[11] = new Point((potArray[10].X + timeSize[2]), y);
                                // The time cursor is put at the same spot as the weekday cursor,
                                // so the time follows the date directly when no weekday is shown.
                                // The weekday block moves [14] again if it is shown.
                                potArray[14] = new Point((potArray[10].X + timeSize[2]), y);
                                break;
                            case "MM/DD/YYYY":
                                // The cells keep their meaning (0-3 year, 4 and 7 separators, 5-6
                                // month, 8-9 day); only their order changes: month, day, year.
                                potArray[5] = new Point(potArray[0].X, y);
                                potArray[6] = new Point((potArray[5].X + timeSize[2]), y);
                                potArray[4] = new Point((potArray[6].X + timeSize[2]), y);
                                potArray[8] = new Point((potArray[4].X + timeSize[2]), y);
                                potArray[9] = new Point((potArray[8].X + timeSize[2]), y);
                                potArray[7] = new Point((potArray[9].X + timeSize[2]), y);
                                // [0] is reassigned only here, after [5] has already read its old
                                // value as the start of the row. Moving this line earlier would
                                // shift the month cells.
                                potArray[0] = new Point((potArray[7].X + timeSize[2]), y);
                                potArray[1] = new Point((potArray[0].X + timeSize[2]), y);
                                potArray[2] = new Point((potArray[1].X + timeSize[2]), y);
                                potArray[3] = new Point((potArray[2].X + timeSize[2]), y);
                                potArray[10] = new Point((potArray[3].X + timeSize[2]), y);
                                potArray[11] = new Point((potArray[10].X + timeSize[2]), y);
                                potArray[14] = new Point((potArray[10].X + timeSize[2]), y);
                                break;
                            case "YYYY年MM月DD日":
                                // [0] keeps the cursor value as the first year digit. The four
                                // year cells are digit-wide.
                                potArray[1] = new Point((potArray[0].X + timeSize[2]), y);
                                potArray[2] = new Point((potArray[1].X + timeSize[2]), y);
                                potArray[3] = new Point((potArray[2].X + timeSize[2]), y);
                                potArray[4] = new Point((potArray[3].X + timeSize[2]), y);
                                // [4] holds 年, so the month starts one wide cell later. [8] after
                                // 月 does the same.
                                potArray[5] = new Point((potArray[4].X + timeSize[1]), y);
                                potArray[6] = new Point((potArray[5].X + timeSize[2]), y);
                                potArray[7] = new Point((potArray[6].X + timeSize[2]), y);
                                potArray[8] = new Point((potArray[7].X + timeSize[1]), y);
                                potArray[9] = new Point((potArray[8].X + timeSize[2]), y);
                                potArray[10] = new Point((potArray[9].X + timeSize[2]), y);
                                // [10] holds 日, which is one wide cell. The extra wide cell leaves
                                // a gap of the same size before the weekday or time.
                                potArray[11] = new Point((potArray[10].X + timeSize[1] * 2), y);
                                potArray[14] = new Point((potArray[10].X + timeSize[1] * 2), y);
                                break;

                        }
                    }
                    if (digPara.Weekshow)
                    {
                        switch (digPara.Weekformat)
                        {
                            case "Mon":
                                // Three digit-wide cells follow the date (or the text). [14] adds
                                // one cell for "n" plus one cell of spacing before the time.
                                potArray[12] = new Point((potArray[11].X + timeSize[2]), y);
                                potArray[13] = new Point((potArray[12].X + timeSize[2]), y);
                                potArray[14] = new Point((potArray[13].X + timeSize[2] * 2), y);
                                break;
                            case "星期一":
                                // The same pattern with wide cells, so the time starts two wide
                                // cells after 期.
                                potArray[12] = new Point((potArray[11].X + timeSize[1]), y);
                                potArray[13] = new Point((potArray[12].X + timeSize[1]), y);
                                potArray[14] = new Point((potArray[13].X + timeSize[1] * 2), y);
                                break;
                        }
                    }

                    if (digPara.Timeshow)
                    {
                        switch (digPara.Timeformat)
                        {
                            case "HH:mm:ss":
                            case "HH:mm":
                                // Both colon formats step every cell, colons included, by one
                                // digit width. "HH:mm" fills slots it never draws.
                                potArray[15] = new Point((potArray[14].X + timeSize[2]), y);
                                potArray[16] = new Point((potArray[15].X + timeSize[2]), y);
                                potArray[17] = new Point((potArray[16].X + timeSize[2]), y);
                                potArray[18] = new Point((potArray[17].X + timeSize[2]), y);
                                potArray[19] = new Point((potArray[18].X + timeSize[2]), y);
                                potArray[20] = new Point((potArray[19].X + timeSize[2]), y);
                                potArray[21] = new Point((potArray[20].X + timeSize[2]), y);
                                potArray[22] = new Point((potArray[21].X + timeSize[2]), y);
                                break;
                            case "HH时mm分ss秒":
                            case "HH時mm分ss秒":
                            case "HH时mm分":
                            case "HH時mm分":
                                potArray[15] = new Point((potArray[14].X + timeSize[2]), y);
                                potArray[16] = new Point((potArray[15].X + timeSize[2]), y);
                                // Cells [16] and [19] hold 时/時 and 分, so the cells after them
                                // start one wide cell later.
                                potArray[17] = new Point((potArray[16].X + timeSize[1]), y);
                                potArray[18] = new Point((potArray[17].X + timeSize[2]), y);
                                potArray[19] = new Point((potArray[18].X + timeSize[2]), y);
                                potArray[20] = new Point((potArray[19].X + timeSize[1]), y);
                                potArray[21] = new Point((potArray[20].X + timeSize[2]), y);
                                potArray[22] = new Point((potArray[21].X + timeSize[2]), y);
                                break;
                        }
                    }
                }

                else
                {
                    // Start points of the date, weekday and time rows. In this mode the text is
                    // not placed and stays at pot (0,0).
                    Point dPot = new Point(0, 0);
                    Point wPot = new Point(0, 0);
                    Point tPot = new Point(0, 0);

                    #region 根据长度居中显示
                    // The widest row, free text included, decides how the rows are centred.
                    maxLen = Math.Max(destLen[0], destLen[1]);
                    maxLen = Math.Max(maxLen, destLen[2]);
                    maxLen = Math.Max(maxLen, destLen[3]);
                    if (pbe.Width > maxLen)
                    {
                        // When the panel is wide enough, each row is centred on the panel. With a
                        // panel 128 px wide and a date 112 px wide, dPot.X = 8.
                        dPot = new Point((pbe.Width - destLen[0]) / 2, 0);
                        wPot = new Point((pbe.Width - destLen[1]) / 2, 0);
                        tPot = new Point((pbe.Width - destLen[2]) / 2, 0);
                    }
                    else
                    {
                        // Otherwise the rows are centred on the widest row. With maxLen 112 and a
                        // time row 80 px wide, tPot.X = 16, and the widest row starts at 0.
                        dPot = new Point((maxLen - destLen[0]) / 2, 0);
                        wPot = new Point((maxLen - destLen[1]) / 2, 0);
                        tPot = new Point((maxLen - destLen[2]) / 2, 0);
                    }
                    #endregion

                    #region 根据高度分段显示
                    if (pbe.Height > destHei)
                    {
                        // The spare height is split into four equal gaps, always counting three
                        // rows. With a panel 64 px tall and a row of 16: y = (64 - 48) / 4 = 4, so
                        // the rows start at 4, 24 and 44.
                        y = (pbe.Height - timeSize[0] * 3) / 4;
                        dPot = new Point(dPot.X, y);
                        wPot = new Point(wPot.X, timeSize[0] + y * 2);
                        tPot = new Point(tPot.X, timeSize[0] * 2 + y * 3);
                    }
                    else
                    {
                        // When the panel is no taller than the content, the rows follow each
                        // other from the top, at 0, 1 and 2 times timeSize[0], and may run past
                        // the bottom edge.
                        dPot = new Point(dPot.X, 0);
                        wPot = new Point(wPot.X, timeSize[0]);
                        tPot = new Point(tPot.X, timeSize[0] * 2);
                    }
                    #endregion

                    #region 组装坐标

                    if (digPara.Dateshow)
                    {
                        // Date cells are always placed in year-month-day order with wide cells
                        // after [4] and [7], whichever date format is chosen.
                        potArray[0] = dPot;
                        potArray[1] = new Point(dPot.X + timeSize[2], dPot.Y);
                        potArray[2] = new Point(potArray[1].X + timeSize[2], dPot.Y);
                        potArray[3] = new Point(potArray[2].X + timeSize[2], dPot.Y);
                        potArray[4] = new Point(potArray[3].X + timeSize[2], dPot.Y);
                        potArray[5] = new Point(potArray[4].X + timeSize[1], dPot.Y);
                        potArray[6] = new Point(potArray[5].X + timeSize[2], dPot.Y);
                        potArray[7] = new Point(potArray[6].X + timeSize[2], dPot.Y);
                        potArray[8] = new Point(potArray[7].X + timeSize[1], dPot.Y);
                        potArray[9] = new Point(potArray[8].X + timeSize[2], dPot.Y);
                        potArray[10] = new Point(potArray[9].X + timeSize[2], dPot.Y);
                    }
                    if (digPara.Weekshow)
                    {
                        switch (digPara.Weekformat)
                        {
                            case "Mon":
                                // The weekday cells start at the row origin; hidden rows leave
                                // their slots at (0,0).
                                potArray[11] = wPot;
                                potArray[12] = new Point(potArray[11].X + timeSize[2], wPot.Y);
                                potArray[13] = new Point(potArray[12].X + timeSize[2], wPot.Y);
                                break;
                            case "星期一":
                                potArray[11] = wPot;
                                potArray[12] = new Point(potArray[11].X + timeSize[1], wPot.Y);
                                potArray[13] = new Point(potArray[12].X + timeSize[1], wPot.Y);
                                break;
                        }
                    }
                    if (digPara.Timeshow)
                    {
                        // Time cells always use the CJK spacing here: [17] and [20] come a wide
                        // cell after the separator cells.
                        potArray[14] = tPot;
                        potArray[15] = new Point(potArray[14].X + timeSize[2], tPot.Y);
                        potArray[16] = new Point(potArray[15].X + timeSize[2], tPot.Y);
                        potArray[17] = new Point(potArray[16].X + timeSize[1], tPot.Y);
                        potArray[18] = new Point(potArray[17].X + timeSize[2], tPot.Y);
                        potArray[19] = new Point(potArray[18].X + timeSize[2], tPot.Y);
                        potArray[20] = new Point(potArray[19].X + timeSize[1], tPot.Y);
                        potArray[21] = new Point(potArray[20].X + timeSize[2], tPot.Y);
                        potArray[22] = new Point(potArray[21].X + timeSize[2], tPot.Y);
                    }
                    #endregion

                }

                // One snapshot, so the date and time digits all come from the same instant.
                DateTime timeNow = DateTime.Now;
                #region 绘制图形

                if (digPara.Textshow)
                {
                    // Drawn at pot, which is the left of the run on a single line and the panel
                    // corner in multi-line mode.
                    g.DrawString(
                        digPara.Text, digPara.TextFont, clrText,
                        pot, StringFormat.GenericTypographic);
                }
                if (digPara.Dateshow)
                {
                    // Only the last two year digits come from the clock. For 2024: 2024 % 2000 =
                    // 24, giving "2" and "4". The "2" and "0" drawn before them are literals, so
                    // the drawn year matches the clock for 2000 to 2099.
                    String year10 = Convert.ToString(timeNow.Year % 2000 / 10);
                    String year01 = Convert.ToString(timeNow.Date.Year % 2000 % 10);
                    // Month and day are split into tens and ones, so July gives "0" and "7", which
                    // keeps each cell one digit.
                    String month10 = Convert.ToString(timeNow.Month / 10);
                    String month01 = Convert.ToString(timeNow.Month % 10);
                    String day10 = Convert.ToString(timeNow.Day / 10);
                    String day01 = Convert.ToString(timeNow.Day % 10);
                    switch (digPara.Dateformat)
                    {
                        case "YYYY-MM-DD":
                            // Each glyph goes into its own cell, so a narrow glyph does not shift
                            // the cells after it.
                            g.DrawString("2", digPara.TextFont, clrDate, potArray[0], StringFormat.GenericTypographic);
                            g.DrawString("0", digPara.TextFont, clrDate, potArray[1], StringFormat.GenericTypographic);
                            g.DrawString(year10, digPara.TextFont, clrDate, potArray[2], StringFormat.GenericTypographic);
                            g.DrawString(year01, digPara.TextFont, clrDate, potArray[3], StringFormat.GenericTypographic);
                            g.DrawString("-", digPara.TextFont, clrDate, potArray[4], StringFormat.GenericTypographic);
                            g.DrawString(month10, digPara.TextFont, clrDate, potArray[5], StringFormat.GenericTypographic);
                            g.DrawString(month01, digPara.TextFont, clrDate, potArray[6], StringFormat.GenericTypographic);
                            g.DrawString("-", digPara.TextFont, clrDate, potArray[7], StringFormat.GenericTypographic);
                            g.DrawString(day10, digPara.TextFont, clrDate, potArray[8], StringFormat.GenericTypographic);
                            g.DrawString(day01, digPara.TextFont, clrDate, potArray[9], StringFormat.GenericTypographic);
                            break;
                        case "YYYY/MM/DD":
                            g.DrawString("2", digPara.TextFont, clrDate, potArray[0], StringFormat.GenericTypographic);
                            g.DrawString("0", digPara.TextFont, clrDate, potArray[1], StringFormat.GenericTypographic);
                            g.DrawString(year10, digPara.TextFont, clrDate, potArray[2], StringFormat.GenericTypographic);
                            g.DrawString(year01, digPara.TextFont, clrDate, potArray[3], StringFormat.GenericTypographic);
                            g.DrawString("/", digPara.TextFont, clrDate, potArray[4], StringFormat.GenericTypographic);
                            g.DrawString(month10, digPara.TextFont, clrDate, potArray[5], StringFormat.GenericTypographic);
                            g.DrawString(month01, digPara.TextFont, clrDate, potArray[6], StringFormat.GenericTypographic);
                            g.DrawString("/", digPara.TextFont, clrDate, potArray[7], StringFormat.GenericTypographic);
                            g.DrawString(day10, digPara.TextFont, clrDate, potArray[8], StringFormat.GenericTypographic);
                            g.DrawString(day01, digPara.TextFont, clrDate, potArray[9], StringFormat.GenericTypographic);
                            break;
                        case "MM/DD/YYYY":
                            destLen[0] = timeSize[2] * 8 + timeSize[4] * 4;
                            // The glyphs are those of YYYY/MM/DD; the layout put the month and day
                            // cells first.
                            goto case "YYYY/MM/DD";
                        case "YYYY年MM月DD日":
                            // Same cells as the other formats, plus 日 in [10].
                            g.DrawString("2", digPara.TextFont, clrDate, potArray[0], StringFormat.GenericTypographic);
                            g.DrawString("0", digPara.TextFont, clrDate, potArray[1], StringFormat.GenericTypographic);
                            g.DrawString(year10, digPara.TextFont, clrDate, potArray[2], StringFormat.GenericTypographic);
                            g.DrawString(year01, digPara.TextFont, clrDate, potArray[3], StringFormat.GenericTypographic);
                            g.DrawString("年", digPara.TextFont, clrDate, potArray[4], StringFormat.GenericTypographic);
                            g.DrawString(month10, digPara.TextFont, clrDate, potArray[5], StringFormat.GenericTypographic);
                            g.DrawString(month01, digPara.TextFont, clrDate, potArray[6], StringFormat.GenericTypographic);
                            g.DrawString("月", digPara.TextFont, clrDate, potArray[7], StringFormat.GenericTypographic);
                            g.DrawString(day10, digPara.TextFont, clrDate, potArray[8], StringFormat.GenericTypographic);
                            g.DrawString(day01, digPara.TextFont, clrDate, potArray[9], StringFormat.GenericTypographic);
                            g.DrawString("日", digPara.TextFont, clrDate, potArray[10], StringFormat.GenericTypographic);
                            break;
                    }
                }

                if (digPara.Weekshow)
                {
                    switch (digPara.Weekformat)
                    {
                        case "Mon":
                            // The format's sample label is drawn as literal glyphs, not the
                            // current weekday. The real weekday glyphs are the rows of the weekday
                            // strip.
                            g.DrawString("M", digPara.TextFont, clrWeek, potArray[11], StringFormat.GenericTypographic);
                            g.DrawString("o", digPara.TextFont, clrWeek, potArray[12], StringFormat.GenericTypographic);
                            g.DrawString("n", digPara.TextFont, clrWeek, potArray[13], StringFormat.GenericTypographic);
                            break;
                        case "星期一":
                            g.DrawString("星", digPara.TextFont, clrWeek, potArray[11], StringFormat.GenericTypographic);
                            g.DrawString("期", digPara.TextFont, clrWeek, potArray[12], StringFormat.GenericTypographic);
                            g.DrawString("一", digPara.TextFont, clrWeek, potArray[13], StringFormat.GenericTypographic);
                            break;
                    }
                }
                if (digPara.Timeshow)
                {
                    // DateTime.Hour runs 0-23, so the hour is shown in 24-hour form, with tens and
                    // ones split as for the date.
                    String hour10 = Convert.ToString(timeNow.Hour / 10);
                    String hour01 = Convert.ToString(timeNow.Hour % 10);
                    String mmin10 = Convert.ToString(timeNow.Minute / 10);
                    String mmin01 = Convert.ToString(timeNow.Minute % 10);
                    String ssec10 = Convert.ToString(timeNow.Second / 10);
                    String ssec01 = Convert.ToString(timeNow.Second % 10);
                    switch (digPara.Timeformat)
                    {
                        case "HH:mm:ss":
                            // Eight cells, [14]-[21]. Slot [22] is used only by the formats with
                            // 秒.
                            g.DrawString(hour10, digPara.TextFont, clrTime, potArray[14], StringFormat.GenericTypographic);
                            g.DrawString(hour01, digPara.TextFont, clrTime, potArray[15], StringFormat.GenericTypographic);
                            g.DrawString(":", digPara.TextFont, clrTime, potArray[16], StringFormat.GenericTypographic);
                            g.DrawString(mmin10, digPara.TextFont, clrTime, potArray[17], StringFormat.GenericTypographic);
                            g.DrawString(mmin01, digPara.TextFont, clrTime, potArray[18], StringFormat.GenericTypographic);
                            g.DrawString(":", digPara.TextFont, clrTime, potArray[19], StringFormat.GenericTypographic);
                            g.DrawString(ssec10, digPara.TextFont, clrTime, potArray[20], StringFormat.GenericTypographic);
                            g.DrawString(ssec01, digPara.TextFont, clrTime, potArray[21], StringFormat.GenericTypographic);
                            break;
                        case "HH:mm":
                            g.DrawString(hour10, digPara.TextFont, clrTime, potArray[14], StringFormat.GenericTypographic);
                            g.DrawString(hour01, digPara.TextFont, clrTime, potArray[15], StringFormat.GenericTypographic);
                            g.DrawString(":", digPara.TextFont, clrTime, potArray[16], StringFormat.GenericTypographic);
                            g.DrawString(mmin10, digPara.TextFont, clrTime, potArray[17], StringFormat.GenericTypographic);
                            g.DrawString(mmin01, digPara.TextFont, clrTime, potArray[18], StringFormat.GenericTypographic);
                            break;
                        // Simplified 时 here and traditional 時 in the later cases. Otherwise the
                        // two sets of cases draw the same cells.
                        case "HH时mm分ss秒":
                            g.DrawString(hour10, digPara.TextFont, clrTime, potArray[14], StringFormat.GenericTypographic);
                            g.DrawString(hour01, digPara.TextFont, clrTime, potArray[15], StringFormat.GenericTypographic);
                            g.DrawString("时", digPara.TextFont, clrTime, potArray[16], StringFormat.GenericTypographic);
                            g.DrawString(mmin10, digPara.TextFont, clrTime, potArray[17], StringFormat.GenericTypographic);
                            g.DrawString(mmin01, digPara.TextFont, clrTime, potArray[18], StringFormat.GenericTypographic);
                            g.DrawString("分", digPara.TextFont, clrTime, potArray[19], StringFormat.GenericTypographic);
                            g.DrawString(ssec10, digPara.TextFont, clrTime, potArray[20], StringFormat.GenericTypographic);
                            g.DrawString(ssec01, digPara.TextFont, clrTime, potArray[21], StringFormat.GenericTypographic);
                            g.DrawString("秒", digPara.TextFont, clrTime, potArray[22], StringFormat.GenericTypographic);
                            break;
                        case "HH时mm分":
                            g.DrawString(hour10, digPara.TextFont, clrTime, potArray[14], StringFormat.GenericTypographic);
                            g.DrawString(hour01, digPara.TextFont, clrTime, potArray[15], StringFormat.GenericTypographic);
                            g.DrawString("时", digPara.TextFont, clrTime, potArray[16], StringFormat.GenericTypographic);
                            g.DrawString(mmin10, digPara.TextFont, clrTime, potArray[17], StringFormat.GenericTypographic);
                            g.DrawString(mmin01, digPara.TextFont, clrTime, potArray[18], StringFormat.GenericTypographic);
                            g.DrawString("分", digPara.TextFont, clrTime, potArray[19], StringFormat.GenericTypographic);
                            break;
                        case "HH時mm分ss秒":
                            g.DrawString(hour10, digPara.TextFont, clrTime, potArray[14], StringFormat.GenericTypographic);
                            g.DrawString(hour01, digPara.TextFont, clrTime, potArray[15], StringFormat.GenericTypographic);
                            g.DrawString("時", digPara.TextFont, clrTime, potArray[16], StringFormat.GenericTypographic);
                            g.DrawString(mmin10, digPara.TextFont, clrTime, potArray[17], StringFormat.GenericTypographic);
                            g.DrawString(mmin01, digPara.TextFont, clrTime, potArray[18], StringFormat.GenericTypographic);
                            g.DrawString("分", digPara.TextFont, clrTime, potArray[19], StringFormat.GenericTypographic);
                            g.DrawString(ssec10, digPara.TextFont, clrTime, potArray[20], StringFormat.GenericTypographic);
                            g.DrawString(ssec01, digPara.TextFont, clrTime, potArray[21], StringFormat.GenericTypographic);
                            g.DrawString("秒", digPara.TextFont, clrTime, potArray[22], StringFormat.GenericTypographic);
                            break;
                        case "HH時mm分":
                            g.DrawString(hour10, digPara.TextFont, clrTime, potArray[14], StringFormat.GenericTypographic);
                            g.DrawString(hour01, digPara.TextFont, clrTime, potArray[15], StringFormat.GenericTypographic);
                            g.DrawString("時", digPara.TextFont, clrTime, potArray[16], StringFormat.GenericTypographic);
                            g.DrawString(mmin10, digPara.TextFont, clrTime, potArray[17], StringFormat.GenericTypographic);
                            g.DrawString(mmin01, digPara.TextFont, clrTime, potArray[18], StringFormat.GenericTypographic);
                            g.DrawString("分", digPara.TextFont, clrTime, potArray[19], StringFormat.GenericTypographic);
                            break;
                    }
                }
                #endregion

                // The brushes and g are done with. destbmp goes to the caller, and the strip
                // bitmaps stay in Destbmp.
                clrText.Dispose();
                clrDate.Dispose();
                clrWeek.Dispose();
                clrTime.Dispose();
                g.Dispose();

                // Location keeps only the clock-driven cells: [0]-[5] are the year, month and day
                // tens and ones. For MM/DD/YYYY these slots keep their year/month/day meaning even
                // though they sit in another order.
                digPara.Location[0] = potArray[2];
                digPara.Location[1] = potArray[3];
                digPara.Location[2] = potArray[5];
                digPara.Location[3] = potArray[6];
                digPara.Location[4] = potArray[8];
                digPara.Location[5] = potArray[9];

                // [6] is the third weekday cell, [7]-[12] are the hour, minute and second tens and
                // ones. Slots of hidden rows hold (0,0) or the single-line cursor value.
                digPara.Location[6] = potArray[13];
                digPara.Location[7] = potArray[14];
                digPara.Location[8] = potArray[15];
                digPara.Location[9] = potArray[17];
                digPara.Location[10] = potArray[18];
                digPara.Location[11] = potArray[20];
                digPara.Location[12] = potArray[21];

                // The caller owns the returned bitmap.
                return destbmp;
            }
            // Placeholder image returned when no entity is given; digPara is not touched in this
            // case.
            return new Bitmap(1, 1);
        }
		#endregion
    }
}
