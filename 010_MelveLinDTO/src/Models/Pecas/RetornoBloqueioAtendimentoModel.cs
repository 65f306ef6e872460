/*
 * A result made of the AtendimentoBloqueado flag, an Observacao note, and ItensBloqueados as one
 * string.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class RetornoBloqueioAtendimentoModel
    {
        public bool AtendimentoBloqueado { get; set; }
        public string Observacao { get; set; }
        public string ItensBloqueados { get; set; }
    }
}
