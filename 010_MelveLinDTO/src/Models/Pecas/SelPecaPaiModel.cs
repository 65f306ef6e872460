/*
 * Represents one part row returned by the part lookup. It holds codes, descriptions,
 * classifications, prices, taxes, brand, group, location and catalog data. Most strings carry
 * MaxLength caps, and the S/N flags accept only S or N. SemaforoCatalogo is the one computed
 * member; it is evaluated from other properties on every read and is never stored.
 */
using MelveLin.DTO.Models.Tordavo;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiModel
    {
        public char? DrtRennotia { get; set; }

        public string DesDrtRennotia { get; set; }

        public int CodigoEstoque { get; set; }

        /// <summary>
        /// ItemEstoque is a text code capped at 24 characters, separate from the numeric
        /// CodigoEstoque.
        /// </summary>
        [MaxLength(24)]
        public string ItemEstoque { get; set; }

        [MaxLength(15)]
        public string CodigoEanGtin { get; set; }

        [MaxLength(90)]
        public string DescricaoItemEstoque { get; set; }

        /// <summary>
        /// Allows up to 4000 characters, ten times the 400-character cap on UtilizacaoItemParcial
        /// in the search filter.
        /// </summary>
        [MaxLength(4000)]
        public string UtilizacaoItem { get; set; }

        [MaxLength(1)]
        public string ClassificacaoABC { get; set; }

        [MaxLength(1)]
        public string ClassificacaoXYZ { get; set; }

        /// <summary>
        /// Allows two characters, while ClassificacaoABC and ClassificacaoXYZ allow one each.
        /// </summary>
        [MaxLength(2)]
        public string ClassificacaoABC123 { get; set; }

        [MaxLength(2)]
        public string UnidadeMedida { get; set; }

        [MaxLength(3)]
        public string GrupoDesconto { get; set; }

        public double? PercentualDesconto { get; set; }

        public double? PerDescontoMaximoPermitido { get; set; }

        public int? ItemEstoqueSubstituto { get; set; }

        /// <summary>
        /// Non-nullable numbers such as QuantidadeEmbalagem, Preco and PrecoMedioContabil read 0
        /// when unset. Nullable prices such as PrecoPolitica stay null instead.
        /// </summary>
        public double QuantidadeEmbalagem { get; set; }

        public double Preco { get; set; }

        public double PrecoMedioContabil { get; set; }

        public double? CustoMedio { get; set; }

        public double? QuantidadeDisponivel { get; set; }

        public double? PrecoPolitica { get; set; }

        public double? PrecoSugerido { get; set; }

        [MaxLength(20)]
        public string ItemEstoquePublico { get; set; }

        public int? CodigoItemAlternativo { get; set; }

        [MaxLength(20)]
        public string ItemAlternativo { get; set; }

        /// <summary>
        /// The pattern must match the full value, so a non-empty flag must be exactly S or N. With
        /// no Required present, null or empty also passes. The other S/N flags below follow the
        /// same rule.
        /// </summary>
        [MaxLength(1)]
        [RegularExpression("[SN]", ErrorMessage = "Use S - Sim ou N - Não")]
        public string BaseTroca { get; set; }

        public int CodigoTributacao { get; set; }

        public double? MvaPercentual { get; set; }

        public double? BasePis { get; set; }

        public double? BaseCofins { get; set; }

        public double PrecoAcrescimoPartilha { get; set; }

        public int NumeroDiasEmAberto { get; set; }

        [MaxLength(1)]
        [RegularExpression("[SN]", ErrorMessage = "Use S - Sim ou N - Não")]
        public string TributaIPI { get; set; }

        public double? AliquotaIPI { get; set; }

        [MaxLength(1)]
        [RegularExpression("[SN]", ErrorMessage = "Use S - Sim ou N - Não")]
        public string GrupoDaMontadora { get; set; }

        public string DepartamentoOrigem { get; set; }

        public string Valorizacao { get; set; }

        [MaxLength(1)]
        [RegularExpression("[SN]", ErrorMessage = "Use S - Sim ou N - Não")]
        public string ItemEmPromocao { get; set; }

        [MaxLength(1)]
        [RegularExpression("[SN]", ErrorMessage = "Use S - Sim ou N - Não")]
        public string CanceladoFabrica { get; set; }

        [MaxLength(1)]
        [RegularExpression("[SN]", ErrorMessage = "Use S - Sim ou N - Não")]
        public string SubstituidoRalretor { get; set; }

        [MaxLength(1)]
        [RegularExpression("[SN]", ErrorMessage = "Use S - Sim ou N - Não")]
        public string SubstituidoCitroenTordavik { get; set; }

        public int CodigoCor { get; set; }

        public string DescricaoCor { get; set; }
        
        [MaxLength(4)]
        public string Marca { get; set; }

        [MaxLength(40)]
        public string NomeMarca { get; set; }

        public int GrupoPeca { get; set; }

        public string DescricaoGrupoPeca { get; set; }

        public double? PrecoPolitica1 { get; set; }

        public double? PrecoPolitica2 { get; set; }

        public double? PrecoPolitica3 { get; set; }

        public double? PrecoPolitica4 { get; set; }

        public double? PoliticaMaisIPI { get; set; }

        public double? ValorIPI { get; set; }

        public string Localizacao { get; set; }

        public string ClassificacaoABCSubstituto { get; set; }

        public string ClassificacaoXYZSubstituto { get; set; }

        public string ItemEstoquePubAlternativo { get; set; }

        public string Fornecedor { get; set; }

        public string LoteEconomico { get; set; }

        public char? IconeDsh { get; set; }

        public char? ItemCoringa { get; set; }

        /// <summary>
        /// Raw image bytes, which common JSON serializers write as a Base64 string.
        /// </summary>
        public byte[] Imagem { get; set; }

        public string TordavoIdProduto { get; set; }

        /// <summary>
        /// Computed each time it is read, from TordavoIdProduto and the available quantity. That
        /// quantity is double, and the cast turns it into decimal with null kept as null. Setting
        /// either source changes this value; it has no setter of its own.
        /// </summary>
        public EnumSemaforoTordavo SemaforoCatalogo => SemaforoTordavo.SelecionaSemaforoTordavo(TordavoIdProduto, (decimal?)QuantidadeDisponivel);

        /// <summary>
        /// Holds the catalog product object on its own, and SemaforoCatalogo does not read it.
        /// </summary>
        public TordavoProduto ProdutoTordavo { get; set; }

        public long PosicaoFiscal { get; set; }

        public double? QtdCws { get; set; }

        public string CodigoReferenciaFabrica { get; set; }

        public double? CustoReposicao { get; set; }

        /// <summary>
        /// Range passes null, so a missing factor is valid. Any value below 0 or above
        /// 99999999999.99 fails.
        /// </summary>
        [Range(0, 99999999999.99)]
        public double? FatorGarantiaScania { get; set; }
    }
}
