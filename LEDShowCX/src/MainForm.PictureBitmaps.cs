/*
 * Builds preview bitmaps sized to an entity's window (pbe.Width × pbe.Height) for picture,
 * animation and digital entities. InitPict and InitVideo follow the same path: create a black
 * canvas, draw a dark green placeholder with the entity name when there is no image, and otherwise
 * turn a copy of the image by RotateAngle and place it by ImageLayout. InitDigital hands the
 * drawing to the entity's own data object. The caller owns and must dispose each returned bitmap;
 * the method's own Graphics and working copies are disposed before it returns.
 */
#region using

using System.Drawing;
using System.Windows.Forms;
using LEDShowCX.UserClass;
using PelvoMex;
using System.Drawing.Imaging;

#endregion

namespace LEDShowCX
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Returns a window-sized preview of a picture entity, or null when pbe is null; the bitmap
        /// is not cached, so each call builds a new one.
        /// </summary>
        private Bitmap InitPict(BaseEntity pbe)
        {
            Bitmap picBitmap = null;
            if (pbe != null)
            {
                // The explicit cast means pbe.Data must hold a BaseEntity.Picture; any other type
                // throws InvalidCastException here.
                BaseEntity.Picture pp = (BaseEntity.Picture)pbe.Data;
                // Clearing to black first means any area a layout mode leaves undrawn, such as the
                // margins of a centred picture, shows as black.
                picBitmap = new Bitmap(pbe.Width, pbe.Height);
                Graphics g = Graphics.FromImage(picBitmap);
                g.Clear(Color.Black);
                // The test reads the stored picture size rather than pixels, so a picture recorded
                // with zero width or height gets the placeholder even if pp.Data is set.
                if (pp.Width == 0 || pp.Height == 0)
                {
                    //是否是无效窗口，无效窗口显示绿底红字的效果
                    string fontz = "宋体";
                    //语言
                    CustomCultureInfo LangXml = new CustomCultureInfo(ConstPara.AppLanguageFile);
                    // The font name from the application language file replaces the initial value,
                    // and the file is closed at once so it is not kept open across previews.
                    fontz = LangXml.GetElemName("//Language/Disarray/Font/FontName");
                    LangXml.Close();

                    Brush bush = new SolidBrush(Color.FromArgb(0, 100, 0));
                    // The size is given in pixels, so the placeholder text is 14 pixels high
                    // whatever the screen DPI.
                    Font font = new System.Drawing.Font(fontz, 14, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel);
                    Brush bFore = new SolidBrush(Color.Red);
                    // This draws on a second Graphics over the same bitmap; the outer g is
                    // disposed here too.
                    Graphics gItem = Graphics.FromImage(picBitmap);
                    gItem.FillRectangle(bush, new Rectangle(new Point(0, 0), picBitmap.Size));
                    // The entity name is drawn 2 pixels in from the top-left corner over the
                    // filled background; text wider than the window is simply cut off at the
                    // bitmap edge.
                    gItem.DrawString(pbe.Name, font, bFore, 2, 2);
                    gItem.Dispose();
                    g.Dispose();
                }
                else
                {
                    // In every layout branch bmpTemp refers to picFile itself, not to a second
                    // image.
                    Bitmap bmpTemp;
                    // The picture is turned on a copy, so pp.Data keeps its stored orientation.
                    Bitmap picFile = new Bitmap(pp.Data);
                    // RotateAngle codes: 1, 2 and 3 turn the picture by 90, 180 and 270 degrees, 4
                    // mirrors it horizontally, and 5 turns it by 180 and mirrors it. Any other
                    // value leaves it as it is.
                    switch (pp.RotateAngle)
                    {
                        case 1:
                            // Turning by 90 or 270 swaps Width and Height, which all the layout
                            // maths below reads afterwards.
                            picFile.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                        case 2:
                            picFile.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case 3:
                            picFile.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                        case 4:
                            picFile.RotateFlip(RotateFlipType.RotateNoneFlipX);
                            break;
                        case 5:
                            picFile.RotateFlip(RotateFlipType.Rotate180FlipX);
                            break;
                    }
                    // Layout codes run from 0 to 4; any other value draws nothing, so the black
                    // cleared canvas is returned.
                    switch (pp.ImageLayout)
                    {
                        //居左靠上
                        case 0:
                            bmpTemp = picFile;
                            // Copies a window-sized block of the picture, starting at
                            // pp.StartPoint, pixel for pixel with no scaling; StartPoint picks
                            // which part of a larger picture is shown.
                            g.DrawImage(bmpTemp,
                                new Rectangle(0, 0, pbe.Width, pbe.Height),
                                new Rectangle(pp.StartPoint, new Size(pbe.Width, pbe.Height)),
                                GraphicsUnit.Pixel);
                            break;
                        //平铺方式
                        case 1:
                            bmpTemp = picFile;
                            using (TextureBrush texture = new TextureBrush(bmpTemp))//新建底图，以bmp为图片进行绘制 　
                            {
                                texture.WrapMode = System.Drawing.Drawing2D.WrapMode.Tile; //指定水平垂直都平铺
                                // The tiles begin at the canvas origin and repeat rightwards and
                                // downwards at the picture's own size without scaling.
                                g.FillRectangle(texture, new Rectangle(0, 0, pbe.Width - 1, pbe.Height - 1));
                            }
                            break;
                        //居中方式
                        case 2:
                            bmpTemp = picFile;
                            int startX = 0, startY = 0;
                            // Centring is split into four cases: dimensions that fit are offset
                            // into the window, and dimensions that are too large are cropped from
                            // the middle of the picture. With a 64×32 window and a 40×20 picture,
                            // startX = (64-40)/2 = 12 and startY = (32-20)/2 = 6.
                            if (pbe.Width >= bmpTemp.Width && pbe.Height >= bmpTemp.Height)
                            {
                                startX = (pbe.Width - bmpTemp.Width) / 2;
                                startY = (pbe.Height - bmpTemp.Height) / 2;
                                g.DrawImage(bmpTemp,
                                    new Rectangle(startX, startY, bmpTemp.Width, bmpTemp.Height),
                                    new Rectangle(0, 0, bmpTemp.Width, bmpTemp.Height),
                                    GraphicsUnit.Pixel);
                            }
                            else if (pbe.Width < bmpTemp.Width && pbe.Height < bmpTemp.Height)
                            {
                                // Both dimensions are too big, so the offsets move the source
                                // rectangle instead: a 100×50 picture in a 64×32 window is read
                                // from (18, 9). Integer division rounds odd differences down, so
                                // one extra pixel is cut on the right or bottom.
                                startX = (bmpTemp.Width - pbe.Width) / 2;
                                startY = (bmpTemp.Height - pbe.Height) / 2;
                                g.DrawImage(bmpTemp,
                                   new Rectangle(0, 0, pbe.Width, pbe.Height),
                                   new Rectangle(startX, startY, pbe.Width, pbe.Height),
                                   GraphicsUnit.Pixel);
                            }
                            else if (pbe.Width >= bmpTemp.Width && pbe.Height < bmpTemp.Height)
                            {
                                // Width fits and height does not: the picture is centred across
                                // and its middle band of pbe.Height rows is shown.
                                startX = (pbe.Width - bmpTemp.Width) / 2;
                                startY = (bmpTemp.Height - pbe.Height) / 2;
                                g.DrawImage(bmpTemp,
                                   new Rectangle(startX, 0, bmpTemp.Width, pbe.Height),
                                   new Rectangle(0, startY, bmpTemp.Width, pbe.Height),
                                   GraphicsUnit.Pixel);
                            }
                            else if (pbe.Width < bmpTemp.Width && pbe.Height >= bmpTemp.Height)
                            {
                                // Height fits and width does not: the picture is centred
                                // vertically and its middle band of pbe.Width columns is shown.
                                startX = (bmpTemp.Width - pbe.Width) / 2;
                                startY = (pbe.Height - bmpTemp.Height) / 2;
                                g.DrawImage(bmpTemp,
                                   new Rectangle(0, startY, pbe.Width, bmpTemp.Height),
                                   new Rectangle(startX, 0, pbe.Width, bmpTemp.Height),
                                   GraphicsUnit.Pixel);
                            }
                            break;
                        //拉伸
                        case 3:
                            bmpTemp = picFile;
                            // Maps the whole picture onto the whole window, so the aspect ratio
                            // changes whenever the two shapes differ.
                            g.DrawImage(bmpTemp, new Rectangle(0, 0, pbe.Width, pbe.Height), new Rectangle(0, 0, bmpTemp.Width, bmpTemp.Height), GraphicsUnit.Pixel);
                            break;
                        //按比例拉伸
                        case 4:
                            RectangleF srcImageRect = new Rectangle();
                            // The two ratios say how much the picture would have to scale to match
                            // the window's width or its height; the smaller ratio is used, so the
                            // whole picture fits.
                            float flowSalesRate = pbe.Width / (float)picFile.Width;
                            float heightSalesRate = pbe.Height / (float)picFile.Height;
                            // With a 64×32 window and a 100×100 picture the ratios are 0.64 and
                            // 0.32, so 0.32 is used: a 32×32 image at x = (64-32)/2 = 16, with
                            // black bars left and right.
                            if (flowSalesRate > heightSalesRate)
                            {
                                srcImageRect = new RectangleF((pbe.Width - picFile.Width * heightSalesRate) / 2, 0, picFile.Width * heightSalesRate, picFile.Height * heightSalesRate);
                            }
                            else
                            {
                                // With a 200×50 picture in the same window the ratios are 0.32 and
                                // 0.64, so 0.32 comes from the width: a 64×16 image at y =
                                // (32-16)/2 = 8. Equal ratios also land here and fill the window
                                // exactly.
                                srcImageRect = new RectangleF(0, (pbe.Height - picFile.Height * flowSalesRate) / 2, picFile.Width * flowSalesRate, picFile.Height * flowSalesRate);
                            }
                            // srcImageRect is the destination on the canvas, in float coordinates,
                            // while the integer rectangle selects the whole picture as the source.
                            g.DrawImage(picFile, srcImageRect, new Rectangle(0, 0, picFile.Width, picFile.Height), GraphicsUnit.Pixel);
                            break;
                    }
                    // Only the drawing surface and the turned copy are released here; picBitmap
                    // stays alive because it is the result.
                    g.Dispose();
                    picFile.Dispose();
                }
            }
            // Either null, the placeholder, or the laid-out picture.
            return picBitmap;
        }

        /// <summary>
        /// Gives the same preview as InitPict for an animation entity, but shows only its first
        /// frame, pp.Data[0].
        /// </summary>
        private Bitmap InitVideo(BaseEntity pbe)
        {
            Bitmap picBitmap = null;
            if (pbe != null)
            {
                // The explicit cast means pbe.Data must hold a BaseEntity.Animation; any other
                // type throws InvalidCastException.
                BaseEntity.Animation pp = (BaseEntity.Animation)pbe.Data;
                picBitmap = new Bitmap(pbe.Width, pbe.Height);
                Graphics g = Graphics.FromImage(picBitmap);
                g.Clear(Color.Black);
                // An Allnum of zero or less counts as having no frames, so the placeholder with
                // the entity name is drawn instead of reading pp.Data.
                if (pp.Allnum <= 0)
                {
                    string fontz = "宋体";
                    //语言
                    CustomCultureInfo LangXml = new CustomCultureInfo(ConstPara.AppLanguageFile);
                    fontz = LangXml.GetElemName("//Language/Disarray/Font/FontName");
                    LangXml.Close();

                    Brush bush = new SolidBrush(Color.FromArgb(0, 100, 0));
                    Font font = new System.Drawing.Font(fontz, 14, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel);
                    Brush bFore = new SolidBrush(Color.Red);
                    Graphics gItem = Graphics.FromImage(picBitmap);
                    gItem.FillRectangle(bush, new Rectangle(new Point(0, 0), picBitmap.Size));
                    gItem.DrawString(pbe.Name, font, bFore, 2, 2);
                    gItem.Dispose();
                    g.Dispose();
                }
                else
                {
                    Bitmap bmpTemp;
                    // Only the first frame is copied; the other frames are not read when building
                    // this preview.
                    Bitmap picFile = new Bitmap(pp.Data[0]);
                    // RotateAngle uses the same codes as in InitPict.
                    switch (pp.RotateAngle)
                    {
                        case 1:
                            // The copy is turned, so the stored first frame keeps its
                            // orientation between previews.
                            picFile.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                        case 2:
                            picFile.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case 3:
                            picFile.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                        case 4:
                            picFile.RotateFlip(RotateFlipType.RotateNoneFlipX);
                            break;
                        case 5:
                            picFile.RotateFlip(RotateFlipType.Rotate180FlipX);
                            break;
                    }
                    // The layout codes and their geometry match InitPict exactly, with the first
                    // frame in place of the picture. For example, centring a 40×20 frame in a
                    // 64×32 window places it at (12, 6).
                    switch (pp.ImageLayout)
                    {
                        //居左靠上
                        case 0:
                            bmpTemp = picFile;
                            g.DrawImage(bmpTemp,
                                new Rectangle(0, 0, pbe.Width, pbe.Height),
                                new Rectangle(pp.StartPoint, new Size(pbe.Width, pbe.Height)),
                                GraphicsUnit.Pixel);
                            break;
                        //平铺方式
                        case 1:
                            bmpTemp = picFile;
                            using (TextureBrush texture = new TextureBrush(bmpTemp))//新建底图，以bmp为图片进行绘制 　
                            {
                                texture.WrapMode = System.Drawing.Drawing2D.WrapMode.Tile; //指定水平垂直都平铺
                                g.FillRectangle(texture, new Rectangle(0, 0, pbe.Width - 1, pbe.Height - 1));
                            }
                            break;
                        //居中方式
                        case 2:
                            bmpTemp = picFile;
                            int startX = 0, startY = 0;
                            if (pbe.Width >= bmpTemp.Width && pbe.Height >= bmpTemp.Height)
                            {
                                startX = (pbe.Width - bmpTemp.Width) / 2;
                                startY = (pbe.Height - bmpTemp.Height) / 2;
                                g.DrawImage(bmpTemp,
                                    new Rectangle(startX, startY, bmpTemp.Width, bmpTemp.Height),
                                    new Rectangle(0, 0, bmpTemp.Width, bmpTemp.Height),
                                    GraphicsUnit.Pixel);
                            }
                            else if (pbe.Width < bmpTemp.Width && pbe.Height < bmpTemp.Height)
                            {
                                startX = (bmpTemp.Width - pbe.Width) / 2;
                                startY = (bmpTemp.Height - pbe.Height) / 2;
                                g.DrawImage(bmpTemp,
                                   new Rectangle(0, 0, pbe.Width, pbe.Height),
                                   new Rectangle(startX, startY, pbe.Width, pbe.Height),
                                   GraphicsUnit.Pixel);
                            }
                            else if (pbe.Width >= bmpTemp.Width && pbe.Height < bmpTemp.Height)
                            {
                                startX = (pbe.Width - bmpTemp.Width) / 2;
                                startY = (bmpTemp.Height - pbe.Height) / 2;
                                g.DrawImage(bmpTemp,
                                   new Rectangle(startX, 0, bmpTemp.Width, pbe.Height),
                                   new Rectangle(0, startY, bmpTemp.Width, pbe.Height),
                                   GraphicsUnit.Pixel);
                            }
                            else if (pbe.Width < bmpTemp.Width && pbe.Height >= bmpTemp.Height)
                            {
                                startX = (bmpTemp.Width - pbe.Width) / 2;
                                startY = (pbe.Height - bmpTemp.Height) / 2;
                                g.DrawImage(bmpTemp,
                                   new Rectangle(0, startY, pbe.Width, bmpTemp.Height),
                                   new Rectangle(startX, 0, pbe.Width, bmpTemp.Height),
                                   GraphicsUnit.Pixel);
                            }
                            break;
                        //拉伸
                        case 3:
                            bmpTemp = picFile;
                            g.DrawImage(bmpTemp, new Rectangle(0, 0, pbe.Width, pbe.Height), new Rectangle(0, 0, bmpTemp.Width, bmpTemp.Height), GraphicsUnit.Pixel);
                            break;
                        //按比例拉伸
                        case 4:
                            // As in InitPict, the smaller of the two ratios keeps the whole frame
                            // visible, and the leftover space on one axis is split evenly as black
                            // bars.
                            RectangleF srcImageRect = new Rectangle();
                            float flowSalesRate = pbe.Width / (float)picFile.Width;
                            float heightSalesRate = pbe.Height / (float)picFile.Height;
                            if (flowSalesRate > heightSalesRate)
                            {
                                srcImageRect = new RectangleF((pbe.Width - picFile.Width * heightSalesRate) / 2, 0, picFile.Width * heightSalesRate, picFile.Height * heightSalesRate);
                            }
                            else
                            {
                                srcImageRect = new RectangleF(0, (pbe.Height - picFile.Height * flowSalesRate) / 2, picFile.Width * flowSalesRate, picFile.Height * flowSalesRate);
                            }
                            g.DrawImage(picFile, srcImageRect, new Rectangle(0, 0, picFile.Width, picFile.Height), GraphicsUnit.Pixel);
                            break;
                    }
                    // The first-frame copy is released once drawn; the stored frames in pp.Data
                    // are untouched.
                    g.Dispose();
                    picFile.Dispose();
                }
            }
            // The caller owns this bitmap and must dispose it.
            return picBitmap;
        }

        /// <summary>
        /// Builds the preview of a digital entity by calling the entity data's own
        /// GetdiaitallBitmap with the window size. Unlike the other two builders, a null entity
        /// yields a 1×1 bitmap rather than null, so callers always get an image back.
        /// </summary>
        private Bitmap InitDigital(BaseEntity pbe)
        {
            if (pbe != null)
            {
                // The explicit cast means pbe.Data must hold a BaseEntity.Diaitall; the window
                // size is passed so the returned bitmap matches the entity's area.
                BaseEntity.Diaitall pp = (BaseEntity.Diaitall)pbe.Data;
                return pp.GetdiaitallBitmap(pbe.Width, pbe.Height);
            }
            else
            {
                return new Bitmap(1, 1);
            }
        }

    }
}
