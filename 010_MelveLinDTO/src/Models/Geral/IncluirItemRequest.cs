/*
 * Request carrying the attributes of an item: keys, codes, descriptive text, tax codes, prices,
 * packaging and weight, NCM fields, optional PIS, COFINS and IPI figures, and two EAN strings.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class IncluirItemRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string ItemEstoquePub { get; set; }
        public string CodEditado { get; set; }
        public string Marca { get; set; }
        public string Descricao { get; set; }
        public int Grupo { get; set; }
        public string GrupoDesconto { get; set; }
        public string UnidMedida { get; set; }
        public int Categoria { get; set; }
        public int CodTribEntrada { get; set; }
        /// <summary>
        /// Prices and Peso use decimal, which holds base-10 amounts exactly, while the rates and
        /// QtdEmbalagem use double.
        /// </summary>
        public decimal PrecoPubAtual { get; set; }
        public decimal PrecoAVista { get; set; }
        public decimal PrecoGarantia { get; set; }
        public int CodTribSaida { get; set; }
        public int CodTribSaidaGratuidade { get; set; }
        public double QtdEmbalagem { get; set; }
        public decimal Peso { get; set; }
        public string UnidMedConversao { get; set; }
        public int PosicaoFiscalNcm { get; set; }
        public int SegmentoNcm { get; set; }
        /// <summary>
        /// This nullable char stays null when unset, unlike the non-nullable ints, which read 0.
        /// </summary>
        public char? Origem { get; set; }
        public double? BasePis { get; set; }
        public double? AliqPisImp { get; set; }
        public double? BaseCofins { get; set; }
        public double? AliqCofinsImp { get; set; }
        /// <summary>
        /// Optional ints such as Cest stay null when unset, while PosicaoFiscalNcm and SegmentoNcm
        /// default to 0.
        /// </summary>
        public int? Cest { get; set; }
        public double AliqIpi { get; set; }
        public int? CodExTarifarioIpi { get; set; }
        public double? ImpImportacao { get; set; }
        public double? AliqMajorCofins { get; set; }
        /// <summary>
        /// EAN values are strings, which keeps the leading zeros that an integer would drop.
        /// </summary>
        public string Ean1 { get; set; }
        public string Ean2 { get; set; }
    }
}
