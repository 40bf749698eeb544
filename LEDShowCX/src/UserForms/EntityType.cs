/*
 * Three text-element kind codes, numbered 1 to 3.
 */
namespace LEDShowCX.UserForms
{
    //文本元素类型代码，与 BaseEntity.EntityType 的取值一致
    public static class EntityType
    {
        public const ushort Single = 1;
        public const ushort Scrolling = 2;
        public const ushort Paging = 3;
    }
}
