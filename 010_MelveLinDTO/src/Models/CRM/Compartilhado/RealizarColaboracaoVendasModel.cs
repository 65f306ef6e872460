/*
 * Carries the key Empresa, Revenda, Contato and Ficha with a comment and an optional scheduled
 * date.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class RealizarColaboracaoVendasModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int FormaContato { get; set; }
        public long Contato { get; set; }
        public long Ficha { get; set; }
        /// <summary>
        /// Nullable, so a request may carry no date; ComentarioAgendamento is kept apart from
        /// Comentario.
        /// </summary>
        public DateTime? DtaContatoAgendado { get; set; }
        public string Comentario { get; set; }
        public int CodigoUsuario { get; set; }
        public string ComentarioAgendamento { get; set; }
    }
}
