/*
 * Holds the CIG application URL for a company and dealer, used by scheduled sends.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametroAgendamentoAplicacaoCigModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlAplicacaoCig { get; set; }
    }
}
