/*
 * Holds the CIG posting URL for a company and dealer, used by scheduled sends.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametroAgendamentoAplicacaoCigPostModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlAplicacaoCigPost { get; set; }
    }
}
