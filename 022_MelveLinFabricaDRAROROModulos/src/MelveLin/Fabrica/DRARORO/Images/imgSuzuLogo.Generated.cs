/*
 * Provides a shared static byte array that is null until assigned.
 */
namespace MelveLin.Fabrica.DRARORO.Images
{
    public class imgSuzuLogo
    {
        public static byte[] Get;

        public imgSuzuLogo()
        {
        }
    }
}
