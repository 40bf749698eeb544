/*
 * Turns a tall bitmap into lists of display frames for numbered transition effects. Each method
 * cuts the source into pages of phei rows, where page m starts at row phei*m. For every page it
 * emits a sequence of new pwid-by-phei bitmaps, each cleared to black, and draws some part of that
 * page onto them. The frames of all pages go into one list in page order. The methods share no
 * state, so any of them can be called alone and in any order, and the returned bitmaps are not
 * disposed here.
 */
using System.Collections.Generic;
using System.Drawing;

namespace LEDShowCX.UserClass
{
    /// <summary>
    /// 效果其它类
    /// </summary>
    public class EffectClass
    {
        #region 特技功能0X01固定
        /// <summary>
        /// 特技功能0X01
        /// </summary>
        /// <param name="pbmp">要显示的位图图像</param>
        /// <param name="pwid">图像的宽度</param>
        /// <param name="phei">图像的高度</param>
        /// <returns>generic</returns>
        public List<Bitmap> EffFunction0x01(Bitmap pbmp, int pwid, int phei)
        {
            //存储返回的数组
            List<Bitmap> vSelList = new List<Bitmap>();
            //计算分的页数 ////多出来的部分要算一屏
            int vPageCount = pbmp.Height / phei;
            // The page count is the image height divided by phei, rounded up. A 40-row image with
            // phei 16 gives 2 with remainder 8, so a third, partly filled page is added. A phei of
            // zero makes the integer division throw.
            if (pbmp.Height % phei != 0)
            {
                vPageCount = vPageCount + 1;
            }
            //根据页数捡屏
            for (int i = 0; i < vPageCount; i++)
            {
                // Each page gives exactly one frame: the page's band of rows, starting at row
                // phei*i, copied unchanged to the frame's top left.
                Bitmap bmp = new Bitmap(pwid, phei);
                Graphics Gbmp = Graphics.FromImage(bmp);
                Gbmp.Clear(Color.Black);
                Gbmp.DrawImage(pbmp, new Rectangle(0, 0, pwid, phei), new Rectangle(0, phei * i, pwid, phei), GraphicsUnit.Pixel);

                // The Graphics is disposed before the bitmap is stored, and the bitmap itself
                // stays alive in the list.
                Gbmp.Dispose();
                vSelList.Add(bmp);
            }
            return vSelList;
        }
        #endregion
        #region 特技功能0X02
        /// <summary>
        /// 特技功能0X02
        /// </summary>
        /// <param name="pbmp">要显示的图像</param>
        /// <param name="pwid">图像宽度</param>
        /// <param name="phei">图像高度</param>
        /// <returns>generic</returns>
        public List<Bitmap> EffFunction0x02(Bitmap pbmp, int pwid, int phei)
        {
            //存储返回的数组
            List<Bitmap> vSelList = new List<Bitmap>();
            // No frames are built, so the result is an empty list whatever the input.
            return vSelList;
        }
        #endregion
        #region 特技功能0X03
        /// <summary>
        /// 特技功能0X03
        /// </summary>
        /// <param name="pbmp">要显示的图像</param>
        /// <param name="pwid">图像宽度</param>
        /// <param name="phei">图像高度</param>
        /// <returns>generic</returns>
        public List<Bitmap> EffFunction0x03(Bitmap pbmp, int pwid, int phei)
        {
            //存储返回的数组
            List<Bitmap> vSelList = new List<Bitmap>();
            // Like 0x02, this returns an empty list without reading pbmp.
            return vSelList;
        }
        #endregion
        #region 特技功能0X04
        /// <summary>
        /// 特技功能0X04
        /// </summary>
        /// <param name="pbmp">要显示的位图图像</param>
        /// <param name="pwid">图像的宽度</param>
        /// <param name="phei">图像的高度</param>
        /// <returns>List<Bitmap></returns>
        public List<Bitmap> EffFunction0x04(Bitmap pbmp, int pwid, int phei)
        {
            //存储返回的数组
            List<Bitmap> vSelList = new List<Bitmap>();
            //计算图像一共有多少页
            int vPageCount = pbmp.Height / phei;
            if (pbmp.Height % phei != 0)
            {
                vPageCount = vPageCount + 1;
            }
            for(int i=0;i<vPageCount;i++)
            {
                // Six frames per page, alternating. Odd j (1, 3, 5) shows the page and even j (2,
                // 4, 6) stays black, so each page blinks three times. Two pages give 12 frames.
                for (int j=1;j<=6;j++)
                {
                    Bitmap vbmp = new Bitmap(pwid, phei);
                    Graphics vGbmp = Graphics.FromImage(vbmp);
                    vGbmp.Clear(Color.Black);
                    if (j % 2 != 0)
                    {
                        vGbmp.DrawImage(pbmp, new Rectangle(0, 0, pwid, phei), new Rectangle(0, phei * i, pwid, phei), GraphicsUnit.Pixel);
                    }
                    vGbmp.Dispose();
                    vSelList.Add(vbmp);
                }
            }
            return vSelList;
        }
        #endregion
        #region 特技功能0X05 逐条移入的效果
        /// <summary>
        /// 特技功能0X05
        /// </summary>
        /// <param name="pbmp">要显示的图片</param>
        /// <param name="pwid">图像的宽度</param>
        /// <param name="phei">图像的高度</param>
        /// <returns>List<bitmap></returns>
        public List<Bitmap> EffFunction0x05(Bitmap pbmp, int pwid, int phei)
        {
            //存储返回的数组
            List<Bitmap> vSelList = new List<Bitmap>();
            //取出宽度的中点,切换要移动多少次
            int vLocate = pwid / 2;
            //计算图像一共有多少页
            int vPageCount = pbmp.Height / phei;
            if (pbmp.Height % phei != 0)
            {
                vPageCount = vPageCount + 1;
            }
            //循环按页数捡屏
            for (int m = 0; m < vPageCount; m++)
            {//按切换次数捡屏
                // There are vLocate steps per page, and each frame is wider than the last. The
                // first i columns of the page are drawn ending at the centre, starting at x
                // vLocate-i. The last i columns are drawn starting at the centre. The page's outer
                // edges therefore appear in the middle and push outwards. A pwid of 1 gives
                // vLocate 0 and no frames at all.
                for (int i = 1; i <= vLocate; i++)
                {
                    Bitmap vbmp = new Bitmap(pwid, phei);
                    Graphics vgbmp = Graphics.FromImage(vbmp);
                    vgbmp.Clear(Color.Black);
                    vgbmp.DrawImage(pbmp, new Rectangle(vLocate - i, 0, i, phei), new Rectangle(0, phei * m, i, phei), GraphicsUnit.Pixel);
                    // At i = vLocate with an even pwid such as 8, the left half lands on columns
                    // 0–3 and the right half on 4–7, restoring the whole page. With an odd pwid
                    // such as 9, vLocate is 4: source column 4 is never drawn and frame column 8
                    // stays black.
                    vgbmp.DrawImage(pbmp, new Rectangle(vLocate, 0, i, phei), new Rectangle(pwid - i, phei * m, i, phei), GraphicsUnit.Pixel);
                    vgbmp.Dispose();

                    vSelList.Add(vbmp);
                }
            }
            return vSelList;
        }
        #endregion
        #region 特技功能0X06逐条移出的效果
        /// <summary>
        /// 特技功能0X06
        /// <remarks>逐条移出的效果</remarks>
        /// </summary>
        /// <param name="pbmp">位图图像</param>
        /// <param name="pwid">图像宽度</param>
        /// <param name="phei">图像的高度</param>
        /// <returns>List<Bitmap></returns>
        public List<Bitmap> EffFunction0x06(Bitmap pbmp, int pwid, int phei)
        {
            //存储返回的数组
            List<Bitmap> vSelList = new List<Bitmap>();
            //取出宽度的中点,切换要移动多少次
            int vLocate = pwid / 2;
            //计算图像一共有多少页
            int vPageCount = pbmp.Height / phei;
            if (pbmp.Height % phei != 0)
            {
                vPageCount = vPageCount + 1;
            }
            //循环按页数捡屏
            for (int m = 0; m < vPageCount; m++)
            {//按切换次数捡屏
                // This is the mirror of 0x05. The i columns just left of the centre are drawn at
                // the frame's left edge, and the i columns just right of it at the right edge. The
                // page's middle enters from both sides, and the gap closes inward over vLocate
                // frames.
                for (int i = 1; i <= vLocate; i++)
                {
                    Bitmap vbmp = new Bitmap(pwid, phei);
                    Graphics vgbmp = Graphics.FromImage(vbmp);
                    vgbmp.Clear(Color.Black);
                    vgbmp.DrawImage(pbmp, new Rectangle(0, 0, i, phei), new Rectangle(vLocate - i, phei * m, i, phei), GraphicsUnit.Pixel);
                    // Example with pwid 8 and i 1: source column 3 goes to frame column 0, and
                    // source column 4 to frame column 7. At i 4, source columns 0–3 land on 0–3
                    // and 4–7 on 4–7, completing the page.
                    vgbmp.DrawImage(pbmp, new Rectangle(pwid - i, 0, i, phei), new Rectangle(vLocate, phei * m, i, phei), GraphicsUnit.Pixel);
                    vgbmp.Dispose();
                    vSelList.Add(vbmp);
                }
            }
            return vSelList;
        }
        #endregion
        #region 特技功能0X07 左边沿右滚移入
        /// <summary>
        /// 特技功能0X07,左边沿右滚移入
        /// </summary>
        /// <param name="pbmp">图像</param>
        /// <param name="pwid">图像宽度</param>
        /// <param name="phei">图像的高度</param>
        /// <returns></returns>
        public List<Bitmap> EffFunction0x07(Bitmap pbmp, int pwid, int phei)
        {
            //存储返回数组
            List<Bitmap> vSelList = new List<Bitmap>();
            //计算图像一共有多少页
            int vPageCount = pbmp.Height / phei;
            if (pbmp.Height % phei != 0)
            {
                vPageCount = vPageCount + 1;
            }
            //按页数捡屏
            for (int m = 0; m < vPageCount; m++)
            {//切换次数捡屏
                // There are pwid frames per page, and i is how many columns each row has slid in
                // by.
                for(int i=1;i<=pwid;i++)
                {
                    Bitmap vbmp = new Bitmap(pwid, phei);
                    Graphics vgbmp = Graphics.FromImage(vbmp);
                    vgbmp.Clear(Color.Black);
                    // Every row of the page, 0 to phei - 1, is drawn.
                    for (int j = 0;j<phei;j++)
                    {
                        // Rows alternate direction. Odd rows take the page's last i columns and
                        // draw them from the left edge. Even rows take its first i columns and
                        // draw them against the right edge, so neighbouring rows slide in from
                        // opposite sides. With pwid 4 and i 1, odd rows show source column 3 at
                        // column 0 and even rows show source column 0 at column 3. At i 4 both are
                        // in place.
                        if (j % 2 != 0)
                        {
                            vgbmp.DrawImage(pbmp, new Rectangle(0, j, i, 1), new Rectangle(pwid-i, phei*m+j, i, 1), GraphicsUnit.Pixel);
                        }
                        else
                        {
                            vgbmp.DrawImage(pbmp, new Rectangle(pwid-i, j, i, 1), new Rectangle(0, phei*m+j, i, 1), GraphicsUnit.Pixel);
                        }
                    }
                vgbmp.Dispose();
                vSelList.Add(vbmp);
                }
            }
            return vSelList;
        }
        #endregion
        #region 特技功能0X08 左边沿移出效果，基本上无
        /// <summary>
        /// 特技功能0X08,左边沿移出效果，基本上无
        /// </summary>
        /// <param name="pbmp">图像</param>
        /// <param name="pwid">图像宽度</param>
        /// <param name="phei">图像高度</param>
        /// <returns>List<bitmap></returns>
        public List<Bitmap> EffFunction0x08(Bitmap pbmp, int pwid, int phei)
        {
            //存储返回数组
            List<Bitmap> vSelList = new List<Bitmap>();
            //计算图像一共有多少页
            int vPageCount = pbmp.Height / phei;
            if (pbmp.Height % phei != 0)
            {
                vPageCount = vPageCount + 1;
            }
            //按页数捡屏
            for (int m = 0; m < vPageCount; m++)
            {//按切换次数捡屏
                for (int i = 1; i <= 16; i++)
                {
                    Bitmap vbmp = new Bitmap(pwid, phei);
                    Graphics vgbmp = Graphics.FromImage(vbmp);
                    vgbmp.Clear(Color.Black);
                    // There are sixteen frames per page whatever pwid is, each drawing the whole
                    // page at a horizontal offset. i 1–4 gives x -1 to -4, i 5–8 gives -3 back to
                    // 0, i 9–12 gives 0 to 3, and i 13–16 gives 3 back to 0. A negative x cuts
                    // columns off the left, and a positive x leaves a black strip there.
                    if (i <= 8)
                    {
                        if (i <= 4)
                        {
                            vgbmp.DrawImage(pbmp, new Rectangle( 0 - i, 0, pwid, phei), new Rectangle(0, phei * m, pwid, phei), GraphicsUnit.Pixel);
                        }
                        else
                        {
                            vgbmp.DrawImage(pbmp, new Rectangle( 0 - (8 - i), 0, pwid, phei), new Rectangle(0, phei * m, pwid, phei), GraphicsUnit.Pixel);
                        }
                    }
                    else
                    {
                        if (i <= 12)
                        {
                            vgbmp.DrawImage(pbmp, new Rectangle(i - 9, 0, pwid, phei), new Rectangle(0, phei * m, pwid, phei), GraphicsUnit.Pixel);
                        }
                        else
                        {
                            vgbmp.DrawImage(pbmp, new Rectangle(16 - i, 0, pwid, phei), new Rectangle(0, phei * m, pwid, phei), GraphicsUnit.Pixel);
                        }
                    }
                    vgbmp.Dispose();
                    vSelList.Add(vbmp);
                }
            }
            return vSelList;
        }
        #endregion
        #region 特技功能0X09 上边沿下垂移入
        /// <summary>
        /// 特技功能0X09
        /// </summary>
        /// <param name="pbmp">图像</param>
        /// <param name="pwid">图像宽度</param>
        /// <param name="phei">图像高度</param>
        /// <returns>List<bitmap></returns>
        public List<Bitmap> EffFunction0x09(Bitmap pbmp, int pwid, int phei)
        {
            //存储返回数组
            List<Bitmap> vSelList = new List<Bitmap>();
            //计算图像一共有多少页
            int vPageCount = pbmp.Height / phei;
            if (pbmp.Height % phei != 0)
            {
                vPageCount = vPageCount + 1;
            }
            //按页数捡屏
            for (int m = 0; m < vPageCount; m++)
            {//按切换次数捡屏
                for (int i = 1; i <= 16; i++)
                {
                    Bitmap vbmp = new Bitmap(pwid, phei);
                    Graphics vgbmp = Graphics.FromImage(vbmp);
                    vgbmp.Clear(Color.Black);
                    // This uses the same sixteen-step offset pattern as 0x08, but on y. The page
                    // moves up by 1 to 4 rows and back to 0, exposing black rows at the bottom. It
                    // then moves down by up to 3 rows and back to 0, exposing black rows at the
                    // top.
                    if (i <= 8)
                    {
                        if (i <= 4)
                        {
                            vgbmp.DrawImage(pbmp, new Rectangle(0, 0-i, pwid, phei), new Rectangle(0, phei * m, pwid, phei), GraphicsUnit.Pixel);
                        }
                        else
                        {
                            vgbmp.DrawImage(pbmp, new Rectangle(0, 0 - (8 - i), pwid, phei), new Rectangle(0, phei * m, pwid, phei), GraphicsUnit.Pixel);
                        }
                    }
                    else
                    {
                        
                        if (i <=  12)
                        {
                            vgbmp.DrawImage(pbmp, new Rectangle(0,  i -9, pwid, phei), new Rectangle(0, phei * m, pwid, phei), GraphicsUnit.Pixel);
                        }
                        else
                        {
                            vgbmp.DrawImage(pbmp, new Rectangle(0, 16 - i, pwid, phei), new Rectangle(0, phei * m, pwid, phei), GraphicsUnit.Pixel);
                        }
                    }
                    vgbmp.Dispose();
                    vSelList.Add(vbmp);
                }
            }
            return vSelList;
        }
        #endregion
        #region 特技功能0X0A 右边沿左移入
        /// <summary>
        /// 特技功能0X0A 右边沿左移入
        /// </summary>
        /// <param name="pbmp">图像</param>
        /// <param name="pwid">图像宽度</param>
        /// <param name="phei">图像高度</param>
        /// <returns>List<bitmap></returns>
        public List<Bitmap> EffFunction0x0A(Bitmap pbmp, int pwid, int phei)
        {
            //存储返回数组
            List<Bitmap> vSelList = new List<Bitmap>();
            //计算图像一共有多少页
            int vPageCount = pbmp.Height / phei;
            if (pbmp.Height % phei != 0)
            {
                vPageCount = vPageCount + 1;
            }
            //按页数捡屏
            for (int m = 0; m < vPageCount; m++)
            {//按切换次数捡屏
                for (int i = 1; i <= pwid; i++)
                {
                    Bitmap vbmp = new Bitmap(pwid, phei);
                    Graphics vgbmp = Graphics.FromImage(vbmp);
                    vgbmp.Clear(Color.Black);
                    // There are pwid frames per page. The source and destination rectangles are
                    // identical, so nothing moves: the page is revealed in place from the right
                    // edge, one more column per frame, until i = pwid shows it all.
                    vgbmp.DrawImage(pbmp, new Rectangle(pwid - i, 0, i, phei), new Rectangle(pwid - i, phei * m, i, phei), GraphicsUnit.Pixel);
                    vgbmp.Dispose();

                    vSelList.Add(vbmp);
                }
            }
            return vSelList;
        }
        #endregion
        #region 特技功能0X0B 右边至左边部分显示移出
        /// <summary>
        /// 特技功能0X0B 右边至左边部分显示移出
        /// </summary>
        /// <param name="pbmp">图像</param>
        /// <param name="pwid">图像宽度</param>
        /// <param name="phei">图像高度</param>
        /// <returns>List<bitmap></returns>
        public List<Bitmap> EffFunction0x0B(Bitmap pbmp, int pwid, int phei)
        {
            //存储返回数组
            List<Bitmap> vSelList = new List<Bitmap>();
            //计算图像一共有多少页
            int vPageCount = pbmp.Height / phei;
            if (pbmp.Height % phei != 0)
            {
                vPageCount = vPageCount + 1;
            }
            //按页数捡屏
            for (int m = 0; m < vPageCount; m++)
            {//按切换次数捡屏
                for (int i = 1; i <= pwid; i++)
                {
                    Bitmap vbmp = new Bitmap(pwid, phei);
                    Graphics vgbmp = Graphics.FromImage(vbmp);
                    vgbmp.Clear(Color.Black);
                    // This is the same in-place reveal as 0x0A, but growing from the left edge, so
                    // frame i shows the page's first i columns.
                    vgbmp.DrawImage(pbmp, new Rectangle(0, 0, i, phei), new Rectangle(0, phei * m, i, phei), GraphicsUnit.Pixel);
                    vgbmp.Dispose();

                    vSelList.Add(vbmp);
                }
            }
            return vSelList;
        }
        #endregion
        #region 特技功能0X0C 下边沿上移入
        /// <summary>
        /// 特技功能0X0C 下边沿上移入
        /// </summary>
        /// <param name="pbmp">图像</param>
        /// <param name="pwid">图像宽度</param>
        /// <param name="phei">图像高度</param>
        /// <returns>List<bitmap></returns>
        public List<Bitmap> EffFunction0x0C(Bitmap pbmp, int pwid, int phei)
        {
            //存储返回数组
            List<Bitmap> vSelList = new List<Bitmap>();
            //计算图像一共有多少页
            int vPageCount = pbmp.Height / phei;
            if (pbmp.Height % phei != 0)
            {
                vPageCount = vPageCount + 1;
            }
            //按页数捡屏
            for (int m = 0; m < vPageCount; m++)
            {//按切换次数捡屏
                // One frame per row: i is the height of the bottom band shown in place.
                for (int i = 1; i <= phei; i++)
                {
                    Bitmap vbmp = new Bitmap(pwid, phei);
                    Graphics vgbmp = Graphics.FromImage(vbmp);
                    vgbmp.Clear(Color.Black);
                    // The source row phei*m + (phei - i) keeps the band aligned with the same rows
                    // of the page. With phei 16 and i 3, page rows 13–15 appear at frame rows
                    // 13–15.
                    vgbmp.DrawImage(pbmp, new Rectangle(0, phei - i, pwid, i), new Rectangle(0, phei * m + (phei - i), pwid, i), GraphicsUnit.Pixel);
                    vgbmp.Dispose();

                    vSelList.Add(vbmp);
                }
            }
            return vSelList;
        }
        #endregion
        #region 特技功能0X0D 上边沿下移入
        /// <summary>
        /// 特技功能0X0D 上边沿下移入
        /// </summary>
        /// <param name="pbmp">图像</param>
        /// <param name="pwid">图像宽度</param>
        /// <param name="phei">图像高度</param>
        /// <returns>List<bitmap></returns>
        public List<Bitmap> EffFunction0x0D(Bitmap pbmp, int pwid, int phei)
        {
            //存储返回数组
            List<Bitmap> vSelList = new List<Bitmap>();
            //计算图像一共有多少页
            int vPageCount = pbmp.Height / phei;
            if (pbmp.Height % phei != 0)
            {
                vPageCount = vPageCount + 1;
            }
            //按页数捡屏
            for (int m = 0; m < vPageCount; m++)
            {//按切换次数捡屏
                // One frame per row: i is the height of the top band shown in place.
                for (int i = 1; i <= phei; i++)
                {
                    Bitmap vbmp = new Bitmap(pwid, phei);
                    Graphics vgbmp = Graphics.FromImage(vbmp);
                    vgbmp.Clear(Color.Black);
                    // The first frame shows only the page's top row, and the last, at i = phei,
                    // copies the whole page.
                    vgbmp.DrawImage(pbmp, new Rectangle(0, 0, pwid, i), new Rectangle(0, phei * m, pwid, i), GraphicsUnit.Pixel);
                    vgbmp.Dispose();

                    vSelList.Add(vbmp);
                }
            }
            return vSelList;
        }
        #endregion
        #region 特技功能0X0E  中间向左右
        /// <summary>
        /// 特技功能0X0E  中间向左右
        /// </summary>
        /// <param name="pbmp">图像</param>
        /// <param name="pwid">图像宽度</param>
        /// <param name="phei">图像高度</param>
        /// <returns>List<bitmap></returns>
        public List<Bitmap> EffFunction0x0E(Bitmap pbmp, int pwid, int phei)
        {
            //存储返回的数组
            List<Bitmap> vSelList = new List<Bitmap>();
            //取出宽度的中点,切换要移动多少次
            int vLocate = pwid / 2;
            //计算图像一共有多少页
            int vPageCount = pbmp.Height / phei;
            if (pbmp.Height % phei != 0)
            {
                vPageCount = vPageCount + 1;
            }
            //循环按页数捡屏
            for (int m = 0; m < vPageCount; m++)
            {//按切换次数捡屏
                for (int i = 1; i <= vLocate; i++)
                {
                    Bitmap vbmp = new Bitmap(pwid, phei);
                    Graphics vgbmp = Graphics.FromImage(vbmp);
                    vgbmp.Clear(Color.Black);
                    // A centred band 2i columns wide, at the same x in source and frame, widens by
                    // one column on each side per frame. With pwid 8, i 1 shows columns 3–4 and i
                    // 4 shows 0–7. With an odd pwid of 9, the last frame reaches only columns 0–7,
                    // leaving column 8 black.
                    vgbmp.DrawImage(pbmp, new Rectangle(vLocate-i, 0, i*2, phei), new Rectangle(vLocate-i, phei * m, i*2, phei), GraphicsUnit.Pixel);
                    vgbmp.Dispose();

                    vSelList.Add(vbmp);
                }
            }
            return vSelList;
        }
        #endregion
        #region 特技功能0X0F 左右向中间
        /// <summary>
        /// 特技功能0X0F 左右向中间
        /// </summary>
        /// <param name="pbmp">图像</param>
        /// <param name="pwid">图像宽度</param>
        /// <param name="phei">图像高度</param>
        /// <returns>List<bitmap></returns>
        public List<Bitmap> EffFunction0x0F(Bitmap pbmp, int pwid, int phei)
        {
            //存储返回的数组
            List<Bitmap> vSelList = new List<Bitmap>();
            //取出宽度的中点,切换要移动多少次
            int vLocate = pwid / 2;
            //计算图像一共有多少页
            int vPageCount = pbmp.Height / phei;
            if (pbmp.Height % phei != 0)
            {
                vPageCount = vPageCount + 1;
            }
            //循环按页数捡屏
            for (int m = 0; m < vPageCount; m++)
            {//按切换次数捡屏
                for (int i = 1; i <= vLocate; i++)
                {
                    Bitmap vbmp = new Bitmap(pwid, phei);
                    Graphics vgbmp = Graphics.FromImage(vbmp);
                    vgbmp.Clear(Color.Black);
                    // Two in-place bands of i columns grow from the left and right edges toward
                    // the centre, and with an even width they meet. With pwid 9, vLocate is 4, so
                    // the last frame fills columns 0–3 and 5–8 while column 4 stays black.
                    vgbmp.DrawImage(pbmp, new Rectangle(0, 0, i, phei), new Rectangle(0, phei * m, i, phei), GraphicsUnit.Pixel);
                    vgbmp.DrawImage(pbmp, new Rectangle(pwid-i, 0, i, phei), new Rectangle(pwid-i, phei * m, i, phei), GraphicsUnit.Pixel);
                    vgbmp.Dispose();

                    vSelList.Add(vbmp);
                }
            }
            return vSelList;
        }
        #endregion
        #region 特技功能0X10 中间向上下
        /// <summary>
        /// 特技功能0X10 中间向上下
        /// </summary>
        /// <param name="pbmp">图像</param>
        /// <param name="pwid">图像宽度</param>
        /// <param name="phei">图像高度</param>
        /// <returns>List<bitmap></returns>
        public List<Bitmap> EffFunction0x10(Bitmap pbmp, int pwid, int phei)
        {
            //存储返回的数组
            List<Bitmap> vSelList = new List<Bitmap>();
            //取出高度的中点,切换要移动多少次
            int vLocate = phei/2;
            //计算图像一共有多少页
            int vPageCount = pbmp.Height / phei;
            if (pbmp.Height % phei != 0)
            {
                vPageCount = vPageCount + 1;
            }
            //循环按页数捡屏
            for (int m = 0; m < vPageCount; m++)
            {//按切换次数捡屏
                for (int i = 1; i <= vLocate; i++)
                {
                    Bitmap vbmp = new Bitmap(pwid, phei);
                    Graphics vgbmp = Graphics.FromImage(vbmp);
                    vgbmp.Clear(Color.Black);
                    // This is the vertical counterpart of 0x0E: a band 2i rows high, centred on
                    // row vLocate and read from the matching rows of page m. With phei 16, i 1
                    // shows rows 7–8 and i 8 shows all 16. With an odd phei such as 9, the bottom
                    // row stays black.
                    vgbmp.DrawImage(pbmp, new Rectangle(0, vLocate - i, pwid, i * 2), new Rectangle(0, phei * m + (vLocate - i), pwid, i * 2), GraphicsUnit.Pixel);
                    vgbmp.Dispose();

                    vSelList.Add(vbmp);
                }
            }
            return vSelList;
        }
        #endregion
        #region 特技功能0X11 上下至中间
        /// <summary>
        /// 特技功能0X11 上下向中间
        /// </summary>
        /// <param name="pbmp">图像</param>
        /// <param name="pwid">图像宽度</param>
        /// <param name="phei">图像高度</param>
        /// <returns>List<bitmap></returns>
        public List<Bitmap> EffFunction0x11(Bitmap pbmp, int pwid, int phei)
        {
            //存储返回的数组
            List<Bitmap> vSelList = new List<Bitmap>();
            //取出高度的中点,切换要移动多少次
            int vLocate = phei / 2;
            //计算图像一共有多少页
            int vPageCount = pbmp.Height / phei;
            if (pbmp.Height % phei != 0)
            {
                vPageCount = vPageCount + 1;
            }
            //循环按页数捡屏
            for (int m = 0; m < vPageCount; m++)
            {//按切换次数捡屏
                for (int i = 1; i <= vLocate; i++)
                {
                    Bitmap vbmp = new Bitmap(pwid, phei);
                    Graphics vgbmp = Graphics.FromImage(vbmp);
                    vgbmp.Clear(Color.Black);
                    // This is the vertical counterpart of 0x0F: bands of i rows grow from the top
                    // and bottom toward the middle. The second draw reads from row phei - i of the
                    // page, so the bottom band stays in place. With an odd phei such as 9, middle
                    // row 4 is never drawn.
                    vgbmp.DrawImage(pbmp, new Rectangle(0, 0, pwid, i), new Rectangle(0, phei * m, pwid, i), GraphicsUnit.Pixel);
                    vgbmp.DrawImage(pbmp, new Rectangle(0, phei - i, pwid, i), new Rectangle(0, phei * m + (phei-i), pwid, i), GraphicsUnit.Pixel);
                    vgbmp.Dispose();

                    vSelList.Add(vbmp);
                }
            }
            return vSelList;
        }
        #endregion
        #region 特技功能0X12 分时移入
        /// <summary>
        /// 特技功能0X12 分时移入
        /// </summary>
        /// <param name="pbmp">图像</param>
        /// <param name="pwid">图像宽度</param>
        /// <param name="phei">图像高度</param>
        /// <returns>List<bitmap></returns>
        public List<Bitmap> EffFunction0x12(Bitmap pbmp, int pwid, int phei)
        {
            //存储返回的数组
            List<Bitmap> vSelList = new List<Bitmap>();
            //存储间隔
            int ilocate = 0;
            //计算图像一共有多少页
            int vPageCount = pbmp.Height / phei;
            if (pbmp.Height % phei != 0)
            {
                vPageCount = vPageCount + 1;
            }
            //循环按页数捡屏
            for (int m = 0; m < vPageCount; m++)
            {//按切换次数捡屏
                // There are 8 * phei frames per page: for each band height i from 1 to 8, one
                // frame per row j. Most of these frames stay black. ilocate is set at j 0 of every
                // pass, so no value carries over between passes or pages.
                for (int i = 1; i <= 8; i++)
                {
                    //按屏幕高度捡屏
                    for (int j = 0; j < phei; j++)
                    {
                        //8次一循环
                        if (j % 8 == 0)
                        {
                            // ilocate is the first row of j's block of eight. It sets the y of
                            // the drawn band, which is i rows high.
                            ilocate = j; //重点在于多少次显示一条,用于计算y值
                        }
                        Bitmap vbmp = new Bitmap(pwid, phei);
                        Graphics vgbmp = Graphics.FromImage(vbmp);
                        vgbmp.Clear(Color.Black);
                        //取余为0为1
                        if (j % 8 == i - 1)
                        {
                            // The drawn band runs from ilocate to ilocate + i - 1, which is j
                            // itself. It therefore never passes the last row, even when phei is
                            // not a multiple of 8. Example with phei 16 and i 3: j 2 shows rows
                            // 0–2, j 10 shows rows 8–10, and the other 14 frames are blank.
                            vgbmp.DrawImage(pbmp, new Rectangle(0, ilocate, pwid, i), new Rectangle(0, phei * m + ilocate, pwid, i), GraphicsUnit.Pixel);
                        }
                        vgbmp.Dispose();
                        // Blank frames are added as well, so the frame count depends only on the
                        // sizes, not on what is drawn.
                        vSelList.Add(vbmp);
                    }
                }
            }
            return vSelList;
        }
        #endregion
    }
}
