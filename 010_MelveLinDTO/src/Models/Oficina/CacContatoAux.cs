/*
 * Holds three optional single-character consent flags for a contact, with no logic or validation.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class CacContatoAux
    {
        public char? AceitaAcaoMarketing { get; set; }
        public char? AceitaPesquisaSatisfacao { get; set; }
        public char? AceitaPesquisaMarca { get; set; }
    }
}
