/*
 * Maintains VWB_MOB_VIDEOS rows, each holding a DESCRICAO and a URL under the key ID plus MARCA,
 * through the inherited DbContext. Atualiza looks the key up and then runs the update or the
 * insert, and Deleta trims one MARCA down to a list of IDs to keep. All public methods carry an
 * optional transaction down to every statement.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Linq;
using System.Data;

namespace MelveLin.Fabrica.VW.Modulo
{
    public class VwbMobVideosModulo: BaseModulo
    {
        public VwbMobVideosModulo() : this(null)
        {
        }

        public VwbMobVideosModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public List<VwbMobVideosModel> ObterLista(IDbTransaction transaction = null)
        {
            string sql = @"Select   ID Id,
                                    MARCA Marca,
						            DESCRICAO Descricao,
                                    URL Url						            																
					       From VWB_MOB_VIDEOS";

            return DbContext.ObterLista<VwbMobVideosModel>(sql, null, transaction);
        }

        /// <summary>
        /// Only the Id and Marca of registro are bound; the result comes back as the full model.
        /// </summary>
        public VwbMobVideosModel Obter(VwbMobVideosBaseModel registro, IDbTransaction transaction = null)
        {
            string sql = @"Select   ID Id,
                                    MARCA Marca,
						            DESCRICAO Descricao,
                                    URL Url						            																
					       From VWB_MOB_VIDEOS
                           Where ID = :Id
                                and MARCA = :Marca";

            return DbContext.Obter<VwbMobVideosModel>(sql, registro, transaction);
        }

        /// <summary>
        /// Picks Altera when a row with this ID and MARCA is found and Insere otherwise; both steps
        /// use the same transaction argument.
        /// </summary>
        public void Atualiza(VwbMobVideosModel registro, IDbTransaction transaction = null)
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

        /// <summary>
        /// Delegates to the base existence check with this table and the ID plus MARCA filter.
        /// </summary>
        public bool ExisteRegistro(VwbMobVideosBaseModel registro, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("VWB_MOB_VIDEOS", "ID = :Id and MARCA = :Marca", registro, transaction);
        }

        /// <summary>
        /// Keeps only the given IDs for pMarca: with pIds [7] under MARCA 'D', 'D'/8 is deleted,
        /// 'D'/7 stays, and rows of other MARCA values are not touched.
        /// </summary>
        public void Deleta(List<int> pIds, string pMarca, IDbTransaction transaction = null)
        {
            string sql = @"Delete from VWB_MOB_VIDEOS 
                            Where ID not in :Ids 
                                and MARCA = :Marca";
            DbContext.Execute(sql, new { Ids = pIds, Marca = pMarca }, transaction);
        }

        private void Insere(VwbMobVideosModel registro, IDbTransaction transaction = null)
        {
            string sql = @"Insert into VWB_MOB_VIDEOS 
                                (ID,
                                MARCA,
                                DESCRICAO,
                                URL)
                            Values
                                (:Id,
                                :Marca,
                                :Descricao,
                                :Url)";

            DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// Changes only DESCRICAO and URL; ID and MARCA serve as the key and stay fixed.
        /// </summary>
        private void Altera(VwbMobVideosModel registro, IDbTransaction transaction = null)
        {
            string sql = @"Update VWB_MOB_VIDEOS Set
                                DESCRICAO = :Descricao,
                                URL = :Url
                            Where ID = :Id
                                and MARCA = :Marca";

            DbContext.Execute(sql, registro, transaction);
        }
    }
}
