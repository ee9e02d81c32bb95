namespace Ixdara.Common.IFSF
{
    /// <summary>
    /// Alignment of a display TextLine; written by name in its Alignment attribute.
    /// </summary>
    public enum IFSFTextAlignment
    {
        Left,
        Center,
        Right
    }
}
