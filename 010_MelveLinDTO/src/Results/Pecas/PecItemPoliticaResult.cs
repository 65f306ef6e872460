/*
 * Extends the part description fields with four policy prices, public price, average cost, margins
 * and PIS/COFINS bases. Most of these figures are nullable doubles, so a missing value stays null
 * instead of becoming zero.
 */
namespace MelveLin.DTO.Results.Pecas
{
    public class PecItemPoliticaResult
    {
        public int ItemEstoque { get; set; }

        public string ItemEstoquePub { get; set; }

        /// <summary>
        /// ItemEdicao is an extra string code that PecFabricanteItemResult does not have.
        /// </summary>
        public string ItemEdicao { get; set; }

        public string DesItemEstoque { get; set; }

        public string CodEanGtin { get; set; }

        public string UtilizacaoItem { get; set; }

        public string Marca { get; set; }

        public string NomeMarca { get; set; }

        public int Categoria { get; set; }

        public string DesCategoria { get; set; }

        public int Grupo { get; set; }

        public string DesGrupo { get; set; }

        public string GrupoDesconto { get; set; }

        public int CodigoTributacaoE { get; set; }

        public string DesCodigoTributacaoE { get; set; }

        public int CodigoTributacaoS { get; set; }

        public string DesCodigoTributacaoS { get; set; }

        public string UnidadeMedida { get; set; }

        public string DesUnidadeMedida { get; set; }

        public int? CodigoFabricante { get; set; }

        public string NomeFabricante { get; set; }

        public string CodigoTopmotive { get; set; }

        public double? PrecoPolitica1 { get; set; }

        public double? PrecoPolitica2 { get; set; }

        public double? PrecoPolitica3 { get; set; }

        public double? PrecoPolitica4 { get; set; }

        public double? PrecoPublicoAtual { get; set; }

        /// <summary>
        /// These values are nullable, so any arithmetic on them must handle null; a lifted
        /// operation with a null operand yields null.
        /// </summary>
        public double? CustoMedio { get; set; }

        public double? RentabilidadePublico { get; set; }

        public double? MargemPublico { get; set; }

        public double? MargemPolitica1 { get; set; }

        public double? MargemPolitica2 { get; set; }

        public double? MargemPolitica3 { get; set; }

        public double? MargemPolitica4 { get; set; }

        /// <summary>
        /// Available quantity is a double here, while PecItemEstoqueSimplesModel uses decimal for
        /// it.
        /// </summary>
        public double? QuantidadeDisponivel { get; set; }

        public double? BasePis { get; set; }

        public double? BaseCofins { get; set; }

        /// <summary>
        /// Unlike the other price fields this one is not nullable, so an absent value reads as 0.
        /// </summary>
        public double PrecoMedioContabil { get; set; }
    }
}
