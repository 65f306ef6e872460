/*
 * Holds one overdue delivery item, keyed by Ficha and IdAtividade, with an optional one-character
 * NovoUsado flag.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class AgendaEntregaEmAtrasoModel
    {
        public long Ficha { get; set; }
        public long IdAtividade { get; set; }
        public string Veiculo { get; set; }
        public char? NovoUsado { get; set; }
    }
}
