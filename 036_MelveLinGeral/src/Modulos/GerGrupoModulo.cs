/*
 * Creates and deletes rows in GER_GRUPO. Insertion takes the next group number from
 * FuncoesGerais.BuscaProximoNumero, inserts it with the description and returns both as a
 * GerGrupoModel. Deletion runs inside a transaction and turns any failure into a BeltaroException
 * carrying HTTP 412 and a message saying the group is referenced elsewhere.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;

namespace MelveLin.Geral.Modulos
{
    public class GerGrupoModulo : BaseModulo
    {
        public GerGrupoModel PostGerGrupo(InsereGrupoModel model)
        {
            // The number is obtained before the insert and reused in both the INSERT and the
            // returned model, so the caller sees the key that was written.
            var GrupoAux = new FuncoesGerais().BuscaProximoNumero(1, 1, "GER_GRUPO", "GRUPO", 1, "", 0);

            string sql = "INSERT INTO GER_GRUPO (GRUPO, DES_GRUPO) VALUES (:grupo, :DesGrupo)";

            DbContext.Execute(sql, new
            {
                grupo = GrupoAux,
                model.DesGrupo
            });

            return new GerGrupoModel()
            {
                Grupo = GrupoAux,
                DesGrupo = model.DesGrupo,
            };
        }

        public void DeleteGrupo(int grupo)
        {
            var transaction = DbContext.BeginTrasaction();
            try
            {
                string delGrupoSql = "DELETE FROM GER_GRUPO where GRUPO = :grupo";

                DbContext.Execute(delGrupoSql, new
                {
                    grupo,
                }, transaction: transaction);


                DbContext.CommitTransaction(null);
            }
            catch
            {
                // Any exception, not only a reference conflict, is rolled back and reported with
                // the same message and status 412 (PreconditionFailed).
                DbContext.RollbackTransaction(null);
                throw new BeltaroException("Não foi possivel excluir o registro, esse registro já esta sendo utilizado em outras tabelas do sistema", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }

        }
    }
}
