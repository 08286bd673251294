/*
 * Two-way horizontal alignment: Left (0) or Right (1).
 */
namespace DraveTo.Core.Infras
{
    public enum Align
    {
        Left,
        Right
    }
}
