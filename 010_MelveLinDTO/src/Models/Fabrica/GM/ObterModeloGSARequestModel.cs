/*
 * Filter for GmcGsaModelo searches; AnoModeloGSA is nullable, so it can be left out, and
 * ProcurarPelo is a plain text field.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class ObterModeloGSARequestModel
    {
        public string DescricaoModelo { get; set; }
        public int Empresa { get; set; }
        public string ModeloGSA { get; set; }
        public int? AnoModeloGSA { get; set; }
        public string TipoModelo { get; set; }
        public string ProcurarPelo { get; set; }
    }
}
