/*
 * Lists, inserts, updates and deletes truck load types in OFI_CAMINHOES_CARGA, keyed by
 * CAMINHOES_CARGA.
 */
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using System.Collections.Generic;

namespace MelveLin.Oficina.Modulo
{
    public class OfiCaminhoesCargaModulo : BaseModulo
    {
        public List<OfiCaminhoesCargaModel> Get()
        {
            var cmd = @"SELECT CAMINHOES_CARGA as CaminhoesCarga, 
                               DESCRICAO as DesCaminhoesCarga
                               FROM OFI_CAMINHOES_CARGA";

            return DbContext.ObterLista<OfiCaminhoesCargaModel>(cmd);
        }

        /// <summary>
        /// Insert has no catch, so database errors such as a duplicate key reach the caller
        /// unchanged.
        /// </summary>
        public void Insert(OfiCaminhoesCargaModel model)
        {
            string cmd = @"INSERT INTO OFI_CAMINHOES_CARGA (CAMINHOES_CARGA, DESCRICAO) 
                                       VALUES (:CaminhoesCarga, :DesCaminhoesCarga)";

            DbContext.Execute(cmd, model);
        }

        /// <summary>
        /// caminhoesCargaAux is the current key, so the update can also change the key itself to
        /// model.CaminhoesCarga.
        /// </summary>
        public void Update(OfiCaminhoesCargaModel model, long caminhoesCargaAux)
        {
            try
            {

                string cmd = @"UPDATE OFI_CAMINHOES_CARGA set CAMINHOES_CARGA = :CaminhoesCarga, DESCRICAO = :DesCaminhoesCarga
                            WHERE CAMINHOES_CARGA = :caminhoesCargaAux";

                DbContext.Execute(cmd, new
                {
                    model.CaminhoesCarga,
                    model.DesCaminhoesCarga,
                    caminhoesCargaAux
                });
            }
            catch
            {
                // Any failure, not only a reference from another table, is reported with this
                // in-use message and status 412; the original exception is not kept.
                throw new BeltaroException("Não foi possível atualizar o registro, o mesmo pode estar sendo utilizado em outras tabelas do sistema.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }

        }
        public void Delete(long CaminhoesCarga)
        {
            try
            {
                string cmd = @"DELETE FROM OFI_CAMINHOES_CARGA 
                                WHERE CAMINHOES_CARGA = :CaminhoesCarga";

                DbContext.Execute(cmd, new { CaminhoesCarga });
            }
            catch
            {
                // As in Update, every failure becomes the same in-use message with status 412.
                throw new BeltaroException("Não foi possível deletar o registro, o mesmo pode estar sendo utilizado em outras tabelas do sistema.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }
        }
    }
}
