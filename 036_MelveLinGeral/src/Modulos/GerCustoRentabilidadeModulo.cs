/*
 * Reads and maintains the cost percentages in GER_CUSTO_RENTABILIDADE, keyed by company, branch,
 * department and year-month. The query method builds a WHERE clause from whichever filters are
 * present and appends it to the shared select text, unless ListarTodos asks for every row. Update
 * and delete identify the row by the four key values inlined into the SQL. VerificaBanco runs the
 * same key lookup to report whether a row exists. Unlike the other modules it does not derive from
 * BaseModulo, and it obtains its connection from Conexao.GetInstance on every call.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;

namespace MelveLin.Geral.Modulos
{
    public class GerCustoRentabilidadeModulo
    {
        private readonly FuncoesGerais funcoesGerais = new FuncoesGerais();
        public List<GerCustoRentabilidadeModel> GetGerCustoRentabilidade(BuscaCustoRentabilidade pFiltro)
        {
            var filtros = string.Empty;

            // concatenando os filtros
            if (pFiltro.EmpresaRevenda != null)
            {
                // The first filter present opens the clause with where, and later ones join with
                // and. With only AnoMes 202401 the result is where ANO_MES = 202401. The
                // company-branch condition is the only one not wrapped in parentheses.
                filtros += $"where " + funcoesGerais.SQLChaveCompostaCNPUtilsV2(pFiltro.EmpresaRevenda, "EMPRESA;REVENDA", ".", ",");
            }
            if (pFiltro.Departamento != null)
            {
                if (filtros.Length > 0)
                {
                    filtros += " and (" + funcoesGerais.SQLChaveCompostaCNPUtilsV2(pFiltro.Departamento, "EMPRESA;REVENDA;DEPARTAMENTO", ".", ",") + ")";
                }
                else
                {
                    filtros += " where (" + funcoesGerais.SQLChaveCompostaCNPUtilsV2(pFiltro.Departamento, "EMPRESA;REVENDA;DEPARTAMENTO", ".", ",") + ")";
                }
            }
            if (pFiltro.AnoMes != null)
            {
                if (filtros.Length > 0)
                {
                    filtros += $" and ANO_MES = {pFiltro.AnoMes}";
                }
                else
                {
                    filtros += $" where ANO_MES = {pFiltro.AnoMes}";
                }
            }

            string sql = null;

            // listando todas as métricas
            if (pFiltro.ListarTodos == true)
            {
                // ListarTodos set to true ignores every filter built above; null or false falls
                // through to the filtered query.
                sql = GetSelectString() + " order by EMPRESA, REVENDA, ANO_MES, DEPARTAMENTO";
                return Conexao.GetInstance().ObterLista<GerCustoRentabilidadeModel>(sql);
            }
            // Buscando métricas conforme os filtros
            else
            {
                sql = GetSelectString() + filtros + "order by EMPRESA, REVENDA, ANO_MES, DEPARTAMENTO";
                return Conexao.GetInstance().ObterLista<GerCustoRentabilidadeModel>(sql);
            }
        }

        private static string GetSelectString()
        {
            // The trailing space after the table name lets callers append where or order by text
            // directly.
            return @"select 
                          EMPRESA as Empresa,
                          REVENDA as Revenda,
                          DEPARTAMENTO as Departamento,
                          ANO_MES as AnoMes,
                          PERCENTUAL as Percentual
                     from GER_CUSTO_RENTABILIDADE ";
        }

        public void PostGerCustoRentabilidade(GerCustoRentabilidadeModel model)
        {
            string sql = @"insert into GER_CUSTO_RENTABILIDADE 
                                    ( EMPRESA , REVENDA , DEPARTAMENTO , ANO_MES , PERCENTUAL )
                                values
                                    (:Empresa, :Revenda, :Departamento, :AnoMes, :Percentual)";

            Conexao.GetInstance().Execute(sql, model);
        }

        public void PutGerCustoRentabilidade(GerCustoRentabilidadeModel model, int Empresa, int Revenda, int Departamento, int AnoMes)
        {
            // SET takes the new values from the model while WHERE uses the current key from the
            // parameters, so the key columns themselves can be changed. For example, the row keyed
            // 1, 2, 3, 202401 can be moved to 202402.
            string sql = $"update GER_CUSTO_RENTABILIDADE set" +
                 $@"
                                    EMPRESA = :Empresa,
                                    REVENDA = :Revenda,
                                    DEPARTAMENTO = :Departamento,
                                    ANO_MES = :AnoMes,
                                    PERCENTUAL = :Percentual
                                where
                                    EMPRESA = {Empresa} and
                                    REVENDA = {Revenda} and
                                    DEPARTAMENTO = {Departamento} and
                                    ANO_MES = {AnoMes}";

            Conexao.GetInstance().Execute(sql, model);
        }

        public void DeleteGerCustoRentabilidade(int Empresa, int Revenda, int Departamento, int AnoMes)
        {

            string sql = $"delete from GER_CUSTO_RENTABILIDADE " +
                 $@"
                                where
                                     EMPRESA = {Empresa} and
                                     REVENDA = {Revenda} and
                                     DEPARTAMENTO = {Departamento} and
                                     ANO_MES = {AnoMes}";

            // The delete goes through ManipulasiData with no bind values, since the key is already
            // inlined.
            Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// Returns true when Obter maps a row for the exact four-part key, and false when it
        /// returns null.
        /// </summary>
        public bool VerificaBanco(int Empresa, int Revenda, int Departamento, int AnoMes)
        {
            string sql = GetSelectString() +
              $@"  where
                                                    EMPRESA = {Empresa} and
                                                    REVENDA = {Revenda} and
                                                    DEPARTAMENTO = {Departamento} and
                                                    ANO_MES = {AnoMes}";

            var varModel = Conexao.GetInstance().Obter<GerCustoRentabilidadeModel>(sql);
            if (varModel == null)
            {
                return false;
            }

            return true;
        }
    }
}
