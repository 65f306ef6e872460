/*
 * Builds expedition indicators for picking lists: a timing table per PEC_ROMANEIO row and bar
 * charts of separated and inconsistent quantities. Every query is a UNION ALL of two halves that
 * share the SqlWhere filter: one joins the current PEC_PECA_BALCAO rows (SqlFrom) and excludes
 * contacts that already have history, and the other joins PEC_PECA_BALCAO_HISTORICO
 * (SqlFromHistorico). Only :Empresa, :Revenda and, where used, :Motivo or :Usuario are bound as
 * parameters; the period dates are written into the SQL as literals in the dialect reported by
 * BancoDeDados. The chart methods merge the two halves in memory, fill a DadosGraficoModel and
 * hand it to FuncoesDashboard.MontaDadosGrafico.
 */
using MelveLin.DTO.Models.VEP.Request;
using MelveLin.DTO.Models.VEP.Response;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;
using NPOI.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Application.VEP.Modulo.Expedicao
{
    /// <summary>
    /// Query and chart builder for the expedition indicator screens, using the DbContext inherited
    /// from BaseModulo for every query.
    /// </summary>
    public class IndicadoresModulo : BaseModulo
    {
        /// <summary>
        /// Any database that DbContext does not report as SQL Server is treated as Oracle. SqlWhere
        /// passes this value to CNPUtils.DataHoraPSql, and SqlTratamentoData compares it against
        /// "ORACLE" to choose its day-truncation syntax.
        /// </summary>
        public string BancoDeDados
        {
            get
            {
                if (DbContext.IsSqlServer()) return "SQLSERVER";
                else return "ORACLE";
            }
        }

        /// <summary>
        /// Returns one timing row per romaneio, requester, separator, expeditor and motivo, with
        /// quantities summed. The first half reads expedition start and end from PPB, and the
        /// second reads them from PIH. The NOT EXISTS in the first half removes contacts that have
        /// history, so a contact's rows come from only one half. The column names of the union come
        /// from the first SELECT, so the DataRequisicao alias in the second half still maps to
        /// DataEmissaoRomaneio.
        /// </summary>
        public List<IndicadoresAbaTempoResponse> ObterDadosAbaTempos(IndicadoresPesquisaRequest filtro)
        {
            // The text ends in "WHERE " because SqlWhere starts with a bare condition, so SqlFrom
            // must come before it and nothing may sit between WHERE and the filter.
            var sql =
                $@"SELECT PR.ROMANEIO AS Romaneio,
                         GU.NOME AS Vendedor,
                         PR.DTA_REQUISICAO AS DataEmissaoRomaneio,
                         GU1.NOME AS Separador,
                         GU1.USUARIO AS UsuarioSeparador,
                         PR.DTA_INICIO_SEPARACAO AS DataInicioSeparacao,
                         PR.DTA_ENTREGA_EXPEDICAO DataFimSeparacao,
                         GU2.NOME AS Expedidor,
                         max(PPB.DTA_EXPEDICAO) AS DataExpedicaoInicio,
                         max(PPB.DTA_EXPEDICAO_FIM) AS DataExpedicaoFim,
                         sum(PR.QUANTIDADE) AS QuantidadeSeparada,
                         sum(PR.QTD_CONFERIDA) AS QuantidadeConferida,
                         GM.DES_MOTIVO AS DescricaoMotivo,
                         GM.MOTIVO AS Motivo
                         {SqlFrom()} WHERE  ";

            sql += $@"   {SqlWhere(filtro)}
                         AND NOT EXISTS(SELECT PIH.CONTATO FROM PEC_PECA_BALCAO_HISTORICO PIH
                         WHERE PIH.EMPRESA = PR.EMPRESA AND PIH.REVENDA = PR.REVENDA AND PIH.CONTATO = PR.CONTATO)
                         GROUP BY PR.ROMANEIO,
                         GU.NOME,
                         PR.DTA_REQUISICAO,
                         GU1.NOME,
                         GU1.USUARIO,
                         GU2.NOME,
                         PR.DTA_INICIO_SEPARACAO,
                         PR.Dta_Entrega_Expedicao,
                         GM.DES_MOTIVO,
                         GM.MOTIVO
                         union ALL
                         SELECT
                         PR.ROMANEIO Romaneio,
                         GU.NOME AS Vendedor,
	                     PR.DTA_REQUISICAO AS DataRequisicao,
                         GU1.NOME AS Separador,
                         GU1.USUARIO UsuarioSeparador,
                         PR.DTA_INICIO_SEPARACAO AS DataInicioSeparacao,
                         PR.DTA_ENTREGA_EXPEDICAO DataFimSeparacao,
                         GU2.NOME AS Expedidor,   
                         max(PIH.DTA_EXPEDICAO) AS DataExpedicaoInicio,
                         max(PIH.DTA_EXPEDICAO_FIM) AS DataExpedicaoFim,
                         sum(PR.QUANTIDADE) AS QuantidadeSeparada,
                         sum(PR.QTD_CONFERIDA) AS QuantidadeConferida,
                         GM.DES_MOTIVO AS DescricaoMotivo,
                         GM.MOTIVO AS Motivo
                        {SqlFromHistorico()}
                        WHERE ";

            // This GROUP BY also includes GU2.USUARIO, which the first half does not, so in the
            // history half two expeditors with the same name stay in separate rows.
            sql += $@" {SqlWhere(filtro)}
                        GROUP BY

                        PR.ROMANEIO,
	                    GU.NOME,
	                    PR.DTA_REQUISICAO,
	                    GU1.NOME,
	                    GU1.USUARIO,
                        GU2.USUARIO,
	                    PR.DTA_INICIO_SEPARACAO,
	                    PR.DTA_ENTREGA_EXPEDICAO,
	                    GU2.NOME,
	                    GM.DES_MOTIVO,
                        GM.MOTIVO";


            // The period dates are not parameters here, because SqlWhere has already written them
            // into the text; only the company and dealer are bound.
            var lista = DbContext.ObterLista<IndicadoresAbaTempoResponse>(sql,
                new
                {
                    Empresa = filtro.Empresa,
                    Revenda = filtro.Revenda,
                });



            // Each duration is a difference between two stage timestamps. Any of them becomes null
            // when either date is missing or when the later date is not after the earlier one.
            foreach (var item in lista)
            {
                item.TempoAteSeparacao = AtribuiTempoProcessos(item.DataInicioSeparacao, item.DataEmissaoRomaneio);
                item.TempoTotalSeparacao = AtribuiTempoProcessos(item.DataFimSeparacao, item.DataInicioSeparacao);
                item.TempoAteExpedicao = AtribuiTempoProcessos(item.DataExpedicaoInicio, item.DataFimSeparacao);
                item.TempoTotalExpedicao = AtribuiTempoProcessos(item.DataExpedicaoFim, item.DataExpedicaoInicio);
                item.TempoTotal = AtribuiTempoProcessos(item.DataExpedicaoFim, item.DataEmissaoRomaneio);
            }


            return lista;

        }
        /// <summary>
        /// Formats dataFim minus dataInicio as hh:mm:ss. For example, 3725 seconds gives horas =
        /// floor(3725/3600) = 1, min = floor(62.083 - 60) = 2 and seg = 3725 - 3720 = 5, which
        /// prints as "01:02:05". The "00" format sets only a minimum width, so 125 hours prints as
        /// "125".
        /// </summary>
        private string AtribuiTempoProcessos(DateTime? dataFim, DateTime? dataInicio)
        {
            // Lifted subtraction gives null when either date is null. The null then fails the ">
            // 0" tests below, so all three parts become zero.
            var dif = (dataFim - dataInicio)?.TotalSeconds;
            decimal? tempSeg;
            decimal horas, min, seg;
            tempSeg = (decimal?)dif;
            horas = tempSeg > 0 ? Math.Floor(tempSeg.Value / (60 * 60)) : Decimal.Zero;
            min = tempSeg > 0 ? Math.Floor(tempSeg.Value / 60 - horas * 60) : Decimal.Zero;
            // seg keeps any fractional seconds, and the "00" format rounds them when printing.
            seg = tempSeg > 0 ? tempSeg.Value - (horas * 60 * 60 + min * 60) : Decimal.Zero;

            // A zero, negative or null difference leaves every part at zero and returns null. A
            // positive difference under one second, such as 0.3 s, still passes this test because
            // seg is 0.3, and it prints as "00:00:00".
            if ((horas != 0 || min != 0 || seg != 0))
                return $"{horas.ToString("00")}:{min.ToString("00")}:{seg.ToString("00")}";

            return null;
        }
        /// <summary>
        /// Sums PR.QUANTIDADE per separator. The columns aliased NomeVendedor and IdVendedor come
        /// from GU1, the user joined on PR.USUARIO_SEPARACAO. The same separator can appear once in
        /// each half, so callers must add those rows together.
        /// </summary>
        public List<GraficosIndicadorModel> ObterGraficoIndicadoresPecasSeparadas(IndicadoresPesquisaRequest filtro)
        {
            var sql = $@"SELECT
	                    GU1.NOME AS NomeVendedor,
	                    GU1.USUARIO AS IdVendedor,
	                    sum(PR.QUANTIDADE) AS QuantidadeTotal
                    {SqlFrom()}
                    WHERE
	                    {SqlWhere(filtro)} 
	                    AND NOT EXISTS(
	                    SELECT
		                    PIH.CONTATO
	                    FROM
		                    PEC_PECA_BALCAO_HISTORICO PIH
	                    WHERE
		                    PIH.EMPRESA = PR.EMPRESA
		                    AND PIH.REVENDA = PR.REVENDA
		                    AND PIH.CONTATO = PR.CONTATO)
                    GROUP BY
	                    GU1.NOME,
	                    GU1.USUARIO
                    union ALL
                    SELECT
	                    GU1.NOME AS NomeVendedor,
	                    GU1.USUARIO AS IdVendedor,
	                    sum(PR.QUANTIDADE) AS QuantidadeTotal
                   {SqlFromHistorico()}
                    WHERE
	                   {SqlWhere(filtro)}
                    GROUP BY
	                    GU1.NOME ,
	                    GU1.USUARIO ";

            // Only the company and dealer are bound; the period comes from the literals in
            // SqlWhere.
            var lista = DbContext.ObterLista<GraficosIndicadorModel>(sql,
                new
                {
                    Empresa = filtro.Empresa,
                    Revenda = filtro.Revenda,
                });

            return lista;
        }
        /// <summary>
        /// Sums quantity per motivo. Because GER_MOTIVO is a LEFT JOIN, rows without a matching
        /// motivo would carry a null description, and the IS NOT NULL filter removes them in both
        /// halves.
        /// </summary>
        private List<PecasMotivoModel> ObterDadosGraficoPecasInconsistentes(IndicadoresPesquisaRequest filtro)
        {
            var sql = $@"select
	                    SUM(PR.QUANTIDADE) Quantidade,
	                    GM.MOTIVO Motivo,
	                    GM.DES_MOTIVO DescricaoMotivo
                        {SqlFrom()}
                    WHERE
	                    {SqlWhere(filtro)}
	                    AND NOT EXISTS(
	                    SELECT
		                    PIH.CONTATO
	                    FROM
		                    PEC_PECA_BALCAO_HISTORICO PIH
	                    WHERE
		                    PIH.EMPRESA = PR.EMPRESA
		                    AND PIH.REVENDA = PR.REVENDA
		                    AND PIH.CONTATO = PR.CONTATO)
	                    AND GM.DES_MOTIVO IS NOT NULL
                    GROUP BY
	                    GM.MOTIVO,
	                    GM.DES_MOTIVO
	                    union ALL
                    SELECT
	                    SUM(PR.QUANTIDADE) Quantidade,
	                    GM.MOTIVO Motivo,
	                    GM.DES_MOTIVO DescricaoMotivo
                    {SqlFromHistorico()}
                    WHERE
	                    {SqlWhere(filtro)}
	                    AND GM.DES_MOTIVO IS NOT NULL
                    GROUP BY
	                    GM.MOTIVO,
	                    GM.DES_MOTIVO";

            var lista = DbContext.ObterLista<PecasMotivoModel>(sql, new
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
            });

            return lista;
        }
        /// <summary>
        /// Same split as the per-motivo totals, limited to one motivo and broken down by separator.
        /// Both halves must repeat the :Motivo filter, because the union has no shared WHERE.
        /// </summary>
        public List<GraficosIndicadorModel> ObterDadosGraficoPecasInconsistentesPorMotivo(IndicadoresPesquisaRequest filtro, int idMotivo)
        {
            var sql = $@"select
	                    SUM(PR.QUANTIDADE) QuantidadeTotal,
	                    GM.MOTIVO Motivo,
	                    GM.DES_MOTIVO DescricaoMotivo,
	                    GU1.NOME AS NomeVendedor,
                        GU1.USUARIO AS IdVendedor
                        {SqlFrom()}
                    WHERE
	                   {SqlWhere(filtro)}
	                    AND NOT EXISTS(
	                    SELECT
		                    PIH.CONTATO
	                    FROM
		                    PEC_PECA_BALCAO_HISTORICO PIH
	                    WHERE
		                    PIH.EMPRESA = PR.EMPRESA
		                    AND PIH.REVENDA = PR.REVENDA
		                    AND PIH.CONTATO = PR.CONTATO)
	                        AND GM.MOTIVO = :Motivo
                    GROUP BY
	                    GM.MOTIVO,
	                    GM.DES_MOTIVO,
	                    GU1.NOME,
                        GU1.USUARIO
                    union ALL
                    SELECT
	                    SUM(PR.QUANTIDADE) QuantidadeTotal,
	                    GM.MOTIVO Motivo,
	                    GM.DES_MOTIVO DescricaoMotivo,
	                    GU1.NOME NomeVendedor,
                        GU1.USUARIO AS IdVendedor
                    {SqlFromHistorico()}
                    WHERE
	                    {SqlWhere(filtro)}
	                    and GM.MOTIVO = :Motivo
                    GROUP BY
	                    GM.MOTIVO,
	                    GM.DES_MOTIVO,
	                    GU1.NOME,
                        GU1.USUARIO";

            // :Motivo is bound once and used in both halves.
            var lista = DbContext.ObterLista<GraficosIndicadorModel>(sql, new
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                Motivo = idMotivo
            });

            return lista;
        }
        /// <summary>
        /// Sums one separator's quantity per day of PR.DTA_ENTREGA_EXPEDICAO. Rows without that
        /// date are excluded, because truncating them would give a null day. The final "order by 1"
        /// applies to the whole union and sorts by Quantidade descending, not by date. The same day
        /// can appear twice, once per half.
        /// </summary>
        public List<PecasDataModel> ObterDadosGraficoPorData(IndicadoresPesquisaRequest filtro, int idSeparador)
        {
            var sql = $@"select
	                    SUM(PR.QUANTIDADE) Quantidade,
	                    GU1.USUARIO IdUsuario,
	                    {SqlTratamentoData()} Data
                        {SqlFrom()}
                    WHERE
	                    {SqlWhere(filtro)}
	                    AND NOT EXISTS(
	                    SELECT
		                    PIH.CONTATO
	                    FROM
		                    PEC_PECA_BALCAO_HISTORICO PIH
	                    WHERE
		                    PIH.EMPRESA = PR.EMPRESA
		                    AND PIH.REVENDA = PR.REVENDA
		                    AND PIH.CONTATO = PR.CONTATO)
	                    and GU1.USUARIO = :Usuario
	                    AND PR.DTA_ENTREGA_EXPEDICAO  IS NOT NULL
                    GROUP BY
	                    GU1.USUARIO,
	                    {SqlTratamentoData()}
                    union ALL
                    SELECT
	                    SUM(PR.QUANTIDADE) Quantidade,
	                    GU1.USUARIO IdUsuario,
	                    {SqlTratamentoData()} Data
                   {SqlFromHistorico()}
                    WHERE
	                    {SqlWhere(filtro)} and GU1.USUARIO = :Usuario
	                    AND PR.DTA_ENTREGA_EXPEDICAO IS NOT NULL
                    GROUP BY
	                    GU1.USUARIO,
	                    {SqlTratamentoData()}   
                        order by 1 desc ";

            // :Usuario is matched against GU1.USUARIO in both halves.
            var lista = DbContext.ObterLista<PecasDataModel>(sql, new
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                Usuario = idSeparador
            });

            return lista;
        }


        /// <summary>
        /// Builds two bar charts: total separated quantity per separator, and inconsistent quantity
        /// per motivo. Both queries run first, and then each distinct key gets exactly one
        /// single-value dataset. Position i in ListaIdSeparador, LabelsChave and Dataset refers to
        /// the same separator.
        /// </summary>
        public GraficoIndicadoresResponse ObterListaGraficosPorVendedor(IndicadoresPesquisaRequest filtro)
        {
            GraficoIndicadoresResponse resultado = new GraficoIndicadoresResponse()
            {
                GraficoSeparadas = new EstruturaGrafico(),
                ListaIdSeparador = new List<int>(),
                GraficoSeparacoesInconsistentes = new EstruturaGrafico(),
                ListaIdSeparadorInconsistente = new List<int>(),
            };

            var lista = ObterGraficoIndicadoresPecasSeparadas(filtro);
            var listaInconsistentes = ObterDadosGraficoPecasInconsistentes(filtro);

            DadosGraficoModel grafico = new DadosGraficoModel();
            List<decimal> data = new List<decimal>();
            List<string> subCategoria = new List<string>();

            EstruturaColunaStarClass GraficoFuncionarioDadosEstrutura = new EstruturaColunaStarClass()
            {
                SubTitulo = new List<string>()
            };

            // These lists start empty, so an empty query result still reaches MontaDadosGrafico
            // with empty labels and datasets rather than nulls.
            grafico.Dataset = new List<List<decimal>>();
            grafico.labels = new List<string>();
            grafico.TipoGrafico = "bar";
            grafico.LabelsChave = new List<string>();

            GraficoFuncionarioDadosEstrutura.Titulo = "QUANTIDADE DE PEÇAS SEPARADAS";

            grafico.labels.Add("Usuários");

            // Distinct on IdVendedor merges the two union halves. A separator with 10 pieces in
            // the current half and 4 in the history half becomes one bar of 14.
            foreach (var item in lista.Select(x => x.IdVendedor).Distinct())
            {
                // A new list is created on each pass so that every Dataset entry is its own list
                // and not one shared, growing list.
                data = new List<decimal>();

                subCategoria = new List<string>();
                var x = lista.Where(x => x.IdVendedor == item).ToList();

                data.Add(x.Sum(x => x.QuantidadeTotal));

                resultado.ListaIdSeparador.Add(item);
                // First() is always non-empty here, because item was taken from this same list.
                grafico.LabelsChave.Add(x.First().NomeVendedor);
                subCategoria.Add(x.First().NomeVendedor);

                grafico.Dataset.Add(data);
            }
            GraficoFuncionarioDadosEstrutura.SubTitulo = subCategoria;

            DadosGraficoFormatado dadosGrafico = new FuncoesDashboard().MontaDadosGrafico(grafico);

            resultado.GraficoSeparadas.Grafico = dadosGrafico;
            resultado.GraficoSeparadas.TipoGrafico = "bar";

            #region Separacoes Inconsistentes
            EstruturaColunaStarClass GraficoFuncionarioDadosEstruturaInconsistente = new EstruturaColunaStarClass()
            {
                SubTitulo = new List<string>()
            };

            GraficoFuncionarioDadosEstrutura.Titulo = "QUANTIDADE DE SEPARAÇÕES INCONSISTENTES";

            // A separate model is used so that the motivo chart shares no labels or datasets with
            // the separator chart above.
            DadosGraficoModel graficoInconsistente = new DadosGraficoModel();
            graficoInconsistente.Dataset = new List<List<decimal>>();
            graficoInconsistente.labels = new List<string>();
            graficoInconsistente.TipoGrafico = "bar";
            graficoInconsistente.LabelsChave = new List<string>();

            graficoInconsistente.labels.Add("Motivos");

            // Groups by Motivo to merge the two halves. ListaIdSeparadorInconsistente receives
            // Motivo values, in the same order as LabelsChave.
            foreach (var item in listaInconsistentes.Select(x => x.Motivo).Distinct())
            {
                var motivo = listaInconsistentes.Where(x => x.Motivo == item).ToList();

                List<decimal> dataMotivo = new List<decimal>();
                subCategoria = new List<string>();

                dataMotivo.Add(motivo.Sum(x => x.Quantidade));

                resultado.ListaIdSeparadorInconsistente.Add(item);
                graficoInconsistente.LabelsChave.Add(motivo.First().DescricaoMotivo);
                subCategoria.Add(motivo.First().DescricaoMotivo);

                graficoInconsistente.Dataset.Add(dataMotivo);
            }
            GraficoFuncionarioDadosEstruturaInconsistente.SubTitulo = subCategoria;

            var dadosGraficoInconsistente = new FuncoesDashboard().MontaDadosGrafico(graficoInconsistente);

            resultado.GraficoSeparacoesInconsistentes.Grafico = dadosGraficoInconsistente;
            resultado.GraficoSeparacoesInconsistentes.TipoGrafico = "bar";
            #endregion


            return resultado;
        }


        /// <summary>
        /// Builds one bar per row returned by ObterDadosGraficoPorData, in that query's
        /// quantity-descending order. Unlike the per-separator chart, rows are not merged, so a day
        /// present in both union halves yields two bars with the same date label.
        /// </summary>
        public EstruturaGrafico ObterListaGraficosPorData(IndicadoresPesquisaRequest filtro, int idSeparador)
        {
            EstruturaGrafico resultado = new EstruturaGrafico()
            {
                Grafico = new DadosGraficoFormatado(),
            };


            var lista = ObterDadosGraficoPorData(filtro, idSeparador);
            DadosGraficoModel grafico = new DadosGraficoModel();
            List<decimal> data = new List<decimal>();
            List<string> subCategoria = new List<string>();
            EstruturaColunaStarClass GraficoFuncionarioDadosEstrutura = new EstruturaColunaStarClass()
            {
                SubTitulo = new List<string>()
            };

            grafico.Dataset = new List<List<decimal>>();
            grafico.labels = new List<string>();
            grafico.TipoGrafico = "bar";
            grafico.LabelsChave = new List<string>();

            GraficoFuncionarioDadosEstrutura.Titulo = "QUANTIDADE DE PEÇAS SEPARADAS POR DATA";

            grafico.labels.Add("Peças");

            foreach (var item in lista)
            {
                List<string> dtInicio = new List<string>()
                {
                    item.Data?.PrimeiraHora().ToString()
                };
                subCategoria = dtInicio;

                data = new List<decimal>();
                // A null Data gives a null label instead of an exception, because the
                // null-conditional stops before ToString.
                grafico.LabelsChave.Add(item.Data?.Date.ToString("dd/MM/yyyy"));
                subCategoria.Add(item.Data.ToString());
                data.Add(item.Quantidade);
                grafico.Dataset.Add(data);
            }
            GraficoFuncionarioDadosEstrutura.SubTitulo = subCategoria;

            DadosGraficoFormatado dadosGrafico = new FuncoesDashboard().MontaDadosGrafico(grafico);

            resultado.Grafico = dadosGrafico;
            resultado.TipoGrafico = "bar";
            return resultado;
        }
        /// <summary>
        /// Builds a per-separator bar chart for one motivo. GroupBy with First keeps the first row
        /// of each separator for its name and fixes the bar order by first appearance. Then all of
        /// that separator's rows from both union halves are summed.
        /// </summary>
        public EstruturaGrafico ObterListaGraficosPorMotivo(IndicadoresPesquisaRequest filtro, int idMotivo)
        {
            EstruturaGrafico resultado = new EstruturaGrafico()
            {
                Grafico = new DadosGraficoFormatado(),
            };


            var lista = ObterDadosGraficoPecasInconsistentesPorMotivo(filtro, idMotivo);
            DadosGraficoModel grafico = new DadosGraficoModel();
            List<decimal> data = new List<decimal>();
            List<string> subCategoria = new List<string>();

            EstruturaColunaStarClass GraficoFuncionarioDadosEstrutura = new EstruturaColunaStarClass()
            {
                SubTitulo = new List<string>()
            };

            grafico.Dataset = new List<List<decimal>>();
            grafico.labels = new List<string>();
            grafico.TipoGrafico = "bar";
            grafico.LabelsChave = new List<string>();

            GraficoFuncionarioDadosEstrutura.Titulo = "QUANTIDADE DE PEÇAS SEPARADAS POR SEPARADOR";

            grafico.labels.Add("Separadores");

            // Grouping on IdVendedor instead of name keeps two separators with the same name as
            // separate bars.
            foreach (var item in lista.GroupBy(x => x.IdVendedor).Select(x => x.First()).ToList())
            {
                subCategoria = new List<string>()
                {
                    item.NomeVendedor
                };
                var infoVendedor = lista.Where(x => x.IdVendedor == item.IdVendedor).ToList();
                data = new List<decimal>();
                grafico.LabelsChave.Add(item.NomeVendedor);
                subCategoria.Add(item.NomeVendedor);
                data.Add(infoVendedor.Sum(x => x.QuantidadeTotal));
                grafico.Dataset.Add(data);
            }
            GraficoFuncionarioDadosEstrutura.SubTitulo = subCategoria;

            DadosGraficoFormatado dadosGrafico = new FuncoesDashboard().MontaDadosGrafico(grafico);

            resultado.Grafico = dadosGrafico;
            resultado.TipoGrafico = "bar";
            return resultado;
        }
        /// <summary>
        /// Shared filter inserted right after WHERE in every half of every query: company, dealer,
        /// request date within the period, and DIRECAO 'R'. BETWEEN is inclusive at both ends, and
        /// the bounds come from PrimeiraHora of DataInicio and UltimaHora of DataFim, written as
        /// literals in the BancoDeDados dialect. It has no leading AND, so extra conditions must be
        /// appended after it.
        /// </summary>
        public string SqlWhere(IndicadoresPesquisaRequest filtro)
        {
            return
                $@"  PR.EMPRESA = :Empresa
	                    AND PR.REVENDA = :Revenda
	                    AND PR.DTA_REQUISICAO between {CNPUtils.DataHoraPSql(filtro.DataInicio.PrimeiraHora(),BancoDeDados)}
                        and {CNPUtils.DataHoraPSql(filtro.DataFim.UltimaHora(),BancoDeDados)}
	                    AND PR.DIRECAO = 'R' ";
        }

        /// <summary>
        /// The inner joins drop any romaneio row without a requester user, a separator user, a
        /// matching PPB row on company, dealer, stock item and contact, or an expedition user. GM
        /// is a LEFT JOIN, so motivo columns can be null.
        /// </summary>
        public string SqlFrom()
        {
            return @" FROM PEC_ROMANEIO PR 
                         INNER JOIN GER_USUARIO GU ON (PR.SOLICITANTE = GU.USUARIO)
                         INNER JOIN GER_USUARIO GU1 ON (PR.USUARIO_SEPARACAO = GU1.USUARIO)
                         INNER JOIN PEC_PECA_BALCAO PPB ON (PPB.EMPRESA = PR.EMPRESA
                         AND PPB.REVENDA = PR.REVENDA and PPB.ITEM_ESTOQUE = PR.ITEM_ESTOQUE
                         AND PPB.ATENDE_BALCAO = PR.CONTATO)
                         INNER JOIN GER_USUARIO GU2 ON (GU2.USUARIO = PPB.USUARIO_EXPEDICAO) 
                         LEFT JOIN GER_MOTIVO GM ON (GM.EMPRESA = PR.EMPRESA
                         AND GM.REVENDA = PR.REVENDA AND GM.MOTIVO = PR.MOTIVO_PROBLEMA ) ";
        }
        /// <summary>
        /// Uses the same aliases as SqlFrom, so the same SELECT lists and SqlWhere fit both halves.
        /// Here GU2 is the user in PR.USUARIO_CONFERENCIA rather than the PPB expedition user, and
        /// PIH is matched on contact and stock item as well as company and dealer.
        /// </summary>
        private string SqlFromHistorico()
        {
            return @" FROM PEC_ROMANEIO PR
                        INNER JOIN GER_USUARIO GU ON
                            (PR.SOLICITANTE = GU.USUARIO)
                        INNER JOIN GER_USUARIO GU1 ON
                            (PR.USUARIO_SEPARACAO = GU1.USUARIO)
                        INNER JOIN PEC_PECA_BALCAO_HISTORICO PIH ON
                            (PIH.EMPRESA = PR.EMPRESA
                            AND PIH.REVENDA = PR.REVENDA
                            AND PIH.CONTATO = PR.CONTATO
                            AND PIH.ITEM_ESTOQUE = PR.ITEM_ESTOQUE)
                        INNER JOIN GER_USUARIO GU2 ON
                            (GU2.USUARIO = PR.USUARIO_CONFERENCIA)
                        LEFT JOIN GER_MOTIVO GM ON
                            (GM.EMPRESA = PR.EMPRESA
                            AND GM.REVENDA = PR.REVENDA
                            AND GM.MOTIVO = PR.MOTIVO_PROBLEMA)";
        }

        /// <summary>
        /// Truncates PR.DTA_ENTREGA_EXPEDICAO to midnight so that rows group by day; for example,
        /// 14:35 becomes 00:00 on the same date. Oracle does this with a to_char and to_date round
        /// trip. SQL Server counts whole days from day 0 with DATEDIFF and adds them back with
        /// DATEADD. Callers repeat the same text in SELECT and GROUP BY, as the grouping requires.
        /// </summary>
        private string SqlTratamentoData()
        {
            var dataHora = "";

            if (BancoDeDados == "ORACLE")
            {
                dataHora += $@" to_date(to_char(PR.DTA_ENTREGA_EXPEDICAO, 'DD/MM/YYYY'), 'DD/MM/YYYY') ";


            }
            else
            {
                dataHora += $@" DATEADD(dd, DATEDIFF(dd, 0, PR.DTA_ENTREGA_EXPEDICAO),0) ";
            }

            return dataHora;
        }


    }
}
