/*
 * Lists the element kinds the edit menu can add, each set to the value of the matching
 * BaseEntity.ENTITYTYPE member.
 */
using PelvoMex;

namespace LEDShowCX
{
    //编辑菜单增加的元素类型，取值与 BaseEntity.ENTITYTYPE 一致
    public enum ElemItem
    {
        SLine = BaseEntity.ENTITYTYPE.SINGLETEXT,
        MLine = BaseEntity.ENTITYTYPE.MULTITEXT,
        Table = BaseEntity.ENTITYTYPE.TABLETEXT,
        Picture = BaseEntity.ENTITYTYPE.IMAGE,
        Cartoon = BaseEntity.ENTITYTYPE.TEXTEFF,
        Flash = BaseEntity.ENTITYTYPE.PICTEFF,
        Avi = BaseEntity.ENTITYTYPE.AVIANIMA,
        Time = BaseEntity.ENTITYTYPE.DIGITAL,
        Dial = BaseEntity.ENTITYTYPE.CLOCK,
        Timer = BaseEntity.ENTITYTYPE.TIMER,
        Temperature = BaseEntity.ENTITYTYPE.TEMPER,
        Humidity = BaseEntity.ENTITYTYPE.HUMIDITY,
    }
}
