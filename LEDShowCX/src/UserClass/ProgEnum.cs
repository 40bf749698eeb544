/*
 * Holds program enumerations; PicLayoutType numbers five picture layouts from 0 to 4.
 */
namespace LEDShowCX.UserClass
{
    public static class ProgEnum
    {
        //图片布局方式，与 ImageLayout 的取值一致
        public enum PicLayoutType
        {
            原始 = 0,
            矩形平铺 = 1,
            居中裁剪 = 2,
            拉长填充 = 3,
            等比填充 = 4,
        }
    }
}
