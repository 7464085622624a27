/*
 * Shared integer constants: three IsArc result codes and one property data type code.
 */
namespace P7ZipSharp;

public static class MyArchive
{
    public const int k_IsArc_Res_NO = 0;
    public const int k_IsArc_Res_YES = 1;
    public const int k_IsArc_Res_NEED_MORE = 2;

    public const int PROP_DATA_TYPE_wchar_t_PTR_Z_LE = 81;
}
