/*
 * Cable product kinds; Cable_Tray_Module implicitly takes value 2.
 */
namespace ZalraRel.Commands
{
    public enum VELVEREN_CableTray_Type
    {
        Cable_Tray=0,
        Cable_Ladder=1,
        Cable_Tray_Module
    }
}
