using MelveLin.Geral;

namespace MelveLin.Fabrica.Ixrano.Relatorios
{
    /// <summary>
    /// The maker's logo printed by the Ixrano reports. The resource that held the image is not in the
    /// repository, so the blank image the reports print in place of a missing logo stands for it.
    /// </summary>
    public static class LogoIxrano
    {
        public static byte[] logoIxrano => Images.LogoEmBranco;
    }
}
