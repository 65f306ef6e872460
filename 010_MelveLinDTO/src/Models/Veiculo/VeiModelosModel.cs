/*
 * Describes one vehicle model row, and each property is mapped to a named column by a Column
 * attribute. Only the first six properties are Required; the rest are nullable value types or
 * strings, so a row may leave them out. MaxLength and Range set what a data-annotations validator
 * accepts, and the chosen double, decimal, long and char types fix how each value is held in
 * memory. VeiModeloKatashikiModel repeats the katashiki, suffix and year fields, but with
 * non-nullable years.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo;

public class VeiModelosModel
{
  /// <summary>
  /// By default Required rejects null, empty and whitespace-only strings, and MaxLength(7) rejects
  /// anything over seven characters; neither check runs until a validator is invoked on the object.
  /// </summary>
  [Required, MaxLength(7), Column("MODELO_SERVICO")]
  public string ModeloServico { get; set; }
  /// <summary>
  /// Range(0, 999) accepts 0 through 999 inclusive, so 1000 or -1 fails with the message, which
  /// says the field may have at most three digits. Required cannot fail on a non-nullable int, so
  /// an unset Familia is 0 and passes.
  /// </summary>
  [Required, Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos"), Column("FAMILIA")]
  public int Familia { get; set; }
  [Required, MaxLength(10), Column("FORMULA")]
  public string Formula { get; set; }
  [Required, MaxLength(100), Column("DES_MODELO")]
  public string DesModelo { get; set; }
  [Required, Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos"), Column("COTA_ATRIBUICAO")]
  public int CotaAtribuicao { get; set; }
  /// <summary>
  /// A non-nullable double always has a value, so an omitted percentage arrives as 0 and passes
  /// Required, and no Range bounds it.
  /// </summary>
  [Required, Column("PERCENTUAL_LUCRO")]
  public double PercentualLucro { get; set; }
  /// <summary>
  /// No property from here on is Required, so null stays valid; value types are nullable so an
  /// absent column can be held as null instead of 0.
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
  /// ValWeb is decimal? while the prices around it are double?; C# has no implicit conversion
  /// between the two, so arithmetic that mixes them needs an explicit cast.
  /// </summary>
  [Column("VAL_WEB")]
  public decimal? ValWeb { get; set; }
  [Column("CATEGORIA_VEICULO")]
  public int? CategoriaVeiculo { get; set; }
  [Column("TRIBUTA_VEICULO")]
  public int? TributaVeiculo { get; set; }
  [Column("TRIBUTA_OPCIONAIS")]
  public int? TributaOpcionais { get; set; }
  [Column("TRIBUTA_FRETE")]
  public int? TributaFrete { get; set; }
  [Column("TRIBUTA_SEGURO")]
  public int? TributaSeguro { get; set; }
  /// <summary>
  /// A single-character flag held as char?; null means no value was set and is distinct from every
  /// character.
  /// </summary>
  [Column("OCULTAR_REGISTRO")]
  public char? OcultarRegistro { get; set; }
  [Column("DESCONTO_MAXIMO")]
  public double? DescontoMaximo { get; set; }
  /// <summary>
  /// MaxLength counts characters and lets null through, so an omitted Subsidio passes while an
  /// 11-character value fails.
  /// </summary>
  [MaxLength(10), Column("SUBSIDIO")]
  public string Subsidio { get; set; }
  [Column("PRAZO_GARANTIA")]
  public int? PrazoGarantia { get; set; }
  [Column("MODELO_WEBMOTORS")]
  public int? ModeloWebmotors { get; set; }
  [MaxLength(10), Column("MOLICAR")]
  public string Molicar { get; set; }
  /// <summary>
  /// Held as long?, so a numeric code loses any leading zeros: digits 00123 stored here read back
  /// as 123.
  /// </summary>
  [Column("POSICAO_FISCAL")]
  public long? PosicaoFiscal { get; set; }
  [Column("VERSAO_WEBMOTORS")]
  public int? VersaoWebmotors { get; set; }
  [Column("TIPO_RENAVAM")]
  public int? TipoRenavam { get; set; }
  [Column("ESPECIE_RENAVAM")]
  public int? EspecieRenavam { get; set; }
  [Column("MODELO_RENAVAM")]
  public int? ModeloRenavam { get; set; }
  /// <summary>
  /// Kept as a string capped at 11 characters, so leading zeros survive, unlike the long? codes
  /// such as PosicaoFiscal.
  /// </summary>
  [MaxLength(11), Column("RENAVAM")]
  public string Renavam { get; set; }
  [MaxLength(10), Column("DESCRICAO_PADRAO")]
  public string DescricaoPadrao { get; set; }
  [MaxLength(30), Column("CODIGO_ENGENHARIA_H3S")]
  public string CodigoEngenhariaH3s { get; set; }
  [Column("CODIGO_ESTOQUEVEIC_MMC")]
  public int? CodigoEstoqueveicMmc { get; set; }
  [MaxLength(30), Column("ID_VERSAO_H3S")]
  public string IdVersaoH3s { get; set; }
  /// <summary>
  /// These three values are decimal?, not double? like most prices, so decimal fractions such as
  /// 0.1 are held exactly.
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
  [MaxLength(20), Column("CODIGO_GSA")]
  public string CodigoGsa { get; set; }
  [Column("PRECO_DEFICIENTE")]
  public double? PrecoDeficiente { get; set; }
  [Column("PESO_LIQUIDO")]
  public int? PesoLiquido { get; set; }
  [Column("PESO_BRUTO")]
  public int? PesoBruto { get; set; }
  /// <summary>
  /// Cmkg, DistEixo and Cm3 are strings capped at 9, 4 and 4 characters, so they compare as text
  /// rather than numbers, and a 5-character DistEixo fails validation.
  /// </summary>
  [MaxLength(9), Column("CMKG")]
  public string Cmkg { get; set; }
  [MaxLength(4), Column("DIST_EIXO")]
  public string DistEixo { get; set; }
  [Column("COND_VIN")]
  public char? CondVin { get; set; }
  [MaxLength(4), Column("CM3")]
  public string Cm3 { get; set; }
  [MaxLength(15), Column("MODELO_MONTADORA")]
  public string ModeloMontadora { get; set; }
  [MaxLength(10), Column("CODIGO_FINAME")]
  public string CodigoFiname { get; set; }
  [MaxLength(15), Column("VERSAO_MONTADORA")]
  public string VersaoMontadora { get; set; }
  [Column("PER_PRECO_MINIMO")]
  public double? PerPrecoMinimo { get; set; }
  /// <summary>
  /// DateTime? holds no UTC offset, so this model does not fix which time zone the value refers to.
  /// </summary>
  [Column("DTA_VIGENCIA_PRECOS")]
  public DateTime? DtaVigenciaPrecos { get; set; }
  [MaxLength(150), Column("MODELO_RENNOTIA")]
  public string ModeloRennotia { get; set; }
  [MaxLength(30), Column("CODIGO_MODELO_MYHONDA")]
  public string CodigoModeloMyhonda { get; set; }
  [MaxLength(30), Column("CODIGO_VERSAO_MYHONDA")]
  public string CodigoVersaoMyhonda { get; set; }
  [Column("ID_ICARROS")]
  public int? IdIcarros { get; set; }
  [MaxLength(20), Column("ID_PRODUTO_LANRERIA")]
  public string IdProdutoLanreria { get; set; }
  [MaxLength(3), Column("MODELO_SEMI_CLARO")]
  public string ModeloSemiClaro { get; set; }
  [Column("ID_TIPO_VEICULO_DRARORO")]
  public long? IdTipoVeiculoDraroro { get; set; }
  [MaxLength(10), Column("COD_FIPE")]
  public string CodFipe { get; set; }
  [MaxLength(3), Column("COD_MODELO_DRABETIX")]
  public string CodModeloDrabetix { get; set; }
  [MaxLength(2), Column("COD_MOTOR")]
  public string CodMotor { get; set; }
  [MaxLength(40), Column("DES_MOTOR")]
  public string DesMotor { get; set; }
  [Column("COMBUSTIVEL")]
  public int? Combustivel { get; set; }
  [MaxLength(21), Column("MODELO_KATASHIKI")]
  public string ModeloKatashiki { get; set; }
  [MaxLength(20), Column("MODELO_SUFIXO")]
  public string ModeloSufixo { get; set; }
  [MaxLength(2), Column("SERIE_CODE")]
  public string SerieCode { get; set; }
  [MaxLength(255), Column("SERIE_NAME")]
  public string SerieName { get; set; }
  [Column("LINE_CODE")]
  public long? LineCode { get; set; }
  [MaxLength(40), Column("LINE_NAME")]
  public string LineName { get; set; }
  [MaxLength(20), Column("LEGACY_COMMERCIAL_SUFFIX")]
  public string LegacyCommercialSuffix { get; set; }
  [MaxLength(40), Column("ALIAS")]
  public string Alias { get; set; }
  /// <summary>
  /// These years are nullable here, but VeiModeloKatashikiModel holds them as plain int, so copying
  /// across needs a null check or GetValueOrDefault, which yields 0 for null.
  /// </summary>
  [Column("BUILD_YEAR")]
  public int? BuildYear { get; set; }
  [Column("MODEL_YEAR")]
  public int? ModelYear { get; set; }
  [MaxLength(3), Column("VEHICLE_TYPE")]
  public string VehicleType { get; set; }
  [Column("DOORS_NUMBER")]
  public int? DoorsNumber { get; set; }
  [Column("CYLINDERS")]
  public int? Cylinders { get; set; }
  [Column("PASSENGERS_NUMBER")]
  public int? PassengersNumber { get; set; }
  /// <summary>
  /// A CNPJ has 14 digits, and a long drops leading zeros, so showing or comparing it against a
  /// formatted CNPJ needs padding, for example ToString("D14").
  /// </summary>
  [Column("CNPJ_BILLING")]
  public long? CnpjBilling { get; set; }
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
  /// <summary>
  /// The column name comes from the Column attribute and not from the property, so Firstreviewkm
  /// maps to FIRSTREVIEWKM, which has no underscores, unlike FIRST_REVIEW_TERM above.
  /// </summary>
  [Column("FIRSTREVIEWKM")]
  public int? Firstreviewkm { get; set; }
  [MaxLength(40), Column("MODELO_SELROZO")]
  public string ModeloSelrozo { get; set; }
  [Column("INATIVO_VENDAS_SELROZO")]
  public char? InativoVendasSelrozo { get; set; }
  [Column("CHECKLISTID")]
  public int? Checklistid { get; set; }
  [MaxLength(30), Column("MODELO_PSA")]
  public string ModeloPsa { get; set; }
  [MaxLength(20), Column("DES_MARCA_SCANIA")]
  public string DesMarcaScania { get; set; }
  [MaxLength(50), Column("MOD_RESUMIDO_SCANIA")]
  public string ModResumidoScania { get; set; }
  [MaxLength(20), Column("POT_SCANIA")]
  public string PotScania { get; set; }
  [MaxLength(10), Column("TRACAO_SCANIA")]
  public string TracaoScania { get; set; }
  [MaxLength(20), Column("DES_CHASSI_SCANIA")]
  public string DesChassiScania { get; set; }
  [MaxLength(20), Column("CLAS_MODELO_SCANIA")]
  public string ClasModeloScania { get; set; }
  [MaxLength(12), Column("CD_FIPE_RIM_DRABETIX")]
  public string CdFipeRimDrabetix { get; set; }
  /// <summary>
  /// Text capped at two characters, so non-numeric content passes validation and only length is
  /// checked.
  /// </summary>
  [MaxLength(2), Column("ANO_MODELO_RIM_DRABETIX")]
  public string AnoModeloRimDrabetix { get; set; }
  /// <summary>
  /// A nullable decimal with no Range, so a validator accepts negative values here just as it does
  /// for the other unbounded money columns.
  /// </summary>
  [Column("PRECO_MEDIO_RIM_DRABETIX")]
  public decimal? PrecoMedioRimDrabetix { get; set; }

}
