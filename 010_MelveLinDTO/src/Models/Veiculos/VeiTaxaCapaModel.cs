/*
 * Full taxa capa row: vehicle year range, financing table, entry percentage, commission value and
 * several string flags, on top of the inherited key.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiTaxaCapaModel : VeiTaxaCapaBaseModel
    {
        public int AnoVeiculoFim { get; set; }
        public int AnoVeiculoIni { get; set; }
        public string Carencia { get; set; }
        public int CodTabelaFin { get; set; }
        /// <summary>
        /// Codigo and Empresa here hide the base class's properties of the same name, so a value
        /// set through a VeiTaxaCapaModel reference is not seen through a VeiTaxaCapaBaseModel
        /// reference, and the reverse.
        /// </summary>
        public int Codigo { get; set; }
        public int Empresa { get; set; }
        public string Financeira { get; set; }
        public string NovoUsado { get; set; }
        public decimal PercEntrada { get; set; }
        public string RegraComissao { get; set; }
        public string Tac { get; set; }
        public string Tipo { get; set; }
        public string TipoPessoa { get; set; }
        public string TipoVenda { get; set; }
        public decimal ValComissao { get; set; }
    }
}
