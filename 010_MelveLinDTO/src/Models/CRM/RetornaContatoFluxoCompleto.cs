/*
 * Result model returning the stored contact's identifiers, two flags for the caller to read, and
 * an optional message text.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class RetornaContatoFluxoCompleto
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public bool IncluirInteresse { get; set; }
        public bool AbreAgendaContato { get; set; }
        public string? RetornoMensagemCliente { get; set; }
    }
}
