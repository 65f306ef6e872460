/*
 * Pairs an interest code with its name as one report entry; the constructor sets both properties
 * at once.
 */
namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class AtendimentoAoClienteInteresseResult
    {
        public AtendimentoAoClienteInteresseResult(int CodInteresse, string NomeInteresse)
        {
            this.CodInteresse = CodInteresse;
            this.NomeInteresse = NomeInteresse;
        }

        public int CodInteresse { get; set; }
        public string NomeInteresse { get; set; }
    }
}
