/*
 * Builds a mechanic's workshop schedule. ObterAgendaMecanico joins the select/from text from
 * ObtemSqlAgendaMecanico with a where clause and optional plate or client filters, runs it through
 * the DbContext, and then decorates each returned row. DefinicaoCoresDefault gives every row a
 * legend colour, a display text and, where needed, a review icon. Passes for the "VW", RENNOTIA/MB
 * and Hyundai brand codes may then overwrite that legend, and DefinicaoCoresRennotia also adds
 * status icons built by ObterIconesAgenda. The SQL text switches between Oracle and SQL Server
 * syntax, and all query parameters are collected in one ExpandoObject that is passed along with
 * the SQL.
 */
using MelveLin.DTO.Requests.FluxoOficina.Agendamento;
using MelveLin.DTO.Responses.FluxoOficina.Agendamento;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.CheckinOficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Interfaces.Fabrica.Hyundai;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AgendamentoModulo : BaseModulo
    {
        public AgendamentoModulo() : this(null) { }
        public AgendamentoModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }
        /// <summary>
        /// Returns the bookings of the requested companies and dealers that overlap the date range,
        /// newest first, with Legenda, Texto and IconesAgenda filled in. hyuParametroModulo is used
        /// only for the Hyundai-family brand codes, where it is queried once for each row.
        /// </summary>
        public List<ObterAgendaMecanicoResponse> ObterAgendaMecanico(ObterAgendaMecanicoRequest request, IHyuParametroModulo hyuParametroModulo)
        {
            // Created once and reused for every row's lookups in the loop below.
            OfiProgramacaoOficinaModulo ofiProgramacaoOficinaModulo = new OfiProgramacaoOficinaModulo();
            IMelveLinDbContext dbContext = this.DbContext;
            
            // This tag is passed to CNPUtils.DataPSql so that each date literal in the where
            // clause uses the syntax of the current engine.
            string dataPSQL = dbContext.IsOracle()
                ? "ORACLE"
                : "SQLSERVER";
            OfiParametroModulo ofiParametroModulo = new OfiParametroModulo(request.CodigoEmpresa, request.CodigoRevenda);
            List<ObterAgendaMecanicoResponse> result = null;

            // The dealer's brand code and brand type control the shape of the SQL (the end-time
            // shift for RENNOTIA with "C") and which colour pass runs for each row.
            string marca = MelveLin.Geral.Modulos.GerRevendaModulo.BuscaGerRevenda(request.CodigoEmpresa, request.CodigoRevenda, "MARCA");
            string tipoMarca = MelveLin.Geral.Modulos.GerRevendaModulo.BuscaGerRevenda(request.CodigoEmpresa, request.CodigoRevenda, "TIPO_MARCA");

            // A null parameter becomes 0, so a booking counts as late as soon as its start time is
            // in the past. With a value of 15, an 08:00 booking turns late after 08:15.
            int minutosAtrasoAgenda = ofiParametroModulo.MinutosAtrasoAgenda ?? 0;
            // VerificaMarca decides whether DefinicaoCoresDefault uses the VW palette, while the
            // per-row branch below tests marca == "VW" exactly. The two are separate checks.
            bool mostrarParametrosVW = CNPMarcas.VerificaMarca(marca, "VW");
            // A positive motive adds a CASE to the select list that gives a fixed colour code to
            // bookings cancelled with that motive.
            int motivoBloqueio = ofiParametroModulo.RetornaMotivoBloqueio(request.CodigoEmpresa, request.CodigoRevenda);

            var sqlQuery = ObtemSqlAgendaMecanico(request, marca, tipoMarca, motivoBloqueio);
            // Produces the company/dealer filter over OPO.EMPRESA and OPO.REVENDA. Its Command
            // opens the where clause, and its Parameter object becomes the starting parameter set
            // below.
            var sqlEmpresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(request.EmpresaRevenda, "OPO.EMPRESA", "OPO.REVENDA", request);
            // Joins the comma-listed OAT and CC tables to OPO and keeps any booking that overlaps
            // the window from DataInicial up to, but not including, DataFinal plus one day. A
            // booking matches if it starts inside the window, ends inside it, or starts before and
            // ends after it. For a window from day 10 to day 12 at midnight, the upper bound is
            // day 13 at 00:00. A booking starting on day 12 at 17:00 matches the first test, and
            // one running from day 9 to day 14 matches the third.
            sqlQuery += $@" where {sqlEmpresaRevenda.Command}
                         and OAT.EMPRESA = OPO.EMPRESA 
                         and OAT.REVENDA = OPO.REVENDA 
                         and OAT.CONTATO = OPO.CONTATO
                         and (     (OPO.DTA_AGENDAMENTO  >= {CNPUtils.DataPSql(request.DataInicial.ToOADate().ToDateTime(), dataPSQL)} and OPO.DTA_AGENDAMENTO  <  {CNPUtils.DataPSql(request.DataFinal.AddDays(1).ToOADate().ToDateTime(), dataPSQL)} )
                               or  (OPO.DTA_ENCERRAMENTO >  {CNPUtils.DataPSql(request.DataInicial.ToOADate().ToDateTime(), dataPSQL)} and OPO.DTA_ENCERRAMENTO <= {CNPUtils.DataPSql(request.DataFinal.AddDays(1).ToOADate().ToDateTime(), dataPSQL)} )
                               or  (OPO.DTA_AGENDAMENTO  <  {CNPUtils.DataPSql(request.DataInicial.ToOADate().ToDateTime(), dataPSQL)} and OPO.DTA_ENCERRAMENTO >  {CNPUtils.DataPSql(request.DataFinal.AddDays(1).ToOADate().ToDateTime(), dataPSQL)} )
                             )
                         and CC.EMPRESA = OAT.EMPRESA 
                         and CC.REVENDA = OAT.REVENDA 
                         and CC.CONTATO = OAT.CONTATO ";

            // Falls back to an empty ExpandoObject when the filter returned no parameters, so the
            // optional filters below always have a container to write into.
            System.Dynamic.ExpandoObject parametrosConsulta = sqlEmpresaRevenda.Parameter ?? new System.Dynamic.ExpandoObject();
            // This is the same object viewed as a dictionary, so keys added here become named
            // parameters of the parametrosConsulta passed to ObterLista.
            IDictionary<string, object> parametros = parametrosConsulta;
            // Bind-variable prefix: Oracle uses :Name and SQL Server uses @Name. The dictionary
            // key itself is stored without the prefix.
            string prefixoParametro = dbContext.IsOracle() ? ":" : "@";
            if (!String.IsNullOrEmpty(request.Placa))
            {
                // Exact plate match, passed as a parameter rather than written into the SQL text.
                sqlQuery += " and OAT.PLACA = " + prefixoParametro + "PlacaAgenda ";
                parametros["PlacaAgenda"] = request.Placa;
            }
            // ObtemSqlAgendaMecanico adds FAT_CLIENTE FC to the FROM list only when NomeCliente is
            // non-empty. This join condition and that table must therefore stay guarded by the
            // same test.
            if (!String.IsNullOrEmpty(request.NomeCliente))
            {
                sqlQuery += " and CC.CLIENTE = FC.CLIENTE\n" + 
                              "                           and FC.NOME like " + prefixoParametro + "NomeClienteAgenda ";
                // Wrapped in % signs so the name matches anywhere in the stored name, e.g. "SILVA"
                // becomes "%SILVA%".
                parametros["NomeClienteAgenda"] = "%" + request.NomeCliente + "%";
            }
            // Appended last because the filters above are added by string concatenation onto the
            // where clause.
            sqlQuery += " ORDER BY OPO.DTA_AGENDAMENTO DESC ";


            // Maps each column alias from ObtemSqlAgendaMecanico onto the response property with
            // the same name.
            result = this.DbContext.ObterLista<ObterAgendaMecanicoResponse>(sqlQuery, parametrosConsulta);

            foreach (var item in result)
            {
                // Runs first for every row. The brand passes below replace its legend and, for
                // RENNOTIA/MB and Hyundai rows, may also replace its text.
                DefinicaoCoresDefault(minutosAtrasoAgenda, mostrarParametrosVW, request.MenuOcultarHora, request.AllDayEvent, item);
                
                if (marca == "VW")
                {
                    // For "VW" rows, the colour code read from the solicitation (or from the
                    // blocking CASE) is resolved to a model. The continue then skips the other
                    // brand passes for that row.
                    MelveLin.Oficina.CheckinOficina.CheckinOficinaMetodosModulo checkinOficinaMetodosModulo = new MelveLin.Oficina.CheckinOficina.CheckinOficinaMetodosModulo();
                    item.CorVwbCorServico = checkinOficinaMetodosModulo.ObterStatusIdVwbCorServicoModel(Convert.ToInt32(item.CodigoCorVW));
                    continue;
                }
                // The RENNOTIA colour rules run only when tipoMarca is "C". Each row makes three extra
                // queries to check other work for the same mechanic.
                if (marca == "RENNOTIA" || marca == "MB")
                {
                    if (tipoMarca == "C")
                    {
                        // Adiciona as definições de cor para a marca
                        bool temReprogramacaoExecutando = ofiProgramacaoOficinaModulo.TemReprogramacaoExecutando(request.CodigoEmpresa, request.CodigoRevenda, item.CodigoMecanico, 'X', item.NumeroOS, item.NumeroLancamento, item.DataAgendamento);
                        // 'X' and 'E' are the situation codes passed to TemOutraOsSituacao. The
                        // two results feed the finished and paused overrides in
                        // DefinicaoCoresRennotia.
                        bool temOutraOsIntercalada = ofiProgramacaoOficinaModulo.TemOutraOsSituacao(request.CodigoEmpresa, request.CodigoRevenda, item.CodigoMecanico, 'X', item.NumeroOS, item.DataAgendamento);
                        bool temOutraOsExecutando = ofiProgramacaoOficinaModulo.TemOutraOsSituacao(request.CodigoEmpresa, request.CodigoRevenda, item.CodigoMecanico, 'E', item.NumeroOS, item.DataAgendamento);
                        DefinicaoCoresRennotia(item, temReprogramacaoExecutando, temOutraOsIntercalada, temOutraOsExecutando);
                    }
                }
                if (marca == "HYUN" || marca == "HYU" || marca == "HYD" || marca == "HWB")
                {
                    // The workshop automation flag is fetched again for each row of these brands.
                    // Only 'S' switches the row to the category-based legend; null or any other
                    // value keeps the default legend.
                    char? workShopAutomation = hyuParametroModulo.ObterWorkshopAutomation(request.CodigoEmpresa, request.CodigoRevenda);
                    if(workShopAutomation == 'S')
                    {
                        DefinicaoCoresHyundai(item);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the select and from parts of the schedule query. The text ends with the
        /// comma-listed OAT and CC tables (plus FC when filtering by name), ready for the caller to
        /// append a where clause. Column aliases match the response properties, and engine checks
        /// choose Oracle or SQL Server syntax for zero padding and date arithmetic.
        /// </summary>
        private string ObtemSqlAgendaMecanico(ObterAgendaMecanicoRequest request, string marca, string tipoMarca, int motivoBloqueio)
        {
            string sqlQuery = " select OPO.EMPRESA as CodigoEmpresa,\n" + 
                              "                                   OPO.REVENDA as CodigoRevenda,\n" + 
                              "                                   OPO.CONTATO as CodigoContato,\n" + 
                              "                                   OPO.MECANICO as CodigoMecanico, ";

            if (DbContext.IsOracle())
            {
                // Builds a fixed-width key: company padded to 2 digits, dealer to 2 and mechanic
                // to 7. Company 1, dealer 3, mechanic 45 yields "01030000045".
                sqlQuery += " lpad(OPO.EMPRESA,2,'0') || lpad(OPO.REVENDA,2,'0') || lpad(OPO.MECANICO,7,'0') ";
                // The Hyundai schedule appends one more digit: '0' for situations A and B, '1'
                // otherwise. The same mechanic can therefore appear under two keys, e.g.
                // "010300000450" and "010300000451".
                if(request.AgendaHyundai)
                    sqlQuery += " || case OPO.SITUACAO when 'A' then '0' when 'B' then '0' else '1' end ";
            }
            else
            {
                // SQL Server equivalent of lpad: prefix the value with zeros, then keep the
                // rightmost N characters.
                sqlQuery += "   right('00' + cast(OPO.EMPRESA as varchar(2)),2) \n" +
                            "                          + right('00' + cast(OPO.REVENDA as varchar(2)),2) + \n" +
                            "                          + right('0000000' + cast(OPO.MECANICO as varchar(7)),7) ";
                if (request.AgendaHyundai)
                    sqlQuery += " + case OPO.SITUACAO when 'A' then '0' when 'B' then '0' else '1' end ";
            }
            sqlQuery += " as EmpresaRevendaMecanico, ";
            sqlQuery += " OPO.DTA_AGENDAMENTO as DataAgendamento, \n" + 
                        "                      OPO.SECAO_OFICINA as CodigoSecaoOficina, \n" + 
                        "                      OPO.ESPECIALIDADE as CodigoEspecialidade, \n" + 
                        "                      OPO.TEMPO as Tempo, \n" + 
                        "                      OAT.MOTIVO_CANCELAMENTO_AGENDA as MotivoCancelamentoAgenda, ";

            // Only RENNOTIA with tipoMarca "C" shifts the end time back by one minute, so a booking
            // ending at 10:00 is reported as ending at 09:59. DefinicaoCoresRennotia compares
            // DateTime.Now against this adjusted value.
            if(marca == "RENNOTIA" && tipoMarca == "C")
            {
                if (DbContext.IsOracle())
                {
                    // In Oracle date arithmetic, 1/24/60 of a day is one minute.
                    sqlQuery += " (OPO.DTA_ENCERRAMENTO - 1/24/60) as DataEncerramento, ";
                }
                else if (DbContext.IsSqlServer())
                {
                    sqlQuery += " DATEADD(minute, -1, OPO.DTA_ENCERRAMENTO) as DataEncerramento, ";
                }
                else
                {
                    // For an engine that is neither Oracle nor SQL Server, the end time is
                    // returned unchanged.
                    sqlQuery += " OPO.DTA_ENCERRAMENTO as DataEncerramento, ";
                }
            }
            else
            {
                sqlQuery += " OPO.DTA_ENCERRAMENTO as DataEncerramento, ";
            }
            

            sqlQuery += " OSO.SITUACAO as CodigoSituacao, \n" +
                        "                      OPO.SITUACAO as CodigoSituacaoProgramacao, \n" +
                        "                      OPO.TIPO as Tipo, \n" +
                        "                      OPO.TIPO_SERVICO as TipoServico, \n" +
                        "                      OPO.AGENDAMENTO_FLYCHAT as AgendamentoFeitoViaFlyChat, \n" +
                        "                      OPO.PARCEIRO_FLYCHAT as ParceiroFlyChat, ";

            if (motivoBloqueio > 0)
            {
                // When a blocking motive exists, a booking linked to a solicitation takes that
                // solicitation's colour id. Otherwise a booking cancelled with the blocking motive
                // gets the constant 11, and any other row gets null.
                sqlQuery += $@" case
                             when OPO.NRO_SOLICITACAO > 0 
                             then (select SOL.ID_VWB_COR_SERVICO
                                     from OFI_SOLICITACAO SOL
                                    where SOL.EMPRESA = OPO.EMPRESA 
                                      and SOL.REVENDA = OPO.REVENDA 
                                      and SOL.CONTATO = OPO.CONTATO 
                                      and SOL.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO
                                  )
                             when (OPO.MOTIVO_CANCELAMENTO_AGENDA = {motivoBloqueio})
                             then cast('11' as integer)
                           end as CodigoCorVW, ";
            }
            else
            {
                // Without a blocking motive, the colour id comes only from the linked solicitation
                // and is null when no solicitation matches.
                sqlQuery += " (select SOL.ID_VWB_COR_SERVICO \n" + 
                              "                             from OFI_SOLICITACAO SOL \n" + 
                              "                            where SOL.EMPRESA = OPO.EMPRESA \n" + 
                              "                              and SOL.REVENDA = OPO.REVENDA \n" + 
                              "                              and SOL.CONTATO = OPO.CONTATO \n" + 
                              "                              and SOL.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO\n" + 
                              "                          ) as CodigoCorVW, ";
            }

            // MaoDeObra comes from the requested service with the same solicitation and entry
            // number, and NomeCliente is looked up through the contact's client. The literal
            // columns fill fixed response fields with constant values.
            sqlQuery += "  OPO.NRO_SOLICITACAO as NumeroSolicitacao, \n" + 
                        "                       OPO.NRO_LANCAMENTO as NumeroLancamento, \n" + 
                        "                       OPO.REVISAR_AGENDAMENTO as RevisarAgendamento, \n" + 
                        "                       OPO.NRO_OS as NumeroOS, \n" + 
                        "                       OPO.NRO_LANCAMENTO_OS as NumeroLancamentoOS,\n" + 
                        "                      (select Z.MAODEOBRA \n" + 
                        "                         from OFI_SERVICO Z,\n" + 
                        "                              OFI_SERVICO_SOLICITADO Y \n" + 
                        "                        where Y.EMPRESA = OPO.EMPRESA \n" + 
                        "                          and Y.REVENDA = OPO.REVENDA \n" + 
                        "                          and Y.CONTATO = OPO.CONTATO \n" + 
                        "                          and Y.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO \n" + 
                        "                          and Y.NRO_LANCAMENTO = OPO.NRO_LANCAMENTO \n" + 
                        "                          and Y.EMPRESA = Z.EMPRESA \n" + 
                        "                          and Y.SERVICO = Z.SERVICO\n" + 
                        "                      ) as MaoDeObra,\n" + 
                        "                       0 as CodigoAtendimentoTipo, \n" + 
                        "                       2 as Opcao, \n" + 
                        "                       2 as State, \n" + 
                        "                       0 as Id, \n" + 
                        "                       OAT.PLACA as Placa,\n" +
                        "                       OAT.CLIENTE_AGUARDA as ClienteAguarda,\n" +
                        "                       OSO.SITUACAO as SituacaoServico,\n" +
                        "                       OPO.MOTIVO_CANCELAMENTO_AGENDA as CodigoMotivoCancelamentoAgenda,\n" +
                        "                      (select CLI.NOME\n" +
                        "                         from FAT_CLIENTE CLI\n" +
                        "                        where CLI.CLIENTE = CC.CLIENTE\n" +
                        "                      ) as NomeCliente,\n" +
                        "                       MOT.DES_MOTIVO as DescricaoMotivo,\n" +
                        "                       OPO.AGENDAMENTO_DIVIDIDO as AgendamentoDividido ";

            // These extra columns depend on the OCS derived table that is joined below under the
            // same AgendaHyundai flag, so the two blocks must be switched on and off together.
            if(request.AgendaHyundai)
            {
                sqlQuery += " ,OCS.IDENTIFICACAO as IdentificacaoCategoriaServico, \n" +
                            "                           OAT.DTA_PREVISTA as DataPrevistaEntrega, \n" +
                            "                           OAT.DTA_AGENDAMENTO  as DataRecepcao,\n" +
                            "                           OAT.RETORNO as Retorno ";
            }

            // The left joins keep bookings that have no cancellation motive or no OS service line;
            // the columns from the missing side come back null.
            sqlQuery += "     from OFI_PROGRAMACAO_OFICINA OPO \n" +
                        "                          left join GER_MOTIVO MOT           on (     OPO.EMPRESA = MOT.EMPRESA\n" + 
                        "                                                                  and OPO.REVENDA = MOT.REVENDA \n" + 
                        "                                                                  and OPO.MOTIVO_CANCELAMENTO_AGENDA = MOT.MOTIVO\n" + 
                        "                                                                )\n" + 
                        "                          left outer join OFI_SERVICO_OS OSO on (     OSO.EMPRESA = OPO.EMPRESA\n" + 
                        "                                                                  and OSO.REVENDA = OPO.REVENDA\n" + 
                        "                                                                  and OSO.NRO_OS = OPO.NRO_OS\n" + 
                        "                                                                  and OSO.NRO_LANCAMENTO = OPO.NRO_LANCAMENTO_OS\n" + 
                        "                                                                ) ";

            if(request.AgendaHyundai)
            {
                // Derived table pairing each service with its category identification, joined
                // through the OS service line, so it is null when the booking has no such line.
                // Its trailing comma continues the FROM list.
                sqlQuery += " left outer join (select OS.EMPRESA,\n" + 
                            "                                                  OS.SERVICO, \n" + 
                            "                                                  OCS.IDENTIFICACAO\n" + 
                            "                                             from OFI_SERVICO OS\n" + 
                            "                                             inner join OFI_CATEGORIA_SERVICO OCS on (     OCS.EMPRESA = OS.EMPRESA\n" + 
                            "                                                                                       and OCS.CATEGORIA_SERVICO = OS.CATEGORIA_SERVICO\n" + 
                            "                                                                                     )\n" + 
                            "                                          ) OCS on (OCS.EMPRESA = OSO.EMPRESA and OCS.SERVICO = OSO.SERVICO), ";
            }
            else
            {
                // Without the Hyundai join, a bare comma separates the joined OPO block from the
                // tables listed next.
                sqlQuery += " , ";
            }

            // OAT and CC are listed here without join conditions; the caller's where clause links
            // them to OPO.
            sqlQuery += " OFI_ATENDIMENTO OAT, CAC_CONTATO CC ";
            if (!string.IsNullOrEmpty(request.NomeCliente))
            {
                sqlQuery += " , FAT_CLIENTE FC ";
            }

            return sqlQuery;
        }



        /// <summary>
        /// Sets the generic legend by letting later checks override earlier ones: Agendado, then OS
        /// Aberta, Atrasado, Bloqueado, and finally the service and programming situations. For a
        /// row with NumeroOS 12, scheduled 30 minutes ago with a 15-minute tolerance, the legend
        /// goes from OS Aberta to Atrasado. The method also builds Texto and adds the review icon
        /// when needed.
        /// </summary>
        private static void DefinicaoCoresDefault(int minutosAtrasoAgenda, bool mostrarParametrosVW, char? menuOcultarHora, bool allDayEvent, ObterAgendaMecanicoResponse item)
        {
            var agendado = "#FFFF00";
            var servicoProgramado = "#0033CC";
            var emServico = "#00FF00";
            var atrasado = "#FF0000";
            var finalizado = "#000000";
            var paralisado = "#FFD5B3";
            var bloqueado = "#FE7F00";

            // The VW palette changes only three of the colours; the other four keep the values set
            // above.
            if (mostrarParametrosVW)
            {
                agendado = "#FFFFFF";
                bloqueado = "#FFFF00";
                finalizado = "#FF99FF";
            }

            item.Legenda = new ObterAgendaMecanicoLegenda();
            item.Legenda.Cor = agendado;
            item.Legenda.Descricao = "Agendado";

            if (item.NumeroOS > 0)
            {
                item.Legenda.Cor = servicoProgramado;
                item.Legenda.Descricao = "OS Aberta";
            }

            // A null DataAgendamento becomes DateTime.MinValue, which is always earlier than now,
            // so such a row is marked late.
            if (item.DataAgendamento.GetValueOrDefault().AddMinutes(minutosAtrasoAgenda) < DateTime.Now)
            {
                item.Legenda.Cor = atrasado;
                item.Legenda.Descricao = "Atrasado";
            }

            if (item.MotivoCancelamentoAgenda != null)
            {
                item.Legenda.Cor = bloqueado;
                item.Legenda.Descricao = "Bloqueado";
            }

            // The programming-situation checks sit inside this test. When the OS service line has
            // no situation, the closed and paused states are not applied here.
            if (!String.IsNullOrEmpty(item.CodigoSituacao))
            {
                if (item.CodigoSituacao.ToString() == "E")
                {
                    item.Legenda.Cor = emServico;
                    item.Legenda.Descricao = "Em Execução";
                }

                if (item.CodigoSituacaoProgramacao == "E" || item.CodigoSituacaoProgramacao == "F" || item.CodigoSituacaoProgramacao == "N")
                {
                    item.Legenda.Cor = finalizado;
                    item.Legenda.Descricao = "Fechado";
                }

                if (item.CodigoSituacaoProgramacao == "P")
                {
                    item.Legenda.Cor = paralisado;
                    item.Legenda.Descricao = "Paralisado";
                }
            }

            // The VW pass discards the legend built above and builds it again, unless the booking
            // has a cancellation motive, in which case it is Bloqueado. Inside this pass,
            // situation B can still be overridden by Atrasado, because B does not set
            // emServicoOuFechado.
            if (mostrarParametrosVW)
            {
                if (item.MotivoCancelamentoAgenda == null)
                {
                    bool emServicoOuFechado = false;

                    item.Legenda = new ObterAgendaMecanicoLegenda();
                    item.Legenda.Cor = agendado;
                    item.Legenda.Descricao = "Agendado";

                    if (!String.IsNullOrEmpty(item.CodigoSituacaoProgramacao))
                    {
                        if (item.CodigoSituacaoProgramacao == "X")
                        {
                            item.Legenda.Cor = emServico;
                            item.Legenda.Descricao = "Em Serviço";
                            emServicoOuFechado = true;
                        }

                        if (item.CodigoSituacaoProgramacao == "B")
                        {
                            item.Legenda.Cor = bloqueado;
                            item.Legenda.Descricao = "Bloqueado";
                        }

                        if (item.CodigoSituacaoProgramacao == "E" || item.CodigoSituacaoProgramacao == "F" || item.CodigoSituacaoProgramacao == "N")
                        {
                            item.Legenda.Cor = finalizado;
                            item.Legenda.Descricao = "Fechado";
                            emServicoOuFechado = true;
                        }

                        // emServicoOuFechado keeps an in-service or closed booking from being marked late.
                        // Paralisado is checked after this, so it still overrides lateness.
                        if (!emServicoOuFechado && item.DataAgendamento.GetValueOrDefault().AddMinutes(minutosAtrasoAgenda) < DateTime.Now)
                        {
                            item.Legenda.Cor = atrasado;
                            item.Legenda.Descricao = "Atrasado";
                        }

                        if (item.CodigoSituacaoProgramacao == "P")
                        {
                            item.Legenda.Cor = paralisado;
                            item.Legenda.Descricao = "Paralisado";
                        }
                    }
                    else if (item.DataAgendamento.GetValueOrDefault().AddMinutes(minutosAtrasoAgenda) < DateTime.Now)
                    {
                        item.Legenda.Cor = atrasado;
                        item.Legenda.Descricao = "Atrasado";
                    }
                }
                else
                {
                    item.Legenda.Cor = bloqueado;
                    item.Legenda.Descricao = "Bloqueado";
                }
            }

            // The shown name and plate go through the Lgpd adjustment functions when
            // FuncoesGerais.ValidaMarca returns true for the row's company and dealer; otherwise
            // they are shown as stored.
            var nomeCliente = "";
            if (!string.IsNullOrEmpty(item.NomeCliente))
            {
                if (FuncoesGerais.ValidaMarca(item.CodigoEmpresa, item.CodigoRevenda))
                {
                    nomeCliente = FuncoesGerais.AjustaNomeClienteLgpd(item.NomeCliente);
                }
                else
                {
                    nomeCliente = item.NomeCliente;
                }
            }

            // Interpolating a null NumeroOS gives an empty string, which skips the OS suffix
            // below. A value of 0 gives "0" and is still shown.
            var OS = $"{item.NumeroOS}";

            // Placeholder shown when the row has no plate.
            var placa = "S/P";
            var TextoAgenda = "";

            if (!string.IsNullOrEmpty(item.Placa))
            {
                if (FuncoesGerais.ValidaMarca(item.CodigoEmpresa, item.CodigoRevenda))
                {
                    placa = FuncoesGerais.AjustaPlacaLgpd(item.Placa);
                }
                else
                {
                    placa = item.Placa;
                }
            }

            // All-day events show a single identifier: the stored plate when present, otherwise
            // the possibly adjusted client name.
            if (allDayEvent)
            {
                TextoAgenda = Coalesce(item.Placa, nomeCliente);
            }
            else
            {
                // Timed events combine plate, optional time span, name and OS, e.g. "ABC1D23
                // 08:00-09:00 | NOME | Nro. O.S.:12". A menuOcultarHora of 'S' drops the time
                // span.
                TextoAgenda = placa + " ";
                if (menuOcultarHora != 'S')
                    TextoAgenda += $"{item.DataAgendamento.GetValueOrDefault().ToString("HH:mm")}-{item.DataEncerramento.GetValueOrDefault().ToString("HH:mm")}";

                if (!string.IsNullOrEmpty(nomeCliente))
                {
                    TextoAgenda = TextoAgenda + " | " + nomeCliente;
                }
                if (!string.IsNullOrEmpty(OS.ToString()))
                {
                    TextoAgenda = TextoAgenda + " | " + "Nro. O.S.:" + OS;
                }
            }

            // Blocked rows replace the whole text with the motive description. Timed events keep
            // the time span in front of it.
            if (item.MotivoCancelamentoAgenda != null)
            {
                if (allDayEvent)
                {
                    TextoAgenda = item.DescricaoMotivo;
                }
                else
                {
                    TextoAgenda = item.DataAgendamento.GetValueOrDefault().ToString("HH:mm") + "-" + item.DataEncerramento.GetValueOrDefault().ToString("HH:mm") + " | " + item.DescricaoMotivo;
                }
            }

            item.Texto = TextoAgenda;

            // The list may already exist. Icons are appended to it, and DefinicaoCoresRennotia
            // later adds to the same list.
            if (item.IconesAgenda == null)
                item.IconesAgenda = new List<IconesAgendaModel>();

            if(item.RevisarAgendamento == "S")
            {
                item.IconesAgenda.Add(ObterIconesAgenda(31));
            }
        }

        /// <summary>
        /// Returns nome1 unless it is null or empty. Otherwise nome2 is returned as is, so the
        /// result is null when nome1 is empty and nome2 is null.
        /// </summary>
        public static string Coalesce(string nome1, string nome2)
        {
            if (string.IsNullOrEmpty(nome1))
                return nome2;
            return nome1;
        }

        /// <summary>
        /// Replaces the legend with one chosen by the service category letter. A return visit
        /// overrides the category, and a cancellation motive overrides both. An unknown or empty
        /// letter leaves the colour and description empty. Texto is rebuilt from the stored plate
        /// and client name rather than the values adjusted in DefinicaoCoresDefault.
        /// </summary>
        private static void DefinicaoCoresHyundai(ObterAgendaMecanicoResponse item)
        {
            var cor = "";
            var descricao = "";
            item.Legenda = new ObterAgendaMecanicoLegenda();
            if (!String.IsNullOrEmpty(item.IdentCategoriaServico))
            {
                if (item.IdentCategoriaServico == "D")
                {
                    cor = "#FF0000"; 
                    descricao = "DIAG";
                }

                if (item.IdentCategoriaServico == "T") 
                {
                    cor = "#800000"; 
                    descricao = "TESTE"; 
                }

                if (item.IdentCategoriaServico == "R") 
                {
                    cor = "#0033CC"; 
                    descricao = "QS"; 
                }

                if (item.IdentCategoriaServico == "G") 
                {
                    cor = "#FFFF00";  
                    descricao = "AC"; 
                }

                if (item.IdentCategoriaServico == "V") 
                {
                    cor = "#808080";  
                    descricao = "MP"; 
                }

                if (item.IdentCategoriaServico == "N") 
                {
                    cor = "#FFA500";
                    descricao = "ALI/BAL";
                }
            }

            if (item.Retorno == "S")
            {
                cor = "#313131";
                descricao = "RET";
            }

            if (item.MotivoCancelamentoAgenda != null)
            {
                cor = "#FE7F00";
                descricao = "Bloqueado";
            }

            item.Legenda.Cor = cor;
            item.Legenda.Descricao = descricao;
            item.Texto = item.Placa + " " + item.NomeCliente;
        }

        /// <summary>
        /// Sets the RENNOTIA legend and icons. The legend order is: scheduled, late after the adjusted
        /// end time, absent, external service, then the service situation.
        /// </summary>
        private static void DefinicaoCoresRennotia(ObterAgendaMecanicoResponse item, bool temReprogramacaoExecutando, bool temOutraOsIntercalada, bool temOutraOsExecutando)
        {
            // New instances on each call, used only for the two date lookups behind the delay
            // icons.
            OfiCdtModulo ofiCdtModulo = new OfiCdtModulo();
            OfiProgramacaoOficinaModulo ofiProgramacaoOficinaModulo = new OfiProgramacaoOficinaModulo();

            item.Legenda = new ObterAgendaMecanicoLegenda();
            item.Legenda.Cor = "#FE7F00";
            item.Legenda.Descricao = "Agendado";

            if (item.IconesAgenda == null)
            {
                item.IconesAgenda = new List<IconesAgendaModel>();
            }

            // Parâmetros para controle de mensagens que aparecerão nos ícones.
            var servicoTerminado = false;
            // Flags set by the situation checks below. They decide whether the delay lookups run
            // and which icons are added.
            var emServico = false;
            var parado = false;
            var mostrarIconeAtrasado = false;
            var emServicoPreco = false;
            var emServicoAtraso = false;

            if (item.NumeroOS.GetValueOrDefault(0) > 0)
            {
                item.Legenda.Cor = "#FE7F00";
                item.Legenda.Descricao = "Serviço Programado";
            }

            // Lógica de "Atrasado"
            if (DateTime.Now > item.DataEncerramento)
            {
                // When DataEncerramento is null, the lifted comparison is false and the row is not
                // marked late here.
                item.Legenda.Cor = "#FF0000";
                item.Legenda.Descricao = "Atrasado";
                mostrarIconeAtrasado = true;
            }

            if (item.MotivoCancelamentoAgenda != null)
            {
                item.Legenda.Cor = "#808080";
                item.Legenda.Descricao = "Ausente da Empresa";
            }

            // A motive described as external service, in any letter case and with or without the
            // cedilla, overrides the "Ausente da Empresa" legend.
            if (!string.IsNullOrEmpty(item.DescricaoMotivo))
            {
                if (item.DescricaoMotivo.ToUpper() == "SERVICO EXTERNO" || item.DescricaoMotivo.ToUpper() == "SERVIÇO EXTERNO")
                {
                    item.Legenda.Cor = "#800000";
                    item.Legenda.Descricao = "Serviço Externo";
                }
            }

            // Everything below, including the icons and Texto, runs only when the OS service line
            // has a situation. Otherwise the row keeps the icons and text set by
            // DefinicaoCoresDefault.
            if (!String.IsNullOrEmpty(item.SituacaoServico))
            {
                // Controle das mensagens nos ícones.
                if (item.SituacaoServico == "E")
                {
                    // Once the end time has passed, the row stays Atrasado, but emServico is still
                    // set so the delay lookups below run.
                    if (DateTime.Now <= item.DataEncerramento)
                    {
                        item.Legenda.Cor = "#00D505";
                        item.Legenda.Descricao = "Em Serviço";
                    }
                    emServico = true;
                }

                if (item.CodigoSituacaoProgramacao == "E" || item.CodigoSituacaoProgramacao == "F" || item.CodigoSituacaoProgramacao == "N")
                {
                    item.Legenda.Cor = "#005DBB";
                    item.Legenda.Descricao = "Serviço Finalizado";
                    // Both flags must be true for a finished booking to be shown as still in
                    // service.
                    if (temReprogramacaoExecutando & temOutraOsIntercalada)
                    {
                        item.Legenda.Cor = "#00D505";
                        item.Legenda.Descricao = "Em Serviço";
                    }
                    servicoTerminado = true;
                }

                if (item.CodigoSituacaoProgramacao == "P")
                {
                    item.Legenda.Cor = "#000000";
                    item.Legenda.Descricao = "Parado";
                    // A paused booking is shown as finished when the mechanic has another OS
                    // executing.
                    if (temOutraOsExecutando)
                    {
                        item.Legenda.Cor = "#005DBB";
                        item.Legenda.Descricao = "Serviço Finalizado";
                    }
                    parado = true;
                }
                // Fim do controle.

                if(item.NumeroOS != null && (mostrarIconeAtrasado || emServico) && !(servicoTerminado || parado))
                {
                    // Runs only for a row with an OS that is late or in service and is neither
                    // finished nor paused. dtaInicio is the recorded start of the work;
                    // dtaEncerramento comes from the programming lookup for this mechanic and
                    // scheduled time.
                    var dtaInicio = ofiCdtModulo.RetornaDtaInicio(item.CodigoEmpresa, item.CodigoRevenda, item.CodigoMecanico.GetValueOrDefault(0), item.NumeroOS.GetValueOrDefault(0), item.NumeroLancamento.GetValueOrDefault(0), 'A');
                    var dtaEncerramento = ofiProgramacaoOficinaModulo.RetornaDtaEncerramento(item.CodigoEmpresa, item.CodigoRevenda, item.CodigoMecanico, item.DataAgendamento);

                    if(dtaInicio != null)
                    {
                        // A start equal to the OLE Automation base date is treated as no start, so
                        // neither flag is set.
                        if(dtaInicio != new DateTime(1899, 12, 30))
                        {
                            // A start later than the scheduled time marks a late start: scheduled
                            // at 08:00 and started at 08:20 sets emServicoAtraso.
                            if(dtaInicio > item.DataAgendamento)
                            {
                                emServicoAtraso = true;
                            }
                            if (DateTime.Now > dtaEncerramento)
                            {
                                emServicoPreco = true;
                            }
                        }
                    }
                }

                // Icon 39 marks a late start and icon 38 an overrun, and both can appear together.
                // With neither, id -1 adds an icon whose description and hint are empty, because
                // ObterIconesAgenda has no case for it.
                if (emServicoAtraso && !emServicoPreco)
                {
                    item.IconesAgenda.Add(ObterIconesAgenda(39));
                }
                else if (emServicoPreco && !emServicoAtraso)
                {
                    item.IconesAgenda.Add(ObterIconesAgenda(38));
                }
                else if (emServicoAtraso && emServicoPreco)
                {
                    item.IconesAgenda.Add(ObterIconesAgenda(39));
                    item.IconesAgenda.Add(ObterIconesAgenda(38));
                }
                else
                {
                    item.IconesAgenda.Add(ObterIconesAgenda(-1));
                }

                if (item.RevisarAgendamento == "S")
                {
                    item.IconesAgenda.Add(ObterIconesAgenda(31));
                }

                if (item.ClienteAguarda == "S")
                {
                    item.IconesAgenda.Add(ObterIconesAgenda(40));
                }

                // Booking source icons: no partner or an unknown partner code gives 58, "R" gives
                // 59 and "S" gives 60.
                if(item.AgendamentoFeitoViaFlyChat == "S")
                {
                    if (string.IsNullOrEmpty(item.ParceiroFlyChat))
                    {
                        item.IconesAgenda.Add(ObterIconesAgenda(58));
                    }
                    else if(item.ParceiroFlyChat == "R")
                    {
                        item.IconesAgenda.Add(ObterIconesAgenda(59));
                    }
                    else if (item.ParceiroFlyChat == "S")
                    {
                        item.IconesAgenda.Add(ObterIconesAgenda(60));
                    }
                    else
                    {
                        item.IconesAgenda.Add(ObterIconesAgenda(58));
                    }
                }

                // Text priority is the motive description, then the plate with "/OS: n", then
                // "S/P". A null NumeroOS prints as empty, so "ABC1D23" stays bare, while NumeroOS
                // 12 gives "ABC1D23/OS: 12".
                var texto = "";
                if (!string.IsNullOrEmpty(item.DescricaoMotivo))
                {
                    texto = item.DescricaoMotivo;
                }
                else if (!string.IsNullOrEmpty(item.Placa))
                {
                    texto = item.Placa;
                    if (!string.IsNullOrEmpty(item.NumeroOS.ToString()))
                    {
                        texto = texto + "/OS: " + item.NumeroOS.ToString();
                    }
                }
                else
                {
                    texto = "S/P";
                }

                item.Texto = texto;
            }
        }

        /// <summary>
        /// Builds the icon model for an id; an id without a case gets an empty description. The
        /// hint falls back to the description, so only id 38 has a hint that differs from it.
        /// </summary>
        public static IconesAgendaModel ObterIconesAgenda(int id)
        {
            var descricao = "";
            var hint = "";

            switch (id)
            {
                case 31:

                    descricao = "Revisar Agendamento";
                    break;
                    
                case 38:

                    descricao = "Serviço Atrasado";
                    hint = "Ainda não finalizou e ultrapassou o horário de finalização do serviço.";
                    break;

                case 39:

                    descricao = "Iniciou com Atraso";
                    break;
                    
                case 40:

                    descricao = "Cliente Aguardando";
                    break;

                case 58:

                    descricao = "Flychat";
                    break;

                case 59:

                    descricao = "Reweb";
                    break;

                case 60:

                    descricao = "Smarters";
                    break;
            }

            return new IconesAgendaModel() { Id = id, Descricao = descricao, Hint = string.IsNullOrEmpty(hint) ? descricao : hint };
        }
    }
}
