/*
 * Maintains OFI_CAMINHOES_TIPO_CARROCERIA, a code and description table, through the inherited
 * DbContext. The insert runs with no explicit transaction. Update and delete begin a transaction
 * on the context and commit it after their statement. On any exception they roll back and throw a
 * BeltaroException with a fixed message that does not include the original error. None of the
 * methods report how many rows changed.
 */
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.Oficina.Modulo
{
    public class OfiCaminhoesTipoCarroceriaModulo : BaseModulo
    {
        public List<OfiCaminhoesTipoCarroceriaModel> GetOfiCaminhoesTipoCarroceria()
        {
            var query = @"SELECT CAMINHOES_TIPO_CARROCERIA as CaminhoesTipoCarroceria, DESCRICAO as Descricao FROM OFI_CAMINHOES_TIPO_CARROCERIA";
            // The query has no binds, so an empty anonymous object is passed as the parameter set.
            return DbContext.ObterLista<OfiCaminhoesTipoCarroceriaModel>(query, new { });

        }

        public void PostOfiCaminhoesTipoCarroceria(OfiCaminhoesTipoCarroceriaModel dadosOrigem)
        {
            var query = @"insert into OFI_CAMINHOES_TIPO_CARROCERIA
                        (CAMINHOES_TIPO_CARROCERIA, DESCRICAO)
                        values
                        (:CaminhoesTipoCarroceria, :Descricao)";

            DbContext.Execute(query, dadosOrigem);
        }

        /// <summary>
        /// codigo is the current key to match, and dadosOrigem may carry a different
        /// CaminhoesTipoCarroceria, which then replaces that key.
        /// </summary>
        public void PutOfiCaminhoesTipoCarroceria(OfiCaminhoesTipoCarroceriaModel dadosOrigem, long codigo)
        {
            DbContext.BeginTrasaction();
            try
            {
                string Sql = @"UPDATE OFI_CAMINHOES_TIPO_CARROCERIA 
                        set 
                        CAMINHOES_TIPO_CARROCERIA = :CaminhoesTipoCarroceria, DESCRICAO = :Descricao
                        where
                        CAMINHOES_TIPO_CARROCERIA = :codigo";

                // The anonymous members take their names from the property and parameter names,
                // which match :CaminhoesTipoCarroceria, :Descricao and :codigo.
                DbContext.Execute(Sql, new { dadosOrigem.CaminhoesTipoCarroceria, dadosOrigem.Descricao, codigo });
                DbContext.CommitTransaction();

            }
            catch
            {
                // The rollback runs before the throw, so the context does not keep the open
                // transaction after the failure.
                DbContext.RollbackTransaction();
                throw new MelveLin.ExceptionManager.BeltaroException("Erro na alteração da OFI_CAMINHOES_TIPO_CARROCERIA");
            }
        }

        public void DeleteOfiCaminhoesTipoCarroceria(long codigo)
        {
            DbContext.BeginTrasaction();
            try
            {
                string Sql = @"DELETE FROM OFI_CAMINHOES_TIPO_CARROCERIA 
                        where
                        CAMINHOES_TIPO_CARROCERIA = :codigo";

                // If no row matches, the transaction still commits and no error is raised.
                DbContext.Execute(Sql, new { codigo });
                DbContext.CommitTransaction();

            }
            catch
            {
                DbContext.RollbackTransaction();
                throw new MelveLin.ExceptionManager.BeltaroException("Erro no delete da OFI_CAMINHOES_TIPO_CARROCERIA");
            }
        }
    }
}
