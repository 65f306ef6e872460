namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// A printer registered in GER_IMPRESSORA for one company and dealership.
    /// </summary>
    public class GerImpressoraCadastro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Impressora { get; set; }
        public string DesImpressora { get; set; }
    }
}
