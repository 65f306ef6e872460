/*
 * Reads and writes order types in PEC_TIPO_PEDIDO. Unlike the other modules it does not use
 * BaseModulo: reads go through FuncoesGerais.BuscaParametros, and writes build SQL text that runs
 * on the Conexao instance.
 */
namespace MelveLin.Pecas.Modulos
{
    using System;
    using System.Data;
    using System.Linq.Expressions;
    using MelveLin.ExceptionManager;
    using MelveLin.DTO.Models.Pecas;
    using MelveLin.Geral;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils;

    public class PecTiposPedidoModulo
    {

        #region Métodos

        public DataSet Get()
        {
            var campos = new[] { "TIPO", "DES_TIPO" };
            // The condition string also carries the ORDER BY, so the rows come back sorted by
            // TIPO.
            return new FuncoesGerais().BuscaParametros(campos, "PEC_TIPO_PEDIDO", new[] { $" TIPO IS NOT NULL ORDER BY TIPO" });
        }

        public void Post(int tipo, string des_tipo)
        {
            // Doubles each single quote so the description stays inside its quoted SQL literal.
            // For example, D'Agua becomes D''Agua, and a null description is written as ''.
            var desTipoSeguro = des_tipo?.Replace("'", "''");
            var sql = $"insert into PEC_TIPO_PEDIDO (TIPO, DES_TIPO) values ({tipo},'{desTipoSeguro}')";
            Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// Can change the key: the row is located by tipoOriginal, then TIPO is set to tipo.
        /// </summary>
        public void Put(int tipoOriginal, int tipo, string des_tipo)
        {
            var desTipoSeguro = des_tipo?.Replace("'", "''");
            var sql = $"update PEC_TIPO_PEDIDO set  TIPO ={tipo}, DES_TIPO ='{desTipoSeguro}' where TIPO ={tipoOriginal}";
            Conexao.GetInstance().ManipulasiData(sql);
        }
        public void Delete(int tipo)
        {
            var sql = $"delete PEC_TIPO_PEDIDO where TIPO ={tipo}";

            Conexao.GetInstance().ManipulasiData(sql);
        }

        #endregion Métodos
    }
}
