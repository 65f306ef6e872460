/*
 * Reads one vehicle's tracking record from table OFI_FICHA_SEGUIMENTO by chassis and maps it onto
 * an OfiFichaSeguimento object. The column list is kept in a public constant so other code can
 * reuse the same projection. ObterFichaSeguimento appends its own FROM and WHERE text to that
 * list. It then hands the SQL and a bind-parameter object to the DbContext inherited from
 * BaseModulo. Either constructor can be used, but DbContext has to be available before the query
 * runs.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    public class OfiFichaSeguimentoVeiculoModulo : BaseModulo
    {

        /// <summary>
        /// Every column is qualified with the FichaSeguimento alias and renamed from UPPER_SNAKE to
        /// PascalCase, for example DTA_VENDA becomes DtaVenda, so result columns come back under
        /// those names; a new column should follow the same pattern. The string ends with a space
        /// so that text appended directly after it does not merge into the last alias.
        /// </summary>
        public const string SQL_SELECT_OFI_FICHA_SEGUIMENTO = @"SELECT FichaSeguimento.CHASSI Chassi
        , FichaSeguimento.PLACA Placa
        , FichaSeguimento.MODELO Modelo
        , FichaSeguimento.ANO_FABRICACAO AnoFabricacao
        , FichaSeguimento.ANO_MODELO AnoModelo
        , FichaSeguimento.COR Cor
        , FichaSeguimento.TIPO_VEICULO TipoVeiculo
        , FichaSeguimento.COMBUSTIVEL Combustivel
        , FichaSeguimento.KM_MEDIA KmMedia
        , FichaSeguimento.CATEGORIA Categoria
        , FichaSeguimento.EMPRESA Empresa
        , FichaSeguimento.REVENDA Revenda
        , FichaSeguimento.CEP_PLACA CepPlaca
        , FichaSeguimento.VERSAO Versao
        , FichaSeguimento.MOTOR Motor
        , FichaSeguimento.IDENTIFICACAO Identificacao
        , FichaSeguimento.COD_FROTA CodFrota
        , FichaSeguimento.CERTIFICADO Certificado
        , FichaSeguimento.COR_CARRETA CorCarreta
        , FichaSeguimento.DTA_FATURA_FAB DtaFaturaFab
        , FichaSeguimento.DTA_VENDA DtaVenda
        , FichaSeguimento.DTA_ENTREGA DtaEntrega
        , FichaSeguimento.PNEUS Pneus
        , FichaSeguimento.OBSERVACAO Observacao
        , FichaSeguimento.RENAVAM Renavam
        , FichaSeguimento.ACABAMENTO Acabamento
        , FichaSeguimento.GUIA_IMPORTACAO GuiaImportacao
        , FichaSeguimento.DTA_GUIA_IMPORTACAO DtaGuiaImportacao
        , FichaSeguimento.DOC_IMPORTACAO DocImportacao
        , FichaSeguimento.DTA_IMPORTACAO DtaImportacao
        , FichaSeguimento.PAIS_ORIGEM PaisOrigem
        , FichaSeguimento.CHASSI_PAIS_ORIGEM ChassiPaisOrigem
        , FichaSeguimento.MOTORIZACAO Motorizacao
        , FichaSeguimento.PORTAS Portas
        , FichaSeguimento.LISTA_NEGRA ListaNegra
        , FichaSeguimento.PACOTE Pacote
        , FichaSeguimento.CABINA Cabina
        , FichaSeguimento.DIFERENCIAL Diferencial
        , FichaSeguimento.CAMBIO Cambio
        , FichaSeguimento.COD_CHAVE CodChave
        , FichaSeguimento.CILINDRADA Cilindrada
        , FichaSeguimento.TIPO_PINTURA TipoPintura
        , FichaSeguimento.MOLICAR Molicar
        , FichaSeguimento.KM_MEDIA_ANTERIOR KmMediaAnterior
        , FichaSeguimento.NRO_CRV NroCrv
        , FichaSeguimento.DTA_PRIMEIRA_VENDA DtaPrimeiraVenda
        , FichaSeguimento.SEGUIMENTO Seguimento
        , FichaSeguimento.VALOR_ABRIRAZODO ValorAbrirazodo
        , FichaSeguimento.ONUS Onus
        , FichaSeguimento.TIPO_FROTA TipoFrota
        , FichaSeguimento.CAMINHOES_MODELO CaminhoesModelo
        , FichaSeguimento.CAMINHOES_CARGA CaminhoesCarga
        , FichaSeguimento.CAMINHOES_PBT CaminhoesPbt
        , FichaSeguimento.CAMINHOES_CONFIGURACAO CaminhoesConfiguracao
        , FichaSeguimento.CAMINHOES_CARROCERIA CaminhoesCarroceria
        , FichaSeguimento.CAMINHOES_TIPO_CARROCERIA CaminhoesTipoCarroceria
        , FichaSeguimento.PESO_LIQUIDO PesoLiquido
        , FichaSeguimento.PESO_BRUTO PesoBruto
        , FichaSeguimento.NUMERO_SERIE NumeroSerie
        , FichaSeguimento.DIST_EIXO DistEixo
        , FichaSeguimento.COND_VIN CondVin
        , FichaSeguimento.CM3 Cm3
        , FichaSeguimento.EXCLUIDO Excluido
        , FichaSeguimento.NUMERO_DUT NumeroDut
        , FichaSeguimento.VEICULO_TEST_DRIVE VeiculoTestDrive
        , FichaSeguimento.DURACAO_TEST_DRIVE DuracaoTestDrive
        , FichaSeguimento.POTENCIA_MOTOR PotenciaMotor
        , FichaSeguimento.RODADO_TRASEIRO RodadoTraseiro
        , FichaSeguimento.RODADO_DIANTEIRO RodadoDianteiro
        , FichaSeguimento.SERIE_EIXO_DIANTEIRO SerieEixoDianteiro
        , FichaSeguimento.SERIE_EIXO_TRASEIRO SerieEixoTraseiro
        , FichaSeguimento.SERIE_EIXO_TRANSMISSAO SerieEixoTransmissao
        , FichaSeguimento.TIPO_TRACAO TipoTracao
        , FichaSeguimento.MUNICIPIO_DESEMBARACO MunicipioDesembaraco
        , FichaSeguimento.UF_DESEMBARACO UfDesembaraco
        , FichaSeguimento.COD_EXPORTADOR CodExportador
        , FichaSeguimento.EDICAO Edicao
        , FichaSeguimento.DTA_PRODUCAO DtaProducao
        , FichaSeguimento.ALARME Alarme
        , FichaSeguimento.IMOBILIZADOR Imobilizador
        , FichaSeguimento.RADIO Radio
        , FichaSeguimento.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia
        , FichaSeguimento.DTA_ATUALIZACAO_KM DtaAtualizacaoKm
        , FichaSeguimento.KM_ATUAL KmAtual
        , FichaSeguimento.TIPO_PERIODICO TipoPeriodico
        , FichaSeguimento.GRUPO_MANUTENCAO GrupoManutencao
        , FichaSeguimento.NFE_NUMERO_ADICAO NfeNumeroAdicao
        , FichaSeguimento.NFE_SEQ_ADICAO NfeSeqAdicao
        , FichaSeguimento.TIPO_RENAVAM TipoRenavam
        , FichaSeguimento.ESPECIE_RENAVAM EspecieRenavam
        , FichaSeguimento.MODELO_RENAVAM ModeloRenavam
        , FichaSeguimento.TIPO_USO TipoUso
        , FichaSeguimento.DTA_ULT_AGENDA_PERIODO_TROCA DtaUltAgendaPeriodoTroca
        , FichaSeguimento.EQ_CONTROLADOR EqControlador
        , FichaSeguimento.EQ_TRANSFERENCIA EqTransferencia
        , FichaSeguimento.EQ_TURBO EqTurbo
        , FichaSeguimento.EQ_POTENCIA_RPM EqPotenciaRpm
        , FichaSeguimento.EQ_BOMBA_INJETORA EqBombaInjetora
        , FichaSeguimento.EQ_SO_CPL EqSoCpl
        , FichaSeguimento.EQ_SERIE_GERADOR EqSerieGerador
        , FichaSeguimento.EQ_POTENCIA_TENSAO EqPotenciaTensao
        , FichaSeguimento.EQ_REGIME_OPERACAO EqRegimeOperacao
        , FichaSeguimento.EQ_GARANTIA EqGarantia
        , FichaSeguimento.EQ_STARTUP EqStartup
        , FichaSeguimento.EQ_FILTRO_AR EqFiltroAr
        , FichaSeguimento.EQ_FILTRO_LUBRIFICANTE EqFiltroLubrificante
        , FichaSeguimento.EQ_FILTRO_COMBUSTIVEL EqFiltroCombustivel
        , FichaSeguimento.EQ_FILTRO_DAGUA EqFiltroDagua
        , FichaSeguimento.EQ_ENTREGA_STARTUP EqEntregaStartup
        , FichaSeguimento.EQ_SERIE_MODELO EqSerieModelo
        , FichaSeguimento.EQ_MOTOR EqMotor
        , FichaSeguimento.CMKG Cmkg
        , FichaSeguimento.DTA_FIM_GARANTIA DtaFimGarantia
        , FichaSeguimento.DTA_GARANTIA_USADO DtaGarantiaUsado
        , FichaSeguimento.TIPO_TRANSMISSAO TipoTransmissao
        , FichaSeguimento.DIF_KM_REVISAO DifKmRevisao
        , FichaSeguimento.DTA_ULTIMA_REVISAO DtaUltimaRevisao
        , FichaSeguimento.QTD_MESES_ULTIMA_REVISAO QtdMesesUltimaRevisao
        , FichaSeguimento.ID_CAMBIO_ICARROS IdCambioIcarros
        , FichaSeguimento.REVISAO_ANTECIPADA RevisaoAntecipada
        , FichaSeguimento.OBS_REVISAO_ANTECIPADA ObsRevisaoAntecipada
        , FichaSeguimento.ENVIADO_DATALAKE EnviadoDatalake
        , FichaSeguimento.DTA_ENVIADO_DATALAKE DtaEnviadoDatalake
        , FichaSeguimento.RENAULT_MOTOR RenaultMotor
        , FichaSeguimento.RENAULT_OPCIONAL_REL RenaultOpcionalRel
        , FichaSeguimento.PLACA_ANTERIOR PlacaAnterior
        , FichaSeguimento.SPMC Spmc
        , FichaSeguimento.NUMERO_OPR_PSA NumeroOprPsa
        , FichaSeguimento.VEICULO_BLINDADO VeiculoBlindado
        , FichaSeguimento.VEICULO_MODIFICADO VeiculoModificado
        , FichaSeguimento.DTA_EMPLACAMENTO DtaEmplacamento
        , FichaSeguimento.COR_INTERNA CorInterna
        , FichaSeguimento.BIN_VEICULO_ELETRICO BinVeiculoEletrico
        , FichaSeguimento.CODIGO_SEMI_CLARO CodigoSemiClaro ";

        /// <summary>
        /// Starts with a space for the same concatenation reason, and declares the FichaSeguimento
        /// alias that the select list depends on, so SQL_SELECT_OFI_FICHA_SEGUIMENTO is only valid
        /// when followed by a FROM clause naming that alias.
        /// </summary>
        public const string SQL_FROM_OFI_FICHA_SEGUIMENTO = @" FROM OFI_FICHA_SEGUIMENTO FichaSeguimento ";

        /// <summary>
        /// Construtor padrão (requer injeção das propriedades)
        /// </summary>
        public OfiFichaSeguimentoVeiculoModulo() { }

        /// <summary>
        /// Construtor para Overloading de métodos sem a necessidade de ficar instanciando os módulos
        /// </summary>
        /// <param name="_dbContext">Contexto de banco de dados</param>
        public OfiFichaSeguimentoVeiculoModulo(Infra.Interfaces.IMelveLinDbContext _dbContext) : base(_dbContext) { }

        /// <summary>
        /// Returns the record whose CHASSI column equals the given chassis value. The optional
        /// transaction is forwarded unchanged to Obter, so a caller already working inside a
        /// transaction can run this read with it.
        /// </summary>
        public OfiFichaSeguimento ObterFichaSeguimento(string chassi, IDbTransaction transaction = null)
        {
            // The FROM clause is written inline with the same text as
            // SQL_FROM_OFI_FICHA_SEGUIMENTO, so editing that constant does not change this query.
            // The colon marks :chassi as a named bind parameter, keeping the chassis value out of
            // the SQL text.
            string sql = SQL_SELECT_OFI_FICHA_SEGUIMENTO + @" FROM OFI_FICHA_SEGUIMENTO FichaSeguimento " +
                @" WHERE FichaSeguimento.Chassi = :chassi ";

            // The anonymous object supplies the parameter by property name, so it must stay named
            // chassi to match :chassi. What is returned when no row or several rows match is
            // decided by Obter.
            return DbContext.Obter<OfiFichaSeguimento>(sql, new
            {
                chassi
            }, transaction: transaction);
        }


    }
}
