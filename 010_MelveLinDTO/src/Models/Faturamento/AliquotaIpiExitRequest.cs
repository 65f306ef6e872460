
/*
 * Carries the inputs of an Ipi request: the note's dynamic variables, AliquotaIpi,
 * ImpostoImportacao, the item total and the current ValIpi.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class AliquotaIpiExitRequest
    {
        public VariaveisDinamicasItemNota VariaveisDinamicas { get; set; }

        /// <summary>
        /// AliquotaIpi is a double and the amounts are decimal, so arithmetic between them needs an
        /// explicit conversion.
        /// </summary>
        public double? AliquotaIpi { get; set; }
        public decimal? ImpostoImportacao { get; set; }

        public decimal ValTotalNotaItem { get; set; }

        public decimal? ValIpi { get; set; }
    }
}
