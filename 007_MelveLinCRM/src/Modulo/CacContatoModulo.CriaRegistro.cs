/*
 * Writes and reads CAC_CONTATO contact rows: an insert that binds a whole CacContatoModel, a close
 * that sets the situation to 'F', and queries for a contact's traffic origin and for contacts with
 * their interests. The contacts-interests search joins a shared select, a company filter and
 * criteria built by ContatosInteressesModulo. It then fills in the client name, pending-repair
 * field and contact-form name row by row. VerificaContatos works out a closing window for a month
 * from the company calendar. Once that window is past, it asks ValidaContatosEmAbertoVendedor
 * whether the user still has a qualifying open contact in it. Rows are addressed by EMPRESA,
 * REVENDA and CONTATO, and the write methods pass their optional transaction on to DbContext.
 */
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Interfaces.CRM;
using System.Data;
using System.Text;
using Dapper;
using System.Linq;
using MelveLin.ExceptionManager;
using System;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral;

namespace MelveLin.CRM.Modulo
{
    public partial class CacContatoModulo : BaseModulo, ICacContatoModulo
    {
        /// <summary>
        /// Inserts one contact row. CONTATO is taken from registro like every other column, so the
        /// caller has to supply the key values. When a transaction is given, the insert joins that
        /// unit of work.
        /// </summary>
        public void CriaRegistroCacContato(CacContatoModel registro, IDbTransaction transaction = null)
        {
            // The column list and the VALUES list are matched by position, so a new column needs
            // its placeholder at the same place in both lists. Each :Name placeholder is bound by
            // name from a property of registro. Renaming a model property without changing its
            // placeholder leaves that placeholder without a value.
            var query = @"INSERT INTO CAC_CONTATO (
					EMPRESA,
					REVENDA,
					CONTATO,
					DTA_CONTATO,
					SITUACAO,
					DES_CONTATO,
					ATIVO_PASSIVO,
					DEPARTAMENTO,
					TIPO_CONTATO,
					SUB_TIPO_CONTATO,
					USUARIO_ABRIU,
					USUARIO_ENCAMINHADO_ORIGINAL,
					USUARIO_ENCAMINHADO,
					CLIENTE,
					FORMA_CONTATO,
					ORIGEM,
					NRO_OS,
					ORIGEM_TRAFEGO,
					DTA_FECHAMENTO,
					PESSOA_CONTATO,
					DTA_NOVO_CONTATO,
					MELHOR_HORARIO,
					MELHOR_TELEFONE,
					DDD_1,
					TELEFONE_1,
					DDD_2,
					TELEFONE_2,
					DDD_3,
					TELEFONE_3,
					MELHOR_PERIODO,
					FORMA_CONTATO_NOVO,
					RESULTADO,
					CODIGO_LEAD_NA_RENAULT,
					CODIGO_LEAD_NA_ORIGEM,
					STATUS_LEADS,
					NUMERO_DN,
					EH_CLIENTE_RENAULT,
					DTA_LEADS_ORIGEM,
					SITUACAO_CONTEMPLACAO,
					HORARIO_ATENDIMENTO,
					CONTATO_POSVENDA,
					RESPOSTA,
					CAMPANHA,
					RETORNO_CAMPANHA,
					REAGENDAMENTO,
					POSVENDA,
					MOTIVO_NAOATENDIMENTO_LIGACAO,
					CONTATO_CLIENTE,
					FORMA_CADASTRO,
					CONTATO_SINCRONIZACAO,
					DTA_VALIDADE_SERVICO,
					CONTATO_ORIGEM,
					CHASSI,
					NUMERO_COO_CUPOM,
					DTA_ORIGINAL,
					PROSPECTADO,
					NAO_AGENDADA,
					AXOR,
					TIPO_FROTA,
					PENDENCIAS_BRIRAZO,
					BOLSAO,
					TIPO_SISTEMATICA,
					MOTIVO_CONTATO,
					DTA_TEST_DRIVE_AGE,
					DTA_TEST_DRIVE_REA,
					OBS_TEST_DRIVE,
					DTA_NEGOCIACAO,
					OBS_NEGOCIACAO,
					DTA_ENTREGA_AGEN,
					DTA_ENTREGA_REAL,
					ENTREGA_DOCUMENTOS,
					ENTREGA_TECNICA,
					OBS_ENTREGA,
					CONTATO_AGENDA_ENTREGA,
					CONTATO_FORD,
					MOTIVO_VENDA,
					ENVIADO_AGE_H3S,
					ENVIADO_VEIC_H3S,
					ENVIADO_OFI_H3S,
					ENVIADO_PEC_H3S,
					ENVIADO_PRO_H3S,
					ENVIADO_PED_H3S,
					ENVIADO_DMS_H3S,
					ENVIADO_TES_H3S,
					TIPO_ATENDIMENTO,
					TITULO,
					DUPLICATA,
					TIPO_DUPLICATA,
					ATIVIDADE_FORD,
					SMS,
					PAIS_CELULAR_SMS,
					DDD_CELULAR_SMS,
					CELULAR_SMS,
					DTA_ENVIO_SMS,
					STATUS_SMS,
					TIPO_SMS,
					AGENDA_PESQUISA,
					RESGATE,
					USUARIO_RESGATE,
					STATUS_CONTATO,
					STATUS_AGENDA,
					ULTIMA_TENTATIVA,
					TIPO_TRAFEGO,
					CANAL_ACESSO,
					DTA_AGENDAMENTO_LOJA,
					DTA_BLOQUEIO_CONTATO,
					USU_BLOQUEIO_CONTATO,
					ANO_AGENDAMENTO,
					MES_AGENDAMENTO,
					CORREIO_ENVIADO,
					PRE_VENDA,
					LEMBRAR,
					CONTATO_ORIGEM_SMS,
					PERIODO_TROCA,
					OS_CONTINUACAO,
					CONTATO_ORIGEM_POSVENDA,
					PRE_VENDA_LINXPOS,
					SEXO,
					NOVO_USADO,
					CPF_NFG,
					SUBTIPO_TRAFEGO,
					TIPO_REVISAO_SERVICO,
					NOTA_QUESTIONARIO,
					MOTIVO_VENDA_TIPO_CLIENTE,
					CLIENTE_INDICOU_VENDEDOR,
					NRO_TENTATIVAS,
					RESGATE_PENDENTE,
					ORIGEM_INTEGRACAO,
					LEAD_ID_ICARROS,
					FINAN_ID_ICARROS,
					PROXIMO_CONTATO_PERSEGUIDORA,
					ATENCAO_VENDEDOR,
					DTA_VISITA_AGENDADA_PERSEG,
					EMPRESA_ORIGEM_TRANS,
					REVENDA_ORIGEM_TRANS,
					CONTATO_ORIGEM_TRANS,
					WEB_ATENDIMENTO,
					REFERE_OUTRA_NF,
					CONTATO_CANCEL_INDEVIDA,
					PLACA,
					EMAIL,
					FATOPERACAO_ORIGINAL_PT,
					CREDITO_PRE_ANALISADO_LANRERIA,
					STATUS_ITAUCARD_LANRERIA,
					OBSERVACAO_CLIENTE_LANRERIA,
					INFO_OFERTA_LANRERIA,
					CANAL_LINXIO,
					ID_PAYHUB_PAGTO,
					ORDER_ID_AUTO_BUSCA,
					STATUS_AUTO_BUSCA,
					DTA_STATUS_AUTO_BUSCA,
					ENDERECO_AUTO_BUSCA,
					PERIODO_PRE_AGENDADA,
					CLIENTE_MARCA,
					REALIZOU_TEST_DRIVE,
					LOCAL_TEST_DRIVE,
					POSSUI_FINANCIAMENTO,
					VAL_PARCELA_FINANCIAMENTO,
					FINANCIAMENTO_PRE_APROVADO,
					POSSUI_CONSORCIO,
					DATA_PRE_AGENDADA_LEAD,
					ID_VENDA_ECOMMERCE_LANRERIA,
					CLIENTE_RESPONDEU,
					ENVIADO_FL001,
					ENVIADO_FL002,
					ENVIADO_FL003,
					ENVIADO_FL004,
					ENVIADO_FL005,
					ENVIADO_FL006,
					ENVIADO_FL008,
					ENVIADO_FL009,
					ENVIADO_FL010,
					CONTATO_REPARO_PEND,
					NRO_SOLICITACAO_REPARO_PEND,
					ALERTA_REPARO_PEND,
					ACORDO_CSS_POSVENDA,
					ACORDO_CSS_VENDA,
					ACEITA_ACAO_MARKETING,
					ACEITA_PESQUISA_SATISFACAO,
					ACEITA_PESQUISA_MARCA,
					FORMA_CONTATO_PSA,
					EMPRESA_REPARO_PEND,
					REVENDA_REPARO_PEND,
					SCORE,
					AGENDA_ONLINE_LEAD_ID,
					AGENDA_ONLINE_SITUACAO,
					ENVIADO_NF001,
					ENVIADO_NF002,
					ID_DDT,
					NIS_FORMA_CONTATO,
					TIPO_TRANSACAO,
					DTA_CONTATO_LIMITE,
					CAMPANHA_RECALL,
					CD_PEDIDO_RIM,
					ID_LOCAL_OPERACAO_CWS,
					ID_CLIENTE_CWS,
                    RENNOTIA_ACAO_MKT,
                    RENNOTIA_DTA_ACAO_MKT)
					VALUES (
					:Empresa,
					:Revenda,
					:Contato,
					:DtaContato,
					:Situacao,
					:DesContato,
					:AtivoPassivo,
					:Departamento,
					:TipoContato,
					:SubTipoContato,
					:UsuarioAbriu,
					:UsuarioEncaminhadoOriginal,
					:UsuarioEncaminhado,
					:Cliente,
					:FormaContato,
					:Origem,
					:NroOs,
					:OrigemTrafego,
					:DtaFechamento,
					:PessoaContato,
					:DtaNovoContato,
					:MelhorHorario,
					:MelhorTelefone,
					:Ddd1,
					:Telefone1,
					:Ddd2,
					:Telefone2,
					:Ddd3,
					:Telefone3,
					:MelhorPeriodo,
					:FormaContatoNovo,
					:Resultado,
					:CodigoLeadNaRenault,
					:CodigoLeadNaOrigem,
					:StatusLeads,
					:NumeroDn,
					:EhClienteRenault,
					:DtaLeadsOrigem,
					:SituacaoContemplacao,
					:HorarioAtendimento,
					:ContatoPosvenda,
					:Resposta,
					:Campanha,
					:RetornoCampanha,
					:Reagendamento,
					:Posvenda,
					:MotivoNaoatendimentoLigacao,
					:ContatoCliente,
					:FormaCadastro,
					:ContatoSincronizacao,
					:DtaValidadeServico,
					:ContatoOrigem,
					:Chassi,
					:NumeroCooCupom,
					:DtaOriginal,
					:Prospectado,
					:NaoAgendada,
					:Axor,
					:TipoFrota,
					:PendenciasBrirazo,
					:Bolsao,
					:TipoSistematica,
					:MotivoContato,
					:DtaTestDriveAge,
					:DtaTestDriveRea,
					:ObsTestDrive,
					:DtaNegociacao,
					:ObsNegociacao,
					:DtaEntregaAgen,
					:DtaEntregaReal,
					:EntregaDocumentos,
					:EntregaTecnica,
					:ObsEntrega,
					:ContatoAgendaEntrega,
					:ContatoFord,
					:MotivoVenda,
					:EnviadoAgeH3s,
					:EnviadoVeicH3s,
					:EnviadoOfiH3s,
					:EnviadoPecH3s,
					:EnviadoProH3s,
					:EnviadoPedH3s,
					:EnviadoDmsH3s,
					:EnviadoTesH3s,
					:TipoAtendimento,
					:Titulo,
					:Duplicata,
					:TipoDuplicata,
					:AtividadeFord,
					:Sms,
					:PaisCelularSms,
					:DddCelularSms,
					:CelularSms,
					:DtaEnvioSms,
					:StatusSms,
					:TipoSms,
					:AgendaPesquisa,
					:Resgate,
					:UsuarioResgate,
					:StatusContato,
					:StatusAgenda,
					:UltimaTentativa,
					:TipoTrafego,
					:CanalAcesso,
					:DtaAgendamentoLoja,
					:DtaBloqueioContato,
					:UsuBloqueioContato,
					:AnoAgendamento,
					:MesAgendamento,
					:CorreioEnviado,
					:PreVenda,
					:Lembrar,
					:ContatoOrigemSms,
					:PeriodoTroca,
					:OsContinuacao,
					:ContatoOrigemPosvenda,
					:PreVendaLinxpos,
					:Sexo,
					:NovoUsado,
					:CpfNfg,
					:SubtipoTrafego,
					:TipoRevisaoServico,
					:NotaQuestionario,
					:MotivoVendaTipoCliente,
					:ClienteIndicouVendedor,
					:NroTentativas,
					:ResgatePendente,
					:OrigemIntegracao,
					:LeadIdIcarros,
					:FinanIdIcarros,
					:ProximoContatoPerseguidora,
					:AtencaoVendedor,
					:DtaVisitaAgendadaPerseg,
					:EmpresaOrigemTrans,
					:RevendaOrigemTrans,
					:ContatoOrigemTrans,
					:WebAtendimento,
					:RefereOutraNf,
					:ContatoCancelIndevida,
					:Placa,
					:Email,
					:FatoperacaoOriginalPt,
					:CreditoPreAnalisadoLanreria,
					:StatusItaucardLanreria,
					:ObservacaoClienteLanreria,
					:InfoOfertaLanreria,
					:CanalLinxio,
					:IdPayhubPagto,
					:OrderIdAutoBusca,
					:StatusAutoBusca,
					:DtaStatusAutoBusca,
					:EnderecoAutoBusca,
					:PeriodoPreAgendada,
					:ClienteMarca,
					:RealizouTestDrive,
					:LocalTestDrive,
					:PossuiFinanciamento,
					:ValParcelaFinanciamento,
					:FinanciamentoPreAprovado,
					:PossuiConsorcio,
					:DataPreAgendadaLead,
					:IdVendaEcommerceLanreria,
					:ClienteRespondeu,
					:EnviadoFl001,
					:EnviadoFl002,
					:EnviadoFl003,
					:EnviadoFl004,
					:EnviadoFl005,
					:EnviadoFl006,
					:EnviadoFl008,
					:EnviadoFl009,
					:EnviadoFl010,
					:ContatoReparoPend,
					:NroSolicitacaoReparoPend,
					:AlertaReparoPend,
					:AcordoCssPosvenda,
					:AcordoCssVenda,
					:AceitaAcaoMarketing,
					:AceitaPesquisaSatisfacao,
					:AceitaPesquisaMarca,
					:FormaContatoPsa,
					:EmpresaReparoPend,
					:RevendaReparoPend,
					:Score,
					:AgendaOnlineLeadId,
					:AgendaOnlineSituacao,
					:EnviadoNf001,
					:EnviadoNf002,
					:IdDdt,
					:NisFormaContato,
					:TipoTransacao,
					:DtaContatoLimite,
					:CampanhaRecall,
					:CdPedidoRim,
					:IdLocalOperacaoCws,
					:IdClienteCws,
                    :RennotiaAcaoMkt,
                    :RennotiaDtaAcaoMkt)";

            base.DbContext.Execute(query, registro, transaction);
        }
        /// <summary>
        /// Closes a contact: SITUACAO becomes 'F' and DTA_FECHAMENTO the current local time. With
        /// excluirOs true, the work-order number in NRO_OS is cleared as well.
        /// </summary>
        public void FecharContato(int empresa, int revenda, long contato, bool excluirOs = false, IDbTransaction dbTransaction = null)
        {
            var query = @"Update CAC_CONTATO
                              set SITUACAO = 'F',
                                  DTA_FECHAMENTO = :dtaProcessamento";
            // The optional assignment is appended before the where clause is added, because a set
            // item placed after the where would be invalid SQL.
            if (excluirOs)
            {
                query += " , NRO_OS = null";
            }
            // The three key columns identify a single contact; if none matches, the update affects
            // no row.
            query += @" where EMPRESA = :empresa
                        and REVENDA = :revenda
                        and CONTATO = :contato";
            // dtaProcessamento is taken when the command is built, so the closing time comes from
            // the application's clock, not the database's.
            base.DbContext.ExecuteCommand(query, new
            { empresa, revenda, contato, dtaProcessamento = DateTime.Now }, dbTransaction);
        }

        /// <summary>
        /// Ends the contact of a cancelled attendance or sale. A contact has no cancelled situation
        /// (only 'A', 'F' and 'S'), so it is closed as FecharContato does; its NRO_OS is kept, as the
        /// cancelled work order stays on record.
        /// </summary>
        public void CancelarContato(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            FecharContato(empresa, revenda, contato, false, transaction);
        }

        /// <summary>
        /// Reads only the traffic origin and subtype of one contact. The column aliases match the
        /// model's property names, so the row maps onto ResultadoConsultaTrafegoModel.
        /// </summary>
        public ResultadoConsultaTrafegoModel RetornaTrafegoContato(int empresa, int revenda, long contato)
        {
            var sql = @"SELECT ORIGEM_TRAFEGO OrigemTrafego, SUBTIPO_TRAFEGO SubTipoTrafego FROM CAC_CONTATO
                                                    WHERE EMPRESA = :empresa
                                                    AND REVENDA = :revenda
                                                    AND CONTATO = :contato";

            return DbContext.Obter<ResultadoConsultaTrafegoModel>(sql, new { empresa, revenda, contato });
        }

        /// <summary>
        /// Searches contacts together with their interests and returns the matching rows enriched
        /// for display. It throws when nothing matches.
        /// </summary>
        public List<ConsultaContatosInteressesResult> RetornaRegistrosContatosInteresses(ParametrosConsultaContatosInteressesModel parametros)
        {
            StringBuilder sql = new StringBuilder();

            // The criteria are built first and appended after the base filter, so their text has
            // to continue that where clause.
            StringBuilder where = new ContatosInteressesModulo().MontaConsultaContatosInteresses(parametros);

            sql.Append(SELECT_STRING);

            // Without MostrarTodosContatos, the search is limited to the requested company and
            // dealer, which are read as :Empresa and :Revenda from parametros.
            if (!parametros.MostrarTodosContatos)
            {
                sql.Append(" where EMPRESA = :Empresa and REVENDA = :Revenda ");
            }
            else
            {
                // Showing all contacts still needs a where clause for the appended criteria to
                // extend. This filter keeps only rows whose EMPRESA and REVENDA are above zero.
                sql.Append(" where EMPRESA > 0 and REVENDA > 0 ");
            }

            sql.Append(where);

            // parametros is the parameter object, so every placeholder in the select, the base
            // filter and the built criteria must match one of its properties.
            var listResult = base.DbContext.ObterLista<ConsultaContatosInteressesResult>(sql.ToString(), parametros);

            // Each row triggers three further lookups: client name, pending-repair text and
            // contact-form name. The contact-form name is looked up with the Empresa of the
            // search, not the Empresa of the row.
            foreach (var result in listResult)
            {
                result.Nomecliente = RetornaNomeClienteContatosInteresses(result.Cliente);
                result.ReparoPend = RetornaCampoReparoPendente(result.EmpresaReparoPend, result.RevendaReparoPend, result.ContatoReparoPend);
                result.DesFormaContato = new CacFormaContatoModulo().ObterNomeFormaContato(parametros.Empresa, result.FormaContato);
            }

            // The empty check comes after the loop, which does nothing for an empty list. No rows
            // means a BeltaroException telling the user that nothing matched the options, instead
            // of an empty list.
            if (!listResult.Any())
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.");

            return listResult;
        }

        /// <summary>
        /// Returns the CLIENTE of a contact still open for the user and systematic, or null;
        /// VerificaContatos reads null as meaning there is no such contact. When several contacts
        /// match, the scalar comes from the first row, and the query sets no order for the rows.
        /// </summary>
        public int? ValidaContatosEmAbertoVendedor(int usuario, string sistematica, DateTime dtIni, DateTime dtFim)
        {
            // A contact qualifies when it is not closed ('F'), its highest POSSIBILIDADE_FECHAR is
            // 1 or 2, and either its DTA_CONTATO or its latest pending providence date falls in
            // the range. A contact with no interests gets a null max, which is not in (1,2), so it
            // is excluded. A providence whose PROVIDENCIA_ENCERRADA is null counts as pending,
            // through coalesce to 'N'. With no pending providence, only DTA_CONTATO can match.
            // BETWEEN includes both ends.
            string sql = @" select CC.CLIENTE
                       from CAC_CONTATO CC
                      where CC.SITUACAO <> 'F'
                        and CC.USUARIO_ENCAMINHADO = :usuario
                        and CC.TIPO_SISTEMATICA = :sistematica
                        and (select distinct max(CI.POSSIBILIDADE_FECHAR)
                              from CAC_INTERESSE CI
                             where CC.EMPRESA = CI.EMPRESA
                               and CC.REVENDA = CI.REVENDA
                               and CC.CONTATO = CI.CONTATO) in (1,2)
                        and (CC.DTA_CONTATO BETWEEN :dtIni
                                               and  :dtFim
                            or 
                            (select max(CP.DTA_PROVIDENCIA) 
                                from CAC_PROVIDENCIA CP 
                               where CP.EMPRESA = CC.EMPRESA 
                                 and CP.REVENDA = CC.REVENDA 
                                 and CP.CONTATO = CC.CONTATO 
                                 and coalesce(CP.PROVIDENCIA_ENCERRADA, 'N') <> 'S')
                             BETWEEN  :dtIni
                                 and :dtFim )";

            return base.DbContext.ObterScalar<int?>(sql, new { usuario, sistematica, dtIni, dtFim });
        }

        /// <summary>
        /// Returns false only when the month's closing window has already passed and the user has
        /// no qualifying open contact in it. Otherwise it returns true, including while the window
        /// ends today or later.
        /// </summary>
        public bool VerificaContatos(int empresa, int revenda, int mes, int ano, int usuario, string sistematica)
        {
            var retorno = true;

            var diaUm = 1;
            var mesCalendario = mes;
            var anoCalendario = ano;
            // For mes 4, dtInicial is day 1 at midnight and dtFinal is day 30. A mes outside 1 to
            // 12 makes the DateTime constructor throw ArgumentOutOfRangeException.
            DateTime dtInicial = new DateTime(anoCalendario, mesCalendario, diaUm, 0, 0, 0, DateTimeKind.Local);
            DateTime dtFinal = dtInicial.AddMonths(1).AddDays(-1); //pega o ultimo dia mês corrente

            bool encontrouUltimoDiaMes = false;

            // The calendar rows for the whole month are read for the company and dealer. A null
            // result is handled like a month with no flagged day.
            var calendario = new GerCalendario().RetornaInfoGerCalendarioPorPeriodo(empresa, revenda, dtInicial, dtFinal);

            if (calendario != null)
            {
                // The loop depends on the order in which the calendar rows are returned. The row
                // flagged UltimoDia 'S' moves the window start and end to that date. After that, each
                // following row typed 'N' pushes dtFinal forward, and the first row of any other
                // type stops the scan. Until the flag is found, dtFinal follows each row's date.
                foreach (GerCalendarioModel reg in calendario)
                {
                    if (reg.UltimoDia != null)
                    {
                        if (reg.UltimoDia == 'S')
                        {
                            // Example: if day 28 is flagged 'S' and typed 'N', day 29 is typed
                            // 'N', and day 30 has another type, the window runs from day 28 to day
                            // 29.
                            dtInicial = reg.DtaCalendario;
                            dtFinal = reg.DtaCalendario;
                            encontrouUltimoDiaMes = true;
                        }
                    }

                    // This test runs after the flag check, so the flagged row itself can end the
                    // scan, with dtFinal already moved to it.
                    if (encontrouUltimoDiaMes && reg.TipoDaData != 'N')
                        break;

                    dtFinal = reg.DtaCalendario;
                }
            }

            // Without a flagged day, the window is only the first of the month, and the dates the
            // loop copied into dtFinal are discarded.
            if (!encontrouUltimoDiaMes)
                dtFinal = dtInicial;

            // The check runs only once the window has ended. Because the comparison is with
            // today's date at midnight, a window ending today is not yet checked.
            if (dtFinal < DateTime.Now.Date)
            {
                // A non-null client means at least one open contact qualifies, and the result
                // stays true.
                int? cliente = ValidaContatosEmAbertoVendedor(usuario, sistematica, dtInicial, dtFinal);
                if (cliente == null)
                {
                    retorno = false;
                }
            }

            return retorno;
        }
    }
}
