/*
 * Holds the Empresa and Revenda key with its UrlAplicacao address, as plain data.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametroAgendamentoAplicacaoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlAplicacao { get; set; }
    }
}
