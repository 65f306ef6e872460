/*
 * Describes one full vehicle model record by extending VeiModeloBaseModel with every further
 * column, each property tied to its column name through Column. DataAnnotations attributes carry
 * the input rules: Required on the first six fields, MaxLength on many strings and Range on two
 * small integer codes. Nullable types mark columns that may hold no value, and VeiModeloFAAModel
 * builds on this class by adding revenda prices.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiModeloCompletoModel : VeiModeloBaseModel
    {
        /// <summary>
        /// Required rejects null and, by default, empty or whitespace strings, and MaxLength(7)
        /// rejects an eight-character code, so both checks must pass.
        /// </summary>
        [Required, MaxLength(7)]
        [Column("MODELO_SERVICO")]
        public string ModeloServico { get; set; }

        /// <summary>
        /// Range bounds are inclusive: 0 and 999 pass, while 1000 or -1 fails with the given
        /// message.
        /// </summary>
        [Required, Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("FAMILIA")]
        public int Familia { get; set; }

        /// <summary>
        /// Formula is a string of up to 10 characters here, whereas VeiModeloScaniaBaseModel
        /// declares an int Formula, so moving a value between them needs a conversion.
        /// </summary>
        [Required, MaxLength(10)]
        [Column("FORMULA")]
        public string Formula { get; set; }
        
        /// <summary>
        /// MaxLength(100) is the longest limit among the required fields.
        /// </summary>
        [Required, MaxLength(100)]
        [Column("DES_MODELO")]
        public string DesModelo { get; set; }

        /// <summary>
        /// Same inclusive 0 to 999 range as Familia, so a four-digit value such as 1200 is
        /// rejected.
        /// </summary>
        [Required, Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("COTA_ATRIBUICAO")]
        public int CotaAtribuicao { get; set; }

        /// <summary>
        /// Non-nullable double: an unset value reads as 0, and fractions such as 12.5 are kept,
        /// unlike the int PercentualLucro of VeiModeloScaniaBaseModel.
        /// </summary>
        [Required]
        [Column("PERCENTUAL_LUCRO")]
        public double PercentualLucro { get; set; }

        /// <summary>
        /// Prices and costs from here use double?, while ValWeb, the paint values and several later
        /// amounts use decimal?, so arithmetic mixing the two needs explicit casts.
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
        /// Flags such as this, GeraDetalheNfe, Inativo, CondVin and InativoVendasSelrozo are char?:
        /// one character or null, with no attribute limiting which characters are allowed.
        /// </summary>
        [Column("OCULTAR_REGISTRO")]
        public char? OcultarRegistro { get; set; }

        [Column("DESCONTO_MAXIMO")]
        public double? DescontoMaximo { get; set; }

        /// <summary>
        /// MaxLength treats null as valid, so optional strings like this may be omitted and are
        /// only checked for length when present.
        /// </summary>
        [MaxLength(10)]
        [Column("SUBSIDIO")]
        public string Subsidio { get; set; }

        [Column("PRAZO_GARANTIA")]
        public int? PrazoGarantia { get; set; }

        [Column("MODELO_WEBMOTORS")]
        public int? ModeloWebmotors { get; set; }

        [MaxLength(10)]
        [Column("MOLICAR")]
        public string Molicar { get; set; }

        /// <summary>
        /// Declared long? rather than int?, so values beyond the int range of about 2.1 billion
        /// fit.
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
        /// Held as a string of at most 11 characters, so leading zeros survive, whereas the TIPO,
        /// ESPECIE and MODELO Renavam columns above are int?.
        /// </summary>
        [MaxLength(11)]
        [Column("RENAVAM")]
        public string Renavam { get; set; }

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
        /// The three paint values are decimal?; VeiModeloFAAModel adds a non-nullable decimal
        /// revenda counterpart for each.
        /// </summary>
        [Column("VAL_PINTURA_M")]
        public decimal? ValPinturaM { get; set; }

        [Column("VAL_PINTURA_P")]
        public decimal? ValPinturaP { get; set; }

        [Column("VAL_PINTURA_E")]
        public decimal? ValPinturaE { get; set; }

        /// <summary>
        /// The import variants mirror the three Renavam integer columns above with the same int?
        /// type.
        /// </summary>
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

        /// <summary>
        /// This minimum price is decimal?, whereas PerPrecoMinimo further down is double?, so
        /// combining them needs a cast.
        /// </summary>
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
        /// The only date column in the class; it holds null when no value is present.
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

        /// <summary>
        /// Another long? column, like LineCode, Power and EngineDisplacement, for values that may
        /// exceed int.
        /// </summary>
        [Column("ID_TIPO_VEICULO_DRARORO")]
        public long? IdTipoVeiculoDraroro { get; set; }

        [MaxLength(10)]
        [Column("COD_FIPE")]
        public string CodFipe { get; set; }

        [MaxLength(3)]
        [Column("COD_MODELO_DRABETIX")]
        public string CodModeloDrabetix { get; set; }

        [MaxLength(2)]
        [Column("COD_MOTOR")]
        public string CodMotor { get; set; }

        [MaxLength(40)]
        [Column("DES_MOTOR")]
        public string DesMotor { get; set; }

        [Column("COMBUSTIVEL")]
        public int? Combustivel { get; set; }

        /// <summary>
        /// Maps the same MODELO_KATASHIKI column that BuscaModeloRequest filters on, with codes
        /// capped at 21 characters here.
        /// </summary>
        [MaxLength(21)]
        [Column("MODELO_KATASHIKI")]
        public string ModeloKatashiki { get; set; }

        [MaxLength(20)]
        [Column("MODELO_SUFIXO")]
        public string ModeloSufixo { get; set; }

        [MaxLength(2)]
        [Column("SERIE_CODE")]
        public string SerieCode { get; set; }

        /// <summary>
        /// MaxLength(255) is the widest limit set in this class.
        /// </summary>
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
        /// BUILD_YEAR and MODEL_YEAR are the columns BuscaModeloRequest exposes as AnoFabricacao
        /// and AnoModelo; both sides use int?.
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
        /// A 14-digit CNPJ does not fit in an int but fits in long?; as a number it keeps no
        /// leading zeros, so 0123 would be held as 123.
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

        [Column("FIRSTREVIEWKM")]
        public int? Firstreviewkm { get; set; }

        /// <summary>
        /// Shares the MODELO_SELROZO column that BuscaModeloRequest exposes as
        /// ModeloVeiculoSelrozo, capped here at 40 characters.
        /// </summary>
        [MaxLength(40)]
        [Column("MODELO_SELROZO")]
        public string ModeloSelrozo { get; set; }

        [Column("INATIVO_VENDAS_SELROZO")]
        public char? InativoVendasSelrozo { get; set; }

        [Column("CHECKLISTID")]
        public int? Checklistid { get; set; }

        [MaxLength(30)]
        [Column("MODELO_PSA")]
        public string ModeloPsa { get; set; }

        /// <summary>
        /// These Scania and Drabetix text columns carry no MaxLength, so length is limited only by
        /// the database.
        /// </summary>
        [Column("DES_MARCA_SCANIA")]
        public string DesMarcaScania { get; set; }

        /// <summary>
        /// Same Scania property names and types as VeiModeloScaniaModel, so the values can be
        /// copied across by name.
        /// </summary>
        [Column("MOD_RESUMIDO_SCANIA")]
        public string ModResumidoScania { get; set; }

        [Column("POT_SCANIA")]
        public string PotScania { get; set; }

        [Column("TRACAO_SCANIA")]
        public string TracaoScania { get; set; }

        [Column("DES_CHASSI_SCANIA")]
        public string DesChassiScania { get; set; }

        [Column("CLAS_MODELO_SCANIA")]
        public string ClasModeloScania { get; set; }

        [Column("CD_FIPE_RIM_DRABETIX")]
        public string CdFipeRimDrabetix { get; set; }

        /// <summary>
        /// Kept as text, unlike the int? ModelYear above, so any numeric use needs parsing.
        /// </summary>
        [Column("ANO_MODELO_RIM_DRABETIX")]
        public string AnoModeloRimDrabetix { get; set; }

        /// <summary>
        /// Only decimal among the Drabetix fields; null when not informed.
        /// </summary>
        [Column("PRECO_MEDIO_RIM_DRABETIX")]
        public decimal? PrecoMedioRimDrabetix { get; set; }
    }
}
