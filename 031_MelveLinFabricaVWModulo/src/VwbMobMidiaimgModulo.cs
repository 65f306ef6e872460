/*
 * Maintains VWB_MOB_MIDIAIMG rows keyed by ID and MARCA, each linking an IMAGEM to an ID_MIDIA.
 * Atualiza inserts or updates one row depending on whether the base class's ExisteRegistro finds
 * its key. Two Deleta overloads remove rows by MARCA: one keeps a given set of IDs, the other
 * clears the whole MARCA. A caller can therefore reconcile a brand's images by writing the
 * incoming rows with Atualiza and then pruning with the ID list.
 */
namespace MelveLin.Fabrica.VW.Modulo
{
	using System.Collections.Generic;
	using System.Data;
	using System.Dynamic;
	using MelveLin.ExceptionManager;
	using MelveLin.DTO.Models.Fabrica.VW;
	using MelveLin.Infra.Interfaces;
	using MelveLin.Infra.Modulos;

	public class VwbMobMidiaimgModulo : BaseModulo
	{
		#region "Construtores"

		public VwbMobMidiaimgModulo() : this(null) { }
		public VwbMobMidiaimgModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		#endregion

		/// <summary>
		/// Returns all rows of every MARCA, each with its IMAGEM column.
		/// </summary>
		public List<VwbMobMidiaimgModel> ObterLista(IDbTransaction transaction = null)
		{
			var sql = @"Select   ID Id,
                                    MARCA Marca,
						            ID_MIDIA IdMidia,
						            IMAGEM Imagem				            						
					       From VWB_MOB_MIDIAIMG";
			return DbContext.ObterLista<VwbMobMidiaimgModel>(sql, null, transaction);
		}

		/// <summary>
		/// registro only needs Id and Marca to select the row.
		/// </summary>
		public VwbMobMidiaimgModel Obter(VwbMobMidiaimgBaseModel registro, IDbTransaction transaction = null)
		{
			var sql = @"Select   ID Id,
                                    MARCA Marca,
						            ID_MIDIA IdMidia,
						            IMAGEM Imagem				            						
					       From VWB_MOB_MIDIAIMG
                           Where ID = :Id
                                and MARCA = :Marca";
			return DbContext.Obter<VwbMobMidiaimgModel>(sql, registro, transaction);
		}

		/// <summary>
		/// Both branches receive the caller's transaction, so the existence check and the write
		/// share one unit.
		/// </summary>
		public void Atualiza(VwbMobMidiaimgModel registro, IDbTransaction transaction = null)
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
        /// The key is ID and MARCA together, matching the WHERE clauses of Obter and Altera.
        /// </summary>
        public bool ExisteRegistro(VwbMobMidiaimgBaseModel registro, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("VWB_MOB_MIDIAIMG", "ID = :Id and MARCA = :Marca", registro, transaction);
        }

        /// <summary>
        /// Deletes the MARCA's rows whose ID is not in pIds. For example, with pIds [4] and stored
        /// rows 4 and 7 for that MARCA, row 7 goes and row 4 stays.
        /// </summary>
        public void Deleta(List<int> pIds, string pMarca, IDbTransaction transaction = null)
        {
            var sql = @"Delete from VWB_MOB_MIDIAIMG 
                            Where ID not in :Ids 
                                and MARCA = :Marca";

            DbContext.Execute(sql, new { Ids = pIds, Marca = pMarca }, transaction);
        }

        /// <summary>
        /// Removes every row of the MARCA, whatever its ID.
        /// </summary>
        public void Deleta(string pMarca, IDbTransaction transaction = null)
        {
            var sql = @"Delete from VWB_MOB_MIDIAIMG 
                            Where MARCA = :Marca";

            DbContext.Execute(sql, new { Marca = pMarca }, transaction);
        }

		private void Insere(VwbMobMidiaimgModel registro, IDbTransaction transaction = null)
        {
            var sql = @"Insert into VWB_MOB_MIDIAIMG 
                                (ID,
                                MARCA,
                                ID_MIDIA,
                                IMAGEM)
                            Values
                                (:Id,
                                :Marca,
                                :IdMidia,
                                :Imagem)";

            DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// ID and MARCA identify the row and stay unchanged. Only ID_MIDIA and IMAGEM are replaced.
        /// </summary>
        private void Altera(VwbMobMidiaimgModel registro, IDbTransaction transaction = null)
        {
            var sql = @"Update VWB_MOB_MIDIAIMG Set
                                ID_MIDIA = :IdMidia,
                                IMAGEM = :Imagem
                            Where ID = :Id
                                and MARCA = :Marca";

            DbContext.Execute(sql, registro, transaction);
        }
	}
}
