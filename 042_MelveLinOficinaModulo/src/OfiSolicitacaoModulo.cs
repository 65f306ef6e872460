/*
 * Creates, validates and reads workshop service requests, the OFI_SOLICITACAO rows keyed by
 * company, dealership, contact and request number. Creation runs through
 * CriaRegistroOfiSolicitacao. It fills null defaults first. It then either runs the full
 * validation chain (ValidaCamposCriaRegistro, which calls ValidaCamposRegistro and
 * ValidaCamposParametro) or only derives the service type with PopulaTipoServico. After that it
 * draws a request number when none is set and inserts the row. The other members are parameterized
 * queries that take an optional transaction for counts, lists, labels and flags of a contact's
 * requests. All of them share this module's DbContext and the helper modules built lazily on first
 * use.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Peca;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ralretor;
using MelveLin.Fabrica.Ford;
using MelveLin.Fabrica.GM;
using MelveLin.Fabrica.RENNOTIA;
using MelveLin.Fabrica.Drabetix;
using MelveLin.Fabrica.Renault;
using MelveLin.Fabrica.VW;
using MelveLin.Geral;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.Veiculo.Modulo;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiSolicitacaoModulo : BaseModulo, DTO.Interfaces.Oficina.IOfiSolicitacaoModulo
    {
        /// <summary>
        /// Chains to the context constructor with null; which context is then used is decided by
        /// BaseModulo.
        /// </summary>
        public OfiSolicitacaoModulo() : this(null) { }
        /// <summary>
        /// The context given here becomes DbContext, which every query below uses and which most
        /// lazily built helpers receive too.
        /// </summary>
        public OfiSolicitacaoModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext) { }

        #region SQL

        /// <summary>
        /// Columns of OFI_SOLICITACAO as FuncoesGeraisOficinaModulo copies them between contacts,
        /// bound by the names of OfiSolicitacaoModel.
        /// </summary>
        private const string INSERT_INTO_OFI_SOLICITACAO = @"INSERT INTO OFI_SOLICITACAO
                                       (EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO, NRO_ORCAMENTO,
                                         DES_SOLICITACAO, SITUACAO, TIPO_SERVICO_OS, TIPO_SERVICO, PROBLEMA,
                                         DTA_PROVAVEL, BRIRAZO_PECA, PROXIMO_SERVICO, INFORMADA_ATENDIMENTO, DES_DIAGNOSTICO,
                                         POLITICA_PRECO_PECA, RECLAMACAO_GWM, COD_CCC_RECLAMACAO, CATEGORIA_SERVICO, SECAO_OFICINA,
                                         ITEM_CHECKLIST, MOTIVO_CANCELAMENTO, CONTADOR_CUPOM_FISCAL, NUMERO_COO, QUANDO_OCORREM,
                                         ONDE_OCORREM, FREQ_OCORREM, HIST_VEICULO, DTA_INCLUSAO, RENAULT_EDR, REVISAO_EXPRESSA)
                                 VALUES
                                       (:Empresa, :Revenda, :Contato, :NroSolicitacao, :NroOrcamento,
                                         :DesSolicitacao, :Situacao, :TipoServicoOs, :TipoServico, :Problema,
                                         :DtaProvavel, :BrirazoPeca, :ProximoServico, :InformadaAtendimento, :DesDiagnostico,
                                         :PoliticaPrecoPeca, :ReclamacaoGwm, :CodCccReclamacao, :CategoriaServico, :SecaoOficina,
                                         :ItemChecklist, :MotivoCancelamento, :ContadorCupomFiscal, :NumeroCoo, :QuandoOcorrem,
                                         :OndeOcorrem, :FreqOcorrem, :HistVeiculo, :DtaInclusao, :RenaultEdr, :RevisaoExpressa)";

        /// <summary>
        /// Rewrites the request found by its key (EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO).
        /// </summary>
        private const string UPDATE_OFI_SOLICITACAO = @"UPDATE OFI_SOLICITACAO
                                   SET NRO_ORCAMENTO = :NroOrcamento, DES_SOLICITACAO = :DesSolicitacao, SITUACAO = :Situacao,
                                       TIPO_SERVICO_OS = :TipoServicoOs, TIPO_SERVICO = :TipoServico, PROBLEMA = :Problema,
                                       DTA_PROVAVEL = :DtaProvavel, BRIRAZO_PECA = :BrirazoPeca, PROXIMO_SERVICO = :ProximoServico,
                                       INFORMADA_ATENDIMENTO = :InformadaAtendimento, DES_DIAGNOSTICO = :DesDiagnostico, POLITICA_PRECO_PECA = :PoliticaPrecoPeca,
                                       RECLAMACAO_GWM = :ReclamacaoGwm, COD_CCC_RECLAMACAO = :CodCccReclamacao, CATEGORIA_SERVICO = :CategoriaServico,
                                       SECAO_OFICINA = :SecaoOficina, ITEM_CHECKLIST = :ItemChecklist, MOTIVO_CANCELAMENTO = :MotivoCancelamento,
                                       CONTADOR_CUPOM_FISCAL = :ContadorCupomFiscal, NUMERO_COO = :NumeroCoo, QUANDO_OCORREM = :QuandoOcorrem,
                                       ONDE_OCORREM = :OndeOcorrem, FREQ_OCORREM = :FreqOcorrem, HIST_VEICULO = :HistVeiculo,
                                       RENAULT_EDR = :RenaultEdr, DTA_EXCLUSAO = :DtaExclusao,
                                       REVISAO_EXPRESSA = :RevisaoExpressa
                                 WHERE EMPRESA = :Empresa
                                   AND REVENDA = :Revenda
                                   AND CONTATO = :Contato
                                   AND NRO_SOLICITACAO = :NroSolicitacao";

        /// <summary>
        /// The requests under the alias os; the caller appends the WHERE clause.
        /// </summary>
        private const string SELECT_FROM_OFI_SOLICITACAO = @"SELECT os.* FROM OFI_SOLICITACAO os";

        #endregion

        #region Módulos

        /// <summary>
        /// Backing fields for the lazy properties below; each stays null until its property is
        /// first read, and is reused after that.
        /// </summary>
        private OfiTipoServicoModulo _ofiTipoServicoModulo;
        private OfiOrcamentoModulo _ofiOrcamentoModulo;
        private OfiSecaoModulo _ofiSecaoModulo;
        private OfiCategoriaServicoModulo _ofiCategoriaServicoModulo;
        private GerMotivoModulo _gerMotivoModulo;
        private Geral.Modulos.GerRevendaModulo _gerRevendaModulo;
        private OfiAtendimentoModulo _ofiAtendimentoModulo;
        private OfiParametroModulo _ofiParametroModulo;
        private Fabrica.Renault.Modulo.RenParametroModulo _renParametroModulo;
        private FuncoesGerais _funcoesGerais;
        private OfiFichaPeriodicosModulo _ofiFichaPeriodicosModulo;
        private OfiPecaSolicitadaModulo _ofiPecaSolicitadaModulo;

        /// <summary>
        /// The helper modules are made on first use, on this module's context: several of them
        /// make an OfiSolicitacaoModulo in turn, so making them in the constructor would loop.
        /// </summary>
        private OfiTipoServicoModulo ofiTipoServicoModulo => _ofiTipoServicoModulo ??= new OfiTipoServicoModulo(DbContext);
        private OfiOrcamentoModulo ofiOrcamentoModulo => _ofiOrcamentoModulo ??= new OfiOrcamentoModulo(DbContext);
        /// <summary>
        /// Built with its parameterless constructor, so this helper does not receive this module's
        /// DbContext.
        /// </summary>
        private OfiSecaoModulo ofiSecaoModulo => _ofiSecaoModulo ??= new OfiSecaoModulo();
        /// <summary>
        /// Also built without this module's DbContext, like the section helper above.
        /// </summary>
        private OfiCategoriaServicoModulo ofiCategoriaServicoModulo => _ofiCategoriaServicoModulo ??= new OfiCategoriaServicoModulo();
        private GerMotivoModulo gerMotivoModulo => _gerMotivoModulo ??= new GerMotivoModulo(DbContext);
        private Geral.Modulos.GerRevendaModulo gerRevendaModulo => _gerRevendaModulo ??= new Geral.Modulos.GerRevendaModulo(DbContext);
        private OfiAtendimentoModulo ofiAtendimentoModulo => _ofiAtendimentoModulo ??= new OfiAtendimentoModulo(DbContext);
        private OfiParametroModulo ofiParametroModulo => _ofiParametroModulo ??= new OfiParametroModulo(DbContext);
        private Fabrica.Renault.Modulo.RenParametroModulo renParametroModulo => _renParametroModulo ??= new Fabrica.Renault.Modulo.RenParametroModulo(DbContext);
        private FuncoesGerais funcoesGerais => _funcoesGerais ??= new FuncoesGerais(DbContext);
        private OfiFichaPeriodicosModulo ofiFichaPeriodicosModulo => _ofiFichaPeriodicosModulo ??= new OfiFichaPeriodicosModulo(DbContext);
        private OfiPecaSolicitadaModulo ofiPecaSolicitadaModulo => _ofiPecaSolicitadaModulo ??= new OfiPecaSolicitadaModulo(DbContext);

        #endregion

        /// <summary>
        /// Returns one request by its four key columns, with its status and service-measure codes
        /// decoded to labels, the mechanic's name and the contact's work order number added.
        /// </summary>
        public OfiSolicitacaoResultModel ObterOfiSolicitacao(int empresa, int revenda, long contato, int nroSolicitacao, IDbTransaction dbTransaction = null)
        {
            // Status codes 3 and 4 have no label, so they come back as an empty DesSituacao, as
            // does any other code not listed. The service-measure label falls back to the raw
            // RENNOTIA_SERVICE_MEASURE value when it is not 1, 2 or 3. Both joins are LEFT, so a
            // request with no mechanic or no work order is still returned, with DesMecanico and
            // NroOS null. The work order is matched by contact only, not by request number.
            var sql = $@"SELECT os.EMPRESA Empresa,
												   os.REVENDA Revenda,
												   os.CONTATO Contato,
												   os.NRO_SOLICITACAO NroSolicitacao,
												   os.NRO_ORCAMENTO NroOrcamento,
												   os.DES_SOLICITACAO DesSolicitacao,
												   os.SITUACAO Situacao,
                                                                   CASE 
									                                   WHEN os.SITUACAO = 0 THEN 'Atualizar OS'
									                                   WHEN os.SITUACAO = 1 THEN 'Aberto'
									                                   WHEN os.SITUACAO = 2 THEN 'Orçada'
									                                   WHEN os.SITUACAO = 5 THEN 'Comprometido'
									                                   WHEN os.SITUACAO = 6 THEN 'Andamento'
									                                   WHEN os.SITUACAO = 7 THEN 'Parado'
									                                   WHEN os.SITUACAO = 8 THEN 'Cancelado'
									                                   WHEN os.SITUACAO = 9 THEN 'Encerrado'
									                                   ELSE ''
								                                   END DesSituacao,
												   os.TIPO_SERVICO_OS TipoServicoOs,
												   os.TIPO_SERVICO TipoServico,
												   os.PROBLEMA Problema,
												   os.DTA_PROVAVEL DtaProvavel,
												   os.BRIRAZO_PECA BrirazoPeca,
												   os.PROXIMO_SERVICO ProximoServico,
												   os.INFORMADA_ATENDIMENTO InformadaAtendimento,
												   os.DES_DIAGNOSTICO DesDiagnostico,
												   os.POLITICA_PRECO_PECA PoliticaPrecoPeca,
												   os.RECLAMACAO_GWM ReclamacaoGwm,
												   os.COD_CCC_RECLAMACAO CodCccReclamacao,
												   os.CATEGORIA_SERVICO CategoriaServico,
												   os.SECAO_OFICINA SecaoOficina,
												   os.ITEM_CHECKLIST ItemChecklist,
												   os.MOTIVO_CANCELAMENTO MotivoCancelamento,
												   os.CONTADOR_CUPOM_FISCAL ContadorCupomFiscal,
												   os.NUMERO_COO NumeroCoo,
												   os.QUANDO_OCORREM QuandoOcorrem,
												   os.ONDE_OCORREM OndeOcorrem,
												   os.FREQ_OCORREM FreqOcorrem,
												   os.HIST_VEICULO HistVeiculo,
                                                                   os.TIPO_BARULHO TipoBarulho,
                                                                   os.TIPO_PISO TipoPiso,
												   os.TIPO_SOLICITACAO_MONTADORA TipoSolicitacaoMontadora,
												   os.ASSIST_TECNICA_1 AssistTecnica1,
												   os.ASSIST_TECNICA_2 AssistTecnica2,
												   os.ASSIST_TECNICA_3 AssistTecnica3,
												   os.ASSIST_TECNICA_4 AssistTecnica4,
												   os.ASSIST_TECNICA_5 AssistTecnica5,
												   os.ITEM_ESTOQUE_CAUSADOR_1 ItemEstoqueCausador1,
												   os.ITEM_ESTOQUE_CAUSADOR_2 ItemEstoqueCausador2,
												   os.ITEM_ESTOQUE_CAUSADOR_3 ItemEstoqueCausador3,
												   os.ITEM_ESTOQUE_CAUSADOR_4 ItemEstoqueCausador4,
												   os.ITEM_ESTOQUE_CAUSADOR_5 ItemEstoqueCausador5,
												   os.COD_FALHA CodFalha,
												   os.CAUSADOR_PROBLEMA CausadorProblema,
												   os.TIPO_SERVICO_OS_ANTERIOR TipoServicoOsAnterior,
												   os.ATUALIZADO_ELSA_ILS AtualizadoElsaIls,
												   os.NUMERO_COO_DAV NumeroCooDav,
												   os.IMPRIMU_OS ImprimuOs,
												   os.DTA_INCLUSAO DtaInclusao,
												   os.DES_CANCELAMENTO DesCancelamento,
												   os.ID_VWB_COR_SERVICO IdVwbCorServico,
												   os.COD_BARRAS CodBarras,
												   os.RENNOTIA_SERVICE_MEASURE RennotiaServiceMeasure,
								                                   CASE 
									                                   WHEN os.RENNOTIA_SERVICE_MEASURE = 1 THEN 'Manutenção'
									                                   WHEN os.RENNOTIA_SERVICE_MEASURE = 2 THEN 'Reclamação'
									                                   WHEN os.RENNOTIA_SERVICE_MEASURE = 3 THEN 'Desejo do Cliente'
									                                   ELSE CAST(os.RENNOTIA_SERVICE_MEASURE AS VARCHAR(10))
								                                   END RennotiaServiceMeasureDes,
												   os.RENAULT_EDR RenaultEdr,
												   os.TIPO_REVISAO_SERVICO TipoRevisaoServico,
												   os.GAR_RECALL_LANRERIA GarRecallLanreria,
												   os.CONFIRMADO_CLIENTE ConfirmadoCliente,
												   os.PESQUISAR Pesquisar,
												   os.REVISAO_EXPRESSA RevisaoExpressa,
												   os.RECLAME_CLIENTE_RENAULT ReclameClienteRenault,
												   os.DTA_EXCLUSAO DtaExclusao, 
                                                                   os.SOLICITACAO_SERV_PADRAO SolicitacaoServPadrao,
												   os.STATUS_REPARO_PEND StatusReparoPend, 
												   os.DES_SOLICITACAO_DETALHADA DesSolicitacaoDetalhada,
												   os.MECANICO Mecanico,
												   om.NOME DesMecanico,
                                                                   os.SITUACAO_NF SituacaoNf,
                                                                   os.PSA_FF_TIPO PsaFfTipo,
                                                                   ors.NRO_OS NroOS
											  FROM OFI_SOLICITACAO os
										 LEFT JOIN OFI_MECANICO om ON (os.EMPRESA = om.EMPRESA 
														AND os.REVENDA = om.REVENDA 
														AND os.MECANICO = om.MECANICO)
                                                         LEFT JOIN OFI_ORDEM_SERVICO ors ON (os.EMPRESA = ors.EMPRESA
                                                                                        AND os.REVENDA = ors.REVENDA
                                                                                        AND os.CONTATO = ors.CONTATO) WHERE os.EMPRESA = :empresa
					AND os.REVENDA = :revenda
					AND os.CONTATO = :contato
					AND os.NRO_SOLICITACAO = :nroSolicitacao";
            // The anonymous object's property names bind the :empresa, :revenda, :contato and
            // :nroSolicitacao placeholders, and the optional transaction lets the read see
            // uncommitted rows of the caller's unit of work.
            return DbContext.Obter<OfiSolicitacaoResultModel>(sql, new { empresa, revenda, contato, nroSolicitacao }, dbTransaction);
        }

        /// <summary>
        /// Fills only the flags that are still null and leaves values the caller set untouched; for
        /// example, a SolicAgendado of 'S' stays 'S', while a null one becomes 'N'.
        /// </summary>
        public void InicializaRegistro(OfiSolicitacaoModel registro)
        {
            if (registro.SolicAgendado == null)
                registro.SolicAgendado = 'N';
            if (registro.PsaFfTipo == null)
                registro.PsaFfTipo = 0;
            if (registro.FordBlocoServTransf == null)
                registro.FordBlocoServTransf = 'S';
            if (registro.FordTipoServTransf == null)
                registro.FordTipoServTransf = 'S';
            if (registro.BloquearTipoSolicitacao == null)
                registro.BloquearTipoSolicitacao = 'N';
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure throws
        /// BeltaroParametrosRequestInvalidos: description, service type, the type's work-order
        /// kind, no open work order, then the quote. As a side effect it overwrites
        /// registro.TipoServicoOs with the kind looked up from the type table.
        /// </summary>
        public void ValidaCamposRegistro(OfiSolicitacaoModel registro, IDbTransaction transaction)
        {
            // A null or empty description is rejected; whitespace-only text passes this test.
            if (registro.DesSolicitacao == null || registro.DesSolicitacao?.Length == 0)
                throw new BeltaroParametrosRequestInvalidos("Preencha a descrição da solicitação");
            if (registro.TipoServico == null || registro.TipoServico?.Length == 0)
                throw new BeltaroParametrosRequestInvalidos("Preencha o tipo do serviço");
            // Looks up the work-order kind registered for the chosen service type, inside the
            // caller's transaction.
            var TipoSolicitacaoOs = ofiTipoServicoModulo.GetOfiTipoServicoOs(registro.Empresa, registro.Revenda, registro.TipoServico, transaction);
            // char.Parse accepts only a one-character string; any other length throws
            // FormatException, and a null string throws ArgumentNullException.
            registro.TipoServicoOs = char.Parse(TipoSolicitacaoOs.ObterDescricao());
            if (registro.TipoServicoOs == null)
                throw new BeltaroParametrosRequestInvalidos("Tipo do serviço não cadastrado");
            // Only the five kinds E, R, I, G and C are accepted here; PopulaTipoServico assigns
            // three of them (E, I, G) directly from the service attendance.
            if (registro.TipoServicoOs != 'E' && registro.TipoServicoOs != 'R' && registro.TipoServicoOs != 'I' && registro.TipoServicoOs != 'G' && registro.TipoServicoOs != 'C')
                throw new BeltaroParametrosRequestInvalidos("Tipo do serviço da O.S. inválido");
            var ordemservico = new OfiOrdemServicoModulo(DbContext);
            // Looks up the work order of the contact; requests can only pass this validation while
            // the contact has no work order yet.
            var nroOs = ordemservico.ObterNroOs(registro.Empresa, registro.Revenda, registro.Contato, transaction);
            // Any positive order number means an order is already open; zero or a negative value
            // lets the request through.
            if (nroOs > 0)
                throw new BeltaroParametrosRequestInvalidos("Ordem de Serviço já aberta");
            // A null, zero or negative quote number means no quote is linked and skips the lookup.
            if (registro.NroOrcamento != null && registro.NroOrcamento > 0)
            {
                // The quote must exist for the same company, dealership and contact; the nullable
                // number is cast to int for the lookup.
                if (ofiOrcamentoModulo.Obter(registro.Empresa, registro.Revenda, registro.Contato, (int)registro.NroOrcamento, null) == null)
                    throw new BeltaroParametrosRequestInvalidos("Orçamento não cadastrado");
            }
        }

        /// <summary>
        /// Validates the service location according to ConsiderarServicoTorre: 'S' requires an
        /// existing workshop section and 'C' requires an existing service category. Any other value
        /// checks nothing.
        /// </summary>
        public void ValidaCamposParametro(AtendimentoOfiParametroModel parametro, OfiSolicitacaoModel registro)
        {
            if (parametro.ConsiderarServicoTorre == 'S')
            {
                // Null is tested before the int cast below, which would otherwise throw on a
                // missing value.
                if (registro.SecaoOficina == null)
                    throw new BeltaroParametrosRequestInvalidos("Seção onde será executado o serviço não informada");
                if (!ofiSecaoModulo.VerificaBanco(registro.Empresa, registro.Revenda, (int)registro.SecaoOficina))
                    throw new BeltaroParametrosRequestInvalidos("Seção onde será executado o serviço não existe");
            }

            // Here the location is checked by company only, without the dealership, unlike the
            // section lookup above.
            if (parametro.ConsiderarServicoTorre == 'C')
            {
                if (registro.CategoriaServico == null)
                    throw new BeltaroParametrosRequestInvalidos("Seção onde será executado o serviço não informada");
                if (!ofiCategoriaServicoModulo.VerificaBanco(registro.Empresa, (int)registro.CategoriaServico))
                    throw new BeltaroParametrosRequestInvalidos("Seção onde será executado o serviço não existe");
            }
        }

        /// <summary>
        /// Full validation for a new request coming from the workshop screen. It also normalizes
        /// fields: the location is cleared when not asked for, the status is forced to open and the
        /// brand-specific fields are cleared for other brands.
        /// </summary>
        public void ValidaCamposCriaRegistro(OfiSolicitacaoModel registro, IDbTransaction transaction, OfiAtendimento atendimento, AtendimentoOfiParametroModel parametro)
        {
            // The attendance must exist before anything else is checked, because the request hangs
            // off it.
            if (atendimento == null)
                throw new BeltaroParametrosRequestInvalidos("Atendimento não cadastrado");

            // Runs the common checks first, which also set TipoServicoOs before the rest of this
            // method.
            ValidaCamposRegistro(registro, transaction);
            // The location fields are only validated when the dealership asks for the service
            // location.
            if (parametro.InformarLocalServico == 'S')
            {
                ValidaCamposParametro(parametro, registro);
            }
            else
            {
                // When the location is not asked for, both location fields are nulled so nothing
                // the caller sent is stored.
                registro.SecaoOficina = null;
                registro.CategoriaServico = null;
            }
            // A problem code above zero must have a registered description; null or zero means no
            // problem was chosen.
            if (registro.Problema != null && registro.Problema > 0)
            {
                var registroProblemaModulo = new OfiRegistroProblemaModulo();
                // IsNullOrEmpty here is the string extension from Microsoft.IdentityModel.Tokens,
                // so a null or empty description counts as missing.
                if (registroProblemaModulo.DesRegistroProblema(registro.Empresa, (int)registro.Problema).IsNullOrEmpty())
                    throw new BeltaroParametrosRequestInvalidos("Problema não cadastrado");
            }
            // A rework reason above zero must resolve to a non-empty description for the company
            // and dealership.
            if (registro.MotivoRetrabalho != null && registro.MotivoRetrabalho > 0)
            {
                string desMotivo = gerMotivoModulo.BuscaDescricaoMotivo(registro.Empresa, registro.Revenda, registro.MotivoRetrabalho.GetValueOrDefault());
                if (desMotivo == null || desMotivo.Length == 0)
                    throw new BeltaroParametrosRequestInvalidos("Motivo do Retrabalho não cadastrado");
            }
            // New requests always start with status 1, which ObterOfiSolicitacao labels as
            // 'Aberto', and with no cancellation reason, whatever the caller sent.
            registro.Situacao = 1;
            registro.MotivoCancelamento = null;
            // The brand comparison is exact and case-sensitive, so only a brand returned as
            // exactly "VW" keeps the technical-assistance, causing-item, failure-code and
            // color-service fields.
            if (gerRevendaModulo.ObterMarca(registro.Empresa, registro.Revenda, transaction) != "VW")
            {
                registro.AssistTecnica1 = null;
                registro.AssistTecnica2 = null;
                registro.AssistTecnica3 = null;
                registro.AssistTecnica4 = null;
                registro.AssistTecnica5 = null;
                registro.ItemEstoqueCausador1 = null;
                registro.ItemEstoqueCausador2 = null;
                registro.ItemEstoqueCausador3 = null;
                registro.ItemEstoqueCausador4 = null;
                registro.ItemEstoqueCausador5 = null;
                registro.CodFalha = null;
                registro.IdVwbCorServico = null;
            }
        }

        /// <summary>
        /// Sets the work-order kind from the attendance flags, but only for attendances whose
        /// origin is 27 or 28; for any other origin, or a null attendance, TipoServicoOs is left
        /// unchanged.
        /// </summary>
        public void PopulaTipoServico(OfiSolicitacaoModel registro, OfiAtendimento atendimento)
        {
            // The null check comes first so the origin is only read from an existing attendance.
            if (atendimento != null && (new[] { 27, 28 }).Contains((int)atendimento.Origem))
            {
                // The three flags are checked in sequence and each match overwrites the previous
                // one. If both ServicoExterno and ServicoGarantia are "S", the result is 'G'. If
                // no flag is "S", the kind stays as it was.
                if (atendimento.ServicoExterno != null && atendimento.ServicoExterno == "S")
                    registro.TipoServicoOs = 'E';
                if (atendimento.ServicoInterno != null && atendimento.ServicoInterno == "S")
                    registro.TipoServicoOs = 'I';
                if (atendimento.ServicoGarantia != null && atendimento.ServicoGarantia == "S")
                    registro.TipoServicoOs = 'G';
            }
        }

        /// <summary>
        /// Creates a request and returns its number. With solicitacaoOficina the full validation
        /// runs. Without it, only the kind is derived from the attendance and nothing is validated.
        /// A zero NroSolicitacao is replaced by the next free number before the insert.
        /// </summary>
        public int CriaRegistroOfiSolicitacao(OfiSolicitacaoModel registro, IDbTransaction transaction = null, OfiAtendimento atendimento = null, bool solicitacaoOficina = false)
        {
            // Defaults are filled before any validation, so the checks and the insert see the
            // filled flags.
            InicializaRegistro(registro);
            // The attendance is only loaded when the caller did not pass one, using the same
            // transaction.
            if (atendimento == null)
                atendimento = ofiAtendimentoModulo.ObterAtendimento(registro.Empresa, registro.Revenda, registro.Contato, transaction);
            if (solicitacaoOficina)
            {
                // The workshop parameters of the dealership drive both the single-service-type
                // rule here and the location rules in ValidaCamposCriaRegistro.
                var parametro = ofiParametroModulo.ObterParametrosAtendimento(registro.Empresa, registro.Revenda, transaction);
                // With TipoServicoUnico set to 'S', a new request inherits the service type the
                // contact's requests already use, before validation checks it.
                if (parametro.TipoServicoUnico == 'S')
                {
                    // Grouping returns each TIPO_SERVICO used by the contact once; a contact with
                    // no requests yet returns nothing.
                    string sql = $@"select TIPO_SERVICO from OFI_SOLICITACAO
                              where EMPRESA = :empresa 
                                and REVENDA = :revenda 
                                and CONTATO = :contato
                              group by TIPO_SERVICO";
                    var tipoServico = DbContext.ObterScalar<string>(sql, new { registro.Empresa, registro.Revenda, registro.Contato }, transaction);
                    // An empty result leaves the caller's service type in place, so the first
                    // request of a contact sets the type the later ones inherit.
                    if (!string.IsNullOrEmpty(tipoServico))
                        registro.TipoServico = tipoServico;
                }
                // Validation runs after the inherited type is set, so the inherited type is the
                // one checked against the type table.
                ValidaCamposCriaRegistro(registro, transaction, atendimento, parametro);
            }
            else
            {
                // Without solicitacaoOficina no field is validated; only the work-order kind may
                // change here.
                PopulaTipoServico(registro, atendimento);
            }
            // A number other than zero is taken as given, and ProximoServico and BrirazoPeca then
            // keep the caller's values.
            if (registro.NroSolicitacao == 0)
            {
                // The counter is scoped by table and by the contact as text, so each contact
                // numbers its own requests; for contact 12345 the key passed is "12345". The
                // transactional variant is used whenever the caller has a transaction.
                if (transaction == null)
                    registro.NroSolicitacao = new FuncoesGerais(DbContext).BuscaProximoNumero(registro.Empresa, registro.Revenda, "OFI_SOLICITACAO", $"{registro.Contato}", 1, "", 0);
                else
                    registro.NroSolicitacao = new FuncoesGerais(DbContext).BuscaProximoNumeroTran(registro.Empresa, registro.Revenda, "OFI_SOLICITACAO", $"{registro.Contato}", 1, "", 0, transaction);

                // Freshly numbered requests start both of these counters at 1.
                registro.ProximoServico = 1;
                registro.BrirazoPeca = 1;
            }
            // The insert binds the model's properties to the named placeholders of
            // INSERT_INTO_OFI_SOLICITACAO, inside the caller's transaction when one is given.
            DbContext.Execute(INSERT_INTO_OFI_SOLICITACAO, registro, transaction);
            // Returns the number that was used, either the caller's own or the one just drawn.
            return registro.NroSolicitacao;
        }

        /// <summary>
        /// Inserts the model exactly as given, outside any transaction, with no defaults,
        /// validation or numbering, so NroSolicitacao and the other key columns must already be
        /// set.
        /// </summary>
        public void CriaRegistroOfiSolicitacaoServiceBook(OfiSolicitacaoModel registro, OfiAtendimento atendimento)
        {
            DbContext.Execute(INSERT_INTO_OFI_SOLICITACAO, registro);
        }

        /// <summary>
        /// Inserts the record as the caller filled it (number, situation and defaults included),
        /// on the caller's transaction.
        /// </summary>
        public void CriaRegistroOfiSolicitacaoLimpo(OfiSolicitacaoModel registro, IDbTransaction transaction = null)
        {
            // Unlike CriaRegistroOfiSolicitacao, this skips InicializaRegistro, all validation and
            // number generation.
            DbContext.Execute(INSERT_INTO_OFI_SOLICITACAO, registro, transaction);
        }

        /// <summary>
        /// The requests of the contact in number order; with somenteNaoCanceladas the cancelled
        /// ones (SITUACAO 8) are left out.
        /// </summary>
        public List<OfiSolicitacaoResultModel> ObterListaOfiSolicitacao(int empresa, int revenda, long contato, IDbTransaction transaction = null, bool somenteNaoCanceladas = false)
        {
            // The clauses are appended in order (key filter, optional status filter, then ORDER
            // BY), and ORDER BY must stay last for the SQL to be valid.
            string sql = $"{SELECT_FROM_OFI_SOLICITACAO} WHERE os.EMPRESA = :empresa AND os.REVENDA = :revenda AND os.CONTATO = :contato";

            if (somenteNaoCanceladas)
                sql += " AND os.SITUACAO <> 8";

            sql += " ORDER BY os.NRO_SOLICITACAO";

            // The values are bound as parameters, not concatenated into the SQL text.
            return DbContext.ObterLista<OfiSolicitacaoResultModel>(sql, new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// The requests of the contact linked to the given quote, in number order.
        /// </summary>
        public List<OfiSolicitacaoResultModel> ObterListaOfiSolicitacao(int empresa, int revenda, long contato, long? nroOrcamento, IDbTransaction transaction = null)
        {
            // When nroOrcamento is null, the SQL comparison NRO_ORCAMENTO = NULL is never true, so
            // the list comes back empty.
            string sql = $"{SELECT_FROM_OFI_SOLICITACAO} WHERE os.EMPRESA = :empresa AND os.REVENDA = :revenda AND os.CONTATO = :contato AND os.NRO_ORCAMENTO = :nroOrcamento ORDER BY os.NRO_SOLICITACAO";

            return DbContext.ObterLista<OfiSolicitacaoResultModel>(sql, new { empresa, revenda, contato, nroOrcamento }, transaction);
        }

        /// <summary>
        /// The requests of the order's contact as the order screens list them
        /// (FuncoesGeraisOficinaModulo.MontaSQLSolicitacoes): with orcamento the quoted ones
        /// (SITUACAO 1 and 2), otherwise those of the order's service types (SITUACAO 6, 7 and 9).
        /// Empty when the order does not exist.
        /// </summary>
        public List<OfiSolicitacaoResultModel> ObterListaOfiSolicitacao(int empresa, int revenda, int nroOs, bool orcamento, IDbTransaction transaction = null)
        {
            // The helper builds the whole statement around the given SELECT prefix and returns an
            // empty string when it cannot build one.
            string sql = new FuncoesGeraisOficinaModulo(DbContext).MontaSQLSolicitacoes(empresa, revenda, nroOs, orcamento, " SELECT OS.* FROM OFI_SOLICITACAO OS ");

            // An empty statement yields an empty list instead of running a query.
            if (string.IsNullOrEmpty(sql))
                return new List<OfiSolicitacaoResultModel>();

            // No parameter object is passed; the statement comes back complete from
            // MontaSQLSolicitacoes.
            return DbContext.ObterLista<OfiSolicitacaoResultModel>(sql, null, transaction);
        }

        /// <summary>
        /// Fixed pick list of the Xentry sending kinds of a request (OFI_SOLICITACAO.RENNOTIA_SERVICE_MEASURE),
        /// with the labels ObterOfiSolicitacao decodes them to.
        /// </summary>
        public SelRegistroListaFixa<SelRegistroListaFixaModel> SelRegistroXentryRENNOTIA()
        {
            // Configures the list for a numeric key (fChaveTipoString false) shown in the two
            // columns Código and Descrição, with a single choice allowed.
            SelRegistroListaFixa<SelRegistroListaFixaModel> ret = new SelRegistroListaFixa<SelRegistroListaFixaModel>
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 1,
                fMultiplaEscolha = false
            };

            // Codes 1 to 3 and their labels must stay equal to the RENNOTIA_SERVICE_MEASURE CASE
            // in ObterOfiSolicitacao, or the picked code and the label read back would differ.
            List<SelRegistroListaFixaModel> registros = new List<SelRegistroListaFixaModel>
            {
                new SelRegistroListaFixaModel(1, "Manutenção"),
                new SelRegistroListaFixaModel(2, "Reclamação"),
                new SelRegistroListaFixaModel(3, "Desejo do Cliente"),
            };

            // The three rows are built here in code rather than read from the database.
            return ret.SelRegistroDadosMocados(registros, new List<string> { "codigo", "descricao" }, ret);
        }

        /// <summary>
        /// Parts price policy already used by a request of the same service type (E, I, G, R...)
        /// in this contact, so a new request of that type takes the same one; null when there is
        /// none.
        /// </summary>
        public int? BuscaPoliticaPrecoPorTipo(int empresa, int revenda, long contato, char? tipoServicoOs)
        {
            // Converts the kind to text for the query; 'G' becomes "G", and null stays null.
            return BuscaPoliticaPrecoPorTipo(empresa, revenda, contato, tipoServicoOs?.ToString());
        }

        /// <summary>
        /// The same policy as text, "" when there is none.
        /// </summary>
        public string ObterPoliticaPrecoPorTipo(int empresa, int revenda, long contato, string tipoServicoOs)
        {
            // For example, a stored policy 7 is returned as "7", and no matching request returns
            // "".
            return BuscaPoliticaPrecoPorTipo(empresa, revenda, contato, tipoServicoOs)?.ToString() ?? "";
        }

        /// <summary>
        /// Both public entry points end here; inside the class a string argument resolves to this
        /// private overload rather than to the char? one.
        /// </summary>
        private int? BuscaPoliticaPrecoPorTipo(int empresa, int revenda, long contato, string tipoServicoOs)
        {
            // Only non-cancelled requests (SITUACAO 8 excluded) with a policy count, ordered by
            // request number so the oldest one decides.
            string sql = @"SELECT POLITICA_PRECO_PECA
                             FROM OFI_SOLICITACAO
                            WHERE EMPRESA = :empresa
                              AND REVENDA = :revenda
                              AND CONTATO = :contato
                              AND TIPO_SERVICO_OS = :tipoServicoOs
                              AND SITUACAO <> 8
                              AND POLITICA_PRECO_PECA IS NOT NULL
                            ORDER BY NRO_SOLICITACAO";

            // FirstOrDefault returns null on an empty list. For example, with request 1 (no
            // policy), request 2 (cancelled, policy 5) and request 3 (policy 7), all of kind 'G',
            // the result is 7. This query is run without a transaction argument.
            return DbContext.ObterListaScalar<int?>(sql, new { empresa, revenda, contato, tipoServicoOs }).FirstOrDefault();
        }

        /// <summary>
        /// "S" when a request of the contact of the work order is an express review
        /// (REVISAO_EXPRESSA = 'S'), otherwise "N".
        /// </summary>
        public string VerificaRevisaoExpressa(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            // The subquery finds the contact of order nroOs. If the order does not exist, the
            // subquery yields no value and the count is 0.
            string sql = @"SELECT COUNT(1)
                             FROM OFI_SOLICITACAO OSO
                            WHERE OSO.EMPRESA = :empresa
                              AND OSO.REVENDA = :revenda
                              AND OSO.CONTATO = (SELECT OS.CONTATO
                                                   FROM OFI_ORDEM_SERVICO OS
                                                  WHERE OS.EMPRESA = OSO.EMPRESA
                                                    AND OS.REVENDA = OSO.REVENDA
                                                    AND OS.NRO_OS = :nroOs)
                              AND OSO.REVISAO_EXPRESSA = 'S'";

            // Any count above zero answers "S", so one express request among several is enough.
            return DbContext.ObterScalar<int>(sql, new { empresa, revenda, nroOs }, transaction) > 0 ? "S" : "N";
        }

        /// <summary>
        /// Situation, service type and description of one request; null when it does not exist.
        /// </summary>
        public TipoServicoSolicitacaoModel RetornaTipoServicoSolicitacao(int empresa, int revenda, long contato, int nroSolicitacao, IDbTransaction transaction = null)
        {
            string sql = @"SELECT SITUACAO, TIPO_SERVICO_OS, TIPO_SERVICO, DES_SOLICITACAO
                             FROM OFI_SOLICITACAO
                            WHERE EMPRESA = :empresa
                              AND REVENDA = :revenda
                              AND CONTATO = :contato
                              AND NRO_SOLICITACAO = :nroSolicitacao";

            // Only four columns are read, so the other properties of the model keep their
            // defaults.
            return DbContext.Obter<TipoServicoSolicitacaoModel>(sql, new { empresa, revenda, contato, nroSolicitacao }, transaction);
        }

        /// <summary>
        /// "S" when the request the service line of the work order belongs to is an express review
        /// (REVISAO_EXPRESSA = 'S'), otherwise "N".
        /// </summary>
        public string VerificaRevisaoExpressa(int empresa, int revenda, int nroOs, int servico, IDbTransaction transaction = null)
        {
            // Each service line is tied to its request through the four key columns, and only the
            // line of the given order and service number is counted.
            string sql = @"SELECT COUNT(1)
                             FROM OFI_SERVICO_OS SOS
                            INNER JOIN OFI_SOLICITACAO OSO ON (OSO.EMPRESA = SOS.EMPRESA
                                                           AND OSO.REVENDA = SOS.REVENDA
                                                           AND OSO.CONTATO = SOS.CONTATO
                                                           AND OSO.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO)
                            WHERE SOS.EMPRESA = :empresa
                              AND SOS.REVENDA = :revenda
                              AND SOS.NRO_OS = :nroOs
                              AND SOS.SERVICO = :servico
                              AND OSO.REVISAO_EXPRESSA = 'S'";

            // A missing service line, or one whose request is not an express review, counts 0 and
            // answers "N".
            return DbContext.ObterScalar<int>(sql, new { empresa, revenda, nroOs, servico }, transaction) > 0 ? "S" : "N";
        }

        /// <summary>
        /// The requests of the contact that are no longer open (SITUACAO other than 1, Aberto), in
        /// number order; with dtaEmissao only those included up to that moment.
        /// </summary>
        public List<OfiSolicitacaoResultModel> ListarSolicitacoesNaoAbertas(int empresa, int revenda, long contato, DateTime? dtaEmissao, IDbTransaction transaction = null)
        {
            // Only four columns are selected, so the other properties of each result model keep
            // their defaults.
            string sql = @"SELECT os.NRO_SOLICITACAO NroSolicitacao,
                                  os.DES_SOLICITACAO DesSolicitacao,
                                  os.DES_DIAGNOSTICO DesDiagnostico,
                                  os.SITUACAO Situacao
                             FROM OFI_SOLICITACAO os
                            WHERE os.EMPRESA = :empresa
                              AND os.REVENDA = :revenda
                              AND os.CONTATO = :contato
                              AND os.SITUACAO <> 1";

            // With no date the filter is left out entirely; with a date the comparison is
            // inclusive, so a request included at exactly that moment is listed.
            if (dtaEmissao.HasValue)
                sql += " AND os.DTA_INCLUSAO <= :dtaEmissao";

            // ORDER BY is appended last, after the optional date filter.
            sql += " ORDER BY os.NRO_SOLICITACAO";

            // dtaEmissao is always passed, even when null, because the SQL only uses it when the
            // filter was added.
            return DbContext.ObterLista<OfiSolicitacaoResultModel>(sql, new { empresa, revenda, contato, dtaEmissao }, transaction);
        }

        /// <summary>
        /// The complaints of the work order's contact for the service control report: each request
        /// (not cancelled) with its description, service types, diagnosis and the standard time of
        /// its service lines on the order.
        /// </summary>
        public List<ControleServicoOapReclamacao> ObterDadosControleServicoOap(ControleServicoOapRequest request, long contato, IDbTransaction transaction = null)
        {
            // TempoPadrao sums the QUANTIDADE of the order's service lines that carry this request
            // number, and COALESCE turns "no lines" into 0. For example, lines of 1.5 and 2 give
            // 3.5. The request text is returned as DesDiagnostico and the diagnosis as
            // DesDiagnostico2.
            string sql = @"SELECT SOL.NRO_SOLICITACAO NroSolicitacao,
                                  SOL.DES_SOLICITACAO DesDiagnostico,
                                  SOL.TIPO_SERVICO CodTipoServico,
                                  SOL.TIPO_SERVICO_OS TipoServico,
                                  COALESCE((SELECT SUM(SOS.QUANTIDADE)
                                              FROM OFI_SERVICO_OS SOS
                                             WHERE SOS.EMPRESA = SOL.EMPRESA
                                               AND SOS.REVENDA = SOL.REVENDA
                                               AND SOS.NRO_OS = :NroOs
                                               AND SOS.NRO_SOLICITACAO = SOL.NRO_SOLICITACAO), 0) TempoPadrao,
                                  SOL.DES_DIAGNOSTICO DesDiagnostico2
                             FROM OFI_SOLICITACAO SOL
                            WHERE SOL.EMPRESA = :Empresa
                              AND SOL.REVENDA = :Revenda
                              AND SOL.CONTATO = :contato
                              AND SOL.SITUACAO <> 8
                            ORDER BY SOL.NRO_SOLICITACAO";

            // Empresa, Revenda and NroOs come from the request object and bind :Empresa, :Revenda
            // and :NroOs; the contact is passed separately.
            return DbContext.ObterLista<ControleServicoOapReclamacao>(sql, new { request.Empresa, request.Revenda, request.NroOs, contato }, transaction);
        }

        /// <summary>
        /// True when a request of the contact already holds the LANRERIA warranty recall answer
        /// (GAR_RECALL_LANRERIA), given back in garRecallLanreria; false, with null, otherwise.
        /// </summary>
        public bool VerificaSolicitacaoGarantiaLANRERIA(int empresa, int revenda, long contato, out char? garRecallLanreria, IDbTransaction transaction = null)
        {
            // Only requests that already have an answer are read, oldest first, so the earliest
            // answer is the one returned.
            string sql = @"SELECT GAR_RECALL_LANRERIA
                             FROM OFI_SOLICITACAO
                            WHERE EMPRESA = :empresa
                              AND REVENDA = :revenda
                              AND CONTATO = :contato
                              AND GAR_RECALL_LANRERIA IS NOT NULL
                            ORDER BY NRO_SOLICITACAO";

            // With no matching request the list is empty and FirstOrDefault yields null.
            var resposta = DbContext.ObterLista<string>(sql, new { empresa, revenda, contato }, transaction).FirstOrDefault();

            // Only the first character of the stored text is kept; for example, "S" becomes 'S',
            // and null or "" becomes null.
            garRecallLanreria = string.IsNullOrEmpty(resposta) ? null : resposta[0];

            // The boolean simply mirrors whether a character was found.
            return garRecallLanreria != null;
        }

        /// <summary>
        /// The texts of the contact's requests, in request order, for the authorization report.
        /// </summary>
        public List<ObterOfiSolicitacoesRelatorio> ObterOfiSolicitacoesRelatorio(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // No status filter applies here, so cancelled requests are listed too.
            const string sql = @"SELECT DES_SOLICITACAO DesSolicitacao
                                   FROM OFI_SOLICITACAO
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND CONTATO = :contato
                                  ORDER BY NRO_SOLICITACAO";

            return DbContext.ObterLista<ObterOfiSolicitacoesRelatorio>(sql, new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// The dealership integrates with the XENTRY portal (RENNOTIA_PARAMETRO.UTILIZA_XENTRY = 'S').
        /// </summary>
        public bool UtilizaIntegracaoXentry(int empresa, int revenda)
        {
            // A new RENNOTIA parameter module is built on this context for each call.
            return new MelveLin.Fabrica.RENNOTIA.Modulo.RENNOTIAParametroModulo(DbContext).UtilizaXentry(empresa, revenda);
        }

        /// <summary>
        /// Whether the dealership integrates with XENTRY and whether the model is one the portal takes (a RENNOTIA or
        /// SMT model).
        /// </summary>
        public MelveLin.DTO.Models.Fabrica.RENNOTIA.RennotiaUtilizaIntegracaoXentryModeloResponse UtilizaIntegracaoXentryModelo(MelveLin.DTO.Models.Fabrica.RENNOTIA.RennotiaUtilizaIntegracaoXentryModeloRequest request)
        {
            // The brand is read for the company and model; the family module is built with its
            // parameterless constructor, not this module's context.
            var marcaModelo = new VeiFamiliaModulo().ObtemMarcaModelo(request.Empresa, request.Modelo);

            // The two flags are computed independently, so a dealership can use XENTRY while the
            // model is not one the portal takes, or the reverse. The brand comparison is exact and
            // case-sensitive.
            return new MelveLin.DTO.Models.Fabrica.RENNOTIA.RennotiaUtilizaIntegracaoXentryModeloResponse
            {
                UtilizaXentry = UtilizaIntegracaoXentry(request.Empresa, request.Revenda),
                UtilizaXentryModelo = marcaModelo == "RENNOTIA" || marcaModelo == "SMT"
            };
        }
    }
}
