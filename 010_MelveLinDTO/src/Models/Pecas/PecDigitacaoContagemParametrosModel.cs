/*
 * Filters for loading count entry: sequence, company, Revenda, page, first and last item codes,
 * uncounted-only and divergent-only flags, incomplete-count removal, and the item ids in the
 * current count.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecDigitacaoContagemParametrosModel
    {
        public List<int> ItensContagemAtual { get; set; }
        public int SeqContagem { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public bool ApenasItensSemContagem { get; set; }
        public bool EliminaContagemIncompleta { get; set; }
        public string Pagina { get; set; }
        public bool ApenasItensDivergencia { get; set; }
        public int CodigoPrimeiroItem { get; set; }
        public int CodigoUltimoItem { get; set; }
    }
}
