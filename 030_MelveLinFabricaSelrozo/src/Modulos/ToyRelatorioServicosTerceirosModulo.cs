/*
 * Builds a landscape PDF report of the third-party service lines on service orders for one company
 * and branch, and returns it with a generated file name, either as bytes or as a Base64 string. A
 * request passes through ValidaFiltros, then BuscaDados, which builds the SQL from the filters,
 * rounds each row and adds up per-type summaries and grand totals, then GeraRelatorioPdf, which
 * lays rows, totals and summary out in a 14-column table. A nested page-event class redraws the
 * header block, column titles and page number on every page from the DadosCabecalho that
 * CarregaCabecalho builds. The detail table and the header's column-title table use the same
 * relative widths, so a column change must be made in both.
 */
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using iTextSharp.text;
using System;
using System.Collections.Generic;
using System.IO;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Modulos;
using System.Text.RegularExpressions;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using System.Data;
using MelveLin.Utils.Geral;
using static MelveLin.DTO.Models.Fabrica.Selrozo.ToyRelatorioServicosTerceirosModel;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyRelatorioServicosTerceirosModulo : BaseModulo
    {
        /// <summary>
        /// Read once in the constructor and passed to every CNPUtils.DataHoraPSql call, so the date
        /// literals in the query are written for this connection's database.
        /// </summary>
        private string BancoDados { get; set; }

        public ToyRelatorioServicosTerceirosModulo()
        {
            BancoDados = ConexaoDat.BancoDados;
        }

        /// <summary>
        /// Initial values for the filter form. Empresa and Revenda are 0, which ValidaFiltros
        /// rejects, so the caller must fill them in before generating. Both dates are
        /// DateTime.Now.UltimaHora(); BuscaDados applies PrimeiraHora to DataInicio, so the default
        /// range is the current day. "T" is the default date mode, and ListaFiltrarOSPor gives the
        /// three codes the query switch understands.
        /// </summary>
        public ToyRelatorioServicosTerceirosParametrosDefault ObterParametrosDefault()
        {
            return new ToyRelatorioServicosTerceirosParametrosDefault()
            {
                Empresa = 0,
                Revenda = 0,
                DataInicio = DateTime.Now.UltimaHora(),
                DataFim = DateTime.Now.UltimaHora(),
                Fornecedor = 0,
                NroNotaFiscal = 0,
                SerieNotaFiscal = "",
                MaoDeObra = "",
                Consultor = "",
                FiltrarOSPor = "T",
                ListaFiltrarOSPor = ObterFiltrarOSPor()
            };
        }

        /// <summary>
        /// Same pipeline as GeraRelatorioServicosTerceirosPDF: validate, query and total, render,
        /// name the file. The only difference is that ArquivoPDF holds Convert.ToBase64String of
        /// the bytes, which suits a JSON response.
        /// </summary>
        public ToyRelatorioServicosTerceirosArquivo GeraRelatorioServicosTerceirosBase64(ToyRelatorioServicosTerceirosFiltros filtros)
        {
            ValidaFiltros(filtros);

            DadosRelatorio d = BuscaDados(filtros);
            byte[] pdf = GeraRelatorioPdf(filtros, d);

            return new ToyRelatorioServicosTerceirosArquivo()
            {
                NomeArquivo = RetornaNomeArquivo(filtros.Empresa, filtros.Revenda),
                ArquivoPDF = Convert.ToBase64String(pdf)
            };
        }

        /// <summary>
        /// ArquivoPDF holds the raw byte array rather than text. ValidaFiltros runs before any
        /// database access.
        /// </summary>
        public ToyRelatorioServicosTerceirosArquivo GeraRelatorioServicosTerceirosPDF(ToyRelatorioServicosTerceirosFiltros filtros)
        {
            ValidaFiltros(filtros);

            DadosRelatorio d = BuscaDados(filtros);
            byte[] pdf = GeraRelatorioPdf(filtros, d);

            return new ToyRelatorioServicosTerceirosArquivo()
            {
                NomeArquivo = RetornaNomeArquivo(filtros.Empresa, filtros.Revenda),
                ArquivoPDF = pdf
            };
        }

        /// <summary>
        /// Every check runs, with no early return, so all failed rules go into one ExceptionList
        /// and are passed together to RaiseBeltaroException with HTTP 412 Precondition Failed.
        /// Example: Empresa 0 and DataInicio later than DataFim add two messages to the same list.
        /// </summary>
        private void ValidaFiltros(ToyRelatorioServicosTerceirosFiltros filtros)
        {
            var el = new ExceptionList();

            // A zero in either field counts as missing, because both values go straight into the
            // WHERE clause of the query.
            if (filtros.Empresa == 0 || filtros.Revenda == 0)
                el.AddMessage("Empresa/Revenda deve ser informada");

            if (filtros.DataInicio > filtros.DataFim)
                el.AddMessage("Data Inicio não pode ser maior que a Data Fim.");

            // Zero means every supplier (no supplier clause is added in BuscaDados); only negative
            // values are refused. The same holds for NroNotaFiscal below.
            if (filtros.Fornecedor < 0)
                el.AddMessage("Informe um fornecedor válido ou '0' para Todos.");

            if (filtros.NroNotaFiscal < 0)
                el.AddMessage("Informe um Nro de Nota Fiscal válido ou '0' para Todas.");

            // The result of the Match extension with pattern "E|A|T", case-insensitive, decides
            // this check. The query and the page header compare the value against the exact
            // upper-case strings "T", "E" and "A".
            if (!filtros.FiltrarOSPor.Match("E|A|T", RegexOptions.IgnoreCase).Success)
                el.AddMessage("Opção 'Filtrar OS por' deve ser informada (E,A ou T).");

            // Empty means no labour-type filter. Otherwise the text must have the list shape that
            // ListaValida accepts, because BuscaDados puts it unchanged inside an IN (...) clause.
            if (!string.IsNullOrEmpty(filtros.MaoDeObra) && !ListaValida(filtros.MaoDeObra))
                el.AddMessage("Filtro de Mão de Obra inválido.");

            if (!string.IsNullOrEmpty(filtros.Consultor) && !ListaValida(filtros.Consultor))
                el.AddMessage("Filtro de Consultor inválido.");

            el.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Accepts one or more items separated by commas, where each item is either a run of word
        /// characters or a single-quoted string with no quote inside, with optional spaces around
        /// items and commas. Example: "1, 2,'AB'" matches, while "1;2", "1,,2" and "'a'b'" do not.
        /// This pattern is the only thing that limits what MaoDeObra and Consultor can put into the
        /// query text.
        /// </summary>
        private static bool ListaValida(string lista)
        {
            return Regex.IsMatch(lista, @"^\s*(\w+|'[^']*')(\s*,\s*(\w+|'[^']*'))*\s*$");
        }

        /// <summary>
        /// Runs one query for the filters and returns the rows plus two aggregations: a summary per
        /// TipoServico and grand totals of service value, cost and gross profit. Every value is
        /// rounded to two decimals before it is added, so the totals equal the sum of the figures
        /// printed on the lines. An empty result gives empty lists and zero totals, and the PDF
        /// still prints a total row of 0.00 and the summary titles.
        /// </summary>
        private DadosRelatorio BuscaDados(ToyRelatorioServicosTerceirosFiltros filtros)
        {

            var informacoes = new DadosRelatorio();
            var linhas = new List<DadosRelatorioLinha>();
            var resumo = new List<DadosRelatorioResumo>();
            // Reused on every iteration of the loop below: it holds either the existing summary
            // entry for the row's type or a newly created one.
            DadosRelatorioResumo resumoChave;

            // The query is built in pieces: a fixed base, then one AND clause per filter that is
            // set, then the date clause, and ORDER BY last, so any new condition must be appended
            // before the ORDER BY.
            var query = "";

            // Each result row is one service line of an order (OFI_SERVICO_OS) of the given
            // company and branch, limited by the fixed TIPO_REQUISICAO and SITUACAO codes.
            // ValorServico is VAL_SERVICO × QUANTIDADE − discount, ValorCusto comes from the
            // optional requisition, and ValorLucroBruto is their difference. Example: 100 × 2 − 10
            // = 190, cost 120, profit 70; with no requisition the cost is 0 and the profit is 190.
            // FMC gives the lowest status-'F' invoice with services for the contact, FMCG and FACL
            // give the supplier invoice and name, and FMCFOR is joined only for the supplier
            // filters.
            query = $@"select OOS.NRO_OS as NroOs,
                                   OOS.DTA_EMISSAO as DtaAberturaOS,
                                   FAV.NOME as NomeConsultor,
                                   OFS.TIPO_SERVICO as TipoServico,
                                   OSO.DESCRICAO as DescricaoServico,
                                   COALESCE((OSO.VAL_SERVICO * OSO.QUANTIDADE) - COALESCE(OSO.VAL_DESCONTO,0),0) as ValorServico,
                                   COALESCE(ORS.VALOR_CUSTO,0) as ValorCusto,
                                  (COALESCE((OSO.VAL_SERVICO * OSO.QUANTIDADE) - COALESCE(OSO.VAL_DESCONTO,0),0) - COALESCE(ORS.VALOR_CUSTO,0)) as ValorLucroBruto,
                                   FMC.NUMERO_NOTA_FISCAL as NroNotaFiscalVenda,
                                   FMC.SERIE_NOTA_FISCAL as SerieNotaFiscalVenda,
                                   FMC.DTA_ENTRADA_SAIDA as DtaNotaFiscalVenda,
                                   FMCG.NUMERO_NOTA_FISCAL as NroNotaFiscalFornecedor,
                                   FMCG.SERIE_NOTA_FISCAL as SerieNotaFiscalFornecedor,
                                   FMCG.DTA_ENTRADA_SAIDA as DtaNotaFiscalFornecedor,
                                   FACL.NOME as NomeFornecedor
                              from OFI_ORDEM_SERVICO OOS
                             inner join (select CAC.EMPRESA,
                                                CAC.REVENDA,
                                                CAC.CONTATO
                                           from CAC_CONTATO CAC) CAC on (CAC.EMPRESA = OOS.EMPRESA and CAC.REVENDA = OOS.REVENDA and CAC.CONTATO = OOS.CONTATO)
                             inner join (select OFA.EMPRESA,
                                                OFA.REVENDA,
                                                OFA.CONTATO,
                                                OFA.VENDEDOR
                                           from OFI_ATENDIMENTO OFA) OFA on (OFA.EMPRESA = OOS.EMPRESA and OFA.REVENDA = OOS.REVENDA and OFA.CONTATO = OOS.CONTATO)
                             inner join (select OFS.EMPRESA,
                                                OFS.REVENDA,
                                                OFS.CONTATO,
                                                OFS.TIPO_SERVICO,
                                                OFS.SITUACAO,
                                                OFS.NRO_SOLICITACAO
                                           from OFI_SOLICITACAO OFS) OFS on (OFS.EMPRESA = OOS.EMPRESA and OFS.REVENDA = OOS.REVENDA and OFS.CONTATO = OOS.CONTATO)
                             inner join (select OSO.EMPRESA,
                                                OSO.REVENDA,
                                                OSO.NRO_OS,
                                                OSO.SERVICO,
                                                OSO.VAL_SERVICO,
                                                OSO.QUANTIDADE,
                                                OSO.VAL_DESCONTO,
                                                OSO.NRO_SOLICITACAO,
                                                OSO.NRO_LANCAMENTO,         
                                                OSO.NRO_REQUISICAO_SERV,   
                                                OSO.DESCRICAO,
                                                OSO.TIPO_REQUISICAO,
                                                OSO.EMPRESA_NF_DESPESA,
                                                OSO.REVENDA_NF_DESPESA,
                                                OSO.NUMERO_NF_DESPESA,
                                                OSO.SERIE_NF_DESPESA, 
                                                OSO.TPTRANS_NF_DESPESA,
                                                OSO.CONTADOR_NF_DESPESA
                                           from OFI_SERVICO_OS OSO) OSO on (OSO.EMPRESA = OOS.EMPRESA and OSO.REVENDA = OOS.REVENDA and OSO.NRO_OS = OOS.NRO_OS and OSO.NRO_SOLICITACAO = OFS.NRO_SOLICITACAO)
                             left join (select ORS.EMPRESA,
                                                ORS.REVENDA,
                                                ORS.NRO_OS,
                                                ORS.VALOR_CUSTO,
                                                ORS.NRO_LANCAMENTO,
                                                ORS.NRO_REQUISICAO_SERV,
                                                ORS.CONTATO_NF
                                           from OFI_REQUISICAO_SERVTERC ORS) ORS on (ORS.EMPRESA = OSO.EMPRESA and ORS.REVENDA = OSO.REVENDA and ORS.NRO_OS = OSO.NRO_OS and ORS.NRO_LANCAMENTO = OSO.NRO_LANCAMENTO and ORS.NRO_REQUISICAO_SERV = OSO.NRO_REQUISICAO_SERV)
                             inner join (select OSE.EMPRESA,
                                                OSE.SERVICO,
                                                OSE.MAODEOBRA
                                           from OFI_SERVICO OSE) OSE on (OSE.EMPRESA = OSO.EMPRESA and OSE.SERVICO = OSO.SERVICO)
                              left join (select FAV.EMPRESA,
                                                FAV.REVENDA,
                                                FAV.VENDEDOR,
                                                FAV.NOME
                                           from FAT_VENDEDOR FAV) FAV on (FAV.EMPRESA = OFA.EMPRESA and FAV.REVENDA = OFA.REVENDA and FAV.VENDEDOR = OFA.VENDEDOR)
                              left join (select FMC.EMPRESA,
                                                FMC.REVENDA,
                                                FMC.CONTATO,
                                                FMC.TIPO_TRANSACAO,
                                                FMC.CONTADOR,
                                                min(FMC.NUMERO_NOTA_FISCAL) as NUMERO_NOTA_FISCAL,
                                                min(FMC.SERIE_NOTA_FISCAL) as SERIE_NOTA_FISCAL,
                                                min(FMC.DTA_ENTRADA_SAIDA) as DTA_ENTRADA_SAIDA
                                           from FAT_MOVIMENTO_CAPA FMC
                                          inner join (select FMS.EMPRESA,
                                                             FMS.REVENDA,
                                                             FMS.NUMERO_NOTA_FISCAL,
                                                             FMS.SERIE_NOTA_FISCAL,
                                                             FMS.TIPO_TRANSACAO,
                                                             FMS.CONTADOR
                                                        from FAT_MOVIMENTO_SERVICO FMS) FMS on (FMS.EMPRESA = FMC.EMPRESA and
                                                                                                FMS.REVENDA = FMC.REVENDA and
                                                                                                FMS.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL and
                                                                                                FMS.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL and
                                                                                                FMS.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO and
                                                                                                FMS.CONTADOR = FMC.CONTADOR) 
                                          where FMC.STATUS = 'F'
                                          group by FMC.EMPRESA,
                                                   FMC.REVENDA,
                                                   FMC.CONTATO,
                                                   FMC.TIPO_TRANSACAO,
                                                   FMC.CONTADOR) FMC on (FMC.EMPRESA = CAC.EMPRESA and FMC.REVENDA = CAC.REVENDA and FMC.CONTATO = CAC.CONTATO)
                              left join (select FMCG.EMPRESA,
                                                FMCG.REVENDA,
                                                FMCG.CONTATO,
                                                FMCG.NUMERO_NOTA_FISCAL,
                                                FMCG.SERIE_NOTA_FISCAL,
                                                FMCG.DTA_ENTRADA_SAIDA,   
                                                FMCG.CLIENTE
                                           from FAT_MOVIMENTO_CAPA FMCG) FMCG on (FMCG.EMPRESA = ORS.EMPRESA and FMCG.REVENDA = ORS.REVENDA and FMCG.CONTATO = ORS.CONTATO_NF)
                              left join (select FACL.NOME,
                                                 FACL.CLIENTE
                                           from FAT_CLIENTE FACL) FACL on (FMCG.CLIENTE = FACL.CLIENTE)
                              left join (select FMCF.EMPRESA,
                                                FMCF.REVENDA,
                                                FMCF.NUMERO_NOTA_FISCAL,
                                                FMCF.SERIE_NOTA_FISCAL,
                                                FMCF.TIPO_TRANSACAO,
                                                FMCF.CONTADOR,
                                                FMCF.DTA_ENTRADA_SAIDA,
                                                FMCF.CLIENTE,
                                                FAC.NOME,
                                                FMDL.NRO_OS_NFDESP,
                                                FMDL.VAL_TOTAL_NOTA_ITEM
                                           from FAT_MOVIMENTO_CAPA FMCF
                                          inner join (select FMDL.EMPRESA,
                                                             FMDL.REVENDA,
                                                             FMDL.NUMERO_NOTA_FISCAL,
                                                             FMDL.SERIE_NOTA_FISCAL,
                                                             FMDL.TIPO_TRANSACAO,
                                                             FMDL.CONTADOR,
                                                             FMDL.NRO_OS_NFDESP,
                                                             FMDL.VAL_TOTAL_NOTA_ITEM
                                                        from FAT_MOVIMENTO_DESC_LIVRE FMDL) FMDL on (FMCF.EMPRESA = FMDL.EMPRESA
                                                                                                 and FMCF.REVENDA = FMDL.REVENDA
                                                                                                 and FMCF.NUMERO_NOTA_FISCAL = FMDL.NUMERO_NOTA_FISCAL
                                                                                                 and FMCF.SERIE_NOTA_FISCAL = FMDL.SERIE_NOTA_FISCAL
                                                                                                 and FMCF.TIPO_TRANSACAO = FMDL.TIPO_TRANSACAO
                                                                                                 and FMCF.CONTADOR = FMDL.CONTADOR)
                                          inner join (select FAC.NOME,
                                                             FAC.CLIENTE
                                                        from FAT_CLIENTE FAC) FAC on (FMCF.CLIENTE = FAC.CLIENTE)
                                          where FMCF.STATUS = 'F') FMCFOR on (FMCFOR.EMPRESA = OSO.EMPRESA_NF_DESPESA
                                                                          and FMCFOR.REVENDA = OSO.REVENDA_NF_DESPESA
                                                                          and FMCFOR.NUMERO_NOTA_FISCAL = OSO.NUMERO_NF_DESPESA
                                                                          and FMCFOR.SERIE_NOTA_FISCAL = OSO.SERIE_NF_DESPESA
                                                                          and FMCFOR.TIPO_TRANSACAO = OSO.TPTRANS_NF_DESPESA
                                                                          and FMCFOR.CONTADOR = OSO.CONTADOR_NF_DESPESA
                                                                          and FMCFOR.NRO_OS_NFDESP = OSO.NRO_OS)
                             where OOS.EMPRESA = {filtros.Empresa}
                               and OOS.REVENDA = {filtros.Revenda}
                               and OSO.TIPO_REQUISICAO = 2
                               and OFS.SITUACAO != 8";

            // FMCFOR is a left join, so this condition, and the NF number and series conditions
            // below, also drop every row that has no matching status-'F' expense invoice for the
            // order.
            if (filtros.Fornecedor > 0)
                query += $@"     and FMCFOR.CLIENTE = {filtros.Fornecedor}";

            if (filtros.NroNotaFiscal > 0)
                query += $@"     and FMCFOR.NUMERO_NOTA_FISCAL = {filtros.NroNotaFiscal}";

            // The series is the only free-text value quoted in the SQL; doubling single quotes
            // keeps a value like "A'1" inside the literal as 'A''1'.
            if (!string.IsNullOrEmpty(filtros.SerieNotaFiscal))
                query += $@"     and FMCFOR.SERIE_NOTA_FISCAL = '{filtros.SerieNotaFiscal.Replace("'", "''")}'";

            // The text ValidaFiltros accepted is pasted inside the parentheses as is; for example,
            // "1,2" becomes OSE.MAODEOBRA in (1,2).
            if (!string.IsNullOrEmpty(filtros.MaoDeObra))
                query += $@"     and OSE.MAODEOBRA in ({filtros.MaoDeObra})";

            if (!string.IsNullOrEmpty(filtros.Consultor))
                query += $@"     and OFA.VENDEDOR in ({filtros.Consultor})";

            // Adds the date window for the chosen mode, from DataInicio.PrimeiraHora() to
            // DataFim.UltimaHora(), with inclusive BETWEEN bounds. A value other than exactly "T",
            // "E" or "A" adds no date condition at all.
            switch (filtros.FiltrarOSPor)
            {
                // "T" accepts an order whose opening date or whose closing date falls in the
                // window. For example, an order opened before the window and closed inside it is
                // listed under "T" and "E" but not under "A".
                case "T":
                    query += $@" and ((OOS.DTA_EMISSAO BETWEEN {CNPUtils.DataHoraPSql(filtros.DataInicio.PrimeiraHora(), BancoDados)}
                                                         and {CNPUtils.DataHoraPSql(filtros.DataFim.UltimaHora(), BancoDados)})
                                or  (OOS.DTA_ENCERRAMENTO BETWEEN {CNPUtils.DataHoraPSql(filtros.DataInicio.PrimeiraHora(), BancoDados)}
                                                              and {CNPUtils.DataHoraPSql(filtros.DataFim.UltimaHora(), BancoDados)}))";
                    break;

                case "E":
                    query += $@" and (OOS.DTA_ENCERRAMENTO BETWEEN {CNPUtils.DataHoraPSql(filtros.DataInicio.PrimeiraHora(), BancoDados)}
                                                             and {CNPUtils.DataHoraPSql(filtros.DataFim.UltimaHora(), BancoDados)})";
                    break;

                case "A":
                    query += $@" and (OOS.DTA_EMISSAO BETWEEN {CNPUtils.DataHoraPSql(filtros.DataInicio.PrimeiraHora(), BancoDados)}
                                                        and {CNPUtils.DataHoraPSql(filtros.DataFim.UltimaHora(), BancoDados)})";
                    break;
            }

            // Ordering by order number keeps the lines of one order together on the PDF, and it
            // fixes the order in which new service types first appear in the summary.
            query += $@"  order by OOS.NRO_OS";

            // The property names of DadosRelatorioLinha are the same as the column aliases
            // selected above, so renaming either side needs the same change on the other.
            var result = DbContext.ObterLista<DadosRelatorioLinha>(query);

            foreach (var linha in result)
            {
                // Math.Round on decimal rounds half to even: 10.125 becomes 10.12 and 10.135
                // becomes 10.14. Each value is rounded on its own, so the printed profit can
                // differ by a cent from printed service minus printed cost: 0.015, 0.005 and 0.010
                // become 0.02, 0.00 and 0.01.
                linha.ValorServico = Math.Round(linha.ValorServico, 2);
                linha.ValorCusto = Math.Round(linha.ValorCusto, 2);
                linha.ValorLucroBruto = Math.Round(linha.ValorLucroBruto, 2);

                linhas.Add(linha);

                // A linear search for this row's type; a null type matches earlier null types, so
                // those rows are grouped together. Summary entries stay in the order each type
                // first appears.
                resumoChave = resumo.Where(r => r.TipoServico == linha.TipoServico).FirstOrDefault();

                // An existing type adds one to its count and adds the row's rounded values. A new
                // type starts at count 1 with the row's values. Example: rows typed A
                // (190/120/70), A (50/0/50) and B (30/20/10) give A: 2, 240/120/120 and B: 1,
                // 30/20/10.
                if (resumoChave != null)
                {
                    resumoChave.QtdeServicos++;
                    resumoChave.ValorServicos += linha.ValorServico;
                    resumoChave.ValorCusto += linha.ValorCusto;
                    resumoChave.LucroBruto += linha.ValorLucroBruto;
                }
                else
                {
                    resumoChave = new DadosRelatorioResumo();
                    resumoChave.TipoServico = linha.TipoServico;
                    resumoChave.QtdeServicos = 1;
                    resumoChave.ValorServicos = linha.ValorServico;
                    resumoChave.ValorCusto = linha.ValorCusto;
                    resumoChave.LucroBruto = linha.ValorLucroBruto;
                    resumo.Add(resumoChave);
                }

                // Grand totals use the same rounded values as the summary; for the three rows in
                // the example above they come to 270/140/130.
                informacoes.ValorTotalServico += linha.ValorServico;
                informacoes.ValorTotalCusto += linha.ValorCusto;
                informacoes.ValorTotalLucroBruto += linha.ValorLucroBruto;
            }

            informacoes.Linhas = linhas;
            informacoes.Resumo = resumo;

            return informacoes;
        }

        /// <summary>
        /// Value/text pairs for the date-mode selector. The codes must match the cases in
        /// BuscaDados and in the page header's switch, where any other code produces no date
        /// condition and an empty period text.
        /// </summary>
        private List<ToyRelatorioServicosTerceirosFiltrosFiltrarOSPor> ObterFiltrarOSPor()
        {
            return new List<ToyRelatorioServicosTerceirosFiltrosFiltrarOSPor>
            {
                new ToyRelatorioServicosTerceirosFiltrosFiltrarOSPor("E", "Data de Encerramento"),
                new ToyRelatorioServicosTerceirosFiltrosFiltrarOSPor("A", "Data de Abertura"),
                new ToyRelatorioServicosTerceirosFiltrosFiltrarOSPor("T", "Data de Encerramento ou Abertura")
            };
        }

        /// <summary>
        /// Builds the seller lookup from the given FatVendedorSelRegistro through
        /// FatVendedorModulo, runs it with execute(), and returns the same object with its results,
        /// for filling the Consultor filter.
        /// </summary>
        public SelRegistro SelecionaConsultor(FatVendedorSelRegistro usuarioVendedor)
        {
            var retSelRegistro = FatVendedorModulo.SelRegistroBuscaVendedor(usuarioVendedor, true, "Cód.", 0);
            retSelRegistro.execute();
            return retSelRegistro;
        }

        /// <summary>
        /// Uses the local current time to the second, so names differ between runs. Example:
        /// company 1, branch 2 gives "RelatorioServicoTerceiros_1_2_" followed by day, month and
        /// two-digit year, an underscore, hours, minutes, seconds and ".pdf".
        /// </summary>
        private string RetornaNomeArquivo(int empresa, int revenda)
        {
            return $"RelatorioServicoTerceiros_{empresa.ToString()}_{revenda.ToString()}_{DateTime.Now.ToString("ddMMyy_HHmmss")}.pdf";
        }

        public DadosCabecalho CarregaCabecalho(ToyRelatorioServicosTerceirosFiltros filtros)
        {
            var revendaModulo = new DadosRevendaModulo();
            var dadosRevenda = revendaModulo.Get(filtros.Empresa, filtros.Revenda);

            return new DadosCabecalho()
            {
                Empresa = filtros.Empresa,
                Revenda = filtros.Revenda,
                DataInicio = filtros.DataInicio,
                DataFim = filtros.DataFim,
                Fornecedor = filtros.Fornecedor,
                NroNotaFiscal = filtros.NroNotaFiscal,
                SerieNotaFiscal = filtros.SerieNotaFiscal,
                MaoDeObra = string.IsNullOrEmpty(filtros.MaoDeObra) ? "Todos" : filtros.MaoDeObra,
                Consultor = filtros.Consultor,
                FiltrarOSPor = filtros.FiltrarOSPor,
                Concessionaria = dadosRevenda.Concessionaria,
                RazaoSocial = dadosRevenda.RazaoSocial,
                NomeFornecedor = filtros.Fornecedor == 0 ? "Todos" : new FatClienteModulo().GetNomeCliente(filtros.Fornecedor).Nome
            };
        }
        /// <summary>
        /// Renders the PDF in memory. The detail rows, a grand-total row and the per-type summary
        /// all go into one 14-column table, while the header repeated on each page comes from the
        /// page-event class. Every row added to the table must fill exactly 14 columns through its
        /// cells and colspans, or the cells after it shift into the wrong columns.
        /// </summary>
        private byte[] GeraRelatorioPdf(ToyRelatorioServicosTerceirosFiltros filtros, DadosRelatorio informacoes)
        {
            var cabecalho = CarregaCabecalho(filtros);

            using (MemoryStream memoryStream = new MemoryStream())
            {
                // A rotated A4 page is 842 × 595 points in landscape. Left and right margins of 10
                // leave the 822 points used as the table width. The 115-point top margin keeps
                // body content below the header that the page event draws in that band, and the
                // 40-point bottom margin leaves room for the page number at y = 30.
                using (Document document = new Document(PageSize.A4.Rotate(), 10, 10, 115, 40))
                {
                    try
                    {
                        // The page event has to be attached before document.Open(), because
                        // OnOpenDocument is where it creates the font, canvas and template that
                        // OnEndPage uses on every page.
                        ToyRelatorioServicosTerceirosITextEvents events = new ToyRelatorioServicosTerceirosITextEvents(cabecalho);
                        PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                        writer.PageEvent = events;
                        document.Open();

                        // Widths are relative and add up to 480, so each unit is 822/480 ≈ 1.71
                        // points; for example, the description column gets 90 × 1.7125 ≈ 154
                        // points. The same array is used for the page-header column titles, which
                        // keeps titles and data aligned.
                        PdfPTable table = new PdfPTable(14);
                        table.HorizontalAlignment = Element.ALIGN_LEFT;
                        table.TotalWidth = 822;
                        table.LockedWidth = true;
                        table.SetWidths(new float[] { 20f, 15f, 50f, 35f, 35f, 20f, 90f, 30f, 30f, 30f, 20f, 20f, 35f, 50f});

                        // Three text sizes: 7 for detail rows, 8 for the total and summary rows,
                        // 10 for the "Resumo" title.
                        Font fonteParargrafo = new Font();
                        fonteParargrafo.Size = 7;

                        Font fonteParargrafoResumo = new Font();
                        fonteParargrafoResumo.Size = 8;

                        Font fonteParargrafoResumoGeral = new Font();
                        fonteParargrafoResumoGeral.Size = 10;

                        // A borderless blank cell 15 points high, used to fill unused columns so
                        // that every row still adds up to 14 cells.
                        PdfPCell cellEmpty = new PdfPCell(new Paragraph());
                        cellEmpty.Border = 0;
                        cellEmpty.FixedHeight = 15;

                        PdfPCell cell;
                        PdfPCell cell1;
                        PdfPCell cell2;
                        PdfPCell cell3;
                        PdfPCell cell4;
                        PdfPCell cell5;
                        PdfPCell cell6;
                        PdfPCell cell7;
                        PdfPCell cell8;
                        PdfPCell cell9;
                        PdfPCell cell10;
                        PdfPCell cell11;
                        PdfPCell cell12;
                        PdfPCell cell13;

                        // A 5-point blank spacer; four of them on each side of the six-column rule
                        // make up a full 14-column row (4 + 6 + 4).
                        PdfPCell cellSeparador = new PdfPCell(new Paragraph());
                        cellSeparador.Border = 0;
                        cellSeparador.FixedHeight = 5;

                        // Border value 1 is the top border in iText, so the cell draws a top edge
                        // across all 14 columns and also holds a LineSeparator chunk. It is added
                        // once, under the last detail row.
                        PdfPCell cellLinhaCheia = new PdfPCell(new Paragraph(new Chunk(new iTextSharp.text.pdf.draw.LineSeparator(0.0F, 100.0F, BaseColor.BLACK, Element.ALIGN_CENTER, 6))));
                        cellLinhaCheia.Border = 1;
                        cellLinhaCheia.Colspan = 14;
                        cellLinhaCheia.FixedHeight = 5;

                        // The same rule spanning only six columns, placed over columns 4 to 9 so
                        // that it lies right above and below the summary block.
                        PdfPCell cellLinhaCheia6 = new PdfPCell(new Paragraph(new Chunk(new iTextSharp.text.pdf.draw.LineSeparator(0.0F, 100.0F, BaseColor.BLACK, Element.ALIGN_CENTER, 6))));
                        cellLinhaCheia6.Border = 1;
                        cellLinhaCheia6.Colspan = 6;
                        cellLinhaCheia6.FixedHeight = 5;

                        // A blank 15-point row across all 14 columns, used as vertical spacing
                        // between the totals and the summary.
                        PdfPCell cellLinha = new PdfPCell(new Paragraph());
                        cellLinha.Border = 0;
                        cellLinha.Colspan = 14;
                        cellLinha.FixedHeight = 15;

                        // Each result row becomes exactly 14 cells, added in the same order as the
                        // column titles of the page header: order, type, consultant, opening date,
                        // sales NF date, sales NF, description, service value, cost, profit,
                        // supplier NF, series, NF date and supplier.
                        foreach (var x in informacoes.Linhas)
                        {
                            // Every cell variable starts as the blank cell, and each one is then
                            // replaced by the cell built for this row before it is added.
                            cell = cellEmpty;
                            cell1 = cellEmpty;
                            cell2 = cellEmpty;
                            cell3 = cellEmpty;
                            cell4 = cellEmpty;
                            cell5 = cellEmpty;
                            cell6 = cellEmpty;
                            cell7 = cellEmpty;
                            cell8 = cellEmpty;
                            cell9 = cellEmpty;
                            cell10 = cellEmpty;
                            cell11 = cellEmpty;
                            cell12 = cellEmpty;
                            cell13 = cellEmpty;

                            PdfPCell cell0 = new PdfPCell(new Paragraph(x.NroOs.ToString(), fonteParargrafo));
                            cell0.Border = 0;
                            cell0.Colspan = 1;
                            cell0.FixedHeight = 15;
                            cell0.HorizontalAlignment = Element.ALIGN_RIGHT;
                            cell = cell0;

                            PdfPCell cell01 = new PdfPCell(new Paragraph(x.TipoServico, fonteParargrafo));
                            cell01.Border = 0;
                            cell01.Colspan = 1;
                            cell01.FixedHeight = 15;
                            cell1 = cell01;

                            PdfPCell cellNomeConsultor = new PdfPCell(new Paragraph(x.NomeConsultor, fonteParargrafo));
                            cellNomeConsultor.Border = 0;
                            cellNomeConsultor.Colspan = 1;
                            cellNomeConsultor.FixedHeight = 15;
                            cell2 = cellNomeConsultor;

                            // Dates are shown as dd/MM/yyyy. The nullable dates and NF numbers
                            // below print a single space when they have no value, so the cell
                            // still holds text and keeps its fixed 15-point height.
                            PdfPCell cellDataAbertura = new PdfPCell(new Paragraph(x.DtaAberturaOS.ToString("dd/MM/yyyy"), fonteParargrafo));
                            cellDataAbertura.Border = 0;
                            cellDataAbertura.Colspan = 1;
                            cellDataAbertura.FixedHeight = 15;
                            cell3 = cellDataAbertura;

                            PdfPCell cellDataNfVenda = new PdfPCell(new Paragraph(x.DtaNotaFiscalVenda.HasValue ? x.DtaNotaFiscalVenda.GetValueOrDefault().ToString("dd/MM/yyyy") : " ", fonteParargrafo));
                            cellDataNfVenda.Border = 0;
                            cellDataNfVenda.Colspan = 1;
                            cellDataNfVenda.FixedHeight = 15;
                            cell4 = cellDataNfVenda;

                            // Number and series are joined with a slash, for example number 1234
                            // and series "1" give "1234/1"; when there is no sales invoice the
                            // cell shows a space.
                            PdfPCell cellNfVenda = new PdfPCell(new Paragraph(x.NroNotaFiscalVenda.HasValue ? (x.NroNotaFiscalVenda + "/" + x.SerieNotaFiscalVenda) : " ", fonteParargrafo));
                            cellNfVenda.Border = 0;
                            cellNfVenda.Colspan = 1;
                            cellNfVenda.FixedHeight = 15;
                            cellNfVenda.HorizontalAlignment = Element.ALIGN_RIGHT;
                            cell5 = cellNfVenda;

                            PdfPCell cellDescricaoServico = new PdfPCell(new Paragraph(x.DescricaoServico.ToString(), fonteParargrafo));
                            cellDescricaoServico.Border = 0;
                            cellDescricaoServico.Colspan = 1;
                            cellDescricaoServico.FixedHeight = 15;
                            cell6 = cellDescricaoServico;

                            // "F2" with the invariant culture always prints a dot and two
                            // decimals, whatever the server's locale: 1234.5 prints as "1234.50".
                            PdfPCell cellValorServico = new PdfPCell(new Paragraph(x.ValorServico.ToString("F2", System.Globalization.CultureInfo.InvariantCulture), fonteParargrafo));
                            cellValorServico.Border = 0;
                            cellValorServico.Colspan = 1;
                            cellValorServico.FixedHeight = 15;
                            cellValorServico.HorizontalAlignment = Element.ALIGN_RIGHT;
                            cell7 = cellValorServico;

                            PdfPCell cellValorCusto = new PdfPCell(new Paragraph(x.ValorCusto.ToString("F2", System.Globalization.CultureInfo.InvariantCulture), fonteParargrafo));
                            cellValorCusto.Border = 0;
                            cellValorCusto.Colspan = 1;
                            cellValorCusto.FixedHeight = 15;
                            cellValorCusto.HorizontalAlignment = Element.ALIGN_RIGHT;
                            cell8 = cellValorCusto;

                            PdfPCell cellValorLucro = new PdfPCell(new Paragraph(x.ValorLucroBruto.ToString("F2", System.Globalization.CultureInfo.InvariantCulture), fonteParargrafo));
                            cellValorLucro.Border = 0;
                            cellValorLucro.Colspan = 1;
                            cellValorLucro.FixedHeight = 15;
                            cellValorLucro.HorizontalAlignment = Element.ALIGN_RIGHT;
                            cell9 = cellValorLucro;

                            // The supplier invoice number, series and date come from the FMCG
                            // join, which links through the requisition's CONTATO_NF, so all three
                            // are blank on lines without a requisition.
                            PdfPCell cellNroNfFornecedor = new PdfPCell(new Paragraph(x.NroNotaFiscalFornecedor.HasValue ? x.NroNotaFiscalFornecedor.ToString() : " ", fonteParargrafo));
                            cellNroNfFornecedor.Border = 0;
                            cellNroNfFornecedor.Colspan = 1;
                            cellNroNfFornecedor.FixedHeight = 15;
                            cellNroNfFornecedor.HorizontalAlignment = Element.ALIGN_RIGHT;
                            cell10 = cellNroNfFornecedor;

                            PdfPCell cellSerieNfFornecedor = new PdfPCell(new Paragraph(String.IsNullOrEmpty(x.SerieNotaFiscalFornecedor) ? " " : x.SerieNotaFiscalFornecedor.ToString(), fonteParargrafo));
                            cellSerieNfFornecedor.Border = 0;
                            cellSerieNfFornecedor.Colspan = 1;
                            cellSerieNfFornecedor.FixedHeight = 15;
                            cell11 = cellSerieNfFornecedor;

                            PdfPCell cellDataNfFornecedor = new PdfPCell(new Paragraph(x.DtaNotaFiscalFornecedor.HasValue ? x.DtaNotaFiscalFornecedor.GetValueOrDefault().ToString("dd/MM/yyyy") : " ", fonteParargrafo));
                            cellDataNfFornecedor.Border = 0;
                            cellDataNfFornecedor.Colspan = 1;
                            cellDataNfFornecedor.FixedHeight = 15;
                            cell12 = cellDataNfFornecedor;

                            PdfPCell cellNomeFornecedor = new PdfPCell(new Paragraph(String.IsNullOrEmpty(x.NomeFornecedor) ? " " : x.NomeFornecedor, fonteParargrafo));
                            cellNomeFornecedor.Border = 0;
                            cellNomeFornecedor.Colspan = 1;
                            cellNomeFornecedor.FixedHeight = 15;
                            cell13 = cellNomeFornecedor;

                            table.AddCell(cell);
                            table.AddCell(cell1);
                            table.AddCell(cell2);
                            table.AddCell(cell3);
                            table.AddCell(cell4);
                            table.AddCell(cell5);
                            table.AddCell(cell6);
                            table.AddCell(cell7);
                            table.AddCell(cell8);
                            table.AddCell(cell9);
                            table.AddCell(cell10);
                            table.AddCell(cell11);
                            table.AddCell(cell12);
                            table.AddCell(cell13);
                        }

                        // The full-width rule closes the detail block before the total row.
                        table.AddCell(cellLinhaCheia);

                        // The total label reuses the cell7 to cell10 variables. Six blank cells
                        // come first, so the label falls in the description column and the three
                        // totals sit under service value, cost and gross profit; four more blanks
                        // fill columns 10 to 13.
                        PdfPCell cStatus = new PdfPCell(new Paragraph("Total Geral:", fonteParargrafoResumo));
                        cStatus.Border = 0;
                        cStatus.Colspan = 1;
                        cStatus.FixedHeight = 15;
                        cStatus.HorizontalAlignment = Element.ALIGN_RIGHT;
                        cell7 = cStatus;

                        PdfPCell cValorServico = new PdfPCell(new Paragraph(informacoes.ValorTotalServico.ToString("F2", System.Globalization.CultureInfo.InvariantCulture), fonteParargrafoResumo));
                        cValorServico.Border = 0;
                        cValorServico.Colspan = 1;
                        cValorServico.FixedHeight = 15;
                        cValorServico.HorizontalAlignment = Element.ALIGN_RIGHT;
                        cell8 = cValorServico;

                        PdfPCell cellValorCustoTotal = new PdfPCell(new Paragraph(informacoes.ValorTotalCusto.ToString("F2", System.Globalization.CultureInfo.InvariantCulture), fonteParargrafoResumo));
                        cellValorCustoTotal.Border = 0;
                        cellValorCustoTotal.Colspan = 1;
                        cellValorCustoTotal.FixedHeight = 15;
                        cellValorCustoTotal.HorizontalAlignment = Element.ALIGN_RIGHT;
                        cell9 = cellValorCustoTotal;

                        PdfPCell cellValorLucroTotal = new PdfPCell(new Paragraph(informacoes.ValorTotalLucroBruto.ToString("F2", System.Globalization.CultureInfo.InvariantCulture), fonteParargrafoResumo));
                        cellValorLucroTotal.Border = 0;
                        cellValorLucroTotal.Colspan = 1;
                        cellValorLucroTotal.FixedHeight = 15;
                        cellValorLucroTotal.HorizontalAlignment = Element.ALIGN_RIGHT;
                        cell10 = cellValorLucroTotal;

                        table.AddCell(cellEmpty);
                        table.AddCell(cellEmpty);
                        table.AddCell(cellEmpty);
                        table.AddCell(cellEmpty);
                        table.AddCell(cellEmpty);
                        table.AddCell(cellEmpty);
                        table.AddCell(cell7);
                        table.AddCell(cell8);
                        table.AddCell(cell9);
                        table.AddCell(cell10);
                        table.AddCell(cellEmpty);
                        table.AddCell(cellEmpty);
                        table.AddCell(cellEmpty);
                        table.AddCell(cellEmpty);
                        // Two blank full-width rows put 30 points of space between the totals and
                        // the summary.
                        table.AddCell(cellLinha);
                        table.AddCell(cellLinha);

                        // The "Resumo" title spans all 14 columns and is centred over the table.
                        PdfPCell cellResumo = new PdfPCell(new Paragraph("Resumo", fonteParargrafoResumoGeral));
                        cellResumo.Border = 0;
                        cellResumo.Colspan = 14;
                        cellResumo.FixedHeight = 15;
                        cellResumo.HorizontalAlignment = Element.ALIGN_CENTER;
                        cell = cellResumo;

                        table.AddCell(cell);
                        // A row of 4 spacers, the six-column rule and 4 more spacers, so the rule
                        // sits over columns 4 to 9, where the summary columns are.
                        table.AddCell(cellSeparador);
                        table.AddCell(cellSeparador);
                        table.AddCell(cellSeparador);
                        table.AddCell(cellSeparador);
                        table.AddCell(cellLinhaCheia6);
                        table.AddCell(cellSeparador);
                        table.AddCell(cellSeparador);
                        table.AddCell(cellSeparador);
                        table.AddCell(cellSeparador);

                        // The summary titles use columns 4, 5, 7, 8 and 9, with column 6, the wide
                        // description column, left blank. The three money columns therefore line
                        // up with the service value, cost and profit columns of the detail rows.
                        PdfPCell cellTipoResumo = new PdfPCell(new Paragraph("Tipo Serviço", fonteParargrafoResumo));
                        cellTipoResumo.Border = 0;
                        cellTipoResumo.Colspan = 1;
                        cellTipoResumo.FixedHeight = 15;
                        cell1 = cellTipoResumo;

                        PdfPCell cellQtdRes = new PdfPCell(new Paragraph("Qtde", fonteParargrafoResumo));
                        cellQtdRes.Border = 0;
                        cellQtdRes.Colspan = 1;
                        cellQtdRes.FixedHeight = 15;
                        cellQtdRes.HorizontalAlignment = Element.ALIGN_RIGHT;
                        cell2 = cellQtdRes;

                        PdfPCell cellServRes = new PdfPCell(new Paragraph("Vlr. Serviços", fonteParargrafoResumo));
                        cellServRes.Border = 0;
                        cellServRes.Colspan = 1;
                        cellServRes.FixedHeight = 15;
                        cellServRes.HorizontalAlignment = Element.ALIGN_RIGHT;
                        cell3 = cellServRes;

                        PdfPCell cellCustosRes = new PdfPCell(new Paragraph("Vlr. Custo", fonteParargrafoResumo));
                        cellCustosRes.Border = 0;
                        cellCustosRes.Colspan = 1;
                        cellCustosRes.FixedHeight = 15;
                        cellCustosRes.HorizontalAlignment = Element.ALIGN_RIGHT;
                        cell4 = cellCustosRes;

                        PdfPCell cellLucroRes = new PdfPCell(new Paragraph("Lucro Bruto", fonteParargrafoResumo));
                        cellLucroRes.Border = 0;
                        cellLucroRes.Colspan = 1;
                        cellLucroRes.FixedHeight = 15;
                        cellLucroRes.HorizontalAlignment = Element.ALIGN_RIGHT;
                        cell5 = cellLucroRes;

                        // Summary title row: 4 blanks, type, count, blank, service value, cost,
                        // profit, 4 blanks, which is 14 cells.
                        table.AddCell(cellEmpty);
                        table.AddCell(cellEmpty);
                        table.AddCell(cellEmpty);
                        table.AddCell(cellEmpty);
                        table.AddCell(cell1);
                        table.AddCell(cell2);
                        table.AddCell(cellEmpty);
                        table.AddCell(cell3);
                        table.AddCell(cell4);
                        table.AddCell(cell5);
                        table.AddCell(cellEmpty);
                        table.AddCell(cellEmpty);
                        table.AddCell(cellEmpty);
                        table.AddCell(cellEmpty);

                        // A second six-column rule separates the summary titles from the summary
                        // rows.
                        table.AddCell(cellSeparador);
                        table.AddCell(cellSeparador);
                        table.AddCell(cellSeparador);
                        table.AddCell(cellSeparador);
                        table.AddCell(cellLinhaCheia6);
                        table.AddCell(cellSeparador);
                        table.AddCell(cellSeparador);
                        table.AddCell(cellSeparador);
                        table.AddCell(cellSeparador);

                        // One row per service type, in first-appearance order, with the same
                        // column layout as the summary titles. If there are no result rows, only
                        // the titles and rules are printed.
                        foreach (var re in informacoes.Resumo)
                        {
                            PdfPCell cellTipo = new PdfPCell(new Paragraph(re.TipoServico, fonteParargrafoResumo));
                            cellTipo.Border = 0;
                            cellTipo.Colspan = 1;
                            cellTipo.FixedHeight = 15;
                            cell1 = cellTipo;

                            PdfPCell cellQtd = new PdfPCell(new Paragraph(re.QtdeServicos.ToString(), fonteParargrafoResumo));
                            cellQtd.Border = 0;
                            cellQtd.Colspan = 1;
                            cellQtd.FixedHeight = 15;
                            cellQtd.HorizontalAlignment = Element.ALIGN_RIGHT;
                            cell2 = cellQtd;

                            PdfPCell cellServicos = new PdfPCell(new Paragraph(re.ValorServicos.ToString("F2", System.Globalization.CultureInfo.InvariantCulture), fonteParargrafoResumo));
                            cellServicos.Border = 0;
                            cellServicos.Colspan = 1;
                            cellServicos.FixedHeight = 15;
                            cellServicos.HorizontalAlignment = Element.ALIGN_RIGHT;
                            cell3 = cellServicos;

                            PdfPCell cellCustos = new PdfPCell(new Paragraph(re.ValorCusto.ToString("F2", System.Globalization.CultureInfo.InvariantCulture), fonteParargrafoResumo));
                            cellCustos.Border = 0;
                            cellCustos.Colspan = 1;
                            cellCustos.FixedHeight = 15;
                            cellCustos.HorizontalAlignment = Element.ALIGN_RIGHT;
                            cell4 = cellCustos;

                            PdfPCell cellLucro = new PdfPCell(new Paragraph(re.LucroBruto.ToString("F2", System.Globalization.CultureInfo.InvariantCulture), fonteParargrafoResumo));
                            cellLucro.Border = 0;
                            cellLucro.Colspan = 1;
                            cellLucro.FixedHeight = 15;
                            cellLucro.HorizontalAlignment = Element.ALIGN_RIGHT;
                            cell5 = cellLucro;

                            table.AddCell(cellEmpty);
                            table.AddCell(cellEmpty);
                            table.AddCell(cellEmpty);
                            table.AddCell(cellEmpty);
                            table.AddCell(cell1);
                            table.AddCell(cell2);
                            table.AddCell(cellEmpty);
                            table.AddCell(cell3);
                            table.AddCell(cell4);
                            table.AddCell(cell5);
                            table.AddCell(cellEmpty);
                            table.AddCell(cellEmpty);
                            table.AddCell(cellEmpty);
                            table.AddCell(cellEmpty);
                        }

                        // The whole table goes to the document in one Add; iText breaks it across
                        // pages itself, and each new page gets its header from OnEndPage.
                        document.Add(table);
                        document.Close();

                        // Close has to come before ToArray, because closing the document writes
                        // the rest of the PDF into the stream. ToArray still returns the data
                        // after the MemoryStream has been closed.
                        return memoryStream.ToArray();
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                }
            }
        }


        #region Classes
        /// <summary>
        /// The filters plus the display names that only the page header needs. It is public because
        /// the public CarregaCabecalho returns it.
        /// </summary>
        public class DadosCabecalho : ToyRelatorioServicosTerceirosFiltros
        {
            public string Concessionaria { get; set; }
            public string RazaoSocial { get; set; }
            public string NomeFornecedor { get; set; }
        }

        /// <summary>
        /// Result of BuscaDados: the rounded detail rows, the per-type summary and the three grand
        /// totals, which start at 0 and stay 0 when there are no rows.
        /// </summary>
        private class DadosRelatorio
        {
            public List<DadosRelatorioLinha> Linhas { get; set; }
            public List<DadosRelatorioResumo> Resumo { get; set; }
            public decimal ValorTotalServico { get; set; }
            public decimal ValorTotalCusto { get; set; }
            public decimal ValorTotalLucroBruto { get; set; }
        }

        /// <summary>
        /// One query row. The nullable members come from left-joined tables and are null when the
        /// join finds no match; the PDF prints them as a space.
        /// </summary>
        private class DadosRelatorioLinha
        {
            public int NroOs { get; set; }
            public string TipoServico { get; set; }
            public string NomeConsultor { get; set; }
            public DateTime DtaAberturaOS { get; set; }
            public DateTime? DtaNotaFiscalVenda { get; set; }
            public long? NroNotaFiscalVenda { get; set; }
            public string SerieNotaFiscalVenda { get; set; }
            public string DescricaoServico { get; set; }
            public decimal ValorServico { get; set; }
            public decimal ValorCusto { get; set; }
            public decimal ValorLucroBruto { get; set; }
            public long? NroNotaFiscalFornecedor { get; set; }
            public string SerieNotaFiscalFornecedor { get; set; }
            public DateTime? DtaNotaFiscalFornecedor { get; set; }
            public string NomeFornecedor { get; set; }
        }

        /// <summary>
        /// Running totals for one TipoServico: the count of lines and the sums of the rounded
        /// service value, cost and gross profit.
        /// </summary>
        private class DadosRelatorioResumo
        {
            public string TipoServico { get; set; }
            public int QtdeServicos { get; set; }
            public decimal ValorServicos { get; set; }
            public decimal ValorCusto { get; set; }
            public decimal LucroBruto { get; set; }
        }

        /// <summary>
        /// Page-event handler that draws the header band and the page number. It keeps the canvas,
        /// font and template created when the document opens and reads dadosCabecalho on every page
        /// end.
        /// </summary>
        private class ToyRelatorioServicosTerceirosITextEvents : PdfPageEventHelper
        {
            PdfContentByte cb;
            PdfTemplate footerTemplate;
            BaseFont bf = null;
            public DadosCabecalho dadosCabecalho;
            public ToyRelatorioServicosTerceirosITextEvents(DadosCabecalho dadosCabecalho)
            {
                this.dadosCabecalho = dadosCabecalho;
            }

            /// <summary>
            /// Runs once when the document opens. It prepares the non-embedded Helvetica font in
            /// CP1252 that the page number uses, the writer's direct-content canvas, and a 50 × 50
            /// template placed after the page number. A DocumentException or IOException here is
            /// swallowed and leaves these fields unset.
            /// </summary>
            public override void OnOpenDocument(PdfWriter writer, Document document)
            {
                try
                {
                    bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
                    cb = writer.DirectContent;
                    footerTemplate = cb.CreateTemplate(50, 50);
                }
                catch (DocumentException)
                {
                }
                catch (System.IO.IOException)
                {
                }
            }

            /// <summary>
            /// Runs after each page's body is laid out, so the header is drawn on top of the page
            /// in the space kept free by the 115-point top margin. table2 holds the title block and
            /// the filter summary, table3 the 14 column titles; both are rebuilt on every page and
            /// written at absolute positions.
            /// </summary>
            public override void OnEndPage(PdfWriter writer, Document document)
            {
                base.OnEndPage(writer, document);
                iTextSharp.text.Font fonteParargrafo = new iTextSharp.text.Font();
                fonteParargrafo.Size = 7;

                Font fonteParargrafoResumo = new Font();
                fonteParargrafoResumo.Size = 8;

                Font fonteParargrafoResumoGeral = new Font();
                fonteParargrafoResumoGeral.Size = 10;

                Font fonteParargrafoGrande = new Font();
                fonteParargrafoGrande.Size = 14;

                // Ten equal columns of 82.2 points each (822/10). Each row below is filled to
                // exactly 10 columns through colspans and blank cells.
                PdfPTable table2 = new PdfPTable(10);
                table2.HorizontalAlignment = Element.ALIGN_LEFT;
                table2.TotalWidth = 822;
                table2.LockedWidth = true;

                // The column titles must use the same width array as the detail table in
                // GeraRelatorioPdf, so that each title sits over its data.
                PdfPTable table3 = new PdfPTable(14);
                table3.HorizontalAlignment = Element.ALIGN_LEFT;
                table3.TotalWidth = 822;
                table3.LockedWidth = true;
                table3.SetWidths(new float[] { 20f, 15f, 50f, 35f, 35f, 20f, 90f, 30f, 30f, 30f, 20f, 20f, 35f, 50f });

                // A blank filler cell, separate from the one in GeraRelatorioPdf, with the same
                // 15-point height.
                PdfPCell cellEmpty = new PdfPCell(new Paragraph());
                cellEmpty.Border = 0;
                cellEmpty.FixedHeight = 15;

                PdfPCell cellLinha = new PdfPCell(new Paragraph());
                cellLinha.Border = 0;
                cellLinha.Colspan = 10;
                cellLinha.FixedHeight = 15;

                // A null dealer name or corporate name prints as empty text.
                PdfPCell cellCC = new PdfPCell(new Paragraph(dadosCabecalho.Concessionaria ?? string.Empty, fonteParargrafoResumoGeral));
                {
                    cellCC.Rowspan = 1;
                    cellCC.Colspan = 4;
                    cellCC.Border = 0;
                }

                // The current time in the server's culture, taken again at the end of every page,
                // so it can change between pages of a long report.
                PdfPCell cellHoje = new PdfPCell(new Paragraph(DateTime.Now.ToString(), fonteParargrafoResumoGeral));
                {
                    cellHoje.Rowspan = 1;
                    cellHoje.Colspan = 2;
                    cellHoje.Border = 0;
                    cellHoje.HorizontalAlignment = Element.ALIGN_RIGHT;
                }

                PdfPCell cellRevenda = new PdfPCell(new Paragraph(dadosCabecalho.RazaoSocial ?? string.Empty, fonteParargrafoResumoGeral));
                {
                    cellRevenda.Rowspan = 1;
                    cellRevenda.Colspan = 4;
                    cellRevenda.Border = 0;
                }


                PdfPCell cellRelatorio = new PdfPCell(new Paragraph("Relatório de Serviços de Terceiros", fonteParargrafoGrande));
                {
                    cellRelatorio.Rowspan = 1;
                    cellRelatorio.Colspan = 10;
                    cellRelatorio.Border = 0;
                    cellRelatorio.HorizontalAlignment = Element.ALIGN_CENTER;
                    cellRelatorio.VerticalAlignment = Element.ALIGN_CENTER;
                }

                // Row 1: dealer name across 4 columns, 4 blanks, and the timestamp across 2
                // columns, which is 10 columns.
                table2.AddCell(cellCC);
                table2.AddCell(cellEmpty);
                table2.AddCell(cellEmpty);
                table2.AddCell(cellEmpty);
                table2.AddCell(cellEmpty);
                table2.AddCell(cellHoje);

                // Row 2: the corporate name across 4 columns plus 6 blanks.
                table2.AddCell(cellRevenda);
                table2.AddCell(cellEmpty);
                table2.AddCell(cellEmpty);
                table2.AddCell(cellEmpty);
                table2.AddCell(cellEmpty);
                table2.AddCell(cellEmpty);
                table2.AddCell(cellEmpty);

                // Row 3 is the report title across all 10 columns; row 4 is a blank spacer row.
                table2.AddCell(cellRelatorio);
                table2.AddCell(cellLinha);

                // On a landscape page 595 points high, this rule sits at y = 523 and runs from x =
                // 10 to 832, matching the table margins.
                cb.MoveTo(10, document.PageSize.Height - 72);
                cb.LineTo(document.PageSize.Width - 10, document.PageSize.Height - 72);
                cb.Stroke();

                string filtros = "";

                // The period text depends on the exact code; for example, "A" with the range
                // 01/02/24 to 05/02/24 gives "O.S.s Abertas de 01/02/24 até 05/02/24". Any other
                // code leaves the text empty.
                switch (dadosCabecalho.FiltrarOSPor)
                {
                    case "T":
                        filtros = "O.S.s Encerradas e Abertas de " + dadosCabecalho.DataInicio.ToString("dd/MM/yy") + " até " + dadosCabecalho.DataFim.ToString("dd/MM/yy");
                        break;

                    case "E":
                        filtros = "O.S.s Encerradas de " + dadosCabecalho.DataInicio.ToString("dd/MM/yy") + " até " + dadosCabecalho.DataFim.ToString("dd/MM/yy");
                        break;

                    case "A":
                        filtros = "O.S.s Abertas de " + dadosCabecalho.DataInicio.ToString("dd/MM/yy") + " até " + dadosCabecalho.DataFim.ToString("dd/MM/yy");
                        break;
                }

                // Row 5, the filter summary: period 3 + supplier 2 + NF 1 + service 3 +
                // consultants 1 = 10 columns.
                PdfPCell cellPeriodo = new PdfPCell(new Paragraph(filtros, fonteParargrafoResumo));
                {
                    cellPeriodo.Rowspan = 1;
                    cellPeriodo.Colspan = 3;
                    cellPeriodo.Border = 0;
                    cellPeriodo.FixedHeight = 15;
                    cellPeriodo.VerticalAlignment = Element.ALIGN_LEFT;
                }

                PdfPCell cellFornecedor = new PdfPCell(new Paragraph($"Fornecedor: {dadosCabecalho.Fornecedor} - {dadosCabecalho.NomeFornecedor}", fonteParargrafoResumo));
                {
                    cellFornecedor.Rowspan = 1;
                    cellFornecedor.Colspan = 2;
                    cellFornecedor.Border = 0;
                    cellFornecedor.FixedHeight = 15;
                    cellFornecedor.HorizontalAlignment = Element.ALIGN_LEFT;
                    cellFornecedor.VerticalAlignment = Element.ALIGN_CENTER;
                }
                // An unused NF filter still prints, as "NF.: 0 - " with an empty series.
                PdfPCell cellNF = new PdfPCell(new Paragraph($"NF.: {dadosCabecalho.NroNotaFiscal} - {dadosCabecalho.SerieNotaFiscal}", fonteParargrafoResumo));
                {
                    cellNF.Rowspan = 1;
                    cellNF.Colspan = 1;
                    cellNF.Border = 0;
                    cellNF.FixedHeight = 15;
                    cellNF.HorizontalAlignment = Element.ALIGN_LEFT;
                    cellNF.VerticalAlignment = Element.ALIGN_CENTER;
                }

                PdfPCell cellTipoServico = new PdfPCell(new Paragraph("Serviço: " + dadosCabecalho.MaoDeObra, fonteParargrafoResumo));
                {
                    cellTipoServico.Rowspan = 1;
                    cellTipoServico.Colspan = 3;
                    cellTipoServico.Border = 0;
                    cellTipoServico.FixedHeight = 15;
                    cellTipoServico.HorizontalAlignment = Element.ALIGN_LEFT;
                    cellTipoServico.VerticalAlignment = Element.ALIGN_CENTER;
                }
                PdfPCell cellConsultores = new PdfPCell(new Paragraph("Consultores: " + (string.IsNullOrEmpty(dadosCabecalho.Consultor) ? "Todos" : dadosCabecalho.Consultor), fonteParargrafoResumo));
                {
                    cellConsultores.Rowspan = 1;
                    cellConsultores.Colspan = 1;
                    cellConsultores.Border = 0;
                    cellConsultores.FixedHeight = 15;
                    cellConsultores.HorizontalAlignment = Element.ALIGN_LEFT;
                    cellConsultores.VerticalAlignment = Element.ALIGN_CENTER;
                }

                table2.AddCell(cellPeriodo);
                table2.AddCell(cellFornecedor);
                table2.AddCell(cellNF);
                table2.AddCell(cellTipoServico);
                table2.AddCell(cellConsultores);



                // The 14 column titles are added in the same order as the cells of each detail row
                // in GeraRelatorioPdf; the alignment of the value and invoice-number titles
                // matches their data.
                PdfPCell cellNroOS = new PdfPCell(new Paragraph("Nro O.S", fonteParargrafo));
                {
                    cellNroOS.Rowspan = 1;
                    cellNroOS.Colspan = 1;
                    cellNroOS.Border = 0;
                    cellNroOS.FixedHeight = 15;
                    cellNroOS.VerticalAlignment = Element.ALIGN_CENTER;
                }

                PdfPCell cellTipo = new PdfPCell(new Paragraph("Tipo", fonteParargrafo));
                {
                    cellTipo.Rowspan = 1;
                    cellTipo.Colspan = 1;
                    cellTipo.Border = 0;
                    cellTipo.FixedHeight = 15;
                    cellTipo.VerticalAlignment = Element.ALIGN_CENTER;
                }
                PdfPCell cellNomeConsultor = new PdfPCell(new Paragraph("Consultor Técnico", fonteParargrafo));
                {
                    cellNomeConsultor.Rowspan = 1;
                    cellNomeConsultor.Colspan = 1;
                    cellNomeConsultor.Border = 0;
                    cellNomeConsultor.FixedHeight = 15;
                    cellNomeConsultor.VerticalAlignment = Element.ALIGN_CENTER;
                }
                PdfPCell cellDtAbertura = new PdfPCell(new Paragraph("Dt.Abertura", fonteParargrafo));
                {
                    cellDtAbertura.Rowspan = 1;
                    cellDtAbertura.Colspan = 1;
                    cellDtAbertura.Border = 0;
                    cellDtAbertura.FixedHeight = 15;
                    cellDtAbertura.VerticalAlignment = Element.ALIGN_CENTER;
                }
                PdfPCell cellDtNF = new PdfPCell(new Paragraph("Dt.NF.Venda", fonteParargrafo));
                {
                    cellDtNF.Rowspan = 1;
                    cellDtNF.Colspan = 1;
                    cellDtNF.Border = 0;
                    cellDtNF.FixedHeight = 15;
                    cellDtNF.VerticalAlignment = Element.ALIGN_CENTER;
                }
                PdfPCell cellNrNF = new PdfPCell(new Paragraph("NF.Venda", fonteParargrafo));
                {
                    cellNrNF.Rowspan = 1;
                    cellNrNF.Colspan = 1;
                    cellNrNF.Border = 0;
                    cellNrNF.FixedHeight = 15;
                    cellNrNF.VerticalAlignment = Element.ALIGN_CENTER;
                    cellNrNF.HorizontalAlignment = Element.ALIGN_RIGHT;
                }
                PdfPCell cellDescricao = new PdfPCell(new Paragraph("Descrição Serviço", fonteParargrafo));
                {
                    cellDescricao.Rowspan = 1;
                    cellDescricao.Colspan = 1;
                    cellDescricao.Border = 0;
                    cellDescricao.FixedHeight = 15;
                    cellDescricao.VerticalAlignment = Element.ALIGN_CENTER;
                }
                PdfPCell cellVlrServico = new PdfPCell(new Paragraph("Vlr. Serviço", fonteParargrafo));
                {
                    cellVlrServico.Rowspan = 1;
                    cellVlrServico.Colspan = 1;
                    cellVlrServico.Border = 0;
                    cellVlrServico.FixedHeight = 15;
                    cellVlrServico.VerticalAlignment = Element.ALIGN_CENTER;
                    cellVlrServico.HorizontalAlignment = Element.ALIGN_RIGHT;
                }
                PdfPCell cellVlrCusto = new PdfPCell(new Paragraph("Vlr. Custo", fonteParargrafo));
                {
                    cellVlrCusto.Rowspan = 1;
                    cellVlrCusto.Colspan = 1;
                    cellVlrCusto.Border = 0;
                    cellVlrCusto.FixedHeight = 15;
                    cellVlrCusto.VerticalAlignment = Element.ALIGN_CENTER;
                    cellVlrCusto.HorizontalAlignment = Element.ALIGN_RIGHT;
                }
                PdfPCell cellLucro = new PdfPCell(new Paragraph("Lucro Bruto", fonteParargrafo));
                {
                    cellLucro.Rowspan = 1;
                    cellLucro.Colspan = 1;
                    cellLucro.Border = 0;
                    cellLucro.FixedHeight = 15;
                    cellLucro.VerticalAlignment = Element.ALIGN_CENTER;
                    cellLucro.HorizontalAlignment = Element.ALIGN_RIGHT;
                }
                PdfPCell cellNRNFFor = new PdfPCell(new Paragraph("NF.Forn.", fonteParargrafo));
                {
                    cellNRNFFor.Rowspan = 1;
                    cellNRNFFor.Colspan = 1;
                    cellNRNFFor.Border = 0;
                    cellNRNFFor.FixedHeight = 15;
                    cellNRNFFor.VerticalAlignment = Element.ALIGN_CENTER;
                    cellNRNFFor.HorizontalAlignment = Element.ALIGN_RIGHT;
                }
                PdfPCell cellSNFFor = new PdfPCell(new Paragraph("Série NF.", fonteParargrafo));
                {
                    cellSNFFor.Rowspan = 1;
                    cellSNFFor.Colspan = 1;
                    cellSNFFor.Border = 0;
                    cellSNFFor.FixedHeight = 15;
                    cellSNFFor.VerticalAlignment = Element.ALIGN_CENTER;
                }
                PdfPCell cellDtNFFor = new PdfPCell(new Paragraph("Data NF.", fonteParargrafo));
                {
                    cellDtNFFor.Rowspan = 1;
                    cellDtNFFor.Colspan = 1;
                    cellDtNFFor.Border = 0;
                    cellDtNFFor.FixedHeight = 15;
                    cellDtNFFor.VerticalAlignment = Element.ALIGN_CENTER;
                }
                PdfPCell cellFornecedorCab = new PdfPCell(new Paragraph("Fornecedor", fonteParargrafo));
                {
                    cellFornecedorCab.Rowspan = 1;
                    cellFornecedorCab.Colspan = 1;
                    cellFornecedorCab.Border = 0;
                    cellFornecedorCab.FixedHeight = 15;
                    cellFornecedorCab.VerticalAlignment = Element.ALIGN_CENTER;
                }

                table3.AddCell(cellNroOS);
                table3.AddCell(cellTipo);
                table3.AddCell(cellNomeConsultor);
                table3.AddCell(cellDtAbertura);
                table3.AddCell(cellDtNF);
                table3.AddCell(cellNrNF);
                table3.AddCell(cellDescricao);
                table3.AddCell(cellVlrServico);
                table3.AddCell(cellVlrCusto);
                table3.AddCell(cellLucro);
                table3.AddCell(cellNRNFFor);
                table3.AddCell(cellSNFFor);
                table3.AddCell(cellDtNFFor);
                table3.AddCell(cellFornecedorCab);

                // The second rule at y = 485 on a 595-point page. The column titles start at y =
                // 500 and are 15 points high, so they end exactly on this line, and the body
                // starts at y = 480 because of the 115-point top margin.
                cb.MoveTo(10, document.PageSize.Height - 110);
                cb.LineTo(document.PageSize.Width - 10, document.PageSize.Height - 110);
                cb.Stroke();

                // writer.PageNumber is the number of the page that is ending, so every page shows
                // its own number.
                string textoPagina = "Página " + writer.PageNumber.ToString();

                cb.BeginText();
                cb.SetFontAndSize(bf, 8);
                cb.SetTextMatrix(document.PageSize.GetRight(50), document.PageSize.GetBottom(30));
                cb.ShowText(textoPagina);
                cb.EndText();
                // The text width at 8 points places the footer template right after "Página N",
                // which starts 50 points from the right edge and 30 points from the bottom.
                float len = bf.GetWidthPoint(textoPagina, 8);
                cb.AddTemplate(footerTemplate, document.PageSize.GetRight(50) + len, document.PageSize.GetBottom(30));

                // The width is set to the page width minus 20, the same 822 points as before.
                // WriteSelectedRows(0, -1, ...) writes every row with its top-left corner at x =
                // 10 and 10 points below the top edge of the page.
                table2.TotalWidth = document.PageSize.Width - 20;
                table2.WidthPercentage = 100;
                table2.WriteSelectedRows(0, -1, 10, document.PageSize.Height - 10, writer.DirectContent);

                // The column titles are written 95 points below the top edge, between the two
                // rules drawn above.
                table3.TotalWidth = document.PageSize.Width - 20;
                table3.WidthPercentage = 100;
                table3.WriteSelectedRows(0, -1, 10, document.PageSize.Height - 95, writer.DirectContent);
            }
        }

        #endregion
    }
}
