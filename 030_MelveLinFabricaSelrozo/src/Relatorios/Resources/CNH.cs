using MelveLin.Geral;

namespace MelveLin.Fabrica.Selrozo.Relatorios.Resources
{
    /// <summary>
    /// The driving-licence picture printed at the foot of page 1 of the test-drive forms. The resource that held the
    /// image is not in the repository, so a blank image stands for it: a transparent one, as the forms stretch it to
    /// 600 pt square over the text at the foot of the page.
    /// </summary>
    public static class CNH
    {
        public static byte[] cnh => Images.ImagemTransparente;
    }
}
