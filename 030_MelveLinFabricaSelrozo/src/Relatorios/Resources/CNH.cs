using MelveLin.Geral;

namespace MelveLin.Fabrica.Selrozo.Relatorios.Resources
{
    /// <summary>
    /// The driving-licence picture printed at the foot of page 1 of the test-drive forms. The resource that held the
    /// image is not in the repository, so the blank image the reports print in place of a missing logo stands for it.
    /// </summary>
    public static class CNH
    {
        public static byte[] cnh => Images.LogoEmBranco;
    }
}
