/*
 * Describes one vehicle record as a flat set of properties. Each property is tied by a Column
 * attribute to a column name, and many are also checked by Required and MaxLength data
 * annotations. The base class carries only Chassi and the derived class adds every other field, so
 * validating or mapping an OfiFichaSeguimentoModel covers Chassi along with the rest. Nothing here
 * runs logic: values are only held, and the limits take effect only when a validator or mapper
 * reads the attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    /// <summary>
    /// Holds Chassi alone, so code that needs only that key can take this type and still accept an
    /// OfiFichaSeguimentoModel instance.
    /// </summary>
    public class OfiFichaSeguimentoBaseModel
    {
        /// <summary>
        /// Required on a string rejects null, empty and whitespace-only values by default.
        /// MaxLength(17) then rejects anything longer, so an 18-character chassi fails while 17
        /// passes.
        /// </summary>
        [Required]
        [MaxLength(17)]
        [Column("CHASSI")]
        public string Chassi { get; set; }
    }

    public class OfiFichaSeguimentoModel : OfiFichaSeguimentoBaseModel
    {
        /// <summary>
        /// Optional: a null Placa passes, because MaxLength does not check null values. An
        /// 8-character plate fails.
        /// </summary>
        [MaxLength(7)]
        [Column("PLACA")]
        public string Placa{ get; set; }

        [Required]
        [MaxLength(20)]
        [Column("MODELO")]
        public string Modelo{ get; set; }

        /// <summary>
        /// Required on a non-nullable int is always satisfied, because the default 0 is not null.
        /// An AnoFabricacao that was never set therefore arrives as 0 instead of failing
        /// validation.
        /// </summary>
        [Required]
        [Column("ANO_FABRICACAO")]
        public int AnoFabricacao{ get; set; }

        [Required]
        [Column("ANO_MODELO")]
        public int AnoModelo{ get; set; }

        [Required]
        [MaxLength(10)]
        [Column("COR")]
        public string Cor{ get; set; }

        /// <summary>
        /// TipoVeiculo is a non-nullable char, so Required never fails here. An unset value is '\0'
        /// and passes.
        /// </summary>
        [Required]
        [Column("TIPO_VEICULO")]
        public Char TipoVeiculo{ get; set; }

        /// <summary>
        /// Unlike TipoVeiculo, Combustivel is nullable, so Required does reject a null here.
        /// </summary>
        [Required]
        [Column("COMBUSTIVEL")]
        public Char? Combustivel{ get; set; }

        /// <summary>
        /// Being nullable, KmMedia can tell "no value" (null) apart from a recorded 0.
        /// </summary>
        [Column("KM_MEDIA")]
        public Int32? KmMedia { get; set; }

        /// <summary>
        /// Categoria, Empresa and Revenda behave like the year fields: Required cannot catch a
        /// missing value, which shows up as 0.
        /// </summary>
        [Required]
        [Column("CATEGORIA")]
        public Int32 Categoria { get; set; }

        [Required]
        [Column("EMPRESA")]
        public Int32 Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public Int32 Revenda { get; set; }

        /// <summary>
        /// Stored as an int, so leading zeros are lost. A postal code written 01310100 is held as
        /// 1310100 and must be padded back to eight digits for display.
        /// </summary>
        [Column("CEP_PLACA")]
        public Int32? CepPlaca { get; set; }

        [MaxLength(20)]
        [Column("VERSAO")]
        public string Versao{ get; set; }

        [MaxLength(21)]
        [Column("MOTOR")]
        public string Motor{ get; set; }

        [MaxLength(35)]
        [Column("IDENTIFICACAO")]
        public string Identificacao{ get; set; }

        [MaxLength(20)]
        [Column("COD_FROTA")]
        public string CodFrota{ get; set; }

        [MaxLength(10)]
        [Column("CERTIFICADO")]
        public string Certificado{ get; set; }

        [MaxLength(10)]
        [Column("COR_CARRETA")]
        public string CorCarreta{ get; set; }

        /// <summary>
        /// The date fields are nullable, so null marks a date that was never filled in. No range is
        /// enforced on them.
        /// </summary>
        [Column("DTA_FATURA_FAB")]
        public DateTime? DtaFaturaFab { get; set; }

        [Column("DTA_VENDA")]
        public DateTime? DtaVenda { get; set; }

        [Column("DTA_ENTREGA")]
        public DateTime? DtaEntrega { get; set; }

        [MaxLength(30)]
        [Column("PNEUS")]
        public string Pneus{ get; set; }

        /// <summary>
        /// Observacao holds at most 40 characters; longer notes fail MaxLength instead of being cut
        /// short.
        /// </summary>
        [MaxLength(40)]
        [Column("OBSERVACAO")]
        public string Observacao{ get; set; }

        /// <summary>
        /// As a string, Renavam keeps any leading zeros, unlike the Int32 postal code fields. At
        /// most 11 characters are allowed.
        /// </summary>
        [MaxLength(11)]
        [Column("RENAVAM")]
        public string Renavam{ get; set; }

        [MaxLength(4)]
        [Column("ACABAMENTO")]
        public string Acabamento{ get; set; }

        [MaxLength(18)]
        [Column("GUIA_IMPORTACAO")]
        public string GuiaImportacao{ get; set; }

        [Column("DTA_GUIA_IMPORTACAO")]
        public DateTime? DtaGuiaImportacao { get; set; }

        [MaxLength(15)]
        [Column("DOC_IMPORTACAO")]
        public string DocImportacao{ get; set; }

        [Column("DTA_IMPORTACAO")]
        public DateTime? DtaImportacao { get; set; }

        [MaxLength(20)]
        [Column("PAIS_ORIGEM")]
        public string PaisOrigem{ get; set; }

        [MaxLength(17)]
        [Column("CHASSI_PAIS_ORIGEM")]
        public string ChassiPaisOrigem{ get; set; }

        [MaxLength(3)]
        [Column("MOTORIZACAO")]
        public string Motorizacao { get; set; }

        [Column("PORTAS")]
        public Int32? Portas { get; set; }

        /// <summary>
        /// The single-character flags accept any char or null. No attribute restricts them to a
        /// fixed set of values.
        /// </summary>
        [Column("LISTA_NEGRA")]
        public Char? ListaNegra { get; set; }

        [MaxLength(10)]
        [Column("PACOTE")]
        public string Pacote{ get; set; }

        [MaxLength(20)]
        [Column("CABINA")]
        public string Cabina{ get; set; }

        [MaxLength(30)]
        [Column("DIFERENCIAL")]
        public string Diferencial{ get; set; }

        [MaxLength(20)]
        [Column("CAMBIO")]
        public string Cambio{ get; set; }

        [MaxLength(20)]
        [Column("COD_CHAVE")]
        public string CodChave{ get; set; }

        [MaxLength(10)]
        [Column("CILINDRADA")]
        public string Cilindrada{ get; set; }

        [Column("TIPO_PINTURA")]
        public Char? TipoPintura { get; set; }

        [MaxLength(10)]
        [Column("MOLICAR")]
        public string Molicar{ get; set; }

        [Column("KM_MEDIA_ANTERIOR")]
        public Int32? KmMediaAnterior { get; set; }

        /// <summary>
        /// NroCrv is a long, so it can hold values beyond Int32's 2,147,483,647 limit, up to about
        /// 9.2 × 10^18.
        /// </summary>
        [Column("NRO_CRV")]
        public long? NroCrv { get; set; }

        [Column("DTA_PRIMEIRA_VENDA")]
        public DateTime? DtaPrimeiraVenda { get; set; }

        [Column("SEGUIMENTO")]
        public Int32? Seguimento { get; set; }

        /// <summary>
        /// Double is binary floating point, so amounts such as 0.1 are stored approximately.
        /// PesoLiquido and PesoBruto use decimal, which keeps such base-10 values exact.
        /// </summary>
        [Column("VALOR_ABRIRAZODO")]
        public Double? ValorAbrirazodo { get; set; }

        [Column("ONUS")]
        public Char? Onus { get; set; }

        /// <summary>
        /// The CAMINHOES_* and TIPO_FROTA values are nullable longs with no range attribute, so any
        /// 64-bit value or null is accepted.
        /// </summary>
        [Column("TIPO_FROTA")]
        public long? TipoFrota { get; set; }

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
        public string NumeroSerie{ get; set; }

        [MaxLength(4)]
        [Column("DIST_EIXO")]
        public string DistEixo{ get; set; }

        [Column("COND_VIN")]
        public Char? CondVin { get; set; }

        [MaxLength(4)]
        [Column("CM3")]
        public string Cm3{ get; set; }

        [Column("EXCLUIDO")]
        public Char? Excluido { get; set; }

        [MaxLength(20)]
        [Column("NUMERO_DUT")]
        public string NumeroDut{ get; set; }

        [Column("VEICULO_TEST_DRIVE")]
        public Char? VeiculoTestDrive { get; set; }

        [Column("DURACAO_TEST_DRIVE")]
        public Int32? DuracaoTestDrive { get; set; }

        [MaxLength(8)]
        [Column("POTENCIA_MOTOR")]
        public string PotenciaMotor{ get; set; }

        [MaxLength(20)]
        [Column("RODADO_TRASEIRO")]
        public string RodadoTraseiro{ get; set; }

        /// <summary>
        /// RodadoDianteiro allows 240 characters while RodadoTraseiro allows 20. Each limit is
        /// checked on its own.
        /// </summary>
        [MaxLength(240)]
        [Column("RODADO_DIANTEIRO")]
        public string RodadoDianteiro{ get; set; }

        [MaxLength(20)]
        [Column("SERIE_EIXO_DIANTEIRO")]
        public string SerieEixoDianteiro{ get; set; }

        [MaxLength(20)]
        [Column("SERIE_EIXO_TRASEIRO")]
        public string SerieEixoTraseiro{ get; set; }

        [MaxLength(20)]
        [Column("SERIE_EIXO_TRANSMISSAO")]
        public string SerieEixoTransmissao{ get; set; }

        [MaxLength(20)]
        [Column("TIPO_TRACAO")]
        public string TipoTracao{ get; set; }

        [MaxLength(60)]
        [Column("MUNICIPIO_DESEMBARACO")]
        public string MunicipioDesembaraco{ get; set; }

        /// <summary>
        /// MaxLength sets only an upper bound, so a one-character UfDesembaraco passes and a
        /// three-character one fails.
        /// </summary>
        [MaxLength(2)]
        [Column("UF_DESEMBARACO")]
        public string UfDesembaraco{ get; set; }

        [Column("COD_EXPORTADOR")]
        public Int32? CodExportador { get; set; }

        [Column("EDICAO")]
        public Char? Edicao { get; set; }

        [Column("DTA_PRODUCAO")]
        public DateTime? DtaProducao { get; set; }

        [MaxLength(20)]
        [Column("ALARME")]
        public string Alarme{ get; set; }

        [MaxLength(20)]
        [Column("IMOBILIZADOR")]
        public string Imobilizador{ get; set; }

        [MaxLength(20)]
        [Column("RADIO")]
        public string Radio{ get; set; }

        [MaxLength(3)]
        [Column("DETALHAMENTO_ENGENHARIA")]
        public string DetalhamentoEngenharia{ get; set; }

        [Column("DTA_ATUALIZACAO_KM")]
        public DateTime? DtaAtualizacaoKm { get; set; }

        [Column("KM_ATUAL")]
        public Int32? KmAtual { get; set; }

        [Column("TIPO_PERIODICO")]
        public Char? TipoPeriodico { get; set; }

        [Column("GRUPO_MANUTENCAO")]
        public Int32? GrupoManutencao { get; set; }

        [Column("NFE_NUMERO_ADICAO")]
        public Int32? NfeNumeroAdicao { get; set; }

        [Column("NFE_SEQ_ADICAO")]
        public Int32? NfeSeqAdicao { get; set; }

        [Column("TIPO_RENAVAM")]
        public Int32? TipoRenavam { get; set; }

        [Column("ESPECIE_RENAVAM")]
        public Int32? EspecieRenavam { get; set; }

        [Column("MODELO_RENAVAM")]
        public Int32? ModeloRenavam { get; set; }

        [Column("TIPO_USO")]
        public Int32? TipoUso { get; set; }

        [Column("DTA_ULT_AGENDA_PERIODO_TROCA")]
        public DateTime? DtaUltAgendaPeriodoTroca { get; set; }

        /// <summary>
        /// All EQ_* text fields share a 30-character limit and are optional.
        /// </summary>
        [MaxLength(30)]
        [Column("EQ_CONTROLADOR")]
        public string EqControlador{ get; set; }

        [MaxLength(30)]
        [Column("EQ_TRANSFERENCIA")]
        public string EqTransferencia{ get; set; }

        [MaxLength(30)]
        [Column("EQ_TURBO")]
        public string EqTurbo{ get; set; }

        [MaxLength(30)]
        [Column("EQ_POTENCIA_RPM")]
        public string EqPotenciaRpm{ get; set; }

        [MaxLength(30)]
        [Column("EQ_BOMBA_INJETORA")]
        public string EqBombaInjetora{ get; set; }

        [MaxLength(30)]
        [Column("EQ_SO_CPL")]
        public string EqSoCpl{ get; set; }

        [MaxLength(30)]
        [Column("EQ_SERIE_GERADOR")]
        public string EqSerieGerador{ get; set; }

        [MaxLength(30)]
        [Column("EQ_POTENCIA_TENSAO")]
        public string EqPotenciaTensao{ get; set; }

        [MaxLength(30)]
        [Column("EQ_REGIME_OPERACAO")]
        public string EqRegimeOperacao{ get; set; }

        [MaxLength(30)]
        [Column("EQ_GARANTIA")]
        public string EqGarantia{ get; set; }

        [MaxLength(30)]
        [Column("EQ_STARTUP")]
        public string EqStartup{ get; set; }

        [MaxLength(30)]
        [Column("EQ_FILTRO_AR")]
        public string EqFiltroAr{ get; set; }

        [MaxLength(30)]
        [Column("EQ_FILTRO_LUBRIFICANTE")]
        public string EqFiltroLubrificante{ get; set; }

        [MaxLength(30)]
        [Column("EQ_FILTRO_COMBUSTIVEL")]
        public string EqFiltroCombustivel{ get; set; }

        [MaxLength(30)]
        [Column("EQ_FILTRO_DAGUA")]
        public string EqFiltroDagua{ get; set; }

        [MaxLength(30)]
        [Column("EQ_ENTREGA_STARTUP")]
        public string EqEntregaStartup{ get; set; }

        [MaxLength(30)]
        [Column("EQ_SERIE_MODELO")]
        public string EqSerieModelo{ get; set; }

        [MaxLength(30)]
        [Column("EQ_MOTOR")]
        public string EqMotor{ get; set; }

        /// <summary>
        /// Cmkg is a nullable decimal without precision or range attributes. Any value that fits in
        /// decimal is accepted.
        /// </summary>
        [Column("CMKG")]
        public decimal? Cmkg { get; set; }

        [Column("DTA_FIM_GARANTIA")]
        public DateTime? DtaFimGarantia { get; set; }

        [Column("DTA_GARANTIA_USADO")]
        public DateTime? DtaGarantiaUsado { get; set; }

        [Column("TIPO_TRANSMISSAO")]
        public Int32? TipoTransmissao { get; set; }

        [Column("DIF_KM_REVISAO")]
        public Int32? DifKmRevisao { get; set; }

        [Column("DTA_ULTIMA_REVISAO")]
        public DateTime? DtaUltimaRevisao { get; set; }

        [Column("QTD_MESES_ULTIMA_REVISAO")]
        public Int32? QtdMesesUltimaRevisao { get; set; }

        [Column("ID_CAMBIO_ICARROS")]
        public Int32? IdCambioIcarros { get; set; }

        [Column("REVISAO_ANTECIPADA")]
        public Char? RevisaoAntecipada { get; set; }

        /// <summary>
        /// At 500 characters, ObsRevisaoAntecipada has the largest length limit in the class.
        /// </summary>
        [MaxLength(500)]
        [Column("OBS_REVISAO_ANTECIPADA")]
        public string ObsRevisaoAntecipada{ get; set; }

        /// <summary>
        /// EnviadoDatalake and DtaEnviadoDatalake are independent properties. Nothing here keeps
        /// the flag and its date consistent with each other.
        /// </summary>
        [Column("ENVIADO_DATALAKE")]
        public Char? EnviadoDatalake { get; set; }

        [Column("DTA_ENVIADO_DATALAKE")]
        public DateTime? DtaEnviadoDatalake { get; set; }

        [MaxLength(25)]
        [Column("RENAULT_MOTOR")]
        public string RenaultMotor{ get; set; }

        [MaxLength(20)]
        [Column("RENAULT_OPCIONAL_REL")]
        public string RenaultOpcionalRel{ get; set; }

        /// <summary>
        /// PlacaAnterior uses the same 7-character limit as Placa.
        /// </summary>
        [MaxLength(7)]
        [Column("PLACA_ANTERIOR")]
        public string PlacaAnterior{ get; set; }

        [Column("SPMC")]
        public Char? Spmc { get; set; }

        [MaxLength(10)]
        [Column("NUMERO_OPR_PSA")]
        public string NumeroOprPsa{ get; set; }

        [Column("VEICULO_BLINDADO")]
        public Char? VeiculoBlindado { get; set; }

        [Column("VEICULO_MODIFICADO")]
        public Char? VeiculoModificado { get; set; }

        [Column("DTA_EMPLACAMENTO")]
        public DateTime? DtaEmplacamento { get; set; }

        [MaxLength(22)]
        [Column("BIN_VEICULO_ELETRICO")]
        public string BinVeiculoEletrico{ get; set; }

        [MaxLength(10)]
        [Column("COR_INTERNA")]
        public string CorInterna{ get; set; }

        [MaxLength(20)]
        [Column("CODIGO_SEMI_CLARO")]
        public string CodigoSemiClaro{ get; set; }

        /// <summary>
        /// LinkUrlCapa is only length-checked at 100 characters. It is not validated as a URL.
        /// </summary>
        [MaxLength(100)]
        [Column("LINK_URL_CAPA")]
        public string LinkUrlCapa{ get; set; }

        [Column("RALRETOR_PROFESSIONAL")]
        public Char? RalretorProfessional { get; set; }

        [MaxLength(10)]
        [Column("TIPO_LOG_LOC_PR")]
        public string TipoLogLocPr{ get; set; }

        [MaxLength(60)]
        [Column("LOG_LOC_PREST")]
        public string LogLocPrest{ get; set; }

        /// <summary>
        /// NumEndLocPrest is numeric, so text with letters such as "12A" cannot be stored in it.
        /// </summary>
        [Column("NUM_END_LOC_PREST")]
        public Int64? NumEndLocPrest { get; set; }

        [MaxLength(60)]
        [Column("COMPL_END_LOC_PREST")]
        public string ComplEndLocPrest{ get; set; }

        [MaxLength(60)]
        [Column("BAIRRO_LOC_PREST")]
        public string BairroLocPrest{ get; set; }

        [MaxLength(60)]
        [Column("MUN_LOC_PREST")]
        public string MunLocPrest{ get; set; }

        /// <summary>
        /// Like UfDesembaraco, this two-letter field sets only a maximum length.
        /// </summary>
        [MaxLength(2)]
        [Column("SIGLA_UF_LOC_PREST")]
        public string SiglaUfLocPrest{ get; set; }

        /// <summary>
        /// Like CepPlaca, this postal code is an int and drops leading zeros, so 04567000 is held
        /// as 4567000.
        /// </summary>
        [Column("CEP_END_LOC_PREST")]
        public Int32? CepEndLocPrest { get; set; }
    }
}
