/*
 * Reads, inserts, updates and deletes rows of VEI_FILTRO_TIPOS, each keyed by EMPRESA and CODIGO.
 * Update and delete first read the current row through GetSelectString, then run their statement.
 * Every write ends by handing GravaLogAlteracao a before and after VeiFiltroVeiculoModels, an
 * operation letter and the key text "empresa-codigo". All database work goes through the shared
 * Conexao.GetInstance().
 */
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using System.Data;

namespace MelveLin.Modulos.Veiculo.Cadastro
{


    public class VeiFiltroVeiculoModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        /// <summary>
        /// The condition string also carries the ORDER BY, so rows of one empresa come back sorted
        /// by CODIGO.
        /// </summary>
        public DataSet GetFiltros(int empresa)
        {
            return _funcoesGerais.BuscaParametros(new string[] { "EMPRESA", "CODIGO", "DESCRICAO" },
                                                  "VEI_FILTRO_TIPOS", new string[] { " EMPRESA =" + empresa.ToString() + " order by CODIGO" });
        }

        public void PostFiltros(object empresa, object codigo, object descricao)
        {
            string sql;

            sql = "insert into VEI_FILTRO_TIPOS (EMPRESA, CODIGO, DESCRICAO) " +
                                  "values (:empresa,:codigo,:descricao)";

            // descricao passes through GeralUtils.StringToValue here and again in the model, so
            // the logged value matches the bound one.
            Conexao.GetInstance().GravaDefault(sql, new { empresa, codigo, descricao = GeralUtils.StringToValue(descricao) });

            VeiFiltroVeiculoModels filtroCadastrado = new VeiFiltroVeiculoModels
            {
                empresa = Convert.ToInt32(empresa),
                codigo = Convert.ToInt32(codigo),
                descricao = (string)GeralUtils.StringToValue(descricao)
            };
            // The same model is passed as both before and after state, since no earlier row
            // exists.
            _funcoesGerais.GravaLogAlteracao(filtroCadastrado.empresa, 1, "I", "VEI_FILTRO_TIPOS", $"{empresa}-{codigo}", filtroCadastrado, filtroCadastrado);
        }

        /// <summary>
        /// codigoOriginal finds the row and codigo may give it a new code: with codigoOriginal 3
        /// and codigo 7, row 3 becomes 7, and the log key uses 7.
        /// </summary>
        public void PutFiltros(int codigoOriginal, object empresa, object codigo, object descricao)
        {
            var sql = $"{GetSelectString()} WHERE EMPRESA = {empresa} and CODIGO = {codigoOriginal}";
            // The row is read before the update so its earlier state can be logged.
            var filtroAnterior = Conexao.GetInstance().Obter<VeiFiltroVeiculoModels>(sql);

            sql = "update VEI_FILTRO_TIPOS set CODIGO =:codigo, DESCRICAO =:descricao" +
                                             " where EMPRESA =:empresa and CODIGO = :codigoOriginal";

            // The values are bound in the order the statement names them.
            Conexao.GetInstance().GravaDefault(sql, new { codigo, descricao = GeralUtils.StringToValue(descricao), empresa, codigoOriginal });

            VeiFiltroVeiculoModels filtroCadastrado = new VeiFiltroVeiculoModels
            {
                empresa = Convert.ToInt32(empresa),
                codigo = Convert.ToInt32(codigo),
                descricao = (string)GeralUtils.StringToValue(descricao)
            };

            _funcoesGerais.GravaLogAlteracao(filtroCadastrado.empresa, 1, "A", "VEI_FILTRO_TIPOS", $"{empresa}-{codigo}", filtroAnterior, filtroCadastrado);
        }

        public void Delete(object empresa, object codigo)
        {
            var sql = $"{GetSelectString()} WHERE EMPRESA = {empresa} and CODIGO = {codigo}";
            var filtroAnterior = Conexao.GetInstance().Obter<VeiFiltroVeiculoModels>(sql);

            sql = "delete from VEI_FILTRO_TIPOS where EMPRESA =" + empresa.ToString() +
                                             " and CODIGO =" + codigo.ToString();

            Conexao.GetInstance().ManipulasiData(sql);
            // filtroAnterior is passed as both states because the row is gone after the delete.
            _funcoesGerais.GravaLogAlteracao(Convert.ToInt32(empresa), 1, "E", "VEI_FILTRO_TIPOS", $"{empresa}-{codigo}", filtroAnterior, filtroAnterior);
        }

        /// <summary>
        /// The column aliases match the model's property names so Obter can map the row.
        /// </summary>
        private static string GetSelectString() => @"SELECT EMPRESA AS Empresa,
                            CODIGO AS Codigo,
                            DESCRICAO AS Descricao
                            FROM VEI_FILTRO_TIPOS";
    }
}
