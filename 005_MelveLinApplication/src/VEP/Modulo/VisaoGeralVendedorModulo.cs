/*
 * Builds a salesperson's portfolio dashboard and detail lists from invoices, contacts and
 * portfolio links, which are read through DbContext with parameterized SQL.
 * ObterCarteiraDoVendedor resolves the seller and the reference date and loads per-client
 * statistics into the EstatisticaVendedor field. ObterVisaoGeralVendedor then builds four tables:
 * the profile, distribution and top 10 tables are computed in memory from that field, while the
 * achievements table runs its own count queries. Much of the SQL is put together by private string
 * builders that paste column references and bind-parameter names into correlated subqueries.
 * ObtemDetalhamentoVendedorUsuario is a separate path that lists new, reactivated and profiled
 * clients.
 */
using System;
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using MelveLin.Application.VEP.Modulo.Contatos;
using MelveLin.DTO.Models.VEP;
using MelveLin.DTO.Models.VEP.Gestao;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;

namespace MelveLin.Application.VEP.Modulo
{
    public partial class VisaoGeralVendedorModulo : BaseModulo
    {
        /// <summary>
        /// Per-client statistics for the current query. Every ObtemEstatisticaVendedor call
        /// replaces them, and ObterPerfilCarteiraDoVendedor, ObterDistribuicaoCarteiraDoVendedor
        /// and ObterTop10Vendedor read them, so those three depend on the field being filled first
        /// on the same instance.
        /// </summary>
        private List<DadosParaMontarPerfilVendedorModel> EstatisticaVendedor;

        /// <summary>
        /// Entry point for the dashboard. When vendedor is omitted it is looked up from the user,
        /// and that lookup throws if the user has no seller record. The order of the calls below
        /// matters, because the dashboard tables read the statistics that ObtemEstatisticaVendedor
        /// stores in the field.
        /// </summary>
        public VisaoGeralVendedorModel ObterCarteiraDoVendedor(int empresa, int revenda, int usuario, int? vendedor = null, DateTime? dataProcessamento = null)
        {
            // A vendedor passed in by the caller is used as given, so a negative value reaches the
            // statistics query and removes that query's outer seller filter.
            if (vendedor == null) vendedor = ObtemVendedor(empresa, revenda, usuario);

            // A missing date means now. A date before the first day of the current month is moved
            // with UltimoDia(), so a past month is looked at as a unit, while a date in the
            // current month or later is kept as given.
            if (dataProcessamento == null)
            {
                dataProcessamento = DateTime.Now;
            }
            else if (dataProcessamento < DateTime.Now.PrimeiroDia().Date)
            {
                dataProcessamento = dataProcessamento.Value.UltimoDia();
            }

            // Must run before ObterVisaoGeralVendedor. It fills EstatisticaVendedor, which is the
            // only source of rows for the profile, distribution and top 10 tables.
            ObtemEstatisticaVendedor(empresa, revenda, vendedor.Value, dataProcessamento.Value);

            // Gets the same adjusted date as the statistics, so the achievement windows and the
            // month headers of the top 10 table match the months that were loaded.
            return ObterVisaoGeralVendedor(empresa, revenda, vendedor.Value, dataProcessamento.Value);
        }

        /// <summary>
        /// Obtém a data da VisãoGeralVendedor
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="vendedor"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public VisaoGeralVendedorModel ObterVisaoGeralVendedor(int empresa, int revenda, int vendedor, DateTime data)
        {
            // Each table pairs its column mappings with its rows. Only the achievements rows query
            // invoices with the vendor and date here. The distribution rows read value thresholds
            // by empresa and revenda and then, like the profile and top 10 rows, count clients
            // from EstatisticaVendedor, so that field must already hold this vendor's statistics.
            return new VisaoGeralVendedorModel
            {
                ConquistasVendedor = new EstruturaBaseVisaoVendedorModel<ConquistaVendedorModel>
                {
                    Colunas = ListarMapeamentosConquistasVendedor(),
                    DadosTabela = ObterConquistasDoVendedor(empresa, revenda, vendedor, data),
                },

                DistribuicaoCarteiraVendedor = new EstruturaBaseVisaoVendedorModel<DistribuicaoCarteiraVendedorModel>
                {
                    Colunas = ListarMapeamentosDistribuicaoCarteira(),
                    DadosTabela = ObterDistribuicaoCarteiraDoVendedor(empresa, revenda)
                },

                PerfilCarteiraVendedor = new EstruturaBaseVisaoVendedorModel<PerfilCarteiraVendedorModel>
                {
                    Colunas = ListarMapeamentosPerfilCarteira(),
                    DadosTabela = ObterPerfilCarteiraDoVendedor(),
                },

                Top10Vendedor = new EstruturaBaseVisaoVendedorModel<Top10VendedorModel>
                {
                    Colunas = ListarMapeamentosTop10(data),
                    DadosTabela = ObterTop10Vendedor(),
                },
            };
        }

        /// <summary>
        /// Busca o detalhamento da performance do vendedor
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="usuario"></param>
        /// <param name="dataProcessamento"></param>
        /// <returns></returns>
        public DetalhamentoVisaoGeralVendedorModel ObtemDetalhamentoVendedorUsuario(int empresa, int revenda, int usuario, DateTime? dataProcessamento = null)
        {
            // Unlike ObterCarteiraDoVendedor, the seller here always comes from the user, so a
            // user without a seller record gets the exception thrown by ObtemVendedor.
            var vendedor = ObtemVendedor(empresa, revenda, usuario);

            // Same date rule as ObterCarteiraDoVendedor: a missing date means now, and a date from
            // an earlier month is moved with UltimoDia().
            if (dataProcessamento == null)
            {
                dataProcessamento = DateTime.Now;
            }
            else if (dataProcessamento < DateTime.Now.PrimeiroDia().Date)
            {
                dataProcessamento = dataProcessamento.Value.UltimoDia();
            }

            return ObtemDetalhamentoVendedor(empresa, revenda, vendedor, dataProcessamento.Value);
        }

        /// <summary>
        /// Busca o detalhamento da performance do vendedor
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="vendedor"></param>
        /// <param name="dataConsulta"></param>
        /// <returns></returns>
        private DetalhamentoVisaoGeralVendedorModel ObtemDetalhamentoVendedor(int empresa, int revenda, int vendedor, DateTime dataConsulta)
        {
            // The window is bounded by PrimeiroDia().PrimeiraHora() and UltimoDia().UltimaHora()
            // of dataConsulta. ObterConquistasDoVendedor instead ends at 23:59:59 on
            // dataConsulta's own day, so the detail lists and the dashboard's summary counts use
            // different end points.
            ParametrosVendedorModel parametros = new ParametrosVendedorModel(empresa, revenda, vendedor, dataConsulta.PrimeiroDia().PrimeiraHora(), dataConsulta.UltimoDia().UltimaHora());
            DetalhamentoVisaoGeralVendedorModel model = new DetalhamentoVisaoGeralVendedorModel()
            {
                ClientesNovos = ObterDetalhesVendasClientesNovos(parametros),
                ClientesReativados = ObterDetalhesVendasClientesReativados(parametros),
                ClientesPorPerfil = ObterListaClientesPorPerfil(parametros, vendedor),
            };
            ContatosCarteiraClientesModulo contatosCarteiraClientesModulo = new ContatosCarteiraClientesModulo();

            // The SQL leaves the profile unset. Each client's Perfil is derived afterwards from
            // its last invoice date by ContatosCarteiraClientesModulo, so this loop must come
            // after the list is loaded.
            foreach (ListaClientesPorPerfilModel cliente in model.ClientesPorPerfil)
            {
                cliente.Perfil = contatosCarteiraClientesModulo.ObterStatusCliente(cliente.DataUltimaNota);
            }

            return model;
        }

        /// <summary>
        /// Busca os clientes da carteira do vendedor classificada por perfil.
        /// </summary>
        /// <param name="parametros"></param>
        /// <param name="vendedor"></param>
        /// <returns></returns>
        private List<ListaClientesPorPerfilModel> ObterListaClientesPorPerfil(ParametrosVendedorModel parametros, int vendedor)
        {
            // Lists the portfolio clients (CARTEIRA_VEP 'S') of sellers with function 'V' in
            // departments identified 'B' or 'T'. A negative vendedor drops the seller filter and
            // lists every such seller in the empresa and revenda. DiasUltimaNota is a 9999
            // placeholder that is replaced below. Clients whose last-invoice subquery returns NULL
            // are removed by the outer WHERE, and the GROUP BY collapses repeated seller and
            // client links into one row.
            string sql = $@"SELECT 9999 DiasUltimaNota, D.*                     
                FROM 
                ( SELECT
                    FV.VENDEDOR CodigoVendedor,
                    FC.CLIENTE CodigoCliente,
                    FC.NOME NomeCliente,
                    ({SqlUltimaNotaCliente("FMC", "MAX(FMC.DTA_ENTRADA_SAIDA)", ":DataFim", "FV.EMPRESA", "FV.REVENDA", "FC.CLIENTE")}) DataUltimaNota
                    FROM FAT_VENDEDOR FV
                    INNER JOIN GER_DEPARTAMENTO GD ON (GD.EMPRESA = FV.EMPRESA AND GD.REVENDA = FV.REVENDA AND GD.DEPARTAMENTO = FV.DEPARTAMENTO)
                    INNER JOIN FAT_CLIENTE_VENDEDOR FCV ON (FCV.EMPRESA = FV.EMPRESA AND FCV.REVENDA = FV.REVENDA AND FCV.VENDEDOR = FV.VENDEDOR)
                    INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = FCV.CLIENTE)
                    INNER JOIN FAT_CATEGORIA_CLIENTE FCC ON (FCC.CATEGORIA = FC.CATEGORIA)
                    LEFT JOIN FAT_SEGMENTO FS ON (FS.SEGMENTO = FC.SEGMENTO_PADRAO)
                    WHERE FV.EMPRESA = :Empresa
                    AND FV.REVENDA = :Revenda
                    AND FV.FUNCAO = 'V'
                    AND GD.IDENTIFICACAO IN ('B', 'T')
                    AND FCV.CARTEIRA_VEP = 'S'
                    {(vendedor < 0 ? "" : "AND FV.VENDEDOR = :Vendedor")}
                    GROUP BY FV.EMPRESA, FV.REVENDA, FV.VENDEDOR, FC.CLIENTE, FC.NOME
                ) D
                WHERE D.DataUltimaNota is not NULL
                ORDER BY 1 desc
                ";

            var clientes = DbContext.ObterLista<ListaClientesPorPerfilModel>(sql, parametros);

            foreach (ListaClientesPorPerfilModel cliente in clientes)
            {
                // Whole days from the window end back to the last invoice, with the fraction
                // dropped. For example, a last invoice at midnight three days before a DataFim of
                // 23:59:59 is a span of 3 days 23:59:59, which gives 3. The 9999 fallback matches
                // the SQL placeholder.
                cliente.DiasUltimaNota = cliente.DataUltimaNota == null ? (int)9999 : (parametros.DataFim - (DateTime)cliente.DataUltimaNota).Days;
            }

            return clientes;
        }

        /// <summary>
        /// Busca os dados de carteira de vendedores sumarizados por cliente.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="vendedor"></param>
        /// <param name="dataConsulta"></param>
        private void ObtemEstatisticaVendedor(int empresa, int revenda, int vendedor, DateTime dataConsulta)
        {
            // The current month runs from its first day to the end of dataConsulta's own day. Each
            // of the three previous months (_1, _2, _3) runs from its PrimeiroDia() to 23:59:59 of
            // the day UltimoDia() returns. AddMonths clamps the day of month, so the date passed
            // to PrimeiroDia() and UltimoDia() always stays inside the intended month, even when
            // dataConsulta is the 31st.
            var parametros = new
            {
                Empresa = empresa,
                Revenda = revenda,
                Vendedor = vendedor,
                DataInicio = dataConsulta.PrimeiroDia().Date,
                DataFim = dataConsulta.Date.AddHours(23).AddMinutes(59).AddSeconds(59),
                DataInicio_1 = dataConsulta.AddMonths(-1).PrimeiroDia().Date,
                DataFim_1 = dataConsulta.AddMonths(-1).UltimoDia().Date.AddHours(23).AddMinutes(59).AddSeconds(59),
                DataInicio_2 = dataConsulta.AddMonths(-2).PrimeiroDia().Date,
                DataFim_2 = dataConsulta.AddMonths(-2).UltimoDia().Date.AddHours(23).AddMinutes(59).AddSeconds(59),
                DataInicio_3 = dataConsulta.AddMonths(-3).PrimeiroDia().Date,
                DataFim_3 = dataConsulta.AddMonths(-3).UltimoDia().Date.AddHours(23).AddMinutes(59).AddSeconds(59),
            };


            // One row per portfolio client and seller. ValorMedio averages only the current month
            // and the two previous months, counts a missing month as 0 and still divides by 3, so
            // values 300, NULL and 600 give 300.00. ValorMes_3 is loaded for the top 10 table but
            // is not part of the average. ObterTop10Vendedor relies on this ORDER BY, because its
            // current-month ranking is a row's position in this order.
            string sql = $@"SELECT D.*, 
                    9999 DiasUltimaNota, 
                    9999 DiasUltimoContato,
                    CAST ((COALESCE(D.ValorMesAtual, 0) + COALESCE(D.ValorMes_1, 0) + COALESCE(D.ValorMes_2, 0)) / 3 AS DECIMAL(15,2) ) ValorMedio
                FROM 
                ( SELECT
                    FV.VENDEDOR Vendedor,
                    FC.CLIENTE Cliente,
                    FC.NOME NomeCliente,
                    FC.BAIRRO_ENTREGA BairroCliente,
                    FC.MUNICIPIO_ENTREGA MunicipioCliente,
                    ({SqlUltimaNotaCliente("FMC", "MAX(FMC.DTA_ENTRADA_SAIDA)", ":DataFim", "FV.EMPRESA", "FV.REVENDA", "FC.CLIENTE")}) DataUltimaNota,
                    ({SqlUltimoContatoCliente("CC", "CC.EMPRESA = FV.EMPRESA AND CC.REVENDA = FV.REVENDA AND CC.CLIENTE = FC.CLIENTE")}) DataUltimoContato,
                    ({SqlVendasNoPeriodoPorCliente(":Vendedor", "AND FMC.CLIENTE = FC.CLIENTE", $@"SUM(FMC.TOT_NOTA_FISCAL - COALESCE(VALDESCONTO,0))", ":DataInicio", ":DataFim")}) ValorMesAtual,
                    ({SqlVendasNoPeriodoPorCliente(":Vendedor", "AND FMC.CLIENTE = FC.CLIENTE", $@"SUM(FMC.TOT_NOTA_FISCAL - COALESCE(VALDESCONTO,0))", ":DataInicio_1", ":DataFim_1")}) ValorMes_1,
                    ({SqlVendasNoPeriodoPorCliente(":Vendedor", "AND FMC.CLIENTE = FC.CLIENTE", $@"SUM(FMC.TOT_NOTA_FISCAL - COALESCE(VALDESCONTO,0))", ":DataInicio_2", ":DataFim_2")}) ValorMes_2,
                    ({SqlVendasNoPeriodoPorCliente(":Vendedor", "AND FMC.CLIENTE = FC.CLIENTE", $@"SUM(FMC.TOT_NOTA_FISCAL - COALESCE(VALDESCONTO,0))", ":DataInicio_3", ":DataFim_3")}) ValorMes_3,
                    FS.SEGMENTO Segmento,
                    FS.DES_SEGMENTO NomeSegmento
                    FROM FAT_VENDEDOR FV
                    INNER JOIN GER_DEPARTAMENTO GD ON (GD.EMPRESA = FV.EMPRESA AND GD.REVENDA = FV.REVENDA AND GD.DEPARTAMENTO = FV.DEPARTAMENTO)
                    INNER JOIN FAT_CLIENTE_VENDEDOR FCV ON (FCV.EMPRESA = FV.EMPRESA AND FCV.REVENDA = FV.REVENDA AND FCV.VENDEDOR = FV.VENDEDOR)
                    INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = FCV.CLIENTE)
                    INNER JOIN FAT_CATEGORIA_CLIENTE FCC ON (FCC.CATEGORIA = FC.CATEGORIA)
                    LEFT JOIN FAT_SEGMENTO FS ON (FS.SEGMENTO = FC.SEGMENTO_PADRAO)
                    WHERE FV.EMPRESA = :Empresa
                    AND FV.REVENDA = :Revenda
                    AND FV.FUNCAO = 'V'
                    AND GD.IDENTIFICACAO IN ('B', 'T')
                    AND FCV.CARTEIRA_VEP = 'S'
                    {(vendedor < 0 ? "" : "AND FV.VENDEDOR = :Vendedor")}
                    GROUP BY FV.EMPRESA, FV.REVENDA, FV.VENDEDOR, FC.CLIENTE, FC.NOME, FC.BAIRRO_ENTREGA, FC.MUNICIPIO_ENTREGA, FS.SEGMENTO, FS.DES_SEGMENTO
                ) D
                ORDER BY D.ValorMesAtual DESC, D.ValorMes_1 DESC, D.NomeCliente
                ";

            // Overwrites the field, so statistics from an earlier call on this instance are
            // discarded.
            this.EstatisticaVendedor = DbContext.ObterLista<DadosParaMontarPerfilVendedorModel>(sql, parametros, timeout: 300);

            foreach (DadosParaMontarPerfilVendedorModel cliente in this.EstatisticaVendedor)
            {
                // Same whole-day count as in ObterListaClientesPorPerfil, measured from 23:59:59
                // of dataConsulta's day. The 9999 given to a client with no invoice or no contact
                // puts that client in the INATIVO bucket of the profile table.
                cliente.DiasUltimaNota = (int)(cliente.DataUltimaNota == null ? 9999 : (parametros.DataFim - (DateTime)cliente.DataUltimaNota).Days);
                cliente.DiasUltimoContato = (int)(cliente.DataUltimoContato == null ? 9999 : (parametros.DataFim - (DateTime)cliente.DataUltimoContato).Days);
            }

        }

        /// <summary>
        /// Returns a correlated subquery that yields sqlValor over the client's invoices whose
        /// FATOPERACAO equals the highest FATOPERACAO among its finished ('F') sale invoices (type
        /// 'S', subtype 'N') in 'B' or 'T' departments dated before parametroData. Every argument
        /// is SQL text pasted in, not a value; the callers here pass column references and the bind
        /// name :DataFim.
        /// </summary>
        private string SqlUltimaNotaCliente(string tabela, string sqlValor, string parametroData, string parametroEmpresa, string parametroRevenda,
            string parametroCliente)
        {
            // The inner query needs its own alias so that it does not clash with the outer alias
            // it correlates to; for example, tabela "FMC" gives "FMC1".
            string tabelaSq = tabela + "1";

            // Because of the inner joins, an invoice can supply the highest FATOPERACAO only if it
            // has at least one item row, an OFI_ATENDIMENTO contact and a seller reached through
            // that contact.
            return $@"SELECT {sqlValor} FROM FAT_MOVIMENTO_CAPA {tabela} 
                            WHERE {tabela}.EMPRESA = {parametroEmpresa}
                                AND {tabela}.REVENDA = {parametroRevenda}
                                AND {tabela}.CLIENTE = {parametroCliente}
                                AND {tabela}.FATOPERACAO = (SELECT MAX(FATOPERACAO) FROM FAT_MOVIMENTO_CAPA {tabelaSq}
                                INNER JOIN FAT_MOVIMENTO_ITEM FMI1 ON 
                                ( FMI1.EMPRESA = {tabelaSq}.EMPRESA 
                                    AND FMI1.REVENDA = {tabelaSq}.REVENDA
                                    AND FMI1.NUMERO_NOTA_FISCAL = {tabelaSq}.NUMERO_NOTA_FISCAL
                                    AND FMI1.TIPO_TRANSACAO = {tabelaSq}.TIPO_TRANSACAO
                                    AND FMI1.SERIE_NOTA_FISCAL = {tabelaSq}.SERIE_NOTA_FISCAL
                                    AND FMI1.CONTADOR = {tabelaSq}.CONTADOR )
                                INNER JOIN OFI_ATENDIMENTO OA1 ON
                                ( OA1.EMPRESA = {tabelaSq}.EMPRESA 
                                    AND OA1.REVENDA = {tabelaSq}.REVENDA
                                    AND OA1.CONTATO = {tabelaSq}.CONTATO )
                                INNER JOIN FAT_VENDEDOR FV1 ON
                                ( FV1.EMPRESA = {tabelaSq}.EMPRESA 
                                    AND FV1.REVENDA = {tabelaSq}.REVENDA
                                    AND FV1.VENDEDOR = OA1.VENDEDOR )
                                INNER JOIN FAT_TIPO_TRANSACAO FT1 ON (FT1.TIPO_TRANSACAO = {tabelaSq}.TIPO_TRANSACAO)
                                INNER JOIN GER_DEPARTAMENTO GD ON (GD.EMPRESA = {tabelaSq}.EMPRESA AND GD.REVENDA = {tabelaSq}.REVENDA AND GD.DEPARTAMENTO = {tabelaSq}.DEPARTAMENTO)
                                WHERE {tabelaSq}.STATUS = 'F'
                                AND {tabelaSq}.DTA_ENTRADA_SAIDA < {parametroData}
                                AND GD.IDENTIFICACAO IN ('B', 'T')
                                AND FT1.TIPO = 'S'
                                AND FT1.SUBTIPO_TRANSACAO = 'N' 
                                AND {tabela}.CLIENTE = {tabelaSq}.CLIENTE )";
        }

        /// <summary>
        /// Correlated subquery for the latest DTA_PROVIDENCIA among a client's contacts with ORIGEM
        /// 'P', restricted to clients in some VEP portfolio. condicao must tie tabela to the outer
        /// client. When parametroVendedor is null or empty, which is how the one call here uses it,
        /// no seller filter is added.
        /// </summary>
        private string SqlUltimoContatoCliente(string tabela, string condicao, string parametroVendedor = null)
        {
            return $@"SELECT MAX(CP1.DTA_PROVIDENCIA) FROM CAC_CONTATO {tabela}
                    INNER JOIN CAC_PROVIDENCIA CP1 ON ({tabela}.EMPRESA = CP1.EMPRESA AND {tabela}.REVENDA = CP1.REVENDA AND {tabela}.CONTATO = CP1.CONTATO)
                    INNER JOIN FAT_CLIENTE_VENDEDOR FCV1 ON ({tabela}.EMPRESA = FCV1.EMPRESA AND {tabela}.REVENDA = FCV1.REVENDA AND {tabela}.CLIENTE = FCV1.CLIENTE)
                WHERE {condicao} AND {tabela}.ORIGEM = 'P' AND FCV1.CARTEIRA_VEP = 'S' {(string.IsNullOrEmpty(parametroVendedor) ? "" : "AND FCV1.VENDEDOR = " + parametroVendedor)} 
                    GROUP BY {tabela}.CLIENTE ";
        }

        /// <summary>
        /// Builds a scalar sales subquery in three parts. A shared FROM/WHERE body selects finished
        /// sale invoices credited through FAT_NOTAS_VENDEDOR, limited by the :Empresa and :Revenda
        /// binds and optionally by seller and portfolio flag. A period filter follows, and
        /// sqlCliente is appended last, so it must begin with AND.
        /// </summary>
        private string SqlVendasNoPeriodoPorCliente(
            string parametroVendedor,
            string sqlCliente,
            string sqlValor,
            string parametroDataInicio,
            string parametroDataFim,
            bool clientesCarteira = true,
            bool filtraClientesAtivos = false)
        {
            string sql = $@"FROM FAT_CLIENTE FC1
                        LEFT JOIN FAT_CLIENTE_VENDEDOR FCV ON (FC1.CLIENTE = FCV.CLIENTE)
                        INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (FMC.CLIENTE = FC1.CLIENTE)
                        INNER JOIN FAT_NOTAS_VENDEDOR FNV ON (FMC.EMPRESA = FNV.EMPRESA AND FMC.REVENDA = FNV.REVENDA
                                    AND FMC.NUMERO_NOTA_FISCAL = FNV.NUMERO_NOTA_FISCAL AND FMC.SERIE_NOTA_FISCAL = FNV.SERIE_NOTA_FISCAL 
                                    AND FMC.TIPO_TRANSACAO = FNV.TIPO_TRANSACAO AND FMC.CONTADOR = FNV.CONTADOR 
                                    AND (FNV.TIPO_VENDEDOR = 'N' OR FNV.TIPO_VENDEDOR IS NULL)) 
                        INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) 
                        INNER JOIN GER_DEPARTAMENTO GD ON (GD.EMPRESA = FMC.EMPRESA AND GD.REVENDA = FMC.REVENDA AND GD.DEPARTAMENTO = FMC.DEPARTAMENTO) 
                        WHERE FCV.EMPRESA = :Empresa
                            AND FCV.REVENDA = :Revenda
                            AND FMC.CLIENTE = FC1.CLIENTE 
                            AND GD.IDENTIFICACAO IN ('B', 'T')
                            AND FCV.EMPRESA = FNV.EMPRESA
                            AND FCV.REVENDA = FNV.REVENDA
                            {(string.IsNullOrEmpty(parametroVendedor) ? "" : "AND FCV.VENDEDOR = " + parametroVendedor)}
                            AND FMC.STATUS = 'F'
                            AND FTT.TIPO = 'S'
                            AND FTT.SUBTIPO_TRANSACAO = 'N'
                            {(clientesCarteira ? "AND FCV.CARTEIRA_VEP = 'S'" : "")} ";

            string periodo;
            // An empty start date makes the period an open range from parametroDataFim onward.
            // Otherwise BETWEEN includes both bounds, so a window ending at 23:59:59 still counts
            // an invoice stamped at that last second.
            if (string.IsNullOrEmpty(parametroDataInicio))
            {
                periodo = " AND FMC.DTA_ENTRADA_SAIDA >= " + parametroDataFim + " ";
            }
            else
            {
                periodo = $@" AND FMC.DTA_ENTRADA_SAIDA BETWEEN {parametroDataInicio} AND {parametroDataFim} ";
            }

            // Quando precisa saber se o cliente ja comprou antes da data.
            if (filtraClientesAtivos)
            {
                // The nested {sql} is still the original body, because the whole right-hand side
                // is built before sql is reassigned. That inner copy excludes clients that also
                // have a qualifying invoice dated after parametroDataFim.
                sql = "SELECT " + sqlValor + " " + sql + periodo + $@" AND FMC.CLIENTE NOT IN (SELECT FC1.CLIENTE {sql} AND FMC.DTA_ENTRADA_SAIDA > {parametroDataFim} )" + sqlCliente;
            }
            else
            {
                sql = "SELECT " + sqlValor + " " + sql + periodo + sqlCliente;
            }

            return sql;
        }

        /// <summary>
        /// Identifica o vendedor pela empresa, revenda e usuario
        /// Caso não encontre, gera uma excessão.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="usuario"></param>
        /// <returns></returns>
        internal int ObtemVendedor(int empresa, int revenda, int usuario)
        {
            string sql = "SELECT VENDEDOR FROM FAT_VENDEDOR WHERE EMPRESA = :empresa AND REVENDA = :revenda AND USUARIO = :usuario";
            int? vendedor = DbContext.ObterScalar<int?>(sql, new { empresa, revenda, usuario });

            // A null result means the user has no seller record here; it is reported as an
            // exception with HTTP status 412 and the empresa.revenda pair in the message.
            if (vendedor != null)
            {
                return vendedor.Value;
            }
            else
            {
                throw new BeltaroException($"Usuário selecionado não possui cadastro de vendedor para a empresa.revenda ({empresa}.{revenda})", httpStatusCode: 412);
            }
        }

        /// <summary>
        /// Lista os mapeamentos de conquistas do vendedor. 
        /// </summary>
        /// <returns></returns>
        private List<EstruturaRelacionamentoColunas> ListarMapeamentosConquistasVendedor()
        {
            // Each entry pairs a row field name (NomeColuna) with its header text (TituloColuna)
            // for the achievements table.
            return new List<EstruturaRelacionamentoColunas>() {
                new EstruturaRelacionamentoColunas ()
                {
                    NomeColuna = "Nome",
                    TituloColuna = "CONQUISTAS DO VENDEDOR",
                },
                new EstruturaRelacionamentoColunas ()
                {
                    NomeColuna = "Descricao",
                    TituloColuna = "DESCRIÇÃO",
                },
                new EstruturaRelacionamentoColunas ()
                {
                    NomeColuna = "Quantidade",
                    TituloColuna = "QUANTIDADE",
                },
                new EstruturaRelacionamentoColunas ()
                {
                    NomeColuna = "Vendas",
                    TituloColuna = "VENDAS",
                }
            };
        }

        /// <summary>
        /// Obtém as conquistas do vendedor
        /// </summary>
        /// <returns></returns>
        private List<ConquistaVendedorModel> ObterConquistasDoVendedor(int empresa, int revenda, int vendedor, DateTime dataConsulta)
        {

            // The achievements window starts at PrimeiroDia() of dataConsulta and ends at 23:59:59
            // of dataConsulta itself, so invoices dated after the query day are not counted.
            ParametrosVendedorModel parametros = new ParametrosVendedorModel(empresa, revenda, vendedor, dataConsulta.PrimeiroDia().Date, dataConsulta.Date.AddHours(23).AddMinutes(59).AddSeconds(59));
            List<ConquistaVendedorModel> ConquistasVendedor = new List<ConquistaVendedorModel>();

            // The rows come in a fixed order, new clients first and reactivated clients second,
            // and each query result gets its display name and description here.
            ConquistaVendedorModel clientesNovos = ObterVendasClientesNovos(parametros);
            clientesNovos.Nome = "Novos Clientes";
            clientesNovos.Descricao = "Clientes que compraram pela primeira vez na concessionária, dentro do mês atual";
            ConquistasVendedor.Add(clientesNovos);

            // Uses the same parametros window as the new-clients row, so both achievement rows
            // describe the same period.
            ConquistaVendedorModel clientesReativados = ObterVendasClientesReativados(parametros);
            clientesReativados.Nome = "Clientes reativados";
            clientesReativados.Descricao = "Clientes que passaram da classificação \"inativos\" para \"ativos\", dentro do mês atual.";
            ConquistasVendedor.Add(clientesReativados);

            return ConquistasVendedor;
        }

        /// <summary>
        /// Returns an open NOT EXISTS fragment over sale invoices (type 'S', subtype 'N') in 'B' or
        /// 'T' departments for the same :Empresa, :Revenda and client, where tabela is the outer
        /// alias whose CLIENTE is matched. The closing parenthesis is not added here, so
        /// complemento must supply any extra conditions followed by ')', as each caller in this
        /// class does.
        /// </summary>
        private string CondicaoNotaNaoExiste(string tabela, string complemento)
        {
            return @"NOT EXISTS (SELECT FC1.NUMERO_NOTA_FISCAL 
                                FROM FAT_MOVIMENTO_CAPA FC1 
                                INNER JOIN FAT_TIPO_TRANSACAO FTT1 ON (FTT1.TIPO_TRANSACAO = FC1.TIPO_TRANSACAO)
                                INNER JOIN GER_DEPARTAMENTO GD1 ON (GD1.EMPRESA = FC1.EMPRESA AND GD1.REVENDA = FC1.REVENDA AND GD1.DEPARTAMENTO = FC1.DEPARTAMENTO)
                                    WHERE FC1.EMPRESA = :Empresa 
                                        AND FC1.REVENDA = :Revenda
                                        AND FC1.CLIENTE = " + tabela + $@".CLIENTE
                                        AND GD1.IDENTIFICACAO IN ('B', 'T')
                                        AND FTT1.TIPO = 'S'
                                        AND FTT1.SUBTIPO_TRANSACAO = 'N'
                                        {complemento}";
        }

        /// <summary>
        /// Obtém os dados de validação de número de notas para clientes reativados (task 1153944)
        /// </summary>
        private ConquistaVendedorModel ObterVendasClientesReativados(ParametrosVendedorModel parametros)
        {
            // true selects the aggregated form of the reactivation query, which returns a count
            // and a total.
            string sql = SqlConsultaVendasClientesReativados(true);

            ConquistaVendedorModel conquistaClienteReativado = DbContext.Obter<ConquistaVendedorModel>(sql, parametros, timeout: 300);

            // When no row is mapped, a zero count and zero value are returned, so the achievements
            // table always has this row.
            if (conquistaClienteReativado == null)
            {
                conquistaClienteReativado = new ConquistaVendedorModel()
                {
                    Quantidade = 0,
                    Valor = 0,
                };
            }

            return conquistaClienteReativado;
        }

        /// <summary>
        /// Obtém os dados de validação de número de notas para clientes reativados (task 1153944)
        /// </summary>
        private List<ConquistaVendedorDetalhesModel> ObterDetalhesVendasClientesReativados(ParametrosVendedorModel parametros)
        {
            // false selects the per-client form. It shares every filter with the aggregated form,
            // so this list has one row for each client counted in Quantidade.
            string sql = SqlConsultaVendasClientesReativados(false);

            List<ConquistaVendedorDetalhesModel> ClientesReativados = DbContext.ObterLista<ConquistaVendedorDetalhesModel>(sql, parametros, timeout: 300);

            return ClientesReativados;
        }

        private string SqlConsultaVendasClientesReativados(bool sintetico)

        {
            // Base query with one row per sale invoice of a VEP portfolio client of the seller
            // inside the window. Both forms wrap it in GROUP BY client, so each client carries its
            // first invoice date in the window and its net total (invoice total minus discount).
            string sql = $@"SELECT (MIN(FMC.DTA_ENTRADA_SAIDA)) DTA_ENTRADA_SAIDA, 
                            FMC.CLIENTE, 
                            FC.NOME, 
                            SUM(FMC.TOT_NOTA_FISCAL - COALESCE(FMC.VALDESCONTO, 0)) TOT_NOTA_FISCAL
                            FROM FAT_CLIENTE_VENDEDOR FCV
                                INNER JOIN fat_movimento_capa fmc ON (FMC.CLIENTE = FCV.CLIENTE AND FMC.EMPRESA = FCV.EMPRESA AND FMC.REVENDA = FCV.REVENDA)
                                inner join fat_cliente fc on (fmc.cliente = fc.cliente) 
                                inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) 
                                inner join ger_departamento gd on (gd.empresa = fmc.empresa and gd.revenda = fmc.revenda and gd.departamento = fmc.departamento) 
                            where FCV.empresa = :Empresa 
                                and FCV.revenda = :Revenda
                                and FCV.vendedor = :Vendedor 
                                AND FCV.CARTEIRA_VEP = 'S'
                                and gd.identificacao in ('B', 'T') 
                                AND FTT.TIPO = 'S'
                                AND FTT.SUBTIPO_TRANSACAO = 'N'
                                and fmc.dta_entrada_saida between :DataInicio and :DataFim";

            // A worked example in day numbers: if a client's first invoice in the window is on day
            // 100, there must be no sale invoice from day 9 to day 99 and at least one before day
            // 9.
            if (sintetico)
            {
                // Counts reactivated clients. A client in the current period qualifies when they
                // had no sale invoice from 91 days up to 1 day before their first invoice in the
                // period, but had one before that, so a first-time buyer is not counted. The grouped
                // subquery yields one row per client, so COUNT(*) is a count of clients.
                sql = @"SELECT COUNT(*) Quantidade,
                        SUM(NOTA.TOT_NOTA_FISCAL) Valor
                        FROM ( " + sql + @" GROUP BY FMC.CLIENTE, FC.NOME) NOTA WHERE " +

                        CondicaoNotaNaoExiste("NOTA", @"AND FC1.DTA_ENTRADA_SAIDA BETWEEN (NOTA.DTA_ENTRADA_SAIDA - 91) AND (NOTA.DTA_ENTRADA_SAIDA - 1))") +
                        " AND NOT (" + CondicaoNotaNaoExiste("NOTA", @"AND FC1.DTA_ENTRADA_SAIDA < (NOTA.DTA_ENTRADA_SAIDA - 91))") + ")";
            }
            else
            {
                // Same grouping and reactivation conditions as the aggregated branch, but it
                // returns client code and name instead of totals.
                sql = @"SELECT NOTA.CLIENTE CodigoCliente,
                        NOTA.NOME NomeCliente
                        FROM ( " + sql + @" GROUP BY FMC.CLIENTE, FC.NOME) NOTA WHERE " +

                        CondicaoNotaNaoExiste("NOTA", @"AND FC1.DTA_ENTRADA_SAIDA BETWEEN (NOTA.DTA_ENTRADA_SAIDA - 91) AND (NOTA.DTA_ENTRADA_SAIDA - 1))") +
                        " AND NOT (" + CondicaoNotaNaoExiste("NOTA", @"AND FC1.DTA_ENTRADA_SAIDA < (NOTA.DTA_ENTRADA_SAIDA - 91))") + ")";
            }

            return sql;
        }

        /// <summary>
        /// Obtém os dados de vendas de clientes novos
        /// </summary>
        /// <param name="parametros"></param>
        /// <returns></returns>
        private ConquistaVendedorModel ObterVendasClientesNovos(ParametrosVendedorModel parametros)
        {
            // Counts the distinct clients that have a qualifying first invoice and sums their net
            // value. A client with several qualifying invoices is counted once, but every one of
            // those invoices is added to the sum.
            var sql = @"SELECT COUNT(DISTINCT(FMC.CLIENTE)) Quantidade,
                            SUM(FMC.TOT_NOTA_FISCAL - COALESCE(VALDESCONTO, 0)) Valor " + SqlConsultaVendasClientesNovos();

            ConquistaVendedorModel conquistaClienteNovo = DbContext.Obter<ConquistaVendedorModel>(sql, parametros, timeout: 300);

            // Same zero fallback as for reactivated clients, so the new-clients row is never
            // missing.
            if (conquistaClienteNovo == null)
            {
                conquistaClienteNovo = new ConquistaVendedorModel()
                {
                    Quantidade = 0,
                    Valor = 0,
                };
            }

            return conquistaClienteNovo;
        }

        /// <summary>
        /// Obtém os dados dos clientes para últimas validações em conquista de cliente novo
        /// </summary>
        /// <param name="parametros"></param>
        /// <returns></returns>
        private List<ConquistaVendedorDetalhesModel> ObterDetalhesVendasClientesNovos(ParametrosVendedorModel parametros)
        {
            // Returns one row per qualifying invoice, not per client, so a client can appear more
            // than once while the count in ObterVendasClientesNovos uses DISTINCT.
            string sql = @"SELECT FMC.CLIENTE CodigoCliente,
	                        FC.NOME NomeCliente,
	                        FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
	                        FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
	                        FMC.TIPO_TRANSACAO Transacao,
	                        (FMC.TOT_NOTA_FISCAL - COALESCE(VALDESCONTO, 0)) Valor " + SqlConsultaVendasClientesNovos();

            List<ConquistaVendedorDetalhesModel> ClientesNovos = DbContext.ObterLista<ConquistaVendedorDetalhesModel>(sql, parametros, timeout: 300);

            return ClientesNovos;
        }

        private string SqlConsultaVendasClientesNovos()
        {
            // Keeps invoices in the window credited to the seller through the OFI_ATENDIMENTO
            // contact, but only when the client has no other sale invoice with a different number
            // dated earlier. Two first invoices with the same timestamp both qualify, since
            // neither is earlier than the other.
            return @"from fat_movimento_capa fmc 
                                inner join fat_cliente fc on (fmc.cliente = fc.cliente) 
                                inner join ofi_atendimento oa on (oa.empresa = fmc.empresa and oa.revenda = fmc.revenda and oa.contato = fmc.contato) 
                                inner join ger_departamento gd on (gd.empresa = fmc.empresa and gd.revenda = fmc.revenda and gd.departamento = fmc.departamento) 
                            where fmc.empresa = :Empresa 
                                and fmc.revenda = :Revenda
                                and oa.vendedor = :Vendedor 
                                and gd.identificacao in ('B', 'T') 
                                and fmc.dta_entrada_saida between :DataInicio and :DataFim
                                and " + CondicaoNotaNaoExiste("FMC", @"and fc1.numero_nota_fiscal <> fmc.numero_nota_fiscal
                                            and fc1.dta_entrada_saida < fmc.dta_entrada_saida)");
        }

        /// <summary>
        /// Lista os mapeamentos de perfil de carteira do vendedor. 
        /// </summary>
        /// <returns></returns>
        private List<EstruturaRelacionamentoColunas> ListarMapeamentosPerfilCarteira()
        {
            // Column entries for the profile table, matching the Nome, Descricao and Quantidade
            // values that ObterPerfilCarteiraDoVendedor fills.
            return new List<EstruturaRelacionamentoColunas>() {
                new EstruturaRelacionamentoColunas ()
                {
                    NomeColuna = "Nome",
                    TituloColuna = "PERFIL DA CARTEIRA DO VENDEDOR",
                },
                new EstruturaRelacionamentoColunas ()
                {
                    NomeColuna = "Descricao",
                    TituloColuna = "DESCRIÇÃO",
                },
                new EstruturaRelacionamentoColunas ()
                {
                    NomeColuna = "Quantidade",
                    TituloColuna = "QUANTIDADE",
                }
            };
        }

        /// <summary>
        /// Obtém o perfil de clientes na carteira do vendedor
        /// </summary>
        /// <returns></returns>
        private List<PerfilCarteiraVendedorModel> ObterPerfilCarteiraDoVendedor()
        {
            // The four buckets split DiasUltimaNota at 30, 60 and 90 with no gaps or overlaps, so
            // every statistics row falls into exactly one. For example, 30 is ATIVOS, 31 is EM
            // RISCO, and both 91 and the 9999 placeholder are INATIVO.
            List<PerfilCarteiraVendedorModel> 
                PerfilCarteiraVendedorModel = new List<PerfilCarteiraVendedorModel>() {
                    new PerfilCarteiraVendedorModel(){Nome="ATIVOS", Descricao="Clientes que realizaram ao menos uma compra nos últimos 30 dias", 
                        Quantidade = EstatisticaVendedor.FindAll(x => x.DiasUltimaNota <= 30).Count },
                     new PerfilCarteiraVendedorModel(){Nome="EM RISCO", Descricao="Clientes que realizaram ao menos uma compra entre o 31º  e o 60º  dias anteriores à data de hoje", 
                        Quantidade = EstatisticaVendedor.FindAll(x => x.DiasUltimaNota > 30 && x.DiasUltimaNota <= 60).Count },
                     new PerfilCarteiraVendedorModel(){Nome="INATIVANDO", Descricao="Clientes que realizaram ao menos uma compra entre o 61º  e o 90º  dias anteriores à data de hoje", 
                        Quantidade = EstatisticaVendedor.FindAll(x => x.DiasUltimaNota > 60 && x.DiasUltimaNota <= 90).Count },
                    new PerfilCarteiraVendedorModel(){Nome="INATIVO", Descricao="Clientes que não realizaram nenhuma compra nos últimos 90 dias", 
                        Quantidade = EstatisticaVendedor.FindAll(x => x.DiasUltimaNota > 90).Count },
                };
            // Since the buckets cover every value, this sum equals the number of rows in
            // EstatisticaVendedor, and the total row is appended after the four buckets.
            var quantidadeTotal = 0;
            PerfilCarteiraVendedorModel.ForEach(x => quantidadeTotal += x.Quantidade);

            PerfilCarteiraVendedorModel disbr = new PerfilCarteiraVendedorModel() { Nome = "TOTAL DE CLIENTES", Descricao = "Somatório de todas as classificações", Quantidade = quantidadeTotal };

            PerfilCarteiraVendedorModel.Add(disbr);

            return PerfilCarteiraVendedorModel;
        }

        /// <summary>
        /// Lista os mapeamentos da distribuição da carteira do vendedor. 
        /// </summary>
        /// <returns></returns>
        private List<EstruturaRelacionamentoColunas> ListarMapeamentosDistribuicaoCarteira()
        {
            return new List<EstruturaRelacionamentoColunas>() {
                new EstruturaRelacionamentoColunas ()
                {
                    NomeColuna = "Nome",
                    TituloColuna = "DISTRIBUIÇÃO DA CARTEIRA DO VENDEDOR",
                },
                new EstruturaRelacionamentoColunas ()
                {
                    NomeColuna = "Descricao",
                    TituloColuna = "DESCRIÇÃO",
                },
                new EstruturaRelacionamentoColunas ()
                {
                    NomeColuna = "ValorFormatado",
                    TituloColuna = "VALOR",
                }
            };
        }

        /// <summary>
        /// Obtém a distribuição da carteira do vendedor
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns></returns>
        private List<DistribuicaoCarteiraVendedorModel> ObterDistribuicaoCarteiraDoVendedor(int empresa, int revenda)
        {

            // Thresholds are read per empresa and revenda. Category 1 is a ValorMedio at or above
            // ValorCliente1, category 2 runs from ValorCliente2 up to ValorCliente1, and category
            // 3 from ValorCliente3 up to ValorCliente2. With descending thresholds, a client below
            // ValorCliente3 is in no category.
            VolumeClienteVEP volumesVep = PecParametroModulo.ObterVolumeClienteVEP(empresa, revenda);

            List<DistribuicaoCarteiraVendedorModel> DistribuicaoCarteiraVendedorModel = new List<DistribuicaoCarteiraVendedorModel>() {
                    new DistribuicaoCarteiraVendedorModel(){Nome="Cliente 1", Descricao="Quantidade de clientes na categoria 1",
                        Valor = EstatisticaVendedor.FindAll(x => x.ValorMedio >= volumesVep.ValorCliente1).Count },
                    new DistribuicaoCarteiraVendedorModel(){Nome="Cliente 2", Descricao="Quantidade de clientes na categoria 2",
                        Valor = EstatisticaVendedor.FindAll(x => x.ValorMedio < volumesVep.ValorCliente1 && x.ValorMedio >= volumesVep.ValorCliente2).Count },
                   new DistribuicaoCarteiraVendedorModel(){Nome="Cliente 3", Descricao="Quantidade de clientes na categoria 3",
                        Valor = EstatisticaVendedor.FindAll(x => x.ValorMedio < volumesVep.ValorCliente2 && x.ValorMedio >= volumesVep.ValorCliente3).Count },
                };

            // The total counts only the three categories, not every row in EstatisticaVendedor.
            var valorTotal = 0;
            DistribuicaoCarteiraVendedorModel.ForEach(x => valorTotal += x.Valor);

            DistribuicaoCarteiraVendedorModel disbr = new DistribuicaoCarteiraVendedorModel() { Nome= "TOTAL DE CLIENTES", Descricao= "Somatório de todas as classificações", Valor = valorTotal, ValorFormatado = $"{valorTotal}" };

            foreach (DistribuicaoCarteiraVendedorModel distribuicaoCarteiraVendedorModel in DistribuicaoCarteiraVendedorModel)
            {
                // Percentages are taken against the three-category total. For example, counts 2, 3
                // and 5 give a total of 10 and percentages 20, 30 and 50, each shown with two
                // decimals after its count; a zero total shows 0 for every row. The total row is
                // added after this loop, so it keeps the plain count set above.
                decimal percCliente = valorTotal > 0 ? (new decimal(100) * (decimal)distribuicaoCarteiraVendedorModel.Valor / valorTotal).Arredonda(2) : 0;
                distribuicaoCarteiraVendedorModel.ValorFormatado = $"{distribuicaoCarteiraVendedorModel.Valor} ({percCliente:F2}%)";
            }

            DistribuicaoCarteiraVendedorModel.Add(disbr);

            return DistribuicaoCarteiraVendedorModel;
        }

        /// <summary>
        /// Lista os mapeamentos do TOP10 de clientes do vendedor. 
        /// </summary>
        /// <returns></returns>
        private List<EstruturaRelacionamentoColunas> ListarMapeamentosTop10(DateTime dataConsulta)
        {
            // The headers carry month names derived from dataConsulta, formatted with "MMMM" in
            // the current culture and upper-cased. The value and ranking NomeColuna entries match
            // the Top10VendedorModel properties that ObterTop10Vendedor sets.
            return new List<EstruturaRelacionamentoColunas>() {
                new EstruturaRelacionamentoColunas ()
                {
                    NomeColuna = "NomeCliente",
                    TituloColuna = "NOME DO CLIENTE",
                },
                new EstruturaRelacionamentoColunas ()
                {
                    NomeColuna = "ValorMesAtual",
                    TituloColuna = "TOTAL COMPRADO " + dataConsulta.ToString("MMMM").ToUpper(),
                },
                new EstruturaRelacionamentoColunas ()
                {
                    NomeColuna = "RankingMesAtual",
                    TituloColuna = "RANKING DO MÊS",
                    NomeColunaIcone = "IconeMesAtual",
                },
                new EstruturaRelacionamentoColunas ()
                {
                    NomeColuna = "ValorMes_1",
                    TituloColuna = "TOTAL COMPRADO " + dataConsulta.AddMonths(-1).ToString("MMMM").ToUpper(),
                },
                new EstruturaRelacionamentoColunas ()
                {
                    NomeColuna = "RankingMes_1",
                    TituloColuna = "RANKING DO MÊS",
                    NomeColunaIcone = "IconeMes_1",
                },
                new EstruturaRelacionamentoColunas ()
                {
                    NomeColuna = "ValorMes_2",
                    TituloColuna = "TOTAL COMPRADO " + dataConsulta.AddMonths(-2).ToString("MMMM").ToUpper(),
                },
                new EstruturaRelacionamentoColunas ()
                {
                    NomeColuna = "RankingMes_2",
                    TituloColuna = "RANKING DO MÊS",
                    NomeColunaIcone = "IconeMes_2",
                },
                new EstruturaRelacionamentoColunas ()
                {
                    NomeColuna = "ValorMes_3",
                    TituloColuna = "TOTAL COMPRADO " + dataConsulta.AddMonths(-3).ToString("MMMM").ToUpper(),
                },
                new EstruturaRelacionamentoColunas ()
                {
                    NomeColuna = "RankingMes_3",
                    TituloColuna = "RANKING DO MÊS",
                }
            };
        }

        /// <summary>
        /// Obtém o TOP10 de clientes do vendedor
        /// </summary>
        /// <returns></returns>
        private List<Top10VendedorModel> ObterTop10Vendedor()
        {
            List<Top10VendedorModel> Top10Vendedor = new List<Top10VendedorModel> ();

            // i is both the next current-month ranking and one more than the number of rows added
            // so far. After ten rows the loop keeps running but adds nothing, so the table has at
            // most ten rows, taken in the statistics order: current month descending, then
            // previous month descending.
            var i = 1;
            foreach (var cliente in EstatisticaVendedor)
            {
                if (i <= 10)
                {
                    // A client with no sales in the current or previous month is skipped without
                    // using up a ranking number, so the rankings stay consecutive.
                    if (cliente.ValorMesAtual > 0 || cliente.ValorMes_1 > 0)
                    {
                        // A client's rank for an earlier month is its position among all clients
                        // whose value that month is equal or higher, sorted in descending order
                        // with ties broken by current-month value. For example, month _1 values A
                        // 500, B 300 and C 300, with current values B 100 and C 200, give the
                        // order A, C, B, so B ranks 3.
                        List<DadosParaMontarPerfilVendedorModel> ClientesValorMes1 = EstatisticaVendedor.FindAll(x => x.ValorMes_1 >= cliente.ValorMes_1);
                        ClientesValorMes1.Sort((a, b) => ComparaValores(a, b, 1));

                        List<DadosParaMontarPerfilVendedorModel> ClientesValorMes2 = EstatisticaVendedor.FindAll(x => x.ValorMes_2 >= cliente.ValorMes_2);
                        ClientesValorMes2.Sort((a, b) => ComparaValores(a, b, 2));

                        List<DadosParaMontarPerfilVendedorModel> ClientesValorMes3 = EstatisticaVendedor.FindAll(x => x.ValorMes_3 >= cliente.ValorMes_3);
                        ClientesValorMes3.Sort((a, b) => ComparaValores(a, b, 3));

                        Top10VendedorModel top10Cliente = new Top10VendedorModel()
                        {
                            NomeCliente = cliente.NomeCliente,
                            RankingMesAtual = i,
                            ValorMesAtual = cliente.ValorMesAtual,
                            RankingMes_1 = ClientesValorMes1.IndexOf(cliente) + 1,
                            ValorMes_1 = cliente.ValorMes_1,
                            RankingMes_2 = ClientesValorMes2.IndexOf(cliente) + 1,
                            ValorMes_2 = cliente.ValorMes_2,
                            RankingMes_3 = ClientesValorMes3.IndexOf(cliente) + 1,
                            ValorMes_3 = cliente.ValorMes_3
                        };
                        Top10Vendedor.Add(top10Cliente);
                        i++;
                    }
                }
            }

            return Top10Vendedor;
        }

        /// <summary>
        /// Comparison for descending sorts: b is compared with a, so larger values come first. mes
        /// 1 to 3 selects an earlier month, and mes 0 compares the current month and returns that
        /// result even on a tie.
        /// </summary>
        private int ComparaValores(DadosParaMontarPerfilVendedorModel a, DadosParaMontarPerfilVendedorModel b, int mes)
        {
            int c = 0;
            switch (mes)
            {
                case 0:
                    c = b.ValorMesAtual.CompareTo(a.ValorMesAtual);
                    break;
                case 1:
                    c = b.ValorMes_1.CompareTo(a.ValorMes_1);
                    break;
                case 2:
                    c = b.ValorMes_2.CompareTo(a.ValorMes_2);
                    break;
                case 3:
                    c = b.ValorMes_3.CompareTo(a.ValorMes_3);
                    break;
            }

            // Only earlier-month comparisons fall back, and a single step is enough to break ties
            // between clients with equal values in that month.
            if (c==0 && mes > 0)
            {
                return ComparaValores(a, b, 0);
            }

            return c;
        }
    }
}
