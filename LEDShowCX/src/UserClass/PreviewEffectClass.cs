/*
 * Renders one frame of a timed picture effect: each method takes a source picture, a screen size,
 * pseed, pstop and the current time, and returns a new screen-sized bitmap showing the effect at
 * that instant. The picture is treated as a vertical stack of screen-high pages. Methods 0x01 to
 * 0x03 either flip pages on a timer or scroll the top band. The rest split time into repeating
 * cycles of a transition of N steps, each lasting pseed*10 time units, followed by a hold of
 * pstop*1000 units, and move to the next page once per cycle. No state is kept between calls, so
 * frames can be asked for in any order, and the returned bitmap belongs to the caller.
 */
using System.Drawing;


namespace LEDShowCX.UserClass
{
    /// <summary>
    /// Has no fields. All eighteen methods share one parameter list and draw only into the Bitmap
    /// they allocate, so each call depends on nothing but its arguments.
    /// </summary>
    public class PreviewEffectClass
    {
        /// <summary>
        /// Shows whole pages one after another with no transition. The page index is the number of
        /// whole hold periods elapsed, wrapped by the page count.
        /// </summary>
        public Bitmap EffFunction0x01(Bitmap pbmp, Size psize, int pseed, int pstop, int pcurtime)
        {
            int staytime = pstop*1000;

            int pic_height = pbmp.Height;

            int screen_width = psize.Width;
            int screen_height= psize.Height;

            // The frame is allocated at screen size and cleared to black, so any area the copy
            // does not cover stays black.
            Bitmap bmp = new Bitmap(screen_width, screen_height);
            Graphics g = System.Drawing.Graphics.FromImage(bmp);
            g.Clear(Color.Black);

            // A trailing partial page counts as a page, so a picture shorter than the screen is
            // one page.
            int height_count = pic_height / bmp.Height;
            if (pic_height % bmp.Height != 0)
            {
                height_count++;
            }

            // Example: a 100-row picture on a 32-row screen gives 4 pages. pstop 2 makes staytime
            // 2000, so at pcurtime 5000 the index is 5000/2000 = 2 and source rows 64..95 are
            // shown. A pstop of 0 makes the divisor zero, and the division throws
            // DivideByZeroException.
            int height_pos = (pcurtime / staytime) % height_count;

            // The source rectangle selects one screen-high band starting at height_pos*bmp.Height.
            // Both rectangles are the same size, so pixels are copied 1:1.
            g.DrawImage(pbmp,
                        new Rectangle(0, 0, bmp.Width, bmp.Height),
                        new Rectangle(0, height_pos*bmp.Height, bmp.Width, bmp.Height),
                        GraphicsUnit.Pixel);

            // Only the Graphics is released here; the Bitmap is handed to the caller undisposed.
            g.Dispose();

            return bmp;
        }
        /// <summary>
        /// Scrolls the picture's top band leftward into view from the right edge, one column per
        /// step, with no pages and no hold phase.
        /// </summary>
        public Bitmap EffFunction0x02(Bitmap pbmp, Size psize, int pseed, int pstop, int pcurtime)
        {
            // speed is how many time units one step lasts. A pseed of 0 makes it zero, and the
            // division below throws.
            int speed = pseed * 10;

            int pic_width = pbmp.Width;

            int screen_width = psize.Width;
            int screen_height = psize.Height;

            Bitmap bmp = new Bitmap(screen_width, screen_height);
            Graphics g = System.Drawing.Graphics.FromImage(bmp);
            g.Clear(Color.Black);

            // The cycle length in steps is the picture width plus three quarters of the screen
            // width, with the division done first. A 64-wide screen adds 48, so a 100-wide picture
            // cycles every 148 steps; a 10-wide screen adds only 2*3 = 6.
            int width_count = pic_width + bmp.Width / 4 * 3;

            // Example: speed 50 and pcurtime 1000 give step 20, so source columns 0..19 land at x
            // 44..63 on a 64-wide screen.
            int width_pos = (pcurtime / speed) % width_count;

            // Once width_pos exceeds the screen width, the destination x goes negative. The left
            // part of the strip then lies outside the frame and only its rightmost columns show.
            g.DrawImage(pbmp,
                        new Rectangle(bmp.Width - width_pos, 0, width_pos, bmp.Height),
                        new Rectangle(0, 0, width_pos, bmp.Height),
                        GraphicsUnit.Pixel);

            g.Dispose();

            return bmp;
        }
        /// <summary>
        /// Does the same as 0x02 on the vertical axis. The picture's top rows rise into view from
        /// the bottom edge, one row per step, always starting from source row 0 across the full
        /// screen width.
        /// </summary>
        public Bitmap EffFunction0x03(Bitmap pbmp, Size psize, int pseed, int pstop, int pcurtime)
        {
            int speed = pseed * 10;

            int pic_height = pbmp.Height;

            int screen_width = psize.Width;
            int screen_height = psize.Height;

            Bitmap bmp = new Bitmap(screen_width, screen_height);
            Graphics g = System.Drawing.Graphics.FromImage(bmp);
            g.Clear(Color.Black);

            // This count is in rows: the picture height plus three quarters of the screen height.
            // A 32-row screen adds 24, so a 100-row picture cycles every 124 steps.
            int width_count = pic_height + bmp.Height / 4 * 3;

            int height_pos = (pcurtime / speed) % width_count;

            // Example: height_pos 10 on a 32-row screen copies source rows 0..9 to y 22..31.
            g.DrawImage(pbmp,
                        new Rectangle(0, bmp.Height - height_pos, bmp.Width, height_pos),
                        new Rectangle(0, 0, bmp.Width, height_pos),
                        GraphicsUnit.Pixel);

            g.Dispose();

            return bmp;
        }
        /// <summary>
        /// Blinks the current page during a 6-step transition, then holds it steady for the stay
        /// time. The page index advances once per full cycle.
        /// </summary>
        public Bitmap EffFunction0x04(Bitmap pbmp, Size psize, int pseed, int pstop, int pcurtime)
        {
            int staytime = pstop*1000;
            int speed = pseed * 10;

            int pic_height = pbmp.Height;

            int screen_width = psize.Width;
            int screen_height = psize.Height;

            Bitmap bmp = new Bitmap(screen_width, screen_height);
            Graphics g = System.Drawing.Graphics.FromImage(bmp);
            g.Clear(Color.Black);

            // This is the same rounded-up page count used by every paged method. A picture 0 rows
            // high gives 0 pages, and the later % height_count throws DivideByZeroException.
            int height_count = pic_height / bmp.Height;
            if (pic_height % bmp.Height != 0)
            {
                height_count++;
            }

            // total is one cycle in time units: 6*speed of transition followed by staytime of
            // hold. Example: pseed 10 and pstop 2 give 600 + 2000 = 2600. At pcurtime 6000,
            // pos_time is 800 (hold), and the page index is 6000/2600 = 2 before wrapping.
            int total = 6 * speed + staytime;
            int pos_time = pcurtime % total;
            int height_pos = pcurtime / total;
            
            // The index counts completed cycles and wraps, so each page gets one transition and
            // one hold before the next page takes over.
            height_pos=height_pos%height_count;
            // Hold starts strictly after the transition, so pos_time exactly equal to 6*speed is
            // still drawn as transition.
            if (pos_time > 6*speed && (pos_time-6*speed) < staytime)
            {
                g.DrawImage(pbmp,
                        new Rectangle(0, 0, bmp.Width, bmp.Height),
                        new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                        GraphicsUnit.Pixel);
            }
            else
            {
                int pic_offect = pcurtime % total / speed;
                // The blink phase comes from the absolute time, not from pos_time. The page shows
                // while pcurtime % (2*speed) is below speed and is black for the next speed units.
                // With speed 100, pcurtime 5250 gives 50 (shown) and 5350 gives 150 (black).
                pic_offect = (pcurtime % (2 * speed));
                if (pic_offect < speed)
                {
                    g.DrawImage(pbmp,
                        new Rectangle(0, 0, bmp.Width, bmp.Height),
                        new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                        GraphicsUnit.Pixel);
                }
            }
            g.Dispose();

            return bmp;
        }
        /// <summary>
        /// Opens the page from the centre line over bmp.Width/2 steps. The page's left columns
        /// slide leftward out of the centre and its right columns slide rightward, until both
        /// halves sit in place.
        /// </summary>
        public Bitmap EffFunction0x05(Bitmap pbmp, Size psize, int pseed, int pstop, int pcurtime)
        {
            int staytime = pstop*1000;
            int speed = pseed * 10;

            int pic_height = pbmp.Height;

            int screen_width = psize.Width;
            int screen_height = psize.Height;

            Bitmap bmp = new Bitmap(screen_width, screen_height);
            Graphics g = System.Drawing.Graphics.FromImage(bmp);
            g.Clear(Color.Black);

            int height_count = pic_height / bmp.Height;
            if (pic_height % bmp.Height != 0)
            {
                height_count++;
            }

            // The transition lasts bmp.Width/2 steps, with the halving done before the multiply.
            // Width 64 gives 32 steps, and width 65 also gives 32.
            int total = bmp.Width / 2 * speed + staytime;
            int pos_time = pcurtime % total;
            int height_pos = pcurtime / total;
            height_pos = height_pos % height_count;
            if (pos_time > bmp.Width / 2 * speed && (pos_time - bmp.Width / 2 * speed) < staytime)
            {
                g.DrawImage(pbmp,
                        new Rectangle(0, 0, bmp.Width, bmp.Height),
                        new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                        GraphicsUnit.Pixel);
            }
            else
            {
                // pic_offect is pos_time/speed, so it runs from 0 to bmp.Width/2 across the
                // transition. Example: width 64, speed 50, pos_time 800 gives 16. Source columns
                // 0..15 go to x 16..31, and columns 48..63 go to x 32..47.
                int pic_offect = pcurtime % total / speed;
                g.DrawImage(pbmp,
                    new Rectangle(bmp.Width / 2 - pic_offect , 0, pic_offect, bmp.Height),
                    new Rectangle(0, bmp.Height * height_pos, pic_offect, bmp.Height),
                    GraphicsUnit.Pixel);
                g.DrawImage(pbmp,
                    new Rectangle(bmp.Width / 2, 0, pic_offect, bmp.Height),
                    new Rectangle(bmp.Width - pic_offect, bmp.Height * height_pos, pic_offect, bmp.Height),
                    GraphicsUnit.Pixel);
            }
            g.Dispose();

            return bmp;
        }
        /// <summary>
        /// Does the reverse of 0x05. The page's centre columns appear at both outer edges and slide
        /// inward until the two halves meet at the middle.
        /// </summary>
        public Bitmap EffFunction0x06(Bitmap pbmp, Size psize, int pseed, int pstop, int pcurtime)
        {
            int staytime = pstop * 1000;
            int speed = pseed * 10;

            int pic_height = pbmp.Height;

            int screen_width = psize.Width;
            int screen_height = psize.Height;

            Bitmap bmp = new Bitmap(screen_width, screen_height);
            Graphics g = System.Drawing.Graphics.FromImage(bmp);
            g.Clear(Color.Black);

            int height_count = pic_height / bmp.Height;
            if (pic_height % bmp.Height != 0)
            {
                height_count++;
            }

            int total = bmp.Width / 2 * speed + staytime;
            int pos_time = pcurtime % total;
            int height_pos = pcurtime / total;
            height_pos = height_pos % height_count;
            if (pos_time > bmp.Width / 2 * speed && (pos_time - bmp.Width / 2 * speed) < staytime)
            {
                g.DrawImage(pbmp,
                        new Rectangle(0, 0, bmp.Width, bmp.Height),
                        new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                        GraphicsUnit.Pixel);
            }
            else
            {
                // Example: width 64 and offset 16 send source columns 16..31 to x 0..15 and
                // columns 32..47 to x 48..63. The black gap between them closes as the offset
                // reaches 32.
                int pic_offect = pcurtime % total / speed;
                g.DrawImage(pbmp,
                    new Rectangle(0 , 0, pic_offect, bmp.Height),
                    new Rectangle(bmp.Width / 2 - pic_offect, bmp.Height *  height_pos , pic_offect, bmp.Height),
                    GraphicsUnit.Pixel);
                g.DrawImage(pbmp,
                    new Rectangle(bmp.Width - pic_offect, 0, pic_offect, bmp.Height),
                    new Rectangle(bmp.Width / 2, bmp.Height * height_pos, pic_offect, bmp.Height),
                    GraphicsUnit.Pixel);
            }
            g.Dispose();

            return bmp;
        }
        /// <summary>
        /// Interlaced slide over bmp.Width steps. Even screen rows bring the page's left columns in
        /// from the right edge, while odd rows bring its right columns in from the left edge. The
        /// rows form the full page when the offset reaches the width.
        /// </summary>
        public Bitmap EffFunction0x07(Bitmap pbmp, Size psize, int pseed, int pstop, int pcurtime)
        {
            int staytime = pstop * 1000;
            int speed = pseed * 10;

            int pic_height = pbmp.Height;

            int screen_width = psize.Width;
            int screen_height = psize.Height;

            Bitmap bmp = new Bitmap(screen_width, screen_height);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(Color.Black);

            int height_count = pic_height / bmp.Height;
            if (pic_height % bmp.Height != 0)
            {
                height_count++;
            }

            int total = bmp.Width * speed + staytime;
            int pos_time = pcurtime % total;
            int height_pos = pcurtime / total;
            height_pos = height_pos % height_count;
            if (pos_time > bmp.Width * speed && (pos_time - bmp.Width * speed) < staytime)
            {
                g.DrawImage(pbmp,
                        new Rectangle(0, 0, bmp.Width, bmp.Height),
                        new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                        GraphicsUnit.Pixel);
            }
            else
            {
                int pic_offect = pcurtime % total / speed;
                // Rows are handled in pairs. Each source y adds the page top,
                // bmp.Height*height_pos, to the row index, so every screen row copies the matching
                // row of the current page.
                for (int i = 0; i < bmp.Height; i = i+2)
                {
                    g.DrawImage(pbmp,
                    new Rectangle(bmp.Width - pic_offect, i, pic_offect, 1),
                    new Rectangle(0, bmp.Height * height_pos + i, pic_offect, 1),
                    GraphicsUnit.Pixel);
                    // On a screen with an odd height, the final even row has no odd partner, so
                    // the odd-row copy is skipped there.
                    if (i + 1 < bmp.Height)
                    {
                        g.DrawImage(pbmp,
                        new Rectangle(0, i + 1, pic_offect, 1),
                        new Rectangle(bmp.Width - pic_offect, bmp.Height * height_pos + (i + 1), pic_offect, 1),
                        GraphicsUnit.Pixel);
                    }

                }
            }

            g.Dispose();

            return bmp;
        }
        /// <summary>
        /// Shakes the page sideways by up to 4 pixels for 48 steps, then holds it still.
        /// </summary>
        public Bitmap EffFunction0x08(Bitmap pbmp, Size psize, int pseed, int pstop, int pcurtime)
        {
            int staytime = pstop * 1000;
            int speed = pseed * 10;

            int pic_height = pbmp.Height;

            int screen_width = psize.Width;
            int screen_height = psize.Height;

            Bitmap bmp = new Bitmap(screen_width, screen_height);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(Color.Black);

            int height_count = pic_height / bmp.Height;
            if (pic_height % bmp.Height != 0)
            {
                height_count++;
            }

            int total = 48 * speed + staytime;
            int pos_time = pcurtime % total;
            int height_pos = pcurtime / total;
            height_pos = height_pos % height_count;
            if (pos_time > 48 * speed && (pos_time - 48 * speed) < staytime)
            {
                g.DrawImage(pbmp,
                        new Rectangle(0, 0, bmp.Width, bmp.Height),
                        new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                        GraphicsUnit.Pixel);
            }
            else
            {
                // The offset runs through 16 phases three times per transition. The four branches
                // turn it into a triangle wave of x positions: 0,-1,-2,-3, then -4,-3,-2,-1, then
                // 0,1,2,3, then 4,3,2,1. Columns the shifted page leaves uncovered stay black from
                // the clear.
                int pic_offect = (pcurtime % total / speed) % 16;
                if (pic_offect < 8)
                {
                    if (pic_offect < 4)
                    {
                        g.DrawImage(pbmp,
                            new Rectangle(-pic_offect, 0, bmp.Width, bmp.Height),
                            new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                            GraphicsUnit.Pixel);
                    }
                    else
                    {
                        g.DrawImage(pbmp,
                            new Rectangle(-(8-pic_offect), 0, bmp.Width, bmp.Height),
                            new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                            GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    if (pic_offect < 12)
                    {
                        g.DrawImage(pbmp,
                            new Rectangle(pic_offect-8, 0, bmp.Width, bmp.Height),
                            new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                            GraphicsUnit.Pixel);
                    }
                    else
                    {
                        g.DrawImage(pbmp,
                            new Rectangle(16-pic_offect, 0, bmp.Width, bmp.Height),
                            new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                            GraphicsUnit.Pixel);
                    }
                }
                
            }

            g.Dispose();

            return bmp;
        }
        /// <summary>
        /// Shakes the page up and down by up to 4 pixels for 48 steps, following the same 16-phase
        /// pattern as 0x08 but on y, then holds it.
        /// </summary>
        public Bitmap EffFunction0x09(Bitmap pbmp, Size psize, int pseed, int pstop, int pcurtime)
        {
            int staytime = pstop * 1000;
            int speed = pseed * 10;

            int pic_height = pbmp.Height;

            int screen_width = psize.Width;
            int screen_height = psize.Height;

            Bitmap bmp = new Bitmap(screen_width, screen_height);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(Color.Black);

            int height_count = pic_height / bmp.Height;
            if (pic_height % bmp.Height != 0)
            {
                height_count++;
            }

            int total = 48 * speed + staytime;
            int pos_time = pcurtime % total;
            int height_pos = pcurtime / total;
            height_pos = height_pos % height_count;
            if (pos_time > 48 * speed && (pos_time - 48 * speed) < staytime)
            {
                g.DrawImage(pbmp,
                        new Rectangle(0, 0, bmp.Width, bmp.Height),
                        new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                        GraphicsUnit.Pixel);
            }
            else
            {
                // At the transition's last instant, pos_time equals 48*speed, so the offset is 48
                // % 16 = 0 and the page sits unshifted.
                int pic_offect = (pcurtime % total / speed) % 16;
                if (pic_offect < 8)
                {
                    if (pic_offect < 4)
                    {
                        g.DrawImage(pbmp,
                            new Rectangle(0, -pic_offect, bmp.Width, bmp.Height),
                            new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                            GraphicsUnit.Pixel);
                    }
                    else
                    {
                        g.DrawImage(pbmp,
                            new Rectangle(0, -(8-pic_offect), bmp.Width, bmp.Height),
                            new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                            GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    if (pic_offect < 12)
                    {
                        g.DrawImage(pbmp,
                            new Rectangle(0, pic_offect-8, bmp.Width, bmp.Height),
                            new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                            GraphicsUnit.Pixel);
                    }
                    else
                    {
                        g.DrawImage(pbmp,
                            new Rectangle(0, 16-pic_offect, bmp.Width, bmp.Height),
                            new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                            GraphicsUnit.Pixel);
                    }
                }
                
            }

            g.Dispose();

            return bmp;
        }
        /// <summary>
        /// Wipes from the right edge to the left over bmp.Width steps. The new page's columns are
        /// revealed in place from the right, while the previous page stays visible to their left.
        /// </summary>
        public Bitmap EffFunction0x0A(Bitmap pbmp, Size psize, int pseed, int pstop, int pcurtime)
        {
            int staytime = pstop * 1000;
            int speed = pseed * 10;

            int pic_height = pbmp.Height;

            int screen_width = psize.Width;
            int screen_height = psize.Height;

            Bitmap bmp = new Bitmap(screen_width, screen_height);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(Color.Black);

            int height_count = pic_height / bmp.Height;
            if (pic_height % bmp.Height != 0)
            {
                height_count++;
            }

            int total = bmp.Width * speed + staytime;
            int pos_time = pcurtime % total;
            int height_pos = pcurtime / total;
            height_pos = height_pos % height_count;
            if (pos_time > bmp.Width * speed && (pos_time - bmp.Width * speed) < staytime)
            {
                g.DrawImage(pbmp,
                        new Rectangle(0, 0, bmp.Width, bmp.Height),
                        new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                        GraphicsUnit.Pixel);
            }
            else
            {
                int pic_offect = pcurtime % total / speed;
                // The previous page is drawn only when height_pos is above 0. The first page
                // therefore wipes in over black, and so does every cycle when there is only one
                // page. After the last page wraps to index 0, that wipe also starts from black.
                if (height_pos > 0)
                {
                    g.DrawImage(pbmp,
                    new Rectangle(0, 0, bmp.Width-pic_offect, bmp.Height),
                    new Rectangle(0, bmp.Height * (height_pos - 1), bmp.Width - pic_offect, bmp.Height),
                    GraphicsUnit.Pixel);
                }
                
                // Example: width 64 and offset 20 keep previous-page columns 0..43 at x 0..43 and
                // copy new-page columns 44..63 to the same x.
                g.DrawImage(pbmp,
                    new Rectangle(bmp.Width - pic_offect, 0, pic_offect, bmp.Height),
                    new Rectangle(bmp.Width - pic_offect, bmp.Height * height_pos, pic_offect, bmp.Height),
                    GraphicsUnit.Pixel);
  
            }
            g.Dispose();

            return bmp;
        }
        /// <summary>
        /// Wipes from the left edge to the right over bmp.Width steps. New-page columns
        /// 0..pic_offect are revealed in place, and the previous page fills the rest under the same
        /// height_pos &gt; 0 rule as 0x0A.
        /// </summary>
        public Bitmap EffFunction0x0B(Bitmap pbmp, Size psize, int pseed, int pstop, int pcurtime)
        {
            int staytime = pstop * 1000;
            int speed = pseed * 10;

            int pic_height = pbmp.Height;

            int screen_width = psize.Width;
            int screen_height = psize.Height;

            Bitmap bmp = new Bitmap(screen_width, screen_height);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(Color.Black);

            int height_count = pic_height / bmp.Height;
            if (pic_height % bmp.Height != 0)
            {
                height_count++;
            }

            int total = bmp.Width* speed + staytime;
            int pos_time = pcurtime % total;
            int height_pos = pcurtime / total;
            height_pos = height_pos % height_count;
            if (pos_time > bmp.Width * speed && (pos_time - bmp.Width * speed) < staytime)
            {
                g.DrawImage(pbmp,
                        new Rectangle(0, 0, bmp.Width, bmp.Height),
                        new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                        GraphicsUnit.Pixel);
            }
            else
            {
                int pic_offect = pcurtime % total / speed;
                if(height_pos > 0)
                {
                    // Both rectangles start at x = pic_offect, so the previous page's remaining
                    // columns stay exactly where they were.
                    g.DrawImage(pbmp,
                    new Rectangle(pic_offect, 0, bmp.Width - pic_offect, bmp.Height),
                    new Rectangle(pic_offect, bmp.Height * (height_pos - 1), bmp.Width - pic_offect, bmp.Height),
                    GraphicsUnit.Pixel);
                }
                
                g.DrawImage(pbmp,
                    new Rectangle(0, 0, pic_offect, bmp.Height),
                    new Rectangle(0, bmp.Height * height_pos, pic_offect, bmp.Height),
                    GraphicsUnit.Pixel);
  
            }
            g.Dispose();

            return bmp;
        }
        /// <summary>
        /// Wipes upward over bmp.Height steps. The new page's bottom rows are revealed in place,
        /// and the previous page, when there is one, fills the rows above.
        /// </summary>
        public Bitmap EffFunction0x0C(Bitmap pbmp, Size psize, int pseed, int pstop, int pcurtime)
        {
            int staytime = pstop * 1000;
            int speed = pseed * 10;

            int pic_height = pbmp.Height;

            int screen_width = psize.Width;
            int screen_height = psize.Height;

            Bitmap bmp = new Bitmap(screen_width, screen_height);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(Color.Black);

            int height_count = pic_height / bmp.Height;
            if (pic_height % bmp.Height != 0)
            {
                height_count++;
            }

            int total = bmp.Height * speed + staytime;
            int pos_time = pcurtime % total;
            int height_pos = pcurtime / total;
            height_pos = height_pos % height_count;
            if (pos_time > bmp.Height * speed && (pos_time - bmp.Height * speed) < staytime)
            {
                g.DrawImage(pbmp,
                        new Rectangle(0, 0, bmp.Width, bmp.Height),
                        new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                        GraphicsUnit.Pixel);
            }
            else
            {
                int pic_offect = pcurtime % total / speed;
                if (height_pos > 0)
                {
                    g.DrawImage(pbmp,
                    new Rectangle(0, 0, bmp.Width, bmp.Height - pic_offect),
                    new Rectangle(0, bmp.Height * (height_pos - 1), bmp.Width, bmp.Height - pic_offect),
                    GraphicsUnit.Pixel);
                }

                // The source y is the page top plus bmp.Height - pic_offect. Example: height 32,
                // page index 1 and offset 8 copy source rows 56..63 to y 24..31.
                g.DrawImage(pbmp,
                   new Rectangle(0, bmp.Height - pic_offect, bmp.Width, pic_offect),
                   new Rectangle(0, bmp.Height * height_pos + bmp.Height - pic_offect, bmp.Width, pic_offect),
                   GraphicsUnit.Pixel);
                
            }
            g.Dispose();

            return bmp;
        }
        /// <summary>
        /// Wipes downward over bmp.Height steps. The new page's top rows are revealed in place, and
        /// the previous page, when there is one, fills the rows below.
        /// </summary>
        public Bitmap EffFunction0x0D(Bitmap pbmp, Size psize, int pseed, int pstop, int pcurtime)
        {
            int staytime = pstop * 1000;
            int speed = pseed * 10;

            int pic_height = pbmp.Height;

            int screen_width = psize.Width;
            int screen_height = psize.Height;

            Bitmap bmp = new Bitmap(screen_width, screen_height);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(Color.Black);

            int height_count = pic_height / bmp.Height;
            if (pic_height % bmp.Height != 0)
            {
                height_count++;
            }

            int total = bmp.Height * speed + staytime;
            int pos_time = pcurtime % total;
            int height_pos = pcurtime / total;
            height_pos = height_pos % height_count;
            if (pos_time > bmp.Height * speed && (pos_time - bmp.Height * speed) < staytime)
            {
                g.DrawImage(pbmp,
                        new Rectangle(0, 0, bmp.Width, bmp.Height),
                        new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                        GraphicsUnit.Pixel);
            }
            else
            {
                int pic_offect = pcurtime % total / speed;
                if (height_pos > 0)
                {
                    // Example: height 32, page index 2 and offset 8 keep previous-page source rows
                    // 40..63 at y 8..31.
                    g.DrawImage(pbmp,
                    new Rectangle(0, pic_offect, bmp.Width, bmp.Height - pic_offect),
                    new Rectangle(0, bmp.Height * (height_pos - 1) + pic_offect, bmp.Width, bmp.Height - pic_offect),
                    GraphicsUnit.Pixel);
                }

                g.DrawImage(pbmp,
                   new Rectangle(0, 0, bmp.Width, pic_offect),
                   new Rectangle(0, bmp.Height * height_pos, bmp.Width, pic_offect),
                   GraphicsUnit.Pixel);
                
            }
            g.Dispose();

            return bmp;
        }
        /// <summary>
        /// Opens from the centre over bmp.Width/2 steps. A band of the new page grows both ways
        /// from the centre column, while the previous page, when height_pos is above 0, keeps the
        /// outer columns.
        /// </summary>
        public Bitmap EffFunction0x0E(Bitmap pbmp, Size psize, int pseed, int pstop, int pcurtime)
        {
            int staytime = pstop * 1000;
            int speed = pseed * 10;

            int pic_height = pbmp.Height;

            int screen_width = psize.Width;
            int screen_height = psize.Height;

            Bitmap bmp = new Bitmap(screen_width, screen_height);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(Color.Black);

            // Integer halving rounds down, so width 65 gives 32.
            int half_width = bmp.Width / 2;


            int height_count = pic_height / bmp.Height;
            if (pic_height % bmp.Height != 0)
            {
                height_count++;
            }

            int total = bmp.Width / 2 * speed + staytime;
            int pos_time = pcurtime % total;
            int height_pos = pcurtime / total;
            height_pos = height_pos % height_count;
            if (pos_time > bmp.Width / 2 * speed && (pos_time - bmp.Width / 2 * speed) < staytime)
            {
                g.DrawImage(pbmp,
                        new Rectangle(0, 0, bmp.Width, bmp.Height),
                        new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                        GraphicsUnit.Pixel);
            }
            else
            {
                int pic_offect = pcurtime % total / speed;

                if (height_pos > 0)
                {
                    // Example: width 64 and offset 10 keep the previous page at x 0..21 and
                    // 42..63, while the new page covers x 22..41.
                    g.DrawImage(pbmp,
                    new Rectangle(0, 0, half_width - pic_offect, bmp.Height),
                    new Rectangle(0, bmp.Height * (height_pos - 1), half_width - pic_offect, bmp.Height),
                    GraphicsUnit.Pixel);

                    g.DrawImage(pbmp,
                    new Rectangle(half_width + pic_offect, 0, half_width - pic_offect, bmp.Height),
                    new Rectangle(half_width + pic_offect, bmp.Height * (height_pos - 1), half_width - pic_offect, bmp.Height),
                    GraphicsUnit.Pixel);
                }

                //整幅图
                g.DrawImage(pbmp,
                    new Rectangle(half_width - pic_offect, 0, pic_offect, bmp.Width),
                    new Rectangle(half_width - pic_offect, bmp.Height * height_pos, pic_offect, bmp.Width),
                    GraphicsUnit.Pixel);
                g.DrawImage(pbmp,
                    new Rectangle(half_width, 0, pic_offect, bmp.Width),
                    new Rectangle(half_width, bmp.Height * height_pos, pic_offect, bmp.Width),
                    GraphicsUnit.Pixel);


            }
            g.Dispose();

            return bmp;
        }
        /// <summary>
        /// Closes toward the centre over bmp.Width/2 steps. The new page is revealed in place from
        /// both outer edges inward, and the previous page keeps the shrinking middle band.
        /// </summary>
        public Bitmap EffFunction0x0F(Bitmap pbmp, Size psize, int pseed, int pstop, int pcurtime)
        {
            int staytime = pstop * 1000;
            int speed = pseed * 10;

            int pic_height = pbmp.Height;

            int screen_width = psize.Width;
            int screen_height = psize.Height;

            Bitmap bmp = new Bitmap(screen_width, screen_height);
            Graphics g = System.Drawing.Graphics.FromImage(bmp);
            g.Clear(Color.Black);

            int half_width = bmp.Width / 2;

            int height_count = pic_height / bmp.Height;
            if (pic_height % bmp.Height != 0)
            {
                height_count++;
            }

            int total = bmp.Width / 2 * speed + staytime;
            int pos_time = pcurtime % total;
            int height_pos = pcurtime / total;
            height_pos = height_pos % height_count;
            if (pos_time > bmp.Width / 2 * speed && (pos_time - bmp.Width / 2 * speed) < staytime)
            {
                g.DrawImage(pbmp,
                        new Rectangle(0, 0, bmp.Width, bmp.Height),
                        new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                        GraphicsUnit.Pixel);
            }
            else
            {
                // Example: width 64 and offset 10 put the new page at x 0..9 and 54..63 and the
                // previous page at x 10..31 and 32..53.
                int pic_offect = pcurtime % total / speed;

                if (height_pos > 0)
                {
                    //左
                    g.DrawImage(pbmp,
                    new Rectangle(pic_offect, 0, half_width - pic_offect, bmp.Height),
                    new Rectangle(pic_offect, bmp.Height * ( height_pos - 1 ), half_width - pic_offect, bmp.Height),
                    GraphicsUnit.Pixel);

                    //右
                    g.DrawImage(pbmp,
                    new Rectangle(half_width, 0, half_width - pic_offect, bmp.Height),
                    new Rectangle(half_width, bmp.Height * (height_pos - 1), half_width - pic_offect, bmp.Height),
                    GraphicsUnit.Pixel);
                }

                //整幅图
                g.DrawImage(pbmp,
                    new Rectangle(0, 0, pic_offect, bmp.Width),
                    new Rectangle(0, bmp.Height * height_pos, pic_offect, bmp.Width),
                    GraphicsUnit.Pixel);
                g.DrawImage(pbmp,
                    new Rectangle(bmp.Width - pic_offect, 0, pic_offect, bmp.Width),
                    new Rectangle(bmp.Width - pic_offect, bmp.Height * height_pos, pic_offect, bmp.Width),
                    GraphicsUnit.Pixel);


            }
            g.Dispose();

            return bmp;
        }
        /// <summary>
        /// Opens from the middle row over bmp.Height/2 steps. A band of the new page grows up and
        /// down from the centre line, while the previous page, when height_pos is above 0, keeps
        /// the top and bottom.
        /// </summary>
        public Bitmap EffFunction0x10(Bitmap pbmp, Size psize, int pseed, int pstop, int pcurtime)
        {
            int staytime = pstop * 1000;
            int speed = pseed * 10;

            int pic_height = pbmp.Height;

            int screen_width = psize.Width;
            int screen_height = psize.Height;

            Bitmap bmp = new Bitmap(screen_width, screen_height);
            Graphics g = System.Drawing.Graphics.FromImage(bmp);
            g.Clear(Color.Black);

            int half_height = bmp.Height / 2;

            int height_count = pic_height / bmp.Height;
            if (pic_height % bmp.Height != 0)
            {
                height_count++;
            }

            int total = bmp.Height / 2 * speed + staytime;
            int pos_time = pcurtime % total;
            int height_pos = pcurtime / total;
            height_pos = height_pos % height_count;
            if (pos_time > bmp.Height / 2 * speed && (pos_time - bmp.Height / 2 * speed) < staytime)
            {
                g.DrawImage(pbmp,
                        new Rectangle(0, 0, bmp.Width, bmp.Height),
                        new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                        GraphicsUnit.Pixel);
            }
            else
            {
                int pic_offect = pcurtime % total / speed;

                // Example: height 32 and offset 6 keep previous-page rows 0..9 and 22..31, while
                // the new page fills y 10..21.
                if (height_pos > 0)
                {
                    //上
                    g.DrawImage(pbmp,
                    new Rectangle(0, 0, bmp.Width, half_height - pic_offect),
                    new Rectangle(0, bmp.Height * (height_pos - 1), bmp.Width, half_height - pic_offect),
                    GraphicsUnit.Pixel);
                    //下
                    g.DrawImage(pbmp,
                    new Rectangle(0, half_height + pic_offect, bmp.Width, half_height - pic_offect),
                    new Rectangle(0, bmp.Height * (height_pos - 1) + (half_height + pic_offect), bmp.Width, half_height - pic_offect),
                    GraphicsUnit.Pixel);
                }

                //整幅图
                g.DrawImage(pbmp,
                    new Rectangle(0, half_height - pic_offect, bmp.Width, pic_offect),
                    new Rectangle(0, bmp.Height * height_pos + half_height - pic_offect, bmp.Width, pic_offect),
                    GraphicsUnit.Pixel);
                g.DrawImage(pbmp,
                    new Rectangle(0, half_height, bmp.Width, pic_offect),
                    new Rectangle(0, bmp.Height * height_pos + half_height, bmp.Width, pic_offect),
                    GraphicsUnit.Pixel);


            }
            g.Dispose();

            return bmp;
        }
        /// <summary>
        /// Closes toward the middle over bmp.Height/2 steps. The new page is revealed in place from
        /// the top and bottom edges inward, and the previous page keeps the shrinking middle band.
        /// </summary>
        public Bitmap EffFunction0x11(Bitmap pbmp, Size psize, int pseed, int pstop, int pcurtime)
        {
            int staytime = pstop * 1000;
            int speed = pseed * 10;

            int pic_height = pbmp.Height;

            int screen_width = psize.Width;
            int screen_height = psize.Height;

            Bitmap bmp = new Bitmap(screen_width, screen_height);
            Graphics g = System.Drawing.Graphics.FromImage(bmp);
            g.Clear(Color.Black);

            int half_height = bmp.Height / 2;

            int height_count = pic_height / bmp.Height;
            if (pic_height % bmp.Height != 0)
            {
                height_count++;
            }

            int total = bmp.Height / 2 * speed + staytime;
            int pos_time = pcurtime % total;
            int height_pos = pcurtime / total;
            height_pos = height_pos % height_count;
            if (pos_time > bmp.Height / 2 * speed && (pos_time - bmp.Height / 2 * speed) < staytime)
            {
                g.DrawImage(pbmp,
                        new Rectangle(0, 0, bmp.Width, bmp.Height),
                        new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                        GraphicsUnit.Pixel);
            }
            else
            {
                int pic_offect = pcurtime % total / speed;

                // Example: height 32 and offset 6 put the new page at y 0..5 and 26..31 and the
                // previous page at y 6..15 and 16..25.
                if (height_pos > 0)
                {
                    //上
                    g.DrawImage(pbmp,
                    new Rectangle(0, pic_offect, bmp.Width, half_height - pic_offect),
                    new Rectangle(0, bmp.Height * (height_pos - 1) + pic_offect, bmp.Width, half_height - pic_offect),
                    GraphicsUnit.Pixel);
                    //下
                    g.DrawImage(pbmp,
                    new Rectangle(0, half_height, bmp.Width, half_height - pic_offect),
                    new Rectangle(0, bmp.Height * (height_pos - 1) + half_height, bmp.Width, half_height - pic_offect),
                    GraphicsUnit.Pixel);
                }

                //整幅图
                g.DrawImage(pbmp,
                    new Rectangle(0, 0, bmp.Width, pic_offect),
                    new Rectangle(0, bmp.Height * height_pos, bmp.Width, pic_offect),
                    GraphicsUnit.Pixel);
                g.DrawImage(pbmp,
                    new Rectangle(0, bmp.Height - pic_offect, bmp.Width, pic_offect),
                    new Rectangle(0, bmp.Height * height_pos + bmp.Height - pic_offect, bmp.Width, pic_offect),
                    GraphicsUnit.Pixel);


            }
            g.Dispose();

            return bmp;
        }
        /// <summary>
        /// Blinds effect over 8 steps. Each 8-row band of the screen fills from its top with the
        /// matching rows of the current page. No previous page is drawn, so rows not yet revealed
        /// stay black.
        /// </summary>
        public Bitmap EffFunction0x12(Bitmap pbmp, Size psize, int pseed, int pstop, int pcurtime)
        {
            int staytime = pstop * 1000;
            int speed = pseed * 10;

            int pic_height = pbmp.Height;

            int screen_width = psize.Width;
            int screen_height = psize.Height;

            Bitmap bmp = new Bitmap(screen_width, screen_height);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(Color.Black);

            int height_count = pic_height / bmp.Height;
            if (pic_height % bmp.Height != 0)
            {
                height_count++;
            }

            int total = 8 * speed + staytime;
            int pos_time = pcurtime % total;
            int height_pos = pcurtime / total;
            height_pos = height_pos % height_count;
            if (pos_time > 8 * speed && (pos_time - 8 * speed) < staytime)
            {
                g.DrawImage(pbmp,
                        new Rectangle(0, 0, bmp.Width, bmp.Height),
                        new Rectangle(0, height_pos * bmp.Height, bmp.Width, bmp.Height),
                        GraphicsUnit.Pixel);
            }
            else
            {
                int pic_offect = pcurtime % total / speed;

                // Bands start at every multiple of 8 below pic_height. Example: speed 50 and
                // pos_time 150 give offset 3, so rows 0..2, 8..10, 16..18 and so on are copied. At
                // offset 8 the bands join into the full page.
                for (int i = 0; i < pic_height; i += 8)
                {
                    g.DrawImage(pbmp,
                    new Rectangle(0, i, bmp.Width, pic_offect),
                    new Rectangle(0, i + bmp.Height * height_pos, bmp.Width, pic_offect),
                    GraphicsUnit.Pixel);
                }
            }
            g.Dispose();

            return bmp;
        }
    }


}
