namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoItemModulo
    {
        /// <summary>
        /// Inserts one invoice line from the application's line model (same columns as the report model's form).
        /// </summary>
        public string CriaRegistroFatMovimentoItem(MelveLin.DTO.Models.Faturamento.FatMovimentoItemModel registro, System.Data.IDbTransaction transaction = null)
            => CriaRegistroFatMovimentoItemParametros(registro, transaction);
    }
}
