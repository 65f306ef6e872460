/*
 * Reads and writes VWB_MOB_MOTIVO rows keyed by ID and MARCA through the inherited DbContext.
 * Atualiza checks the key with ExisteRegistro and then runs either the private update or the
 * private insert. Deleta prunes one MARCA down to a given set of IDs. Each public method forwards
 * its optional transaction to every statement it runs.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Linq;
using System.Data;

namespace MelveLin.Fabrica.VW.Modulo
{
    public class VwbMobMotivoModulo: BaseModulo
    {
        public VwbMobMotivoModulo() : this(null)
        {
        }

        public VwbMobMotivoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public List<VwbMobMotivoModel> ObterLista(IDbTransaction transaction = null)
        {
            string sql = @"Select   ID Id,
                                    MARCA Marca,
						            DESCRICAO Descricao,
                                    AJUDA Ajuda						            																
					       From VWB_MOB_MOTIVO";

            return DbContext.ObterLista<VwbMobMotivoModel>(sql, null, transaction);
        }

        /// <summary>
        /// Binds Id and Marca from the argument; a base model is enough because no other field is
        /// read.
        /// </summary>
        public VwbMobMotivoModel Obter(VwbMobMotivoBaseModel registro, IDbTransaction transaction = null)
        {
            string sql = @"Select   ID Id,
                                    MARCA Marca,
						            DESCRICAO Descricao,
                                    AJUDA Ajuda						            																
					       From VWB_MOB_MOTIVO
                           Where ID = :Id
                                and MARCA = :Marca";

            return DbContext.Obter<VwbMobMotivoModel>(sql, registro, transaction);
        }

        /// <summary>
        /// Chooses between update and insert by first querying the key, so the insert path is taken
        /// only when no row with this ID and MARCA is found.
        /// </summary>
        public void Atualiza(VwbMobMotivoModel registro, IDbTransaction transaction = null)
        {
            if (ExisteRegistro(registro, transaction))
            {
                Altera(registro, transaction);
            }
            else
            {
                Insere(registro, transaction);
            }
        }

        public bool ExisteRegistro(VwbMobMotivoBaseModel registro, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("VWB_MOB_MOTIVO", "ID = :Id and MARCA = :Marca", registro, transaction);
        }

        /// <summary>
        /// Deletes rows of pMarca whose ID is not in pIds: for IDs [5] under MARCA 'B', rows 'B'/4
        /// and 'B'/6 go and 'B'/5 stays; rows of other MARCA values are untouched.
        /// </summary>
        public void Deleta(List<int> pIds, string pMarca, IDbTransaction transaction = null)
        {
            string sql = @"Delete from VWB_MOB_MOTIVO 
                            Where ID not in :Ids 
                                and MARCA = :Marca";
            DbContext.Execute(sql, new { Ids = pIds, Marca = pMarca }, transaction);
        }

        private void Insere(VwbMobMotivoModel registro, IDbTransaction transaction = null)
        {
            string sql = @"Insert into VWB_MOB_MOTIVO 
                                (ID,
                                MARCA,
                                DESCRICAO,
                                AJUDA)
                            Values
                                (:Id,
                                :Marca,
                                :Descricao,
                                :Ajuda)";

            DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// Overwrites DESCRICAO and AJUDA only; the key columns stay as they are.
        /// </summary>
        private void Altera(VwbMobMotivoModel registro, IDbTransaction transaction = null)
        {
            string sql = @"Update VWB_MOB_MOTIVO Set
                                DESCRICAO = :Descricao,
                                AJUDA = :Ajuda
                            Where ID = :Id
                                and MARCA = :Marca";

            DbContext.Execute(sql, registro, transaction);
        }
    }
}
