/*
 * Lists, adds, renames and removes service locations in PEC_LOCAL_ATENDIMENTO for one empresa and
 * revenda. Reads go through FuncoesGerais.BuscaParametros into a DataSet field. Writes build
 * literal SQL strings and run them through the shared Conexao instance. Text values go through
 * EscaparTexto before they are placed in quotes.
 */
using System;
using System.Linq;
using MelveLin.Geral;
using System.Data;
using MelveLin.Utils;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Does not derive from BaseModulo; it uses its own FuncoesGerais and the Conexao singleton
    /// instead of an injected DbContext.
    /// </summary>
    public class PecLocalAtendimentoModulo
    {
        public PecLocalAtendimentoModel[] Get(int Empresa, int Revenda)
        {
            // The column list, the table name and a WHERE fragment with the numbers inlined are
            // passed to BuscaParametros. The result replaces the instance's dataSet field.
            dataSet = funcoes.BuscaParametros(new string[] {"EMPRESA", "REVENDA", "LOCAL", "DES_LOCAL", "TIPO_LOCAL"},
                "PEC_LOCAL_ATENDIMENTO", new String[] { " EMPRESA =" + Empresa.ToString() + " and REVENDA =" + Revenda.ToString() }
                );

            // The array is sized to the row count, so no rows gives an empty array and never null.
            PecLocalAtendimentoModel[] local = new PecLocalAtendimentoModel[dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                local[i] = new PecLocalAtendimentoModel();
                // The numeric columns go through ToString and int.Parse, so a non-numeric or empty
                // cell throws a FormatException.
                local[i].empresa = int.Parse(dataSet.Tables[0].Rows[i]["EMPRESA"].ToString());
                local[i].revenda = int.Parse(dataSet.Tables[0].Rows[i]["REVENDA"].ToString());
                local[i].local = int.Parse(dataSet.Tables[0].Rows[i]["LOCAL"].ToString());
                local[i].desLocal = dataSet.Tables[0].Rows[i]["DES_LOCAL"].ToString();
                // TIPO_LOCAL is uppercased on read, so a stored "i" comes back as "I".
                local[i].tipoLocal = dataSet.Tables[0].Rows[i]["TIPO_LOCAL"].ToString().ToUpper();
            }
            return local;
        }

        public void Post(PecLocalAtendimentoModel pecLocalAtendimento)
        {
            var sSQL = "insert into PEC_LOCAL_ATENDIMENTO (EMPRESA, REVENDA, LOCAL, DES_LOCAL, TIPO_LOCAL) values(" +
                pecLocalAtendimento.empresa.ToString() + "," + pecLocalAtendimento.revenda.ToString() + "," +
                pecLocalAtendimento.local.ToString() + ",'" + EscaparTexto(pecLocalAtendimento.desLocal) + "','" + EscaparTexto(pecLocalAtendimento.tipoLocal) + "')";

            MelveLin.Utils.Conexao.GetInstance().ManipulasiData(sSQL);
        }

        /// <summary>
        /// LocalOriginal selects the row, which allows the LOCAL number itself to change. For
        /// example, Put(model with local 5, 3) renumbers location 3 as 5.
        /// </summary>
        public void Put(PecLocalAtendimentoModel pecLocalAtendimento, int LocalOriginal)
        {
            var sSQL = "update PEC_LOCAL_ATENDIMENTO set LOCAL =" + pecLocalAtendimento.local.ToString() + ", DES_LOCAL ='" +
                EscaparTexto(pecLocalAtendimento.desLocal) + "', TIPO_LOCAL ='" + EscaparTexto(pecLocalAtendimento.tipoLocal) + "' where EMPRESA = " +
                pecLocalAtendimento.empresa.ToString() + " and REVENDA =" + pecLocalAtendimento.revenda.ToString() + " and LOCAL =" + LocalOriginal.ToString();

            MelveLin.Utils.Conexao.GetInstance().ManipulasiData(sSQL);
        }

        public void Delete(int Empresa, int Revenda, int Local)
        {
            var sSQL = "delete from PEC_LOCAL_ATENDIMENTO where EMPRESA =" + Empresa.ToString() +
                " and REVENDA =" + Revenda.ToString() + " and LOCAL =" + Local.ToString();
            MelveLin.Utils.Conexao.GetInstance().ManipulasiData(sSQL);
        }

        /// <summary>
        /// Doubles each single quote, so "D'AGUA" becomes "D''AGUA". A null input stays null, and
        /// after concatenation it becomes the empty literal ''.
        /// </summary>
        private static string EscaparTexto(string valor)
        {
            return valor?.Replace("'", "''");
        }

        #region variaveis
        private FuncoesGerais funcoes = new FuncoesGerais();
        /// <summary>
        /// Shared state: each Get call overwrites this field.
        /// </summary>
        private DataSet dataSet = new DataSet();
        #endregion
    }
}
