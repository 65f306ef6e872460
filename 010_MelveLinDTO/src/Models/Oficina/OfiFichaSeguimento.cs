/*
 * Holds one record as a flat set of settable properties, each tied to a database column name
 * through the Column attribute from DataAnnotations.Schema. Many properties are also limited by
 * DataAnnotations validation attributes: MaxLength for string length, Required for mandatory
 * values, Range for numeric bounds, and RegularExpression for single-character S/N flags. There is
 * no logic of its own, so these checks only run when something such as Validator or a framework's
 * model validation evaluates the attributes. Nullable value types mark columns that may hold no
 * value, and null passes every check here except Required.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Every property has a plain public getter and setter, so code can assign any value, including
    /// ones the attributes would reject; only an explicit validation pass reports those.
    /// </summary>
    public class OfiFichaSeguimento : OfiFichaSeguimentoBaseModel
    {
        /// <summary>
        /// Not Required, so null passes; MaxLength ignores null and only rejects strings longer
        /// than seven characters, so an empty string passes and an eight-character value fails.
        /// </summary>
        [MaxLength(7)]
        [Column("PLACA")]
        public string Placa { get; set; }

        /// <summary>
        /// This property has no Column attribute, so a mapper that honours Column falls back to its
        /// own naming convention here, commonly the property name. Required rejects null, empty and
        /// whitespace-only strings because AllowEmptyStrings defaults to false.
        /// </summary>
        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }

        /// <summary>
        /// An int can never be null, so Required is always met, even by the default 0; the
        /// effective bound is Range, inclusive on both ends, so 2023 passes while 10000 or -1 fails
        /// with the given message.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ANO_FABRICACAO")]
        public int AnoFabricacao { get; set; }

        /// <summary>
        /// Same checks as AnoFabricacao, each validated on its own; nothing here compares the two
        /// years, so AnoModelo earlier than AnoFabricacao still validates.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ANO_MODELO")]
        public int AnoModelo { get; set; }

        /// <summary>
        /// Both checks apply: null or blank text fails Required, and an eleven-character value
        /// fails MaxLength(10).
        /// </summary>
        [Required]
        [MaxLength(10)]
        [Column("COR")]
        public string Cor { get; set; }

        /// <summary>
        /// Required but with no MaxLength, so any non-blank string passes validation whatever its
        /// length.
        /// </summary>
        [Required]
        [Column("TIPO_VEICULO")]
        public string TipoVeiculo { get; set; }

        /// <summary>
        /// Same rule as TipoVeiculo: it must be non-blank, and validation sets no length limit.
        /// </summary>
        [Required]
        [Column("COMBUSTIVEL")]
        public string Combustivel { get; set; }

        /// <summary>
        /// Nullable with no Range, so null and any int, including negative values, pass validation.
        /// </summary>
        [Column("KM_MEDIA")]
        public int? KmMedia { get; set; }

        /// <summary>
        /// Neither Required nor nullable: an unset value stays 0, which lies inside 0 to 999, so a
        /// new object passes this check; 1000 fails.
        /// </summary>
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("CATEGORIA")]
        public int Categoria { get; set; }

        /// <summary>
        /// The upper bound 999999 admits six digits; 1000000 fails. As with Categoria, the default
        /// 0 passes.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Accepts 0 to 99 inclusive, so 100 fails with the two-digit message.
        /// </summary>
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Column("CEP_PLACA")]
        public int? CepPlaca { get; set; }

        [MaxLength(20)]
        [Column("VERSAO")]
        public string Versao { get; set; }

        [MaxLength(21)]
        [Column("MOTOR")]
        public string Motor { get; set; }

        [MaxLength(35)]
        [Column("IDENTIFICACAO")]
        public string Identificacao { get; set; }

        [MaxLength(20)]
        [Column("COD_FROTA")]
        public string CodFrota { get; set; }

        [MaxLength(10)]
        [Column("CERTIFICADO")]
        public string Certificado { get; set; }

        [MaxLength(10)]
        [Column("COR_CARRETA")]
        public string CorCarreta { get; set; }

        /// <summary>
        /// The DateTime? properties in this class carry no validation attribute, so null stands for
        /// no date and any DateTime value passes.
        /// </summary>
        [Column("DTA_FATURA_FAB")]
        public DateTime? DtaFaturaFab { get; set; }

        [Column("DTA_VENDA")]
        public DateTime? DtaVenda { get; set; }

        [Column("DTA_ENTREGA")]
        public DateTime? DtaEntrega { get; set; }

        [MaxLength(30)]
        [Column("PNEUS")]
        public string Pneus { get; set; }

        [MaxLength(40)]
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }

        [MaxLength(11)]
        [Column("RENAVAM")]
        public string Renavam { get; set; }

        [MaxLength(4)]
        [Column("ACABAMENTO")]
        public string Acabamento { get; set; }

        [MaxLength(18)]
        [Column("GUIA_IMPORTACAO")]
        public string GuiaImportacao { get; set; }

        [Column("DTA_GUIA_IMPORTACAO")]
        public DateTime? DtaGuiaImportacao { get; set; }

        [MaxLength(15)]
        [Column("DOC_IMPORTACAO")]
        public string DocImportacao { get; set; }

        [Column("DTA_IMPORTACAO")]
        public DateTime? DtaImportacao { get; set; }

        [MaxLength(20)]
        [Column("PAIS_ORIGEM")]
        public string PaisOrigem { get; set; }

        [MaxLength(17)]
        [Column("CHASSI_PAIS_ORIGEM")]
        public string ChassiPaisOrigem { get; set; }

        [MaxLength(3)]
        [Column("MOTORIZACAO")]
        public string Motorizacao { get; set; }

        [Column("PORTAS")]
        public int? Portas { get; set; }

        /// <summary>
        /// Unlike most strings here, this one has no MaxLength, so validation puts no limit on its
        /// length.
        /// </summary>
        [Column("LISTA_NEGRA")]
        public string ListaNegra { get; set; }

        [MaxLength(10)]
        [Column("PACOTE")]
        public string Pacote { get; set; }

        [MaxLength(20)]
        [Column("CABINA")]
        public string Cabina { get; set; }

        [MaxLength(30)]
        [Column("DIFERENCIAL")]
        public string Diferencial { get; set; }

        [MaxLength(20)]
        [Column("CAMBIO")]
        public string Cambio { get; set; }

        [MaxLength(20)]
        [Column("COD_CHAVE")]
        public string CodChave { get; set; }

        [MaxLength(10)]
        [Column("CILINDRADA")]
        public string Cilindrada { get; set; }

        [Column("TIPO_PINTURA")]
        public string TipoPintura { get; set; }

        [MaxLength(10)]
        [Column("MOLICAR")]
        public string Molicar { get; set; }

        [Column("KM_MEDIA_ANTERIOR")]
        public int? KmMediaAnterior { get; set; }

        [Column("NRO_CRV")]
        public long? NroCrv { get; set; }

        [Column("DTA_PRIMEIRA_VENDA")]
        public DateTime? DtaPrimeiraVenda { get; set; }

        [Column("SEGUIMENTO")]
        public int? Seguimento { get; set; }

        /// <summary>
        /// A double holds binary floating point, so a base-10 amount such as 0.1 is only
        /// approximated; PesoLiquido and PesoBruto below use decimal, which keeps base-10 digits
        /// exactly.
        /// </summary>
        [Column("VALOR_ABRIRAZODO")]
        public double? ValorAbrirazodo { get; set; }

        /// <summary>
        /// A nullable char with no RegularExpression, so any single character or null passes;
        /// compare the properties further down that only accept S or N.
        /// </summary>
        [Column("ONUS")]
        public char? Onus { get; set; }

        [Column("TIPO_FROTA")]
        public int? TipoFrota { get; set; }

        [Column("CAMINHOES_MODELO")]
        public long? CaminhoesModelo { get; set; }

        [Column("CAMINHOES_CARGA")]
        public long? CaminhoesCarga { get; set; }

        [Column("CAMINHOES_PBT")]
        public long? CaminhoesPbt { get; set; }

        [Column("CAMINHOES_CONFIGURACAO")]
        public long? CaminhoesConfiguracao { get; set; }

        [Column("CAMINHOES_CARROCERIA")]
        public long? CaminhoesCarroceria { get; set; }

        [Column("CAMINHOES_TIPO_CARROCERIA")]
        public long? CaminhoesTipoCarroceria { get; set; }

        [Column("PESO_LIQUIDO")]
        public decimal? PesoLiquido { get; set; }

        [Column("PESO_BRUTO")]
        public decimal? PesoBruto { get; set; }

        [MaxLength(9)]
        [Column("NUMERO_SERIE")]
        public string NumeroSerie { get; set; }

        [MaxLength(4)]
        [Column("DIST_EIXO")]
        public string DistEixo { get; set; }

        [Column("COND_VIN")]
        public char? CondVin { get; set; }

        [MaxLength(4)]
        [Column("CM3")]
        public string Cm3 { get; set; }

        /// <summary>
        /// No pattern restricts this char, so any character is accepted on validation; nothing in
        /// this class interprets it.
        /// </summary>
        [Column("EXCLUIDO")]
        public char? Excluido { get; set; }

        [MaxLength(20)]
        [Column("NUMERO_DUT")]
        public string NumeroDut { get; set; }

        [Column("VEICULO_TEST_DRIVE")]
        public char? VeiculoTestDrive { get; set; }

        [Column("DURACAO_TEST_DRIVE")]
        public int? DuracaoTestDrive { get; set; }

        [MaxLength(8)]
        [Column("POTENCIA_MOTOR")]
        public string PotenciaMotor { get; set; }

        [MaxLength(20)]
        [Column("RODADO_TRASEIRO")]
        public string RodadoTraseiro { get; set; }

        /// <summary>
        /// Allows up to 240 characters, while RodadoTraseiro above allows 20, so a 50-character
        /// value passes here but fails there.
        /// </summary>
        [MaxLength(240)]
        [Column("RODADO_DIANTEIRO")]
        public string RodadoDianteiro { get; set; }

        [MaxLength(20)]
        [Column("SERIE_EIXO_DIANTEIRO")]
        public string SerieEixoDianteiro { get; set; }

        [MaxLength(20)]
        [Column("SERIE_EIXO_TRASEIRO")]
        public string SerieEixoTraseiro { get; set; }

        [MaxLength(20)]
        [Column("SERIE_EIXO_TRANSMISSAO")]
        public string SerieEixoTransmissao { get; set; }

        [MaxLength(20)]
        [Column("TIPO_TRACAO")]
        public string TipoTracao { get; set; }

        [MaxLength(60)]
        [Column("MUNICIPIO_DESEMBARACO")]
        public string MunicipioDesembaraco { get; set; }

        [MaxLength(2)]
        [Column("UF_DESEMBARACO")]
        public string UfDesembaraco { get; set; }

        [Column("COD_EXPORTADOR")]
        public int? CodExportador { get; set; }

        [Column("EDICAO")]
        public char? Edicao { get; set; }

        [Column("DTA_PRODUCAO")]
        public DateTime? DtaProducao { get; set; }

        [MaxLength(20)]
        [Column("ALARME")]
        public string Alarme { get; set; }

        [MaxLength(20)]
        [Column("IMOBILIZADOR")]
        public string Imobilizador { get; set; }

        [MaxLength(20)]
        [Column("RADIO")]
        public string Radio { get; set; }

        /// <summary>
        /// The ? annotation only changes compile-time nullability analysis when nullable reference
        /// types are on. At validation time MaxLength still skips null, so string and string?
        /// properties are checked the same way.
        /// </summary>
        [MaxLength(3)]
        [Column("DETALHAMENTO_ENGENHARIA")]
        public string? DetalhamentoEngenharia { get; set; }

        [Column("DTA_ATUALIZACAO_KM")]
        public DateTime? DtaAtualizacaoKm { get; set; }

        [Column("KM_ATUAL")]
        public int? KmAtual { get; set; }

        [Column("TIPO_PERIODICO")]
        public char? TipoPeriodico { get; set; }

        [Column("GRUPO_MANUTENCAO")]
        public int? GrupoManutencao { get; set; }

        [Column("NFE_NUMERO_ADICAO")]
        public int? NfeNumeroAdicao { get; set; }

        [Column("NFE_SEQ_ADICAO")]
        public int? NfeSeqAdicao { get; set; }

        [Column("TIPO_RENAVAM")]
        public int? TipoRenavam { get; set; }

        [Column("ESPECIE_RENAVAM")]
        public int? EspecieRenavam { get; set; }

        [Column("MODELO_RENAVAM")]
        public int? ModeloRenavam { get; set; }

        [Column("TIPO_USO")]
        public int? TipoUso { get; set; }

        [Column("DTA_ULT_AGENDA_PERIODO_TROCA")]
        public DateTime? DtaUltAgendaPeriodoTroca { get; set; }

        /// <summary>
        /// Each EQ_ property from here on is an optional string of at most 30 characters; a
        /// 31-character value fails MaxLength.
        /// </summary>
        [MaxLength(30)]
        [Column("EQ_CONTROLADOR")]
        public string? EqControlador { get; set; }

        [MaxLength(30)]
        [Column("EQ_TRANSFERENCIA")]
        public string? EqTransferencia { get; set; }

        [MaxLength(30)]
        [Column("EQ_TURBO")]
        public string? EqTurbo { get; set; }

        [MaxLength(30)]
        [Column("EQ_POTENCIA_RPM")]
        public string? EqPotenciaRpm { get; set; }

        [MaxLength(30)]
        [Column("EQ_BOMBA_INJETORA")]
        public string? EqBombaInjetora { get; set; }

        [MaxLength(30)]
        [Column("EQ_SO_CPL")]
        public string? EqSoCpl { get; set; }

        [MaxLength(30)]
        [Column("EQ_SERIE_GERADOR")]
        public string? EqSerieGerador { get; set; }

        [MaxLength(30)]
        [Column("EQ_POTENCIA_TENSAO")]
        public string? EqPotenciaTensao { get; set; }

        [MaxLength(30)]
        [Column("EQ_REGIME_OPERACAO")]
        public string? EqRegimeOperacao { get; set; }

        [MaxLength(30)]
        [Column("EQ_GARANTIA")]
        public string? EqGarantia { get; set; }

        [MaxLength(30)]
        [Column("EQ_STARTUP")]
        public string? EqStartup { get; set; }

        [MaxLength(30)]
        [Column("EQ_FILTRO_AR")]
        public string? EqFiltroAr { get; set; }

        [MaxLength(30)]
        [Column("EQ_FILTRO_LUBRIFICANTE")]
        public string? EqFiltroLubrificante { get; set; }

        [MaxLength(30)]
        [Column("EQ_FILTRO_COMBUSTIVEL")]
        public string? EqFiltroCombustivel { get; set; }

        [MaxLength(30)]
        [Column("EQ_FILTRO_DAGUA")]
        public string? EqFiltroDagua { get; set; }

        [MaxLength(30)]
        [Column("EQ_ENTREGA_STARTUP")]
        public string? EqEntregaStartup { get; set; }

        [MaxLength(30)]
        [Column("EQ_SERIE_MODELO")]
        public string? EqSerieModelo { get; set; }

        [MaxLength(30)]
        [Column("EQ_MOTOR")]
        public string? EqMotor { get; set; }

        /// <summary>
        /// Nullable double with no Range, so null, negative and fractional values all pass.
        /// </summary>
        [Column("CMKG")]
        public double? Cmkg { get; set; }

        [Column("DTA_FIM_GARANTIA")]
        public DateTime? DtaFimGarantia { get; set; }

        [Column("DTA_GARANTIA_USADO")]
        public DateTime? DtaGarantiaUsado { get; set; }

        [Column("TIPO_TRANSMISSAO")]
        public int? TipoTransmissao { get; set; }

        [Column("DIF_KM_REVISAO")]
        public int? DifKmRevisao { get; set; }

        [Column("DTA_ULTIMA_REVISAO")]
        public DateTime? DtaUltimaRevisao { get; set; }

        [Column("QTD_MESES_ULTIMA_REVISAO")]
        public int? QtdMesesUltimaRevisao { get; set; }

        [Column("ID_CAMBIO_ICARROS")]
        public int? IdCambioIcarros { get; set; }

        /// <summary>
        /// RegularExpressionAttribute converts the char to a string and requires the whole string
        /// to match, so only 'S' or 'N' pass. Lowercase 's' or 'X' fails with the message, and null
        /// is skipped and passes.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "N -> Não  S -> Sim")]
        [Column("REVISAO_ANTECIPADA")]
        public char? RevisaoAntecipada { get; set; }

        /// <summary>
        /// Validated independently of RevisaoAntecipada, so text here passes even when the flag is
        /// 'N' or null; the limit is 500 characters.
        /// </summary>
        [MaxLength(500)]
        [Column("OBS_REVISAO_ANTECIPADA")]
        public string ObsRevisaoAntecipada { get; set; }

        /// <summary>
        /// Same S/N rule. This flag and DtaEnviadoDatalake are separate properties, and nothing
        /// here sets the date when the flag changes.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "N -> Não  S -> Sim")]
        [Column("ENVIADO_DATALAKE")]
        public char? EnviadoDatalake { get; set; }

        [Column("DTA_ENVIADO_DATALAKE")]
        public DateTime? DtaEnviadoDatalake { get; set; }

        [MaxLength(25)]
        [Column("RENAULT_MOTOR")]
        public string RenaultMotor { get; set; }

        [MaxLength(20)]
        [Column("RENAULT_OPCIONAL_REL")]
        public string RenaultOpcionalRel { get; set; }

        /// <summary>
        /// Has the same seven-character limit as Placa, so any value that passes validation in
        /// Placa also fits here.
        /// </summary>
        [MaxLength(7)]
        [Column("PLACA_ANTERIOR")]
        public string PlacaAnterior { get; set; }

        /// <summary>
        /// Same S/N pattern: 'S', 'N' or null pass, and any other character fails.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "N -> Não  S -> Sim")]
        [Column("SPMC")]
        public char? Spmc { get; set; }

        [MaxLength(10)]
        [Column("NUMERO_OPR_PSA")]
        public string NumeroOprPsa { get; set; }

        /// <summary>
        /// VeiculoBlindado and VeiculoModificado each use the S/N pattern and are checked
        /// separately, so any combination of the two passes.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "N -> Não  S -> Sim")]
        [Column("VEICULO_BLINDADO")]
        public char? VeiculoBlindado { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "N -> Não  S -> Sim")]
        [Column("VEICULO_MODIFICADO")]
        public char? VeiculoModificado { get; set; }

        [Column("DTA_EMPLACAMENTO")]
        public DateTime? DtaEmplacamento { get; set; }

        [MaxLength(22)]
        [Column("BIN_VEICULO_ELETRICO")]
        public string BinVeiculoEletrico { get; set; }

        [MaxLength(10)]
        [Column("COR_INTERNA")]
        public string CorInterna { get; set; }

        [MaxLength(20)]
        [Column("CODIGO_SEMI_CLARO")]
        public string CodigoSemiClaro { get; set; }

        [MaxLength(100)]
        [Column("LINK_URL_CAPA")]
        public string LinkUrlCapa { get; set; }

        /// <summary>
        /// A nullable char with no pattern, so any character is accepted, unlike the S/N flags
        /// above.
        /// </summary>
        [Column("RALRETOR_PROFESSIONAL")]
        public char? RalretorProfessional { get; set; }

        [MaxLength(10)]
        [Column("TIPO_LOG_LOC_PR")]
        public string TipoLogLocPr { get; set; }

        [MaxLength(60)]
        [Column("LOG_LOC_PREST")]
        public string LogLocPrest { get; set; }

        /// <summary>
        /// Stored as a nullable long with no Range, so null and any long value pass.
        /// </summary>
        [Column("NUM_END_LOC_PREST")]
        public long? NumEndLocPrest { get; set; }

        [MaxLength(60)]
        [Column("COMPL_END_LOC_PREST")]
        public string ComplEndLocPrest { get; set; }

        [MaxLength(60)]
        [Column("BAIRRO_LOC_PREST")]
        public string BairroLocPrest { get; set; }

        [MaxLength(60)]
        [Column("MUN_LOC_PREST")]
        public string MunLocPrest { get; set; }

        /// <summary>
        /// MaxLength is only an upper bound: one or two characters pass, three fail, and null or
        /// empty also pass since there is no Required.
        /// </summary>
        [MaxLength(2)]
        [Column("SIGLA_UF_LOC_PREST")]
        public string SiglaUfLocPrest { get; set; }

        [Column("CEP_END_LOC_PREST")]
        public int? CepEndLocPrest { get; set; }

        [MaxLength(20)]
        [Column("TIPO_CRV")]
        public string TipoCrv { get; set; }

        [MaxLength(20)]
        [Column("COD_SEG_CRV")]
        public string CodSegCrv { get; set; }

        [Column("ID_RENAVE")]
        public long? IdRenave { get; set; }

        [MaxLength(2)]
        [Column("UF_EMPLACAMENTO")]
        public string UfEmplacamento { get; set; }

        [Column("VAL_DOCUMENTACAO")]
        public double? ValDocumentacao { get; set; }

        [Column("VEI_INACABADO")]
        public char? VeiInacabado { get; set; }

        /// <summary>
        /// Held as text of at most 15 characters rather than a number, so the digits stay exactly
        /// as entered, including leading zeros.
        /// </summary>
        [MaxLength(15)]
        [Column("COD_EAN_GTIN")]
        public string CodEanGtin { get; set; }

        [MaxLength(15)]
        [Column("COD_EAN_TRIB_GTIN")]
        public string CodEanTribGtin { get; set; }

        [Column("DTA_ENVIO_SCANIA")]
        public DateTime? DtaEnvioScania { get; set; }

        [Column("SCA_TIPO_PRODUTO")]
        public int? ScaTipoProduto { get; set; }

        /// <summary>
        /// This and the four string? properties after it have no MaxLength, so validation sets no
        /// length limit on any of them.
        /// </summary>
        [Column("VINCULADO_CATALOGO")]
        public string? VinculadoCatalogo { get; set; }

        [Column("FAMILIA_VEICULO_RENNOTIA")]
        public string? FamiliaVeiculoRennotia { get; set; }

        [Column("SERIE_VEICULO_RENNOTIA")]
        public string? SerieVeiculoRennotia { get; set; }

        [Column("MODELO_VEICULO_RENNOTIA")]
        public string? ModeloVeiculoRennotia { get; set; }

        [Column("COR_VEICULO_RENNOTIA")]
        public string? CorVeiculoRennotia { get; set; }
    }
}
