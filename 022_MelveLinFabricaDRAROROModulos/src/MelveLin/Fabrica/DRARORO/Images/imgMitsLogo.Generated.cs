namespace MelveLin.Fabrica.DRARORO.Images
{
    /// <summary>
    /// The Mitsubishi logo of the IVV registration report, in the form of imgSuzuLogo beside it: the image bytes
    /// are in no file of the repository, so Get stays null until they are set.
    /// </summary>
    public class imgMitsLogo
    {
        public static byte[] Get;
    }
}
