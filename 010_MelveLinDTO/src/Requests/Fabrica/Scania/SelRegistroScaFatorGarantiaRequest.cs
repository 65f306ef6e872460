/*
 * Holds unvalidated filters: Empresa, Revenda, TipoServico, a MultiplaEscolha switch and the
 * Selecionados text.
 */
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class SelRegistroScaFatorGarantiaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoServico { get; set; }
        public bool MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
    }
}
