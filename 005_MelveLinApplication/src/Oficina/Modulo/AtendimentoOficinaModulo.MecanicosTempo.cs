/*
 * Serves workshop scheduling and service requests: it builds SQL lookup lists of schedulable
 * mechanics and their specialties, assembles the data a mechanic agenda screen needs, removes a
 * kit from a service request, and changes the hours of a requested service. The two lookup methods
 * only configure and execute a SelRegistro and hand it back to the caller. The agenda method runs
 * one aggregate query for the day's time window and fetches mechanic schedules from another
 * module. It then picks brand-specific legend colours and a fixed set of icons. The two write
 * methods do all their checks first. They open a transaction only when the caller passed none, and
 * commit or roll back only a transaction they opened themselves.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing.Printing;
using System.Linq;
using MelveLin.Oficina.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils;
using MelveLin.Utils.Model;
using MelveLin.Faturamento.Modulo;
using MelveLin.Oficina;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Financeiro.Compartilhado;
using MelveLin.Veiculo.Modulo;
using MelveLin.Financeiro;
using MelveLin.Utils.Extensions;
using System.Dynamic;
using MelveLin.Oficina.CheckinOficina;
using Confluent.Kafka;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Fabrica.Zentemex.Modulo;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.Contabilidade;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.DTO.Models;
using MelveLin.Fabrica.Chrysler.Modulo;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Fabrica.VW;
using MelveLin.Seguranca;
using MelveLin.CRM;
using MelveLin.Geral.Modulo;
using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models.Oficina;
using System.Data.SqlClient;
using MelveLin.Faturamento;
using System.Xml.Serialization;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.Financeiro.Modulo;
using MelveLin.DTO.Exceptions;
using Hangfire;
using static System.Net.Mime.MediaTypeNames;
using System.ServiceModel.Channels;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Fabrica.Hyundai;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        #region SelRegistros 

        #region SelRegistroMecanicosDisponiveis
        /// <summary>
        /// Lists mechanics who are productive, whose STATUS is not 2, and whose PERMITE_AGENDAMENTO
        /// is 'S' or null, limited to the company/dealer selection in pFiltro. Rows are sorted by
        /// company, dealer and name. The key is the numeric Mecanico column and only Nome is shown
        /// as a column; the previous selection comes from pFiltro.Selecionados.
        /// </summary>
        public SelRegistro SelRegistroMecanicosDisponiveis(SelRegistroBuscaMecanicosModel pFiltro, bool MultiplaEscolha = true)
        {

            // The query is assembled in pieces because the composite EmpRevMec column needs
            // different string syntax on Oracle and on SQL Server.
            string QueryMecDisponiv = @"select EMPRESA as Empresa,
                                                                         REVENDA as Revenda,
                                                                         MECANICO as Mecanico,
                                                                         NOME as Nome,";

            // Both branches zero-pad company to 2, dealer to 2 and mechanic to 7 characters. For
            // example, company 1, dealer 3 and mechanic 45 give "01" + "03" + "0000045" =
            // "01030000045".
            if (DbContext.IsOracle())
                QueryMecDisponiv += " lpad(EMPRESA,2,'0') || lpad(REVENDA,2,'0') || lpad(MECANICO,7,'0') as EmpRevMec,";
            else
                QueryMecDisponiv += @"  right('00' + cast(EMPRESA as varchar(2)),2)
                                                                        + right('00' + cast(REVENDA as varchar(2)),2) + 
                                                                        + right('0000000' + cast(MECANICO as varchar(7)),7) as EmpRevMec,";

                // This statement has no braces around it, so it runs after either branch despite
                // its indentation. Especialidades is returned as an empty 400-character column,
                // and the company/dealer filter is appended as SQL text.
                QueryMecDisponiv += "      cast('' as varchar(400)) as Especialidades " +
                                                                     @" from OFI_MECANICO
                                                                 where STATUS <> 2
                                                                    and PRODUTIVO = 'S'
                                                                    and ((PERMITE_AGENDAMENTO = 'S') or ( PERMITE_AGENDAMENTO is null))
                                                                    and " + CNPUtils.SQLEmpresaRevendaCNPUtils(
                                                                                                              pFiltro.EmpresaRevenda,
                                                                                                              "EMPRESA",
                                                                                                              "REVENDA",
                                                                                                              2, false, false) + @"
                                                                order by EMPRESA, REVENDA, NOME";

            // fChaveTipoString is false because the key Mecanico is numeric. ";" and "," are the
            // field and record separators given to SelRegistro, and fIndice 0 points at the single
            // Nome column.
            var registro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Mecanico",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = QueryMecDisponiv,
                Colunas = new string[] { "Nome" },
                fIndice = 0,
                fMultiplaEscolha = MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            // The query is executed here, so the caller receives a SelRegistro that has already
            // run.
            registro.execute();

            return registro;
        }
        #endregion SelRegistroMecanicosDisponiveis

        #region SelRegistroEspecialidadesMecanicos
        /// <summary>
        /// Returns the distinct specialty descriptions linked to at least one mechanic of the
        /// selected companies/dealers. Unlike the mechanic list, this query does not check
        /// PRODUTIVO or STATUS. A null PERMITE_AGENDAMENTO counts as allowed through coalesce.
        /// </summary>
        public SelRegistro SelRegistroEspecialidadesMecanicos(SelRegistroBuscaMecanicosModel pFiltro, bool MultiplaEscolha = true)
        {
            // Specialty, mechanic-specialty link and mechanic tables are joined on company and
            // dealer. The link is also joined to the mechanic on MECANICO, so a specialty appears
            // only when an existing mechanic holds it.
            string QueryEspMec = @"select distinct A.DES_ESPECIALIDADE as Especialidade
                                                                   from OFI_ESPECIALIDADE A,
                                                                        OFI_ESPECIALIDADE_MECANICO B,
                                                                        OFI_MECANICO C
                                                                 where " + CNPUtils.SQLEmpresaRevendaCNPUtils(pFiltro.EmpresaRevenda, "A.EMPRESA", "A.REVENDA", 2, false, false) + @"
                                                                    and A.EMPRESA = B.EMPRESA
                                                                    and A.REVENDA = B.REVENDA
                                                                    and A.ESPECIALIDADE = B.ESPECIALIDADE
                                                                    and B.EMPRESA = C.EMPRESA
                                                                    and B.REVENDA = C.REVENDA
                                                                    and B.MECANICO = C.MECANICO
                                                                    and coalesce(C.PERMITE_AGENDAMENTO, 'S') = 'S'
                                                               order by A.DES_ESPECIALIDADE ";

            // The description itself is the key here, so fChaveTipoString is true and the selected
            // values are text.
            var registro = new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Especialidade",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = QueryEspMec,
                Colunas = new string[] { "Especialidade" },
                fIndice = 0,
                fMultiplaEscolha = MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            registro.execute();

            return registro;
        }
        #endregion SelRegistroEspecialidadesMecanicos
        #endregion SelRegistros

        #region CarregarAgendasApolloMecanico
        /// <summary>
        /// Builds the agenda frame for one date. It returns the earliest shift start and latest
        /// shift end among schedulable mechanics, the mechanics' schedules for that date, a
        /// brand-dependent colour legend and a list of icons. hyuParametroModulo is used only for
        /// the Hyundai codes.
        /// </summary>
        public CarregarAgendasApolloMecanicoResponse CarregarAgendasApolloMecanico(CarregarAgendasApolloMecanicoRequest request, IHyuParametroModulo hyuParametroModulo)
        {
            // The second-shift end is reduced to a time string on each database so it can be
            // compared with '00:00:00'. That value means there is no second shift, so the
            // first-shift end is used instead.
            string finalTurno2 = DbContext.IsOracle() ? " to_char(OHM.FINAL_TURNO2,'HH24:MI:SS') " :
                                                                   " cast(OHM.FINAL_TURNO2 as time) ";

            // The returned Command text goes into the WHERE clause, and its Parameter must be
            // passed with it when the query runs below.
            SqlEmpresaRevendaResult cmdEmpresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(
                                                                                                                                                request.SelRegistroEmpresaRevenda,
                                                                                                                                                "OME.EMPRESA",
                                                                                                                                                "OME.REVENDA",
                                                                                                                                                request);

            // A single aggregate row comes back. For example, a mechanic working 08:00–12:00 with
            // FINAL_TURNO2 at 00:00 contributes 12:00 to HoraFim. Another mechanic working
            // 07:30–18:00 wins both the min at 07:30 and the max at 18:00.
            string cmdSql = $@"select min(OHM.INICIO_TURNO1) as HoraInicio,
                                               max(case when {finalTurno2} = '00:00:00' then OHM.FINAL_TURNO1 else OHM.FINAL_TURNO2 end) as HoraFim
                                          from OFI_MECANICO OME,
                                               OFI_HORARIO_MECANICO OHM
                                         where {cmdEmpresaRevenda.Command}
                                           and OME.PRODUTIVO = 'S'
                                           and ( (OME.PERMITE_AGENDAMENTO = 'S' ) or (OME.PERMITE_AGENDAMENTO is null) )
                                           and OHM.EMPRESA   = OME.EMPRESA
                                           and OHM.REVENDA   = OME.REVENDA ";

            // Only Saturday switches to the Saturday schedule column. Every other day, including
            // Sunday, uses the regular HORARIO_OFICINA.
            if (request.DataAgenda.DayOfWeek == System.DayOfWeek.Saturday)
            {
                cmdSql += " and OHM.HORARIO_OFICINA = OME.HORARIO_OFICINA_SAB ";
            }
            else
            {
                cmdSql += " and OHM.HORARIO_OFICINA = OME.HORARIO_OFICINA ";
            }



            // With no specialties selected, every mechanic matching the other conditions counts.
            // Otherwise a mechanic must hold at least one of the selected specialties, built as an
            // in-clause by CNPUtils.AjustaInSelect.
            if (!string.IsNullOrEmpty(request.SelRegistroEspecialidades))
            {
                cmdSql +=
                    " and exists (select ESPECIALIDADE " +
                    "                                         from OFI_ESPECIALIDADE_MECANICO " +
                    "                                        where EMPRESA = OME.EMPRESA " +
                    "                                          and REVENDA  = OME.REVENDA " +
                    "                                          and MECANICO = OME.MECANICO " +
                    "                                          and " + CNPUtils.AjustaInSelect("ESPECIALIDADE", request.SelRegistroEspecialidades,
                                                                                                                                      "in", 995, true) + ")";
            }

            var response = new CarregarAgendasApolloMecanicoResponse();

            // The query and its parameters are sent together. The specialty list was concatenated
            // into the SQL text rather than bound.
            response.ParametrosAgenda = DbContext.Obter<ParametrosAgendaMecanicoModel>(cmdSql, cmdEmpresaRevenda.Parameter);
            // Schedules come from the mechanic module using only the company/dealer selection and
            // the date. The specialty filter above does not reach them.
            response.HorariosMecanicos = ofiMecanicoModulo.ObterHorariosMecanicosDisponiveis(request.SelRegistroEmpresaRevenda, request.DataAgenda);

            // Default legend of eight statuses, kept unless one of the brand checks below replaces
            // it.
            response.Legendas = new List<StatusAgendaModel>();
            response.Legendas.Add(new StatusAgendaModel { Cor = "#FFFF00", Descricao = "Agendado" });
            response.Legendas.Add(new StatusAgendaModel { Cor = "#0033CC", Descricao = "O.S. Aberta" });
            response.Legendas.Add(new StatusAgendaModel { Cor = "#00FF00", Descricao = "Em Execução" });
            response.Legendas.Add(new StatusAgendaModel { Cor = "#FF0000", Descricao = "Atrasado" });
            response.Legendas.Add(new StatusAgendaModel { Cor = "#FFD5B3", Descricao = "Paralisado" });
            response.Legendas.Add(new StatusAgendaModel { Cor = "#000000", Descricao = "Fechado" });
            response.Legendas.Add(new StatusAgendaModel { Cor = "#808080", Descricao = "Fora do Expediente" });
            response.Legendas.Add(new StatusAgendaModel { Cor = "#FE7F00", Descricao = "Bloqueado" });


            // Each brand block builds a new list and replaces the previous one instead of adding
            // to it. The checks are separate ifs, so when more than one matches, the last one
            // applied wins.
            if (CNPMarcas.VerificaMarca(request.Bandeira, "VW"))
            {
                response.Legendas = new List<StatusAgendaModel>();
                response.Legendas.Add(new StatusAgendaModel { Cor = "#FFFFFF", Descricao = "Agendado" });
                response.Legendas.Add(new StatusAgendaModel { Cor = "#00FF00", Descricao = "Em Serviço" });
                response.Legendas.Add(new StatusAgendaModel { Cor = "#FFD5B3", Descricao = "Paralisado" });
                response.Legendas.Add(new StatusAgendaModel { Cor = "#FF99FF", Descricao = "Finalizado" });
                response.Legendas.Add(new StatusAgendaModel { Cor = "#FF0000", Descricao = "Atrasado" });
                response.Legendas.Add(new StatusAgendaModel { Cor = "#FFFF00", Descricao = "Bloqueado" });
            }

            // Brand check through CNPMarcas.VerificaMarca, like the VW block above, with its own
            // eight-entry legend.
            if (CNPMarcas.VerificaMarca(request.Bandeira, "RENNOTIA"))
            {
                response.Legendas = new List<StatusAgendaModel>();
                response.Legendas.Add(new StatusAgendaModel { Cor = "#00D505", Descricao = "Em Serviço" });
                response.Legendas.Add(new StatusAgendaModel { Cor = "#005DBB", Descricao = "Serviço Finalizado" });
                response.Legendas.Add(new StatusAgendaModel { Cor = "#FE7F00", Descricao = "Serviço Programado" });
                response.Legendas.Add(new StatusAgendaModel { Cor = "#FFFF00", Descricao = "Em Teste / Aguardando" });
                response.Legendas.Add(new StatusAgendaModel { Cor = "#FF0000", Descricao = "Atrasado" });
                response.Legendas.Add(new StatusAgendaModel { Cor = "#808080", Descricao = "Ausente da Empresa" });
                response.Legendas.Add(new StatusAgendaModel { Cor = "#000000", Descricao = "Parado" });
                response.Legendas.Add(new StatusAgendaModel { Cor = "#800000", Descricao = "Serviço Externo" });
            }

            // These four codes are compared exactly, not through CNPMarcas.VerificaMarca. The
            // Hyundai legend applies only when ObterWorkshopAutomation returns 83 for this company
            // and dealer. A null or any other value keeps whichever list was set earlier.
            if ((request.Bandeira == "HYUN") || (request.Bandeira == "HYU") || (request.Bandeira == "HYD") || (request.Bandeira == "HWB") )
            {
                int? idWorkshop = hyuParametroModulo.ObterWorkshopAutomation(request.Empresa, request.Revenda);
                if (idWorkshop == 83)
                {
                    response.Legendas = new List<StatusAgendaModel>();
                    response.Legendas.Add(new StatusAgendaModel { Cor = "#00D505", Descricao = "RG" });
                    response.Legendas.Add(new StatusAgendaModel { Cor = "#FF0000", Descricao = "DIAG" });
                    response.Legendas.Add(new StatusAgendaModel { Cor = "#313131", Descricao = "RET" });
                    response.Legendas.Add(new StatusAgendaModel { Cor = "#808080", Descricao = "MP" });
                    response.Legendas.Add(new StatusAgendaModel { Cor = "#FFFF00", Descricao = "AC" });
                    response.Legendas.Add(new StatusAgendaModel { Cor = "#800000", Descricao = "TESTE" });
                    response.Legendas.Add(new StatusAgendaModel { Cor = "#0033CC", Descricao = "QS" });
                    response.Legendas.Add(new StatusAgendaModel { Cor = "#FFA500", Descricao = "ALI/BAL" });
                    response.Legendas.Add(new StatusAgendaModel { Cor = "#FE7F00", Descricao = "Bloqueado" });
                }
            }

            // Icons are always loaded, whatever the brand, in this fixed order of codes passed to
            // AgendamentoModulo.ObterIconesAgenda.
            response.IconesAgenda = new List<IconesAgendaModel>();
            response.IconesAgenda.Add(AgendamentoModulo.ObterIconesAgenda(39));
            response.IconesAgenda.Add(AgendamentoModulo.ObterIconesAgenda(38));
            response.IconesAgenda.Add(AgendamentoModulo.ObterIconesAgenda(-1));
            response.IconesAgenda.Add(AgendamentoModulo.ObterIconesAgenda(31));
            response.IconesAgenda.Add(AgendamentoModulo.ObterIconesAgenda(40));
            response.IconesAgenda.Add(AgendamentoModulo.ObterIconesAgenda(58));
            response.IconesAgenda.Add(AgendamentoModulo.ObterIconesAgenda(59));
            response.IconesAgenda.Add(AgendamentoModulo.ObterIconesAgenda(60));
            return response;

        }
        #endregion CarregarAgendasApolloMecanico

        /// <summary>
        /// Exclui um Kit de serviços e peças da solicitação
        /// </summary>
        public void ExcluirKitAtendimentoOfi(DTO.Results.Oficina.Atendimento.ManutencaoAtendimentoKitPadrao kit, DbTransaction dbTransaction = null)
        {
            // -- carregando os dados da solicitação            
            var ofiSolicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(kit.Empresa, kit.Revenda, kit.Contato, kit.NroSolicitacao, dbTransaction);
            // Validation runs before any transaction is opened, so these failures leave nothing to
            // roll back.
            if (ofiSolicitacao == null)
                throw new BeltaroException("Solicitação não encontrada.");

            // -- Para excluir o kit a solicitação não pode estar orçada
            if (ofiSolicitacao.NroOrcamento > 0)
                throw new BeltaroException(string.Format("Solicitação do Atendimento {0} já possui Orçamento gerado.", ofiSolicitacao.NroSolicitacao.ToString()));

            // -- Para excluir o kit a solicitação não pode possuir OS
            var nroOS = ofiOrdemServicoModulo.ObterNroOs(kit.Empresa, kit.Revenda, kit.Contato, dbTransaction);
            // The OS lookup is by contact, not by request number. Any OS on the contact blocks the
            // removal.
            if (nroOS > 0)
                throw new BeltaroException("Ordem de Serviço já aberta");


            // -- Validando se existe itens na solicitação este KIT
            var sql = $"EMPRESA = {kit.Empresa} and REVENDA = {kit.Revenda} and CONTATO = {kit.Contato} and NRO_SOLICITACAO = {kit.NroSolicitacao} and KIT = {kit.Kit}";
            // The same filter is used on both tables. The kit counts as present if it has at least
            // one requested part or at least one requested service.
            var existeKit = ExisteRegistro("OFI_PECA_SOLICITADA", sql, null, dbTransaction) || ExisteRegistro("OFI_SERVICO_SOLICITADO", sql, null, dbTransaction);
            if (!existeKit)
                throw new BeltaroException("Kit não cadastrado.");


            // = true se foi aberto a transacao dentro de Beltaro Vei, caso foi passado transacao pelo chamador do metodo não passa aqui = false
            var openTransaction = false;
            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                openTransaction = true;
            }
            // Contract-revision parts and services are removed first, keyed by contact and kit
            // only. The requested parts and services of this request number follow. All four run
            // on the same transaction.
            try
            {
                ofiContratoRevisaoPecaModulo.RemoverKitContratado(kit.Empresa, kit.Revenda, kit.Contato, kit.Kit, dbTransaction);
                ofiContratoRevisaoServicoModulo.RemoverKitContratado(kit.Empresa, kit.Revenda, kit.Contato, kit.Kit, dbTransaction);
                ofiPecaSolicitadaModulo.ExcluirOfiPecaSolicitadaPorKit(kit.Empresa, kit.Revenda, kit.Contato, kit.NroSolicitacao, kit.Kit, dbTransaction);
                ofiServicoSolicitadoModulo.ExcluirOfiServicoSolicitadoPorKit(kit.Empresa, kit.Revenda, kit.Contato, kit.NroSolicitacao, kit.Kit, dbTransaction);

                // When the caller supplied the transaction, nothing is committed here; the caller
                // decides.
                if (openTransaction)
                    DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                // Only a transaction opened by this method is rolled back. A caller's transaction
                // is left for the caller to handle.
                if (openTransaction)
                    DbContext.RollbackTransaction();

                // A bare throw rethrows the original exception with its stack trace.
                throw;
            }
        }

        /// <summary>
        /// Altera o tempo de um serviço.
        /// </summary>
        public OfiServicoSolicitadoModel AlterarTempo(OfiServicoSolicitadoAlteraModel registro, DbTransaction dbTransaction = null)
        {
            // Only a missing quantity is rejected here. A quantity of zero is handled further down
            // by a parameter.
            if (registro.Quantidade == null)
                throw new BeltaroException(string.Format("Campo requerido não informado. {0}", "Quantidade"));

            // The user must hold function 260 for any time change.
            if (!funcoesGerais.PermissaoFuncao(registro.Usuario, 260))
                throw new BeltaroException(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", 260));

            // The request is read without passing dbTransaction.
            var solicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao);
            
            // ValidacaoOfiServico receives the OS number as an int, or null when the request has
            // none. The service it returns supplies the unit value, the service code and the
            // previous quantity used in the log.
            var servico = ValidacaoOfiServico(registro, solicitacao.NroOS == null ? (int?)null : solicitacao.NroOS.ToInt(), dbTransaction);

            // Verifica se o usuario pode alterar solicitação ja orçada
            if (solicitacao.NroOrcamento != null && !funcoesGerais.PermissaoFuncao(registro.Usuario, 97))
                throw new BeltaroException("Usuário não possui permissão para incluir itens em uma solicitação já orçada. Função (97).");

            // Zero hours are refused unless the company/dealer parameter allows services with zero
            // quantity.
            if (!ofiParametroModulo.LancarServicoComQtdeZerada(registro.Empresa, registro.Revenda))
            {
                if (registro.Quantidade.GetValueOrDefault(0).IsEqual(0.00))
                    throw new BeltaroException("Quantidade de horas do serviço está zerada");
            }

            // The quote-release check applies only to requests that already have a quote.
            if (solicitacao.NroOrcamento != null)
            {
                // Whether an unapproved quote blocks the change depends on a parameter per
                // company, dealer and service type of the OS.
                if (ofiParametroModulo.bloquearOrcamentoNaoAprovado(registro.Empresa, registro.Revenda, solicitacao.TipoServicoOs.GetValueOrDefault()))
                {
                    // The new value is the unit value times the new hours. For example, 120.00 ×
                    // 1.5 gives 180.00. If either is null the product is null and 0 is sent.
                    var valorOrcamento = servico.ValUnitario * registro.Quantidade;
                    // A false result means the quote does not release this service value, so the
                    // change must go through the quote.
                    if (ofiOrcamentoModulo.obterLiberacaoOrcamentoServico(registro.Empresa, registro.Revenda, registro.Contato
                                                                         , solicitacao.NroOrcamento.GetValueOrDefault(), valorOrcamento.GetValueOrDefault()
                                                                         , "S") == false)
                    {
                        throw new BeltaroException(string.Format("Esta solicitação possui um orçamento aprovado.\r\nInclusões ou alterações de itens devem ser feitas através do orçamento [{0}].", solicitacao.NroOrcamento.GetValueOrDefault()));
                    }
                }

            }

            // "T" asks whether the service's category allows changing the time.
            if(!ofiCategoriaServicoModulo.PermiteAlterarValorTempo(registro.Empresa, servico.Servico, "T"))
                throw new BeltaroException(string.Format("Não é permitido alterar o {0} dos serviços desta Categoria de Serviço.", "tempo"));
            
            // The labour description is read before the transaction; it is used only in the log
            // entry.
            var maoDeObraAlteracao = ofiServicoModulo.BuscaMaoDeObra(registro.Empresa, servico.Servico);

            var openTransaction = false;
            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                openTransaction = true;
            }
            try
            {
                // The quantity is updated on the requested service identified by request number
                // and launch number.
                ofiServicoSolicitadoModulo.AtualizaQuantidadeOfiServicoSolicitado(registro.Empresa, registro.Revenda, registro.Contato,
                                                                                                                                registro.NroSolicitacao, registro.NroLancamento, registro.Quantidade.GetValueOrDefault(), dbTransaction);

                // Only when the request's Situacao is 6 is the quantity also written to the
                // matching OS service line.
                if (solicitacao.Situacao == 6)
                    ofiServicoOSModulo.AlteraQuantidadeServicoNroSolicitacao(registro.Empresa, registro.Revenda, registro.Contato,
                                                                                                registro.Quantidade, registro.NroSolicitacao, registro.NroLancamento, dbTransaction);

                // A helper on the same DbContext builds the log SQL. It records the old quantity
                // from servico and the new one from registro, with type "T".
                var funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo(DbContext);
                var sql = funcoesGeraisOficinaModulo.SQLLogLancamento(registro.Empresa, registro.Revenda, registro.Usuario, "S"
                                                                                                                                 , registro.Contato.ToString()
                                                                                                                                 , registro.NroLancamento.ToString(), maoDeObraAlteracao
                                                                                                                                 , registro.NroSolicitacao.ToString()
                                                                                                                                 , solicitacao.DesSolicitacao
                                                                                                                                 , servico.Quantidade.ToString(), registro.Quantidade.ToString()
                                                                                                                                 , "", "T", dbTransaction);

                // The log statement runs inside the same transaction, so the update and its log
                // entry commit or roll back together.
                DbContext.Execute(sql, new { }, dbTransaction, true);

                if (openTransaction)
                    DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                if (openTransaction)
                    DbContext.RollbackTransaction();

                throw;
            }

            // Re-reads the service row after the change so the caller gets the stored values, not
            // the input model.
            return ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorId(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, registro.NroLancamento);
        }
    }
}
