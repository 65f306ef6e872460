/*
 * Builds a monthly report of stock days and service rate for one company and resale, written into
 * the DIASESTOQUETAXAATENDIMENTO spreadsheet template. It is returned either as Base64 text or as
 * raw bytes. Both public entry points run the same chain: ValidaFiltros rejects bad filters with a
 * PreconditionFailed error, BuscaDados runs six scalar queries per month through DbContext into
 * one DadosRelatorio each, and GeraPlanilhaExcel places those rows into the template.
 * ObterParametrosDefault supplies a starting filter covering the six months before the current
 * one. RetornaQtdeMeses drives both the six-month limit and the number of months queried.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Net;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Excel;
using MelveLin.Utils.Geral;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyPlanilhaDiasEstoqueTaxaAtendimentoModulo : BaseModulo
    {
        /// <summary>
        /// Read from ConexaoDat once at construction. It is passed to CNPUtils.DataHoraPSql, whose
        /// result is placed in the BETWEEN clauses of the counting queries.
        /// </summary>
        private string BancoDados { get; set; }
        /// <summary>
        /// Shared by two steps: ValidaFiltros checks that the template exists, and
        /// GeraPlanilhaExcel loads it.
        /// </summary>
        private readonly ToyArquivoTemplateModulo ArquivoTemplate = new ToyArquivoTemplateModulo();

        public ToyPlanilhaDiasEstoqueTaxaAtendimentoModulo() : base()
        {
            BancoDados = ConexaoDat.BancoDados;
        }

        public ToyPlanilhaDiasEstoqueTaxaAtendimentoModel.ToyPlanilhaDiasEstoqueTaxaAtendimentoFiltros ObterParametrosDefault()
        {
            DateTime DtAtual = DateTime.Now.UltimaHora();
            // Empresa and Revenda start at 0, so ValidaFiltros rejects this filter until the
            // caller sets them. If the current month is March, the range runs from September of
            // the previous year to February, which is six months and within the limit.
            ToyPlanilhaDiasEstoqueTaxaAtendimentoModel.ToyPlanilhaDiasEstoqueTaxaAtendimentoFiltros filtros = new ToyPlanilhaDiasEstoqueTaxaAtendimentoModel.ToyPlanilhaDiasEstoqueTaxaAtendimentoFiltros
            {
                Empresa = 0,
                Revenda = 0,
                AnoInicial = DtAtual.AddMonths(-6).Year,
                MesInicial = DtAtual.AddMonths(-6).Month,
                AnoFinal = DtAtual.AddMonths(-1).Year,
                MesFinal = DtAtual.AddMonths(-1).Month
            };

            return filtros;
        }

        public ToyPlanilhaDiasEstoqueTaxaAtendimentoModel.ToyPlanilhaDiasEstoqueTaxaAtendimentoArquivo ObterPlanilhaDiasEstoqueTaxaAtendimentoBase64(ToyPlanilhaDiasEstoqueTaxaAtendimentoModel.ToyPlanilhaDiasEstoqueTaxaAtendimentoFiltros filtros)
        {
            // The two public methods differ only in the result: this one encodes the bytes as
            // Base64, and the next one returns them unchanged.
            ValidaFiltros(filtros);

            List<DadosRelatorio> dadosRelatorio = BuscaDados(filtros);

            RetornaPlanilhaExcel pPlanilhaExcel = GeraPlanilhaExcel(filtros, dadosRelatorio);
            return new ToyPlanilhaDiasEstoqueTaxaAtendimentoModel.ToyPlanilhaDiasEstoqueTaxaAtendimentoArquivo()
            {
                NomeArquivo = pPlanilhaExcel.nomeArquivo,
                Arquivo = Convert.ToBase64String(pPlanilhaExcel.arquivoExcel)
            };
        }

        public ToyPlanilhaDiasEstoqueTaxaAtendimentoModel.ToyPlanilhaDiasEstoqueTaxaAtendimentoArquivo ObterPlanilhaDiasEstoqueTaxaAtendimentoByte(ToyPlanilhaDiasEstoqueTaxaAtendimentoModel.ToyPlanilhaDiasEstoqueTaxaAtendimentoFiltros filtros)
        {
            ValidaFiltros(filtros);

            List<DadosRelatorio> dadosRelatorio = BuscaDados(filtros);

            RetornaPlanilhaExcel pPlanilhaExcel = GeraPlanilhaExcel(filtros, dadosRelatorio);
            return new ToyPlanilhaDiasEstoqueTaxaAtendimentoModel.ToyPlanilhaDiasEstoqueTaxaAtendimentoArquivo()
            {
                NomeArquivo = pPlanilhaExcel.nomeArquivo,
                Arquivo = pPlanilhaExcel.arquivoExcel
            };
        }

        private void ValidaFiltros(ToyPlanilhaDiasEstoqueTaxaAtendimentoModel.ToyPlanilhaDiasEstoqueTaxaAtendimentoFiltros filtros)
        {
            // Every failed check adds a message to the list, so one raise at the end reports all
            // problems together.
            ExceptionList exceptionList = new ExceptionList();

            if (filtros.Empresa == 0 || filtros.Revenda == 0)
            {
                exceptionList.AddMessage("Empresa/Revenda deve ser informada");
            }

            if (filtros.AnoInicial <= 0)
            {
                exceptionList.AddMessage("Ano inicial inválido");
            }

            if (filtros.AnoFinal <= 0)
            {
                exceptionList.AddMessage("Ano final inválido");
            }

            // The dates are compared as yyyymm integers. Ano 2023/mes 12 gives 202312, and ano
            // 2024/mes 1 gives 202401, so December of one year before January of the next passes
            // this check.
            if (((filtros.AnoInicial * 100) + filtros.MesInicial) > ((filtros.AnoFinal * 100) + filtros.MesFinal))
            {
                exceptionList.AddMessage("Ano/Mes inicial não pode ser maior que o Ano/Mes final");
            }

            // RetornaQtdeMeses builds DateTime values from the filter. A month outside 1 to 12 or
            // a year of 0 throws ArgumentOutOfRangeException here, before any collected message is
            // raised. A start after the end gives 0, so no extra message is added for it.
            if (RetornaQtdeMeses(filtros) > 6)
            {
                exceptionList.AddMessage("Infomrar o intervalo de Ano/Mes no máximo 6 meses");
            }

            if (!ArquivoTemplate.VerificarArquivo(ToyTemplate.DIASESTOQUETAXAATENDIMENTO.ToString()))
            {
                exceptionList.AddMessage($@"Não foi encontrado o template DIASESTOQUETAXAATENDIMENTO 
Efetue a inclusão/ajuste em [Peças - Gerenciamento do Estoque - Curva AJ - Template de Arquivos] inserindo o modelo padrão [DIASESTOQUETAXAATENDIMENTO]");
            }

            exceptionList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Produces one DadosRelatorio per month, in order from the initial month. Each month's
        /// stock days and service rate come from the six queries below, all filtered by the same
        /// company and resale.
        /// </summary>
        private List<DadosRelatorio> BuscaDados(ToyPlanilhaDiasEstoqueTaxaAtendimentoModel.ToyPlanilhaDiasEstoqueTaxaAtendimentoFiltros filtros)
        {
            ToyDataSemanaModulo moduloSemana = new ToyDataSemanaModulo();
            List<DadosRelatorio> retorno = new List<DadosRelatorio>();
            DadosRelatorio dadosRelatorio;
            int anoAux = filtros.AnoInicial,
                mesAux = filtros.MesInicial,
                qtdeMeses = RetornaQtdeMeses(filtros);
            // The loop runs qtdeMeses times. anoAux and mesAux advance at the bottom of each pass,
            // with the year rolling over after December.
            for (int i = 0; i < qtdeMeses; i++)
            {
                DateTime DtInicial = new DateTime(anoAux, mesAux, 1);
                // DtInicial is the first day of the month. DtFinal, taken from UltimoDia, serves
                // as the reference date for the demand windows and as the upper bound of the
                // counting queries.
                DateTime DtFinal = new DateTime(anoAux, mesAux, 1).UltimoDia();

                moduloSemana.RetornaDtIniFimSemanas(24, DtFinal, out DateTime DtIni24SemAtras, out DateTime DtFim24SemAtras);
                // Week keys are year*100 plus the week number from RetornaSemanaPorData. Week 7
                // gives a key ending in 07, so the keys order correctly for the BETWEEN on
                // ANO_SEMANA.
                int anoSem24SemAtras = (DtIni24SemAtras.Year * 100) + moduloSemana.RetornaSemanaPorData(DtIni24SemAtras);
                int anoSem24SemAntes = (DtFim24SemAtras.Year * 100) + moduloSemana.RetornaSemanaPorData(DtFim24SemAtras);

                moduloSemana.RetornaDtIniFimSemanas(12, DtFinal, out DateTime DtIni12SemAtras, out DtFim24SemAtras);
                int anoSem12SemAtras = (DtIni12SemAtras.Year * 100) + moduloSemana.RetornaSemanaPorData(DtIni12SemAtras);
                // The 12-week window ends at the same week key as the 24-week window, so the two
                // windows differ only in their start week.
                int anoSem12SemAntes = anoSem24SemAntes;

                // The stock snapshot is read for the year and month of the day after DtFinal. When
                // DtFinal is the last day of December, this gives January of the next year.
                DtFim24SemAtras = DtFinal.AddDays(1);
                int AnoEstoqueInicial = DtFim24SemAtras.Year;
                DtFim24SemAtras = DtFinal.AddDays(1);
                int MesEstoqueInicial = DtFim24SemAtras.Month;

                dadosRelatorio = new DadosRelatorio();
                // The month name comes from pt-BR and is title-cased, so month 3 becomes "Março".
                // That text fills the first column of the report row.
                dadosRelatorio.Mes = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(new System.Globalization.CultureInfo("pt-BR").DateTimeFormat.GetMonthName(mesAux).ToLower());

                // Inventory cost is the sum of PRECO_CUSTO times the free quantity, where free
                // quantity is QTD_CONTABIL minus the reserved quantity columns. Only rows with a
                // positive free quantity in the snapshot month are included. Grouping by ANO and
                // MES under a fixed year and month yields at most one row.
                string sql = $@"select sum(coalesce(coalesce(PEI.PRECO_CUSTO,0) * 
                                                  ((PEI.QTD_CONTABIL) -
                                                   (PEI.QTD_NEGOCIACAO +
                                                    coalesce(PEI.QTD_BOUTIQUE,0) +
                                                    PEI.QTD_ALOCADA +
                                                    PEI.QTD_ORCADA +
                                                    PEI.QTD_LITIGIO +
                                                    PEI.QTD_TERCEIROS +
                                                    PEI.QTD_CONFERENCIA +
                                                    PEI.QTD_COMPROMETIDA)),0)) CustoInventario
                                  from PEC_ESTOQUEINICIAL PEI
                                 inner join PEC_ITEM_REVENDA PIR on (PIR.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE
                                                                 and PIR.EMPRESA = PEI.EMPRESA
                                                                 and PIR.REVENDA = PEI.REVENDA)
                                 inner join PEC_ITEM_ESTOQUE PIE on (PIE.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE
                                                                 and PIE.EMPRESA = PEI.EMPRESA)
                                 where PEI.EMPRESA = {filtros.Empresa}
                                   and PEI.REVENDA = {filtros.Revenda}
                                   and PEI.ANO = {AnoEstoqueInicial}
                                   and PEI.MES = {MesEstoqueInicial}
                                   and ((PEI.QTD_CONTABIL) -
                                        (PEI.QTD_NEGOCIACAO +
                                         coalesce(PEI.QTD_BOUTIQUE,0) +
                                         PEI.QTD_ALOCADA +
                                         PEI.QTD_ORCADA +
                                         PEI.QTD_LITIGIO +
                                         PEI.QTD_TERCEIROS +
                                         PEI.QTD_CONFERENCIA +
                                         PEI.QTD_COMPROMETIDA)) > 0
                                group by PEI.ANO, PEI.MES
                                order by PEI.ANO, PEI.MES";

                decimal custoInventario = DbContext.ExecuteScalar<decimal>(sql);

                // Replacement cost multiplies the unit cost by a 30-day quantity chosen by special
                // class. N1 uses the fixed ideal stock, N2 the 12-week demand, and every other
                // class the 24-week demand. For example, a 24-week demand of 168 gives 168/24/7*30
                // = 30 units. The class is CLASSE_ESP_PRIORITARIA unless that is blank or null,
                // then CLASSE_ESPECIAL. Items without a class row fall into the 24-week branch,
                // and items with a substitute are excluded.
                sql = $@"select cast(sum(coalesce(coalesce(PEI.PRECO_CUSTO,0) *
                                    case COALESCE(TICE.CLASSE_ESPECIAL,'  ')
                                    when 'N1' then COALESCE(PIR.ESTOQUE_IDEAL_MAD_FIXO_TOY,0)
                                    when 'N2' then (((COALESCE(TDS12.QTDEDEMANDA12SEM, 0) / 12) / 7) * 30)
                                    else (((COALESCE(TDS24.QTDEDEMANDA24SEM, 0) / 24) / 7) * 30)
                                    end, 0)) as decimal(15,5)) as CustoReposicaoMad
                           from PEC_ESTOQUEINICIAL PEI
                          inner join PEC_ITEM_REVENDA PIR on (PIR.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE
                                                          and PIR.EMPRESA = PEI.EMPRESA
                                                          and PIR.REVENDA = PEI.REVENDA)
                          inner join PEC_ITEM_ESTOQUE PIE on (PIE.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE
                                                          and PIE.EMPRESA = PEI.EMPRESA)
                           left join (select TICE.EMPRESA,
                                             TICE.REVENDA,
                                             TICE.ITEM_ESTOQUE,
                                             coalesce((case when TICE.CLASSE_ESP_PRIORITARIA = '  '
                                                              OR TICE.CLASSE_ESP_PRIORITARIA = ' '
                                                              OR TICE.CLASSE_ESP_PRIORITARIA = ''
                                                              OR TICE.CLASSE_ESP_PRIORITARIA IS null
                                                       then TICE.CLASSE_ESPECIAL
                                                       else TICE.CLASSE_ESP_PRIORITARIA end), '  ') as CLASSE_ESPECIAL
                                        from TOY_ITEM_CLASSE_ESPECIAL TICE) TICE on (TICE.EMPRESA = PEI.EMPRESA and TICE.REVENDA = PEI.REVENDA and TICE.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE)
                           left join (select sum(TDS24.DEMANDA) as qtdeDemanda24Sem,
                                             TDS24.EMPRESA,
                                             TDS24.REVENDA,
                                             TDS24.ITEM_ESTOQUE
                                        from TOY_DEMANDA_SEMANA TDS24
                                       where TDS24.ANO_SEMANA between {anoSem24SemAtras} and {anoSem24SemAntes}
                                       group by TDS24.EMPRESA, TDS24.REVENDA, TDS24.ITEM_ESTOQUE) TDS24 on (TDS24.EMPRESA = PEI.EMPRESA and TDS24.REVENDA = PEI.REVENDA and TDS24.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE)
                           left join (select sum(TDS12.DEMANDA) as qtdeDemanda12Sem,
                                             TDS12.EMPRESA,
                                             TDS12.REVENDA,
                                             TDS12.ITEM_ESTOQUE
                                        from TOY_DEMANDA_SEMANA TDS12
                                       where TDS12.ANO_SEMANA between {anoSem12SemAtras} and {anoSem12SemAntes}
                                       group by TDS12.EMPRESA, TDS12.REVENDA, TDS12.ITEM_ESTOQUE) TDS12 on (TDS12.EMPRESA = PEI.EMPRESA and TDS12.REVENDA = PEI.REVENDA and TDS12.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE)
                          where PEI.EMPRESA = {filtros.Empresa}
                            and PEI.REVENDA = {filtros.Revenda}
                            and PEI.ANO = {AnoEstoqueInicial}
                            and PEI.MES = {MesEstoqueInicial}
                            and ((PEI.QTD_CONTABIL) -
                                 (PEI.QTD_NEGOCIACAO +
                                  coalesce(PEI.QTD_BOUTIQUE,0) +
                                  PEI.QTD_ALOCADA +
                                  PEI.QTD_ORCADA +
                                  PEI.QTD_LITIGIO +
                                  PEI.QTD_TERCEIROS +
                                  PEI.QTD_CONFERENCIA +
                                  PEI.QTD_COMPROMETIDA)) > 0
                            and PIE.ITEM_ESTOQUE_SUBSTITUTO IS NULL
                          group by PEI.ANO, PEI.MES
                          order by PEI.ANO, PEI.MES";

                decimal custoReposicaoMad = DbContext.ExecuteScalar<decimal>(sql);

                dadosRelatorio.DiasEstoque = 0;
                // A replacement cost of zero or less leaves DiasEstoque at 0 rather than dividing
                // by zero.
                if (custoReposicaoMad > 0)
                {
                    // Inventory cost is divided by one twentieth of the replacement cost.
                    // Inventory 50000 against replacement 100000 gives 50000 / 5000 = 10.00 days.
                    dadosRelatorio.DiasEstoque = Math.Round((custoInventario / (custoReposicaoMad / 20)), 2);
                    // Results of 10000 or more are shown as 9999.9.
                    if (dadosRelatorio.DiasEstoque >= 10000)
                    {
                        dadosRelatorio.DiasEstoque = 9999.9m;
                    }
                }

                // Counts part requests in the month with SITUACAO 9, leaving out contacts that
                // have a pending part whose TIPO_PROVIDENCIA is not 9.
                sql = $@"SELECT COUNT(*) 
                           FROM OFI_PECA_SOLICITADA OPS 
                          WHERE OPS.EMPRESA = {filtros.Empresa}
                            AND OPS.REVENDA = {filtros.Revenda}
                            AND OPS.DTA_SOLICITACAO BETWEEN {CNPUtils.DataHoraPSql(DtInicial.PrimeiraHora(), BancoDados)}
                                                        and {CNPUtils.DataHoraPSql(DtFinal.UltimaHora(), BancoDados)}
                            AND OPS.SITUACAO = 9 
                            AND OPS.CONTATO NOT IN (SELECT DISTINCT(CONTATO) 
                                                      FROM OFI_PECA_PENDENTE OPP
                                                     WHERE OPS.EMPRESA = OPP.EMPRESA
                                                       AND OPS.REVENDA = OPP.REVENDA
                                                       AND OPP.TIPO_PROVIDENCIA <> 9)";

                decimal totalAtendimentos = DbContext.ExecuteScalar<decimal>(sql);

                // Counts joined invoice header and item rows, so each invoiced item counts once.
                // The invoices must be issued in the month with STATUS 'F', transaction type 'S'
                // and subtype 'N' or 'I'. A contact is left out only when it has a pending entry
                // for that same item.
                sql = $@"SELECT COUNT(*)
                           FROM FAT_MOVIMENTO_CAPA FMC
                          INNER JOIN FAT_MOVIMENTO_ITEM FMI ON (FMC.EMPRESA = FMI.EMPRESA  
                                                            AND FMC.REVENDA = FMI.REVENDA
                                                            AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                                            AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                                            AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                                            AND FMC.CONTADOR = FMI.CONTADOR)
                          INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                          WHERE FMC.DTA_ENTRADA_SAIDA BETWEEN {CNPUtils.DataHoraPSql(DtInicial.PrimeiraHora(), BancoDados)}
                                                          and {CNPUtils.DataHoraPSql(DtFinal.UltimaHora(), BancoDados)}
                            AND FMC.EMPRESA = {filtros.Empresa}
                            AND FMC.REVENDA = {filtros.Revenda}
                            AND FMC.STATUS = 'F'
                            AND FTT.TIPO = 'S'
                            AND FTT.SUBTIPO_TRANSACAO IN ('N', 'I')
                            AND FMC.CONTATO NOT IN (SELECT DISTINCT(CONTATO)
                                                      FROM OFI_PECA_PENDENTE OPP
                                                     WHERE FMC.EMPRESA = OPP.EMPRESA
                                                       AND FMC.REVENDA = OPP.REVENDA
                                                       AND FMI.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE
                                                       AND OPP.TIPO_PROVIDENCIA <> 9)";

                totalAtendimentos = totalAtendimentos + DbContext.ExecuteScalar<decimal>(sql);

                // Counts pending parts opened in the month, excluding TIPO_PROVIDENCIA 9.
                sql = $@"SELECT COUNT(*)
                           FROM OFI_PECA_PENDENTE OPP
                          WHERE OPP.EMPRESA = {filtros.Empresa}
                            AND OPP.REVENDA = {filtros.Revenda}
                            AND OPP.TIPO_PROVIDENCIA <> 9
                            AND OPP.DTA_INCLUSAO BETWEEN {CNPUtils.DataHoraPSql(DtInicial.PrimeiraHora(), BancoDados)}
                                                     and {CNPUtils.DataHoraPSql(DtFinal.UltimaHora(), BancoDados)}";

                decimal totalPendente = DbContext.ExecuteScalar<decimal>(sql);

                // Adds service records with ORIGEM 'P' whose contact date falls in the month and
                // whose contact has a pending part not of TIPO_PROVIDENCIA 9.
                sql = $@"SELECT COUNT(*)
                           FROM OFI_ATENDIMENTO OA
                          INNER JOIN OFI_PECA_PENDENTE OPP ON (OA.EMPRESA = OPP.EMPRESA
                                                           AND OA.REVENDA = OPP.REVENDA
                                                           AND OA.CONTATO = OPP.CONTATO)
                          INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = OA.EMPRESA
                                                    AND CC.REVENDA = OA.REVENDA
                                                    AND CC.CONTATO = OA.CONTATO)
                          WHERE OA.EMPRESA = {filtros.Empresa}
                            AND OA.REVENDA = {filtros.Revenda}
                            AND OA.ORIGEM = 'P'
                            AND OPP.TIPO_PROVIDENCIA <> 9
                            AND CC.DTA_CONTATO BETWEEN {CNPUtils.DataHoraPSql(DtInicial.PrimeiraHora(), BancoDados)}
                                                   and {CNPUtils.DataHoraPSql(DtFinal.UltimaHora(), BancoDados)}";

                totalPendente = totalPendente + DbContext.ExecuteScalar<decimal>(sql);

                // With no served and no pending records the rate stays at 100. Otherwise 90 served
                // and 10 pending give 90 / 100 * 100 = 90.00.
                dadosRelatorio.TaxaAtendimento = 100;
                if ((totalAtendimentos + totalPendente) > 0)
                {
                    dadosRelatorio.TaxaAtendimento = Math.Round((totalAtendimentos / (totalAtendimentos + totalPendente)) * 100, 2);
                }

                retorno.Add(dadosRelatorio);

                // Advances to the next month before the next pass. Month 12 becomes month 1 of the
                // following year.
                if (mesAux == 12)
                {
                    anoAux = anoAux + 1;
                    mesAux = 1;
                }
                else
                {
                    mesAux = mesAux + 1;
                }
            }

            return retorno;
        }

        /// <summary>
        /// Places each month's values into one template row, starting at row 2. Column 3 holds the
        /// month name, column 4 the stock days and column 5 the service rate.
        /// </summary>
        private RetornaPlanilhaExcel GeraPlanilhaExcel(ToyPlanilhaDiasEstoqueTaxaAtendimentoModel.ToyPlanilhaDiasEstoqueTaxaAtendimentoFiltros filtros, List<DadosRelatorio> dadosRelatorio)
        {
            CarregaPlanilhaExcel arquivoPlanilha = new CarregaPlanilhaExcel();
            RetornaPlanilhaExcel retornaPlanilha = new RetornaPlanilhaExcel();

            List<InformacaoPlanilha> informacaoPlanilha = new List<InformacaoPlanilha>();
            int numLinha = 2;

            foreach (DadosRelatorio dados in dadosRelatorio)
            {
                informacaoPlanilha.Add(new InformacaoPlanilha(3, numLinha, dados.Mes));
                informacaoPlanilha.Add(new InformacaoPlanilha(4, numLinha, dados.DiasEstoque, true));
                informacaoPlanilha.Add(new InformacaoPlanilha(5, numLinha, dados.TaxaAtendimento, true));

                numLinha++;
            }

            // The file name is fixed and does not include the company, resale or period.
            retornaPlanilha.nomeArquivo = $"{ToyTemplate.DIASESTOQUETAXAATENDIMENTO.ToString()}_OFIT0790.xls";
            retornaPlanilha.arquivoExcel = arquivoPlanilha.GerarArquivo(ArquivoTemplate.GetToyArquivoTemplate(ToyTemplate.DIASESTOQUETAXAATENDIMENTO.ToString()), informacaoPlanilha);

            return retornaPlanilha;
        }

        /// <summary>
        /// Counts the months from the initial to the final month, both included. January to June
        /// gives 6. A start after the end never enters the loop and gives 0.
        /// </summary>
        private int RetornaQtdeMeses(ToyPlanilhaDiasEstoqueTaxaAtendimentoModel.ToyPlanilhaDiasEstoqueTaxaAtendimentoFiltros filtros)
        {
            DateTime DtInicial = new DateTime(filtros.AnoInicial, filtros.MesInicial, 1);
            DateTime DtFinal = new DateTime(filtros.AnoFinal, filtros.MesFinal, 1);

            int qtdeMeses = 0;
            if (DtInicial == DtFinal)
            {
                qtdeMeses = 1;
            }
            else
            {
                while (DtInicial <= DtFinal)
                {
                    DtInicial = DtInicial.AddMonths(1);
                    qtdeMeses += 1;
                }
            }

            return qtdeMeses;
        }

        /// <summary>
        /// One report row, holding the month name, stock days and service rate for a single month.
        /// </summary>
        private class DadosRelatorio
        {
            public string Mes { get; set; }
            public decimal DiasEstoque { get; set; }
            public decimal TaxaAtendimento { get; set; }
        }
    }
}
