/*
 * Builds a mechanic's workshop service board from a series of SQL queries over the workshop
 * tables. ConsultaAgendaOficinaOS first checks that the mechanic is among those the user may
 * select. It then fills a pending list from scheduled rows, from stopped and open service lines
 * (only with a user permission), from one entry per service type and from lines in execution.
 * Last, it reads the running time entries into a second list. Most queries exist as one text for
 * Oracle and one for other databases, with optional filters appended as fragments. Every query
 * binds the same anonymous parameter object, and every pending row read from the database is kept
 * only when its order's SITUACAO_LANCAMENTO is "A".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina.CDT;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using MelveLin.ExceptionManager;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiCdtModulo : BaseModulo
    {
        /// <summary>
        /// Built in the constructor from the base DbContext. In this file it is used only for the
        /// permission check that decides whether stopped and open service lines are added to the
        /// board.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;

        /// <summary>
        /// Chains to the context constructor with null. Whatever the base then exposes as DbContext
        /// is what this module and its FuncoesGerais helper both query through.
        /// </summary>
        public OfiCdtModulo() : this(null) { }

        public OfiCdtModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Reads the base DbContext property, not the dbContext argument. The helper therefore
            // gets the same context value this module holds after base construction, including
            // when the argument was null.
            funcoesGerais = new FuncoesGerais(DbContext);
        }

        /// <summary>
        /// Module scoped to one company and store, as the CDT launch screens create it.
        /// </summary>
        public OfiCdtModulo(int empresa, int revenda) : this()
        {
            // These values are stored on the module, but ConsultaAgendaOficinaOS takes company and
            // store from its request. Setting them here does not scope that query.
            Empresa = empresa;
            Revenda = revenda;
        }

        /// <summary>
        /// Builds the mechanic's service board. Items are appended to Pendentes in a fixed order:
        /// scheduled, stopped, open, general service types, then in-progress. Andamento holds the
        /// running time entries from OFI_CDT. Throws BeltaroException with status 412 when the
        /// requested mechanic is not among those the user may select.
        /// </summary>
        public OfiCdtConsultaResult ConsultaAgendaOficinaOS(OfiLancamentoCDTOSRequest request)
        {
            // The helper modules are created with their parameterless constructors, so none of
            // them is handed this module's DbContext. Each one reaches its data on its own terms.
            OfiParametroCDTModulo parametroCdtModulo = new OfiParametroCDTModulo();
            OfiMecanicoModulo modMec = new OfiMecanicoModulo();
            OfiTipoServicoModulo modOfiTipoServico = new OfiTipoServicoModulo();

            // The result receives both lists only at the very end, after the optional "only
            // scheduled" filter has been applied to the pending list.
            var result = new OfiCdtConsultaResult();
            // Every pending category appends to this one list. Its final order is the order in
            // which the blocks below run, and within each block it is the SQL ORDER BY of that
            // query.
            List<OfiCdtPendenteResult> listPendente = new List<OfiCdtPendenteResult>();
            List<OfiCdtAndamentoResult> listAndamento = new List<OfiCdtAndamentoResult>();

            // One text variable is reused for every query, so each block must assign sql with "="
            // before appending fragments with "+=". Otherwise the previous query's text would leak
            // in. mec stays empty unless a selectable mechanic is found.
            string sql = "";
            string mec = "";

            //ObtemParametrosCdt
            OfiParametroCDTModel parametros = parametroCdtModulo.GetParametroCDT(request.Empresa, request.Revenda, null);

            // existe is set only from the lookup below, so the starting value has no effect on the
            // outcome.
            bool existe = false;
            //verifica se o mecânico existe;
            var resultMec = modMec.ObtemMecanicosDisponiveis(request.Empresa, request.Revenda, request.Usuario, false);
            // Find returns the first mechanic whose number equals the requested one, or null when
            // the list holds none. The list comes from ObterMecanicosDisponiveis for the request's
            // company, store and user.
            var mecanicoModel = resultMec.Find(x => x.Mecanico == request.Mecanico);

            // mec is the found mechanic's number as text. Later blocks test it only as a switch
            // for whether to append a mechanic filter; the value actually bound to :mecanico is
            // request.Mecanico.
            existe = mecanicoModel != null;
            mec = mecanicoModel?.Mecanico.ToString();

            // The check runs before any board query, so a mechanic the user may not select
            // produces no partial result. The exception carries status 412.
            if (!existe)
            {
                throw new BeltaroException("Mecânico não está cadastrado ou não pode ser selecionado.", null, 412);
            }

            // The Oracle text inner-joins OFI_SERVICO and OFI_MAODEOBRA, so a scheduled line whose
            // service or labour code has no matching row is dropped. The other text reads those
            // columns through correlated subqueries. There such a line stays on the board with
            // null columns, and DesResumida is cast to VARCHAR(40).
            if (DbContext.IsOracle())
            {
                // Reads active schedule rows (PROG.SITUACAO 'A') of the company and store. Each
                // row is linked to its service line through NRO_LANCAMENTO_OS and to its order and
                // customer visit. Orders with SITUACAO_OS 7 or above are excluded, and rows come
                // back ordered by schedule date.
                sql = @" SELECT PROG.DTA_AGENDAMENTO DtaAgendamento,
                                 PROG.DTA_ENCERRAMENTO DtaTermino,
                                 PROG.NRO_OS NroOs,
                                 PROG.TEMPO HoraVendida,
                                 PROG.NRO_LANCAMENTO_OS NroLancamento,
                                 SERVOS.TIPO_SERVICO TipoServico,
                                 SERV.SERVICO Servico,
                                 SERV.MODELO_SERVICO ModeloServico,
                                 SERVOS.QUANTIDADE Quantidade,
                                 SERV.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia,
                                 SERV.ADICIONAL_SERVICO AdicionalServico,
                                 SERV.MAODEOBRA MaodeObra,
                                 SERV.UNIDADE_TEMPO HoraPadrao,
                                 SERVOS.DESCRICAO Descricao,
                                 MO.DES_RESUMIDA DesResumida,
                                 MO.AUTORIZACAO Autorizacao,
                                 OS.SITUACAO_LANCAMENTO Situacao,
                                 OAT.PLACA Placa,
                                 OS.CONTATO Contato
                            from OFI_PROGRAMACAO_OFICINA PROG,
                                 OFI_SERVICO_OS SERVOS,
                                 OFI_SERVICO SERV,
                                 OFI_MAODEOBRA MO,
                                 OFI_ORDEM_SERVICO OS,
                                 OFI_ATENDIMENTO OAT
                           where PROG.EMPRESA = :empresa
                             and PROG.REVENDA = :revenda ";
                // Appended only when a mechanic was resolved. The fragment is placed between the
                // fixed WHERE start and the join conditions, so every fragment must begin with "
                // and ".
                if (!string.IsNullOrEmpty(mec))
                {
                    sql += " and PROG.MECANICO = :mecanico ";
                }
                // Filters by order number only when the request carries one. Without NroOs the
                // board spans all the mechanic's scheduled orders.
                if (request.NroOs.HasValue)
                {
                    sql += " and PROG.NRO_OS = :nroOS ";
                }
                // Ties the schedule row to exactly one service line of its order: same company,
                // store and OS, with the schedule's launch number as the line number.
                sql += @" and SERVOS.EMPRESA = PROG.EMPRESA
                           and SERVOS.REVENDA = PROG.REVENDA
                           and SERVOS.NRO_OS = PROG.NRO_OS
                           and SERVOS.NRO_LANCAMENTO = PROG.NRO_LANCAMENTO_OS ";
                // Verificação se fica filtra TIPO_REQUISICAO 4 ou 9
                if (request.OfiCheckIndustrializacao == true)
                {
                    // With the industrialization option on, only lines with TIPO_REQUISICAO 9 are
                    // read. The same choice is repeated in every pending query below, so both
                    // lists stay consistent.
                    sql += " and SERVOS.TIPO_REQUISICAO = 9";
                }
                else
                {
                    // Without the option, every line except TIPO_REQUISICAO 4 is read, so type 9
                    // lines appear alongside the others.
                    sql += " and SERVOS.TIPO_REQUISICAO <> 4";
                }
                // Closes the Oracle text. The SITUACAO_OS and PROG.SITUACAO conditions live here,
                // so they apply whatever optional filters were appended above.
                sql += @" and SERV.EMPRESA = SERVOS.EMPRESA
                           and SERV.SERVICO = SERVOS.SERVICO
                           and MO.EMPRESA = SERV.EMPRESA
                           and MO.MAODEOBRA = SERV.MAODEOBRA
                           and OS.EMPRESA = SERVOS.EMPRESA
                           and OS.REVENDA = SERVOS.REVENDA
                           and OS.NRO_OS = SERVOS.NRO_OS
                           and OS.SITUACAO_OS < 7 
                           and OAT.EMPRESA = OS.EMPRESA
                           and OAT.REVENDA = OS.REVENDA
                           and OAT.CONTATO = OS.CONTATO
                           and PROG.SITUACAO = 'A'
                         order by PROG.DTA_AGENDAMENTO";
            }
            else
            {
                // Same columns as the Oracle text, but OFI_SERVICO and OFI_MAODEOBRA are not in
                // the FROM list. Each of their columns is a scalar subquery keyed on company and
                // service, which yields null when no matching row exists.
                sql = @"SELECT PROG.DTA_AGENDAMENTO DtaAgendamento,
                                PROG.DTA_ENCERRAMENTO DtaTermino,
                                PROG.NRO_OS NroOs,
                                PROG.TEMPO HoraVendida,
                                PROG.NRO_LANCAMENTO_OS NroLancamento,
                                SERVOS.SERVICO Servico,
                                SERVOS.TIPO_SERVICO TipoServico,
                                SERVOS.DESCRICAO Descricao,
                                SERVOS.QUANTIDADE Quantidade,
                                (select MODELO_SERVICO from ofi_servico where empresa = servos.empresa and servico = servos.servico) ModeloServico,
                                (select MAODEOBRA from ofi_servico where empresa = servos.empresa and servico = servos.servico) MaodeObra,
                                (select DETALHAMENTO_ENGENHARIA from ofi_servico where empresa = servos.empresa and servico = servos.servico) DetalhamentoEngenharia,
                                (select ADICIONAL_SERVICO from ofi_servico where empresa = servos.empresa and servico = servos.servico) AdicionalServico,
                                (select UNIDADE_TEMPO from ofi_servico where empresa = servos.empresa and servico = servos.servico) HoraPadrao,
                                CAST((select MO.DES_RESUMIDA from ofi_servico serv, ofi_maodeobra mo
                                       where serv.empresa = servos.empresa
                                         and serv.servico = servos.servico
                                         and mo.empresa = serv.empresa
                                         and mo.maodeobra = serv.maodeobra) as VARCHAR(40)) DesResumida,
                                (select MO.AUTORIZACAO from ofi_servico serv, ofi_maodeobra mo
                                  where serv.empresa = servos.empresa
                                    and serv.servico = servos.servico
                                    and mo.empresa = serv.empresa
                                    and mo.maodeobra = serv.maodeobra) Autorizacao,
                                OS.SITUACAO_LANCAMENTO Situacao,
                                OAT.PLACA Placa,
                                OS.CONTATO Contato
                           from OFI_PROGRAMACAO_OFICINA PROG,
                                OFI_SERVICO_OS SERVOS,
                                OFI_ORDEM_SERVICO OS,
                                OFI_ATENDIMENTO OAT
                          where PROG.EMPRESA = :empresa
                            and PROG.REVENDA = :revenda ";
                // Same mechanic switch as the Oracle branch. Both branches must keep their
                // optional fragments identical, or the two databases will return different boards.
                if (!string.IsNullOrEmpty(mec))
                {
                    sql += " and PROG.MECANICO = :mecanico ";
                }
                if (request.NroOs.HasValue)
                {
                    sql += " and PROG.NRO_OS = :nroOS ";
                }
                // This block's join and filter fragments mirror the Oracle branch in the same
                // order. The only differences are the joins to service and labour, which this text
                // does through its subqueries.
                sql += @" and SERVOS.EMPRESA = PROG.EMPRESA
                           and SERVOS.REVENDA = PROG.REVENDA
                           and SERVOS.NRO_OS = PROG.NRO_OS
                           and SERVOS.NRO_LANCAMENTO = PROG.NRO_LANCAMENTO_OS ";
                // Verificação se fica filtra TIPO_REQUISICAO 4 ou 9
                if (request.OfiCheckIndustrializacao == true)
                {
                    sql += " and SERVOS.TIPO_REQUISICAO = 9";
                }
                else
                {
                    sql += " and SERVOS.TIPO_REQUISICAO <> 4";
                }
                // Unlike the Oracle branch, no service or labour join conditions are needed here,
                // because those tables are reached only inside the SELECT list.
                sql += @" and OS.EMPRESA = SERVOS.EMPRESA
                           and OS.REVENDA = SERVOS.REVENDA
                           and OS.NRO_OS = SERVOS.NRO_OS
                           and OS.SITUACAO_OS < 7 
                           and OAT.EMPRESA = OS.EMPRESA
                           and OAT.REVENDA = OS.REVENDA
                           and OAT.CONTATO = OS.CONTATO
                           and PROG.SITUACAO = 'A'
                         order by PROG.DTA_AGENDAMENTO";
            }

            // The same four named values are bound whatever fragments were appended. When the text
            // omits :mecanico or :nroOS, the corresponding property is simply not referenced by
            // the SQL.
            var res = DbContext.ObterLista<OfiCdtPendenteResult>(sql, new { empresa = request.Empresa, revenda = request.Revenda, mecanico = request.Mecanico, nroOs = request.NroOs });
            foreach (var item in res)
            {
                // A fresh object is built for each kept row rather than reusing the row read from
                // the database. Only the fields copied below reach the board.
                OfiCdtPendenteResult config = new OfiCdtPendenteResult();

                // Example: with AjustarHorAgendaMec 'S', a row scheduled yesterday at 14:00
                // compares yesterday's date with today's. They differ, so the row is skipped. A
                // row with no schedule date is also skipped. Only the date part is compared, so
                // any time of day today passes.
                if (item.DtaAgendamento == null || DateTime.Compare(item.DtaAgendamento.Value.Date, DateTime.Now.Date) != 0)
                {
                    // The parameter is read only when the date test fails. With any value other
                    // than 'S', rows scheduled for other days or with no date are kept.
                    var aux = parametros.AjustarHorAgendaMec;

                    if (aux == 'S')
                    {
                        continue;
                    }
                }

                // Situacao here is the order's SITUACAO_LANCAMENTO from the query, not the
                // schedule status. Rows with any other value are dropped silently, after the date
                // check.
                if (item.Situacao == "A")
                {
                    // The database status is replaced by the board label "Agendado", which
                    // distinguishes scheduled items from the other categories in the same list.
                    config.Situacao = "Agendado";
                    config.DtaAgendamento = item.DtaAgendamento;
                    config.NroOs = item.NroOs;
                    config.NroLancamento = item.NroLancamento;
                    config.Servico = item.Servico;
                    config.ModeloServico = item.ModeloServico;
                    config.MaodeObra = item.MaodeObra;
                    config.DetalhamentoEngenharia = item.DetalhamentoEngenharia;
                    config.AdicionalServico = item.AdicionalServico;
                    config.DesResumida = item.DesResumida;
                    config.Descricao = item.Descricao;
                    // Scheduled items take their sold hours from the schedule's TEMPO column. The
                    // stopped, open and in-progress blocks instead copy the line's quantity.
                    config.HoraVendida = item.HoraVendida;
                    config.Quantidade = item.Quantidade;
                    // When the standard time is null, zero or negative, the quantity stands in.
                    // Example: HoraPadrao 0 and Quantidade 1.5 give 1.5; HoraPadrao 2 keeps 2.
                    config.HoraPadrao = (item.HoraPadrao.GetValueOrDefault() <= 0) ? item.Quantidade : item.HoraPadrao;
                    config.DtaTermino = item.DtaTermino;
                    config.TipoServico = item.TipoServico;
                    config.Autorizacao = item.Autorizacao;
                    config.Placa = item.Placa;
                    config.Contato = item.Contato;

                    // Scheduled items are added first, so they always precede the stopped and open
                    // items in the list.
                    listPendente.Add(config);
                }
            }

            // Stopped and open service lines are added only when the user holds function
            // permission 32. Without it, the board shows scheduled items plus whatever the later
            // blocks add.
            if (funcoesGerais.PermissaoFuncao(request.Usuario, 32))
            {
                // With "all stopped" checked, the stopped-line queries carry no mechanic and no
                // order-number filter. Stopped lines of every mechanic and order in the company
                // and store are listed.
                if (request.OfiCheckTodosParados == true)
                {
                    if (DbContext.IsOracle())
                    {
                        // Reads service lines with SOS.SITUACAO 'P' and HoraVendida 0, with no
                        // schedule dates. The inner joins to service and labour drop lines lacking
                        // those rows. Results are ordered by order and line number.
                        sql = @"SELECT null DtaAgendamento,
                                        null DtaTermino,
                                        0 HoraVendida,
                                        SOS.TIPO_SERVICO TipoServico,
                                        SERV.SERVICO Servico,
                                        SERV.MODELO_SERVICO ModeloServico,
                                        SERV.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia,
                                        SERV.ADICIONAL_SERVICO AdicionalServico,
                                        SERV.MAODEOBRA MaodeObra,
                                        SERV.UNIDADE_TEMPO HoraPadrao,
                                        OAT.PLACA Placa,
                                        SOS.NRO_OS NroOs,
                                        SOS.QUANTIDADE Quantidade,
                                        SOS.DESCRICAO Descricao,
                                        SOS.NRO_LANCAMENTO NroLancamento,
                                        MO.DES_RESUMIDA DesResumida,
                                        MO.AUTORIZACAO Autorizacao,
                                        OS.SITUACAO_LANCAMENTO Situacao,
                                        OS.CONTATO Contato
                                   from OFI_SERVICO SERV,
                                        OFI_SERVICO_OS SOS,
                                        OFI_MAODEOBRA MO,
                                        OFI_ORDEM_SERVICO OS,
                                        OFI_ATENDIMENTO OAT
                                  where SOS.EMPRESA = :empresa
                                    and SOS.REVENDA = :revenda ";
                        // Verifica se deve pegar apenas TPR 9
                        if (request.OfiCheckIndustrializacao == true)
                        {
                            // The industrialization choice still applies in the "all stopped"
                            // mode, even though mechanic and order filters do not.
                            sql += @" and SOS.TIPO_REQUISICAO = 9";
                        }
                        else
                        {
                            sql += @" and SOS.TIPO_REQUISICAO <> 4";
                        }
                        // Joins the line to its order, visit, service and labour rows. SITUACAO_OS
                        // below 7 and line status 'P' define which lines count as stopped.
                        sql += @" and OS.EMPRESA = SOS.EMPRESA
                                   and OS.REVENDA = SOS.REVENDA
                                   and OS.NRO_OS = SOS.NRO_OS
                                   and OS.SITUACAO_OS < 7
                                   and OAT.EMPRESA = OS.EMPRESA
                                   and OAT.REVENDA = OS.REVENDA
                                   and OAT.CONTATO = OS.CONTATO
                                   and SERV.EMPRESA = SOS.EMPRESA
                                   and SERV.SERVICO = SOS.SERVICO
                                   and MO.EMPRESA = SERV.EMPRESA
                                   and MO.MAODEOBRA = SERV.MAODEOBRA
                                   and SOS.SITUACAO = 'P'
                                 order by SOS.NRO_OS, SOS.NRO_LANCAMENTO";
                    }
                    else
                    {
                        // Non-Oracle "all stopped" text. Service and labour data come from
                        // subqueries, so lines without those rows are kept with null columns.
                        sql = @"SELECT SOS.NRO_OS NroOs,
                                        SOS.QUANTIDADE Quantidade,
                                        SOS.DESCRICAO Descricao,
                                        null DtaAgendamento,
                                        null DtaTermino,
                                        0 HoraVendida,
                                        SOS.TIPO_SERVICO TipoServico,
                                        SOS.NRO_LANCAMENTO NroLancamento,
                                        SOS.SERVICO Servico,
                                        (select MODELO_SERVICO from ofi_servico where empresa = sos.empresa and servico = sos.servico) ModeloServico,
                                        (select MAODEOBRA from ofi_servico where empresa = sos.empresa and servico = sos.servico) MaodeObra,
                                        (select DETALHAMENTO_ENGENHARIA from ofi_servico where empresa = sos.empresa and servico = sos.servico) DetalhamentoEngenharia,
                                        (select ADICIONAL_SERVICO from ofi_servico where empresa = sos.empresa and servico = sos.servico) AdicionalServico,
                                        (select UNIDADE_TEMPO from ofi_servico where empresa = sos.empresa and servico = sos.servico) HoraPadrao,
                                        CAST((select MO.DES_RESUMIDA from ofi_servico serv, ofi_maodeobra mo
                                               where serv.empresa = sos.empresa
                                                 and serv.servico = sos.servico
                                                 and mo.empresa   = serv.empresa
                                                 and mo.maodeobra = serv.maodeobra) AS VARCHAR(40)) DesResumida,
                                        (select MO.AUTORIZACAO from ofi_servico serv, ofi_maodeobra mo
                                          where serv.empresa = sos.empresa
                                            and serv.servico = sos.servico
                                            and mo.empresa   = serv.empresa
                                            and mo.maodeobra = serv.maodeobra) Autorizacao, 
                                        OS.SITUACAO_LANCAMENTO Situacao, 
                                        OAT.PLACA Placa,
                                        OS.CONTATO Contato
                                   from OFI_SERVICO_OS SOS, 
                                        OFI_ORDEM_SERVICO OS, 
                                        OFI_ATENDIMENTO OAT
                                  where SOS.EMPRESA = :empresa
                                    and SOS.REVENDA = :revenda ";
                        // Verifica se deve buscar apenas TPR 9
                        if (request.OfiCheckIndustrializacao == true)
                        {
                            sql += @" and SOS.TIPO_REQUISICAO = 9";
                        }
                        else
                        {
                            sql += @" and SOS.TIPO_REQUISICAO <> 4";
                        }
                        // Only order and visit joins are needed here. The 'P' status and the
                        // SITUACAO_OS limit match the Oracle text.
                        sql += @" and OS.EMPRESA = SOS.EMPRESA
                                   and OS.REVENDA = SOS.REVENDA
                                   and OS.NRO_OS = SOS.NRO_OS
                                   and OAT.EMPRESA = OS.EMPRESA
                                   and OAT.REVENDA = OS.REVENDA
                                   and OAT.CONTATO = OS.CONTATO
                                   and OS.SITUACAO_OS < 7
                                   and SOS.SITUACAO = 'P'
                                 order by SOS.NRO_OS, SOS.NRO_LANCAMENTO";
                    }
                }
                else if (DbContext.IsOracle())
                {
                    // Oracle stopped-line query for the normal case. Unlike the "all stopped"
                    // text, it is narrowed below by mechanic and order number.
                    sql = @"SELECT null DtaAgendamento,
                                    null DtaTermino,
                                    0 HoraVendida,
                                    SOS.TIPO_SERVICO TipoServico,
                                    SERV.SERVICO Servico,
                                    SERV.MODELO_SERVICO ModeloServico,
                                    SERV.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia,
                                    SERV.ADICIONAL_SERVICO AdicionalServico,
                                    SERV.MAODEOBRA MaodeObra,
                                    SERV.UNIDADE_TEMPO HoraPadrao,
                                    OAT.PLACA Placa,
                                    SOS.NRO_OS NroOs,
                                    SOS.QUANTIDADE Quantidade,
                                    SOS.DESCRICAO Descricao,
                                    SOS.NRO_LANCAMENTO NroLancamento,
                                    MO.DES_RESUMIDA DesResumida,
                                    MO.AUTORIZACAO Autorizacao,
                                    OS.SITUACAO_LANCAMENTO Situacao,
                                    OS.CONTATO Contato
                               from OFI_SERVICO_OS SOS,
                                    OFI_SERVICO SERV,
                                    OFI_MAODEOBRA MO,
                                    OFI_ORDEM_SERVICO OS,
                                    OFI_ATENDIMENTO OAT
                              where SOS.EMPRESA = :empresa
                                and SOS.REVENDA = :revenda ";
                    if (!string.IsNullOrEmpty(mec))
                    {
                        // The filter uses the mechanic recorded on the service line itself
                        // (SOS.MECANICO), not the schedule table used for scheduled items.
                        sql += " and SOS.MECANICO = :mecanico ";
                    }
                    // Narrows stopped lines to the requested order when one is given, binding the
                    // same nroOs value as the other queries.
                    if (request.NroOs.HasValue)
                    {
                        sql += " and SOS.NRO_OS = :nroOS ";
                    }
                    // Verifica se deve pegar apenas TPR 9
                    if (request.OfiCheckIndustrializacao == true)
                    {
                        sql += @" and SOS.TIPO_REQUISICAO = 9";
                    }
                    else
                    {
                        sql += @" and SOS.TIPO_REQUISICAO <> 4";
                    }
                    // Restricts results to 'P' lines on orders with SITUACAO_OS below 7, joined to
                    // service and labour. These inner joins drop lines without those rows, as in
                    // the other Oracle texts.
                    sql += @" and OS.EMPRESA = SOS.EMPRESA
                           and OS.REVENDA = SOS.REVENDA
                           and OS.NRO_OS = SOS.NRO_OS
                           and OAT.EMPRESA = OS.EMPRESA
                           and OAT.REVENDA = OS.REVENDA
                           and OAT.CONTATO = OS.CONTATO
                           and OS.SITUACAO_OS < 7
                           and SERV.EMPRESA = SOS.EMPRESA
                           and SERV.SERVICO = SOS.SERVICO
                           and MO.EMPRESA = SERV.EMPRESA
                           and MO.MAODEOBRA = SERV.MAODEOBRA
                           and SOS.SITUACAO = 'P'
                         order by SOS.NRO_OS, SOS.NRO_LANCAMENTO";
                }
                else
                {
                    // Non-Oracle stopped-line query for the normal case. The optional mechanic and
                    // order fragments are appended directly after the company and store
                    // conditions.
                    sql = @"SELECT null DtaAgendamento,
                                    null DtaTermino,
                                    0 HoraVendida,
                                    SOS.NRO_OS NroOs,
                                    SOS.QUANTIDADE Quantidade,
                                    SOS.DESCRICAO Descricao,
                                    SOS.SERVICO Servico,
                                    SOS.NRO_LANCAMENTO NroLancamento,
                                    SOS.TIPO_SERVICO TipoServico,
                                    (select MODELO_SERVICO from ofi_servico where empresa = sos.empresa and servico = sos.servico) ModeloServico,
                                    (select MAODEOBRA from ofi_servico where empresa = sos.empresa and servico = sos.servico) MaodeObra,
                                    (select DETALHAMENTO_ENGENHARIA from ofi_servico where empresa = sos.empresa and servico = sos.servico) DetalhamentoEngenharia,
                                    (select ADICIONAL_SERVICO from ofi_servico where empresa = sos.empresa and servico = sos.servico) AdicionalServico,
                                    (select UNIDADE_TEMPO from ofi_servico where empresa = sos.empresa and servico = sos.servico) HoraPadrao,
                                    CAST((select MO.DES_RESUMIDA from ofi_servico serv, ofi_maodeobra mo
                                            where serv.empresa = sos.empresa
                                                and serv.servico = sos.servico
                                                and mo.empresa   = serv.empresa
                                                and mo.maodeobra = serv.maodeobra) AS VARCHAR(40)) DesResumida,
                                    (select MO.AUTORIZACAO from ofi_servico serv, ofi_maodeobra mo
                                        where serv.empresa = sos.empresa
                                        and serv.servico = sos.servico
                                        and mo.empresa   = serv.empresa
                                        and mo.maodeobra = serv.maodeobra) Autorizacao, 
                                    OS.SITUACAO_LANCAMENTO Situacao, 
                                    OAT.PLACA Placa,
                                    OS.CONTATO Contato
                                from OFI_SERVICO_OS SOS, 
                                     OFI_ORDEM_SERVICO OS, 
                                     OFI_ATENDIMENTO OAT
                               where SOS.EMPRESA = :empresa
                                 and SOS.REVENDA = :revenda";
                    // The fixed text above ends without a trailing space, so this fragment's
                    // leading space keeps the SQL valid.
                    if (!string.IsNullOrEmpty(mec))
                    {
                        sql += " and SOS.MECANICO = :mecanico ";
                    }
                    // Same optional order filter as the Oracle text. Without it, stopped lines
                    // from every order of the mechanic are returned.
                    if (request.NroOs.HasValue)
                    {
                        sql += " and SOS.NRO_OS = :nroOS ";
                    }
                    // Verifica se deve pegar apenas TPR 9
                    if (request.OfiCheckIndustrializacao == true)
                    {
                        sql += @" and SOS.TIPO_REQUISICAO = 9";
                    }
                    else
                    {
                        sql += @" and SOS.TIPO_REQUISICAO <> 4";
                    }

                    // The status condition is placed first here, but since all conditions are
                    // ANDed, the rows selected match the Oracle text.
                    sql += @" and SOS.SITUACAO = 'P'
                           and OS.EMPRESA = SOS.EMPRESA
                           and OS.REVENDA = SOS.REVENDA
                           and OS.NRO_OS = SOS.NRO_OS
                           and OS.SITUACAO_OS < 7
                           and OAT.EMPRESA = OS.EMPRESA
                           and OAT.REVENDA = OS.REVENDA
                           and OAT.CONTATO = OS.CONTATO
                         order by SOS.NRO_OS, SOS.NRO_LANCAMENTO";
                }

                // Runs whichever of the four stopped-line texts was built above, with the shared
                // parameter object.
                var resParados = DbContext.ObterLista<OfiCdtPendenteResult>(sql, new { empresa = request.Empresa, revenda = request.Revenda, mecanico = request.Mecanico, nroOs = request.NroOs });
                foreach (var item in resParados)
                {
                    OfiCdtPendenteResult configParados = new OfiCdtPendenteResult();

                    // Only lines whose order has SITUACAO_LANCAMENTO "A" become board items.
                    // Unlike scheduled items, no schedule-date check applies here.
                    if (item.Situacao == "A")
                    {
                        // Labelled "Parado". DtaAgendamento copied below is always null, because
                        // the query selects a literal null, so these items are removed when "only
                        // scheduled" is checked.
                        configParados.Situacao = "Parado";
                        configParados.DtaAgendamento = item.DtaAgendamento;
                        configParados.NroOs = item.NroOs;
                        configParados.NroLancamento = item.NroLancamento;
                        configParados.Servico = item.Servico;
                        configParados.ModeloServico = item.ModeloServico;
                        configParados.MaodeObra = item.MaodeObra;
                        configParados.DetalhamentoEngenharia = item.DetalhamentoEngenharia;
                        configParados.AdicionalServico = item.AdicionalServico;
                        configParados.DesResumida = item.DesResumida;
                        configParados.Descricao = item.Descricao;
                        configParados.DtaTermino = item.DtaTermino;
                        // The query returns 0 for HoraVendida, so the line's quantity is used as
                        // sold hours instead.
                        configParados.HoraVendida = item.Quantidade;
                        configParados.Quantidade = item.Quantidade;
                        // Same fallback as for scheduled items: a standard time of zero or less is
                        // replaced by the quantity.
                        configParados.HoraPadrao = (item.HoraPadrao.GetValueOrDefault() <= 0) ? item.Quantidade : item.HoraPadrao;
                        configParados.TipoServico = item.TipoServico;
                        configParados.Autorizacao = item.Autorizacao;
                        configParados.Placa = item.Placa;
                        configParados.Contato = item.Contato;

                        listPendente.Add(configParados);
                    }
                }

                // Open lines ('O') are read inside the same permission block. Neither branch adds
                // a mechanic filter, so open lines of all mechanics in the company and store are
                // listed, optionally narrowed by order number.
                if (DbContext.IsOracle())
                {
                    // Oracle open-line text. It mirrors the stopped-line query except for the
                    // final status, including the inner joins to service and labour.
                    sql = @"SELECT null DtaAgendamento,
                                    null DtaTermino,
                                    0 HoraVendida,
                                    SOS.TIPO_SERVICO TipoServico,
                                    SERV.SERVICO Servico,
                                    SERV.MODELO_SERVICO ModeloServico,
                                    SERV.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia,
                                    SERV.ADICIONAL_SERVICO AdicionalServico,
                                    SERV.MAODEOBRA MaodeObra,
                                    SERV.UNIDADE_TEMPO HoraPadrao,
                                    OAT.PLACA Placa,
                                    SOS.NRO_OS NroOs,
                                    SOS.QUANTIDADE Quantidade,
                                    SOS.NRO_LANCAMENTO NroLancamento,
                                    SOS.DESCRICAO Descricao,
                                    MO.DES_RESUMIDA DesResumida,
                                    MO.AUTORIZACAO Autorizacao,
                                    OS.SITUACAO_LANCAMENTO Situacao,
                                    OS.CONTATO Contato
                               from OFI_SERVICO_OS SOS,
                                    OFI_SERVICO SERV,
                                    OFI_MAODEOBRA MO,
                                    OFI_ORDEM_SERVICO OS,
                                    OFI_ATENDIMENTO OAT
                              where SOS.EMPRESA = :empresa
                                and SOS.REVENDA = :revenda ";
                    // The order-number filter is the only optional narrowing this query takes.
                    if (request.NroOs.HasValue)
                    {
                        sql += " and SOS.NRO_OS = :nroOS ";
                    }
                    // Verifica se deve pegar apenas TPR 9
                    if (request.OfiCheckIndustrializacao == true)
                    {
                        sql += @" and SOS.TIPO_REQUISICAO = 9";
                    }
                    else
                    {
                        sql += @" and SOS.TIPO_REQUISICAO <> 4";
                    }
                    // SOS.SITUACAO 'O' is what makes these lines "open". The other conditions
                    // restrict to orders with SITUACAO_OS below 7 and to lines with matching
                    // service and labour rows.
                    sql += @" and OS.EMPRESA = SOS.EMPRESA
                           and OS.REVENDA = SOS.REVENDA
                           and OS.NRO_OS = SOS.NRO_OS
                           and OS.SITUACAO_OS < 7
                           and OAT.EMPRESA = OS.EMPRESA
                           and OAT.REVENDA = OS.REVENDA
                           and OAT.CONTATO = OS.CONTATO
                           and SERV.EMPRESA = SOS.EMPRESA
                           and SERV.SERVICO = SOS.SERVICO
                           and MO.EMPRESA = SERV.EMPRESA
                           and MO.MAODEOBRA = SERV.MAODEOBRA
                           and SOS.SITUACAO = 'O'
                         order by SOS.NRO_OS, SOS.NRO_LANCAMENTO";
                }
                else
                {
                    // Non-Oracle open-line text, using subqueries for the service and labour
                    // columns, so lines without those rows are still listed.
                    sql = @"SELECT null DtaAgendamento,
                                    null DtaTermino,
                                    0 HoraVendida,
                                    SOS.SERVICO Servico,
                                    SOS.TIPO_SERVICO TipoServico,
                                    SOS.NRO_OS NroOs,
                                    SOS.QUANTIDADE Quantidade,
                                    SOS.DESCRICAO Descricao,
                                    SOS.NRO_LANCAMENTO NroLancamento,
                                    (select MODELO_SERVICO from ofi_servico where empresa = sos.empresa and servico = sos.servico) ModeloServico,
                                    (select MAODEOBRA from ofi_servico where empresa = sos.empresa and servico = sos.servico) MaodeObra,
                                    (select DETALHAMENTO_ENGENHARIA from ofi_servico where empresa = sos.empresa and servico = sos.servico) DetalhamentoEngenharia,
                                    (select ADICIONAL_SERVICO from ofi_servico where empresa = sos.empresa and servico = sos.servico) AdicionalServico,
                                    (select UNIDADE_TEMPO from ofi_servico where empresa = sos.empresa and servico = sos.servico) HoraPadrao,
                                    CAST((select MO.DES_RESUMIDA from ofi_servico serv, ofi_maodeobra mo
                                           where serv.empresa = sos.empresa
                                             and serv.servico = sos.servico
                                             and mo.empresa   = serv.empresa
                                             and mo.maodeobra = serv.maodeobra) AS VARCHAR(40)) DesResumida,
                                    (select MO.AUTORIZACAO from ofi_servico serv, ofi_maodeobra mo
                                      where serv.empresa = sos.empresa
                                        and serv.servico = sos.servico
                                        and mo.empresa   = serv.empresa
                                        and mo.maodeobra = serv.maodeobra) Autorizacao, 
                                    OS.SITUACAO_LANCAMENTO Situacao, 
                                    OAT.PLACA Placa,
                                    OS.CONTATO Contato
                                    from OFI_SERVICO_OS SOS, 
                                         OFI_ORDEM_SERVICO OS, 
                                         OFI_ATENDIMENTO OAT
                                   where SOS.EMPRESA = :empresa
                                     and SOS.REVENDA = :revenda";
                    // The fixed text ends without a trailing space, and the leading space of this
                    // fragment keeps the SQL valid.
                    if (request.NroOs.HasValue)
                    {
                        sql += " and SOS.NRO_OS = :nroOS ";
                    }
                    // Here the status condition is appended as its own fragment, before the
                    // requisition-type choice and the joins.
                    sql += " and SOS.SITUACAO = 'O' ";
                    // Verifica se deve pegar apenas TPR 9
                    if (request.OfiCheckIndustrializacao == true)
                    {
                        sql += @" and SOS.TIPO_REQUISICAO = 9";
                    }
                    else
                    {
                        sql += @" and SOS.TIPO_REQUISICAO <> 4";
                    }
                    // The ORDER BY is appended separately below, so any condition added later must
                    // go before it.
                    sql += @" and OS.EMPRESA = SOS.EMPRESA
                           and OS.REVENDA = SOS.REVENDA
                           and OS.NRO_OS = SOS.NRO_OS
                           and OS.SITUACAO_OS < 7
                           and OAT.EMPRESA = OS.EMPRESA
                           and OAT.REVENDA = OS.REVENDA
                           and OAT.CONTATO = OS.CONTATO";
                    sql += " order by SOS.NRO_OS, SOS.NRO_LANCAMENTO";
                }

                // Runs the open-line query with the same parameters. mecanico is bound but not
                // referenced by either text.
                var resAbertos = DbContext.ObterLista<OfiCdtPendenteResult>(sql, new { empresa = request.Empresa, revenda = request.Revenda, mecanico = request.Mecanico, nroOs = request.NroOs });
                foreach (var item in resAbertos)
                {
                    OfiCdtPendenteResult configAbertos = new OfiCdtPendenteResult();

                    // As in the other blocks, only lines whose order has SITUACAO_LANCAMENTO "A"
                    // are kept.
                    if (item.Situacao == "A")
                    {
                        // Labelled "Aberto". These items follow the stopped items in the list
                        // because this block runs after them.
                        configAbertos.Situacao = "Aberto";
                        configAbertos.DtaAgendamento = item.DtaAgendamento;
                        configAbertos.NroOs = item.NroOs;
                        configAbertos.NroLancamento = item.NroLancamento;
                        configAbertos.Servico = item.Servico;
                        configAbertos.ModeloServico = item.ModeloServico;
                        configAbertos.MaodeObra = item.MaodeObra;
                        configAbertos.DetalhamentoEngenharia = item.DetalhamentoEngenharia;
                        configAbertos.AdicionalServico = item.AdicionalServico;
                        configAbertos.DesResumida = item.DesResumida;
                        configAbertos.Descricao = item.Descricao;
                        // Sold hours again come from the quantity, since the query's HoraVendida
                        // is a literal 0.
                        configAbertos.HoraVendida = item.Quantidade;
                        configAbertos.Quantidade = item.Quantidade;
                        // A standard time of zero or less falls back to the quantity, so the board
                        // always shows a time when a quantity exists.
                        configAbertos.HoraPadrao = (item.HoraPadrao.GetValueOrDefault() <= 0) ? item.Quantidade : item.HoraPadrao;
                        configAbertos.DtaTermino = item.DtaTermino;
                        configAbertos.TipoServico = item.TipoServico;
                        configAbertos.Autorizacao = item.Autorizacao;
                        configAbertos.Placa = item.Placa;
                        configAbertos.Contato = item.Contato;

                        listPendente.Add(configAbertos);
                    }
                }

            }

            // Service-type entries are added only when requested, and never in industrialization
            // mode. This block does not depend on the permission check above.
            if (request.OfiMostrarTipoServico && !request.OfiCheckIndustrializacao)
            {
                // Each service type returned for the company and store becomes one board entry, in
                // the order the helper returns them.
                var resTip = modOfiTipoServico.RetornaListaTipoServico(request.Empresa, request.Revenda);

                foreach (var item in resTip)
                {
                    OfiCdtPendenteResult config = new OfiCdtPendenteResult();

                    // "Outros" entries carry no order, line, schedule or vehicle data. Only the
                    // service type and its description identify them.
                    config.Situacao = "Outros";
                    config.DtaAgendamento = null;
                    config.NroOs = null;
                    config.NroLancamento = null;
                    // Numeric fields that are not nullable on the board item are set to 0 rather
                    // than null. Times are left null.
                    config.Servico = 0;
                    config.ModeloServico = null;
                    config.MaodeObra = null;
                    config.DetalhamentoEngenharia = null;
                    config.AdicionalServico = null;
                    // The type description is placed in DesResumida, the same field the other
                    // categories use for the labour summary.
                    config.DesResumida = item.DesTipoServico;
                    config.Descricao = null;
                    config.DtaTermino = null;
                    config.TipoServico = item.TipoServico;
                    config.Autorizacao = null;
                    config.Placa = null;
                    config.Contato = 0;
                    config.Quantidade = 0;
                    config.HoraPadrao = null;
                    config.HoraVendida = null;

                    // These entries have no schedule date, so "only scheduled" removes them as
                    // well.
                    listPendente.Add(config);
                }
            }

            // Lines in execution are added last to the pending list, and only when the request
            // asks for them.
            if (request.OfiCheckServicoAndamento)
            {
                if (DbContext.IsOracle())
                {
                    // Reads lines with SOS.SITUACAO 'E' whose order number has no active ('A') row
                    // in OFI_CDT. The exclusion is per order, not per line: one running entry on
                    // an order hides all its 'E' lines. The join to OFI_MECANICO keeps only lines
                    // whose recorded mechanic exists in the company and store.
                    sql = @"SELECT null DtaAgendamento,
                                    null DtaTermino,
                                    0 HoraVendida,
                                    SOS.TIPO_SERVICO TipoServico,
                                    SERV.SERVICO Servico,
                                    SERV.MODELO_SERVICO ModeloServico,
                                    SERV.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia,
                                    SERV.ADICIONAL_SERVICO AdicionalServico,
                                    SERV.MAODEOBRA MaodeObra,
                                    SERV.UNIDADE_TEMPO HoraPadrao,
                                    OAT.PLACA Placa,
                                    SOS.NRO_OS NroOs,
                                    SOS.QUANTIDADE Quantidade,
                                    SOS.DESCRICAO Descricao,
                                    SOS.NRO_LANCAMENTO NroLancamento,
                                    MO.DES_RESUMIDA DesResumida,
                                    MO.AUTORIZACAO Autorizacao,
                                    OS.SITUACAO_LANCAMENTO Situacao,
                                    OS.CONTATO Contato
                               from OFI_SERVICO_OS SOS,
                                    OFI_SERVICO SERV,
                                    OFI_MAODEOBRA MO,
                                    OFI_ORDEM_SERVICO OS,
                                    OFI_ATENDIMENTO OAT,
                                    OFI_MECANICO MEC
                              where SOS.EMPRESA = :empresa
                                and SOS.REVENDA = :revenda ";
                        // Verifica se deve pegar apenas TPR 9
                        if (request.OfiCheckIndustrializacao == true)
                        {
                            // Requisition-type choice for the in-progress query, identical to the
                            // other blocks.
                            sql += @" and SOS.TIPO_REQUISICAO = 9";
                        }
                        else
                        {
                            sql += @" and SOS.TIPO_REQUISICAO <> 4";
                        }
                        // Every fixed join and the 'E' status sit before the NOT IN subquery. That
                        // subquery is left open at the end of this text and closed below.
                        sql += @" and OS.EMPRESA = SOS.EMPRESA
                               and OS.REVENDA = SOS.REVENDA
                               and OS.NRO_OS = SOS.NRO_OS
                               and OS.SITUACAO_OS < 7
                               and OAT.EMPRESA = OS.EMPRESA
                               and OAT.REVENDA = OS.REVENDA
                               and OAT.CONTATO = OS.CONTATO
                               and SERV.EMPRESA = SOS.EMPRESA
                               and SERV.SERVICO = SOS.SERVICO
                               and MO.EMPRESA = SERV.EMPRESA
                               and MO.MAODEOBRA = SERV.MAODEOBRA
                               and MEC.EMPRESA = SOS.EMPRESA
                               and MEC.REVENDA = SOS.REVENDA
                               and MEC.MECANICO = SOS.MECANICO
                               and SOS.SITUACAO = 'E'
                               and SOS.NRO_OS not in (SELECT NRO_OS from OFI_CDT
                                                       where EMPRESA = :empresa
                                                         and REVENDA = :revenda ";
                    if (!string.IsNullOrEmpty(mec))
                    {
                        // The mechanic filter goes inside the OFI_CDT subquery, not on the outer
                        // lines. Only orders this mechanic is timing are excluded, and 'E' lines
                        // are not restricted to this mechanic.
                        sql += " and MECANICO = :mecanico ";
                    }
                    // Closes the subquery. The unqualified MECANICO and SITUACAO refer to the
                    // OFI_CDT columns, so keep them unqualified here.
                    sql += " and SITUACAO = 'A')";
                    
                }
                else
                {
                    // Non-Oracle in-progress text. The 'E' status is part of the fixed WHERE
                    // start, and OFI_MECANICO is joined to require an existing mechanic for the
                    // line.
                    sql = @"SELECT null DtaAgendamento,
                                    null DtaTermino,
                                    0 HoraVendida,
                                    SOS.TIPO_SERVICO TipoServico,
                                    SOS.SERVICO Servico,
                                    SOS.NRO_OS NroOs,
                                    SOS.QUANTIDADE Quantidade,
                                    SOS.DESCRICAO Descricao,
                                    SOS.NRO_LANCAMENTO NroLancamento,
                                    (select MODELO_SERVICO from ofi_servico where empresa = sos.empresa and servico = sos.servico) ModeloServico,
                                    (select MAODEOBRA from ofi_servico where empresa = sos.empresa and servico = sos.servico) MaodeObra,
                                    (select DETALHAMENTO_ENGENHARIA from ofi_servico where empresa = sos.empresa and servico = sos.servico) DetalhamentoEngenharia,
                                    (select ADICIONAL_SERVICO from ofi_servico where empresa = sos.empresa and servico = sos.servico) AdicionalServico,
                                    (select UNIDADE_TEMPO from ofi_servico where empresa = sos.empresa and servico = sos.servico) HoraPadrao,
                                    CAST((select MO.DES_RESUMIDA from ofi_servico serv, ofi_maodeobra mo
                                           where serv.empresa = sos.empresa
                                             and serv.servico = sos.servico
                                             and mo.empresa   = serv.empresa
                                             and mo.maodeobra = serv.maodeobra) AS VARCHAR(40)) DesResumida,
                                    (select MO.AUTORIZACAO from ofi_servico serv, ofi_maodeobra mo
                                      where serv.empresa = sos.empresa
                                        and serv.servico = sos.servico
                                        and mo.empresa   = serv.empresa
                                        and mo.maodeobra = serv.maodeobra) Autorizacao, 
                                    OS.SITUACAO_LANCAMENTO Situacao, 
                                    OAT.PLACA Placa,
                                    OS.CONTATO Contato
                                    from OFI_SERVICO_OS SOS, 
                                         OFI_ORDEM_SERVICO OS, 
                                         OFI_ATENDIMENTO OAT,
                                         OFI_MECANICO MEC
                                   where SOS.EMPRESA = :empresa
                                     and SOS.REVENDA = :revenda
                                     and SOS.SITUACAO = 'E' ";
                    // Verifica se deve pegar apenas TPR 9
                    if (request.OfiCheckIndustrializacao == true)
                    {
                        sql += @" and SOS.TIPO_REQUISICAO = 9";
                    }
                    else
                    {
                        sql += @" and SOS.TIPO_REQUISICAO <> 4";
                    }
                    // Joins to the order, visit and mechanic, then opens the NOT IN subquery on
                    // OFI_CDT. Its text has no trailing space, so the next fragments start with a
                    // space.
                    sql += @" and OS.EMPRESA = SOS.EMPRESA
                               and OS.REVENDA = SOS.REVENDA
                               and OS.NRO_OS = SOS.NRO_OS
                               and OS.SITUACAO_OS < 7
                               and OAT.EMPRESA = OS.EMPRESA
                               and OAT.REVENDA = OS.REVENDA
                               and OAT.CONTATO = OS.CONTATO
                               and MEC.EMPRESA = SOS.EMPRESA
                               and MEC.REVENDA = SOS.REVENDA
                               and MEC.MECANICO = SOS.MECANICO
                               and SOS.NRO_OS not in (SELECT NRO_OS from OFI_CDT
                                                       where EMPRESA = :empresa
                                                         and REVENDA = :revenda";
                    // As in the Oracle branch, the mechanic filter narrows only which running
                    // OFI_CDT rows exclude an order.
                    if (!string.IsNullOrEmpty(mec))
                    {
                        sql += " and MECANICO = :mecanico ";
                    }
                    // Closes the subquery. Unqualified MECANICO and SITUACAO refer to OFI_CDT
                    // columns here. This text has no ORDER BY, so row order is left to the
                    // database.
                    sql += " and SITUACAO = 'A')";
                    
                }

                // Neither in-progress text references :nroOS, so these lines are not narrowed by
                // order number even when the request carries one.
                var resAndamento = DbContext.ObterLista<OfiCdtPendenteResult>(sql, new { empresa = request.Empresa, revenda = request.Revenda, mecanico = request.Mecanico, nroOs = request.NroOs });
                foreach (var item in resAndamento)
                {
                    OfiCdtPendenteResult configAndamento = new OfiCdtPendenteResult();

                    // Lines are kept only when their order has SITUACAO_LANCAMENTO "A", the same
                    // rule as every other database-read category.
                    if (item.Situacao == "A")
                    {
                        // Labelled "Andamento" in the pending list. This is separate from the
                        // Andamento property of the result, which holds the OFI_CDT entries read
                        // below.
                        configAndamento.Situacao = "Andamento";
                        configAndamento.DtaAgendamento = item.DtaAgendamento;
                        configAndamento.NroOs = item.NroOs;
                        configAndamento.NroLancamento = item.NroLancamento;
                        configAndamento.Servico = item.Servico;
                        configAndamento.ModeloServico = item.ModeloServico;
                        configAndamento.MaodeObra = item.MaodeObra;
                        configAndamento.DetalhamentoEngenharia = item.DetalhamentoEngenharia;
                        configAndamento.AdicionalServico = item.AdicionalServico;
                        configAndamento.DesResumida = item.DesResumida;
                        configAndamento.Quantidade = item.Quantidade;
                        // Sold hours come from the quantity, as for stopped and open lines.
                        configAndamento.HoraVendida = item.Quantidade;
                        configAndamento.HoraPadrao = (item.HoraPadrao.GetValueOrDefault() <= 0) ? item.Quantidade : item.HoraPadrao;
                        configAndamento.Descricao = item.Descricao;
                        configAndamento.DtaTermino = item.DtaTermino;
                        configAndamento.TipoServico = item.TipoServico;
                        configAndamento.Autorizacao = item.Autorizacao;
                        configAndamento.Placa = item.Placa;
                        configAndamento.Contato = item.Contato;

                        listPendente.Add(configAndamento);
                    }
                }
            }

            // Reads active time entries (CDT.SITUACAO 'A') joined to their service line by order
            // and line number. Tpr is the line's quantity. Service, labour summary and mechanic
            // name come from correlated subqueries, so they are null when no matching row exists.
            sql = @"SELECT CDT.EMPRESA Empresa,
                            CDT.REVENDA Revenda,
                            CDT.NRO_OS NroOs,
                            CDT.NRO_LANCAMENTO NroLancamento,
                            CDT.SERVICO Servico,
                            CDT.MECANICO Mecanico,   
                            SOS.QUANTIDADE Tpr,
                            CDT.TIPO_SERVICO TipoServico,
                            CDT.DTA_INICIO DtaInicio,
                            SOS.SITUACAO Situacao,
                            SOS.OBS_MECANICO ObsMecanico,
                            SOS.DESCRICAO Descricao,
                            (select MODELO_SERVICO from ofi_servico where empresa = cdt.empresa and servico = cdt.servico) ModeloServico,
                            (select MAODEOBRA from ofi_servico where empresa = cdt.empresa and servico = cdt.servico) MaodeObra,
                            (select DETALHAMENTO_ENGENHARIA from ofi_servico where empresa = cdt.empresa and servico = cdt.servico) DetalhamentoEngenharia,
                            (select ADICIONAL_SERVICO from ofi_servico where empresa = cdt.empresa and servico = cdt.servico) AdicionalServico,
                            CAST((select MO.DES_RESUMIDA from ofi_servico serv, ofi_maodeobra mo
                                    where serv.empresa = cdt.empresa
                                    and serv.servico = cdt.servico
                                    and mo.empresa   = serv.empresa
                                    and mo.maodeobra = serv.maodeobra) AS VARCHAR(40)) DesResumida,
                            (select NOME from ofi_mecanico where empresa = cdt.empresa and revenda = cdt.revenda and mecanico = cdt.mecanico) Nome
                       from OFI_CDT CDT,
                            OFI_SERVICO_OS SOS
                      where CDT.EMPRESA = :empresa
                        and CDT.REVENDA = :revenda";

            // Narrows the running entries to the requested order when one is given.
            if (request.NroOs.HasValue)
            {
                sql += " and CDT.NRO_OS = :nroOs";
            }
            // Narrows the running entries to the resolved mechanic.
            if (!string.IsNullOrEmpty(mec))
            {
                sql += " and CDT.MECANICO = :mecanico ";
            }
            // The join to OFI_SERVICO_OS means an OFI_CDT entry appears here only when its order
            // and line number match an existing service line.
            sql += @" and CDT.SITUACAO = 'A'
                       and SOS.EMPRESA = CDT.EMPRESA
                       and SOS.REVENDA = CDT.REVENDA
                       and SOS.NRO_OS = CDT.NRO_OS
                       and SOS.NRO_LANCAMENTO = CDT.NRO_LANCAMENTO";

            // This list replaces the empty one created at the start. When it comes back empty, the
            // query below runs to show the entries with no service line.
            listAndamento = DbContext.ObterLista<OfiCdtAndamentoResult>(sql, new { empresa = request.Empresa, revenda = request.Revenda, mecanico = request.Mecanico, nroOs = request.NroOs });

            // se o retorno do select estiver vazio, indica mecânico sem serviço acumulado. nesse caso, 
            // juta dados de CDT com TIPO_SERVICO para exibir os campos de TIPO_SERVICO e DES_TIPO_SERVICO
            if (listAndamento == null || listAndamento.Count == 0)
            {

                // Fallback read of active OFI_CDT entries joined to their service type and
                // mechanic instead of a service line. Tpr is a fixed 0, Situacao the literal 'E'
                // and ObsMecanico an empty string. DesResumida carries the type description.
                sql = @"SELECT CDT.EMPRESA Empresa,
                                CDT.REVENDA Revenda,
                                CDT.NRO_OS NroOs,
                                CDT.NRO_LANCAMENTO NroLancamento,
                                CDT.SERVICO Servico,
                                CDT.MECANICO Mecanico,   
                                cast('0' AS NUMERIC(7,2)) Tpr,
                                CDT.TIPO_SERVICO TipoServico,
                                (CDT.DTA_INICIO) DtaInicio,
                                'E' Situacao,
                                null ModeloServico,
                                null MaodeObra,
                                null DetalhamentoEngenharia,
                                null AdicionalServico,
                                null Descricao,
                                TIP.DES_TIPO_SERVICO DesResumida,
                                MEC.NOME Nome,
                                CAST('' as varchar(1)) ObsMecanico
                           from OFI_CDT CDT,
                                OFI_TIPO_SERVICO TIP,
                                OFI_MECANICO MEC
                          where CDT.EMPRESA = :empresa
                            and CDT.REVENDA = :revenda";
                // Only the mechanic filter is applied in the fallback. No order-number condition
                // is appended, so entries on any order of the company and store can appear.
                if (!string.IsNullOrEmpty(mec))
                {
                    sql += " and CDT.MECANICO = :mecanico ";
                }
                // An entry is returned only when both its mechanic and its service type exist for
                // the same company and store.
                sql += @" and CDT.SITUACAO = 'A'
                           and MEC.EMPRESA = CDT.EMPRESA
                           and MEC.REVENDA = CDT.REVENDA
                           and MEC.MECANICO = CDT.MECANICO
                           and TIP.EMPRESA = CDT.EMPRESA
                           and TIP.REVENDA = CDT.REVENDA   
                           and TIP.TIPO_SERVICO = CDT.TIPO_SERVICO";

                // The fallback result becomes the Andamento list as is, even when it is also
                // empty.
                listAndamento = DbContext.ObterLista<OfiCdtAndamentoResult>(sql, new { empresa = request.Empresa, revenda = request.Revenda, mecanico = request.Mecanico, nroOs = request.NroOs });
            }

            // FILTROS -------------------------------------------------------            
            //Aplica filtros (em localização, por apresentar melhor perfomance)

            //FILTRO -- mostrar somente os agendados
            if (request.OfiCheckSomenteAgendados == true)
            {
                // The filter runs in memory after every query. Only items with a schedule date
                // survive, which removes every stopped, open, "Outros" and in-progress item, along
                // with scheduled rows that have no date.
                listPendente = listPendente.Where(p => p.DtaAgendamento != null).ToList();
            }

            // The pending list keeps the append order built above: scheduled, stopped, open,
            // "Outros", then in-progress.
            result.Pendentes = listPendente;
            // Holds either the entries joined to service lines or, when none were found, the
            // fallback entries joined to service types.
            result.Andamento = listAndamento;

            return result;
        }
    }
}
