/*
 * Maintains VWB_MOB_MIDIA rows keyed by ID and MARCA, each holding a DESCRICAO and an ID_DICA.
 * Atualiza inserts or updates one row depending on whether the base class's ExisteRegistro finds
 * its key. Deleta trims a brand's rows down to a given set of IDs. Together they let a caller
 * reconcile a brand's media list: Atualiza writes each row it is given, and Deleta drops the
 * brand's rows whose IDs are not listed.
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

	public class VwbMobMidiaModulo : BaseModulo
	{
		#region "Construtores"

		public VwbMobMidiaModulo() : this(null) { }
		public VwbMobMidiaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		#endregion

		/// <summary>
		/// Returns all rows of every MARCA, with no filter applied.
		/// </summary>
		public List<VwbMobMidiaModel> ObterLista(IDbTransaction transaction = null)
		{
			var sql = @"Select   ID Id,
                                    MARCA Marca,
						            DESCRICAO Descricao,
						            ID_DICA IdDica				            						
					       From VWB_MOB_MIDIA";
			return DbContext.ObterLista<VwbMobMidiaModel>(sql, null, transaction);
		}

		public VwbMobMidiaModel Obter(VwbMobMidiaBaseModel registro, IDbTransaction transaction = null)
		{
			var sql = @"Select   ID Id,
                                    MARCA Marca,
						            DESCRICAO Descricao,
						            ID_DICA IdDica				            						
					       From VWB_MOB_MIDIA
                           Where ID = :Id
                                and MARCA = :Marca";
			return DbContext.Obter<VwbMobMidiaModel>(sql, registro, transaction);
		}

		/// <summary>
		/// Chooses between Altera and Insere by key existence. Both calls receive the caller's
		/// transaction, so the check and the write share it.
		/// </summary>
		public void Atualiza(VwbMobMidiaModel registro, IDbTransaction transaction = null)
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

        public bool ExisteRegistro(VwbMobMidiaBaseModel registro, IDbTransaction transaction = null)
        {
            // Existence is decided by ID and MARCA together, so the same ID under another MARCA
            // counts as a different row.
            return base.ExisteRegistro("VWB_MOB_MIDIA", "ID = :Id and MARCA = :Marca", registro, transaction);
        }

        /// <summary>
        /// Removes the MARCA's rows whose ID is missing from pIds and keeps the listed ones. For
        /// example, with pIds [1, 2] and stored rows 1, 2 and 3 for that MARCA, only row 3 is
        /// deleted, and other MARCA values are untouched.
        /// </summary>
        public void Deleta(List<int> pIds, string pMarca, IDbTransaction transaction = null)
        {
            var sql = @"Delete from VWB_MOB_MIDIA 
                            Where ID not in :Ids 
                                and MARCA = :Marca";

            DbContext.Execute(sql, new { Ids = pIds, Marca = pMarca }, transaction);
        }

		private void Insere(VwbMobMidiaModel registro, IDbTransaction transaction = null)
        {
            var sql = @"Insert into VWB_MOB_MIDIA 
                                (ID,
                                MARCA,
                                DESCRICAO,
                                ID_DICA)
                            Values
                                (:Id,
                                :Marca,
                                :Descricao,
                                :IdDica)";

            DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// The key columns stay fixed. Only DESCRICAO and ID_DICA change for the matched row.
        /// </summary>
        private void Altera(VwbMobMidiaModel registro, IDbTransaction transaction = null)
        {
            var sql = @"Update VWB_MOB_MIDIA Set
                                DESCRICAO = :Descricao,
                                ID_DICA = :IdDica
                            Where ID = :Id
                                and MARCA = :Marca";

            DbContext.Execute(sql, registro, transaction);
        }
	}
}
