/*
 * Builds and runs the SQL behind a contact follow-up screen: a list of contacts for each status
 * queue, a count for each queue, and one operator's appointment tallies for a day and for its
 * month. ConsultarContatos loads the revenda's brand through GerRevendaModulo and picks a queue.
 * It then joins the shared column prefix from SqlComum with a queue-specific builder; Retencao
 * builds its whole select itself. The text goes to DbContext. RetornaSumarioContatos restates each
 * queue's filters as a count(*) query, and RetornaTodosSumarioContatos calls it once for each of
 * the eight queues. The builders write into instance fields (sql, queryRevenda, SqlReturn, Marca),
 * so each call overwrites the last one and Marca must be loaded before SqlDiario runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO;
using MelveLin.DTO.Requests;
using MelveLin.DTO.Requests.FluxoOficina.Agendamento;
using MelveLin.DTO.Responses.FluxoOficina.Agendamento;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using static MelveLin.DTO.Requests.FluxoOficina.Agendamento.ConsultarContatosRequest;

namespace MelveLin.Application.Oficina.Modulo
{
    /// <summary>
    /// Every query here is assembled as text and run through DbContext. The fields below carry
    /// state from a public call into the builders it invokes. Each public method resets the fields
    /// it reads, except Marca, which only ConsultarContatos and RetornaSumarioContatos set. For
    /// that reason the builders are best reached through those entry points rather than called on
    /// their own.
    /// </summary>
    public class AtivoModulo : BaseModulo
    {
        /// <summary>
        /// Holds the query text last built by ConsultarContatos, RetornaSumarioContatos or
        /// RetornaAgendaOperador. It starts as an empty string. Each status branch assigns it fresh
        /// before appending optional clauses, so text never carries over from one query into the
        /// next.
        /// </summary>
        private string sql = "";
        /// <summary>
        /// Right-hand side of the revenda predicate, spliced directly after 'CAC.REVENDA' or
        /// 'OFI.REVENDA'. It is either ' = 12' for the single CodigoRevenda, or ' IN (3,7) ' when
        /// CodigosRevendasSelecionados is non-empty. The leading space keeps the spliced text from
        /// running into the column name.
        /// </summary>
        private string queryRevenda = "";
        /// <summary>
        /// Recreated from CodigoEmpresa and CodigoRevenda on every list or count call. Only its
        /// Marca property is read, and only at the moment it is created.
        /// </summary>
        private GerRevendaModulo moduloRevenda;
        /// <summary>
        /// Brand of the request's CodigoRevenda, copied from moduloRevenda. SqlDiario and the
        /// Diario count compare it against three fixed brand codes. Called directly, SqlDiario sees
        /// whatever value the last ConsultarContatos or RetornaSumarioContatos call left here, or
        /// null on a new instance.
        /// </summary>
        private string Marca;
        /// <summary>
        /// Dialect tag, either 'ORACLE' or 'SQLSERVER', fixed in the constructor. It is passed to
        /// the CNPUtils date formatters. Every builder also tests it to choose CONCAT (for
        /// 'SQLSERVER') or the || operator (for anything else) when joining phone digits and model
        /// years.
        /// </summary>
        private string bancoDados;
        /// <summary>
        /// Scratch buffer for the queue-specific builders. Each builder assigns it whole, appends
        /// its optional filters and then its order by, and returns it. The value is not read
        /// anywhere else, so it is never reused between calls.
        /// </summary>
        private string SqlReturn;

        public AtivoModulo()
            : base()
        {
            // Any engine that is not Oracle is recorded as 'SQLSERVER'. Every dialect switch below
            // therefore has exactly these two branches, and a third engine would get the
            // 'SQLSERVER' syntax.
            bancoDados = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
        }

        /// <summary>
        /// Cuts a comma-separated code list down to digits, commas and spaces before it is spliced
        /// into an IN list. Example: '1,2;x3' keeps '1', ',', '2' and '3', and returns '1,23'.
        /// Separators other than commas are removed rather than replaced, so they merge
        /// neighbouring codes. Signs, letters and decimal points are dropped as well. A null input
        /// would throw inside Where, but every caller checks IsNullOrEmpty first.
        /// </summary>
        private static string SomenteCodigos(string codigos)
        {
            // char.IsDigit also accepts Unicode decimal digits outside the ASCII range, so those
            // pass through to the SQL text unchanged along with '0' to '9'.
            return new string(codigos.Where(c => char.IsDigit(c) || c == ',' || c == ' ').ToArray());
        }

        /// <summary>
        /// Returns the contact rows for one status queue. The query is the SqlComum column prefix,
        /// which ends in a comma, followed by a builder that adds the remaining columns, the FROM,
        /// the WHERE and the order by. Both halves must agree on the aliases CAC, FI, ORS and GUR.
        /// ObterLista maps the 'as' names onto ConsultarContatosResponse, so renaming an alias in
        /// one builder leaves that property empty for that queue only.
        /// </summary>
        public List<ConsultarContatosResponse> ConsultarContatos(ConsultarContatosRequest request)
        {
            // The revenda module is created before the switch because SqlDiario reads Marca.
            // Moving these two lines below the switch would make the Diario brand filter use the
            // previous call's brand, or null.
            moduloRevenda = new GerRevendaModulo(request.CodigoEmpresa, request.CodigoRevenda);
            // Marca is the only value taken from GerRevendaModulo. The builders never touch
            // moduloRevenda itself.
            Marca = moduloRevenda.Marca;

            // Each case picks one queue. The builders set queryRevenda themselves, so the choice
            // between one revenda and a list of revendas is made inside them and not here.
            switch (request.StatusBusca)
            {
                // SqlComum must come first: it opens with 'select' and stops after 'as
                // EmailTrabalho,', and the builder's text continues that column list. Reversing
                // the concatenation would produce invalid SQL.
                case EnumStatusBusca.NaoComparecidos:
                    this.sql = SqlComum() + SqlNaoComparecidos(request);
                    break;
                // NaoComparecidos, Lembrar and PreAgendado all require ORIGEM 'M' and differ only
                // in LEMBRAR (3, 2 and 1). Because a row holds one LEMBRAR value, a contact sits
                // in at most one of these three queues.
                case EnumStatusBusca.Lembrar:
                    this.sql = SqlComum() + SqlLembrar(request);
                    break;
                case EnumStatusBusca.PreAgendado:
                    this.sql = SqlComum() + SqlPreAgendado(request);
                    break;
                // AtualizarKM takes ORIGEM 'K'. Diario and Campanhas both exclude 'K', so an
                // AtualizarKM contact never shows up in either of those lists.
                case EnumStatusBusca.AtualizarKM:
                    this.sql = SqlComum() + SqlAtualizarKM(request);
                    break;
                // Diario and Campanhas split the same pool on CAMPANHA: rows where it is null go
                // to Diario, rows where it is set go to Campanhas. Diario also excludes ORIGEM
                // 'N', the origin that Retencao selects, and it is the only list with the brand
                // filter.
                case EnumStatusBusca.Diario:
                    this.sql = SqlComum() + SqlDiario(request);
                    break;
                case EnumStatusBusca.Campanhas:
                    this.sql = SqlComum() + SqlCampanhas(request);
                    break;
                // SqlAguardandoPecas brings its own FROM with OFI_ATENDIMENTO and
                // OFI_PECA_PENDENTE, and binds FI through OFI.CHASSI rather than CAC.CHASSI. It
                // still defines the CAC, FI, ORS and GUR aliases that the SqlComum prefix
                // references.
                case EnumStatusBusca.AguardandoPecas:
                    this.sql = SqlComum() + SqlAguardandoPecas(request);
                    break;
                // Retencao does not use SqlComum. SqlRetencao repeats those leading columns
                // itself, so any edit to SqlComum has to be copied there to keep every queue
                // returning the same row shape.
                case EnumStatusBusca.Retencao:
                    this.sql = SqlRetencao(request);
                    break;
                default:
                    break;
            }

            // The filter values are already written into the text. The request object is passed
            // along as well, and the result is one ConsultarContatosResponse per row in the
            // query's order.
            return DbContext.ObterLista<ConsultarContatosResponse>(this.sql, request);                    
        }

        /// <summary>
        /// Counts the rows one status queue would list. Each case restates the FROM and WHERE of
        /// the matching builder (SqlNaoComparecidos, SqlLembrar and so on), with count(*) in place
        /// of the column list. A filter changed in a builder must also be changed here, or the
        /// count and the list drift apart. The value returned is the single QUANTIDADE column read
        /// by ObterScalar&lt;int&gt;.
        /// </summary>
        public int RetornaSumarioContatos(ConsultarContatosRequest request)
        {
            // The brand is loaded first so that the Diario case can add its brand-specific
            // exclusion, which is the same one SqlDiario applies to the list.
            moduloRevenda = new GerRevendaModulo(request.CodigoEmpresa, request.CodigoRevenda);
            Marca = moduloRevenda.Marca;

            // By default the count covers one revenda. For example, CodigoRevenda 4 gives ' = 4',
            // and the WHERE then reads 'CAC.REVENDA  = 4'.
            queryRevenda = $" = {request.CodigoRevenda}";

            // A non-empty selection list overrides the single code. For example, '4, 9' becomes '
            // IN (4, 9) '. Every list builder applies the same rule, so a count and its list
            // always cover the same revendas.
            if (!String.IsNullOrEmpty(request.CodigosRevendasSelecionados))
            {
                queryRevenda = " IN (" + SomenteCodigos(request.CodigosRevendasSelecionados) + ") ";
            }

            switch (request.StatusBusca)
            {
                // Same filter as SqlNaoComparecidos: LEMBRAR 3, ORIGEM 'M', SITUACAO other than
                // 'F'. Only contacts forwarded to the given operator through USUARIO_ENCAMINHADO
                // are counted, and the join to GER_USUARIO drops contacts whose forwarded user has
                // no user row.
                case EnumStatusBusca.NaoComparecidos:

                    // The left joins to FI and ORS add no filter of their own. If a chassis has
                    // several OFI_FICHA_SEGUIMENTO rows, they multiply rows in this count and in
                    // the list alike, which keeps the two numbers equal.
                    this.sql = $@"select count(*) QUANTIDADE
                                   from GER_USUARIO GUR,
                                        CAC_CONTATO CAC left join OFI_FICHA_SEGUIMENTO FI on (CAC.CHASSI = FI.CHASSI)
                                                        left join OFI_REVISAO_SERVICO ORS on (CAC.TIPO_REVISAO_SERVICO = ORS.TIPO_REVISAO_SERVICO)
                                  where CAC.EMPRESA = {request.CodigoEmpresa}
                                    and CAC.REVENDA {queryRevenda}
                                    and CAC.SITUACAO <> 'F'
                                    and CAC.USUARIO_ENCAMINHADO = GUR.USUARIO
                                    and CAC.LEMBRAR = 3
                                    and CAC.ORIGEM = 'M'
                                    and CAC.USUARIO_ENCAMINHADO = {request.CodigoUsuarioAbriuContato} ";

                    // Unless future items are requested, only contacts whose next contact date
                    // (DTA_NOVO_CONTATO, else DTA_CONTATO) falls at or before DataProcessamento
                    // are counted. The same rule is applied in the matching builder.
                    if (!request.ExibirAgendamentosFuturos)
                    {
                        // The cut-off uses DataHoraPSql with the full DataProcessamento value. The
                        // column expressions in the builders use DataPSql with PrimeiraHora
                        // instead, so the list and the count filter on the same formatter only as
                        // long as both keep DataHoraPSql here.
                        this.sql += $" and coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) <= " + CNPUtils.DataHoraPSql(request.DataProcessamento, bancoDados) + " ";
                    }

                    break;

                // Differs from the NaoComparecidos count only in LEMBRAR = 2, matching SqlLembrar.
                case EnumStatusBusca.Lembrar:

                    this.sql = $@"select count(*) QUANTIDADE
                                    from GER_USUARIO GUR,
                                        CAC_CONTATO CAC left join OFI_FICHA_SEGUIMENTO FI on (CAC.CHASSI = FI.CHASSI)
                                                        left join OFI_REVISAO_SERVICO ORS on (CAC.TIPO_REVISAO_SERVICO = ORS.TIPO_REVISAO_SERVICO)
                                  where CAC.EMPRESA = {request.CodigoEmpresa}
                                    and CAC.REVENDA {queryRevenda}
                                    and CAC.SITUACAO <> 'F'
                                    and CAC.USUARIO_ENCAMINHADO = GUR.USUARIO
                                    and CAC.LEMBRAR = 2
                                    and CAC.ORIGEM = 'M'
                                    and CAC.USUARIO_ENCAMINHADO = {request.CodigoUsuarioAbriuContato} ";

                    // The same optional cut-off as the other LEMBRAR queues. Without it, contacts
                    // whose next contact date lies after DataProcessamento are counted too.
                    if (!request.ExibirAgendamentosFuturos)
                    {
                        this.sql += $" and coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) <= " + CNPUtils.DataHoraPSql(request.DataProcessamento, bancoDados) + " ";
                    }

                    break;

                // LEMBRAR = 1 with ORIGEM 'M', matching SqlPreAgendado. Together with the two
                // cases above it, the three LEMBRAR values split the ORIGEM 'M' contacts.
                case EnumStatusBusca.PreAgendado:

                    this.sql = $@"select count(*) QUANTIDADE
                                   from GER_USUARIO GUR,
                                        CAC_CONTATO CAC left join OFI_FICHA_SEGUIMENTO FI on (CAC.CHASSI = FI.CHASSI)
                                                        left join OFI_REVISAO_SERVICO ORS on (CAC.TIPO_REVISAO_SERVICO = ORS.TIPO_REVISAO_SERVICO)
                                  where CAC.EMPRESA = {request.CodigoEmpresa}
                                    and CAC.REVENDA {queryRevenda}
                                    and CAC.SITUACAO <> 'F'
                                    and CAC.USUARIO_ENCAMINHADO = GUR.USUARIO
                                    and CAC.LEMBRAR = 1
                                    and CAC.ORIGEM = 'M'
                                    and CAC.USUARIO_ENCAMINHADO = {request.CodigoUsuarioAbriuContato} ";

                    if (!request.ExibirAgendamentosFuturos)
                    {
                        this.sql += $" and coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) <= " + CNPUtils.DataHoraPSql(request.DataProcessamento, bancoDados) + " ";
                    }

                    break;

                // ORIGEM 'K' with LEMBRAR outside 1 to 3, matching SqlAtualizarKM. A row with
                // LEMBRAR null fails 'not in' in SQL because the test is unknown, so such a row is
                // never counted here; the same holds for Diario, Campanhas and Retencao.
                case EnumStatusBusca.AtualizarKM:

                    this.sql = $@"select count(*) QUANTIDADE
                                   from GER_USUARIO GUR,
                                        CAC_CONTATO CAC left join OFI_FICHA_SEGUIMENTO FI on (CAC.CHASSI = FI.CHASSI)
                                                        left join OFI_REVISAO_SERVICO ORS on (CAC.TIPO_REVISAO_SERVICO = ORS.TIPO_REVISAO_SERVICO)
                                  where CAC.EMPRESA = {request.CodigoEmpresa}
                                    and CAC.REVENDA {queryRevenda}
                                    and CAC.SITUACAO <> 'F'
                                    and CAC.USUARIO_ENCAMINHADO = GUR.USUARIO
                                    and CAC.LEMBRAR not in (1,2,3)
                                    and CAC.ORIGEM = 'K' 
                                    and CAC.USUARIO_ENCAMINHADO = {request.CodigoUsuarioAbriuContato} ";

                    if (!request.ExibirAgendamentosFuturos)
                    {
                        this.sql += $" and coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) <= " + CNPUtils.DataHoraPSql(request.DataProcessamento, bancoDados) + " ";
                    }

                    break;

                // Counts contacts with no campaign, ATIVO_PASSIVO 'A', ORIGEM outside 'K' and 'N',
                // and LEMBRAR outside 1 to 3. A contact is left out as soon as it has any
                // OFI_ATENDIMENTO row for the same empresa, revenda and contact whose SITUACAO is
                // not 8.
                case EnumStatusBusca.Diario:

                    // 'ORIGEM not in' also drops contacts whose ORIGEM is null, since the
                    // comparison is unknown. The not-exists subquery is correlated on all three
                    // key columns, so an attendance under another revenda with the same contact
                    // number does not exclude the row.
                    this.sql = $@"select count(*) QUANTIDADE
                                   from GER_USUARIO GUR,
                                        CAC_CONTATO CAC left join OFI_FICHA_SEGUIMENTO FI on (CAC.CHASSI = FI.CHASSI)
                                                        left join OFI_REVISAO_SERVICO ORS on (CAC.TIPO_REVISAO_SERVICO = ORS.TIPO_REVISAO_SERVICO)
                                  where CAC.EMPRESA = {request.CodigoEmpresa}
                                    and CAC.REVENDA {queryRevenda}
                                    and CAC.CAMPANHA is null
                                    and CAC.SITUACAO <> 'F'
                                    and CAC.ATIVO_PASSIVO = 'A'
                                    and CAC.ORIGEM not in ('K','N')
                                    and CAC.USUARIO_ENCAMINHADO = GUR.USUARIO
                                    and CAC.LEMBRAR not in (1,2,3)
                                    and not exists (select OFI.CONTATO
                                                      from OFI_ATENDIMENTO OFI
                                                     where OFI.EMPRESA = CAC.EMPRESA
                                                       and OFI.REVENDA = CAC.REVENDA
                                                       and OFI.CONTATO = CAC.CONTATO
                                                       and OFI.SITUACAO not in (8)
                                                   )
                                    and CAC.USUARIO_ENCAMINHADO = {request.CodigoUsuarioAbriuContato} ";

                    // For the brands RALRETOR, CHRY and JEEP only, contacts with ORIGEM_INTEGRACAO 'S'
                    // are left out. Coalescing null to 'X' keeps contacts that have no integration
                    // origin. Marca is loaded per call from GerRevendaModulo for CodigoRevenda.
                    if (Marca == "RALRETOR" || Marca == "CHRY" || Marca == "JEEP")
                    {
                        this.sql += " and coalesce(CAC.ORIGEM_INTEGRACAO,'X') <> 'S' ";
                    }

                    // The date cut-off is added after the brand filter. Both clauses are plain
                    // 'and' terms, so their order only matters relative to nothing else here,
                    // because the count has no order by.
                    if (!request.ExibirAgendamentosFuturos)
                    {
                        this.sql += $" and coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) <= " + CNPUtils.DataHoraPSql(request.DataProcessamento, bancoDados) + " ";
                    }
                    
                    break;

                // The counterpart of Diario for contacts that have CAMPANHA set. It excludes only
                // ORIGEM 'K', so 'N' contacts are allowed here. There is no brand filter, but it
                // keeps the same not-exists test on OFI_ATENDIMENTO, matching SqlCampanhas.
                case EnumStatusBusca.Campanhas:

                    // ATIVO_PASSIVO 'A' is required here just as in Diario. A campaign contact
                    // marked otherwise appears in neither count.
                    this.sql = $@"select count(*) QUANTIDADE
                                   from GER_USUARIO GUR,
                                        CAC_CONTATO CAC left join OFI_FICHA_SEGUIMENTO FI on (CAC.CHASSI = FI.CHASSI)
                                                        left join OFI_REVISAO_SERVICO ORS on (CAC.TIPO_REVISAO_SERVICO = ORS.TIPO_REVISAO_SERVICO) 
                                  where CAC.EMPRESA = {request.CodigoEmpresa}
                                    and CAC.REVENDA {queryRevenda}
                                    and CAC.SITUACAO <> 'F'
                                    and CAC.ATIVO_PASSIVO = 'A'
                                    and CAC.USUARIO_ENCAMINHADO = GUR.USUARIO
                                    and CAC.LEMBRAR not in (1,2,3)
                                    and CAC.CAMPANHA is not null
                                    and CAC.ORIGEM <> 'K'
                                    and not exists (select OFI.CONTATO
                                                      from OFI_ATENDIMENTO OFI
                                                     where OFI.EMPRESA = CAC.EMPRESA
                                                       and OFI.REVENDA = CAC.REVENDA
                                                       and OFI.CONTATO = CAC.CONTATO
                                                       and OFI.SITUACAO not in (8)
                                                   )
                                    and CAC.USUARIO_ENCAMINHADO = {request.CodigoUsuarioAbriuContato} ";

                    if (!request.ExibirAgendamentosFuturos)
                    {
                        this.sql += $" and coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) <= " + CNPUtils.DataHoraPSql(request.DataProcessamento, bancoDados) + " ";
                    }

                    break;

                // Counts pending-part rows, not contacts. The join to OFI_PECA_PENDENTE yields one
                // row per qualifying part, so a contact with two such parts adds 2, and each
                // matching OFI_ATENDIMENTO row multiplies again. The operator is matched on
                // USUARIO_ABRIU instead of USUARIO_ENCAMINHADO, and no date cut-off applies,
                // exactly as in SqlAguardandoPecas.
                case EnumStatusBusca.AguardandoPecas:

                    // Parts must have PROVIDENCIA 'C', 'E' or 'V' and TIPO_PROVIDENCIA no greater
                    // than 7. The NOT IN subquery drops a contact that is already named as
                    // CONTATO_ORIGEM by another contact in the same empresa and revenda. Because
                    // the subquery is correlated on X.CONTATO_ORIGEM = CAC.CONTATO, it never
                    // returns nulls, so NOT IN behaves as a plain exclusion.
                    this.sql = $@"select count(*) QUANTIDADE
                                   from GER_USUARIO GUR,
                                        OFI_PECA_PENDENTE PECA,
                                        PEC_ITEM_ESTOQUE PUB,
                                        OFI_ATENDIMENTO OFI left join OFI_FICHA_SEGUIMENTO FI on (OFI.CHASSI = FI.CHASSI),
                                        CAC_CONTATO CAC     left join OFI_REVISAO_SERVICO ORS on (CAC.TIPO_REVISAO_SERVICO = ORS.TIPO_REVISAO_SERVICO)
                                  where CAC.EMPRESA = {request.CodigoEmpresa}
                                    and CAC.REVENDA {queryRevenda}
                                    and CAC.SITUACAO <> 'F'
                                    and CAC.USUARIO_ABRIU = GUR.USUARIO
                                    and CAC.ORIGEM = 'O'
                                    and OFI.SITUACAO not in (8)
                                    and CAC.EMPRESA = PECA.EMPRESA
                                    and CAC.REVENDA = PECA.REVENDA
                                    and CAC.CONTATO = PECA.CONTATO
                                    and PECA.EMPRESA = PUB.EMPRESA
                                    and PECA.ITEM_ESTOQUE = PUB.ITEM_ESTOQUE
                                    and CAC.EMPRESA = OFI.EMPRESA
                                    and CAC.REVENDA = OFI.REVENDA
                                    and CAC.CONTATO = OFI.CONTATO
                                    and PECA.PROVIDENCIA in ('C','E','V')
                                    and PECA.TIPO_PROVIDENCIA <= 7
                                    and CAC.CONTATO not in (select X.CONTATO_ORIGEM 
                                                              from CAC_CONTATO X
                                                             where X.EMPRESA = CAC.EMPRESA
                                                              and X.REVENDA = CAC.REVENDA
                                                              and X.CONTATO_ORIGEM = CAC.CONTATO )
                                    and CAC.USUARIO_ABRIU = {request.CodigoUsuarioAbriuContato} ";

                    break;

                // ORIGEM 'N' with LEMBRAR outside 1 to 3, and the same operator and SITUACAO rules
                // as the LEMBRAR queues, matching SqlRetencao's WHERE.
                case EnumStatusBusca.Retencao:

                    this.sql = $@"select count(*) QUANTIDADE
                                   from GER_USUARIO GUR,
                                        CAC_CONTATO CAC left join OFI_FICHA_SEGUIMENTO FI on (CAC.CHASSI = FI.CHASSI)
                                                        left join OFI_REVISAO_SERVICO ORS on (CAC.TIPO_REVISAO_SERVICO = ORS.TIPO_REVISAO_SERVICO)
                                  where CAC.EMPRESA = {request.CodigoEmpresa}
                                    and CAC.REVENDA {queryRevenda}
                                    and CAC.SITUACAO <> 'F'
                                    and CAC.USUARIO_ENCAMINHADO = GUR.USUARIO
                                    and CAC.LEMBRAR not in (1,2,3) 
                                    and CAC.ORIGEM = 'N'
                                    and CAC.USUARIO_ENCAMINHADO = {request.CodigoUsuarioAbriuContato} ";

                    if (!request.ExibirAgendamentosFuturos)
                    {
                        this.sql += $" and coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) <= " + CNPUtils.DataHoraPSql(request.DataProcessamento, bancoDados) + " ";
                    }

                    break;

                default:
                    break;
            }


            // count(*) with no group by always yields exactly one row, so the scalar is 0 rather
            // than missing when nothing matches.
            return DbContext.ObterScalar<int>(this.sql, request);
        }

        /// <summary>
        /// Fills all eight totals by calling RetornaSumarioContatos once for each status. It
        /// therefore issues eight count queries and recreates GerRevendaModulo eight times for the
        /// same revenda.
        /// </summary>
        public SumarioContatosResponse RetornaTodosSumarioContatos(SumarioContatosRequest request)
        {
            SumarioContatosResponse response = new SumarioContatosResponse();

            // One request object is reused for every call and only StatusBusca changes between
            // them. This works because RetornaSumarioContatos reads StatusBusca before it returns.
            ConsultarContatosRequest requestContatos = new ConsultarContatosRequest();
            // Only these five fields are copied from the summary request.
            // CodigosRevendasSelecionados is not among them, so a multi-revenda selection on the
            // summary request does not reach these counts.
            requestContatos.CodigoEmpresa = request.CodigoEmpresa;
            requestContatos.CodigoRevenda = request.CodigoRevenda;
            requestContatos.DataProcessamento = request.DataProcessamento;
            requestContatos.ExibirAgendamentosFuturos = request.ExibirAgendamentosFuturos;
            requestContatos.CodigoUsuarioAbriuContato = request.CodigoUsuarioAbriuContato;

            // The order of these calls does not change any total. Each call sets Marca,
            // queryRevenda and sql before using them.
            requestContatos.StatusBusca = EnumStatusBusca.NaoComparecidos;
            response.TotalNaoComparecidos = RetornaSumarioContatos(requestContatos);
            requestContatos.StatusBusca = EnumStatusBusca.Lembrar;
            response.TotalLembrar = RetornaSumarioContatos(requestContatos);
            requestContatos.StatusBusca = EnumStatusBusca.PreAgendado;
            response.TotalPreAgendado = RetornaSumarioContatos(requestContatos);
            requestContatos.StatusBusca = EnumStatusBusca.AtualizarKM;
            response.TotalAtualizarKM = RetornaSumarioContatos(requestContatos);
            // The Diario total is the one that depends on Marca. It is loaded inside this same
            // call, so its position in the sequence does not matter.
            requestContatos.StatusBusca = EnumStatusBusca.Diario;
            response.TotalDiario = RetornaSumarioContatos(requestContatos);
            requestContatos.StatusBusca = EnumStatusBusca.Campanhas;
            response.TotalCampanhas = RetornaSumarioContatos(requestContatos);
            requestContatos.StatusBusca = EnumStatusBusca.AguardandoPecas;
            response.TotalAguardandoPecas = RetornaSumarioContatos(requestContatos);
            requestContatos.StatusBusca = EnumStatusBusca.Retencao;
            response.TotalRetencao = RetornaSumarioContatos(requestContatos);

            return response;
        }

        /// <summary>
        /// Runs one query made of ten labelled count(*) selects joined by union, then folds the
        /// rows into the response by label. Each select is an aggregate without group by, so it
        /// returns exactly one row and the result always has ten rows, zeros included. Labels
        /// ending in D use the day bounds and labels ending in M the month bounds. Unlike the other
        /// entry points, this method does not load Marca.
        /// </summary>
        public AgendaOperadorResponse RetornaAgendaOperador(AgendaOperadorRequest request)
        {
            // Same single-or-list revenda rule as the other methods. In the Comparecidos and
            // NaoComparecidos parts it is applied to OFI.REVENDA rather than CAC.REVENDA.
            queryRevenda = $" = {request.CodigoRevenda}";

            if (!string.IsNullOrEmpty(request.CodigosRevendasSelecionados))
            {
                queryRevenda = " IN (" + SomenteCodigos(request.CodigosRevendasSelecionados) + ") ";
            }

            // The active rows (ATIVO_PASSIVO 'A') join each contact to its attendance and to the
            // providencia with the lowest PROVIDENCIA number among those with AGENDA_TIPO_PROV
            // 'A'. The date window is tested on that providencia's DTA_PROVIDENCIA. The attendance
            // must have SITUACAO other than 8, a non-null STATUS other than 'P', and a
            // DTA_AGENDAMENTO. 'coalesce(OS_CONTINUACAO, 'N') = 'N'' keeps rows where that column
            // is null.
            this.sql = $@" select 'AtivoD' as Periodo,
                                  count(*) as Agendamentos
                             from cac_providencia PROV,
                                  CAC_CONTATO CAC,
                                  OFI_ATENDIMENTO OFI
                            where OFI.EMPRESA = CAC.EMPRESA
                              and OFI.REVENDA = CAC.REVENDA
                              and OFI.CONTATO = CAC.CONTATO
                              and CAC.EMPRESA = PROV.EMPRESA
                              and CAC.REVENDA = PROV.REVENDA
                              and CAC.CONTATO = PROV.CONTATO
                              and OFI.SITUACAO not in (8)
                              and coalesce(CAC.OS_CONTINUACAO, 'N' ) = 'N'
                              and OFI.STATUS is not null
                              and OFI.STATUS <> 'P'
                              and OFI.DTA_AGENDAMENTO is not null
                              and CAC.ATIVO_PASSIVO = 'A'
                              and CAC.EMPRESA = {request.CodigoEmpresa}
                              and CAC.REVENDA {queryRevenda}
                              and PROV.PROVIDENCIA = (select min(PROV2.PROVIDENCIA)
                                                        from CAC_PROVIDENCIA PROV2
                                                       where PROV2.EMPRESA= PROV.EMPRESA
                                                         and PROV2.REVENDA = PROV.REVENDA
                                                         and PROV2.CONTATO = PROV.CONTATO
                                                         and PROV2.AGENDA_TIPO_PROV = 'A'
                                                     )
                              and PROV.DTA_PROVIDENCIA between { CNPUtils.DataPSql(DateTime.FromOADate( request.DataProcessamento.PrimeiraHora().ToOADate() ), bancoDados) }
                                                           and { CNPUtils.DataPSql( DateTime.FromOADate( request.DataProcessamento.UltimaHora().ToOADate() ), bancoDados) }
                              and CAC.USUARIO_ABRIU = {request.CodigoUsuarioAbriuContato}
                            union
                           select 'AtivoM' as Periodo, 
                                  count(*) as Agendamentos
                             from cac_providencia PROV,
                                  CAC_CONTATO CAC,
                                  OFI_ATENDIMENTO OFI
                            where OFI.EMPRESA = CAC.EMPRESA
                              and OFI.REVENDA = CAC.REVENDA
                              and OFI.CONTATO = CAC.CONTATO
                              and CAC.EMPRESA = PROV.EMPRESA
                              and CAC.REVENDA = PROV.REVENDA
                              and CAC.CONTATO = PROV.CONTATO
                              and OFI.SITUACAO not in (8)
                              and coalesce(CAC.OS_CONTINUACAO, 'N') = 'N'
                              and OFI.STATUS is not null
                              and OFI.STATUS <> 'P'
                              and OFI.DTA_AGENDAMENTO is not null
                              and CAC.ATIVO_PASSIVO = 'A'
                              and CAC.EMPRESA = {request.CodigoEmpresa}
                              and CAC.REVENDA {queryRevenda}
                              and PROV.PROVIDENCIA = (select min(PROV2.PROVIDENCIA) from CAC_PROVIDENCIA PROV2
                                                       where PROV2.EMPRESA= PROV.EMPRESA
                                                         and PROV2.REVENDA = PROV.REVENDA
                                                         and PROV2.CONTATO = PROV.CONTATO
                                                         and PROV2.AGENDA_TIPO_PROV = 'A'
                                                     )
                              and PROV.DTA_PROVIDENCIA between { CNPUtils.DataPSql(DateTime.FromOADate( request.DataProcessamento.PrimeiroDia().PrimeiraHora().ToOADate() ), bancoDados) }
                                                           and { CNPUtils.DataPSql(DateTime.FromOADate( request.DataProcessamento.UltimoDia().UltimaHora().ToOADate() ), bancoDados) }
                              and CAC.USUARIO_ABRIU = {request.CodigoUsuarioAbriuContato} ";

            // The receptive rows use ATIVO_PASSIVO 'P' and test the window on CAC.DTA_CONTATO,
            // with no providencia join. Plain union removes duplicate rows, but every select
            // carries a distinct Periodo, so nothing is merged. If two selects ever shared a
            // label, they would collapse into one row whenever their counts were equal.
            this.sql += $@"  union 
                           select 'ReceptivoD' as Periodo,
                                   count(*) as Agendamentos
                             from CAC_CONTATO CAC,
                                  OFI_ATENDIMENTO OFI
                            where CAC.EMPRESA = OFI.EMPRESA
                              and CAC.REVENDA = OFI.REVENDA
                              and CAC.CONTATO = OFI.CONTATO
                              and OFI.SITUACAO not in (8)
                              and coalesce(CAC.OS_CONTINUACAO, 'N' ) = 'N'
                              and OFI.STATUS is not null
                              and OFI.STATUS <> 'P'
                              and OFI.DTA_AGENDAMENTO is not null
                              and CAC.ATIVO_PASSIVO = 'P'
                              and CAC.EMPRESA = {request.CodigoEmpresa}
                              and CAC.REVENDA {queryRevenda}
                              and CAC.DTA_CONTATO between { CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados) }
                                                      and { CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.UltimaHora().ToOADate()), bancoDados) }
                              and CAC.USUARIO_ABRIU = {request.CodigoUsuarioAbriuContato}
                            union
                           select 'ReceptivoM' as Periodo,
                                  count(*) as Agendamentos
                             from CAC_CONTATO CAC,
                                  OFI_ATENDIMENTO OFI
                            where CAC.EMPRESA = OFI.EMPRESA
                              and CAC.REVENDA = OFI.REVENDA
                              and CAC.CONTATO = OFI.CONTATO
                              and OFI.SITUACAO not in (8)
                              and coalesce(CAC.OS_CONTINUACAO, 'N' ) = 'N'
                              and OFI.STATUS is not null
                              and OFI.STATUS <> 'P'
                              and OFI.DTA_AGENDAMENTO is not null
                              and CAC.ATIVO_PASSIVO = 'P'
                              and CAC.EMPRESA = {request.CodigoEmpresa}
                              and CAC.REVENDA {queryRevenda}
                              and CAC.DTA_CONTATO between { CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiroDia().PrimeiraHora().ToOADate()), bancoDados) }
                                                      and { CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.UltimoDia().UltimaHora().ToOADate()), bancoDados) }
                              and CAC.USUARIO_ABRIU = {request.CodigoUsuarioAbriuContato} ";

            // Attended appointments are split across two selects per period. Suffix 1 counts
            // STATUS 'ON', 'SN' or 'SO' when the contact has no OFI_ORDEM_SERVICO row. Suffix 2
            // counts any STATUS except 'P' when such a row exists. Both test the window on
            // OFI.DTA_AGENDAMENTO and filter empresa and revenda on OFI, which equal CAC's through
            // the join. The operator is matched on CAC.USUARIO_ABRIU.
            this.sql += $@"  union
                           select 'ComparecidosD1' as Periodo,
                                  count(*) as Agendamentos
                             from OFI_ATENDIMENTO OFI,
                                  CAC_CONTATO CAC
                            where OFI.EMPRESA = CAC.EMPRESA
                              and OFI.REVENDA = CAC.REVENDA
                              and OFI.CONTATO = CAC.CONTATO
                              and OFI.SITUACAO not in (8)
                              and OFI.DTA_AGENDAMENTO is not null
                              and coalesce(CAC.OS_CONTINUACAO, 'N' ) = 'N'
                              and OFI.STATUS is not null
                              and OFI.STATUS in ('ON','SN','SO')
                              and OFI.EMPRESA = {request.CodigoEmpresa}
                              and OFI.REVENDA {queryRevenda}
                              and OFI.CONTATO not in (select OS.CONTATO from OFI_ORDEM_SERVICO OS
                                                       where OFI.EMPRESA = OS.EMPRESA
                                                         and OFI.REVENDA = OS.REVENDA
                                                         and OFI.CONTATO = OS.CONTATO
                                                     )
                              and OFI.DTA_AGENDAMENTO between { CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados) }
                                                          and { CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.UltimaHora().ToOADate()), bancoDados) }
                              and CAC.USUARIO_ABRIU = {request.CodigoUsuarioAbriuContato}
                            union
                           select 'ComparecidosM1' as Periodo,
                                  count(*) as Agendamentos
                             from OFI_ATENDIMENTO OFI, CAC_CONTATO CAC
                            where OFI.EMPRESA = CAC.EMPRESA
                              and OFI.REVENDA = CAC.REVENDA
                              and OFI.CONTATO = CAC.CONTATO
                              and OFI.SITUACAO not in (8)
                              and OFI.DTA_AGENDAMENTO is not null
                              and coalesce(CAC.OS_CONTINUACAO, 'N') = 'N'
                              and OFI.STATUS is not null
                              and OFI.STATUS in ('ON','SN','SO')
                              and OFI.EMPRESA = {request.CodigoEmpresa}
                              and OFI.REVENDA {queryRevenda}
                              and OFI.CONTATO not in (select OS.CONTATO
                                                        from OFI_ORDEM_SERVICO OS
                                                       where OFI.EMPRESA = OS.EMPRESA
                                                         and OFI.REVENDA = OS.REVENDA
                                                         and OFI.CONTATO = OS.CONTATO
                                                     )
                              and OFI.DTA_AGENDAMENTO between { CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiroDia().PrimeiraHora().ToOADate()), bancoDados) }
                                                          and { CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.UltimoDia().UltimaHora().ToOADate()), bancoDados) }
                              and CAC.USUARIO_ABRIU = {request.CodigoUsuarioAbriuContato}
                            union
                           select 'ComparecidosD2' as Periodo,
                                  count(*) as Agendamentos
                             from OFI_ATENDIMENTO OFI,
                                  CAC_CONTATO CAC
                            where OFI.EMPRESA = CAC.EMPRESA
                              and OFI.REVENDA = CAC.REVENDA
                              and OFI.CONTATO = CAC.CONTATO
                              and OFI.SITUACAO not in (8)
                              and OFI.DTA_AGENDAMENTO is not null
                              and coalesce(CAC.OS_CONTINUACAO, 'N') = 'N'
                              and OFI.STATUS is not null
                              and OFI.STATUS <> 'P'
                              and OFI.EMPRESA = {request.CodigoEmpresa}
                              and OFI.REVENDA {queryRevenda}
                              and OFI.CONTATO in (select OS.CONTATO
                                                    from OFI_ORDEM_SERVICO OS
                                                   where OFI.EMPRESA = OS.EMPRESA
                                                     and OFI.REVENDA = OS.REVENDA
                                                   and OFI.CONTATO = OS.CONTATO
                                                 )
                             and OFI.DTA_AGENDAMENTO between { CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados) }
                                                         and { CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.UltimaHora().ToOADate()), bancoDados) }
                              and CAC.USUARIO_ABRIU = {request.CodigoUsuarioAbriuContato}
                            union
                           select 'ComparecidosM2' as Periodo,
                                  count(*) as Agendamentos
                             from OFI_ATENDIMENTO OFI,
                                  CAC_CONTATO CAC
                            where OFI.EMPRESA = CAC.EMPRESA
                              and OFI.REVENDA = CAC.REVENDA
                              and OFI.CONTATO = CAC.CONTATO
                              and OFI.SITUACAO not in (8)
                              and OFI.DTA_AGENDAMENTO is not null
                              and coalesce(CAC.OS_CONTINUACAO, 'N') = 'N'
                              and OFI.STATUS is not null
                              and OFI.STATUS <> 'P'
                              and OFI.EMPRESA = {request.CodigoEmpresa}
                              and OFI.REVENDA {queryRevenda}
                              and OFI.CONTATO in (select OS.CONTATO
                                                    from OFI_ORDEM_SERVICO OS
                                                   where OFI.EMPRESA = OS.EMPRESA
                                                     and OFI.REVENDA = OS.REVENDA
                                                    and OFI.CONTATO = OS.CONTATO
                                                 )
                              and OFI.DTA_AGENDAMENTO between { CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiroDia().PrimeiraHora().ToOADate()), bancoDados) }
                                                          and { CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.UltimoDia().UltimaHora().ToOADate()), bancoDados) }
                              and CAC.USUARIO_ABRIU = {request.CodigoUsuarioAbriuContato} ";

            // Non-attended rows take STATUS 'NC' and require that the contact has no
            // OFI_ORDEM_SERVICO row. The final order by Periodo sorts the ten rows by label. The
            // loop below matches on the labels, so it does not depend on that order.
            this.sql += $@"  union
                           select 'NaoComparecidosD' as Periodo,
                                  count(*) as Agendamentos
                             from OFI_ATENDIMENTO OFI,
                                  CAC_CONTATO CAC
                            where OFI.EMPRESA = CAC.EMPRESA
                              and OFI.REVENDA = CAC.REVENDA
                              and OFI.CONTATO = CAC.CONTATO
                              and OFI.SITUACAO not in (8)
                              and OFI.DTA_AGENDAMENTO is not null
                              and coalesce(CAC.OS_CONTINUACAO, 'N') = 'N'
                              and OFI.STATUS = 'NC'
                              and OFI.EMPRESA = {request.CodigoEmpresa}
                              and OFI.REVENDA {queryRevenda}
                              and OFI.CONTATO not in (select OS.CONTATO
                                                        from OFI_ORDEM_SERVICO OS
                                                       where OFI.EMPRESA = OS.EMPRESA
                                                         and OFI.REVENDA = OS.REVENDA
                                                         and OFI.CONTATO = OS.CONTATO
                                                     )
                              and OFI.DTA_AGENDAMENTO between { CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados) }
                                                          and { CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.UltimaHora().ToOADate()), bancoDados) }
                              and CAC.USUARIO_ABRIU = {request.CodigoUsuarioAbriuContato}
                            union
                           select 'NaoComparecidosM' as Periodo,
                                  count(*) as Agendamentos
                             from OFI_ATENDIMENTO OFI,
                                  CAC_CONTATO CAC
                            where OFI.EMPRESA = CAC.EMPRESA
                               and OFI.REVENDA = CAC.REVENDA
                               and OFI.CONTATO = CAC.CONTATO
                               and OFI.SITUACAO not in (8)
                               and OFI.DTA_AGENDAMENTO is not null
                               and coalesce(CAC.OS_CONTINUACAO, 'N') = 'N'
                               and OFI.STATUS = 'NC'
                               and OFI.EMPRESA = {request.CodigoEmpresa}
                               and OFI.REVENDA {queryRevenda}
                               and OFI.CONTATO not in (select OS.CONTATO
                                                         from OFI_ORDEM_SERVICO OS
                                                        where OFI.EMPRESA = OS.EMPRESA
                                                          and OFI.REVENDA = OS.REVENDA
                                                          and OFI.CONTATO = OS.CONTATO
                                                      )
                               and OFI.DTA_AGENDAMENTO between { CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiroDia().PrimeiraHora().ToOADate()), bancoDados) }
                                                           and { CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.UltimoDia().UltimaHora().ToOADate()), bancoDados) }
                               and CAC.USUARIO_ABRIU = {request.CodigoUsuarioAbriuContato}
                             order by Periodo ";

            // Each row carries a Periodo label and its Agendamentos count. The label strings here
            // must match the literals in the union text exactly, case included.
            List<AgendaOperadorResponseLinha> Dados = DbContext.ObterLista<AgendaOperadorResponseLinha>(this.sql, request);

            // The loop writes into response.Ativo and the other groups without creating them, so
            // those objects must already exist once AgendaOperadorResponse is constructed.
            AgendaOperadorResponse response = new AgendaOperadorResponse();

            // Comparecidos uses += to add its two sources. For example, ComparecidosD1 = 3 and
            // ComparecidosD2 = 5 give Comparecidos.Dia = 8. Every other group takes its single row
            // with =. A label not listed here is ignored.
            foreach (AgendaOperadorResponseLinha linha in Dados)
            {
                if (linha.Periodo == "AtivoD")
                    response.Ativo.Dia = linha.Agendamentos;
                else if (linha.Periodo == "AtivoM")
                    response.Ativo.Mes = linha.Agendamentos;
                else if (linha.Periodo == "ComparecidosD1" || linha.Periodo == "ComparecidosD2")
                    response.Comparecidos.Dia += linha.Agendamentos;
                else if (linha.Periodo == "ComparecidosM1" || linha.Periodo == "ComparecidosM2")
                    response.Comparecidos.Mes += linha.Agendamentos;
                else if (linha.Periodo == "NaoComparecidosD")
                    response.NaoComparecidos.Dia = linha.Agendamentos;
                else if (linha.Periodo == "NaoComparecidosM")
                    response.NaoComparecidos.Mes = linha.Agendamentos;
                else if (linha.Periodo == "ReceptivoD")
                    response.Receptivo.Dia = linha.Agendamentos;
                else if (linha.Periodo == "ReceptivoM")
                    response.Receptivo.Mes = linha.Agendamentos;
            }

            return response;
        }

        /// <summary>
        /// Returns the tail of the NaoComparecidos list query: the extra columns, FROM, WHERE and
        /// order by. The text does not begin with 'select', so it only runs when appended to
        /// SqlComum(), as ConsultarContatos does. Rows are contacts with LEMBRAR 3 and ORIGEM 'M',
        /// outside SITUACAO 'F', and forwarded to CodigoUsuarioAbriuContato.
        /// </summary>
        public string SqlNaoComparecidos(ConsultarContatosRequest request)
        {
            // Resets queryRevenda for this call, using the same single-or-list rule as
            // RetornaSumarioContatos, so the list covers the same revendas as its count.
            queryRevenda = $" = {request.CodigoRevenda}";

            if (!String.IsNullOrEmpty(request.CodigosRevendasSelecionados))
            {
                queryRevenda = " IN (" + SomenteCodigos(request.CodigosRevendasSelecionados) + ") ";
            }

            // Contact details prefer the principal user's client record. The first subquery finds
            // the OFI_FICHA_PROPRIETARIO_USUARIO row with PRINCIPAL 'S' for this client and
            // chassis, and reads the FAT_CLIENTE row of its CLIENTE_USUARIO. coalesce falls back
            // to CAC.CLIENTE's own row when that yields null. Each of these scalar subqueries has
            // to return at most one row, or the database rejects the query. Phone and cellphone
            // join area code and number with CONCAT on 'SQLSERVER' and with || otherwise.
            SqlReturn = $@" coalesce((select CLI.E_MAIL_CASA
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                        and FICHA.CLIENTE = CAC.CLIENTE
                                        and FICHA.CHASSI = CAC.CHASSI
                                        and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select CLI.E_MAIL_CASA
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as EmailPessoal,
                            coalesce((select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_TELEFONE, CLI.TELEFONE)" : "CLI.DDD_TELEFONE || CLI.TELEFONE")}
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                         and FICHA.CLIENTE = CAC.CLIENTE
                                         and FICHA.CHASSI = CAC.CHASSI
                                         and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_TELEFONE, CLI.TELEFONE)" : "CLI.DDD_TELEFONE || CLI.TELEFONE")}
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as TelefoneCliente,
                            coalesce((select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_CELULAR, CLI.CELULAR)" : "CLI.DDD_CELULAR || CLI.CELULAR")}
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                         and FICHA.CLIENTE = CAC.CLIENTE
                                         and FICHA.CHASSI = CAC.CHASSI
                                         and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_CELULAR, CLI.CELULAR)" : "CLI.DDD_CELULAR || CLI.CELULAR")}
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as CelularCliente,
                            (select MOD.DES_MODELO
                               from VEI_MODELO MOD
                              where MOD.EMPRESA = FI.EMPRESA
                                and MOD.MODELO = FI.MODELO
                            ) as DescricaoModelo,
                            {(bancoDados == "SQLSERVER" ? "CONCAT(FI.ANO_FABRICACAO, '/', FI.ANO_MODELO)" : "FI.ANO_FABRICACAO || '/' || FI.ANO_MODELO")} as anoFabricacaoModelo,
                            coalesce((select 'SIM'
                                        from FAT_CLIENTE C
                                       where C.CLIENTE = CAC.CLIENTE
                                         and C.CATEGORIA = (select CAT.CATEGORIA
                                                              from FAT_CATEGORIA_CLIENTE CAT
                                                             where CAT.CATEGORIA = C.CATEGORIA
                                                               and CAT.FROTISTA = 'S'
                                                           )
                                     ),
                                     'NÃO'
                                    ) as Frotista,
                            case when CAC.CAMPANHA is null
                                 then 'NÃO'
                                 else 'SIM'
                             end as Campanha,
                            case coalesce((select CLI.PROCON 
                                             from FAT_CLIENTE CLI,
                                                  OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                            where FICHA.PRINCIPAL = 'S'
                                              and FICHA.CLIENTE = CAC.CLIENTE
                                              and FICHA.CHASSI = CAC.CHASSI
                                              and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                          ),
                                          (select CLI.PROCON
                                             from FAT_CLIENTE CLI
                                            where CLI.CLIENTE = CAC.CLIENTE
                                          )
                                         ) when 'S'
                                           then 'SIM'
                                           else 'NÃO'
                            end as Procon,
                            case when CAC.CHASSI is not null then (select min(T.DTA_AGENDAMENTO)
                                                                     from OFI_ATENDIMENTO T
                                                                    where T.CHASSI = CAC.CHASSI
                                                                      and T.SITUACAO not in (8)
                                                                      and T.DTA_AGENDAMENTO >= {CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados)}
                                                                      and T.SITUACAO_AGENDAMENTO is null
                                                                  ) else null end as PrimeiraDataAgendamento,
                            case when coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) < {CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados)}
                            then 'A' else 'D' end as StatusDataContato,
                            (select count(*)
                               from CAC_PROVIDENCIA PROV
                              where PROV.EMPRESA = CAC.EMPRESA
                                and PROV.REVENDA = CAC.REVENDA
                                and PROV.CONTATO = CAC.CONTATO
                            ) as Providencias,
                            (select VF.DES_FAMILIA
                              from VEI_FAMILIA VF,
                                   VEI_MODELO VM
                             where VM.EMPRESA = FI.EMPRESA
                               and VM.MODELO = FI.MODELO
                               and VF.FAMILIA = VM.FAMILIA
                               and VF.EMPRESA = VM.EMPRESA
                            ) as DescricaoFamiliaVeiculo,
                            (select MAX(A.DTA_REALIZACAO)
                               from OFI_FICHA_PERIODICOS A
                              where A.CHASSI = FI.CHASSI
                                and A.KILOMETRAGEM = (select max(C.KILOMETRAGEM)
                                                        from OFI_FICHA_PERIODICOS C
                                                       where C.CHASSI = A.CHASSI
                                                         and C.STATUS = 'R'
                                                     )
                            ) as DataRealizacaoUltimoServico
                       from GER_USUARIO GUR,
                            CAC_CONTATO CAC left join OFI_FICHA_SEGUIMENTO FI on (CAC.CHASSI = FI.CHASSI)
                                            left join OFI_REVISAO_SERVICO ORS on (CAC.TIPO_REVISAO_SERVICO = ORS.TIPO_REVISAO_SERVICO)
                      where CAC.EMPRESA = {request.CodigoEmpresa}
                       and CAC.REVENDA {queryRevenda}
                       and CAC.SITUACAO <> 'F'
                       and CAC.USUARIO_ENCAMINHADO = GUR.USUARIO
                       and CAC.LEMBRAR = 3
                       and CAC.ORIGEM = 'M'
                       and CAC.USUARIO_ENCAMINHADO = {request.CodigoUsuarioAbriuContato} ";


            // The optional cut-off is appended before the order by. Anything added here has to
            // stay ahead of the order by appended next, or the statement becomes invalid.
            if (!request.ExibirAgendamentosFuturos)
            {
                // Keeps the list in step with the NaoComparecidos count, which appends the same
                // clause using the same DataHoraPSql call.
                SqlReturn += $" and coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) <= " + CNPUtils.DataHoraPSql(request.DataProcessamento, bancoDados) + " ";
            }

            // Sorts the earliest next contact first, using DTA_NOVO_CONTATO when set and
            // DTA_CONTATO otherwise. Rows with equal dates come back in no fixed order.
            SqlReturn += " order by coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) ";

            return SqlReturn;
        }

        /// <summary>
        /// Same shape as SqlNaoComparecidos with LEMBRAR = 2. Keep it in step with the Lembrar case
        /// of RetornaSumarioContatos, because the count and the list are built separately.
        /// </summary>
        public string SqlLembrar(ConsultarContatosRequest request)
        {
            // Resets queryRevenda for this call. This builder does not depend on anything left
            // over from a previous call except the bancoDados tag.
            queryRevenda = $" = {request.CodigoRevenda}";

            if (!String.IsNullOrEmpty(request.CodigosRevendasSelecionados))
            {
                queryRevenda = " IN (" + SomenteCodigos(request.CodigosRevendasSelecionados) + ") ";
            }

            // Frotista is 'SIM' when the client's FAT_CATEGORIA_CLIENTE row has FROTISTA 'S', and
            // 'NÃO' when the inner subquery finds nothing. Procon reads PROCON with the same
            // principal-user-then-client fallback and gives 'SIM' only for 'S'; a null or any
            // other value gives 'NÃO'. Campanha is 'SIM' whenever CAC.CAMPANHA is not null.
            SqlReturn = $@" coalesce((select CLI.E_MAIL_CASA
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                         and FICHA.CLIENTE = CAC.CLIENTE
                                         and FICHA.CHASSI = CAC.CHASSI
                                         and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select CLI.E_MAIL_CASA
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as EmailPessoal,
                            coalesce((select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_TELEFONE, CLI.TELEFONE)" : "CLI.DDD_TELEFONE || CLI.TELEFONE")}
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                         and FICHA.CLIENTE = CAC.CLIENTE
                                         and FICHA.CHASSI = CAC.CHASSI
                                         and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_TELEFONE, CLI.TELEFONE)" : "CLI.DDD_TELEFONE || CLI.TELEFONE")}
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as TelefoneCliente,
                            coalesce((select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_CELULAR, CLI.CELULAR)" : "CLI.DDD_CELULAR || CLI.CELULAR")}
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                         and FICHA.CLIENTE = CAC.CLIENTE
                                         and FICHA.CHASSI = CAC.CHASSI
                                         and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_CELULAR, CLI.CELULAR)" : "CLI.DDD_CELULAR || CLI.CELULAR")}
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as CelularCliente,
                            (select MOD.DES_MODELO
                               from VEI_MODELO MOD
                              where MOD.EMPRESA = FI.EMPRESA
                                and MOD.MODELO = FI.MODELO
                            ) as DescricaoModelo,
                            {(bancoDados == "SQLSERVER" ? "CONCAT(FI.ANO_FABRICACAO, '/', FI.ANO_MODELO)" : "FI.ANO_FABRICACAO || '/' || FI.ANO_MODELO")} as AnoFabricacaoModelo,
                            coalesce((select 'SIM'
                                        from FAT_CLIENTE C
                                       where C.CLIENTE = CAC.CLIENTE
                                         and C.CATEGORIA = (select CAT.CATEGORIA
                                                              from FAT_CATEGORIA_CLIENTE CAT
                                                             where CAT.CATEGORIA = C.CATEGORIA
                                                               and CAT.FROTISTA = 'S'
                                                           )
                                     ),
                                     'NÃO'
                                    ) as Frotista,
                            case when CAC.CAMPANHA is null
                                 then 'NÃO'
                                 else 'SIM'
                             end as Campanha,
                            case coalesce((select CLI.PROCON 
                                             from FAT_CLIENTE CLI,
                                                  OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                            where FICHA.PRINCIPAL = 'S'
                                              and FICHA.CLIENTE = CAC.CLIENTE
                                              and FICHA.CHASSI = CAC.CHASSI
                                              and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                          ),
                                          (select CLI.PROCON
                                             from FAT_CLIENTE CLI
                                            where CLI.CLIENTE = CAC.CLIENTE
                                          )
                                         ) when 'S'
                                           then 'SIM'
                                           else 'NÃO'
                            end as Procon,
                            case when CAC.CHASSI is not null then (select min(T.DTA_AGENDAMENTO)
                                                                     from OFI_ATENDIMENTO T
                                                                    where T.CHASSI = CAC.CHASSI
                                                                      and T.SITUACAO not in (8)
                                                                      and T.DTA_AGENDAMENTO >= {CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados)}
                                                                      and T.SITUACAO_AGENDAMENTO is null
                                                                  ) else null end as PrimeiraDataAgendamento,
                            case when coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) < {CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados)}
                              then 'A'
                              else 'D'
                            end as StatusDataContato,
                            (select count(*)
                               from CAC_PROVIDENCIA PROV
                              where PROV.EMPRESA = CAC.EMPRESA
                                and PROV.REVENDA = CAC.REVENDA
                                and PROV.CONTATO = CAC.CONTATO
                            ) as Providencias,
                            (select VF.DES_FAMILIA
                               from VEI_FAMILIA VF,
                                    VEI_MODELO VM
                              where VM.EMPRESA = FI.EMPRESA
                                and VM.MODELO = FI.MODELO
                                and VF.FAMILIA = VM.FAMILIA
                                and VF.EMPRESA = VM.EMPRESA
                            ) as DescricaoFamiliaVeiculo,
                            (select MAX(A.DTA_REALIZACAO)
                               from OFI_FICHA_PERIODICOS A
                              where A.CHASSI = FI.CHASSI
                                and A.KILOMETRAGEM = (select max(C.KILOMETRAGEM)
                                                        from OFI_FICHA_PERIODICOS C
                                                       where C.CHASSI = A.CHASSI
                                                         and C.STATUS = 'R'
                                                     )
                            ) as DataRealizacaoUltimoServico
                       from GER_USUARIO GUR,
                            CAC_CONTATO CAC left join OFI_FICHA_SEGUIMENTO FI on (CAC.CHASSI = FI.CHASSI)
                                            left join OFI_REVISAO_SERVICO ORS on (CAC.TIPO_REVISAO_SERVICO = ORS.TIPO_REVISAO_SERVICO)
                      where CAC.EMPRESA = {request.CodigoEmpresa}
                        and CAC.REVENDA {queryRevenda}
                        and CAC.SITUACAO <> 'F'
                        and CAC.USUARIO_ENCAMINHADO = GUR.USUARIO
                        and CAC.LEMBRAR = 2
                        and CAC.ORIGEM = 'M'
                        and CAC.USUARIO_ENCAMINHADO = {request.CodigoUsuarioAbriuContato} ";


            // The same optional cut-off as the Lembrar count, placed before the order by.
            if (!request.ExibirAgendamentosFuturos)
            {
                SqlReturn += $" and coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) <= " + CNPUtils.DataHoraPSql(request.DataProcessamento, bancoDados) + " ";
            }

            // Orders by the same next-contact expression that the cut-off tests, so the last row
            // shown is the latest contact still due.
            SqlReturn += " order by coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) ";

            return SqlReturn;
        }

        /// <summary>
        /// Same shape as SqlNaoComparecidos with LEMBRAR = 1, matching the PreAgendado case of
        /// RetornaSumarioContatos.
        /// </summary>
        public string SqlPreAgendado(ConsultarContatosRequest request)
        {
            // Resets queryRevenda for this call, using the same single-or-list rule as the other
            // builders.
            queryRevenda = $" = {request.CodigoRevenda}";

            if (!String.IsNullOrEmpty(request.CodigosRevendasSelecionados))
            {
                queryRevenda = " IN (" + SomenteCodigos(request.CodigosRevendasSelecionados) + ") ";
            }

            // PrimeiraDataAgendamento is the earliest DTA_AGENDAMENTO for the contact's chassis
            // across all attendances, not only those for this contact. It requires SITUACAO other
            // than 8, a null SITUACAO_AGENDAMENTO, and a date on or after DataProcessamento's
            // PrimeiraHora. When CAC.CHASSI is null, the case returns null without running the
            // subquery.
            SqlReturn = $@" coalesce((select CLI.E_MAIL_CASA
                                       from FAT_CLIENTE CLI,
                                            OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                      where FICHA.PRINCIPAL = 'S'
                                        and FICHA.CLIENTE = CAC.CLIENTE
                                        and FICHA.CHASSI = CAC.CHASSI
                                        and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                    ),
                                    (select CLI.E_MAIL_CASA
                                       from FAT_CLIENTE CLI
                                      where CLI.CLIENTE = CAC.CLIENTE
                                    )
                                   ) as EmailPessoal,
                           coalesce((select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_TELEFONE, CLI.TELEFONE)" : "CLI.DDD_TELEFONE || CLI.TELEFONE")}
                                       from FAT_CLIENTE CLI,
                                            OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                      where FICHA.PRINCIPAL = 'S'
                                        and FICHA.CLIENTE = CAC.CLIENTE
                                        and FICHA.CHASSI = CAC.CHASSI
                                        and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                    ),
                                    (select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_TELEFONE, CLI.TELEFONE)" : "CLI.DDD_TELEFONE || CLI.TELEFONE")}
                                       from FAT_CLIENTE CLI
                                      where CLI.CLIENTE = CAC.CLIENTE
                                    )
                                   ) as TelefoneCliente,
                           coalesce((select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_CELULAR, CLI.CELULAR)" : "CLI.DDD_CELULAR || CLI.CELULAR")}
                                       from FAT_CLIENTE CLI,
                                            OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                      where FICHA.PRINCIPAL = 'S'
                                        and FICHA.CLIENTE = CAC.CLIENTE
                                        and FICHA.CHASSI = CAC.CHASSI
                                        and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                    ),
                                    (select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_CELULAR, CLI.CELULAR)" : "CLI.DDD_CELULAR || CLI.CELULAR")}
                                       from FAT_CLIENTE CLI
                                      where CLI.CLIENTE = CAC.CLIENTE
                                    )
                                   ) as CelularCliente,
                           (select MOD.DES_MODELO
                              from VEI_MODELO MOD
                             where MOD.EMPRESA = FI.EMPRESA
                               and MOD.MODELO = FI.MODELO
                           ) as DescricaoModelo,
                           {(bancoDados == "SQLSERVER" ? "CONCAT(FI.ANO_FABRICACAO, '/', FI.ANO_MODELO)" : "FI.ANO_FABRICACAO || '/' || FI.ANO_MODELO")} as AnoFabricacaoModelo,
                           coalesce((select 'SIM'
                                       from FAT_CLIENTE C
                                      where C.CLIENTE = CAC.CLIENTE
                                        and C.CATEGORIA = (select CAT.CATEGORIA
                                                             from FAT_CATEGORIA_CLIENTE CAT
                                                            where CAT.CATEGORIA = C.CATEGORIA
                                                              and CAT.FROTISTA = 'S'
                                                          )
                                    ),
                                    'NÃO'
                                   ) as Frotista,
                           case when CAC.CAMPANHA is null
                                then 'NÃO'
                                else 'SIM'
                            end as Campanha,
                           case coalesce((select CLI.PROCON 
                                            from FAT_CLIENTE CLI,
                                                 OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                           where FICHA.PRINCIPAL = 'S'
                                             and FICHA.CLIENTE = CAC.CLIENTE
                                             and FICHA.CHASSI = CAC.CHASSI
                                             and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                         ),
                                         (select CLI.PROCON
                                            from FAT_CLIENTE CLI
                                           where CLI.CLIENTE = CAC.CLIENTE
                                         )
                                        ) when 'S'
                                          then 'SIM'
                                          else 'NÃO'
                           end as Procon,
                           case when CAC.CHASSI is not null then (select min(T.DTA_AGENDAMENTO)
                                                                    from OFI_ATENDIMENTO T
                                                                   where T.CHASSI = CAC.CHASSI
                                                                     and T.SITUACAO not in (8)
                                                                     and T.DTA_AGENDAMENTO >= {CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados)}
                                                                     and T.SITUACAO_AGENDAMENTO is null
                                                                 ) else null end as PrimeiraDataAgendamento,
                           case when coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) < {CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados)}
                             then 'A'
                             else 'D'
                           end as StatusDataContato,
                           (select count(*)
                              from CAC_PROVIDENCIA PROV
                             where PROV.EMPRESA = CAC.EMPRESA
                               and PROV.REVENDA = CAC.REVENDA
                               and PROV.CONTATO = CAC.CONTATO
                           ) as Providencias,
                           (select VF.DES_FAMILIA
                              from VEI_FAMILIA VF,
                                   VEI_MODELO VM
                             where VM.EMPRESA = FI.EMPRESA
                               and VM.MODELO = FI.MODELO
                               and VF.FAMILIA = VM.FAMILIA
                               and VF.EMPRESA = VM.EMPRESA
                           ) as DescricaoFamiliaVeiculo,
                            (select MAX(A.DTA_REALIZACAO)
                              from OFI_FICHA_PERIODICOS A
                             where A.CHASSI = FI.CHASSI
                               and A.KILOMETRAGEM = (select max(C.KILOMETRAGEM)
                                                       from OFI_FICHA_PERIODICOS C
                                                      where C.CHASSI = A.CHASSI
                                                        and C.STATUS = 'R'
                                                    )
                           ) as DataRealizacaoUltimoServico
                      from GER_USUARIO GUR,
                           CAC_CONTATO CAC left join OFI_FICHA_SEGUIMENTO FI on (CAC.CHASSI = FI.CHASSI)
                                           left join OFI_REVISAO_SERVICO ORS on (CAC.TIPO_REVISAO_SERVICO = ORS.TIPO_REVISAO_SERVICO)
                     where CAC.EMPRESA = {request.CodigoEmpresa}
                       and CAC.REVENDA {queryRevenda}
                       and CAC.SITUACAO <> 'F'
                       and CAC.USUARIO_ENCAMINHADO = GUR.USUARIO
                       and CAC.LEMBRAR = 1
                       and CAC.ORIGEM = 'M'
                       and CAC.USUARIO_ENCAMINHADO = {request.CodigoUsuarioAbriuContato} ";

            // Optional cut-off, the same as in the PreAgendado count. It is left out when
            // ExibirAgendamentosFuturos is true.
            if (!request.ExibirAgendamentosFuturos)
            {
                SqlReturn += $" and coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) <= " + CNPUtils.DataHoraPSql(request.DataProcessamento, bancoDados) + " ";
            }

            // Earliest next contact first, the same ordering as the other LEMBRAR queues.
            SqlReturn += " order by coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) ";

            return SqlReturn;
        }

        /// <summary>
        /// Lists ORIGEM 'K' contacts with LEMBRAR outside 1 to 3, using the same columns as
        /// SqlNaoComparecidos, and matches the AtualizarKM count. Contacts whose LEMBRAR is null
        /// are not listed, because the 'not in' test is unknown for them.
        /// </summary>
        public string SqlAtualizarKM(ConsultarContatosRequest request)
        {
            // Resets queryRevenda for this call, using the same single-or-list rule as the other
            // builders.
            queryRevenda = $" = {request.CodigoRevenda}";

            if (!String.IsNullOrEmpty(request.CodigosRevendasSelecionados))
            {
                queryRevenda = " IN (" + SomenteCodigos(request.CodigosRevendasSelecionados) + ") ";
            }

            // StatusDataContato is 'A' when the next contact date falls before DataProcessamento's
            // PrimeiraHora. It is 'D' otherwise, including dates later on that same processing
            // day. When both dates are null the comparison is unknown, which also yields 'D'.
            // Providencias counts the contact's CAC_PROVIDENCIA rows and is 0 when there are none.
            SqlReturn = $@" coalesce((select CLI.E_MAIL_CASA
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                         and FICHA.CLIENTE = CAC.CLIENTE
                                         and FICHA.CHASSI = CAC.CHASSI
                                         and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select CLI.E_MAIL_CASA
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as EmailPessoal,
                            coalesce((select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_TELEFONE, CLI.TELEFONE)" : "CLI.DDD_TELEFONE || CLI.TELEFONE")}
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                         and FICHA.CLIENTE = CAC.CLIENTE
                                         and FICHA.CHASSI = CAC.CHASSI
                                         and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_TELEFONE, CLI.TELEFONE)" : "CLI.DDD_TELEFONE || CLI.TELEFONE")}
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as TelefoneCliente,
                            coalesce((select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_CELULAR, CLI.CELULAR)" : "CLI.DDD_CELULAR || CLI.CELULAR")}
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                         and FICHA.CLIENTE = CAC.CLIENTE
                                         and FICHA.CHASSI = CAC.CHASSI
                                         and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_CELULAR, CLI.CELULAR)" : "CLI.DDD_CELULAR || CLI.CELULAR")}
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as CelularCliente,
                            (select MOD.DES_MODELO
                               from VEI_MODELO MOD
                              where MOD.EMPRESA = FI.EMPRESA
                                and MOD.MODELO = FI.MODELO
                            ) as DescricaoModelo,
                            {(bancoDados == "SQLSERVER" ? "CONCAT(FI.ANO_FABRICACAO, '/', FI.ANO_MODELO)" : "FI.ANO_FABRICACAO || '/' || FI.ANO_MODELO")} as AnoFabricacaoModelo,
                            coalesce((select 'SIM'
                                        from FAT_CLIENTE C
                                       where C.CLIENTE = CAC.CLIENTE
                                         and C.CATEGORIA = (select CAT.CATEGORIA
                                                              from FAT_CATEGORIA_CLIENTE CAT
                                                             where CAT.CATEGORIA = C.CATEGORIA
                                                               and CAT.FROTISTA = 'S'
                                                           )
                                     ),
                                     'NÃO'
                                    ) as Frotista,
                            case when CAC.CAMPANHA is null
                                 then 'NÃO'
                                 else 'SIM'
                             end as Campanha,
                            case coalesce((select CLI.PROCON 
                                             from FAT_CLIENTE CLI,
                                                  OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                            where FICHA.PRINCIPAL = 'S'
                                              and FICHA.CLIENTE = CAC.CLIENTE
                                              and FICHA.CHASSI = CAC.CHASSI
                                              and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                          ),
                                          (select CLI.PROCON
                                             from FAT_CLIENTE CLI
                                            where CLI.CLIENTE = CAC.CLIENTE
                                          )
                                         ) when 'S'
                                           then 'SIM'
                                           else 'NÃO'
                            end as Procon,
                            case when CAC.CHASSI is not null then (select min(T.DTA_AGENDAMENTO)
                                                                     from OFI_ATENDIMENTO T
                                                                    where T.CHASSI = CAC.CHASSI
                                                                      and T.SITUACAO not in (8)
                                                                      and T.DTA_AGENDAMENTO >= {CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados)}
                                                                      and T.SITUACAO_AGENDAMENTO is null
                                                                  ) else null end as PrimeiraDataAgendamento,
                            case when coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) < {CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados)}
                              then 'A'
                              else 'D'
                            end as StatusDataContato,                                     
                            (select count(*)
                               from CAC_PROVIDENCIA PROV
                              where PROV.EMPRESA = CAC.EMPRESA
                                and PROV.REVENDA = CAC.REVENDA
                                and PROV.CONTATO = CAC.CONTATO
                            ) as Providencias,
                            (select VF.DES_FAMILIA
                               from VEI_FAMILIA VF,
                                    VEI_MODELO VM
                              where VM.EMPRESA = FI.EMPRESA
                                and VM.MODELO = FI.MODELO
                                and VF.FAMILIA = VM.FAMILIA
                                and VF.EMPRESA = VM.EMPRESA
                            ) as DescricaoFamiliaVeiculo,
                            (select MAX(A.DTA_REALIZACAO)
                               from OFI_FICHA_PERIODICOS A
                              where A.CHASSI = FI.CHASSI
                                and A.KILOMETRAGEM = (select max(C.KILOMETRAGEM)
                                                        from OFI_FICHA_PERIODICOS C
                                                       where C.CHASSI = A.CHASSI
                                                         and C.STATUS = 'R'
                                                     )
                            ) as DataRealizacaoUltimoServico
                       from GER_USUARIO GUR,
                            CAC_CONTATO CAC left join OFI_FICHA_SEGUIMENTO FI on (CAC.CHASSI = FI.CHASSI)
                                            left join OFI_REVISAO_SERVICO ORS on (CAC.TIPO_REVISAO_SERVICO = ORS.TIPO_REVISAO_SERVICO)
                      where CAC.EMPRESA = {request.CodigoEmpresa}
                        and CAC.REVENDA {queryRevenda}
                        and CAC.SITUACAO <> 'F'
                        and CAC.USUARIO_ENCAMINHADO = GUR.USUARIO
                        and CAC.LEMBRAR not in (1,2,3)
                        and CAC.ORIGEM = 'K' 
                        and CAC.USUARIO_ENCAMINHADO = {request.CodigoUsuarioAbriuContato} ";

            // Optional cut-off, the same as in the AtualizarKM count, added before the order by.
            if (!request.ExibirAgendamentosFuturos)
            {
                SqlReturn += $" and coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) <= " + CNPUtils.DataHoraPSql(request.DataProcessamento, bancoDados) + " ";
            }

            // Sorts the earliest next contact first.
            SqlReturn += " order by coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) ";

            return SqlReturn;
        }

        /// <summary>
        /// Lists the Diario queue: contacts with no campaign, ATIVO_PASSIVO 'A', ORIGEM outside 'K'
        /// and 'N', LEMBRAR outside 1 to 3, and no attendance other than SITUACAO 8. Beyond the
        /// shared columns it adds CodigoLeadContato from LANRERIA_LEAD_CONTATO, which expects at
        /// most one lead row per contact, and CodigoTipoRevisaoServico. It also adds DataSugerida,
        /// which is DateTime.Now on the application server formatted by DataPSql, not
        /// DataProcessamento.
        /// </summary>
        public string SqlDiario(ConsultarContatosRequest request)
        {
            // Resets queryRevenda for this call. Marca, by contrast, is not set here and comes
            // from the calling method.
            queryRevenda = $" = {request.CodigoRevenda}";

            if (!String.IsNullOrEmpty(request.CodigosRevendasSelecionados))
            {
                queryRevenda = " IN (" + SomenteCodigos(request.CodigosRevendasSelecionados) + ") ";
            }

            // DataRealizacaoUltimoServico first finds the highest KILOMETRAGEM among the chassis's
            // OFI_FICHA_PERIODICOS rows with STATUS 'R'. It then takes the latest DTA_REALIZACAO
            // among rows at that mileage. The outer query does not filter on STATUS, so any row at
            // that mileage counts. If no row has STATUS 'R', the inner max is null and the column
            // is null.
            SqlReturn = $@" coalesce((select CLI.E_MAIL_CASA
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                         and FICHA.CLIENTE = CAC.CLIENTE
                                         and FICHA.CHASSI = CAC.CHASSI
                                         and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select CLI.E_MAIL_CASA
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as EmailPessoal,
                            coalesce((select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_TELEFONE, CLI.TELEFONE)" : "CLI.DDD_TELEFONE || CLI.TELEFONE")}
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                         and FICHA.CLIENTE = CAC.CLIENTE
                                         and FICHA.CHASSI = CAC.CHASSI
                                         and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_TELEFONE, CLI.TELEFONE)" : "CLI.DDD_TELEFONE || CLI.TELEFONE")}
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as TelefoneCliente,
                            coalesce((select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_CELULAR, CLI.CELULAR)" : "CLI.DDD_CELULAR || CLI.CELULAR")}
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                         and FICHA.CLIENTE = CAC.CLIENTE
                                         and FICHA.CHASSI = CAC.CHASSI
                                         and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_CELULAR, CLI.CELULAR)" : "CLI.DDD_CELULAR || CLI.CELULAR")}
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as CelularCliente,
                            (select MOD.DES_MODELO
                               from VEI_MODELO MOD
                              where MOD.EMPRESA = FI.EMPRESA
                                and MOD.MODELO = FI.MODELO
                            ) as DescricaoModelo,
                            {(bancoDados == "SQLSERVER" ? "CONCAT(FI.ANO_FABRICACAO, '/', FI.ANO_MODELO)" : "FI.ANO_FABRICACAO || '/' || FI.ANO_MODELO")} as AnoFabricacaoModelo,
                            coalesce((select 'SIM'
                                        from FAT_CLIENTE C
                                       where C.CLIENTE = CAC.CLIENTE
                                         and C.CATEGORIA = (select CAT.CATEGORIA
                                                              from FAT_CATEGORIA_CLIENTE CAT
                                                             where CAT.CATEGORIA = C.CATEGORIA
                                                               and CAT.FROTISTA = 'S'
                                                           )
                                     ),
                                     'NÃO'
                                    ) as Frotista,
                            case when CAC.CAMPANHA is null
                                 then 'NÃO'
                                 else 'SIM'
                             end as Campanha,
                            case coalesce((select CLI.PROCON 
                                             from FAT_CLIENTE CLI,
                                                  OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                            where FICHA.PRINCIPAL = 'S'
                                              and FICHA.CLIENTE = CAC.CLIENTE
                                              and FICHA.CHASSI = CAC.CHASSI
                                              and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                          ),
                                          (select CLI.PROCON
                                             from FAT_CLIENTE CLI
                                            where CLI.CLIENTE = CAC.CLIENTE
                                          )
                                         ) when 'S'
                                           then 'SIM'
                                           else 'NÃO'
                            end as Procon,
                            case when CAC.CHASSI is not null then (select min(T.DTA_AGENDAMENTO)
                                                                     from OFI_ATENDIMENTO T
                                                                    where T.CHASSI = CAC.CHASSI
                                                                      and T.SITUACAO not in (8)
                                                                      and T.DTA_AGENDAMENTO >= {CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados)}
                                                                      and T.SITUACAO_AGENDAMENTO is null
                                                                  ) else null end as PrimeiraDataAgendamento,
                            case when coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) < {CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados)}
                              then 'A'
                              else 'D'
                            end as StatusDataContato,
                            (select count(*)
                               from CAC_PROVIDENCIA PROV
                              where PROV.EMPRESA = CAC.EMPRESA
                                and PROV.REVENDA = CAC.REVENDA
                                and PROV.CONTATO = CAC.CONTATO
                            ) as Providencias,
                            (select VF.DES_FAMILIA
                               from VEI_FAMILIA VF,
                                    VEI_MODELO VM
                              where VM.EMPRESA = FI.EMPRESA
                                and VM.MODELO = FI.MODELO
                                and VF.FAMILIA = VM.FAMILIA
                                and VF.EMPRESA = VM.EMPRESA
                            ) as DescricaoFamiliaVeiculo,
                            (select MAX(A.DTA_REALIZACAO)
                               from OFI_FICHA_PERIODICOS A
                              where A.CHASSI = FI.CHASSI
                                and A.KILOMETRAGEM = (select max(C.KILOMETRAGEM)
                                                        from OFI_FICHA_PERIODICOS C
                                                       where C.CHASSI = A.CHASSI
                                                         and C.STATUS = 'R'
                                                     )
                            ) as DataRealizacaoUltimoServico,
                            (select FLC.ID_LEAD_LANRERIA
                              from LANRERIA_LEAD_CONTATO FLC
                             where FLC.EMPRESA = CAC.EMPRESA
                               and FLC.REVENDA = CAC.REVENDA
                               and FLC.CONTATO = CAC.CONTATO
                            ) as CodigoLeadContato,
                            CAC.TIPO_REVISAO_SERVICO as CodigoTipoRevisaoServico,
                            {CNPUtils.DataPSql(DateTime.Now, bancoDados)} as DataSugerida
                       from GER_USUARIO GUR,
                            CAC_CONTATO CAC left join OFI_FICHA_SEGUIMENTO FI on (CAC.CHASSI = FI.CHASSI)
                                            left join OFI_REVISAO_SERVICO ORS on (CAC.TIPO_REVISAO_SERVICO = ORS.TIPO_REVISAO_SERVICO)
                      where CAC.EMPRESA = {request.CodigoEmpresa}
                        and CAC.REVENDA {queryRevenda}
                        and CAC.CAMPANHA is null
                        and CAC.SITUACAO <> 'F'
                        and CAC.ATIVO_PASSIVO = 'A'
                        and CAC.ORIGEM not in ('K','N')
                        and CAC.USUARIO_ENCAMINHADO = GUR.USUARIO
                        and CAC.LEMBRAR not in (1,2,3)
                        and not exists (select OFI.CONTATO
                                          from OFI_ATENDIMENTO OFI
                                         where OFI.EMPRESA = CAC.EMPRESA
                                           and OFI.REVENDA = CAC.REVENDA
                                           and OFI.CONTATO = CAC.CONTATO
                                           and OFI.SITUACAO not in (8)
                                       )
                        and CAC.USUARIO_ENCAMINHADO = {request.CodigoUsuarioAbriuContato} ";

            // Must match the brand filter in the Diario count. Marca here is the value
            // ConsultarContatos loaded just before calling this method, so the brand belongs to
            // CodigoRevenda even when several revendas are selected.
            if (Marca == "RALRETOR" || Marca == "CHRY" || Marca == "JEEP")
            {
                SqlReturn += " and coalesce(CAC.ORIGEM_INTEGRACAO,'X') <> 'S' ";
            }

            // Optional cut-off, added after the brand clause and before the order by.
            if (!request.ExibirAgendamentosFuturos)
            {
                SqlReturn += $" and coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) <= " + CNPUtils.DataHoraPSql(request.DataProcessamento, bancoDados) + " ";
            }

            // Sorts the earliest next contact first, the same ordering as the other ORIGEM-based
            // queues.
            SqlReturn += " order by coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) ";

            return SqlReturn;
        }

        /// <summary>
        /// Lists contacts with CAMPANHA set, ATIVO_PASSIVO 'A', ORIGEM other than 'K', LEMBRAR
        /// outside 1 to 3, and no attendance other than SITUACAO 8. It matches the Campanhas count
        /// and has no brand filter.
        /// </summary>
        public string SqlCampanhas(ConsultarContatosRequest request)
        {
            // Resets queryRevenda for this call, using the same single-or-list rule as the other
            // builders.
            queryRevenda = $" = {request.CodigoRevenda}";

            if (!String.IsNullOrEmpty(request.CodigosRevendasSelecionados))
            {
                queryRevenda = " IN (" + SomenteCodigos(request.CodigosRevendasSelecionados) + ") ";
            }

            // In this queue Campanha is always 'SIM', since the WHERE requires CAMPANHA to be not
            // null. The column is kept so that every builder returns the same row shape into
            // ConsultarContatosResponse.
            SqlReturn = $@" coalesce((select CLI.E_MAIL_CASA
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                         and FICHA.CLIENTE = CAC.CLIENTE
                                         and FICHA.CHASSI = CAC.CHASSI
                                         and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select CLI.E_MAIL_CASA
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as EmailPessoal,
                            coalesce((select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_TELEFONE, CLI.TELEFONE)" : "CLI.DDD_TELEFONE || CLI.TELEFONE")}
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                         and FICHA.CLIENTE = CAC.CLIENTE
                                         and FICHA.CHASSI = CAC.CHASSI
                                         and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_TELEFONE, CLI.TELEFONE)" : "CLI.DDD_TELEFONE || CLI.TELEFONE")}
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as TelefoneCliente,
                            coalesce((select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_CELULAR, CLI.CELULAR)" : "CLI.DDD_CELULAR || CLI.CELULAR")}
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                         and FICHA.CLIENTE = CAC.CLIENTE
                                         and FICHA.CHASSI = CAC.CHASSI
                                         and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_CELULAR, CLI.CELULAR)" : "CLI.DDD_CELULAR || CLI.CELULAR")}
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as CelularCliente,
                            (select MOD.DES_MODELO
                               from VEI_MODELO MOD
                              where MOD.EMPRESA = FI.EMPRESA
                                and MOD.MODELO = FI.MODELO
                            ) as DescricaoModelo,
                            {(bancoDados == "SQLSERVER" ? "CONCAT(FI.ANO_FABRICACAO, '/', FI.ANO_MODELO)" : "FI.ANO_FABRICACAO || '/' || FI.ANO_MODELO")} as AnoFabricacaoModelo,
                            coalesce((select 'SIM'
                                        from FAT_CLIENTE C
                                       where C.CLIENTE = CAC.CLIENTE
                                         and C.CATEGORIA = (select CAT.CATEGORIA
                                                              from FAT_CATEGORIA_CLIENTE CAT
                                                             where CAT.CATEGORIA = C.CATEGORIA
                                                               and CAT.FROTISTA = 'S'
                                                           )
                                     ),
                                     'NÃO'
                                    ) as Frotista,
                            case when CAC.CAMPANHA is null
                                 then 'NÃO'
                                 else 'SIM'
                             end as Campanha,
                            case coalesce((select CLI.PROCON 
                                             from FAT_CLIENTE CLI,
                                                  OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                            where FICHA.PRINCIPAL = 'S'
                                              and FICHA.CLIENTE = CAC.CLIENTE
                                              and FICHA.CHASSI = CAC.CHASSI
                                              and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                          ),
                                          (select CLI.PROCON
                                             from FAT_CLIENTE CLI
                                            where CLI.CLIENTE = CAC.CLIENTE
                                          )
                                         ) when 'S'
                                           then 'SIM'
                                           else 'NÃO'
                            end as Procon,
                            case when CAC.CHASSI is not null then (select min(T.DTA_AGENDAMENTO)
                                                                     from OFI_ATENDIMENTO T
                                                                    where T.CHASSI = CAC.CHASSI
                                                                      and T.SITUACAO not in (8)
                                                                      and T.DTA_AGENDAMENTO >= {CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados)}
                                                                      and T.SITUACAO_AGENDAMENTO is null
                                                                  ) else null end as PrimeiraDataAgendamento,
                            case when coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) < {CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados)}
                              then 'A'
                              else 'D'
                            end as StatusDataContato,
                            (select count(*)
                               from CAC_PROVIDENCIA PROV
                              where PROV.EMPRESA = CAC.EMPRESA
                                and PROV.REVENDA = CAC.REVENDA
                                and PROV.CONTATO = CAC.CONTATO
                            ) as Providencias,
                            (select VF.DES_FAMILIA
                               from VEI_FAMILIA VF,
                                    VEI_MODELO VM
                              where VM.EMPRESA = FI.EMPRESA
                                and VM.MODELO = FI.MODELO
                                and VF.FAMILIA = VM.FAMILIA
                                and VF.EMPRESA = VM.EMPRESA
                            ) as DescricaoFamiliaVeiculo,
                            (select MAX(A.DTA_REALIZACAO)
                               from OFI_FICHA_PERIODICOS A
                              where A.CHASSI = FI.CHASSI
                                and A.KILOMETRAGEM = (select max(C.KILOMETRAGEM)
                                                        from OFI_FICHA_PERIODICOS C
                                                       where C.CHASSI = A.CHASSI
                                                         and C.STATUS = 'R'
                                                     )
                            ) as DataRealizacaoUltimoServico
                       from GER_USUARIO GUR,
                            CAC_CONTATO CAC left join OFI_FICHA_SEGUIMENTO FI on (CAC.CHASSI = FI.CHASSI)
                                            left join OFI_REVISAO_SERVICO ORS on (CAC.TIPO_REVISAO_SERVICO = ORS.TIPO_REVISAO_SERVICO) 
                      where CAC.EMPRESA = {request.CodigoEmpresa}
                        and CAC.REVENDA {queryRevenda}
                        and CAC.SITUACAO <> 'F'
                        and CAC.ATIVO_PASSIVO = 'A'
                        and CAC.USUARIO_ENCAMINHADO = GUR.USUARIO
                        and CAC.LEMBRAR not in (1,2,3)
                        and CAC.CAMPANHA is not null
                        and CAC.ORIGEM <> 'K'
                        and not exists (select OFI.CONTATO
                                          from OFI_ATENDIMENTO OFI
                                         where OFI.EMPRESA = CAC.EMPRESA
                                           and OFI.REVENDA = CAC.REVENDA
                                           and OFI.CONTATO = CAC.CONTATO
                                           and OFI.SITUACAO not in (8)
                                       )
                        and CAC.USUARIO_ENCAMINHADO = {request.CodigoUsuarioAbriuContato} ";

            // Optional cut-off, the same as in the Campanhas count.
            if (!request.ExibirAgendamentosFuturos)
            {
                SqlReturn += $" and coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) <= " + CNPUtils.DataHoraPSql(request.DataProcessamento, bancoDados) + " ";
            }

            // Sorts the earliest next contact first.
            SqlReturn += " order by coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) ";

            return SqlReturn;
        }

        /// <summary>
        /// Lists one row for each qualifying pending part of contacts with ORIGEM 'O' opened by the
        /// operator. There is no ExibirAgendamentosFuturos check, and the rows are ordered by
        /// CAC.DTA_CONTATO rather than by the next-contact date. The order by sits inside the main
        /// string, so any new filter has to be inserted into that string ahead of it.
        /// </summary>
        public string SqlAguardandoPecas(ConsultarContatosRequest request)
        {
            // Resets queryRevenda for this call, using the same single-or-list rule as the other
            // builders.
            queryRevenda = $" = {request.CodigoRevenda}";

            if (!String.IsNullOrEmpty(request.CodigosRevendasSelecionados))
            {
                queryRevenda = " IN (" + SomenteCodigos(request.CodigosRevendasSelecionados) + ") ";
            }

            // Adds pending-part columns from PECA and the stock description from PUB.
            // StatusProvidencia maps the codes '0' to '9' to text but has no branch for '6', so
            // that code and any other unlisted value give null. In the FROM, FI hangs off OFI and
            // ORS off CAC. The comma-separated tables are tied together only by the WHERE
            // equalities, so removing one of those equalities turns the join into a cross product.
            SqlReturn = $@" coalesce((select CLI.E_MAIL_CASA
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                         and FICHA.CLIENTE = CAC.CLIENTE
                                         and FICHA.CHASSI = CAC.CHASSI
                                         and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select CLI.E_MAIL_CASA
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as EmailPessoal,
                            coalesce((select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_TELEFONE, CLI.TELEFONE)" : "CLI.DDD_TELEFONE || CLI.TELEFONE")}
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                         and FICHA.CLIENTE = CAC.CLIENTE
                                         and FICHA.CHASSI = CAC.CHASSI
                                         and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_TELEFONE, CLI.TELEFONE)" : "CLI.DDD_TELEFONE || CLI.TELEFONE")}
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as TelefoneCliente,
                            coalesce((select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_CELULAR, CLI.CELULAR)" : "CLI.DDD_CELULAR || CLI.CELULAR")}
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                         and FICHA.CLIENTE = CAC.CLIENTE
                                         and FICHA.CHASSI = CAC.CHASSI
                                         and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_CELULAR, CLI.CELULAR)" : "CLI.DDD_CELULAR || CLI.CELULAR")}
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as CelularCliente,
                            (select MOD.DES_MODELO
                               from VEI_MODELO MOD
                              where MOD.EMPRESA = FI.EMPRESA
                                and MOD.MODELO = FI.MODELO
                            ) as DescricaoModelo,
                            {(bancoDados == "SQLSERVER" ? "CONCAT(FI.ANO_FABRICACAO, '/', FI.ANO_MODELO)" : "FI.ANO_FABRICACAO || '/' || FI.ANO_MODELO")} as AnoFabricacaoModelo,
                            coalesce((select 'SIM'
                                        from FAT_CLIENTE C
                                       where C.CLIENTE = CAC.CLIENTE
                                         and C.CATEGORIA = (select CAT.CATEGORIA
                                                              from FAT_CATEGORIA_CLIENTE CAT
                                                             where CAT.CATEGORIA = C.CATEGORIA
                                                               and CAT.FROTISTA = 'S'
                                                           )
                                     ),
                                     'NÃO'
                                    ) as Frotista,
                            case when CAC.CAMPANHA is null
                                 then 'NÃO'
                                 else 'SIM'
                             end as Campanha,
                            case coalesce((select CLI.PROCON 
                                             from FAT_CLIENTE CLI,
                                                  OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                            where FICHA.PRINCIPAL = 'S'
                                              and FICHA.CLIENTE = CAC.CLIENTE
                                              and FICHA.CHASSI = CAC.CHASSI
                                              and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                          ),
                                          (select CLI.PROCON
                                             from FAT_CLIENTE CLI
                                            where CLI.CLIENTE = CAC.CLIENTE
                                          )
                                         ) when 'S'
                                           then 'SIM'
                                           else 'NÃO'
                            end as Procon,
                            case when CAC.CHASSI is not null then (select min(T.DTA_AGENDAMENTO)
                                                                     from OFI_ATENDIMENTO T
                                                                    where T.CHASSI = CAC.CHASSI
                                                                      and T.SITUACAO not in (8)
                                                                      and T.DTA_AGENDAMENTO >= {CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados)}
                                                                      and T.SITUACAO_AGENDAMENTO is null
                                                                  ) else null end as PrimeiraDataAgendamento,
                            case when coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) < {CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados)}
                              then 'A'
                              else 'D'
                            end as StatusDataContato,
                            (select count(*)
                               from CAC_PROVIDENCIA PROV
                              where PROV.EMPRESA = CAC.EMPRESA
                                and PROV.REVENDA = CAC.REVENDA
                                and PROV.CONTATO = CAC.CONTATO
                            ) as Providencias,
                            PECA.QUANTIDADE as QuantidadePecaPendente,
                            PECA.DTA_INCLUSAO as DataInclusaoPecaPendente,
                            PECA.DTA_ULT_ALT as DataUltimaAlteracaoPecaPendente,
                            PECA.DTA_CONCLUSAO as DataConclusaoPecaPendente,
                            PECA.OBSERVACAO as ObservacaoPecaPendente,
                            case PECA.STATUS_PROVIDENCIA
                              when '0' then 'Em Aberto'
                              when '1' then 'Aguardando Confirmação de Transf.'
                              when '2' then 'Aguardando Recebimento de Transf.'
                              when '3' then 'Aguardando Recebimento de Compra'
                              when '4' then 'Concluida'
                              when '5' then 'Item Recebido'
                              when '7' then 'Item Requisitado'
                              when '8' then 'Item Devolvido ao Estoque'
                              when '9' then 'Item Cancelado'
                            end as StatusProvidencia,
                            PUB.DES_ITEM_ESTOQUE as DescricaoPecaEstoque,
                            (select VF.DES_FAMILIA
                               from VEI_FAMILIA VF,
                                    VEI_MODELO VM
                              where VM.EMPRESA = FI.EMPRESA
                                and VM.MODELO = FI.MODELO
                                and VF.FAMILIA = VM.FAMILIA
                                and VF.EMPRESA = VM.EMPRESA
                            ) as DescricaoFamiliaVeiculo,
                            (select MAX(A.DTA_REALIZACAO)
                               from OFI_FICHA_PERIODICOS A
                              where A.CHASSI = FI.CHASSI
                                and A.KILOMETRAGEM = (select max(C.KILOMETRAGEM)
                                                        from OFI_FICHA_PERIODICOS C
                                                       where C.CHASSI = A.CHASSI
                                                         and C.STATUS = 'R'
                                                     )
                            ) as DataRealizacaoUltimoServico
                       from GER_USUARIO GUR,
                            OFI_PECA_PENDENTE PECA,
                            PEC_ITEM_ESTOQUE PUB,
                            OFI_ATENDIMENTO OFI left join OFI_FICHA_SEGUIMENTO FI on (OFI.CHASSI = FI.CHASSI),
                            CAC_CONTATO CAC     left join OFI_REVISAO_SERVICO ORS on (CAC.TIPO_REVISAO_SERVICO = ORS.TIPO_REVISAO_SERVICO)
                      where CAC.EMPRESA = {request.CodigoEmpresa}
                        and CAC.REVENDA {queryRevenda}
                        and CAC.SITUACAO <> 'F'
                        and CAC.USUARIO_ABRIU = GUR.USUARIO
                        and CAC.ORIGEM = 'O'
                        and OFI.SITUACAO not in (8)
                        and CAC.EMPRESA = PECA.EMPRESA
                        and CAC.REVENDA = PECA.REVENDA
                        and CAC.CONTATO = PECA.CONTATO
                        and PECA.EMPRESA = PUB.EMPRESA
                        and PECA.ITEM_ESTOQUE = PUB.ITEM_ESTOQUE
                        and CAC.EMPRESA = OFI.EMPRESA
                        and CAC.REVENDA = OFI.REVENDA
                        and CAC.CONTATO = OFI.CONTATO
                        and PECA.PROVIDENCIA in ('C','E','V')
                        and PECA.TIPO_PROVIDENCIA <= 7
                        and CAC.CONTATO not in (select X.CONTATO_ORIGEM 
                                                  from CAC_CONTATO X
                                                 where X.EMPRESA = CAC.EMPRESA
                                                  and X.REVENDA = CAC.REVENDA
                                                  and X.CONTATO_ORIGEM = CAC.CONTATO )
                        and CAC.USUARIO_ABRIU = {request.CodigoUsuarioAbriuContato}
                   order by CAC.DTA_CONTATO ";

            return SqlReturn;
        }

        /// <summary>
        /// Builds the whole Retencao list query, starting with 'select', so ConsultarContatos runs
        /// it without SqlComum. Its leading columns up to EmailTrabalho copy SqlComum's, and the
        /// rest copy the other builders. ConsultarContatosResponse is filled from all of them, so
        /// column names must stay aligned across these places. Rows are ORIGEM 'N' contacts with
        /// LEMBRAR outside 1 to 3, forwarded to the operator.
        /// </summary>
        public string SqlRetencao(ConsultarContatosRequest request)
        {
            // Resets queryRevenda for this call, using the same single-or-list rule as the
            // Retencao count.
            queryRevenda = $" = {request.CodigoRevenda}";

            if (!String.IsNullOrEmpty(request.CodigosRevendasSelecionados))
            {
                queryRevenda = " IN (" + SomenteCodigos(request.CodigosRevendasSelecionados) + ") ";
            }

            // Situacao is 'R' when RESGATE is 'S'. Otherwise it is 'C' if the contact has at least
            // one CAC_PROVIDENCIA row, and 'I' if it has none. For example, RESGATE 'N' with two
            // providencias gives 'C'. Some aliases do not follow their source columns:
            // CodigoEmpresaOrigem holds CAC.ORIGEM, CodigoFormaContato holds CAC.CONTATO and
            // NumeroDiasLembrar holds CAC.LEMBRAR.
            SqlReturn = $@"select CAC.EMPRESA as CodigoEmpresa,
                                  CAC.DES_CONTATO as DescricaoContato,
                                  CAC.CLIENTE as CodigoCliente,
                                  CAC.DTA_CONTATO as DataContato,
                                  CAC.REVENDA as CodigoRevenda,
                                  FI.PLACA as Placa,
                                  FI.TIPO_PERIODICO as TipoPeriodicidade,
                                  CAC.DDD_1 as DDDContato,
                                  CAC.TELEFONE_1 as TelefoneContato,
                                  case CAC.ATENCAO_VENDEDOR
                                    when 'S'
                                    then 'Atenção'
                                  end as CodigoAtencaoVendedor,
                                  coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) as DataProximoContato,
                                  FI.DTA_ATUALIZACAO_KM as DataHoraMedicaoHodometro,
                                  CAC.ORIGEM as CodigoEmpresaOrigem,
                                  CAC.CONTATO as CodigoFormaContato,
                                  ORS.DES_REVISAO_SERVICO as DescricaoServicoRevisao,
                                  GUR.LOGIN as NomeLoginUsuario,
                                  CAC.CHASSI as Chassi,
                                  CAC.LEMBRAR as NumeroDiasLembrar,
                                  coalesce((case CAC.RESGATE when 'S' then 'R' else null end),
                                           (case when (select count(*)
                                                         from CAC_PROVIDENCIA PROV
                                                        where PROV.EMPRESA = CAC.EMPRESA
                                                          and PROV.REVENDA = CAC.REVENDA
                                                          and PROV.CONTATO = CAC.CONTATO
                                                      ) > 0
                                                 then 'C'
                                                 else 'I'
                                             end
                                           )
                                          ) as Situacao,   
                                  coalesce((select CLI.NOME
                                              from FAT_CLIENTE CLI,
                                                   OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                             where FICHA.PRINCIPAL = 'S'
                                               and FICHA.CLIENTE = CAC.CLIENTE
                                               and FICHA.CHASSI = CAC.CHASSI
                                               and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                           ),
                                           (select CLI.NOME
                                              from FAT_CLIENTE CLI
                                             where CLI.CLIENTE = CAC.CLIENTE
                                           )
                                          ) as NomeCliente,
                                  coalesce((select CLI.E_MAIL_TRABALHO
                                              from FAT_CLIENTE CLI,
                                                   OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                             where FICHA.PRINCIPAL = 'S'
                                               and FICHA.CLIENTE = CAC.CLIENTE
                                               and FICHA.CHASSI = CAC.CHASSI
                                               and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                           ),
                                           (select CLI.E_MAIL_TRABALHO
                                              from FAT_CLIENTE CLI
                                             where CLI.CLIENTE = CAC.CLIENTE
                                           )
                                          ) as EmailTrabalho,
                                  coalesce((select CLI.E_MAIL_CASA
                                              from FAT_CLIENTE CLI,
                                                   OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                             where FICHA.PRINCIPAL = 'S'
                                               and FICHA.CLIENTE = CAC.CLIENTE
                                               and FICHA.CHASSI = CAC.CHASSI
                                               and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                           ),
                                           (select CLI.E_MAIL_CASA
                                              from FAT_CLIENTE CLI
                                             where CLI.CLIENTE = CAC.CLIENTE
                                           )
                                          ) as EmailPessoal,
                                  coalesce((select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_TELEFONE, CLI.TELEFONE)" : "CLI.DDD_TELEFONE || CLI.TELEFONE")}
                                              from FAT_CLIENTE CLI,
                                                   OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                             where FICHA.PRINCIPAL = 'S'
                                               and FICHA.CLIENTE = CAC.CLIENTE
                                               and FICHA.CHASSI = CAC.CHASSI
                                               and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                           ),
                                           (select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_TELEFONE, CLI.TELEFONE)" : "CLI.DDD_TELEFONE || CLI.TELEFONE")}
                                              from FAT_CLIENTE CLI
                                             where CLI.CLIENTE = CAC.CLIENTE
                                           )
                                          ) as TelefoneCliente,
                                  coalesce((select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_CELULAR, CLI.CELULAR)" : "CLI.DDD_CELULAR || CLI.CELULAR")}
                                              from FAT_CLIENTE CLI,
                                                   OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                             where FICHA.PRINCIPAL = 'S'
                                               and FICHA.CLIENTE = CAC.CLIENTE
                                               and FICHA.CHASSI = CAC.CHASSI
                                               and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                           ),
                                           (select {(bancoDados == "SQLSERVER" ? "CONCAT(CLI.DDD_CELULAR, CLI.CELULAR)" : "CLI.DDD_CELULAR || CLI.CELULAR")}
                                              from FAT_CLIENTE CLI
                                             where CLI.CLIENTE = CAC.CLIENTE
                                           )
                                          ) as CelularCliente,
                                  (select MOD.DES_MODELO
                                     from VEI_MODELO MOD
                                    where MOD.EMPRESA = FI.EMPRESA
                                      and MOD.MODELO = FI.MODELO
                                  ) as DescricaoModelo,
                                  {(bancoDados == "SQLSERVER" ? "CONCAT(FI.ANO_FABRICACAO, '/', FI.ANO_MODELO)" : "FI.ANO_FABRICACAO || '/' || FI.ANO_MODELO")} as AnoFabricacaoModelo,
                                  coalesce((select 'SIM'
                                              from FAT_CLIENTE C
                                             where C.CLIENTE = CAC.CLIENTE
                                               and C.CATEGORIA = (select CAT.CATEGORIA
                                                                    from FAT_CATEGORIA_CLIENTE CAT
                                                                   where CAT.CATEGORIA = C.CATEGORIA
                                                                     and CAT.FROTISTA = 'S'
                                                                 )
                                           ),
                                           'NÃO'
                                          ) as Frotista,
                                  case when CAC.CAMPANHA is null
                                       then 'NÃO'
                                       else 'SIM'
                                   end as Campanha,
                                  case coalesce((select CLI.PROCON 
                                                   from FAT_CLIENTE CLI,
                                                        OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                                  where FICHA.PRINCIPAL = 'S'
                                                    and FICHA.CLIENTE = CAC.CLIENTE
                                                    and FICHA.CHASSI = CAC.CHASSI
                                                    and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                                ),
                                                (select CLI.PROCON
                                                   from FAT_CLIENTE CLI
                                                  where CLI.CLIENTE = CAC.CLIENTE
                                                )
                                               ) when 'S'
                                                 then 'SIM'
                                                 else 'NÃO'
                                  end as Procon,
                                  case when CAC.CHASSI is not null then (select min(T.DTA_AGENDAMENTO)
                                                                           from OFI_ATENDIMENTO T
                                                                          where T.CHASSI = CAC.CHASSI
                                                                            and T.SITUACAO not in (8)
                                                                            and T.DTA_AGENDAMENTO >= {CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados)}
                                                                            and T.SITUACAO_AGENDAMENTO is null
                                                                        ) else null end as PrimeiraDataAgendamento,
                                  case when coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) < {CNPUtils.DataPSql(DateTime.FromOADate(request.DataProcessamento.PrimeiraHora().ToOADate()), bancoDados)}
                                    then 'A'
                                    else 'D'
                                  end as StatusDataContato,
                                  (select count(*)
                                     from CAC_PROVIDENCIA PROV
                                    where PROV.EMPRESA = CAC.EMPRESA
                                      and PROV.REVENDA = CAC.REVENDA
                                      and PROV.CONTATO = CAC.CONTATO
                                  ) as Providencias,
                                  (select VF.DES_FAMILIA
                                     from VEI_FAMILIA VF,
                                          VEI_MODELO VM
                                    where VM.EMPRESA = FI.EMPRESA
                                      and VM.MODELO = FI.MODELO
                                      and VF.FAMILIA = VM.FAMILIA
                                      and VF.EMPRESA = VM.EMPRESA
                                  ) as DescricaoFamiliaVeiculo,
                                  (select MAX(A.DTA_REALIZACAO)
                                     from OFI_FICHA_PERIODICOS A
                                    where A.CHASSI = FI.CHASSI
                                      and A.KILOMETRAGEM = (select max(C.KILOMETRAGEM)
                                                              from OFI_FICHA_PERIODICOS C
                                                             where C.CHASSI = A.CHASSI
                                                               and C.STATUS = 'R'
                                                           )
                                  ) as DataRealizacaoUltimoServico
                             from GER_USUARIO GUR,
                                  CAC_CONTATO CAC left join OFI_FICHA_SEGUIMENTO FI on (CAC.CHASSI = FI.CHASSI)
                                                  left join OFI_REVISAO_SERVICO ORS on (CAC.TIPO_REVISAO_SERVICO = ORS.TIPO_REVISAO_SERVICO)
                            where CAC.EMPRESA = {request.CodigoEmpresa}
                              and CAC.REVENDA {queryRevenda}
                              and CAC.SITUACAO <> 'F'
                              and CAC.USUARIO_ENCAMINHADO = GUR.USUARIO
                              and CAC.LEMBRAR not in (1,2,3) 
                              and CAC.ORIGEM = 'N'
                              and CAC.USUARIO_ENCAMINHADO = {request.CodigoUsuarioAbriuContato} ";


            // Optional cut-off, as in the other queues. Here it is formatted by
            // CNPUtils.DataHoraPDtHrSQL and appended before the order by.
            if (!request.ExibirAgendamentosFuturos)
            {
                SqlReturn += $" and coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) <= " + CNPUtils.DataHoraPDtHrSQL(request.DataProcessamento) + " ";
            }

            // Sorts the earliest next contact first, the same ordering as the other ORIGEM-based
            // queues.
            SqlReturn += " order by coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) ";

            return SqlReturn;
        }

        /// <summary>
        /// Returns the first half of the select list shared by seven queues. It opens with 'select'
        /// and ends with 'as EmailTrabalho,', so it is never valid on its own, and the text
        /// appended after it must start with a column expression. It references CAC, FI, ORS and
        /// GUR, which the appended FROM must define. SqlRetencao repeats these columns instead of
        /// calling this method.
        /// </summary>
        private string SqlComum()
        {
            // DataProximoContato is the same coalesce that the queues filter and sort on, so the
            // date shown is the one each list is ordered by; AguardandoPecas orders by DTA_CONTATO
            // instead. CodigoAtencaoVendedor is 'Atenção' when ATENCAO_VENDEDOR is 'S' and null
            // otherwise. Situacao follows the 'R', then 'C', then 'I' rule. NomeCliente and
            // EmailTrabalho use the principal-user-then-client fallback.
            return $@"select CAC.EMPRESA as CodigoEmpresa,
                            CAC.DES_CONTATO as DescricaoContato,
                            CAC.CLIENTE as CodigoCliente,
                            CAC.DTA_CONTATO as DataContato,
                            CAC.REVENDA as CodigoRevenda,
                            FI.PLACA as Placa,
                            FI.TIPO_PERIODICO as TipoPeriodicidade,
                            CAC.DDD_1 as DDDContato,
                            CAC.TELEFONE_1 as TelefoneContato,
                            case CAC.ATENCAO_VENDEDOR
                              when 'S'
                              then 'Atenção'
                            end as CodigoAtencaoVendedor,
                            coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) as DataProximoContato,
                            FI.DTA_ATUALIZACAO_KM as DataHoraMedicaoHodometro,
                            CAC.ORIGEM as CodigoEmpresaOrigem,
                            CAC.CONTATO as CodigoFormaContato,
                            ORS.DES_REVISAO_SERVICO as DescricaoServicoRevisao,
                            GUR.LOGIN as NomeLoginUsuario,
                            CAC.CHASSI as Chassi,
                            CAC.LEMBRAR as NumeroDiasLembrar,
                            coalesce((case CAC.RESGATE when 'S' then 'R' else null end),
                                     (case when(select count(*)
                                                   from CAC_PROVIDENCIA PROV
                                                  where PROV.EMPRESA = CAC.EMPRESA
                                                    and PROV.REVENDA = CAC.REVENDA
                                                    and PROV.CONTATO = CAC.CONTATO
                                                ) > 0
                                           then 'C'
                                           else 'I'
                                       end
                                     )
                                    ) as Situacao,
                            coalesce((select CLI.NOME
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                         and FICHA.CLIENTE = CAC.CLIENTE
                                         and FICHA.CHASSI = CAC.CHASSI
                                         and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select CLI.NOME
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as NomeCliente,
                            coalesce((select CLI.E_MAIL_TRABALHO
                                        from FAT_CLIENTE CLI,
                                             OFI_FICHA_PROPRIETARIO_USUARIO FICHA
                                       where FICHA.PRINCIPAL = 'S'
                                         and FICHA.CLIENTE = CAC.CLIENTE
                                         and FICHA.CHASSI = CAC.CHASSI
                                         and FICHA.CLIENTE_USUARIO = CLI.CLIENTE
                                     ),
                                     (select CLI.E_MAIL_TRABALHO
                                        from FAT_CLIENTE CLI
                                       where CLI.CLIENTE = CAC.CLIENTE
                                     )
                                    ) as EmailTrabalho,";
        }
    }
}
