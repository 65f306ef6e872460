/*
 * Carries Empresa, the ItemEstoquePub code, the non-nullable item total, ValIpi, ValBaseIpi,
 * ImpostoImportacao and the note variables. ValorUnitarioExitResult returns those three nullable
 * amounts.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ValorUnitarioExitRequest
    {

        public int Empresa { get; set; }
        public string ItemEstoquePub { get; set; }
        public decimal ValTotalNotaItem { get; set; }

        public decimal? ValIpi { get; set; }

        public decimal? ValBaseIpi { get; set; }
        public decimal? ImpostoImportacao { get; set; }

        public VariaveisDinamicasItemNota VariaveisDinamicas { get; set; }

    }
}
