/*
 * Holds the SQL text and message strings for reading and writing rows of OFI_FICHA_SEGUIMENTO, the
 * per-vehicle record keyed by CHASSI. Reads are built from pieces: a column list, an optional
 * correlated mileage subquery that starts with a comma, and a FROM clause that defines the
 * FichaSeguimento alias both of the other pieces refer to. Writes use one insert and two updates
 * of different breadth, all with colon-prefixed bind names equal to the select's column aliases.
 * The class is partial, so these private constants are shared with its other parts.
 */
using System.Linq;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils;
using MelveLin.Seguranca.Modulo;
using MelveLin.DTO.Interfaces;
using System.Data.Common;
using MelveLin.ExceptionManager;
using Newtonsoft.Json.Linq;
using System.Dynamic;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiFichaSeguimentoModulo : BaseModulo, IOfiFichaSeguimentoModulo
    {
        /// <summary>
        /// Message for a request that arrives with no empresa value. Being a private const in a
        /// partial class, it is visible to every part of the class, so keep the wording in step
        /// with the other two messages.
        /// </summary>
        private const string strEmpresa = "Nenhuma empresa informada!";
        /// <summary>
        /// Message for a request that arrives with no revenda value; paired with strEmpresa, since
        /// EMPRESA and REVENDA are stored together on the record and join together in
        /// SQL_KM_ULTIMA_OS.
        /// </summary>
        private const string strRevenda = "Nenhuma revenda informada!";
        /// <summary>
        /// Message for a request that lacks an OS number, the identifier of a row in
        /// OFI_ORDEM_SERVICO, the table SQL_KM_ULTIMA_OS reads mileage from.
        /// </summary>
        private const string strNroOS = "Nenhum número de OS informado!";

		/// <summary>
		/// Column list only, with no FROM, so it is a complete query only once
		/// SQL_FROM_OFI_FICHA_SEGUIMENTO is appended; SQL_KM_ULTIMA_OS can sit between the two
		/// because it opens with a comma. Each alias is the PascalCase form of its column and
		/// equals the bind name the insert and updates use, so a mapped result row carries the
		/// property names those statements expect. VINCULADO_CATALOGO, which
		/// SQL_UPDATE_OFI_FICHA_SEGUIMENTO_SIMPLES writes, is not read here. A column added to the
		/// table must be added here and to the write statements separately.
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
        , FichaSeguimento.BIN_VEICULO_ELETRICO BinVeiculoEletrico
        , FichaSeguimento.COR_INTERNA CorInterna
        , FichaSeguimento.CODIGO_SEMI_CLARO CodigoSemiClaro
		, FichaSeguimento.LINK_URL_CAPA LinkUrlCapa
		, FichaSeguimento.RALRETOR_PROFESSIONAL RalretorProfessional
		, FichaSeguimento.TIPO_LOG_LOC_PR TipoLogLocPr
		, FichaSeguimento.LOG_LOC_PREST LogLocPrest
		, FichaSeguimento.NUM_END_LOC_PREST NumEndLocPrest
		, FichaSeguimento.COMPL_END_LOC_PREST ComplEndLocPrest
		, FichaSeguimento.BAIRRO_LOC_PREST BairroLocPrest
		, FichaSeguimento.MUN_LOC_PREST MunLocPrest
		, FichaSeguimento.SIGLA_UF_LOC_PREST SiglaUfLocPrest
		, FichaSeguimento.CEP_END_LOC_PREST CepEndLocPrest
		, FichaSeguimento.TIPO_CRV TipoCrv
		, FichaSeguimento.COD_SEG_CRV CodSegCrv
		, FichaSeguimento.ID_RENAVE IdRenave
		, FichaSeguimento.UF_EMPLACAMENTO UfEmplacamento
		, FichaSeguimento.VAL_DOCUMENTACAO ValDocumentacao
		, FichaSeguimento.VEI_INACABADO VeiInacabado
		, FichaSeguimento.COD_EAN_GTIN CodEanGtin
		, FichaSeguimento.COD_EAN_TRIB_GTIN CodEanTribGtin
		, FichaSeguimento.DTA_ENVIO_SCANIA DtaEnvioScania
		, FichaSeguimento.SCA_TIPO_PRODUTO ScaTipoProduto
		, FichaSeguimento.FAMILIA_VEICULO_RENNOTIA FamiliaVeiculoRennotia
		, FichaSeguimento.SERIE_VEICULO_RENNOTIA SerieVeiculoRennotia
		, FichaSeguimento.MODELO_VEICULO_RENNOTIA ModeloVeiculoRennotia
		, FichaSeguimento.COR_VEICULO_RENNOTIA CorVeiculoRennotia
" +

"";

		/// <summary>
		/// Declares the FichaSeguimento alias that every column in SQL_SELECT_OFI_FICHA_SEGUIMENTO
		/// and the correlation in SQL_KM_ULTIMA_OS depend on, so renaming it breaks both. The
		/// leading space keeps FROM from fusing with the last alias of whatever text is
		/// concatenated before it. Any WHERE clause has to be appended after this piece.
		/// </summary>
		public const string SQL_FROM_OFI_FICHA_SEGUIMENTO = @" FROM OFI_FICHA_SEGUIMENTO FichaSeguimento " +

"";

		/// <summary>
		/// Extra select column KmUltimaOs. It opens with a comma and uses FichaSeguimento.CHASSI,
		/// so it only works placed after the select list and before the FROM piece. It finds
		/// service orders linked to the chassis through OFI_ATENDIMENTO, matched by EMPRESA,
		/// REVENDA and CONTATO, ignoring those with SITUACAO_OS 7. The inner query finds the latest
		/// DTA_EMISSAO among them, and the outer query returns the highest KILOMETRAGEM on that
		/// date. Example: an order dated D1 at 50000 km and a later one dated D2 at 40000 km give
		/// 40000. A chassis with no matching order gives NULL.
		/// </summary>
		public const string SQL_KM_ULTIMA_OS = @", (select max(OS.KILOMETRAGEM) 
                                                      from OFI_ORDEM_SERVICO OS
                                                     inner join OFI_ATENDIMENTO ATE on (OS.EMPRESA = ATE.EMPRESA and OS.REVENDA = ATE.REVENDA and OS.CONTATO = ATE.CONTATO)
                                                     where ATE.CHASSI = FichaSeguimento.CHASSI
                                                       and OS.SITUACAO_OS <> 7 
                                                       and OS.DTA_EMISSAO = (Select max(SS.DTA_EMISSAO) 
                                                                               from OFI_ORDEM_SERVICO SS
                                                                              inner join OFI_ATENDIMENTO ATEE on (SS.EMPRESA = ATEE.EMPRESA and SS.REVENDA = ATEE.REVENDA and SS.CONTATO = ATEE.CONTATO)
                                                                              where ATEE.CHASSI  = ATE.CHASSI
                                                                                and SS.SITUACAO_OS <> 7
                                                                                and OS.EMPRESA  = ATE.EMPRESA 
                                                                                and OS.REVENDA  = ATE.REVENDA 
                                                                                and OS.CONTATO  = ATE.CONTATO
                                                                            )
                                                   ) KmUltimaOs ";

        /// <summary>
        /// The column list and the VALUES list are matched by position, so the two lists must
        /// always be edited together and kept in the same order. COR_INTERNA comes before
        /// BIN_VEICULO_ELETRICO here, the reverse of the select order, and the placeholders follow
        /// the same swap. The bind names use the colon prefix and must match property names on the
        /// object passed in. Columns that come after CODIGO_SEMI_CLARO in the select, from
        /// LINK_URL_CAPA through COR_VEICULO_RENNOTIA, are not written here. On insert they get whatever
        /// the table defines, and only SQL_UPDATE_OFI_FICHA_SEGUIMENTO_COMPLETA can fill them
        /// later. CHASSI is the key the update statements look rows up by, so inserting a chassis
        /// that already exists depends on the table's own constraints.
        /// </summary>
        private const string SQL_INSERT_OFI_FICHA_SEGUIMENTO = @"INSERT INTO OFI_FICHA_SEGUIMENTO(CHASSI, PLACA, MODELO, ANO_FABRICACAO, ANO_MODELO, COR, 
TIPO_VEICULO, COMBUSTIVEL, KM_MEDIA, CATEGORIA, EMPRESA, REVENDA, CEP_PLACA, VERSAO, MOTOR, IDENTIFICACAO, 
COD_FROTA, CERTIFICADO, COR_CARRETA, DTA_FATURA_FAB, DTA_VENDA, DTA_ENTREGA, PNEUS, OBSERVACAO, RENAVAM, ACABAMENTO, 
GUIA_IMPORTACAO, DTA_GUIA_IMPORTACAO, DOC_IMPORTACAO, DTA_IMPORTACAO, PAIS_ORIGEM, CHASSI_PAIS_ORIGEM, MOTORIZACAO, PORTAS, 
LISTA_NEGRA, PACOTE, CABINA, DIFERENCIAL, CAMBIO, COD_CHAVE, CILINDRADA, TIPO_PINTURA, MOLICAR, KM_MEDIA_ANTERIOR, NRO_CRV, 
DTA_PRIMEIRA_VENDA, SEGUIMENTO, VALOR_ABRIRAZODO, ONUS, TIPO_FROTA, CAMINHOES_MODELO, CAMINHOES_CARGA, CAMINHOES_PBT, CAMINHOES_CONFIGURACAO, 
CAMINHOES_CARROCERIA, CAMINHOES_TIPO_CARROCERIA, PESO_LIQUIDO, PESO_BRUTO, NUMERO_SERIE, DIST_EIXO, COND_VIN, CM3, EXCLUIDO, 
NUMERO_DUT, VEICULO_TEST_DRIVE, DURACAO_TEST_DRIVE, POTENCIA_MOTOR, RODADO_TRASEIRO, RODADO_DIANTEIRO, SERIE_EIXO_DIANTEIRO, 
SERIE_EIXO_TRASEIRO, SERIE_EIXO_TRANSMISSAO, TIPO_TRACAO, MUNICIPIO_DESEMBARACO, UF_DESEMBARACO, COD_EXPORTADOR, EDICAO, DTA_PRODUCAO, ALARME, 
IMOBILIZADOR, RADIO, DETALHAMENTO_ENGENHARIA, DTA_ATUALIZACAO_KM, KM_ATUAL, TIPO_PERIODICO, GRUPO_MANUTENCAO, NFE_NUMERO_ADICAO, NFE_SEQ_ADICAO, 
TIPO_RENAVAM, ESPECIE_RENAVAM, MODELO_RENAVAM, TIPO_USO, DTA_ULT_AGENDA_PERIODO_TROCA, EQ_CONTROLADOR, EQ_TRANSFERENCIA, EQ_TURBO, EQ_POTENCIA_RPM, 
EQ_BOMBA_INJETORA, EQ_SO_CPL, EQ_SERIE_GERADOR, EQ_POTENCIA_TENSAO, EQ_REGIME_OPERACAO, EQ_GARANTIA, EQ_STARTUP, EQ_FILTRO_AR, 
EQ_FILTRO_LUBRIFICANTE, EQ_FILTRO_COMBUSTIVEL, EQ_FILTRO_DAGUA, EQ_ENTREGA_STARTUP, EQ_SERIE_MODELO, EQ_MOTOR, CMKG, DTA_FIM_GARANTIA, 
DTA_GARANTIA_USADO, TIPO_TRANSMISSAO, DIF_KM_REVISAO, DTA_ULTIMA_REVISAO, QTD_MESES_ULTIMA_REVISAO, ID_CAMBIO_ICARROS, REVISAO_ANTECIPADA, 
OBS_REVISAO_ANTECIPADA, ENVIADO_DATALAKE, DTA_ENVIADO_DATALAKE, RENAULT_MOTOR, RENAULT_OPCIONAL_REL, PLACA_ANTERIOR, SPMC, NUMERO_OPR_PSA, 
VEICULO_BLINDADO, VEICULO_MODIFICADO, DTA_EMPLACAMENTO, COR_INTERNA, BIN_VEICULO_ELETRICO, CODIGO_SEMI_CLARO) VALUES (:Chassi, :Placa, 
:Modelo, :AnoFabricacao, :AnoModelo, :Cor, :TipoVeiculo, :Combustivel, :KmMedia, :Categoria, :Empresa, :Revenda, :CepPlaca, :Versao, 
:Motor, :Identificacao, :CodFrota, :Certificado, :CorCarreta, :DtaFaturaFab, :DtaVenda, :DtaEntrega, :Pneus, :Observacao, :Renavam, 
:Acabamento, :GuiaImportacao, :DtaGuiaImportacao, :DocImportacao, :DtaImportacao, :PaisOrigem, :ChassiPaisOrigem, :Motorizacao, :Portas, 
:ListaNegra, :Pacote, :Cabina, :Diferencial, :Cambio, :CodChave, :Cilindrada, :TipoPintura, :Molicar, :KmMediaAnterior, :NroCrv, 
:DtaPrimeiraVenda, :Seguimento, :ValorAbrirazodo, :Onus, :TipoFrota, :CaminhoesModelo, :CaminhoesCarga, :CaminhoesPbt, :CaminhoesConfiguracao, 
:CaminhoesCarroceria, :CaminhoesTipoCarroceria, :PesoLiquido, :PesoBruto, :NumeroSerie, :DistEixo, :CondVin, :Cm3, :Excluido, :NumeroDut, 
:VeiculoTestDrive, :DuracaoTestDrive, :PotenciaMotor, :RodadoTraseiro, :RodadoDianteiro, :SerieEixoDianteiro, :SerieEixoTraseiro, 
:SerieEixoTransmissao, :TipoTracao, :MunicipioDesembaraco, :UfDesembaraco, :CodExportador, :Edicao, :DtaProducao, :Alarme, :Imobilizador, :Radio, 
:DetalhamentoEngenharia, :DtaAtualizacaoKm, :KmAtual, :TipoPeriodico, :GrupoManutencao, :NfeNumeroAdicao, :NfeSeqAdicao, :TipoRenavam, 
:EspecieRenavam, :ModeloRenavam, :TipoUso, :DtaUltAgendaPeriodoTroca, :EqControlador, :EqTransferencia, :EqTurbo, :EqPotenciaRpm, :EqBombaInjetora, 
:EqSoCpl, :EqSerieGerador, :EqPotenciaTensao, :EqRegimeOperacao, :EqGarantia, :EqStartup, :EqFiltroAr, :EqFiltroLubrificante, :EqFiltroCombustivel, 
:EqFiltroDagua, :EqEntregaStartup, :EqSerieModelo, :EqMotor, :Cmkg, :DtaFimGarantia, :DtaGarantiaUsado, :TipoTransmissao, :DifKmRevisao, 
:DtaUltimaRevisao, :QtdMesesUltimaRevisao, :IdCambioIcarros, :RevisaoAntecipada, :ObsRevisaoAntecipada, :EnviadoDatalake, :DtaEnviadoDatalake, 
:RenaultMotor, :RenaultOpcionalRel, :PlacaAnterior, :Spmc, :NumeroOprPsa, :VeiculoBlindado, :VeiculoModificado, :DtaEmplacamento, :CorInterna, 
:BinVeiculoEletrico, :CodigoSemiClaro)";

        /// <summary>
        /// Narrow update that rewrites 14 columns of the row whose CHASSI matches, including
        /// VINCULADO_CATALOGO, which neither the select nor the other write statements touch.
        /// CHASSI is only the lookup key and is never changed. A chassis with no row affects zero
        /// rows without an error from the database, so a caller that needs the row to exist has to
        /// check the affected count. All fields not listed, such as EMPRESA and REVENDA, keep their
        /// stored values, which makes this the statement to use when only these vehicle details
        /// change.
        /// </summary>
        private const string SQL_UPDATE_OFI_FICHA_SEGUIMENTO_SIMPLES = @"update OFI_FICHA_SEGUIMENTO
                 set PLACA = :Placa,
                     MODELO = :Modelo,
                     COR = :Cor,
                     CATEGORIA = :Categoria,
                     TIPO_PINTURA = :TipoPintura,
                     TIPO_VEICULO = :TipoVeiculo,
                     COMBUSTIVEL = :Combustivel,
                     ANO_MODELO = :AnoModelo,
                     ANO_FABRICACAO = :AnoFabricacao,
                     DTA_PRIMEIRA_VENDA = :DtaPrimeiraVenda,
                     LISTA_NEGRA = :ListaNegra,
                     KM_MEDIA = :KmMedia,
                     KM_ATUAL = :KmAtual,
                     VINCULADO_CATALOGO = :VinculadoCatalogo
               where CHASSI = :Chassi ";
        /// <summary>
        /// Broad update that writes the same columns as the select list, except CHASSI, which stays
        /// the lookup key. This includes LINK_URL_CAPA through COR_VEICULO_RENNOTIA, which the
        /// insert leaves out, so this is the only statement here that fills them. Every listed
        /// column is overwritten from the bound object. A property left null clears its stored
        /// value, and a changed EMPRESA or REVENDA moves the row to that empresa and revenda. Pass
        /// a fully loaded object, for example one read with the select. VINCULADO_CATALOGO is not
        /// written, and a chassis with no row updates nothing.
        /// </summary>
        private const string SQL_UPDATE_OFI_FICHA_SEGUIMENTO_COMPLETA = @"update OFI_FICHA_SEGUIMENTO
                                                                             set PLACA = :Placa,
                                                                                 MODELO = :Modelo,
                                                                                 ANO_FABRICACAO = :AnoFabricacao,
                                                                                 ANO_MODELO = :AnoModelo,
                                                                                 COR = :Cor,
                                                                                 TIPO_VEICULO = :TipoVeiculo,
                                                                                 COMBUSTIVEL = :Combustivel,
                                                                                 KM_MEDIA = :KmMedia,
                                                                                 CATEGORIA = :Categoria,
                                                                                 EMPRESA = :Empresa,
                                                                                 REVENDA = :Revenda,
                                                                                 CEP_PLACA = :CepPlaca,
                                                                                 VERSAO = :Versao,
                                                                                 MOTOR = :Motor,
                                                                                 IDENTIFICACAO = :Identificacao,
                                                                                 COD_FROTA = :CodFrota,
                                                                                 CERTIFICADO = :Certificado,
                                                                                 COR_CARRETA = :CorCarreta,
                                                                                 DTA_FATURA_FAB = :DtaFaturaFab,
                                                                                 DTA_VENDA = :DtaVenda,
                                                                                 DTA_ENTREGA = :DtaEntrega,
                                                                                 PNEUS = :Pneus,
                                                                                 OBSERVACAO = :Observacao,
                                                                                 RENAVAM = :Renavam,
                                                                                 ACABAMENTO = :Acabamento,
                                                                                 GUIA_IMPORTACAO = :GuiaImportacao,
                                                                                 DTA_GUIA_IMPORTACAO = :DtaGuiaImportacao,
                                                                                 DOC_IMPORTACAO = :DocImportacao,
                                                                                 DTA_IMPORTACAO = :DtaImportacao,
                                                                                 PAIS_ORIGEM = :PaisOrigem,
                                                                                 CHASSI_PAIS_ORIGEM = :ChassiPaisOrigem,
                                                                                 MOTORIZACAO = :Motorizacao,
                                                                                 PORTAS = :Portas,
                                                                                 LISTA_NEGRA = :ListaNegra,
                                                                                 PACOTE = :Pacote,
                                                                                 CABINA = :Cabina,
                                                                                 DIFERENCIAL = :Diferencial,
                                                                                 CAMBIO = :Cambio,
                                                                                 COD_CHAVE = :CodChave,
                                                                                 CILINDRADA = :Cilindrada,
                                                                                 TIPO_PINTURA = :TipoPintura,
                                                                                 MOLICAR = :Molicar,
                                                                                 KM_MEDIA_ANTERIOR = :KmMediaAnterior,
                                                                                 NRO_CRV = :NroCrv,
                                                                                 DTA_PRIMEIRA_VENDA = :DtaPrimeiraVenda,
                                                                                 SEGUIMENTO = :Seguimento,
                                                                                 VALOR_ABRIRAZODO = :ValorAbrirazodo,
                                                                                 ONUS = :Onus,
                                                                                 TIPO_FROTA = :TipoFrota,
                                                                                 CAMINHOES_MODELO = :CaminhoesModelo,
                                                                                 CAMINHOES_CARGA = :CaminhoesCarga,
                                                                                 CAMINHOES_PBT = :CaminhoesPbt,
                                                                                 CAMINHOES_CONFIGURACAO = :CaminhoesConfiguracao,
                                                                                 CAMINHOES_CARROCERIA = :CaminhoesCarroceria,
                                                                                 CAMINHOES_TIPO_CARROCERIA = :CaminhoesTipoCarroceria,
                                                                                 PESO_LIQUIDO = :PesoLiquido,
                                                                                 PESO_BRUTO = :PesoBruto,
                                                                                 NUMERO_SERIE = :NumeroSerie,
                                                                                 DIST_EIXO = :DistEixo,
                                                                                 COND_VIN = :CondVin,
                                                                                 CM3 = :Cm3,
                                                                                 EXCLUIDO = :Excluido,
                                                                                 NUMERO_DUT = :NumeroDut,
                                                                                 VEICULO_TEST_DRIVE = :VeiculoTestDrive,
                                                                                 DURACAO_TEST_DRIVE = :DuracaoTestDrive,
                                                                                 POTENCIA_MOTOR = :PotenciaMotor,
                                                                                 RODADO_TRASEIRO = :RodadoTraseiro,
                                                                                 RODADO_DIANTEIRO = :RodadoDianteiro,
                                                                                 SERIE_EIXO_DIANTEIRO = :SerieEixoDianteiro,
                                                                                 SERIE_EIXO_TRASEIRO = :SerieEixoTraseiro,
                                                                                 SERIE_EIXO_TRANSMISSAO = :SerieEixoTransmissao,
                                                                                 TIPO_TRACAO = :TipoTracao,
                                                                                 MUNICIPIO_DESEMBARACO = :MunicipioDesembaraco,
                                                                                 UF_DESEMBARACO = :UfDesembaraco,
                                                                                 COD_EXPORTADOR = :CodExportador,
                                                                                 EDICAO = :Edicao,
                                                                                 DTA_PRODUCAO = :DtaProducao,
                                                                                 ALARME = :Alarme,
                                                                                 IMOBILIZADOR = :Imobilizador,
                                                                                 RADIO = :Radio,
                                                                                 DETALHAMENTO_ENGENHARIA = :DetalhamentoEngenharia,
                                                                                 DTA_ATUALIZACAO_KM = :DtaAtualizacaoKm,
                                                                                 KM_ATUAL = :KmAtual,
                                                                                 TIPO_PERIODICO = :TipoPeriodico,
                                                                                 GRUPO_MANUTENCAO = :GrupoManutencao,
                                                                                 NFE_NUMERO_ADICAO = :NfeNumeroAdicao,
                                                                                 NFE_SEQ_ADICAO = :NfeSeqAdicao,
                                                                                 TIPO_RENAVAM = :TipoRenavam,
                                                                                 ESPECIE_RENAVAM = :EspecieRenavam,
                                                                                 MODELO_RENAVAM = :ModeloRenavam,
                                                                                 TIPO_USO = :TipoUso,
                                                                                 DTA_ULT_AGENDA_PERIODO_TROCA = :DtaUltAgendaPeriodoTroca,
                                                                                 EQ_CONTROLADOR = :EqControlador,
                                                                                 EQ_TRANSFERENCIA = :EqTransferencia,
                                                                                 EQ_TURBO = :EqTurbo,
                                                                                 EQ_POTENCIA_RPM = :EqPotenciaRpm,
                                                                                 EQ_BOMBA_INJETORA = :EqBombaInjetora,
                                                                                 EQ_SO_CPL = :EqSoCpl,
                                                                                 EQ_SERIE_GERADOR = :EqSerieGerador,
                                                                                 EQ_POTENCIA_TENSAO = :EqPotenciaTensao,
                                                                                 EQ_REGIME_OPERACAO = :EqRegimeOperacao,
                                                                                 EQ_GARANTIA = :EqGarantia,
                                                                                 EQ_STARTUP = :EqStartup,
                                                                                 EQ_FILTRO_AR = :EqFiltroAr,
                                                                                 EQ_FILTRO_LUBRIFICANTE = :EqFiltroLubrificante,
                                                                                 EQ_FILTRO_COMBUSTIVEL = :EqFiltroCombustivel,
                                                                                 EQ_FILTRO_DAGUA = :EqFiltroDagua,
                                                                                 EQ_ENTREGA_STARTUP = :EqEntregaStartup,
                                                                                 EQ_SERIE_MODELO = :EqSerieModelo,
                                                                                 EQ_MOTOR = :EqMotor,
                                                                                 CMKG = :Cmkg,
                                                                                 DTA_FIM_GARANTIA = :DtaFimGarantia,
                                                                                 DTA_GARANTIA_USADO = :DtaGarantiaUsado,
                                                                                 TIPO_TRANSMISSAO = :TipoTransmissao,
                                                                                 DIF_KM_REVISAO = :DifKmRevisao,
                                                                                 DTA_ULTIMA_REVISAO = :DtaUltimaRevisao,
                                                                                 QTD_MESES_ULTIMA_REVISAO = :QtdMesesUltimaRevisao,
                                                                                 ID_CAMBIO_ICARROS = :IdCambioIcarros,
                                                                                 REVISAO_ANTECIPADA = :RevisaoAntecipada,
                                                                                 OBS_REVISAO_ANTECIPADA = :ObsRevisaoAntecipada,
                                                                                 ENVIADO_DATALAKE = :EnviadoDatalake,
                                                                                 DTA_ENVIADO_DATALAKE = :DtaEnviadoDatalake,
                                                                                 RENAULT_MOTOR = :RenaultMotor,
                                                                                 RENAULT_OPCIONAL_REL = :RenaultOpcionalRel,
                                                                                 PLACA_ANTERIOR = :PlacaAnterior,
                                                                                 SPMC = :Spmc,
                                                                                 NUMERO_OPR_PSA = :NumeroOprPsa,
                                                                                 VEICULO_BLINDADO = :VeiculoBlindado,
                                                                                 VEICULO_MODIFICADO = :VeiculoModificado,
                                                                                 DTA_EMPLACAMENTO = :DtaEmplacamento,
                                                                                 BIN_VEICULO_ELETRICO = :BinVeiculoEletrico,
                                                                                 COR_INTERNA = :CorInterna,
                                                                                 CODIGO_SEMI_CLARO = :CodigoSemiClaro,
                                                                                 LINK_URL_CAPA = :LinkUrlCapa,
                                                                                 RALRETOR_PROFESSIONAL = :RalretorProfessional,
                                                                                 TIPO_LOG_LOC_PR = :TipoLogLocPr,
                                                                                 LOG_LOC_PREST = :LogLocPrest,
                                                                                 NUM_END_LOC_PREST = :NumEndLocPrest,
                                                                                 COMPL_END_LOC_PREST = :ComplEndLocPrest,
                                                                                 BAIRRO_LOC_PREST = :BairroLocPrest,
                                                                                 MUN_LOC_PREST = :MunLocPrest,
                                                                                 SIGLA_UF_LOC_PREST = :SiglaUfLocPrest,
                                                                                 CEP_END_LOC_PREST = :CepEndLocPrest,
                                                                                 TIPO_CRV = :TipoCrv,
                                                                                 COD_SEG_CRV = :CodSegCrv,
                                                                                 ID_RENAVE = :IdRenave,
                                                                                 UF_EMPLACAMENTO = :UfEmplacamento,
                                                                                 VAL_DOCUMENTACAO = :ValDocumentacao,
                                                                                 VEI_INACABADO = :VeiInacabado,
                                                                                 COD_EAN_GTIN = :CodEanGtin,
                                                                                 COD_EAN_TRIB_GTIN = :CodEanTribGtin,
                                                                                 DTA_ENVIO_SCANIA = :DtaEnvioScania,
                                                                                 SCA_TIPO_PRODUTO = :ScaTipoProduto,
                                                                                 FAMILIA_VEICULO_RENNOTIA = :FamiliaVeiculoRennotia,
                                                                                 SERIE_VEICULO_RENNOTIA = :SerieVeiculoRennotia,
                                                                                 MODELO_VEICULO_RENNOTIA = :ModeloVeiculoRennotia,
                                                                                 COR_VEICULO_RENNOTIA = :CorVeiculoRennotia
                                                                           where CHASSI = :Chassi ";

    }
}
