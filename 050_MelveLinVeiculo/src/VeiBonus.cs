/*
 * Looks up the bonus rows in VEI_BONUS for one vehicle model of an empresa that apply to given
 * purchase, sale and production dates. All values are rendered into one SQL string, run through
 * Conexao.GetInstance(), and the result is returned as a DataSet ordered by GRUPO_BONUS.
 */
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System;
using System.Data;

namespace MelveLin.Veiculo
{
    public class VeiBonus
    {
        /// <summary>
        /// Each date must fall in its row's range, or that range start must be null, which lifts
        /// the limit for that date. The purchase and sale dates arrive as strings and pass through
        /// ToDateTime before DataPSql formats them for the current database. Quotes in the model
        /// are doubled, so O'X becomes O''X.
        /// </summary>
        public DataSet SQL_BuscaBonus_VeiBonus(string pfModelo, string pfDataCompra, string pfDataVenda, int pfEmpresa, DateTime sLcDataProducao)
        {
            string commandText = " select ANO_FABRICACAO,         ANO_MODELO,         DTA_COMPRA_INICIO,         " +
                                "DTA_COMPRA_FIM,         DTA_VENDA_INICIO,         DTA_VENDA_FIM,         DTA_PRODUCAO_INICIO,         " +
                                "DTA_PRODUCAO_FIM,         PORTAS,         VALIDA_TOD_OPC,         BONUS,         VAL_BONUS,         " +
                                "NRO_COMUNICADO,         GRUPO_BONUS    from VEI_BONUS   " +
                                "where EMPRESA = " + pfEmpresa.ToString() + "    and MODELO = '" + pfModelo?.Replace("'", "''") + "'    and " +
                                "(((" + CNPUtils.DataPSql((pfDataCompra).ToDateTime(), Conexao.GetInstance().BancoDeDados) + " between dta_compra_inicio and dta_compra_fim) or " +
                                "         (dta_compra_inicio is null)) and          ((" + CNPUtils.DataPSql((pfDataVenda).ToDateTime(), Conexao.GetInstance().BancoDeDados) + " between dta_venda_inicio and dta_venda_fim) or" +
                                "            (dta_venda_inicio is null)) AND          (("+CNPUtils.DataPSql(sLcDataProducao, Conexao.GetInstance().BancoDeDados)+" BETWEEN dta_producao_inicio AND dta_producao_fim) OR" +
                                "            (dta_producao_inicio IS NULL)))  order by GRUPO_BONUS ";

            return Conexao.GetInstance().GetData(commandText);
        }
    }
}
