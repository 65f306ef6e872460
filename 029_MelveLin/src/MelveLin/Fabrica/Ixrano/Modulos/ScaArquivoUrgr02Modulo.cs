/*
 * Reads the accounting entries of a company and branch for the month of DtaInicial into
 * ScaSegmentoRgaModel rows. Each entry row carries its account, cost centre, previous balance and
 * line nature. It also carries the account's debit and credit totals for that month and a current
 * balance worked out from the stored movements. Only one query runs, and no state is kept between
 * calls.
 */
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaArquivoUrgr02Modulo : BaseModulo
    {
        /// <summary>
        ///  Metodo que obtém uma lista de segmentoRga de acordo com os parametros informados.
        /// </summary>
        /// <param name="filtro"> Filtros de pesquisa. </param>
        public List<ScaSegmentoRgaModel> ObterListaSegmentoRga(ScaArquivoUrgr02Request filtro, IDbTransaction transaction = null)
        {
            // Only the month and year of DtaInicial are used: a start date in month 7 of 2023
            // gives mesAno 072023 and anoMes 202307.
            DateTime dtMesAno = Convert.ToDateTime(filtro.DtaInicial);
            string mesAno = dtMesAno.ToString("MMyyyy");
            string anoMes = dtMesAno.ToString("yyyyMM");

            // Both strings go into the SQL text itself as unquoted values, not as bound
            // parameters: mesAno is selected as MesAno and anoMes filters CL.ANO_MES. Debito and
            // Credito sum VAL_LANCAMENTO over entries with nature 'D' or 'C' for the same account
            // and month. SaldoAtual is the total MOVTO_CREDITO minus the total MOVTO_DEBITO over
            // all current balance rows of the account, so credits of 500 and debits of 200 give
            // 300. Info1 and Info2 are always 0.
            string sql = $@" SELECT CL.EMPRESA Empresa,		
									{mesAno} MesAno,
									CCC.CENTRO_CUSTO CentroCusto,
									CCC.DES_CENTRO_CUSTO DescCentroCusto,
									0 Info1,
									0 Info2,
									CC.CONTA CodConta,
									CC.DES_CONTA DescConta,
									CC.NATUREZA GC,
									CC.NIVEL AAS,
									CSA.SALDO SaldoAnterior,
									CCL.NATUREZA NSA,
									(SELECT SUM(VAL_LANCAMENTO) 
									  FROM CTB_LANCAMENTO CL2
									  WHERE CL2.EMPRESA = CL.EMPRESA
										AND CL2.REVENDA = CL.REVENDA
										AND CL2.ANO_MES = CL.ANO_MES
										AND CL2.NATUREZA = 'D'
										AND CL2.CONTA = CL.CONTA) Debito,
									(SELECT SUM(VAL_LANCAMENTO) 
									  FROM CTB_LANCAMENTO CL2
									  WHERE CL2.EMPRESA = CL.EMPRESA
										AND CL2.REVENDA = CL.REVENDA
										AND CL2.ANO_MES = CL.ANO_MES
										AND CL2.NATUREZA = 'C'
										AND CL2.CONTA = CL.CONTA)  Credito,		  
									(SELECT SUM(MOVTO_CREDITO)
									 FROM CTB_SALDO_ATUAL CSA2
									 WHERE CSA2.EMPRESA = CC.EMPRESA
									   AND CSA2.REVENDA = CC.REVENDA
								       AND CSA2.CONTA = CC.CONTA) - 
								    (SELECT SUM(MOVTO_DEBITO)
									 FROM CTB_SALDO_ATUAL CSA2
									 WHERE CSA2.EMPRESA = CC.EMPRESA
									   AND CSA2.REVENDA = CC.REVENDA
									   AND CSA2.CONTA = CC.CONTA) SaldoAtual,
									CCL.NATUREZA NST
							  FROM CTB_LANCAMENTO CL
							  LEFT JOIN CTB_CONTA CC ON (CC.EMPRESA = CL.EMPRESA
									 						 AND CC.REVENDA = CL.REVENDA
									 						 AND CC.CONTA = CL.CONTA)
							  LEFT JOIN CTB_SALDO_ANTERIOR CSA ON (CSA.EMPRESA = CC.EMPRESA
															  		   AND CSA.REVENDA = CC.REVENDA
															  		   AND CSA.CONTA = CC.CONTA)
							  LEFT JOIN CTB_CONTA_LINHA CCL ON (CCL.EMPRESA = CC.EMPRESA
																	AND CCL.REVENDA = CC.REVENDA
																	AND CCL.CONTA = CC.CONTA)
							  LEFT JOIN CTB_LANCAMENTO_MENSAL CLM ON (CLM.EMPRESA = CL.EMPRESA
																		  AND CLM.REVENDA = CL.REVENDA
																		  AND CLM.LANCAMENTO_MENSAL = CL.LANCAMENTO_MENSAL)
							  LEFT JOIN CTB_CENTRO_CUSTO CCC ON (CCC.EMPRESA = CLM.EMPRESA
																	 AND CCC.REVENDA = CLM.REVENDA
																	 AND CCC.CENTRO_CUSTO = CLM.CENTRO_CUSTO)
							  WHERE CL.EMPRESA = :Empresa
								AND CL.REVENDA = :Revenda
								AND CL.ANO_MES = {anoMes} ";

            // The anonymous object supplies the values for :Empresa and :Revenda.
            List<ScaSegmentoRgaModel> retorno = DbContext.ObterLista<ScaSegmentoRgaModel>(sql, new {filtro.Empresa, filtro.Revenda, filtro.DtaInicial, filtro.DtaFinal}, transaction);
            return retorno;
        }
    }
}
