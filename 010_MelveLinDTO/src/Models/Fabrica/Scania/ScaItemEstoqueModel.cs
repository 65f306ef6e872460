/*
 * Stock item pricing record on top of the Empresa and ItemEstoque key: PIS and COFINS rates,
 * contribution margin fields, an optional validity window, counter price and one-character flags.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaItemEstoqueModel : ScaItemEstoqueBaseModel
    {
        public decimal AliqCofins { get; set; }
        public decimal AliqPis { get; set; }
        public int CodMargemContr { get; set; }
        public DateTime? DataFimValidade { get; set; }
        public DateTime? DataIniValidade { get; set; }
        public string DesMargemContr { get; set; }
        public char? IndPrecoCliente { get; set; }
        public long? MargemContr { get; set; }
        public char? Monofasico { get; set; }
        /// <summary>
        /// Held as text, not as a number, unlike the decimal rates and price.
        /// </summary>
        public string PercDescPreco { get; set; }
        public decimal PrecoPublicoBalcao { get; set; }
        public int? TipoMargemContr { get; set; }
    }
}
