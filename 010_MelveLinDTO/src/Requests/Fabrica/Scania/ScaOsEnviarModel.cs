/*
 * One queued service-order message: long Sequencia, branch keys, message, log date, numeric
 * Status, Tentativa and Acao, and a char Evento. NroOs and DtaBrirazoTentativa are nullable, so a
 * message may have neither.
 */
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaOsEnviarModel
    {
        public long Sequencia { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? NroOs { get; set; }
        public string Mensagem { get; set; }
        public DateTime DtaLog { get; set; }
        public int Status { get; set; }
        public int Tentativa { get; set; }
        public long Contato { get; set; }
        public char Evento { get; set; }
        public int Acao { get; set; }
        public DateTime? DtaBrirazoTentativa { get; set; }
    }
}
