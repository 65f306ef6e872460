/*
 * Exposes one static byte array field, shared by all code that reads or assigns it.
 */
namespace MelveLin.Fabrica.Zalvirio.Images
{
    public class ImgFranchise
    {
public static byte[] Get;
    }
}
