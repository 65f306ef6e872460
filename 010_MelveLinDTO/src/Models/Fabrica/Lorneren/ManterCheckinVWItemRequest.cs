/*
 * Describes one check-in item. The price, the quantity and the total arrive as strings, so any
 * parsing and number format is left to the code that reads them.
 */
namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class ManterCheckinVWItemRequest
    {
        public string CodigoItem { get; set; }
        public string DescricaoItem { get; set; }
        public string TipoItem { get; set; }
        public int NroLancamento { get; set; }
        public string ValorUnitario { get; set; }
        public string QuantidadeItem { get; set; }
        public string CodigoPacote { get; set; }
        public string TotalItem { get; set; }
        /// <summary>
        /// CodigoTipoPublico is a bool despite its Codigo name, so only true or false travels.
        /// </summary>
        public bool CodigoTipoPublico { get; set; }
    }
}
