/*
 * Per-filial quantity row: the shared base plus an optional CustoMedio, the number of days without
 * movement and the last exit date.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemRevendaQuantidadesFiliaisModel : PecItemRevendaQuantidadesFiliaisBase
    {
        public double? CustoMedio { get; set; }
        public int NumeroDiasSemMovimento { get; set; }
        public DateTime DataUltimaSaida { get; set; }
    }
}
