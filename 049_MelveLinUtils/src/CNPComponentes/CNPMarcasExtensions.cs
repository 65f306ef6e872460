namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// Extension form of CNPMarcas.VerificaMarca, as the modules call it on the brand string
    /// (revenda.Marca.VerificaMarca("MB|RENNOTIA")).
    /// </summary>
    public static class CNPMarcasExtensions
    {
        public static bool VerificaMarca(this string marca, string marcaValidar)
        {
            return CNPMarcas.VerificaMarca(marca, marcaValidar);
        }
    }
}
