/*
 * Builds a parts stock spreadsheet for one Empresa/Revenda and returns it either as raw bytes or
 * as a Base64 string. Both public exports run the same pipeline. ValidaFiltros checks the filters
 * and stores the week period and the factory supplier in instance properties. BuscaDados then
 * builds one SQL statement in the dialect chosen by BancoDados and turns each row into a
 * DadosRelatorio with derived stock figures. GeraPlanilhaExcel picks a template and a row builder
 * by TipoPlanilha, and ValidaFiltros must run before BuscaDados on the same instance because the
 * query reads the state it sets.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Excel;
using MelveLin.Utils.Geral;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using static MelveLin.DTO.Models.Fabrica.Selrozo.ToyPlanilhaKaizenPecasModel;
using Excel = MelveLin.Utils.Excel;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Holds per-call state in private properties, so one instance serving two requests at once
    /// would let the second ValidaFiltros overwrite the period and supplier the first BuscaDados is
    /// about to read.
    /// </summary>
    public class ToyPlanilhaKaizenPecasModulo : BaseModulo
    {
        #region Variaveis e Propriedades

        /// <summary>
        /// Copied from ConexaoDat once in the constructor. Only "ORACLE" and "SQLSERVER" select a
        /// string-concatenation syntax in BuscaDados.
        /// </summary>
        private string BancoDados { get; set; }
        /// <summary>
        /// Set by ValidaFiltros from RetornaPeriodoSemanas. BuscaDados reads semanaIni/semanaFim
        /// for the 24-week demand join and semanaIni12/semanaFim12 for the 12-week one.
        /// </summary>
        private PeriodoSemanas PeriodoSemanas { get; set; }
        /// <summary>
        /// Supplier code read from the Fabrica Selrozo parameters in ValidaFiltros. BuscaDados uses
        /// it as the fallback supplier when an item does not resolve to exactly one supplier row of
        /// its own.
        /// </summary>
        private int FornecedorFabrica { get; set; }

        /// <summary>
        /// Used both to confirm in ValidaFiltros that the chosen template exists and to fetch its
        /// content in GeraPlanilhaExcel, so the two steps name the same ToyTemplate value.
        /// </summary>
        readonly ToyArquivoTemplateModulo ArquivoTemplate = new ToyArquivoTemplateModulo();
        readonly ToyDataSemanaModulo DataSemana = new ToyDataSemanaModulo();

        #endregion

        #region Construtor

        public ToyPlanilhaKaizenPecasModulo()
        {
            BancoDados = ConexaoDat.BancoDados;
        }

        #endregion

        #region Métodos Públicos

        /// <summary>
        /// Returns the starting values for a filter screen. Empresa and Revenda are 0, which
        /// ValidaFiltros rejects, so a caller must replace them before exporting. The type list
        /// comes from ObterTipoPlanilha, whose codes match the ones ValidaFiltros and
        /// GeraPlanilhaExcel switch on.
        /// </summary>
        public ToyPlanilhaKaizenPecasParametrosDefault ObterParametrosDefault()
        {
            return new ToyPlanilhaKaizenPecasParametrosDefault
            {
                Empresa = 0,
                Revenda = 0,
                DataBase = DateTime.Now.UltimaHora(),
                TipoPlanilha = "C",
                ListaTipoPlanilha = ObterTipoPlanilha()
            };
        }
        /// <summary>
        /// Runs validate, fetch and generate in that order, then Base64-encodes the workbook bytes
        /// so they can travel inside a text payload. The output is otherwise identical to
        /// ObterPlanilhaKaizenPecasByte.
        /// </summary>
        public ToyPlanilhaKaizenPecasArquivo ObterPlanilhaKaizenPecasBase64(ToyPlanilhaKaizenPecasFiltros filtros)
        {
            ValidaFiltros(filtros);
            var dadosRelatorio = BuscaDados(filtros);
            var arquivoExcel = GeraPlanilhaExcel(filtros, dadosRelatorio);
            var arquivo = new ToyPlanilhaKaizenPecasArquivo
            {
                NomeArquivo = arquivoExcel.nomeArquivo,
                Arquivo = Convert.ToBase64String(arquivoExcel.arquivoExcel)
            };

            return arquivo;
        }

        /// <summary>
        /// Same pipeline as the Base64 variant, but the workbook bytes are returned unchanged in
        /// Arquivo.
        /// </summary>
        public ToyPlanilhaKaizenPecasArquivo ObterPlanilhaKaizenPecasByte(ToyPlanilhaKaizenPecasFiltros filtros)
        {
            ValidaFiltros(filtros);
            var dadosRelatorio = BuscaDados(filtros);
            var arquivoExcel = GeraPlanilhaExcel(filtros, dadosRelatorio);
            var arquivo = new ToyPlanilhaKaizenPecasArquivo
            {
                NomeArquivo = arquivoExcel.nomeArquivo,
                Arquivo = arquivoExcel.arquivoExcel
            };

            return arquivo;
        }
        #endregion

        #region Métodos Privados

        /// <summary>
        /// Gathers every problem into one ExceptionList before raising, so the caller sees all
        /// failing filters at once instead of only the first. It also fills PeriodoSemanas and
        /// FornecedorFabrica as side effects, and BuscaDados depends on both.
        /// </summary>
        private void ValidaFiltros(ToyPlanilhaKaizenPecasFiltros filtros)
        {
            var listMensagens = new ExceptionList();

            // Either code being 0 counts as missing, which is why the defaults from
            // ObterParametrosDefault fail here until they are filled in.
            if (filtros.Empresa == 0 || filtros.Revenda == 0)
            {
                listMensagens.AddMessage("Empresa/Revenda deve ser informada");
            }

            if (filtros.DataBase > DateTime.Now.UltimaHora())
            {
                listMensagens.AddMessage("Data Base não pode ser maior que hoje.");
            }

            if (!MelveLin.Utils.Extensions.RegexExtensions.Match(filtros.TipoPlanilha, @"C|S|M", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
            {
                listMensagens.AddMessage("Opção 'Tipo de Planilha' deve ser informada (C,S ou M).");
            }

            // The week period is computed for the requested company and branch. A lookup error
            // becomes one more collected message rather than stopping validation early.
            PeriodoSemanas = DataSemana.RetornaPeriodoSemanas(filtros.Empresa, filtros.Revenda, 24);
            if (PeriodoSemanas.temErro)
            {
                listMensagens.AddMessage(PeriodoSemanas.msgErro);
            }

            var parametro = new ToyParametroModulo(filtros.Empresa, filtros.Revenda);
            FornecedorFabrica = parametro.RetornaFornecedorPecasFabrica();

            // A supplier code of 0 is treated as unset. The query's fallback branch for items
            // without a single supplier of their own would otherwise look for supplier 0.
            if (FornecedorFabrica == 0)
            {
                listMensagens.AddMessage("Falta o Fornecedor de Peças (Fabrica) nos parametros do Fabrica Selrozo");
            }

            // The comparison here is an exact string match, so only the upper-case codes "C", "S"
            // and "M" reach a template check. Each case checks the same ToyTemplate that
            // GeraPlanilhaExcel later loads for that code.
            switch (filtros.TipoPlanilha)
            {
                case "C":
                    if (!ArquivoTemplate.VerificarArquivo(ToyTemplate.PlanilhaKaizen_ComDemandas.ToString()))
                    {
                        listMensagens.AddMessage($"Não foi encontrado o template {ToyTemplate.PlanilhaKaizen_ComDemandas.ToString()} (toy_arquivo_template).");
                    }
                    break;
                case "S":
                    if (!ArquivoTemplate.VerificarArquivo(ToyTemplate.PlanilhaKaizen_SemDemandas.ToString()))
                    {
                        listMensagens.AddMessage($"Não foi encontrado o template {ToyTemplate.PlanilhaKaizen_SemDemandas.ToString()} (toy_arquivo_template).");
                    }
                    break;
                case "M":
                    if (!ArquivoTemplate.VerificarArquivo(ToyTemplate.ListaManutencao.ToString()))
                    {
                        listMensagens.AddMessage($"Não foi encontrado o template {ToyTemplate.ListaManutencao.ToString()} (toy_arquivo_template).");
                    }
                    break;
            }

            // All messages collected above are handed over together with HTTP 412
            // PreconditionFailed as the status for the raised error.
            listMensagens.RaiseBeltaroException(System.Net.HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Returns one DadosRelatorio per active item of the requested Revenda that has demand
        /// history in the six months before DataBase. The per-item figures (cost, average demand,
        /// lead-time terms and ideal stock) are derived in C# from the raw SQL columns.
        /// </summary>
        private List<DadosRelatorio> BuscaDados(ToyPlanilhaKaizenPecasFiltros filtros)
        {
            var result = new List<DadosRelatorio>();
            DadosRelatorio aux;

            // Each aux pair yields Year*100 and Month, and the query compares their sum against
            // PDH.ANO*100+PDH.MES. For example, if DataBase falls in month 3 of year Y, aux6 lands
            // in month 9 of Y-1, so ano6 + mes6 = (Y-1)*100 + 9. AddMonths handles the wrap into
            // the previous year.
            var aux6 = filtros.DataBase.AddMonths(-6);
            int ano6 = aux6.Year * 100;
            int mes6 = aux6.Month;

            var aux5 = filtros.DataBase.AddMonths(-5);
            int ano5 = aux5.Year * 100;
            int mes5 = aux5.Month;

            var aux4 = filtros.DataBase.AddMonths(-4);
            int ano4 = aux4.Year * 100;
            int mes4 = aux4.Month;

            var aux3 = filtros.DataBase.AddMonths(-3);
            int ano3 = aux3.Year * 100;
            int mes3 = aux3.Month;

            var aux2 = filtros.DataBase.AddMonths(-2);
            int ano2 = aux2.Year * 100;
            int mes2 = aux2.Month;

            var aux1 = filtros.DataBase.AddMonths(-1);
            int ano1 = aux1.Year * 100;
            int mes1 = aux1.Month;

            // Only the bare month numbers are kept for matching the JSON entries back to columns.
            // Because the six months are consecutive, the six numbers are always distinct, so each
            // entry can fall into at most one column.
            var mesNum6 = filtros.DataBase.AddMonths(-6).Month;
            var mesNum5 = filtros.DataBase.AddMonths(-5).Month;
            var mesNum4 = filtros.DataBase.AddMonths(-4).Month;
            var mesNum3 = filtros.DataBase.AddMonths(-3).Month;
            var mesNum2 = filtros.DataBase.AddMonths(-2).Month;
            var mesNum1 = filtros.DataBase.AddMonths(-1).Month;

            string auxItemEstoqueIcc = "";
            string auxJsonFornecedorIcc = "";
            string auxJsonDemandasMes = "";
            // The two branches build the same three SQL fragments, differing only in the string
            // concatenation operator: || for Oracle and + for SQL Server. The fragments are the
            // combined ABC+XYZ class code, a supplier JSON object, and a JSON array of the six
            // monthly demands.
            switch (BancoDados)
            {
                case "ORACLE":
                    auxItemEstoqueIcc = "PIR.CLASS_ABC || PIR.CLASS_XYZ";
                    // COALESCE turns missing supplier values into 0, and each value is cast to
                    // text inside quotes. The deserialized DadosFornecedorFromJson therefore
                    // receives strings, which BuscaDados later parses as decimals.
                    auxJsonFornecedorIcc = $@"'{{ ""FrequenciaPedidoOC"": ""' || cast(COALESCE(TFTE.FREQUENCIA_PEDIDO,0) as varchar(10)) || 
                                           '"", ""TempoEntregaLT"": ""' || cast(COALESCE(TFTE.TEMPO_ENTREGA, 0) as varchar(10)) ||
                                           '"", ""EstoqueSegurancaTE"": ""' || cast(COALESCE(TFTE.ESTOQUE_SEGURANCA_TE, 0) as varchar(10)) || '""}}'";
                    // PDH1 through PDH6 are the left-joined history rows for months -6 through -1.
                    // A missing month produces Mes 0 and Demanda 0, which the C# loop skips.
                    auxJsonDemandasMes = $@" ('{{""DemandasMes"":[{{ ""Mes"": ' || cast(COALESCE(PDH1.MES,0) as varchar(2)) ||
                                                   ', ""Demanda"": ' || cast((COALESCE(PDH1.Demanda,0)) as varchar(20)) || '}}' ||
                                                   ', {{""Mes"": ' || cast(COALESCE(PDH2.MES,0) as varchar(2)) ||
                                                   ', ""Demanda"": ' || cast((COALESCE(PDH2.Demanda,0)) as varchar(20)) || '}}' ||
                                                   ', {{""Mes"": ' || cast(COALESCE(PDH3.MES,0) as varchar(2)) ||
                                                   ', ""Demanda"": ' || cast((COALESCE(PDH3.Demanda,0)) as varchar(20)) || '}}' ||
                                                   ', {{""Mes"": ' || cast(COALESCE(PDH4.MES,0) as varchar(2)) ||
                                                   ', ""Demanda"": ' || cast((COALESCE(PDH4.Demanda,0)) as varchar(20)) || '}}' ||
                                                   ', {{""Mes"": ' || cast(COALESCE(PDH5.MES,0) as varchar(2)) ||
                                                   ', ""Demanda"": ' || cast((COALESCE(PDH5.Demanda,0)) as varchar(20)) || '}}' ||
                                                   ', {{""Mes"": ' || cast(COALESCE(PDH6.MES,0) as varchar(2)) ||
                                                   ', ""Demanda"": ' || cast((COALESCE(PDH6.Demanda,0)) as varchar(20)) || '}}]}}') as JsonDemandasMes";
                    break;
                case "SQLSERVER":
                    auxItemEstoqueIcc = "PIR.CLASS_ABC + PIR.CLASS_XYZ";
                    auxJsonFornecedorIcc = $@"'{{ ""FrequenciaPedidoOC"": ""' + cast(COALESCE(TFTE.FREQUENCIA_PEDIDO,0) as varchar(10)) + 
                                           '"", ""TempoEntregaLT"": ""' + cast(COALESCE(TFTE.TEMPO_ENTREGA, 0) as varchar(10)) +
                                           '"", ""EstoqueSegurancaTE"": ""' + cast(COALESCE(TFTE.ESTOQUE_SEGURANCA_TE, 0) as varchar(10)) + '""}}'";
                    auxJsonDemandasMes = $@" ('{{""DemandasMes"":[{{ ""Mes"": ' + cast(COALESCE(PDH1.MES,0) as varchar(2)) +
                                                   ', ""Demanda"": ' + cast((COALESCE(PDH1.Demanda,0)) as varchar(20)) + '}}' +
                                                   ', {{""Mes"": ' + cast(COALESCE(PDH2.MES,0) as varchar(2)) +
                                                   ', ""Demanda"": ' + cast((COALESCE(PDH2.Demanda,0)) as varchar(20)) + '}}' +
                                                   ', {{""Mes"": ' + cast(COALESCE(PDH3.MES,0) as varchar(2)) +
                                                   ', ""Demanda"": ' + cast((COALESCE(PDH3.Demanda,0)) as varchar(20)) + '}}' +
                                                   ', {{""Mes"": ' + cast(COALESCE(PDH4.MES,0) as varchar(2)) +
                                                   ', ""Demanda"": ' + cast((COALESCE(PDH4.Demanda,0)) as varchar(20)) + '}}' +
                                                   ', {{""Mes"": ' + cast(COALESCE(PDH5.MES,0) as varchar(2)) +
                                                   ', ""Demanda"": ' + cast((COALESCE(PDH5.Demanda,0)) as varchar(20)) + '}}' +
                                                   ', {{""Mes"": ' + cast(COALESCE(PDH6.MES,0) as varchar(2)) +
                                                   ', ""Demanda"": ' + cast((COALESCE(PDH6.Demanda,0)) as varchar(20)) + '}}]}}') as JsonDemandasMes";
                    break;
            }

            // Lists active items (SITUACAO 'A') of one Empresa/Revenda that the DISTINCT history
            // subquery shows had demand between months -6 and -1. For each item it brings location
            // parts, available quantity, book quantity and value, the ICC/SCC class codes,
            // supplier timings, class-based safety stock and 24-week frequency. It also computes a
            // monthly demand (ValorMAD) chosen by special class: N1 uses a fixed configured value,
            // N2 uses 12-week demand and everything else uses 24-week demand. The column aliases
            // match the DadosConsulta property names.
            var query = $@"select PIE.ITEM_ESTOQUE as ItemEstoque,
                                   PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub,
                                   PIE.DES_ITEM_ESTOQUE as DesItemEstoque,
                                   PIR.LOCACAO_ZONA as Zona,
                                   PIR.LOCACAO_RUA as Rua,
                                   PIR.LOCACAO_ESTANTE as Estante,
                                   PIR.LOCACAO_PRATELEIRA as Prateleira,
                                   PIR.LOCACAO_NUMERO as Numero,
                                   {FormulasGerais.FormulaDisponivelOficina} as Disponivel,
                                   PIR.QTD_CONTABIL as QtdContabil,
                                   PIR.VAL_ESTOQUE as ValEstoque,
                                   {auxItemEstoqueIcc} as ClasseSubClasseICC,
                                   COALESCE(TICE.CLASSE_ESPECIAL,'  ') as ClasseEspecialSCC,
                                   case when (select count(1) as qtdeReg
                                                from TOY_FORNECEDOR_TEMPO_ENTREGA TFTE, PEC_ITEM_FORNECEDOR PIF
                                               where TFTE.EMPRESA = PIR.EMPRESA
                                                 and TFTE.REVENDA = PIR.REVENDA
                                                 and TFTE.EMPRESA = PIF.EMPRESA
                                                 and TFTE.FORNECEDOR = PIF.FORNECEDOR
                                                 and PIF.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE) = 1
                                        then (select {auxJsonFornecedorIcc}
                                                from TOY_FORNECEDOR_TEMPO_ENTREGA TFTE, PEC_ITEM_FORNECEDOR PIF
                                               where TFTE.EMPRESA = PIR.EMPRESA
                                                 and TFTE.REVENDA = PIR.REVENDA
                                                 and TFTE.EMPRESA = PIF.EMPRESA
                                                 and TFTE.FORNECEDOR = PIF.FORNECEDOR
                                                 and PIF.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                                        else (select {auxJsonFornecedorIcc}
                                                from TOY_FORNECEDOR_TEMPO_ENTREGA TFTE
                                               where TFTE.EMPRESA = PIR.EMPRESA
                                                 and TFTE.REVENDA = PIR.REVENDA
                                                 and TFTE.FORNECEDOR = {FornecedorFabrica})
                                   end as JsonFornecedor,
                                   COALESCE((select TCSS.ESTOQUE_SEGURANCA
                                               from TOY_CLASSE_SUBCLASSE_SSD TCSS
                                              where TCSS.EMPRESA = PIR.EMPRESA
                                                and TCSS.REVENDA = PIR.REVENDA
                                                and TCSS.CLASSE_SUBCLASSE = ({auxItemEstoqueIcc})
                                                and TCSS.CLASSE_ESPECIAL  = COALESCE(TICE.CLASSE_ESPECIAL,'  ')),0) as EstoqueSegurancaIccScc,
                                   COALESCE(TDS24.qtdefrequencia24Sem, 0) as qtdeFrequencia,
                                   cast((case COALESCE(TICE.CLASSE_ESPECIAL,'  ')
                                            when 'N1' then COALESCE(PIR.ESTOQUE_IDEAL_MAD_FIXO_TOY,0)
                                            when 'N2' then (((COALESCE(TDS12.QTDEDEMANDA12SEM,0) / 12) / 7) * 30)
                                            else (((COALESCE(TDS24.QTDEDEMANDA24SEM,0) / 24) / 7) * 30)
                                            end) as decimal(10,2)) as ValorMAD,
                                  {auxJsonDemandasMes}
                              from PEC_ITEM_REVENDA PIR
                             inner join (select PIE.EMPRESA,
                                                PIE.ITEM_ESTOQUE,
                                                PIE.ITEM_ESTOQUE_PUB,
                                                PIE.DES_ITEM_ESTOQUE,
                                                PIE.SITUACAO
                                           from PEC_ITEM_ESTOQUE PIE) PIE on (PIE.EMPRESA = PIR.EMPRESA and PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                             inner join (select DISTINCT PDH.ITEM_ESTOQUE,
                                                PDH.REVENDA,
                                                PDH.EMPRESA
		                                   from PEC_DEMANDA_HISTORICA PDH
			                              where PDH.ANO*100+PDH.MES >= {ano6 + mes6}
		                                    and PDH.ANO*100+PDH.MES <= {ano1 + mes1}) PDH on (PDH.EMPRESA = PIR.EMPRESA and PDH.REVENDA = PIR.REVENDA and PDH.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                              left join (select TICE.EMPRESA,
                                                TICE.REVENDA,
                                                TICE.ITEM_ESTOQUE,
                                                coalesce((case when TICE.CLASSE_ESP_PRIORITARIA = '  '
                                                                 OR TICE.CLASSE_ESP_PRIORITARIA = ' '
                                                                 OR TICE.CLASSE_ESP_PRIORITARIA = ''
                                                                 OR TICE.CLASSE_ESP_PRIORITARIA IS null
                                                               then TICE.CLASSE_ESPECIAL
                                                               else TICE.CLASSE_ESP_PRIORITARIA end), '  ') as CLASSE_ESPECIAL
                                               from TOY_ITEM_CLASSE_ESPECIAL TICE) TICE on (TICE.EMPRESA = PIR.EMPRESA and TICE.REVENDA = PIR.REVENDA and TICE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                              left join (select sum(TDS24.DEMANDA) as qtdeDemanda24Sem,
                                                sum(TDS24.FREQUENCIA) as qtdefrequencia24Sem,
                                                TDS24.EMPRESA,
                                                TDS24.REVENDA,
                                                TDS24.ITEM_ESTOQUE
                                           from TOY_DEMANDA_SEMANA TDS24
                                          where TDS24.ANO_SEMANA between {PeriodoSemanas.semanaIni} and {PeriodoSemanas.semanaFim}
                                          group by TDS24.EMPRESA, TDS24.REVENDA, TDS24.ITEM_ESTOQUE) TDS24 on (TDS24.EMPRESA = PIR.EMPRESA and TDS24.REVENDA = PIR.REVENDA and TDS24.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)                             
                              left join (select sum(TDS12.DEMANDA) as qtdeDemanda12Sem,
                                                TDS12.EMPRESA,
                                                TDS12.REVENDA,
                                                TDS12.ITEM_ESTOQUE
                                           from TOY_DEMANDA_SEMANA TDS12
                                          where TDS12.ANO_SEMANA between {PeriodoSemanas.semanaIni12} and {PeriodoSemanas.semanaFim12}
                                          group by TDS12.EMPRESA, TDS12.REVENDA, TDS12.ITEM_ESTOQUE) TDS12 on (TDS12.EMPRESA = PIR.EMPRESA and TDS12.REVENDA = PIR.REVENDA and TDS12.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                              LEFT JOIN (SELECT PDH.EMPRESA,
                                                PDH.REVENDA,
                                                PDH.ITEM_ESTOQUE,
                                                PDH.ANO,
                                                PDH.MES,
                                                PDH.DEMANDABALCAO + PDH.DEMANDAOFICINA + PDH.DEMANDATELEMARK AS Demanda 
                                           from PEC_DEMANDA_HISTORICA PDH
                                        ) PDH1 ON (PDH1.EMPRESA = PIR.EMPRESA AND PDH1.REVENDA = PIR.REVENDA AND PDH1.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE AND PDH1.ANO * 100 + PDH1.MES = {ano6 + mes6})
                              LEFT JOIN (SELECT PDH.EMPRESA,
                                                PDH.REVENDA,
                                                PDH.ITEM_ESTOQUE,
                                                PDH.ANO,
                                                PDH.MES,
                                                PDH.DEMANDABALCAO + PDH.DEMANDAOFICINA + PDH.DEMANDATELEMARK AS Demanda 
                                           from PEC_DEMANDA_HISTORICA PDH
                                        ) PDH2 ON (PDH2.EMPRESA = PIR.EMPRESA AND PDH2.REVENDA = PIR.REVENDA AND PDH2.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE AND PDH2.ANO * 100 + PDH2.MES = {ano5 + mes5})
                              LEFT JOIN (SELECT PDH.EMPRESA,
                                                PDH.REVENDA,
                                                PDH.ITEM_ESTOQUE,
                                                PDH.ANO,
                                                PDH.MES,
                                                PDH.DEMANDABALCAO + PDH.DEMANDAOFICINA + PDH.DEMANDATELEMARK AS Demanda 
                                           from PEC_DEMANDA_HISTORICA PDH
                                        ) PDH3 ON (PDH3.EMPRESA = PIR.EMPRESA AND PDH3.REVENDA = PIR.REVENDA AND PDH3.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE AND PDH3.ANO * 100 + PDH3.MES = {ano4 + mes4})
                              LEFT JOIN (SELECT PDH.EMPRESA,
                                                PDH.REVENDA,
                                                PDH.ITEM_ESTOQUE,
                                                PDH.ANO,
                                                PDH.MES,
                                                PDH.DEMANDABALCAO + PDH.DEMANDAOFICINA + PDH.DEMANDATELEMARK AS Demanda 
                                           from PEC_DEMANDA_HISTORICA PDH
                                        ) PDH4 ON (PDH4.EMPRESA = PIR.EMPRESA AND PDH4.REVENDA = PIR.REVENDA AND PDH4.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE AND PDH4.ANO * 100 + PDH4.MES = {ano3 + mes3})
                              LEFT JOIN (SELECT PDH.EMPRESA,
                                                PDH.REVENDA,
                                                PDH.ITEM_ESTOQUE,
                                                PDH.ANO,
                                                PDH.MES,
                                                PDH.DEMANDABALCAO + PDH.DEMANDAOFICINA + PDH.DEMANDATELEMARK AS Demanda 
                                           from PEC_DEMANDA_HISTORICA PDH
                                        ) PDH5 ON (PDH5.EMPRESA = PIR.EMPRESA AND PDH5.REVENDA = PIR.REVENDA AND PDH5.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE AND PDH5.ANO * 100 + PDH5.MES = {ano2 + mes2})
                              LEFT JOIN (SELECT PDH.EMPRESA,
                                                PDH.REVENDA,
                                                PDH.ITEM_ESTOQUE,
                                                PDH.ANO,
                                                PDH.MES,
                                                PDH.DEMANDABALCAO + PDH.DEMANDAOFICINA + PDH.DEMANDATELEMARK AS Demanda 
                                           from PEC_DEMANDA_HISTORICA PDH
                                        ) PDH6 ON (PDH6.EMPRESA = PIR.EMPRESA AND PDH6.REVENDA = PIR.REVENDA AND PDH6.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE AND PDH6.ANO * 100 + PDH6.MES = {ano1 + mes1})
                             where PIR.EMPRESA = {filtros.Empresa}
                               and PIR.REVENDA = {filtros.Revenda}
                               and PIE.SITUACAO = 'A'
                             order by PIR.ITEM_ESTOQUE";



            // The column aliases in the query are what tie each value to a DadosConsulta property
            // of the same name.
            var resultBanco = DbContext.ObterLista<DadosConsulta>(query);


            foreach (var item in resultBanco)
            {
                aux = new DadosRelatorio();

                aux.ItemEstoque = item.ItemEstoque;
                aux.ItemEstoquePub = item.ItemEstoquePub;
                // Double and single quotes in the description are replaced by spaces before the
                // text goes into the spreadsheet.
                aux.DesItemEstoque = item.DesItemEstoque.Replace("\"", " ").Replace("'", " ");
                // Joins the five location parts with hyphens, for example zone A, rua 3, estante
                // 2, prateleira B and numero 10 give "A-3-2-B-10".
                aux.Locacao = $"{item.Zona}-{item.Rua}-{item.Estante}-{item.Prateleira}-{item.Numero}";
                aux.Disponivel = item.Disponivel;

                // Entries with Mes 0 or Demanda 0 are skipped, so months with no history leave
                // their column at 0. Each remaining entry is added to the column whose month
                // number matches, and QtdeDemandaMes1 holds the oldest month (-6) while
                // QtdeDemandaMes6 holds the most recent (-1).
                if (!string.IsNullOrEmpty(item.JsonDemandasMes))
                {
                    var demandasMes = JsonConvert.DeserializeObject<DadosDemandasMesFromJson>(item.JsonDemandasMes).DemandasMes;

                    foreach (var demanda in demandasMes)
                    {
                        if (demanda.Mes != 0 && demanda.Demanda != 0)
                        {
                            if (demanda.Mes == mesNum6)
                            {
                                aux.QtdeDemandaMes1 += demanda.Demanda;
                            }
                            else if (demanda.Mes == mesNum5)
                            {
                                aux.QtdeDemandaMes2 += demanda.Demanda;
                            }
                            else if (demanda.Mes == mesNum4)
                            {
                                aux.QtdeDemandaMes3 += demanda.Demanda;
                            }
                            else if (demanda.Mes == mesNum3)
                            {
                                aux.QtdeDemandaMes4 += demanda.Demanda;
                            }
                            else if (demanda.Mes == mesNum2)
                            {
                                aux.QtdeDemandaMes5 += demanda.Demanda;
                            }
                            else if (demanda.Mes == mesNum1)
                            {
                                aux.QtdeDemandaMes6 += demanda.Demanda;
                            }
                        }
                    }
                }
                aux.ClasseSubClasseICC = item.ClasseSubClasseICC;
                aux.ClasseEspecialSCC = item.ClasseEspecialSCC;

                // Without supplier JSON, the three supplier terms keep their default of 0 and
                // contribute nothing to TotalLtOcTe. Each present value has its dot replaced by a
                // comma before parsing, then is divided by 20 and rounded to two decimals; for
                // example, a TEMPO_ENTREGA of 30 becomes 1.5.
                if (!string.IsNullOrEmpty(item.JsonFornecedor))
                {
                    var fornecedor = JsonConvert.DeserializeObject<DadosFornecedorFromJson>(item.JsonFornecedor);
                    aux.FrequenciaPedidoOC = Math.Round(decimal.Parse(fornecedor.FrequenciaPedidoOC.Replace(".", ",")) / 20, 2);
                    aux.TempoEntregaLT = Math.Round(decimal.Parse(fornecedor.TempoEntregaLT.Replace(".", ",")) / 20, 2);
                    aux.EstoqueSegurancaTE = Math.Round(decimal.Parse(fornecedor.EstoqueSegurancaTE.Replace(".", ",")) / 20, 2);
                }

                // The class safety stock gets the same divide-by-20 scaling as the supplier terms,
                // so a stored 15 becomes 0.75.
                aux.EstoqueSegurancaIccScc = Math.Round(item.EstoqueSegurancaIccScc / 20, 2);
                // Adds the four scaled terms. For example, 1.5 + 0.5 + 0.25 + 0.75 gives 3.
                aux.TotalLtOcTe = aux.FrequenciaPedidoOC + aux.TempoEntregaLT + aux.EstoqueSegurancaTE + aux.EstoqueSegurancaIccScc;
                // The unit cost is book value divided by book quantity, and it is only computed
                // when both are positive, which also avoids dividing by zero. For example, a value
                // of 150 over 4 units gives 37.5.
                aux.ValorCustoUnitario = item.QtdContabil > 0 && item.ValEstoque > 0 ? Math.Round(item.ValEstoque / item.QtdContabil, 2) : 0;
                aux.DemandaMediaSemestreMAD = Math.Round(item.ValorMAD, 2);
                // The ideal stock multiplies the average monthly demand by the total term. For
                // example, a MAD of 30 with TotalLtOcTe 3 gives 90.
                aux.EstoqueIdealMip = Math.Round(aux.DemandaMediaSemestreMAD * aux.TotalLtOcTe, 2);
                aux.QtdeFrequencia = item.QtdeFrequencia;

                result.Add(aux);
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Each TipoPlanilha code selects three matching things together: the ToyTemplate whose
        /// content GerarArquivo fills, the file name suffix, and the row builder that produces the
        /// cell list. The name and the content always come from the same template.
        /// </summary>
        private Excel.RetornaPlanilhaExcel GeraPlanilhaExcel(ToyPlanilhaKaizenPecasFiltros filtros, List<DadosRelatorio> dadosRelatorio)
        {
            Excel.CarregaPlanilhaExcel CriaAquivoExcel = new Excel.CarregaPlanilhaExcel();
            Excel.RetornaPlanilhaExcel retorno = new Excel.RetornaPlanilhaExcel();

            switch (filtros.TipoPlanilha)
            {
                case "C":
                    retorno.nomeArquivo = $"{ToyTemplate.PlanilhaKaizen_ComDemandas.ToString()}_PEDC6000.xls";
                    retorno.arquivoExcel = CriaAquivoExcel.GerarArquivo(ArquivoTemplate.GetToyArquivoTemplate(ToyTemplate.PlanilhaKaizen_ComDemandas.ToString()), CarregaPlanilhaComDemandas(dadosRelatorio));
                    break;
                case "S":
                    retorno.nomeArquivo = $"{ToyTemplate.PlanilhaKaizen_SemDemandas.ToString()}_PEDC6001.xls";
                    retorno.arquivoExcel = CriaAquivoExcel.GerarArquivo(ArquivoTemplate.GetToyArquivoTemplate(ToyTemplate.PlanilhaKaizen_SemDemandas.ToString()), CarregaPlanilhaSemDemandas(dadosRelatorio));
                    break;
                case "M":
                    retorno.nomeArquivo = $"{ToyTemplate.ListaManutencao.ToString()}_PEDC6002.xls";
                    retorno.arquivoExcel = CriaAquivoExcel.GerarArquivo(ArquivoTemplate.GetToyArquivoTemplate(ToyTemplate.ListaManutencao.ToString()), CarregaPlanilhaListaManutencao(dadosRelatorio));
                    break;
            }

            return retorno;
        }

        /// <summary>
        /// Writes one row per item starting at row 2, ordered by the public item code. The 17
        /// columns run: code, description, location, available, six monthly demands oldest first,
        /// MAD, LT, OC, combined safety stock, total, ideal stock and unit cost.
        /// </summary>
        private List<InformacaoPlanilha> CarregaPlanilhaComDemandas(List<DadosRelatorio> dadosRelatorio)
        {
            List<Excel.InformacaoPlanilha> listaInformacoesPlanilha = new List<Excel.InformacaoPlanilha>();

            int AuxLinha = 2;

            dadosRelatorio = dadosRelatorio.OrderBy(aux => aux.ItemEstoquePub).ToList();

            foreach (var dadoRelatorio in dadosRelatorio)
            {
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 1, dadoRelatorio.ItemEstoquePub));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 2, dadoRelatorio.DesItemEstoque));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 3, dadoRelatorio.Locacao));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 4, dadoRelatorio.Disponivel, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 5, dadoRelatorio.QtdeDemandaMes1, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 6, dadoRelatorio.QtdeDemandaMes2, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 7, dadoRelatorio.QtdeDemandaMes3, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 8, dadoRelatorio.QtdeDemandaMes4, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 9, dadoRelatorio.QtdeDemandaMes5, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 10, dadoRelatorio.QtdeDemandaMes6, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 11, dadoRelatorio.DemandaMediaSemestreMAD, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 12, dadoRelatorio.TempoEntregaLT, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 13, dadoRelatorio.FrequenciaPedidoOC, true));
                // Column 14 shows the supplier safety term and the class safety term added
                // together, while the "S" sheet lists them in separate columns.
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 14, dadoRelatorio.EstoqueSegurancaTE + dadoRelatorio.EstoqueSegurancaIccScc, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 15, dadoRelatorio.TotalLtOcTe, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 16, dadoRelatorio.EstoqueIdealMip, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 17, dadoRelatorio.ValorCustoUnitario, true));

                AuxLinha++;
            }

            return listaInformacoesPlanilha;
        }

        /// <summary>
        /// Writes 12 columns per item from row 2 and leaves out the monthly demands. In their place
        /// it adds the ICC and SCC class codes and keeps the two safety-stock terms in separate
        /// columns 9 and 10.
        /// </summary>
        private List<InformacaoPlanilha> CarregaPlanilhaSemDemandas(List<DadosRelatorio> dadosRelatorio)
        {
            List<Excel.InformacaoPlanilha> listaInformacoesPlanilha = new List<Excel.InformacaoPlanilha>();

            int AuxLinha = 2;

            dadosRelatorio = dadosRelatorio.OrderBy(aux => aux.Zona).ThenBy(aux => aux.Rua).ThenBy(aux => aux.Estante).ThenBy(aux => aux.Prateleira).ThenBy(aux => aux.Numero).ToList();

            foreach (var dadoRelatorio in dadosRelatorio)
            {
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 1, dadoRelatorio.Locacao));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 2, dadoRelatorio.ItemEstoquePub));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 3, dadoRelatorio.DesItemEstoque));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 4, dadoRelatorio.ClasseSubClasseICC));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 5, dadoRelatorio.ClasseEspecialSCC));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 6, dadoRelatorio.DemandaMediaSemestreMAD, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 7, dadoRelatorio.TempoEntregaLT, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 8, dadoRelatorio.FrequenciaPedidoOC, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 9, dadoRelatorio.EstoqueSegurancaIccScc, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 10, dadoRelatorio.EstoqueSegurancaTE, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 11, dadoRelatorio.TotalLtOcTe, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 12, dadoRelatorio.EstoqueIdealMip, true));

                AuxLinha++;
            }

            return listaInformacoesPlanilha;
        }

        /// <summary>
        /// Only items with positive availability are written, starting at row 6. The columns
        /// include the 24-week frequency, and the two safety terms are summed into column 9 as on
        /// the "C" sheet.
        /// </summary>
        private List<InformacaoPlanilha> CarregaPlanilhaListaManutencao(List<DadosRelatorio> dadosRelatorio)
        {
            List<Excel.InformacaoPlanilha> listaInformacoesPlanilha = new List<Excel.InformacaoPlanilha>();

            int AuxLinha = 6;

            dadosRelatorio = dadosRelatorio.Where(aux => aux.Disponivel > 0).OrderBy(aux => aux.Zona).ThenBy(aux => aux.Rua).ThenBy(aux => aux. Estante).ThenBy(aux => aux.Prateleira).ThenBy(aux => aux.Numero).ToList();

            foreach (var dadoRelatorio in dadosRelatorio)
            {
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 1, dadoRelatorio.ItemEstoquePub));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 2, dadoRelatorio.DesItemEstoque));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 3, dadoRelatorio.Locacao));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 4, dadoRelatorio.Disponivel, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 5, dadoRelatorio.QtdeFrequencia, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 6, dadoRelatorio.DemandaMediaSemestreMAD, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 7, dadoRelatorio.TempoEntregaLT, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 8, dadoRelatorio.FrequenciaPedidoOC, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 9, dadoRelatorio.EstoqueSegurancaTE + dadoRelatorio.EstoqueSegurancaIccScc, true));
                listaInformacoesPlanilha.Add(new Excel.InformacaoPlanilha(AuxLinha, 10, dadoRelatorio.EstoqueIdealMip, true));

                AuxLinha++;
            }

            return listaInformacoesPlanilha;
        }

        /// <summary>
        /// The three codes listed here are the same ones ValidaFiltros checks and GeraPlanilhaExcel
        /// switches on, so adding a spreadsheet type means updating all three places.
        /// </summary>
        private List<ToyPlanilhaKaizenPecasFiltrosTipoPlanilha> ObterTipoPlanilha()
        {
            return new List<ToyPlanilhaKaizenPecasFiltrosTipoPlanilha>
            {
                new ToyPlanilhaKaizenPecasFiltrosTipoPlanilha("C", "Gera a planilha Excel com as demandas"),
                new ToyPlanilhaKaizenPecasFiltrosTipoPlanilha("S", "Gera a planilha Excel sem as demandas"),
                new ToyPlanilhaKaizenPecasFiltrosTipoPlanilha("M", "Lista de Manutenção de Locações")
            };
        }

        // Classes privadas para o modulo
        private class DadosConsulta
        {
            public int ItemEstoque { get; set; }
            public string ItemEstoquePub { get; set; }
            public string DesItemEstoque { get; set; }

            public string Zona { get; set; }
            public int Rua { get; set; }
            public int Estante { get; set; }
            public string Prateleira { get; set; }
            public int Numero { get; set; }
            /// <summary>
            /// Filled from the query's FormulasGerais.FormulaDisponivelOficina expression. The
            /// maintenance list keeps only rows where this value is greater than 0.
            /// </summary>
            public decimal Disponivel { get; set; }

            public decimal QtdContabil { get; set; }
            public decimal ValEstoque { get; set; }

            public string ClasseSubClasseICC { get; set; }
            public string ClasseEspecialSCC { get; set; }
            /// <summary>
            /// A JSON object built as text in SQL with string-valued FrequenciaPedidoOC,
            /// TempoEntregaLT and EstoqueSegurancaTE. It may be null when neither supplier subquery
            /// finds a row.
            /// </summary>
            public string JsonFornecedor { get; set; }

            public decimal EstoqueSegurancaIccScc { get; set; }
            public decimal QtdeFrequencia { get; set; }
            /// <summary>
            /// Monthly demand computed in SQL from weekly totals: weekly sum divided by the number
            /// of weeks, divided by 7 and multiplied by 30. For example, 84 units over 12 weeks
            /// under N2 gives 84/12 = 7, then 7/7 = 1, then 1*30 = 30.
            /// </summary>
            public decimal ValorMAD { get; set; }

            /// <summary>
            /// A JSON object whose DemandasMes array always carries six entries, one per
            /// left-joined history month, deserialized into DadosDemandasMesFromJson.
            /// </summary>
            public string JsonDemandasMes { get; set; }
        }
        /// <summary>
        /// Extends the query row with the values BuscaDados derives. Only the inherited properties
        /// that BuscaDados copies explicitly are filled, and the rest keep their defaults.
        /// </summary>
        private class DadosRelatorio : DadosConsulta
        {
            public string Locacao { get; set; }
            /// <summary>
            /// The six monthly totals run oldest first: Mes1 is the month six months before
            /// DataBase, and Mes6 is the month just before it.
            /// </summary>
            public int QtdeDemandaMes1 { get; set; }
            public int QtdeDemandaMes2 { get; set; }
            public int QtdeDemandaMes3 { get; set; }
            public int QtdeDemandaMes4 { get; set; }
            public int QtdeDemandaMes5 { get; set; }
            public int QtdeDemandaMes6 { get; set; }
            public decimal DemandaMediaSemestreMAD { get; set; }
            public decimal TempoEntregaLT { get; set; }
            public decimal FrequenciaPedidoOC { get; set; }
            public decimal EstoqueSegurancaTE { get; set; }
            public decimal TotalLtOcTe { get; set; }
            public decimal EstoqueIdealMip { get; set; }
            public decimal ValorCustoUnitario { get; set; }
        }
        /// <summary>
        /// Matches the supplier JSON built in SQL. The values are strings because the SQL wraps
        /// each number in quotes.
        /// </summary>
        private class DadosFornecedorFromJson
        {
            public string TempoEntregaLT { get; set; }
            public string FrequenciaPedidoOC { get; set; }
            public string EstoqueSegurancaTE { get; set; }
        }
        private class DadosDemandasMesFromJson
        {
            public List<DadosDemandasMes> DemandasMes { get; set; }
        }
        /// <summary>
        /// One element of the monthly array. Mes is the calendar month number, 0 when the history
        /// row was missing, and Demanda is the sum of the balcão, oficina and telemark demand.
        /// </summary>
        private class DadosDemandasMes
        {
            public int Mes { get; set; }
            public int Demanda { get; set; }
        }
    }
}
