using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Classe responsavel pelas operacoes em baco de dados trazendo a o processamento da rotina
    /// </summary>
    public class RennotiaProdServicosModulo : BaseModulo
    {
        public RennotiaProdServicosModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Obter a Url do prod/servicos da tabela parâmetro
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public string ObterUrl(RennotiaParametroAgendamentoProdServicosModel request)
        {
            var sql = @"SELECT P.URL_PROD_SERVICOS FROM RENNOTIA_PARAMETRO P WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";

            // The Empresa and Revenda parameters are bound by name from the request object's
            // properties, so renaming those properties breaks the binding. When no parameter row
            // matches, the scalar read yields no URL.
            return this.DbContext.ExecuteScalar<string>(sql, request);
        }

        /// <summary>
        /// Indica se o registro atualmente processado deve ser descartado (inválido ou já existente na base)
        /// </summary>
        /// <param name="registro"></param>
        /// <returns></returns>
        public bool RemoverRegistro(RennotiaProdServicosModel registro)
        {
            // A null record or a blank IdProdServicos counts as one to discard, so the caller
            // never queries or inserts an entry without an id.
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdProdServicos))
                return true;

            var sql = @"SELECT 1 FROM RENNOTIA_PROD_SERVICOS M WHERE M.ID_PROD_SERVICOS = :IdProdServicos";
            // The scalar is read as a nullable int because a missing row gives no value; only a
            // returned 1 marks the entry as already stored.
            var result = this.DbContext.ExecuteScalar<int?>(sql, registro);
            return result == 1;
        }

        /// <summary>
        /// Criar o registro atualmente processado
        /// </summary>
        /// <param name="registro"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public string CriarRegistro(RennotiaProdServicosModel registro, IDbTransaction transaction)
        {
            // This repeats the discard rule so the insert never runs without an id, even when
            // RemoverRegistro was not called first.
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdProdServicos)) 
                return "Nenhum registro foi gravado, parâmetros inválidos.";

            string sql = @"INSERT INTO RENNOTIA_PROD_SERVICOS (
							ID_PROD_SERVICOS,
							EMPRESA,
							REVENDA,
							SITUACAO,
							DESCRICAO,
							DATA_CRIACAO,
							DATA_IMPORTACAO)
						VALUES (
							:IdProdServicos,
							:Empresa,
							:Revenda,
							:Situacao,
							:Descricao,
							:DataCriacao,
							:DataImportacao)";

            // The insert runs inside the caller's transaction, so it is undone if that transaction
            // rolls back. The result text only tells whether a row was affected, and callers read
            // that text rather than a count.
            var resultado = this.DbContext.Execute(sql, registro, transaction, true);
            return resultado > 0 ? "Registro gravado com sucesso." : "Nenhum registro foi gravado.";
        }
    }
}
