/*
 * Validates the contact-filter model, holds a column-aliased SELECT over CAC_CONTATO and reads two
 * columns of a single contact. ValidaParametros runs every rule and collects the messages in one
 * ExceptionList, then hands them to one of the list's two raise methods so the caller sees all
 * problems together. SELECT_STRING gives each column an alias in PascalCase, letting a mapper such
 * as Dapper match result columns to properties of the same name. ObterUsuarioFormaContato looks up
 * one row by its three-part key and turns a missing row or a database null into 0.
 */
using System;
using System.Net;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Geral;
using Dapper;
using MelveLin.DTO.Models.Fabrica;

namespace MelveLin.CRM.Modulo
{
    public partial class CacContatoModulo : BaseModulo, ICacContatoModulo
    {
        private const string ATIVIDADE = "FSR";
        private CacInteresseModulo cacInteresseModulo;
        private CacParametroModulo cacParametroModulo;
        private CacProvidenciaModulo cacProvidenciaModulo;

        /// <summary>
        /// Chains to the context constructor, passing null as the database context.
        /// </summary>
        public CacContatoModulo() : this(null)
        { }

        public CacContatoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        { }

        #region Métodos

        #region Auxiliares

        /// <summary>
        /// Checks every rule in turn and only adds messages, so one call reports all failures at
        /// once. For example, formaContato = -1 with origemTrafego = 0 yields two messages and a
        /// single raise at the end.
        /// </summary>
        public void ValidaParametros(FiltroCacContatoModel pFiltro, bool familiaCBU, bool beltaroException = false)
        {
            ExceptionList list = new ExceptionList();
            // A null brand becomes 0 and skips this check, so the current vehicle model is
            // demanded only once a brand above 0 is chosen.
            if (pFiltro.marcaVeiculoCliente.GetValueOrDefault(0) > 0)
            {
                if (pFiltro.modeloVeiculoCliente.GetValueOrDefault(0) <= 0)
                {
                    list.AddMessage("Selecione o Modelo Veículo Atual.");
                }
            }
            // "-1" marks an unselected list entry. A null family is not "-1", so null passes this
            // check. The rule is waived when interessePor is 1.
            if ((pFiltro.familiaVeiculoInteresse == "-1") && (pFiltro.interessePor != 1))
            {
                list.AddMessage("Selecione o Veículo.");
            }
            // The model is required only for CBU families and only once a family is chosen. A null
            // family counts as chosen here, because null differs from "-1".
            if ((((pFiltro.familiaVeiculoInteresse != "-1") && (pFiltro.modeloVeiculoInteresse == "-1")) && familiaCBU))
            {
                list.AddMessage("Selecione o Modelo.");
            }
            // Only the exact value -1 is rejected for the contact form, while origem de tráfego
            // rejects any value of 0 or below.
            if (pFiltro.formaContato == -1)
            {
                list.AddMessage("Selecione a Forma de Contato.");
            }
            if (pFiltro.origemTrafego <= 0)
            {
                list.AddMessage("Selecione a Origem de Tráfego.");
            }
            // When a lead code is present, all four vehicle fields become mandatory, and null or
            // blank values fail as well as "-1". These checks do not depend on the earlier ones.
            // With family "-1", interessePor not 1 and a lead code, "Selecione o Veículo." is
            // added by both blocks.
            if ((pFiltro.codigoLead > 0) == true)
            {
                if (((pFiltro.familiaVeiculoInteresse == "-1") || (String.IsNullOrWhiteSpace(pFiltro.familiaVeiculoInteresse) == true)))
                {
                    list.AddMessage("Selecione o Veículo.");
                }
                if (((pFiltro.modeloVeiculoInteresse == "-1") || String.IsNullOrWhiteSpace(pFiltro.modeloVeiculoInteresse)))
                {
                    list.AddMessage("Selecione o Modelo.");
                }
                if (((pFiltro.corExterna == "-1") || String.IsNullOrWhiteSpace(pFiltro.corExterna)))
                {
                    list.AddMessage("Selecione a Cor Externa.");
                }
                if (((pFiltro.corInterna == "-1") || String.IsNullOrWhiteSpace(pFiltro.corInterna)))
                {
                    list.AddMessage("Selecione a Cor Interna.");
                }
            }
            // The lost-prospection block runs only when the flag, upper-cased, is "S", so "s" also
            // triggers it. Any other value skips the block.
            if (!String.IsNullOrEmpty(pFiltro.ProspecaoPerdida))
            {
                if (pFiltro.ProspecaoPerdida.ToUpper() == "S")
                {
                    // Whether contact was made must be answered first. The reason is checked only
                    // when that answer exists, so a missing answer yields one message, not two.
                    if (String.IsNullOrEmpty(pFiltro.ContatoRealizado))
                    {
                        list.AddMessage("Indique se contato foi realizado.");
                    }
                    else if (pFiltro.MotivoProspecaoPerdida.GetValueOrDefault(-1) <= 0)
                    {
                        // A null reason becomes -1 and fails the <= 0 test. The message depends on
                        // "S" or "N"; any other answer adds nothing even without a reason.
                        if (pFiltro.ContatoRealizado.ToUpper() == "S")
                        {
                            list.AddMessage("Indique o motivo resultante do contato.");
                        }
                        if (pFiltro.ContatoRealizado.ToUpper() == "N")
                        {
                            list.AddMessage("Indique o motivo de não contato.");
                        }
                    }
                }
            }
            // The flag only picks which raise method of the list runs. The first passes HTTP 412
            // Precondition Failed. Whether anything is thrown for an empty list is decided by
            // ExceptionList.
            if (beltaroException)
                list.RaiseBeltaroException(HttpStatusCode.PreconditionFailed, null);
            else
                list.RaiseException();
        }

        #endregion

        #endregion

        #region Query SELECT_STRING

        /// <summary>
        /// Each column is aliased to the property name a mapper will match. Renaming an alias stops
        /// that property from being filled without raising an error. The text has no WHERE or ORDER
        /// BY, so on its own it returns every CAC_CONTATO row in no fixed order.
        /// </summary>
        private const string SELECT_STRING = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						DTA_CONTATO DtaContato,
						SITUACAO Situacao,
						DES_CONTATO DesContato,
						ATIVO_PASSIVO AtivoPassivo,
						DEPARTAMENTO Departamento,
						TIPO_CONTATO TipoContato,
						SUB_TIPO_CONTATO SubTipoContato,
						USUARIO_ABRIU UsuarioAbriu,
						USUARIO_ENCAMINHADO_ORIGINAL UsuarioEncaminhadoOriginal,
						USUARIO_ENCAMINHADO UsuarioEncaminhado,
						CLIENTE Cliente,
						FORMA_CONTATO FormaContato,
						ORIGEM Origem,
						NRO_OS NroOs,
						ORIGEM_TRAFEGO OrigemTrafego,
						DTA_FECHAMENTO DtaFechamento,
						PESSOA_CONTATO PessoaContato,
						DTA_NOVO_CONTATO DtaNovoContato,
						MELHOR_HORARIO MelhorHorario,
						MELHOR_TELEFONE MelhorTelefone,
						DDD_1 Ddd1,
						TELEFONE_1 Telefone1,
						DDD_2 Ddd2,
						TELEFONE_2 Telefone2,
						DDD_3 Ddd3,
						TELEFONE_3 Telefone3,
						MELHOR_PERIODO MelhorPeriodo,
						FORMA_CONTATO_NOVO FormaContatoNovo,
						RESULTADO Resultado,
						CODIGO_LEAD_NA_RENAULT CodigoLeadNaRenault,
						CODIGO_LEAD_NA_ORIGEM CodigoLeadNaOrigem,
						STATUS_LEADS StatusLeads,
						NUMERO_DN NumeroDn,
						EH_CLIENTE_RENAULT EhClienteRenault,
						DTA_LEADS_ORIGEM DtaLeadsOrigem,
						SITUACAO_CONTEMPLACAO SituacaoContemplacao,
						HORARIO_ATENDIMENTO HorarioAtendimento,
						CONTATO_POSVENDA ContatoPosvenda,
						RESPOSTA Resposta,
						CAMPANHA Campanha,
						RETORNO_CAMPANHA RetornoCampanha,
						REAGENDAMENTO Reagendamento,
						POSVENDA Posvenda,
						MOTIVO_NAOATENDIMENTO_LIGACAO MotivoNaoatendimentoLigacao,
						CONTATO_CLIENTE ContatoCliente,
						FORMA_CADASTRO FormaCadastro,
						CONTATO_SINCRONIZACAO ContatoSincronizacao,
						DTA_VALIDADE_SERVICO DtaValidadeServico,
						CONTATO_ORIGEM ContatoOrigem,
						CHASSI Chassi,
						NUMERO_COO_CUPOM NumeroCooCupom,
						DTA_ORIGINAL DtaOriginal,
						PROSPECTADO Prospectado,
						NAO_AGENDADA NaoAgendada,
						AXOR Axor,
						TIPO_FROTA TipoFrota,
						PENDENCIAS_BRIRAZO PendenciasBrirazo,
						BOLSAO Bolsao,
						TIPO_SISTEMATICA TipoSistematica,
						MOTIVO_CONTATO MotivoContato,
						DTA_TEST_DRIVE_AGE DtaTestDriveAge,
						DTA_TEST_DRIVE_REA DtaTestDriveRea,
						OBS_TEST_DRIVE ObsTestDrive,
						DTA_NEGOCIACAO DtaNegociacao,
						OBS_NEGOCIACAO ObsNegociacao,
						DTA_ENTREGA_AGEN DtaEntregaAgen,
						DTA_ENTREGA_REAL DtaEntregaReal,
						ENTREGA_DOCUMENTOS EntregaDocumentos,
						ENTREGA_TECNICA EntregaTecnica,
						OBS_ENTREGA ObsEntrega,
						CONTATO_AGENDA_ENTREGA ContatoAgendaEntrega,
						CONTATO_FORD ContatoFord,
						MOTIVO_VENDA MotivoVenda,
						ENVIADO_AGE_H3S EnviadoAgeH3s,
						ENVIADO_VEIC_H3S EnviadoVeicH3s,
						ENVIADO_OFI_H3S EnviadoOfiH3s,
						ENVIADO_PEC_H3S EnviadoPecH3s,
						ENVIADO_PRO_H3S EnviadoProH3s,
						ENVIADO_PED_H3S EnviadoPedH3s,
						ENVIADO_DMS_H3S EnviadoDmsH3s,
						ENVIADO_TES_H3S EnviadoTesH3s,
						TIPO_ATENDIMENTO TipoAtendimento,
						TITULO Titulo,
						DUPLICATA Duplicata,
						TIPO_DUPLICATA TipoDuplicata,
						ATIVIDADE_FORD AtividadeFord,
						SMS Sms,
						PAIS_CELULAR_SMS PaisCelularSms,
						DDD_CELULAR_SMS DddCelularSms,
						CELULAR_SMS CelularSms,
						DTA_ENVIO_SMS DtaEnvioSms,
						STATUS_SMS StatusSms,
						TIPO_SMS TipoSms,
						AGENDA_PESQUISA AgendaPesquisa,
						RESGATE Resgate,
						USUARIO_RESGATE UsuarioResgate,
						STATUS_CONTATO StatusContato,
						STATUS_AGENDA StatusAgenda,
						ULTIMA_TENTATIVA UltimaTentativa,
						TIPO_TRAFEGO TipoTrafego,
						CANAL_ACESSO CanalAcesso,
						DTA_AGENDAMENTO_LOJA DtaAgendamentoLoja,
						DTA_BLOQUEIO_CONTATO DtaBloqueioContato,
						USU_BLOQUEIO_CONTATO UsuBloqueioContato,
						ANO_AGENDAMENTO AnoAgendamento,
						MES_AGENDAMENTO MesAgendamento,
						CORREIO_ENVIADO CorreioEnviado,
						PRE_VENDA PreVenda,
						LEMBRAR Lembrar,
						CONTATO_ORIGEM_SMS ContatoOrigemSms,
						PERIODO_TROCA PeriodoTroca,
						OS_CONTINUACAO OsContinuacao,
						CONTATO_ORIGEM_POSVENDA ContatoOrigemPosvenda,
						PRE_VENDA_LINXPOS PreVendaLinxpos,
						SEXO Sexo,
						NOVO_USADO NovoUsado,
						CPF_NFG CpfNfg,
						SUBTIPO_TRAFEGO SubtipoTrafego,
						TIPO_REVISAO_SERVICO TipoRevisaoServico,
						NOTA_QUESTIONARIO NotaQuestionario,
						MOTIVO_VENDA_TIPO_CLIENTE MotivoVendaTipoCliente,
						CLIENTE_INDICOU_VENDEDOR ClienteIndicouVendedor,
						NRO_TENTATIVAS NroTentativas,
						RESGATE_PENDENTE ResgatePendente,
						ORIGEM_INTEGRACAO OrigemIntegracao,
						LEAD_ID_ICARROS LeadIdIcarros,
						FINAN_ID_ICARROS FinanIdIcarros,
						PROXIMO_CONTATO_PERSEGUIDORA ProximoContatoPerseguidora,
						ATENCAO_VENDEDOR AtencaoVendedor,
						DTA_VISITA_AGENDADA_PERSEG DtaVisitaAgendadaPerseg,
						EMPRESA_ORIGEM_TRANS EmpresaOrigemTrans,
						REVENDA_ORIGEM_TRANS RevendaOrigemTrans,
						CONTATO_ORIGEM_TRANS ContatoOrigemTrans,
						WEB_ATENDIMENTO WebAtendimento,
						REFERE_OUTRA_NF RefereOutraNf,
						CONTATO_CANCEL_INDEVIDA ContatoCancelIndevida,
						PLACA Placa,
						EMAIL Email,
						FATOPERACAO_ORIGINAL_PT FatoperacaoOriginalPt,
						CREDITO_PRE_ANALISADO_LANRERIA CreditoPreAnalisadoLanreria,
						STATUS_ITAUCARD_LANRERIA StatusItaucardLanreria,
						OBSERVACAO_CLIENTE_LANRERIA ObservacaoClienteLanreria,
						INFO_OFERTA_LANRERIA InfoOfertaLanreria,
						CANAL_LINXIO CanalLinxio,
						ID_PAYHUB_PAGTO IdPayhubPagto,
						ORDER_ID_AUTO_BUSCA OrderIdAutoBusca,
						STATUS_AUTO_BUSCA StatusAutoBusca,
						DTA_STATUS_AUTO_BUSCA DtaStatusAutoBusca,
						ENDERECO_AUTO_BUSCA EnderecoAutoBusca,
						PERIODO_PRE_AGENDADA PeriodoPreAgendada,
						CLIENTE_MARCA ClienteMarca,
						REALIZOU_TEST_DRIVE RealizouTestDrive,
						LOCAL_TEST_DRIVE LocalTestDrive,
						POSSUI_FINANCIAMENTO PossuiFinanciamento,
						VAL_PARCELA_FINANCIAMENTO ValParcelaFinanciamento,
						FINANCIAMENTO_PRE_APROVADO FinanciamentoPreAprovado,
						POSSUI_CONSORCIO PossuiConsorcio,
						DATA_PRE_AGENDADA_LEAD DataPreAgendadaLead,
						ID_VENDA_ECOMMERCE_LANRERIA IdVendaEcommerceLanreria,
						CLIENTE_RESPONDEU ClienteRespondeu,
						ENVIADO_FL001 EnviadoFl001,
						ENVIADO_FL002 EnviadoFl002,
						ENVIADO_FL003 EnviadoFl003,
						ENVIADO_FL004 EnviadoFl004,
						ENVIADO_FL005 EnviadoFl005,
						ENVIADO_FL006 EnviadoFl006,
						ENVIADO_FL008 EnviadoFl008,
						ENVIADO_FL009 EnviadoFl009,
						ENVIADO_FL010 EnviadoFl010,
						CONTATO_REPARO_PEND ContatoReparoPend,
						NRO_SOLICITACAO_REPARO_PEND NroSolicitacaoReparoPend,
						ALERTA_REPARO_PEND AlertaReparoPend,
						ACORDO_CSS_POSVENDA AcordoCssPosvenda,
						ACORDO_CSS_VENDA AcordoCssVenda,
						ACEITA_ACAO_MARKETING AceitaAcaoMarketing,
						ACEITA_PESQUISA_SATISFACAO AceitaPesquisaSatisfacao,
						ACEITA_PESQUISA_MARCA AceitaPesquisaMarca,
						FORMA_CONTATO_PSA FormaContatoPsa,
						EMPRESA_REPARO_PEND EmpresaReparoPend,
						REVENDA_REPARO_PEND RevendaReparoPend,
						SCORE Score,
						AGENDA_ONLINE_LEAD_ID AgendaOnlineLeadId,
						AGENDA_ONLINE_SITUACAO AgendaOnlineSituacao,
						ENVIADO_NF001 EnviadoNf001,
						ENVIADO_NF002 EnviadoNf002,
						ID_DDT IdDdt,
						NIS_FORMA_CONTATO NisFormaContato,
						TIPO_TRANSACAO TipoTransacao,
						DTA_CONTATO_LIMITE DtaContatoLimite,
						CAMPANHA_RECALL CampanhaRecall,
						CD_PEDIDO_RIM CdPedidoRim,
						ID_LOCAL_OPERACAO_CWS IdLocalOperacaoCws,
						ID_CLIENTE_CWS IdClienteCws
					FROM CAC_CONTATO";

        #endregion

        /// <summary>
        /// The user the contact is forwarded to (USUARIO_ENCAMINHADO) and its contact form
        /// (FORMA_CONTATO); both 0 when the contact is not found or the column is empty.
        /// </summary>
        public void ObterUsuarioFormaContato(int empresa, int revenda, long contato, out int usuario, out int formaContato)
        {
            // The colon prefix is bind-parameter syntax. The names empresa, revenda and contato
            // must match the property names of the anonymous object passed with the query.
            // Together the three columns identify a single contact.
            const string sql = @"select USUARIO_ENCAMINHADO, FORMA_CONTATO
                                   from CAC_CONTATO
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and CONTATO = :contato";

            // The null-conditional accesses below cover a null result here, which then gives 0 for
            // both outputs.
            var registro = DbContext.ToDictionary(sql, new { empresa, revenda, contato });
            // The pattern is false for null and the DBNull test catches database nulls, so both
            // become 0. Convert.ToInt32 accepts numeric column types such as decimal: 15m gives
            // 15, and 15.7m rounds to 16. A value beyond the Int32 range throws OverflowException.
            usuario = registro?["USUARIO_ENCAMINHADO"] is object u && u != DBNull.Value ? Convert.ToInt32(u) : 0;
            // Same conversion for the contact form, so an empty column and a missing contact both
            // yield 0, just like the user.
            formaContato = registro?["FORMA_CONTATO"] is object f && f != DBNull.Value ? Convert.ToInt32(f) : 0;
        }
    }
}
