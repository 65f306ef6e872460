/*
 * Filter for queued service-order messages. It mirrors ScaOsEnviarModel's fields, but Acao,
 * Contato, Evento, Status and Tentativa are strings here and both dates are non-nullable, so an
 * unset date reads as DateTime.MinValue.
 */
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaOsEnviarFiltroModel
    {
        public string Acao { get; set; }
        public string Contato { get; set; }
        public DateTime DtaBrirazoTentativa { get; set; }
        public DateTime DtaLog { get; set; }
        public int Empresa { get; set; }
        public string Evento { get; set; }
        public string Mensagem { get; set; }
        public int NroOs { get; set; }
        public string OrganizacaoIdDd { get; set; }
        public int Revenda { get; set; }
        public int Sequencia { get; set; }
        public string Status { get; set; }
        public string Tentativa { get; set; }
    }
}
