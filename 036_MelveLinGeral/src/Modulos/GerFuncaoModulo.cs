/*
 * Reads the GER_FUNCAO table through the DbContext inherited from BaseModulo. One method fetches a
 * single function's TRATAMENTO flag, one lists code and description for a given set of function
 * codes, and one hands a fixed select to SQLPaginacao for paged browsing.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

namespace MelveLin.Geral.Modulos
{
    public class GerFuncaoModulo : BaseModulo
    {
        public Char BuscaTratamento(int funcao)
        {
            string sql = @"select TRATAMENTO from GER_FUNCAO where FUNCAO = :funcao";

            // When no row matches or the column is null, the nullable scalar falls back to 'N'.
            return DbContext.ExecuteScalar<Char?>(sql, new
            {
                funcao
            }).GetValueOrDefault('N');
        }

        public List<FuncaoSimplificadaModel> MostraGrigFuncoes(List<int> listaFuncoes)
        {
            // The codes are written into the SQL text as comma-separated integers, so [3, 7] gives
            // "in (3, 7)". Rows come back sorted by code.
            string sql = @"select FUNCAO Funcao, DES_FUNCAO DesFuncao
               from GER_FUNCAO 
               where FUNCAO in (" + string.Join(", ", listaFuncoes) + @")
               order by FUNCAO";

            return DbContext.ObterLista<FuncaoSimplificadaModel>(sql, new { listaFuncoes = string.Join(", ", listaFuncoes) });
        }

        public SQLPaginacaoResultado<FuncaoSimplificadaModel> BuscaFuncaoPaginada(SQLPaginacaoRequest<FuncaoSimplificadaModel, FuncaoSimplificadaModel> request)
        {
            string sql = @"select FUNCAO Funcao, DES_FUNCAO DesFuncao from GER_FUNCAO";

            return new SQLPaginacao().SQLPaginationExecute<FuncaoSimplificadaModel, FuncaoSimplificadaModel, FuncaoSimplificadaModel>(request, sql, false, "Funcao");
        }
    }
}
