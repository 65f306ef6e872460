/*
 * Reads a customer's service history: the follow-up records in CAC_PROVIDENCIA joined to their
 * contact, users, department, contact form and optional reason, newest first. One overload uses a
 * fixed three-year window ending now. The request overload uses the requested dates or a
 * three-month default. When that window is empty, it falls back to the customer's most recent
 * follow-ups through ObterUltimoHistoricoClientes. SqlHistoricoCliente and SqlFiltroDataFinal
 * supply the shared select and the optional end bound, and each caller appends its own date
 * conditions and ordering.
 */
using MelveLin.DTO.Models.VEP;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.VEP.Modulo
{
    public class HistoricoClienteModulo : BaseModulo
    {
        /// <summary>
        /// Lists every follow-up of the customer in the company and branch from 365 × 3 = 1095 days
        /// before now, so leap days are not added, with no end bound.
        /// </summary>
        public List<HistoricoClienteModel> ObterHistoricoClientes(int empresa, int revenda, int cliente)
        {
            // The dialect label is passed to CNPUtils.DataPSql so the start date literal written
            // into the SQL matches the database in use.
            var banco = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            // The reason table is a left join, so follow-ups without a motive still appear with a
            // null DescricaoMotivo. All other tables are joined in the where clause, so a
            // follow-up lacking its user, forwarded user, department or contact form is dropped.
            // Situacao maps 'F' to Fechado and any other value, null included, to Aberto, and ties
            // on date are ordered by PROVIDENCIA descending.
            var sql = $@"select
						PROV.EMPRESA Empresa,
						PROV.REVENDA Revenda,
						PROV.CONTATO Contato,
						FORMA.DES_FORMA_CONTATO DescricaoFormaContato,
						CAC.CLIENTE Cliente,
						PROV.DTA_PROVIDENCIA DataProvidencia,
						PROV.USUARIO CodigoUsuario,
						PROV.DTA_NOVO_CONTATO DataNovoContato,
						USU.LOGIN Usuario,
						PROV.AGENDA_TIPO_PROV AgendaTipoProv,
						CAC.ORIGEM Origem,
						USU2.LOGIN UsuarioEncaminhado,
						PROV.DES_PROVIDENCIA DescricaoProvidencia,
						DEP.NOME_ABREV NomeAbreviado,
						DEP.IDENTIFICACAO Identificacao,
						MOT.DES_MOTIVO DescricaoMotivo,
						case
							CAC.SITUACAO when 'F' then 'Fechado'
							else 'Aberto'
						end Situacao
					from
						CAC_PROVIDENCIA PROV
					left join GER_MOTIVO MOT on
						(PROV.EMPRESA = MOT.EMPRESA
						and PROV.REVENDA = MOT.REVENDA
						and PROV.MOTIVO = MOT.MOTIVO),
						CAC_CONTATO CAC,
						GER_USUARIO USU,
						GER_USUARIO USU2,
						GER_DEPARTAMENTO DEP,
						CAC_FORMA_CONTATO FORMA
					where
						PROV.EMPRESA = CAC.EMPRESA
						and PROV.REVENDA = CAC.REVENDA
						and PROV.CONTATO = CAC.CONTATO
						and PROV.USUARIO = USU.USUARIO
						and PROV.USUARIO_ENCAMINHADO = USU2.USUARIO
						and CAC.EMPRESA = DEP.EMPRESA
						and CAC.REVENDA = DEP.REVENDA
						and CAC.DEPARTAMENTO = DEP.DEPARTAMENTO
						and PROV.EMPRESA = FORMA.EMPRESA
						and PROV.FORMA_CONTATO = FORMA.FORMA_CONTATO
						and PROV.DTA_PROVIDENCIA >= {CNPUtils.DataPSql(DateTime.Now.AddDays(-(365 * 3)), banco)}
						and CAC.CLIENTE = :Cliente
						and CAC.EMPRESA = :Empresa
						and CAC.REVENDA = :Revenda
					order by
						PROV.DTA_PROVIDENCIA DESC,
						PROV.PROVIDENCIA DESC";

            return DbContext.ObterLista<HistoricoClienteModel>(sql, new { empresa, revenda, cliente }, buffered: true);
        }

        /// <summary>
        /// Takes the window from the request, defaulting the start to three months back. It fills
        /// the response's dates so the caller sees the window used.
        /// </summary>
        public ResponseHistoricoClienteModel ObterHistoricoClientes(RequestHistoricoClienteModel request)
        {
            // Three months before now, passed through PrimeiroDia and PrimeiraHora.
            DateTime DataPadraoPesquisa = DateTime.Now.AddMonths(-3).PrimeiroDia().PrimeiraHora();

            var response = new ResponseHistoricoClienteModel()
            {
                DataInicial = request.DataInicial ?? DataPadraoPesquisa,
                DataFinal = request.DataFinal ?? DateTime.Now
            };

            // Writing the start back into the request guarantees :DataInicial has a value when the
            // request is used as the parameter object.
            request.DataInicial = response.DataInicial;

            // The base SQL ends in whitespace, which lets this condition be appended without a
            // leading space.
            var sql = SqlHistoricoCliente() + $"and PROV.DTA_PROVIDENCIA >= :DataInicial";
            // The end bound is tested on the request, not the response. When the caller gives no
            // end, the query is open-ended even though response.DataFinal shows the current time.
            if (request.DataFinal != null)
            {
                sql += " and PROV.DTA_PROVIDENCIA <= :DataFinal";
            }
            sql += $@"  
						order by
						PROV.DTA_PROVIDENCIA DESC,
						PROV.PROVIDENCIA DESC";

            // The request itself is the parameter object, so its Cliente, Empresa, Revenda,
            // DataInicial and DataFinal fill the named placeholders.
            response.ListaHistoricoCliente = DbContext.ObterLista<HistoricoClienteModel>(sql, request, buffered: true);

            // Any row in the window ends the search. Only an empty window leads to the fallback,
            // which receives this same response to fill.
            if (response.ListaHistoricoCliente.Count > 0)
            {
                return response;
            }

            return ObterUltimoHistoricoClientes(request, DataPadraoPesquisa, response);
        }

        /// <summary>
        /// Fallback for an empty window: finds the customer's latest follow-up date with no start
        /// bound, then loads the follow-ups from that date on.
        /// </summary>
        private ResponseHistoricoClienteModel ObterUltimoHistoricoClientes(RequestHistoricoClienteModel request, DateTime dataPadrao, ResponseHistoricoClienteModel retorno)
        {
            // Uses the same joins as SqlHistoricoCliente but selects only the date, newest first.
            // The first row therefore holds the latest follow-up, up to DataFinal when one was
            // given.
            var sql = $@"select
						PROV.DTA_PROVIDENCIA DataProvidencia
					from
						CAC_PROVIDENCIA PROV
					left join GER_MOTIVO MOT on
						(PROV.EMPRESA = MOT.EMPRESA
						and PROV.REVENDA = MOT.REVENDA
						and PROV.MOTIVO = MOT.MOTIVO),
						CAC_CONTATO CAC,
						GER_USUARIO USU,
						GER_USUARIO USU2,
						GER_DEPARTAMENTO DEP,
						CAC_FORMA_CONTATO FORMA
					where
						PROV.EMPRESA = CAC.EMPRESA
						and PROV.REVENDA = CAC.REVENDA
						and PROV.CONTATO = CAC.CONTATO
						and PROV.USUARIO = USU.USUARIO
						and PROV.USUARIO_ENCAMINHADO = USU2.USUARIO
						and CAC.EMPRESA = DEP.EMPRESA
						and CAC.REVENDA = DEP.REVENDA
						and CAC.DEPARTAMENTO = DEP.DEPARTAMENTO
						and PROV.EMPRESA = FORMA.EMPRESA
						and PROV.FORMA_CONTATO = FORMA.FORMA_CONTATO
						and CAC.CLIENTE = :Cliente
						and CAC.EMPRESA = :Empresa
						and CAC.REVENDA = :Revenda
						{SqlFiltroDataFinal(request.DataFinal)}
						order by PROV.DTA_PROVIDENCIA desc";

            // When no date comes back, the response is returned with its empty list and default
            // dates.
            DateTime? ultimaProvidencia = DbContext.ObterScalar<DateTime?>(sql, request);

            if (ultimaProvidencia != null)
            {
                // The date is the latest one within the same joins and end bound, so this window
                // holds only the follow-ups at that exact date and time. No order by is appended
                // here.
                string sqlPesquisa = SqlHistoricoCliente() + $"and PROV.DTA_PROVIDENCIA >= :dataPesquisa {SqlFiltroDataFinal(request.DataFinal)}";

                retorno.ListaHistoricoCliente = DbContext.ObterLista<HistoricoClienteModel>(sqlPesquisa, new
                {
                    Cliente = request.Cliente,
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    dataPesquisa = ultimaProvidencia,
                    DataFinal = request.DataFinal
                }, buffered: true);

                // The start date reported to the caller moves to the latest follow-up only when
                // rows were found; otherwise it keeps the default.
                if (retorno.ListaHistoricoCliente.Count > 0)
                {
                    retorno.DataInicial = ultimaProvidencia.Value;
                }
            }
            return retorno;
        }

        /// <summary>
        /// Returns the end-bound condition only when an end date exists, so a null DataFinal adds
        /// no comparison.
        /// </summary>
        private string SqlFiltroDataFinal(DateTime? dataFinal)
        {
            if (dataFinal == null)
            {
                return "";
            }

            return " and PROV.DTA_PROVIDENCIA <= :DataFinal";
        }

        /// <summary>
        /// Shared select and joins, filtered by customer, company and branch. It has no date filter
        /// or ordering, and its trailing whitespace lets callers append "and ..." conditions
        /// directly.
        /// </summary>
        private string SqlHistoricoCliente()
        {
            return $@"select
						PROV.EMPRESA Empresa,
						PROV.REVENDA Revenda,
						PROV.CONTATO Contato,
						FORMA.DES_FORMA_CONTATO DescricaoFormaContato,
						CAC.CLIENTE Cliente,
						PROV.DTA_PROVIDENCIA DataProvidencia,
						PROV.USUARIO CodigoUsuario,
						PROV.DTA_NOVO_CONTATO DataNovoContato,
						USU.LOGIN Usuario,
						PROV.AGENDA_TIPO_PROV AgendaTipoProv,
						CAC.ORIGEM Origem,
						USU2.LOGIN UsuarioEncaminhado,
						PROV.DES_PROVIDENCIA DescricaoProvidencia,
						DEP.NOME_ABREV NomeAbreviado,
						DEP.IDENTIFICACAO Identificacao,
						MOT.DES_MOTIVO DescricaoMotivo,
						case
							CAC.SITUACAO when 'F' then 'Fechado'
							else 'Aberto'
						end Situacao
					from
						CAC_PROVIDENCIA PROV
					left join GER_MOTIVO MOT on
						(PROV.EMPRESA = MOT.EMPRESA
						and PROV.REVENDA = MOT.REVENDA
						and PROV.MOTIVO = MOT.MOTIVO),
						CAC_CONTATO CAC,
						GER_USUARIO USU,
						GER_USUARIO USU2,
						GER_DEPARTAMENTO DEP,
						CAC_FORMA_CONTATO FORMA
					where
						PROV.EMPRESA = CAC.EMPRESA
						and PROV.REVENDA = CAC.REVENDA
						and PROV.CONTATO = CAC.CONTATO
						and PROV.USUARIO = USU.USUARIO
						and PROV.USUARIO_ENCAMINHADO = USU2.USUARIO
						and CAC.EMPRESA = DEP.EMPRESA
						and CAC.REVENDA = DEP.REVENDA
						and CAC.DEPARTAMENTO = DEP.DEPARTAMENTO
						and PROV.EMPRESA = FORMA.EMPRESA
						and PROV.FORMA_CONTATO = FORMA.FORMA_CONTATO
						and CAC.CLIENTE = :Cliente
						and CAC.EMPRESA = :Empresa
						and CAC.REVENDA = :Revenda
						";
        }
    }
}
