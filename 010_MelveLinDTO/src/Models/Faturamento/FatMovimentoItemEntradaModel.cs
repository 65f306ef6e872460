/*
 * Extends the FatMovimentoItemModel request type with EAN/GTIN codes, CodigoFciItemRevenda and
 * PrcImportacaoCiItemRevenda, all strings, for entry items.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatMovimentoItemEntradaModel : Beltaro.Automotivo.Relatorios.DTO.Requests.FatMovimentoItemModel
    {
        public string CodEanGtin { get; set; }
        public string CodEanribGtin { get; set; }
        public string CodigoFciItemRevenda { get; set; }
        public string PrcImportacaoCiItemRevenda { get; set; }
    }
}
