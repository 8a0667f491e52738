/*
 * The UI package (LC) that UIDinQueTime, UIGameSetTween and UIGangPengHu name; nothing of it is used.
 */
namespace LC
{
}
