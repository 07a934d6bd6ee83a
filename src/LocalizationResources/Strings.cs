/*
 * Supplies the image export dialog's title as a fixed English string.
 */
namespace LocalizationResources
{
    public static class Strings
    {
        public static string ImageExportDialogTitle => "Export Image";
    }
}
