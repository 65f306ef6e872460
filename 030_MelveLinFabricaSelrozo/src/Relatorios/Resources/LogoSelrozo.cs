using MelveLin.Geral;

namespace MelveLin.Fabrica.Selrozo.Relatorios.Resources
{
    /// <summary>
    /// The logos printed by the Selrozo reports (the default one and the Ixlaria one, chosen by brand "LX"). The
    /// resource that held the images is not in the repository, so the blank image the reports print in place of a
    /// missing logo stands for both.
    /// </summary>
    public static class LogoSelrozo
    {
        public static byte[] logo => Images.LogoEmBranco;
        public static byte[] logoIxlaria => Images.LogoEmBranco;
    }
}
