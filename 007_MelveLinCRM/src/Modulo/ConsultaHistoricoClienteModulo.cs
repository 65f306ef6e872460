/*
 * Serves a customer history screen: it derives which tabs and buttons a user may see, lists the
 * customer's receivable titles with overdue figures and totals, lists the parts and service lines
 * of one invoice, and decides whether a vehicle follow-up record may be opened. Queries run
 * through the base module's DbContext with ObterLista, taking a dynamic parameter object built
 * from the request by FENLEMEXUtils.GetExpandibleObject. MostraTitulos assembles its SQL in steps:
 * BuildSqlQuery writes the core text, AppendDateFilters and AppendEmpresaRevendaClause add
 * conditions, and CalculateTotals aggregates the returned rows.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Requests.Geral;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.CRM.Modulo
{
    public class ConsultaHistoricoClienteModulo : BaseModulo
    {
        public ConsultaHistoricoClienteModulo() : this(null) { }
        public ConsultaHistoricoClienteModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        /// <summary>
        /// Every flag is the result of a FuncoesGerais permission check for the user, taken either
        /// by numeric function code or by menu code with company and resale.
        /// </summary>
        public ConsultaHistoricoClienteModel InicializaTelaConsultaHistoricoCliente(ParametrosIncializaTelaConsultaHistoricoCliente parametros)
        {
            var funcoesGerais = new FuncoesGerais();
            ConsultaHistoricoClienteModel retorno = new ConsultaHistoricoClienteModel();
            retorno.MovFiscalCustoVisivel = funcoesGerais.PermissaoFuncao(parametros.Usuario, 71);
            retorno.MovFiscalLucroVisivel = funcoesGerais.PermissaoFuncao(parametros.Usuario, 723);
            // The tab is switched on here only when the user holds the menu permission and the
            // screen was last called from that same menu.
            if (funcoesGerais.PermissaoMenu(52200, parametros.Empresa, parametros.Revenda, parametros.Usuario) && parametros.UltimoMenuChamado == 52200)
            {
                retorno.TabPageMovFiscalVisivel = true;
            }
            if (funcoesGerais.PermissaoMenu(60210, parametros.Empresa, parametros.Revenda, parametros.Usuario) && parametros.UltimoMenuChamado == 60210)
            {
                retorno.TabPageMovFinanceiraVisivel = true;
            }
            retorno.TabPagePerfilFrotaVisivel = funcoesGerais.PermissaoFuncao(parametros.Usuario, 235);
            retorno.TabPageContatosVisivel = funcoesGerais.PermissaoFuncao(parametros.Usuario, 159);
            retorno.TabPageMovFinanceiraVisivel = funcoesGerais.PermissaoFuncao(parametros.Usuario, 160);
            retorno.TabPageMovFiscalVisivel = funcoesGerais.PermissaoFuncao(parametros.Usuario, 161);
            retorno.TabPageVeiculosVisivel = funcoesGerais.PermissaoFuncao(parametros.Usuario, 162);
            retorno.TabPageServicosVisivel = funcoesGerais.PermissaoFuncao(parametros.Usuario, 165);
            retorno.TabPageQuestionariosVisivel = funcoesGerais.PermissaoFuncao(parametros.Usuario, 166);
            retorno.TabPageReclamacoesVisivel = funcoesGerais.PermissaoFuncao(parametros.Usuario, 167);
            retorno.TabPageCampanhasVisivel = funcoesGerais.PermissaoFuncao(parametros.Usuario, 168);
            retorno.ButtonHistoricoVisivel = funcoesGerais.PermissaoFuncao(parametros.Usuario, 29);
            retorno.TabPageTitulosVisivel = funcoesGerais.PermissaoFuncao(parametros.Usuario, 933);
            return retorno;
        }

        /// <summary>
        /// When mostra is false it returns null without querying, so callers must accept a null
        /// result.
        /// </summary>
        public ReturnMostraTitulos MostraTitulos(ConsultaHistoricoClienteRequest model, bool mostra = true)
        {
            if (!mostra)
            {
                return null;
            }
            // The dynamic object is cast to object when passed on, which keeps the generic
            // ObterLista call bound at compile time instead of at runtime.
            dynamic parametro = FENLEMEXUtils.GetExpandibleObject(model);
            ReturnMostraTitulos result = new();
            string sql = BuildSqlQuery(model, parametro);
            result.Titulos = DbContext.ObterLista<TitulosConsultaHistoricoCliente>(sql, (object)parametro);
            CalculateTotals(result);

            return result;
        }

        /// <summary>
        /// The innermost query yields one row per title key (EMPRESA, REVENDA, TITULO, DUPLICATA,
        /// TIPO) with window values for last payment date, total paid and CALC_DIAS. The middle
        /// level derives days late, overdue and upcoming amounts, counts and the emission period.
        /// The outer level renames columns.
        /// </summary>
        private string BuildSqlQuery(ConsultaHistoricoClienteRequest model, object parametro)
        {
            // Worked example: VAL_TITULO 1000, VAL_PAGAMENTO 400 and CALC_DIAS 5 give DIAS_ATRASO
            // 5, VLR_VENCIDO 600 and VLR_VENCER 0; with CALC_DIAS -3 they give DIAS_ATRASO 0,
            // VLR_VENCIDO 0 and VLR_VENCER 600. A row with CALC_DIAS 0 adds to VLR_VENCER but to
            // neither QtdPgVencidos nor QtdPgVencer.
            var sql = @"
    select 
            EMPRESA AS Empresa, 
            REVENDA AS Revenda,
            TITULO AS Titulo,
            DUPLICATA AS Duplicata,
            TIPO AS Tipo,
            DTA_EMISSAO AS DataEmissao,
            DTA_VENCIMENTO AS DataVencimento,
            VAL_TITULO AS ValorTitulo,
            DTA_PAGAMENTO AS DataPagamento,
            DIAS_ATRASO AS DiasAtraso,
            VLR_VENCIDO AS ValorVencido,
            VLR_VENCER AS ValorVencer,
            VAL_PAGAMENTO AS ValorPagamento,
            PerIni AS PerIni,
            PerFim AS PerFim,
            QtdPgVencidos AS QtdPgVencidos,
            QtdPgVencer AS QtdPgVencer
            from (
            SELECT TL.*, 
                      CASE 
                        WHEN CALC_DIAS > 0 THEN 
                          CALC_DIAS 
                        ELSE 
                          0 
                      END AS DIAS_ATRASO, 
                      CASE 
                        WHEN CALC_DIAS > 0 THEN 
                          VAL_TITULO - VAL_PAGAMENTO 
                        ELSE 
                          0 
                      END AS VLR_VENCIDO, 
                      CASE 
                        WHEN CALC_DIAS <= 0 THEN 
                          VAL_TITULO - VAL_PAGAMENTO 
                        ELSE 
                          0 
                      END AS VLR_VENCER, 
                      SUM(CASE 
                            WHEN CALC_DIAS > 0 THEN 1 
                            ELSE 0 
                          END) OVER() AS QtdPgVencidos, 
                      SUM(CASE 
                            WHEN CALC_DIAS < 0 THEN 1 
                            ELSE 0 
                          END) OVER() AS QtdPgVencer,
                    MIN(DTA_EMISSAO) OVER() AS PerIni,
                    MAX(DTA_EMISSAO) OVER() AS PerFim
                FROM   ( 
                        SELECT DISTINCT FTL.EMPRESA, 
                               FTL.REVENDA, 
                   FTL.TITULO, 
                   FTL.DUPLICATA, 
                   FTL.TIPO, 
                   FTL.DTA_EMISSAO, 
                   FTL.DTA_VENCIMENTO, 
                   FTL.VAL_TITULO, 
                   FTL.STATUS, 
                   MAX(FTP.DTA_PAGAMENTO) OVER (PARTITION BY FTL.EMPRESA, FTL.REVENDA, FTL.TITULO, FTL.DUPLICATA, FTL.TIPO) AS DTA_PAGAMENTO, 
                   SUM(CASE WHEN FTL.TIPO = 'CX' THEN FTL.VAL_TITULO ELSE COALESCE(FTP.VAL_PAGAMENTO, 0) END) OVER (PARTITION BY FTL.EMPRESA, FTL.REVENDA, FTL.TITULO, FTL.DUPLICATA, FTL.TIPO) AS VAL_PAGAMENTO, 
                   MAX(CASE WHEN FTL.TIPO = 'CX' THEN 0 WHEN FTP.DTA_PAGAMENTO IS NOT NULL AND (STATUS IN ('EM', 'PT')) THEN CASE WHEN FTP.DTA_PAGAMENTO < FTL.DTA_VENCIMENTO THEN 0 ELSE ";

            // The first fragment fills the inner CASE for titles with a payment date and status EM
            // or PT: due 10th and paid 15th gives 5, and payment before the due date gives 0.
            // Oracle subtracts truncated dates, while SQL Server uses DATEDIFF on DATE casts. Both
            // drop the time part, so same-day values are 0.
            if (DbContext.IsOracle())
            {
                sql += " TRUNC(FTP.DTA_PAGAMENTO) - TRUNC(DTA_VENCIMENTO) ";
            }
            else
            {
                sql += " DATEDIFF(DAY, CAST(FTL.DTA_VENCIMENTO AS DATE), CAST(FTP.DTA_PAGAMENTO AS DATE)) ";
            }

            // This closes the inner CASE and opens the branch for titles without a qualifying
            // payment. The appended fragments must keep the CASE nesting balanced with the text
            // added at 147.
            sql += " END ELSE ";

            // Unpaid titles are measured from the due date to today, so a due date in the future
            // yields a negative CALC_DIAS and counts as upcoming.
            if (DbContext.IsOracle())
            {
                sql += " TRUNC(CURRENT_DATE) - TRUNC(DTA_VENCIMENTO) ";
            }
            else
            {
                sql += "DATEDIFF(DAY, CAST(FTL.DTA_VENCIMENTO AS DATE), CAST(GETDATE() AS DATE)) ";
            }

            // CX titles take CALC_DIAS 0 and use VAL_TITULO in place of the payment amount. Only
            // BN and BL payment transactions with no LCTO_ESTORNO are joined. Titles with status
            // CA, and types outside the four listed, are excluded.
            sql += @" END) OVER (PARTITION BY FTL.EMPRESA, FTL.REVENDA, FTL.TITULO, FTL.DUPLICATA, FTL.TIPO) AS CALC_DIAS
            FROM FIN_TITULO FTL 
            LEFT JOIN FIN_TITULO_PAGAMENTO FTP 
            ON (FTP.EMPRESA = FTL.EMPRESA 
            AND FTP.REVENDA = FTL.REVENDA 
            AND FTP.TITULO = FTL.TITULO 
            AND FTP.DUPLICATA = FTL.DUPLICATA 
            AND FTP.CLIENTE = FTL.CLIENTE 
            AND FTP.TIPO = FTL.TIPO 
            AND FTP.TIPO_TRANSACAO IN ('BN','BL') 
            AND FTP.LCTO_ESTORNO IS NULL) 
            WHERE FTL.CLIENTE = :Cliente 
            AND FTL.STATUS <> 'CA' 
            AND FTL.TIPO IN ('CR','CH','CT','CX') ";
            // Both appends land inside the innermost subquery, before the closing parentheses
            // added next. Counts, PerIni and PerFim are therefore computed over the filtered rows
            // only.
            sql += AppendDateFilters(model);
            sql += AppendEmpresaRevendaClause(model, parametro);
            sql += ") TL ) T ORDER BY DTA_EMISSAO";

            return sql;
        }
        /// <summary>
        /// A date filter is applied only when both dates are present; if either is missing,
        /// emission dates are not restricted. The dates are widened to whole days, start at
        /// 00:00:00 and end at 23:59:59, so BETWEEN includes titles issued during the final day.
        /// These values are written back onto the request object itself.
        /// </summary>
        private static string AppendDateFilters(ConsultaHistoricoClienteRequest model)
        {
            if (!model.DataInicio.HasValue || !model.DataFinal.HasValue)
            {
                return string.Empty;
            }

            model.DataInicio = new DateTime(model.DataInicio.Value.Year, model.DataInicio.Value.Month, model.DataInicio.Value.Day, 0, 0, 0, DateTimeKind.Local);
            model.DataFinal = new DateTime(model.DataFinal.Value.Year, model.DataFinal.Value.Month, model.DataFinal.Value.Day, 23, 59, 59, DateTimeKind.Local);

            return " and FTL.DTA_EMISSAO between :DataInicio and :DataFinal ";
        }
        
        /// <summary>
        /// A non-empty EmpresaRevenda is turned into a condition over FTL.empresa and FTL.revenda
        /// by FENLEMEXUtils, which also receives the parameter object. Otherwise the query is
        /// limited to the single :Empresa and :Revenda from the request.
        /// </summary>
        private static string AppendEmpresaRevendaClause(ConsultaHistoricoClienteRequest model, object parametro)
        {
            if (!string.IsNullOrEmpty(model.EmpresaRevenda))
            {
                SqlEmpresaRevendaResult result = FENLEMEXUtils.GetSqlInClauseEmpresaRevenda(model.EmpresaRevenda, "FTL.empresa", "FTL.revenda", parametro);
                return $" and ({result.Command}) ";
            }
            return "  and FTL.EMPRESA  = :Empresa and FTL.REVENDA  = :Revenda ";
        }
        /// <summary>
        /// The empty branch avoids calling Average on an empty sequence and reports every total as
        /// zero. The average delay is rounded to a whole number with midpoints away from zero, so
        /// 2.5 becomes 3.
        /// </summary>
        private static void CalculateTotals(ReturnMostraTitulos result)
        {
            if (result.Titulos.Count > 0)
            {
                result.TotalTitulo = result.Titulos.Sum(p => p.ValorTitulo);
                result.TotalPagamento = result.Titulos.Sum(p => p.ValorPagamento);
                result.TotalVencer = result.Titulos.Sum(p => p.ValorVencer);
                result.TotalVencido = result.Titulos.Sum(p => p.ValorVencido);
                result.MediaDiasAtraso = Math.Round(result.Titulos.Average(p => p.DiasAtraso), 0, MidpointRounding.AwayFromZero);
            }
            else
            {
                result.TotalVencido = result.TotalVencer = result.TotalPagamento = result.TotalTitulo = 0;
                result.MediaDiasAtraso = 0;
            }
        }


        /// <summary>
        /// Returns the stock items of one invoice, identified by company, resale, number, series,
        /// transaction type and counter. Each item is joined to PEC_ITEM_ESTOQUE on company and
        /// item for its description and edition code, and the list follows ORDEM.
        /// </summary>
        public List<ReturnItensNotaFiscalPecas> MostraItensNotaFiscalPecas(ParametrosItensNotaFiscal model)
        {
            dynamic parametro = FENLEMEXUtils.GetExpandibleObject(model);

            string sql = @"SELECT 
                             MI.ITEM_ESTOQUE as ItemEstqoue, 
                             IE.DES_ITEM_ESTOQUE as Descricao, 
                             IE.ITEM_EDICAO as Item, 
                             MI.VAL_DEVERIA as ValorDeveria, 
                             MI.VAL_CUSTO_MEDIO as ValorCustoMedio, 
                             MI.QUANTIDADE as Quantidade, 
                             MI.VAL_DESCONTO as ValorDesconto, 
                             MI.VAL_TOTAL_NOTA_ITEM as ValorVenda 
                      FROM   FAT_MOVIMENTO_ITEM MI, 
                             PEC_ITEM_ESTOQUE IE 
                      WHERE  MI.EMPRESA = IE.EMPRESA 
                      AND    MI.ITEM_ESTOQUE = IE.ITEM_ESTOQUE 
                      AND    MI.EMPRESA = :Empresa 
                      AND    MI.REVENDA = :Revenda 
                      AND    MI.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal 
                      AND    MI.SERIE_NOTA_FISCAL = :SerieNotaFiscal 
                      AND    MI.TIPO_TRANSACAO = :TipoTransacao 
                      AND    MI.CONTADOR = :Contador 
                      ORDER BY ORDEM";

            List<ReturnItensNotaFiscalPecas> result = DbContext.ObterLista<ReturnItensNotaFiscalPecas>(sql, (object)parametro);

            return result;
        }
        /// <summary>
        /// Each invoice service line is resolved through OFI_SERVICO to its labour entry in
        /// OFI_MAODEOBRA, which supplies the short description. Lines lacking a matching service or
        /// labour row are dropped by the inner joins.
        /// </summary>
        public List<ReturnItensNotaFiscalServicos> MostraItensNotaFiscalServicos(ParametrosItensNotaFiscal model)
        {
            dynamic parametro = FENLEMEXUtils.GetExpandibleObject(model);

            string sql = @"SELECT 
                      SV.MODELO_SERVICO as ModeloServico, 
                     SV.MAODEOBRA as MaoDeObra, 
                     MO.DES_RESUMIDA as Descricao, 
                     MS.VAL_DEVERIA as ValorDeveria, 
                     MS.QUANTIDADE as Quantidade, 
                     MS.VAL_DESCONTO as ValorDesconto, 
                     MS.VAL_NOTA_TOTAL as ValorVenda 
              FROM   FAT_MOVIMENTO_SERVICO MS, 
                     OFI_MAODEOBRA MO, 
                     OFI_SERVICO SV 
              WHERE  MS.EMPRESA = SV.EMPRESA 
              AND    MS.SERVICO = SV.SERVICO 
              AND    SV.EMPRESA = MO.EMPRESA 
              AND    SV.MAODEOBRA = MO.MAODEOBRA 
              AND    MS.EMPRESA = :Empresa 
              AND    MS.REVENDA = :Revenda 
              AND    MS.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal 
              AND    MS.SERIE_NOTA_FISCAL = :SerieNotaFiscal 
              AND    MS.TIPO_TRANSACAO = :TipoTransacao 
              AND    MS.CONTADOR = :Contador 
              ORDER BY ORDEM";

            List<ReturnItensNotaFiscalServicos> result = DbContext.ObterLista<ReturnItensNotaFiscalServicos>(sql, (object)parametro);

            return result;
        }

        /// <summary>
        /// Either of the two menu permissions is enough to echo the request's company, resale and
        /// chassis and to set AbreFichaDeSeguimento. Without either permission, the response is
        /// returned with none of these fields set.
        /// </summary>
        public SelecionaVeiculoClienteResponse SelecionaVeiculoCliente(SelecionaVeiculoClienteRequest request)
        {
            var funcoesGerais = new FuncoesGerais();

            var response = new SelecionaVeiculoClienteResponse();
            if (funcoesGerais.PermissaoMenu(70430, request.Empresa, request.Revenda, request.Usuario) ||
                funcoesGerais.PermissaoMenu(70420, request.Empresa, request.Revenda, request.Usuario))
            {
                response.Empresa = request.Empresa;
                response.Revenda = request.Revenda;
                response.Chassi = request.Chassi;
                response.AbreFichaDeSeguimento = true;
            }

            return response;
        }
    }
}
