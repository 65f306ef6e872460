/*
 * Maintains the VWB_MOB_ITEMCHECK catalog, whose rows are keyed by ID and MARCA. Atualiza works as
 * an upsert: it asks the base class's ExisteRegistro whether the key exists, then calls the
 * private Altera or Insere. Inativa switches every active row of a MARCA to 'N'. Altera rewrites
 * ATIVO from the model, so a row switched off by Inativa becomes active again only if the model
 * later passed to Atualiza carries the active flag.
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

	public class VwbMobItemcheckModulo : BaseModulo
	{
		#region "Construtores"

		public VwbMobItemcheckModulo() : this(null) { }
		public VwbMobItemcheckModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		#endregion

		/// <summary>
		/// Has no WHERE clause, so it returns rows of every MARCA, both active and inactive.
		/// </summary>
		public List<VwbMobItemcheckModel> ObterLista(IDbTransaction transaction = null)
		{
			var sql = @"Select   ID Id,
                                    MARCA Marca,
						            ID_CATEGORIA IdCategoria,
						            DESCRICAO Descricao,
						            ATIVO Ativo						            						
					       From VWB_MOB_ITEMCHECK";
			return DbContext.ObterLista<VwbMobItemcheckModel>(sql, null, transaction);
		}

		/// <summary>
		/// registro only needs Id and Marca, which fill the two key placeholders.
		/// </summary>
		public VwbMobItemcheckModel Obter(VwbMobItemcheckBaseModel registro, IDbTransaction transaction = null)
		{
			var sql = @"Select   ID Id,
                                    MARCA Marca,
						            ID_CATEGORIA IdCategoria,
						            DESCRICAO Descricao,
						            ATIVO Ativo						            						
					       From VWB_MOB_ITEMCHECK
                           Where ID = :Id
                                and MARCA = :Marca";
			return DbContext.Obter<VwbMobItemcheckModel>(sql, registro, transaction);
		}

		/// <summary>
		/// The existence check and the write are separate statements. Passing the same transaction
		/// to both keeps them in one unit.
		/// </summary>
		public void Atualiza(VwbMobItemcheckModel registro, IDbTransaction transaction = null)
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

        public bool ExisteRegistro(VwbMobItemcheckBaseModel registro, IDbTransaction transaction = null)
        {
            // The base helper receives the table name and a WHERE fragment, and binds :Id and
            // :Marca from registro.
            return base.ExisteRegistro("VWB_MOB_ITEMCHECK", "ID = :Id and MARCA = :Marca", registro, transaction);
        }

		/// <summary>
		/// Touches only rows still marked 'S', so rows already 'N' are left alone. The affected
		/// count is discarded.
		/// </summary>
		public void Inativa(string pMarca, IDbTransaction transaction = null)
        {
            var sql = @"Update VWB_MOB_ITEMCHECK Set 
                                ATIVO = 'N' 
                            Where MARCA = :Marca
                                and ATIVO = 'S'";

            DbContext.Execute(sql, new { Marca = pMarca }, transaction);
        }

		private void Insere(VwbMobItemcheckModel registro, IDbTransaction transaction = null)
        {
            var sql = @"Insert into VWB_MOB_ITEMCHECK
                                (ID,
                                MARCA,
                                ID_CATEGORIA,
                                DESCRICAO,
                                ATIVO)
                            Values
                                (:Id,
                                :Marca,
                                :IdCategoria,
                                :Descricao,
                                :Ativo)";

            DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// ID and MARCA form the lookup key and are never changed here. Only the descriptive
        /// columns and ATIVO are rewritten.
        /// </summary>
        private void Altera(VwbMobItemcheckModel registro, IDbTransaction transaction = null)
        {
            var sql = @"Update VWB_MOB_ITEMCHECK Set
                                DESCRICAO = :Descricao,
                                ATIVO = :Ativo,
                                ID_CATEGORIA = :IdCategoria
                            Where ID = :Id
                                and MARCA = :Marca";

            DbContext.Execute(sql, registro, transaction);
        }
	}
}
