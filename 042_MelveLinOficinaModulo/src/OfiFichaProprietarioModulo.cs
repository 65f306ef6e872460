/*
 * Reads and writes OFI_FICHA_PROPRIETARIO rows, each tying a vehicle chassis to a client, with
 * PROPRIETARIO_ATUAL set to 'S' for the current owner and 'N' for other clients of that chassis.
 * The small write methods (Insere, AtualizaProprietarioAtual, Deleta) use DbContext.Execute when
 * they get a transaction and Conexao.GetInstance().ManipulasiData when they do not.
 * TrocaProprietario validates first, then calls AtualizaProprietarioAtual, Deleta and Insere in
 * that order inside one transaction, opening and closing its own when the caller passes none. The
 * read methods join OFI_FICHA_SEGUIMENTO, FAT_CLIENTE and model, family and brand tables to list a
 * client's vehicles or a vehicle's clients, or they configure SelRegistro selection lists. Two
 * collaborator modules are built in the constructor and share this instance's DbContext.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Data module for the owner records of a vehicle; it inherits DbContext and the generic
    /// ExisteRegistro(table, condition, parameters, transaction) helper from BaseModulo, which the
    /// ExisteRegistro overload further down uses.
    /// </summary>
    public class OfiFichaProprietarioModulo : BaseModulo, IOfiFichaProprietarioModulo
    {
        /// <summary>
        /// ValidaDados uses this to check that the client code exists before an ownership change.
        /// </summary>
        private FatClienteModulo fatClienteModulo;
        /// <summary>
        /// ValidaDados uses this to check that the chassis exists in the vehicle table before an
        /// ownership change.
        /// </summary>
        private OfiFichaSeguimentoModulo ofiFichaSeguimentoModulo;

        /// <summary>
        /// Chains to the main constructor with a null context, so both collaborators get whatever
        /// DbContext BaseModulo holds once its constructor has handled a null argument.
        /// </summary>
        public OfiFichaProprietarioModulo() : this(null)
        {
        }
        public OfiFichaProprietarioModulo(IMelveLinDbContext dbContext) :base(dbContext)
        {
            // Reads this.DbContext after the base constructor has run, not the raw parameter, so
            // the collaborators use the same context object as this module and see work done in
            // transactions opened on it.
            fatClienteModulo = new FatClienteModulo(this.DbContext);
            ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo(DbContext);
        }


        /// <summary>
        /// Throws BeltaroException with code 412 when the client or the chassis does not exist;
        /// both checks use the given transaction so rows written earlier in it are visible.
        /// </summary>
        private void ValidaDados(OfiFichaProprietarioBaseModel dados, IDbTransaction transaction = null)
        {
            // The client is checked before the chassis, so when both are missing only the client
            // error (code 412) reaches the caller.
            if (!fatClienteModulo.ExisteRegistro(dados.Cliente, transaction))
            {
                throw new BeltaroException($"[Erro 2930] Cliente [{dados.Cliente}] inexistente.", null, 412);
            }

            // Reached only when the client exists; a missing chassis gives a shorter message with
            // the same 412 code.
            if (!ofiFichaSeguimentoModulo.ExisteRegistro(dados.Chassi, transaction))
            {
                throw new BeltaroException($"Chassi inválido.", null, 412);
            }
        }

        /// <summary>
        /// Inserts a minimal owner row with six columns; every other column of the table is left to
        /// whatever the database assigns when it is omitted. The statement does not change the flag
        /// on other rows of the same chassis, so callers that insert an 'S' row must clear the old
        /// one first, as TrocaProprietario does.
        /// </summary>
        public void Insere(OfiFichaProprietarioResumidaModel registro, IDbTransaction transaction = null)
        {
            // The :Name placeholders are bound from the properties of the same name on the
            // registro object.
            var sql = @"Insert into OFI_FICHA_PROPRIETARIO
                                (CHASSI, CLIENTE, DTA_AQUISICAO, USUARIO_VEICULO, NOME_USUARIO, PROPRIETARIO_ATUAL)
                            Values
                                (:Chassi, :Cliente, :DtaAquisicao, :UsuarioVeiculo, :NomeUsuario, :ProprietarioAtual)";

            // Without a transaction the statement goes through the Conexao singleton rather than
            // DbContext, so it is not part of any transaction opened on this module's context.
            if (transaction == null)
                Conexao.GetInstance().ManipulasiData(sql, registro);
            else
                DbContext.Execute(sql, registro, transaction);

        }

        /// <summary>
        /// Sets the current-owner flag for one chassis. With pCliente null, every row of that
        /// chassis is changed; for example, a chassis held by clients 10 ('S') and 20 ('N'), called
        /// with ('N', chassis), ends with both rows at 'N'. Passing 20 as pCliente changes only the
        /// row of client 20.
        /// </summary>
        public void AtualizaProprietarioAtual(char pProprietarioAtual, string pChassi, int? pCliente = null, IDbTransaction transaction = null)
        {
            // The client condition is added to the SQL text only when pCliente has a value, which
            // is how a null argument widens the update to the whole chassis.
            var filtroCliente = pCliente.HasValue ? " and CLIENTE = :Cliente" : string.Empty;

            var sql = $@" Update OFI_FICHA_PROPRIETARIO 
                            Set PROPRIETARIO_ATUAL = :ProprietarioAtual
                            Where CHASSI = :Chassi
                                {filtroCliente}";

            // The anonymous object supplies :ProprietarioAtual, :Chassi and, when the filter is
            // present, :Cliente.
            var dados = new
            {
                ProprietarioAtual = pProprietarioAtual,
                Chassi = pChassi,
                Cliente = pCliente
            };

            // Same routing as Insere: a given transaction goes to DbContext.Execute, otherwise the
            // singleton connection runs the statement by itself.
            if (transaction == null)
                Conexao.GetInstance().ManipulasiData(sql, dados);
            else
                DbContext.Execute(sql, dados, transaction);
        }

        /// <summary>
        /// Removes the single row for one chassis and client pair; other clients of that chassis
        /// are untouched, and nothing happens if the pair has no row.
        /// </summary>
        public void Deleta(string pChassi, int pCliente, IDbTransaction transaction = null)
        {
            var sql = $@" Delete from OFI_FICHA_PROPRIETARIO                             
                             Where CHASSI = :Chassi and CLIENTE = :Cliente";

            // Property names match the :Chassi and :Cliente placeholders.
            var dados = new { Chassi = pChassi, Cliente = pCliente };

            if (transaction == null)
                Conexao.GetInstance().ManipulasiData(sql, dados);
            else
                DbContext.Execute(sql, dados, transaction);
        }

        /// <summary>
        /// Makes dados.CodigoCliente the sole current owner of dados.Chassi while keeping the
        /// earlier owners' rows with flag 'N'. Validation runs before any transaction is opened,
        /// and it uses the caller's transaction, or none, so a 412 error leaves the database
        /// untouched.
        /// </summary>
        public void TrocaProprietario(OfiTrocarProprietarioModel dados, IDbTransaction transaction = null)
        {
            ValidaDados(new OfiFichaProprietarioBaseModel
            {
                Chassi = dados.Chassi,
                Cliente = dados.CodigoCliente
            }, transaction);

            // controle caso a trasação não for passada (instanciando uma nova transacao)
            var isTransacaoPassada = transaction != null;
            // Opens a transaction only when the caller gave none; isTransacaoPassada records who
            // owns it, so commit and rollback below happen only for a transaction opened here.
            if (!isTransacaoPassada) transaction = DbContext.BeginTrasaction();

            try
            {
                
                // The name is looked up only when the caller left it empty. The lookup uses a
                // fresh FatClienteModulo on the same DbContext and casts the transaction to
                // DbTransaction; an IDbTransaction of another type makes the cast throw
                // InvalidCastException, which the catch below handles like any other failure.
                if(string.IsNullOrEmpty(dados.NomeCliente))
                {
                    dados.NomeCliente = new FatClienteModulo(DbContext).ObterClienteNome(dados.CodigoCliente, (DbTransaction)transaction);
                }

                // Order matters. First every row of the chassis is set to 'N'. Then any old row of
                // the new client is deleted, so the insert cannot clash on the CHASSI, CLIENTE
                // key. Then a fresh 'S' row is written. Example: rows 10 'S' and 20 'N', transfer
                // to 20: both become 'N', row 20 is deleted and recreated as 'S' with today's
                // date, and row 10 stays 'N'.
                AtualizaProprietarioAtual('N', dados.Chassi, null, transaction);
                Deleta(dados.Chassi, dados.CodigoCliente, transaction);
                // The new row takes DateTime.Now as acquisition date and 'P' as vehicle user type,
                // and keeps at most the first 40 characters of the client name.
                Insere(new OfiFichaProprietarioResumidaModel
                {
                    Chassi = dados.Chassi,
                    Cliente = dados.CodigoCliente,
                    DtaAquisicao = DateTime.Now,
                    UsuarioVeiculo = 'P',
                    NomeUsuario = dados.NomeCliente.Truncate(40),
                    ProprietarioAtual = 'S'
                }, transaction);

                // A transaction passed in by the caller is left open for the caller to commit.
                if (!isTransacaoPassada) DbContext.CommitTransaction(transaction);
            }
            catch (Exception)
            {
                // Rolls back only a transaction opened here, then uses a bare throw so the caller
                // gets the original exception and stack trace; a caller's transaction is left for
                // the caller to roll back.
                if (!isTransacaoPassada) DbContext.RollbackTransaction(transaction);
                throw;
            }
        }

        /// <summary>
        /// Seleciona registro da ficha do proprietario a partir de um Filtro, para selecionar a placa do proprietario do veiculo no Questionario de Satisfação.
        /// </summary>
        /// <param name="pFiltro">Selecionados separados por ","</param>
        /// <returns></returns>
        public static SelRegistro SelRegistroPlacaQuestionario(OfiFichaProprietarioSelRegistro pFiltro, bool multiplaEscolha = false, string campoChave = "Placa;Modelo;DataVenda;Chassi", int indice = 2)
        {
            // Builds, but does not run, a selection list of the client's currently owned vehicles
            // with plate, model description, sale date and chassis; unlike the instance
            // SelRegistro methods below it returns without calling execute(). The default
            // campoChave names the four key fields separated by ';', in the same order as Colunas,
            // and indice defaults to 2.
            SelRegistro SelReg = new SelRegistro();
            // Marks the key as a string key, as the composite default key made of plate, model,
            // date and chassis implies.
            SelReg.fChaveTipoString = true;
            SelReg.fCampoChave = campoChave;
            // The model description comes from VEI_MODELO joined on both EMPRESA and MODELO of the
            // vehicle row; only rows flagged 'S' for the client are listed.
            SelReg.fCommandText =
                           $@" Select OFS.PLACA, VMO.DES_MODELO, OFS.DTA_VENDA, OFS.CHASSI 
                                           from OFI_FICHA_PROPRIETARIO OFP, OFI_FICHA_SEGUIMENTO OFS, VEI_MODELO VMO 
                                           where OFP.PROPRIETARIO_ATUAL = 'S' and OFP.CLIENTE = {pFiltro.Cliente} 
                                           and OFS.CHASSI = OFP.CHASSI and VMO.EMPRESA = OFS.EMPRESA and VMO.MODELO = OFS.MODELO ";
            SelReg.Colunas = new string[] { "Placa", "Modelo", "Data Venda", "Chassi" };
            SelReg.fIndice = indice;
            SelReg.fMultiplaEscolha = multiplaEscolha;
            // Passes through the entries the caller has already selected, so the list can show
            // them as chosen.
            SelReg.fSelecionados = pFiltro.Selecionados;
            return SelReg;
        }

        /// <summary>
        /// Recupera os veiculos do cliente iformado no request.
        /// </summary>
        /// <param name="request"></param>
        /// <returns>Lista de veiculos do cliente informado.</returns>
        public List<ProcurarFichaSeguimentoResult> ProcurarVeiculosDoCliente(VeiculosClienteRequest request)
        {
            // Lists every vehicle linked to a client in OFI_FICHA_PROPRIETARIO within one Empresa
            // and Revenda. The SQL is assembled in pieces: this column list, an optional computed
            // column, the FROM clause, then the join and filters. Each column is aliased to the
            // property name of ProcurarFichaSeguimentoResult so the rows map onto that type.
            var sql = $@"SELECT FichaSeguimento.CHASSI Chassi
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
";
            // Only CodigoOrigem 27 or 28 adds the KmUltimaOs column. It is the highest
            // KILOMETRAGEM among the vehicle's service orders whose SITUACAO_OS is not 7 and whose
            // DTA_EMISSAO equals the latest emission date among such orders. Example: orders on
            // day 1 with 5000 km and on day 2 with 8000 and 8100 km give 8100. A vehicle with no
            // such orders gets null.
            if (request.CodigoOrigem == 27 ||
                request.CodigoOrigem == 28)
            {
                // Starts with a comma because it follows the last column of the base list, and it
                // must be appended before the FROM clause.
                sql += @", (select max(OS.KILOMETRAGEM) 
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
            }

            // FROM is added only after the optional column so that column stays inside the select
            // list.
            sql += @" FROM OFI_FICHA_SEGUIMENTO FichaSeguimento ";

            // :Empresa, :Revenda and :Cliente are bound from properties of the request. With
            // ApenasProprietarioAtual false, vehicles the client owned earlier ('N') are also
            // listed. Because CHASSI, CLIENTE is the key and the client is fixed, each chassis
            // appears once, ordered by chassis.
            sql += $@" inner join OFI_FICHA_PROPRIETARIO FP on (FP.CHASSI = FichaSeguimento.CHASSI)
                       WHERE FichaSeguimento.Empresa = :Empresa
                         AND FichaSeguimento.Revenda = :Revenda
                         AND FP.CLIENTE = :Cliente
                         {(request.ApenasProprietarioAtual ? " AND FP.PROPRIETARIO_ATUAL = 'S' " : "")}
                         ORDER BY FichaSeguimento.CHASSI";

            // The request object itself is the parameter source, so its property names must match
            // the placeholders.
            return DbContext.ObterLista<ProcurarFichaSeguimentoResult>(sql, request, null, true);
        }

        /// <summary>
        /// Recupera os clientes do veiculo iformado no request. No qual contém a chassi do veiculo a ser consultado.
        /// </summary>
        /// <param name="request"></param>
        /// <returns>Lista de clientes do veiculo informado.</returns>
        public List<BuscaClienteAtendimentoBalcaoModel> ProcurarClientesDoVeiculo(ClientesVeiculoRequest request)
        {
            // Collects the current owners of a chassis within an Empresa and Revenda, expanded
            // into the customer details that counter service uses; an empty list comes back when
            // no row matches.
            var listaRetorno = new List<BuscaClienteAtendimentoBalcaoModel>();
            // Only client codes whose owner row for the chassis is flagged 'S' are selected, and
            // the vehicle row must belong to the request's Empresa and Revenda.
            var sql = $@" select FP.CLIENTE
                               from OFI_FICHA_PROPRIETARIO FP
                              inner join OFI_FICHA_SEGUIMENTO FS on (FS.CHASSI = FP.CHASSI)
                              where FP.CHASSI = :Chassi
                                and FS.EMPRESA = :Empresa
                                and FS.REVENDA = :Revenda
                                and FP.PROPRIETARIO_ATUAL = 'S'  
                                {(request.ApenasProprietarioAtual ? " AND FP.PROPRIETARIO_ATUAL = 'S' " : "")}";

            // Fetches just the integer client codes; the details are loaded one client at a time
            // below.
            var listaClienteCodigo = DbContext.ObterListaScalar<int>(sql, request, null, true);

            // A new ConsultaClientesModulo is created without this module's DbContext. Each code
            // triggers one BuscaClienteAtendimentoBalcao call, and every result of each call is
            // appended in the order the codes came back.
            var consultaClientesModulo = new ConsultaClientesModulo();
            foreach (var cliente in listaClienteCodigo)
            {
                listaRetorno.AddRange(consultaClientesModulo.BuscaClienteAtendimentoBalcao(new DadosPesquisaClienteAtendimentoBalcaoModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Cliente = cliente
                }));
            }
            return listaRetorno; 
        }

        /// <summary>
        /// Tells whether a row exists for this exact client and chassis pair; the anonymous
        /// object's property names match the :CodigoCliente and :Chassi placeholders, and the
        /// transaction lets rows written earlier in it count.
        /// </summary>
        public bool ExisteRegistro(int CodigoCliente, string Chassi, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("OFI_FICHA_PROPRIETARIO", "CLIENTE = :CodigoCliente and CHASSI = :Chassi", new { CodigoCliente, Chassi }, transaction);
        }

        /// <summary>
        /// Obter o cliente do proprietario atual a partir da chassi.
        /// </summary>
        /// <param name="chassi"></param>
        /// <returns></returns>
        public int ObterProprietarioAtualVeiculo(string chassi)
        {
            // Returns the client code of the row flagged 'S' for the chassis; it runs without a
            // transaction, so rows written in a transaction that has not yet been committed may
            // not be seen.
            var sql = @" Select CLIENTE from OFI_FICHA_PROPRIETARIO
                           where CHASSI = :chassi
                             and PROPRIETARIO_ATUAL = 'S'";

            return DbContext.ObterScalar<int>(sql, new { chassi = chassi });
        }

        /// <summary>
        /// Obter lista com informações do(s) veículo(s) que pertence ao cliente que o cliente é proprietário OU que veículo é cadastro para uso do cliente.
        /// </summary>
        /// <param name="cliente"></param>
        /// <returns>DadosVeiculoClienteResponse</returns>
        public List<DadosVeiculoClienteResponse> ObterListaVeiculosCliente(int cliente)
        {
            // Returns the vehicles a client currently owns. Only when there are none does it fall
            // back to the vehicles the client is registered to use, so the two lists are never
            // merged. Example: client 10 owns nothing but is a registered user of chassis X owned
            // by client 20, so the result is X, with ProprietarioAtual taken from client 20's row.
            List<DadosVeiculoClienteResponse> response;
            // The shared select list is joined to either FROM clause; both queries alias the same
            // columns, so they map onto the same response type.
            var sqlCampos = @" select FIC.CHASSI as Chassi,
                                          FIC.PLACA as Placa,
                                          FIC.MODELO as Modelo,
                                          FIC.ANO_FABRICACAO as AnoFabricacao,
                                          FIC.ANO_MODELO as AnoModelo,
                                          FIC.COR as Cor,
                                          FIC.TIPO_VEICULO as TipoVeiculo,
                                          FIC.COMBUSTIVEL as Combustivel,
                                          FIC.KM_MEDIA as KMMedia,
                                          FIC.CATEGORIA as Categoria,
                                          FIC.EMPRESA as Empresa,
                                          FIC.REVENDA as Revenda,
                                          FIC.CEP_PLACA as CEPPlaca,
                                          FIC.VERSAO as Versap,
                                          FIC.MOTOR as Motor,
                                          FIC.IDENTIFICACAO as Identificacao,
                                          FIC.COD_FROTA as CodFrota,
                                          FIC.CERTIFICADO as Certificado,
                                          PRO.PROPRIETARIO_ATUAL as ProprietarioAtual,
                                          FIC.SPMC as SPMC";

            // The owner query keeps only rows flagged 'S' and sorts by plate.
            var sqlProprietario = @" from OFI_FICHA_PROPRIETARIO PRO,
                                       OFI_FICHA_SEGUIMENTO FIC
                                 where PRO.CLIENTE = :cliente
                                   and FIC.CHASSI = PRO.CHASSI
                                   and PRO.PROPRIETARIO_ATUAL = 'S'
                              order by FIC.PLACA ";

            // The user query links OFI_FICHA_PROPRIETARIO_USUARIO to the owner row through both
            // chassis and client, and it does not filter on the current-owner flag, so a vehicle
            // can be listed under a former owner's row.
            var sqlCliente = @" from OFI_FICHA_PROPRIETARIO_USUARIO FPU,
                                       OFI_FICHA_PROPRIETARIO PRO,
                                       OFI_FICHA_SEGUIMENTO FIC
                                 where FPU.CLIENTE_USUARIO = :cliente
                                   and PRO.CHASSI = FPU.CHASSI
                                   and PRO.CLIENTE = FPU.CLIENTE
                                   and FIC.CHASSI = PRO.CHASSI
                                 order by FIC.PLACA ";

            response = DbContext.ObterLista<DadosVeiculoClienteResponse>(sqlCampos + sqlProprietario, new { cliente }, null, true);
            // An empty owner list is the only case that triggers the second query.
            if (response.Count == 0)
            {
                response = DbContext.ObterLista<DadosVeiculoClienteResponse>(sqlCampos + sqlCliente, new { cliente }, null, true);
            }

            return response;
        }

        /// <summary>
        /// Lists every client row of a chassis, current and former, with the client's name and
        /// person type. The LEFT JOIN keeps rows whose client has no FAT_CLIENTE record; in those
        /// rows NomeCliente and PessoaFisicaJuridica come back null.
        /// </summary>
        public List<OfiFichaProprietarioResult> ObterProprietariosPorChassi(string chassi, IDbTransaction transaction = null)
        {
            var cmd = @"select ofp.CHASSI as Chassi,
                                  ofp.CLIENTE as Cliente,
                                  fc.NOME as NomeCliente,
                                  fc.FISJUR as PessoaFisicaJuridica,
                                  ofp.VENDEDOR as Vendedor,
                                  ofp.REVENDA as Revenda,
                                  ofp.CEP_REVENDA as CepRevenda,
                                  ofp.DTA_AQUISICAO as DataAquisicao,
                                  ofp.DTA_VEN_SEGURO as DataVencimentoSeguro,
                                  ofp.DTA_VEN_LICENCIAMENT as DataVencimentoLicenciamento,
                                  ofp.PERIODICIDADE_TROCA as PeriodicidadeTroca,
                                  ofp.DTA_VENDA as DataVenda,
                                  ofp.PRAZO_FINANCIAMENTO as PrazoFinanciamento,
                                  ofp.USUARIO_VEICULO as UsuarioVeiculo,
                                  ofp.NOME_USUARIO as NomeUsuario,
                                  ofp.PROPRIETARIO_ATUAL as ProprietarioAtual,
                                  ofp.DTA_PROXIMO_IPVA as DataProximoIpva,
                                  ofp.ENVIADO_H3S as EnviadoH3s,
                                  ofp.CLIENTE_REVENDA as ClienteRevenda,
                                  ofp.DTA_ULT_ALTERACAO as DataUltimaAlteracao
                             from OFI_FICHA_PROPRIETARIO ofp LEFT JOIN FAT_CLIENTE fc on fc.CLIENTE = ofp.CLIENTE
                             where Chassi = :chassi";

            return DbContext.ObterLista<OfiFichaProprietarioResult>(cmd, new { chassi }, transaction);
        }

        /// <summary>
        /// Adds an owner row unless that client already has one for the chassis; in that case the
        /// call does nothing and raises no error. It does not change the flag of other rows, so two
        /// rows can end up flagged 'S' if the caller does not clear them.
        /// </summary>
        public void IncluirProprietario(OfiFichaSeguimentoProprietario registro, IDbTransaction transaction = null)
        {
            // Loads all current and former client rows of the chassis to check for a duplicate in
            // memory.
            var listaOfiFichaOfiFichaProprietarioResult = ObterProprietariosPorChassi(registro.Chassi);

            bool registroJaExiste = false;

            // The loop only sets the flag to true and keeps going after a match, so the result is
            // the same whichever row matches.
            foreach (var item in listaOfiFichaOfiFichaProprietarioResult)
            {
                if (item.Cliente == registro.Cliente)
                {
                    registroJaExiste = true;
                }
            }

            // Writes all eighteen columns; the placeholders use the Data*-style property names of
            // OfiFichaSeguimentoProprietario, such as DataAquisicao.
            string cmd = @"insert into OFI_FICHA_PROPRIETARIO (CHASSI,
                                                               CLIENTE,
                                                               VENDEDOR,
                                                               REVENDA,
                                                               CEP_REVENDA,
                                                               DTA_AQUISICAO,
                                                               DTA_VEN_SEGURO,
                                                               DTA_VEN_LICENCIAMENT,
                                                               PERIODICIDADE_TROCA,
                                                               DTA_VENDA,
                                                               PRAZO_FINANCIAMENTO,
                                                               USUARIO_VEICULO,
                                                               NOME_USUARIO,
                                                               PROPRIETARIO_ATUAL,
                                                               DTA_PROXIMO_IPVA,
                                                               ENVIADO_H3S,
                                                               CLIENTE_REVENDA,
                                                               DTA_ULT_ALTERACAO)
                                                      values (:Chassi,
                                                              :Cliente,
                                                              :Vendedor,
                                                              :Revenda,
                                                              :CepRevenda,
                                                              :DataAquisicao,
                                                              :DataVencimentoSeguro,
                                                              :DataVencimentoLicenciamento,
                                                              :PeriodicidadeTroca,
                                                              :DataVenda,
                                                              :PrazoFinanciamento,
                                                              :UsuarioVeiculo,
                                                              :NomeUsuario,
                                                              :ProprietarioAtual,
                                                              :DataProximoIpva,
                                                              :EnviadoH3s,
                                                              :ClienteRevenda,
                                                              :DataUltimaAlteracao)";


            // Runs the insert inside the given transaction, if any, only when no duplicate was
            // found.
            if (!registroJaExiste)
            {
                DbContext.Execute(cmd, registro, transaction);
            }
        }

        /// <summary>
        /// Updates the details of the row for one chassis and client pair; CHASSI and CLIENTE only
        /// select the row and are never changed.
        /// </summary>
        public void AlterarDadosProprietario(OfiFichaSeguimentoProprietario registro, IDbTransaction transaction = null)
        {
            var cmdUpdate = @"update  OFI_FICHA_PROPRIETARIO
                              set  VENDEDOR = :Vendedor,
                                   REVENDA = :Revenda,
                                   CEP_REVENDA = :CepRevenda,
                                   DTA_AQUISICAO = :DataAquisicao,
                                   DTA_VEN_SEGURO = :DataVencimentoSeguro,
                                   DTA_VEN_LICENCIAMENT = :DataVencimentoLicenciamento,
                                   PERIODICIDADE_TROCA = :PeriodicidadeTroca,
                                   DTA_VENDA = :DataVenda,
                                   PRAZO_FINANCIAMENTO = :PrazoFinanciamento,
                                   USUARIO_VEICULO = :UsuarioVeiculo,
                                   NOME_USUARIO = :NomeUsuario,
                                   PROPRIETARIO_ATUAL = :ProprietarioAtual,
                                   DTA_PROXIMO_IPVA = :DataProximoIpva,
                                   ENVIADO_H3S = :EnviadoH3s,
                                   CLIENTE_REVENDA = :ClienteRevenda,
                                   DTA_ULT_ALTERACAO = :DataUltimaAlteracao                              	  
                             where CHASSI = :Chassi
                               and CLIENTE = :Cliente";
            // When the row is being made current, every row of the chassis is first set to 'N' and
            // the update below then sets this row back to 'S'. Example: rows 10 'S' and 20 'N',
            // updating 20 with 'S' ends with 10 'N' and 20 'S'. With 'N', other rows keep their
            // flags.
            if (registro.ProprietarioAtual == 'S')
            {
                DbContext.Execute("update OFI_FICHA_PROPRIETARIO set PROPRIETARIO_ATUAL = 'N' where CHASSI = :Chassi", registro, transaction);
            }
            // Runs after the reset so this row's new flag is not overwritten; both statements
            // share the transaction, so they commit or fail together when one is given.
            DbContext.Execute(cmdUpdate, registro, transaction);

        }

        /// <summary>
        /// Builds and runs a multiple-choice list of the current owner's spouse and dependents who
        /// are not yet registered as users of this vehicle. TIPO_DEPENDENTE 'C' is shown as
        /// 'CONJUGE' and 'D' as 'DEPENDENTE'; other types are excluded.
        /// </summary>
        public SelRegistro SelRegistroDependentesProprietario(SelRegistroDependentesProprietario pFiltro)
        {
            // The NOT EXISTS drops clients already in OFI_FICHA_PROPRIETARIO_USUARIO for this
            // chassis. Sorting by TIPO_DEPENDENTE puts 'C' rows before 'D' rows.
            var sql = $@"  select FCL.CLIENTE as Cliente,
                                     FCL.NOME as Nome,
	                                 case
                                       when FCL.TIPO_DEPENDENTE = 'C' then 'CONJUGE'
                                       else 'DEPENDENTE'
                                     end as TIPO
                                from OFI_FICHA_PROPRIETARIO OFP,
                                     FAT_CLIENTE FCL
                               where OFP.CHASSI = :Chassi
                                 and OFP.PROPRIETARIO_ATUAL = 'S'
                                 and FCL.CLIENTE_TITULAR = OFP.CLIENTE
                                 and FCL.TIPO_DEPENDENTE in ('D', 'C')
                                 and not exists (select CLIENTE_USUARIO
                                                   from OFI_FICHA_PROPRIETARIO_USUARIO
                                                  where CHASSI = OFP.CHASSI
                                                    and CLIENTE_USUARIO = FCL.CLIENTE
                                                )
                            order by FCL.TIPO_DEPENDENTE";

            // The key is the numeric Cliente column, so fChaveTipoString is false.
            var SelReg = new SelRegistro();
            SelReg.fChaveTipoString = false;
            SelReg.fCampoChave = "Cliente";
            SelReg.fCaption = "Seleção de Usuários do Veículo";
            SelReg.fSeparadorCampo = ".";
            SelReg.fSeparadorRegistro = ",";
            SelReg.Colunas = new string[] { "Cliente", "Nome", "Tipo" };

            SelReg.fCommandText = sql;
            // Unlike SelRegistroPlacaQuestionario, the chassis is passed as a bound parameter
            // through Parameters.
            SelReg.Parameters = new { Chassi = pFiltro.Chassi };
            SelReg.fIndice = 0;
            SelReg.fMultiplaEscolha = true;

            // Previously chosen entries must be set before execute() so the run can take them into
            // account.
            SelReg.fSelecionados = pFiltro.Selecionados;
            SelReg.execute();
            return SelReg;
        }
    
        /// <summary>
        /// Inserts an owner row with thirteen columns; CEP_REVENDA, DTA_PROXIMO_IPVA, ENVIADO_H3S,
        /// CLIENTE_REVENDA and DTA_ULT_ALTERACAO are left out. The placeholders use the Dta*-style
        /// names of OfiFichaProprietarioModel, and other rows of the chassis keep their flags.
        /// </summary>
        public void InserirFichaProprietarioVendaDireta(OfiFichaProprietarioModel fichaProprietario, IDbTransaction transaction=null)
        {
            this.DbContext.Execute(
            $@"INSERT INTO OFI_FICHA_PROPRIETARIO
	                            (CHASSI,
                                CLIENTE,
                                VENDEDOR,
                                REVENDA,
                                DTA_AQUISICAO,
                                DTA_VENDA,
                                USUARIO_VEICULO,
                                NOME_USUARIO,
                                PROPRIETARIO_ATUAL,
                                DTA_VEN_SEGURO,
                                DTA_VEN_LICENCIAMENT,
                                PERIODICIDADE_TROCA,
                                PRAZO_FINANCIAMENTO) 
                            VALUES
                                (:Chassi,
                                :Cliente,
                                :Vendedor,
                                :Revenda,
                                :DtaAquisicao,
                                :DtaVenda,
                                :UsuarioVeiculo,
                                :NomeUsuario,
                                :ProprietarioAtual,
                                :DtaVenSeguro,
                                :DtaVenLicenciament,
                                :PeriodicidadeTroca,
                                :PrazoFinanciamento)"
            , fichaProprietario, transaction);
        }

        /// <summary>
        /// Updates the same set of columns for one chassis and client pair and always sets
        /// ENVIADO_H3S back to 'N'. The given PROPRIETARIO_ATUAL is written as is; other rows of
        /// the chassis are not reset as they are in AlterarDadosProprietario.
        /// </summary>
        public void AlterarFichaProprietarioVendaDireta(OfiFichaProprietarioModel fichaProprietario, IDbTransaction transaction=null)
        {
            this.DbContext.Execute(
            @"UPDATE OFI_FICHA_PROPRIETARIO SET 
								VENDEDOR= :Vendedor,
								REVENDA= :Revenda,
								DTA_AQUISICAO= :DtaAquisicao,
								DTA_VENDA= :DtaVenda,
								DTA_VEN_SEGURO= :DtaVenSeguro,
								DTA_VEN_LICENCIAMENT= :DtaVenLicenciament,
								PERIODICIDADE_TROCA= :PeriodicidadeTroca,
								PRAZO_FINANCIAMENTO= :PrazoFinanciamento,
								USUARIO_VEICULO = :UsuarioVeiculo,
								ENVIADO_H3S= 'N',
								NOME_USUARIO= :NomeUsuario,
								PROPRIETARIO_ATUAL= :ProprietarioAtual
								WHERE CHASSI  = :Chassi
								AND CLIENTE = :Cliente"
            , fichaProprietario, transaction);
        }
        /// <summary>
        /// Retorna o min data aquisição por chassi
        /// </summary>
        /// <param name="chassi"></param>
        /// <returns>Menor data de aquisição do chassi</returns>
        public DateTime? ObterMinDataAquisicaoPorChassi(string chassi, IDbTransaction transaction = null)
        {
            // Returns the earliest acquisition date across all clients of the chassis, current or
            // former. MIN yields NULL when the chassis has no rows, and the nullable return type
            // can carry that.
            string sql = @"SELECT MIN(DTA_AQUISICAO) AS DTA_AQUISICAO 
                    FROM OFI_FICHA_PROPRIETARIO 
                    WHERE CHASSI = :chassi";

            return this.DbContext.ObterScalar<DateTime?>(sql, new { chassi = chassi }, transaction);
        }

        /// <summary>
        /// Inserts a full row from OfiFichaProprietarioModel and turns the affected-row count into
        /// a message: more than zero reports success, otherwise the "nothing saved" text. A failing
        /// insert is not caught here, so its exception reaches the caller.
        /// </summary>
        public string CriaRegistroOfiFichaProprietario(OfiFichaProprietarioModel registro, IDbTransaction transaction = null)
        {
            //  Related table key field name(s): CHASSI, CLIENTE
            
            var sql = @"INSERT INTO Ofi_ficha_proprietario (
					CHASSI,
					CLIENTE,
					VENDEDOR,
					REVENDA,
					CEP_REVENDA,
					DTA_AQUISICAO,
					DTA_VEN_SEGURO,
					DTA_VEN_LICENCIAMENT,
					PERIODICIDADE_TROCA,
					DTA_VENDA,
					PRAZO_FINANCIAMENTO,
					USUARIO_VEICULO,
					NOME_USUARIO,
					PROPRIETARIO_ATUAL,
					DTA_PROXIMO_IPVA,
					ENVIADO_H3S,
					CLIENTE_REVENDA,
					DTA_ULT_ALTERACAO)
					VALUES (
					:Chassi,
					:Cliente,
					:Vendedor,
					:Revenda,
					:CepRevenda,
					:DtaAquisicao,
					:DtaVenSeguro,
					:DtaVenLicenciament,
					:PeriodicidadeTroca,
					:DtaVenda,
					:PrazoFinanciamento,
					:UsuarioVeiculo,
					:NomeUsuario,
					:ProprietarioAtual,
					:DtaProximoIpva,
					:EnviadoH3s,
					:ClienteRevenda,
					:DtaUltAlteracao)";
            
        	if(this.DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Rewrites every column of the row found by the original key, including CHASSI and CLIENTE
        /// themselves, so a record can be moved to another chassis or client. The :OriginalChassi
        /// and :OriginalCliente placeholders pick the row being changed.
        /// </summary>
        public string AlteraRegistroOfiFichaProprietario(OfiFichaProprietarioModel registro, OfiFichaProprietarioBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            //  Related table key field name(s): CHASSI, CLIENTE
            
            var sql = @"UPDATE Ofi_ficha_proprietario SET 
						CHASSI = :Chassi,
						CLIENTE = :Cliente,
						VENDEDOR = :Vendedor,
						REVENDA = :Revenda,
						CEP_REVENDA = :CepRevenda,
						DTA_AQUISICAO = :DtaAquisicao,
						DTA_VEN_SEGURO = :DtaVenSeguro,
						DTA_VEN_LICENCIAMENT = :DtaVenLicenciament,
						PERIODICIDADE_TROCA = :PeriodicidadeTroca,
						DTA_VENDA = :DtaVenda,
						PRAZO_FINANCIAMENTO = :PrazoFinanciamento,
						USUARIO_VEICULO = :UsuarioVeiculo,
						NOME_USUARIO = :NomeUsuario,
						PROPRIETARIO_ATUAL = :ProprietarioAtual,
						DTA_PROXIMO_IPVA = :DtaProximoIpva,
						ENVIADO_H3S = :EnviadoH3s,
						CLIENTE_REVENDA = :ClienteRevenda,
						DTA_ULT_ALTERACAO = :DtaUltAlteracao
					WHERE
						CHASSI = :OriginalChassi
					AND CLIENTE = :OriginalCliente";
            
        	try{
        		// Zero affected rows, meaning no row matched the original key, returns the
        		// "nothing updated" message instead of throwing.
        		if(this.DbContext.Execute(sql, new { registro, identificadorRegistro }, transaction) > 0)
        	        return "Registro atualizado com sucesso";
        	
        	    return "Nenhum registro foi atualizado";
            }
            catch(Exception ex){
                // Any failure is rethrown as BeltaroException with code 412 and the original
                // exception text appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela \'Ofi_ficha_proprietario\'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
            }          
        }

        /// <summary>
        /// Loads a single row by its CHASSI, CLIENTE key; identificadorRegistro supplies the
        /// :Chassi and :Cliente values, and the column aliases map onto OfiFichaProprietarioModel.
        /// </summary>
        public OfiFichaProprietarioModel ObterRegistroOfiFichaProprietario(OfiFichaProprietarioBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            //  Related table key field name(s): CHASSI, CLIENTE
            
            var sql = @"SELECT 
						CHASSI Chassi,
						CLIENTE Cliente,
						VENDEDOR Vendedor,
						REVENDA Revenda,
						CEP_REVENDA CepRevenda,
						DTA_AQUISICAO DtaAquisicao,
						DTA_VEN_SEGURO DtaVenSeguro,
						DTA_VEN_LICENCIAMENT DtaVenLicenciament,
						PERIODICIDADE_TROCA PeriodicidadeTroca,
						DTA_VENDA DtaVenda,
						PRAZO_FINANCIAMENTO PrazoFinanciamento,
						USUARIO_VEICULO UsuarioVeiculo,
						NOME_USUARIO NomeUsuario,
						PROPRIETARIO_ATUAL ProprietarioAtual,
						DTA_PROXIMO_IPVA DtaProximoIpva,
						ENVIADO_H3S EnviadoH3s,
						CLIENTE_REVENDA ClienteRevenda,
						DTA_ULT_ALTERACAO DtaUltAlteracao
					FROM Ofi_ficha_proprietario 
					WHERE 
						CHASSI = :Chassi
					AND CLIENTE = :Cliente";
            
            return this.DbContext.Obter<OfiFichaProprietarioModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Sets the flag on exactly one row chosen by chassis and client. Unlike
        /// AtualizaProprietarioAtual without a client, other rows of the chassis are left as they
        /// are, and the transaction is passed straight to DbContext.Execute even when it is null.
        /// </summary>
        public void AlteraProprietarioAtualOfiFichaProprietario(
            char proprietarioAtual,
            string originalChassi,
            int originalCliente, 
            IDbTransaction transaction = null)
        {
            //  Related table key field name(s): CHASSI, CLIENTE
            
            var sql = @"UPDATE Ofi_ficha_proprietario SET 
						PROPRIETARIO_ATUAL = :proprietarioAtual
					WHERE
						CHASSI = :originalChassi
					AND CLIENTE = :originalCliente";
            
        	this.DbContext.Execute(sql, new { proprietarioAtual, originalChassi, originalCliente }, transaction);
        }
        /// <summary>
        /// Retorna o proprietario atual por chassi e cliente
        /// </summary>
        /// <param name="Chassi"></param>
        /// <param name="cliente"></param>
        /// <returns></returns>
        public char? ObterProprietarioAtualPeloChassiECliente(
            string chassi,
            int cliente)
        {
            // Reads the PROPRIETARIO_ATUAL flag of one chassis and client pair as a nullable char,
            // so the caller can test 'S' or 'N'; it runs outside any transaction.
            var sql = @" Select PROPRIETARIO_ATUAL from OFI_FICHA_PROPRIETARIO
                           where CHASSI = :chassi
                             and CLIENTE = :cliente ";

            return DbContext.ObterScalar<char?>(sql, new { chassi, cliente }); 
        }

        /// <summary>
        /// Builds and runs a single-choice list of the client's current vehicles showing chassis,
        /// brand and model. The brand is reached through the model's family: VEI_MODELO, then
        /// VEI_FAMILIA on EMPRESA and FAMILIA, then GER_MARCA on MARCA. A vehicle whose model,
        /// family or brand row is missing is left out.
        /// </summary>
        public SelRegistro SelRegistroVeiculoPadrao(SelRegistroVeiculoPadraoRequest pFiltro)
        {
            var SelReg = new SelRegistro();
            SelReg.fChaveTipoString = false;
            SelReg.fCampoChave = "Chassi";
            SelReg.fSeparadorCampo = ".";
            SelReg.fSeparadorRegistro = ",";
            SelReg.Colunas = new string[] { "Chassi", "Marca", "Modelo" };

            SelReg.fCommandText =
                           $@"select OFS.CHASSI, GMA.NOME_MARCA, VMO.DES_MODELO  
                                     from OFI_FICHA_PROPRIETARIO OFP, OFI_FICHA_SEGUIMENTO OFS,  
                                          VEI_MODELO VMO, VEI_FAMILIA VFA, GER_MARCA GMA  
                                    where OFP.CLIENTE =  {pFiltro.Cliente}
                                      and OFP.PROPRIETARIO_ATUAL = 'S' 
                                      and OFS.CHASSI  = OFP.CHASSI 
                                      and VMO.EMPRESA = OFS.EMPRESA 
                                      and VMO.MODELO  = OFS.MODELO 
                                      and VFA.EMPRESA = VMO.EMPRESA 
                                      and VFA.FAMILIA = VMO.FAMILIA 
                                      and GMA.MARCA   = VFA.MARCA";
            // Column 0 (Chassi) is the key column, matching fCampoChave.
            SelReg.fIndice = 0;
            SelReg.fMultiplaEscolha = false;
            SelReg.fSelecionados = pFiltro.Selecionados;
            SelReg.execute();
            return SelReg;
        }

        /// <summary>
        /// Static variant that lists the client's current vehicles with chassis, plate and model
        /// code, without joining the model table. The client comes from a separate argument and is
        /// bound as :Cliente; pFiltro supplies only the entries already selected.
        /// </summary>
        public static SelRegistro SelRegistroChassiPlacaModelo(BuscaSelRegistro pFiltro, int cliente, bool multiplaEscolha = false)
        {
            SelRegistro SelReg = new SelRegistro();
            SelReg.fIndice = 0;
            SelReg.fChaveTipoString = false;
            SelReg.fCampoChave = "Chassi";
            SelReg.fCommandText = @"   SELECT
                                        OFP.CHASSI,
                                        OFS.PLACA,
                                        OFS.MODELO
                                    FROM
                                        OFI_FICHA_PROPRIETARIO OFP
                                    INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON OFP.CHASSI = OFS.CHASSI
                                    WHERE
                                        OFP.CLIENTE = :Cliente
                                        AND OFP.PROPRIETARIO_ATUAL = 'S'";
            SelReg.Parameters = new { Cliente = cliente };
            SelReg.Colunas = new string[] { "Chassi", "Placa", "Modelo" };
            SelReg.fMultiplaEscolha = multiplaEscolha;
            SelReg.fSelecionados = pFiltro.Selecionados;
            SelReg.execute();
            return SelReg;
        }
        /// <summary>
        /// Retorna os dados do proprietario avaliação
        /// </summary>
        /// <param name="placa"></param>
        /// <param name="chassi"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public DadosFichaProprietarioAvaliacao RetornaDadosFichaProprietarioAvaliacao(string placa, string chassi, IDbTransaction transaction=null)
        {
            // Fetches the client and acquisition date of the current owner, found by plate or by
            // chassis. When both are given, the chassis query replaces the plate query. When
            // neither is given, sql stays empty and is passed on as it is.
            var sql = "";
            if(!String.IsNullOrEmpty(placa)){
                // A plate can match more than one vehicle row, so the chassis lookup uses IN and
                // sorts by chassis before a single row is read.
                sql = @"select CLIENTE Cliente,
                               DTA_AQUISICAO DtaAquisicao
                          from OFI_FICHA_PROPRIETARIO
                         where CHASSI in (select CHASSI from OFI_FICHA_SEGUIMENTO
                                           where PLACA = (:placa))
                           and PROPRIETARIO_ATUAL = 'S'
                         order by CHASSI";
            }
            if(!String.IsNullOrEmpty(chassi)){   
                sql = @"select CLIENTE Cliente,
                               DTA_AQUISICAO DtaAquisicao
                          from OFI_FICHA_PROPRIETARIO
                         where CHASSI = :chassi
                           and PROPRIETARIO_ATUAL = 'S'";
            }
            // Both values are always sent as parameters, and each query uses only the one it
            // names.
            return DbContext.Obter<DadosFichaProprietarioAvaliacao>(sql, new { placa, chassi }, transaction);
        }
    }
}
