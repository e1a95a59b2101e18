/*
 * The three status values that IControlService's GetStatus and SetStatus pass in and out.
 */
namespace Plugin.App.Enums
{
    public enum PointStatus
    {
        Normal,
        Stopped,
        Boosted
    }
}
