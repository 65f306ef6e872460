/*
 * Manages the rows of FAT_CONDICAO_DIAS, which set the number of days and the amortization
 * percentage for each payment condition of a company. On saving, VerificaPercentual requires the
 * percentages to total 100. The old rows are then deleted and the new ones are inserted one by
 * one. The due date comes from the smallest day count. Some methods use the injected DbContext,
 * with an optional transaction. Others go through Conexao.GetInstance().
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo
{
    public class FatCondicaoDiasModulo : BaseModulo
    {
        /// <summary>
        /// Passes a null context to the base class. Methods that use DbContext depend on what the
        /// base class does with null.
        /// </summary>
        public FatCondicaoDiasModulo() : this(null) { }

        public FatCondicaoDiasModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public List<ObterListaCondicoesDiasRS> ObterListaCondicoesDias(int empresa, int condicao)
        {
            string sql = $@"SELECT 
                                QUANTIDADE_DIAS QuantidadeDias, 
                                PERAMORTIZA PerAmortiza
                            FROM FAT_CONDICAO_DIAS 
                            WHERE EMPRESA = {empresa} 
                                AND CONDICAO= {condicao}  
                            ORDER BY QUANTIDADE_DIAS";

            return Conexao.GetInstance().ObterLista<ObterListaCondicoesDiasRS>(sql);
        }

        /// <summary>
        /// Same query as ObterListaCondicoesDias, but it is bound by parameters and run through
        /// DbContext in the transaction the caller gives.
        /// </summary>
        public ObterListaCondicoesDiasRS ObterCondicoesDias(int empresa, int condicao, DbTransaction transaction)
        {
            string sql = @"SELECT
                                QUANTIDADE_DIAS QuantidadeDias,
                                PERAMORTIZA PerAmortiza
                            FROM FAT_CONDICAO_DIAS
                            WHERE EMPRESA = :empresa
                                AND CONDICAO= :condicao
                            ORDER BY QUANTIDADE_DIAS";

            return DbContext.Obter<ObterListaCondicoesDiasRS>(sql, new { empresa, condicao }, transaction,null);
        }
        public void DeleteCondicaoPagamentoAmortizacao(int empresa, int condicao)
        {
            var delCondicao = new FatCondicoesPagamentoModel()
            {
                Empresa = empresa,
                Condicao = condicao,
            };

            string sql = "DELETE FROM FAT_CONDICAO_DIAS WHERE EMPRESA = :empresa and CONDICAO = :condicao";
            Conexao.GetInstance().Execute(sql, new { empresa, condicao });
        }
        /// <summary>
        /// Delete and insert run as separate Conexao calls, and this method opens no transaction
        /// around them. If an insert fails, the old rows are already gone.
        /// </summary>
        public void SalvarAmortizacaoCondicoesPagamentoDias(AlterarCondicoesPagamentoDiasRQ request)
        {
            var retorno = VerificaPercentual(request);

            if (retorno == "Ok")
            {
                string sqlDeleta = $@"DELETE FROM FAT_CONDICAO_DIAS
                                        WHERE EMPRESA = {request.Empresa} 
                                              AND CONDICAO = {request.Condicao}";
                Conexao.GetInstance().ManipulasiData(sqlDeleta);

                SaveAmortizacaoCondicoesPagamentoDias(request);
            }
            else
            {
                // Any message other than "Ok" is thrown as a plain Exception that carries that
                // text.
                throw new Exception(retorno);
            }
        }
        private void SaveAmortizacaoCondicoesPagamentoDias(AlterarCondicoesPagamentoDiasRQ request)
        {
            // Each detail becomes one INSERT. Empresa and Condicao come from the request, and the
            // days and percentage are bound from the detail.
            foreach (CondicoesPagamentoDias detail in request.listCondicoesPagamentoDias)
            {
                string sqlInsereItens = $@"INSERT INTO FAT_CONDICAO_DIAS ( EMPRESA, CONDICAO, QUANTIDADE_DIAS, PERAMORTIZA )
                                    VALUES ( {request.Empresa}, {request.Condicao}, :QuantidadeDias, :PerAmortiza )";
                Conexao.GetInstance().Execute(sqlInsereItens, detail);
            }
        }

        private string VerificaPercentual(AlterarCondicoesPagamentoDiasRQ request)
        {
            // A null or empty list is compared as a sum of 0. Otherwise the PerAmortiza values are
            // summed, for example 30 + 30 + 40 = 100, and compared with 100 using 0.0009 as the
            // third argument.
            int result = CNPUtils.CompareValue(request.listCondicoesPagamentoDias != null && request.listCondicoesPagamentoDias.Count > 0
                ? request.listCondicoesPagamentoDias.Sum(c => c.PerAmortiza)
                : 0, 100, 0.0009);

            // A result of 1 maps to the over-100 message and 0 maps to "Ok". Any other result maps
            // to the under-100 message.
            if (result == 1)
            {
                return $"[Erro] Percentual da amortização da condição de pagamento não deve ser superior a 100%";
            }
            else if (result == 0)
            {
                return "Ok";
            }
            else
            {
                return "[Erro] Percentual da amortização da condição de pagamento não deve ser inferior a 100%";
            }
        }

        /// <summary>
        /// Uses the smallest day count of the condition. For example, rows for 30 and 60 days give
        /// today plus 30.
        /// </summary>
        public DateTime CalculaDataVencimento(int Empresa, int Condicao)
        {
            DateTime data = DateTime.Now;
            string sqlSelect =
                $@" select min(CD.QUANTIDADE_DIAS)
                               from FAT_CONDICAO_DIAS CD
                              where CD.EMPRESA  = {Empresa}
                                and CD.CONDICAO = {Condicao}";
            int dias = Conexao.GetInstance().GetScalar<int>(sqlSelect);
            // A count of zero or less leaves the date as today.
            if (dias > 0)
                data = data.AddDays(dias);
            // Date drops the time of day, so only the calendar date is returned.
            return data.Date;
        }

        /// <summary>
        /// The left join keeps a condition that has no day rows, returning it once with empty day
        /// and percentage columns. Otherwise it returns one row per day entry.
        /// </summary>
        public List<FormaPagtoAuxiliar> RetornaFormaPagtoFechamentoOs(int empresa, string condicao, IDbTransaction transaction = null)
        {
            return DbContext.ObterLista<FormaPagtoAuxiliar>(@"SELECT  CP.EMPRESA Empresa,
                                                                      CP.CONDICAO Condicao,
                                                                      CP.DES_CONDICAO DesCondicao,
                                                                      CD.QUANTIDADE_DIAS QuantidadeDias,
                                                                      CD.PERAMORTIZA Peramortiza
                                                                 from FAT_CONDICAO_PAGAMENTO CP
                                                                 left join FAT_CONDICAO_DIAS CD ON (CP.EMPRESA = CD.EMPRESA AND CP.CONDICAO = CD.CONDICAO)
                                                                where CP.EMPRESA = :empresa
                                                                  and CP.CONDICAO = :condicao",
                                                              new { empresa, condicao }, transaction);
        }
    }
}
