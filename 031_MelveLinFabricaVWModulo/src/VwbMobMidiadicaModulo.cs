/*
 * Maintains VWB_MOB_MIDIADICA rows keyed by ID and MARCA, each holding a TEXTO and an ATIVO flag.
 * Atualiza inserts or updates one row depending on whether the base class's ExisteRegistro finds
 * its key. Inativa switches a whole MARCA's active rows to 'N'. Altera rewrites ATIVO from the
 * model, so after Inativa a row is active again only if a later Atualiza passes the active flag.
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

	public class VwbMobMidiadicaModulo : BaseModulo
	{
		#region "Construtores"

		public VwbMobMidiadicaModulo() : this(null) { }
		public VwbMobMidiadicaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		#endregion

		/// <summary>
		/// Returns every row of every MARCA, inactive ones included.
		/// </summary>
		public List<VwbMobMidiadicaModel> ObterLista(IDbTransaction transaction = null)
		{
			var sql = @"Select   ID Id,
                                    MARCA Marca,
						            TEXTO Texto,
						            ATIVO Ativo						            						
					       From VWB_MOB_MIDIADICA";
			return DbContext.ObterLista<VwbMobMidiadicaModel>(sql, null, transaction);
		}

		/// <summary>
		/// registro supplies only the Id and Marca key values for the lookup.
		/// </summary>
		public VwbMobMidiadicaModel Obter(VwbMobMidiadicaBaseModel registro, IDbTransaction transaction = null)
		{
			var sql = @"Select   ID Id,
                                    MARCA Marca,
						            TEXTO Texto,
						            ATIVO Ativo						            						
					       From VWB_MOB_MIDIADICA
                           Where ID = :Id
                                and MARCA = :Marca";
			return DbContext.Obter<VwbMobMidiadicaModel>(sql, registro, transaction);
		}

		/// <summary>
		/// The existence check and the chosen write both receive the caller's transaction.
		/// </summary>
		public void Atualiza(VwbMobMidiadicaModel registro, IDbTransaction transaction = null)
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

        public bool ExisteRegistro(VwbMobMidiadicaBaseModel registro, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("VWB_MOB_MIDIADICA", "ID = :Id and MARCA = :Marca", registro, transaction);
        }

		/// <summary>
		/// Only rows currently 'S' are changed. No count or status is returned to the caller.
		/// </summary>
		public void Inativa(string pMarca, IDbTransaction transaction = null)
        {
            var sql = @"Update VWB_MOB_MIDIADICA Set 
                                ATIVO = 'N' 
                            Where MARCA = :Marca
                                and ATIVO = 'S'";

            DbContext.Execute(sql, new { Marca = pMarca }, transaction);
        }

		/// <summary>
		/// Writes all four columns exactly as the model holds them, including ATIVO.
		/// </summary>
		private void Insere(VwbMobMidiadicaModel registro, IDbTransaction transaction = null)
        {
            var sql = @"Insert into VWB_MOB_MIDIADICA 
                                (ID,
                                MARCA,
                                TEXTO,
                                ATIVO)
                            Values
                                (:Id,
                                :Marca,
                                :Texto,
                                :Ativo)";

            DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// The key columns ID and MARCA are not updated. Only TEXTO and ATIVO change.
        /// </summary>
        private void Altera(VwbMobMidiadicaModel registro, IDbTransaction transaction = null)
        {
            var sql = @"Update VWB_MOB_MIDIADICA Set
                                TEXTO = :Texto,
                                ATIVO = :Ativo
                            Where ID = :Id
                                and MARCA = :Marca";

            DbContext.Execute(sql, registro, transaction);
        }
	}
}
