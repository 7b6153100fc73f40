/*
 * Constants of the Magnification API: the filter mode that leaves the listed windows out of the
 * magnified image.
 */
namespace TalvaVel.Vision.Native.Magnification.Constants
{
    internal enum FILTERMODE
    {
        EXCLUDE = 0
    }
}
