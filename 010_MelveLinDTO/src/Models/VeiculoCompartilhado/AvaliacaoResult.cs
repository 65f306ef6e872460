/*
 * Extends VeiAvaliacaoModel with a long set of model, price, tax and code fields, each tagged with
 * a column name. Required and MaxLength are checked only when a validator runs, such as
 * Validator.TryValidateObject or MVC model binding, not on assignment, so setting an overlong
 * string throws nothing. Nullable types mark values that may be absent; the non-nullable ones read
 * as zero when unset.
 */
using MelveLin.Utils;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    /// <summary>
    /// Every field below is added to those of VeiAvaliacaoModel, so an instance can be passed
    /// wherever a VeiAvaliacaoModel is expected.
    /// </summary>
    public class AvaliacaoResult : VeiAvaliacaoModel
    {
        /// <summary>
        /// CorInterna carries no attributes, so validation accepts null, empty or any length, and
        /// unlike the rest it has no column name tag.
        /// </summary>
        public string CorInterna { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only strings by default, and MaxLength(7)
        /// rejects eight or more characters; for example "ABCDEFGH" fails while "ABCDEFG" passes.
        /// </summary>
        [Required]
        [MaxLength(7)]
        [Column("MODELO_SERVICO")]
        public string ModeloServico { get; set; }

        /// <summary>
        /// Required on a non-nullable int can never fail, because the value is never null; an unset
        /// Familia validates as 0.
        /// </summary>
        [Required]
        [Column("FAMILIA")]
        public int Familia { get; set; }

        /// <summary>
        /// Formula must be non-blank and at most 10 characters; an empty string passes MaxLength
        /// and fails only on Required.
        /// </summary>
        [Required]
        [MaxLength(10)]
        [Column("FORMULA")]
        public string Formula { get; set; }

        [Required]
        [MaxLength(100)]
        [Column("DES_MODELO")]
        public string DesModelo { get; set; }

        /// <summary>
        /// As with Familia, Required cannot reject anything here; CotaAtribuicao and
        /// PercentualLucro both default to zero when absent.
        /// </summary>
        [Required]
        [Column("COTA_ATRIBUICAO")]
        public int CotaAtribuicao { get; set; }

        [Required]
        [Column("PERCENTUAL_LUCRO")]
        public double PercentualLucro { get; set; }

        /// <summary>
        /// From here on no property is Required; nullable numerics let a missing column stay null
        /// instead of collapsing to 0.
        /// </summary>
        [Column("PRECO_PUBLICO")]
        public double? PrecoPublico { get; set; }

        [Column("PRECO_REPOSICAO")]
        public double? PrecoReposicao { get; set; }

        [Column("VAL_SEGURO")]
        public double? ValSeguro { get; set; }

        [Column("CUSTO")]
        public double? Custo { get; set; }

        [Column("FRETE_VENDA")]
        public double? FreteVenda { get; set; }

        [Column("PRECO_INDEXADO")]
        public double? PrecoIndexado { get; set; }

        [Column("MODELO_SIGA")]
        public int? ModeloSiga { get; set; }

        [Column("VALOR_REVISAO")]
        public double? ValorRevisao { get; set; }

        /// <summary>
        /// ValWeb is decimal while neighbouring prices are double, so arithmetic mixing them needs
        /// an explicit cast, because C# has no implicit conversion between the two.
        /// </summary>
        [Column("VAL_WEB")]
        public decimal? ValWeb { get; set; }

        [Column("TRIBUTA_VEICULO")]
        public int? TributaVeiculo { get; set; }

        [Column("TRIBUTA_OPCIONAIS")]
        public int? TributaOpcionais { get; set; }

        [Column("TRIBUTA_FRETE")]
        public int? TributaFrete { get; set; }

        [Column("TRIBUTA_SEGURO")]
        public int? TributaSeguro { get; set; }

        /// <summary>
        /// OcultarRegistro is a nullable char, so it holds a single character or null; its allowed
        /// values are not constrained here.
        /// </summary>
        [Column("OCULTAR_REGISTRO")]
        public char? OcultarRegistro { get; set; }

        [Column("DESCONTO_MAXIMO")]
        public double? DescontoMaximo { get; set; }

        /// <summary>
        /// MaxLength ignores null, so an optional string like Subsidio passes validation when null
        /// but fails at 11 characters.
        /// </summary>
        [MaxLength(10)]
        [Column("SUBSIDIO")]
        public string Subsidio { get; set; }

        [Column("PRAZO_GARANTIA")]
        public int? PrazoGarantia { get; set; }

        [MaxLength(10)]
        [Column("MOLICAR")]
        public string Molicar { get; set; }

        [Column("POSICAO_FISCAL")]
        public long? PosicaoFiscal { get; set; }

        [Column("TIPO_RENAVAM")]
        public int? TipoRenavam { get; set; }

        [Column("ESPECIE_RENAVAM")]
        public int? EspecieRenavam { get; set; }

        [Column("MODELO_RENAVAM")]
        public int? ModeloRenavam { get; set; }

        [MaxLength(10)]
        [Column("DESCRICAO_PADRAO")]
        public string DescricaoPadrao { get; set; }

        [MaxLength(30)]
        [Column("CODIGO_ENGENHARIA_H3S")]
        public string CodigoEngenhariaH3s { get; set; }

        [Column("CODIGO_ESTOQUEVEIC_MMC")]
        public int? CodigoEstoqueveicMmc { get; set; }

        [MaxLength(30)]
        [Column("ID_VERSAO_H3S")]
        public string IdVersaoH3s { get; set; }

        /// <summary>
        /// The three VAL_PINTURA amounts are decimal, unlike most of the double prices above.
        /// </summary>
        [Column("VAL_PINTURA_M")]
        public decimal? ValPinturaM { get; set; }

        [Column("VAL_PINTURA_P")]
        public decimal? ValPinturaP { get; set; }

        [Column("VAL_PINTURA_E")]
        public decimal? ValPinturaE { get; set; }

        [Column("ESPECIE_RENAVAM_IMPORT")]
        public int? EspecieRenavamImport { get; set; }

        [Column("TIPO_RENAVAM_IMPORT")]
        public int? TipoRenavamImport { get; set; }

        [Column("MODELO_RENAVAM_IMPORT")]
        public int? ModeloRenavamImport { get; set; }

        [Column("GERA_DETALHE_NFE")]
        public char? GeraDetalheNfe { get; set; }

        [Column("MARCA_VEICULO")]
        public int? MarcaVeiculo { get; set; }

        [Column("MODELO_VEICULO")]
        public int? ModeloVeiculo { get; set; }

        [Column("VERSAO_VEICULO")]
        public int? VersaoVeiculo { get; set; }

        [Column("VAL_PREVISTO_MANUTENCAO")]
        public decimal? ValPrevistoManutencao { get; set; }

        [Column("MODELO_FVA_VW")]
        public int? ModeloFvaVw { get; set; }

        [Column("INATIVO")]
        public char? Inativo { get; set; }

        [Column("LOTACAO")]
        public int? Lotacao { get; set; }

        [Column("PRECO_MINIMO_COMERCIALIZACAO")]
        public decimal? PrecoMinimoComercializacao { get; set; }

        [MaxLength(20)]
        [Column("CODIGO_GSA")]
        public string CodigoGsa { get; set; }

        [Column("PRECO_DEFICIENTE")]
        public double? PrecoDeficiente { get; set; }

        [Column("PESO_LIQUIDO")]
        public int? PesoLiquido { get; set; }

        [Column("PESO_BRUTO")]
        public int? PesoBruto { get; set; }

        /// <summary>
        /// Cmkg, DistEixo and Cm3 are strings with short limits of 9, 4 and 4, so numeric-looking
        /// values must be sent as text.
        /// </summary>
        [MaxLength(9)]
        [Column("CMKG")]
        public string Cmkg { get; set; }

        [MaxLength(4)]
        [Column("DIST_EIXO")]
        public string DistEixo { get; set; }

        [Column("COND_VIN")]
        public char? CondVin { get; set; }

        [MaxLength(4)]
        [Column("CM3")]
        public string Cm3 { get; set; }

        [MaxLength(15)]
        [Column("MODELO_MONTADORA")]
        public string ModeloMontadora { get; set; }

        [MaxLength(10)]
        [Column("CODIGO_FINAME")]
        public string CodigoFiname { get; set; }

        [MaxLength(15)]
        [Column("VERSAO_MONTADORA")]
        public string VersaoMontadora { get; set; }

        [Column("PER_PRECO_MINIMO")]
        public double? PerPrecoMinimo { get; set; }

        /// <summary>
        /// DtaVigenciaPrecos is the only date field; being DateTime?, it keeps null distinct from
        /// DateTime.MinValue.
        /// </summary>
        [Column("DTA_VIGENCIA_PRECOS")]
        public DateTime? DtaVigenciaPrecos { get; set; }

        [MaxLength(150)]
        [Column("MODELO_RENNOTIA")]
        public string ModeloRennotia { get; set; }

        [MaxLength(30)]
        [Column("CODIGO_MODELO_MYHONDA")]
        public string CodigoModeloMyhonda { get; set; }

        [MaxLength(30)]
        [Column("CODIGO_VERSAO_MYHONDA")]
        public string CodigoVersaoMyhonda { get; set; }

        [Column("ID_ICARROS")]
        public int? IdIcarros { get; set; }

        [MaxLength(20)]
        [Column("ID_PRODUTO_LANRERIA")]
        public string IdProdutoLanreria { get; set; }

        [MaxLength(3)]
        [Column("MODELO_SEMI_CLARO")]
        public string ModeloSemiClaro { get; set; }

        [Column("ID_TIPO_VEICULO_DRARORO")]
        public long? IdTipoVeiculoDraroro { get; set; }

        [MaxLength(3)]
        [Column("COD_MODELO_DRABETIX")]
        public string CodModeloDrabetix { get; set; }

        [MaxLength(2)]
        [Column("COD_MOTOR")]
        public string CodMotor { get; set; }

        [MaxLength(40)]
        [Column("DES_MOTOR")]
        public string DesMotor { get; set; }

        [MaxLength(21)]
        [Column("MODELO_KATASHIKI")]
        public string ModeloKatashiki { get; set; }

        [MaxLength(20)]
        [Column("MODELO_SUFIXO")]
        public string ModeloSufixo { get; set; }

        [MaxLength(2)]
        [Column("SERIE_CODE")]
        public string SerieCode { get; set; }

        [MaxLength(255)]
        [Column("SERIE_NAME")]
        public string SerieName { get; set; }

        [Column("LINE_CODE")]
        public long? LineCode { get; set; }

        [MaxLength(40)]
        [Column("LINE_NAME")]
        public string LineName { get; set; }

        [MaxLength(20)]
        [Column("LEGACY_COMMERCIAL_SUFFIX")]
        public string LegacyCommercialSuffix { get; set; }

        [MaxLength(40)]
        [Column("ALIAS")]
        public string Alias { get; set; }

        /// <summary>
        /// BuildYear and ModelYear have no Range attribute, unlike AnoFabricacao in VeiPedidoModel,
        /// so 0 or negative years validate.
        /// </summary>
        [Column("BUILD_YEAR")]
        public int? BuildYear { get; set; }

        [Column("MODEL_YEAR")]
        public int? ModelYear { get; set; }

        [MaxLength(3)]
        [Column("VEHICLE_TYPE")]
        public string VehicleType { get; set; }

        [Column("DOORS_NUMBER")]
        public int? DoorsNumber { get; set; }

        [Column("CYLINDERS")]
        public int? Cylinders { get; set; }

        [Column("PASSENGERS_NUMBER")]
        public int? PassengersNumber { get; set; }

        /// <summary>
        /// CnpjBilling is stored as long?, so leading zeros of the number are not kept and must be
        /// restored by formatting on output.
        /// </summary>
        [Column("CNPJ_BILLING")]
        public long? CnpjBilling { get; set; }

        /// <summary>
        /// IpiRate is a double? with no range check, so any value, including a negative one, passes
        /// validation.
        /// </summary>
        [Column("IPI_RATE")]
        public double? IpiRate { get; set; }

        [Column("POWER")]
        public long? Power { get; set; }

        [Column("ENGINE_DISPLACEMENT")]
        public long? EngineDisplacement { get; set; }

        [Column("ORIGIN")]
        public int? Origin { get; set; }

        [Column("FIRST_REVIEW_TERM")]
        public int? FirstReviewTerm { get; set; }

        [Column("FIRSTREVIEWKM")]
        public int? Firstreviewkm { get; set; }

        [MaxLength(40)]
        [Column("MODELO_SELROZO")]
        public string ModeloSelrozo { get; set; }

        [Column("INATIVO_VENDAS_SELROZO")]
        public char? InativoVendasSelrozo { get; set; }

        [Column("CHECKLISTID")]
        public int? Checklistid { get; set; }

        /// <summary>
        /// ModeloPsa is the last added field; like the other optional strings, null passes and 31
        /// characters fail.
        /// </summary>
        [MaxLength(30)]
        [Column("MODELO_PSA")]
        public string ModeloPsa { get; set; }
    }
}
