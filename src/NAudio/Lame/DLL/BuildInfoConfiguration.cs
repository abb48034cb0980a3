/*
 * Option enums for the LAME encoder, with explicit values, most of them unsigned. In VBRMode,
 * Default and MTRH share value 4, so Default is an alias; MPEGMode has no member with value 1.
 */
namespace NAudio.Lame.DLL {

    public enum VBRMode : uint
    {
        Off                    = 0,
        MT                     = 1,
        RH                     = 2,
        ABR                    = 3,
        MTRH                   = 4,
        Default                = 4
    }

    public enum ASMOptimizations : uint
    {
        MMX = 1,
        AMD_3DNow = 2,
        SSE = 3
    }

    public enum MPEGMode : uint
    {
        Stereo        = 0,
        DualChannel   = 2,
        Mono          = 3,
        NotSet        = 4
    }

    public enum MPEGVersion
    {
        MPEG2   = 0,
        MPEG1   = 1,
        MPEG2_5 = 2,
    }
}
