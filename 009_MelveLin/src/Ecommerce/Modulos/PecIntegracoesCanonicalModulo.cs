/*
 * Reads the PEC_INTEGRACOES_CANONICAL lookup table through the DbContext inherited from
 * BaseModulo. One method returns every row sorted by CANONICAL_MODEL, and the other returns one
 * row matched by ID_CANONICAL. Both hand their optional transaction unchanged to DbContext.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Ecommerce;

namespace MelveLin.Ecommerce.Modulos
{
	public class PecIntegracoesCanonicalModulo : BaseModulo
	{
		public PecIntegracoesCanonicalModulo() : this(null)
		{
		}

		public PecIntegracoesCanonicalModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		#region PecIntegracoesCanonical
		/// <summary>
		/// Busca uma lista que representa a tabela PEC_INTEGRACOES_CANONICAL
		/// </summary>
		public List<PecIntegracoesCanonicalModel> ObterListaPecIntegracoesCanonical(IDbTransaction transaction = null)
		{
			// The query has no parameters, so an empty anonymous object is passed.
			var query = @"SELECT 
						ID_CANONICAL IdCanonical,
						CANONICAL_MODEL CanonicalModel
					FROM PEC_INTEGRACOES_CANONICAL
					ORDER BY CANONICAL_MODEL";

			var retorno = DbContext.ObterLista<PecIntegracoesCanonicalModel>(query, new { }, transaction);
			return retorno;
		}

		/// <summary>
		/// Busca um registro específico na tabela PEC_INTEGRACOES_CANONICAL
		/// </summary>
		public PecIntegracoesCanonicalModel ObterRegistroPecIntegracoesCanonical(PecIntegracoesCanonicalBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var query = @"SELECT 
						ID_CANONICAL IdCanonical,
						CANONICAL_MODEL CanonicalModel
					FROM PEC_INTEGRACOES_CANONICAL 
					WHERE 
						ID_CANONICAL = :IdCanonical";

			// The :IdCanonical placeholder is filled from the IdCanonical value on
			// identificadorRegistro, so only that value needs to be set on the identifier.
			var retorno = DbContext.Obter<PecIntegracoesCanonicalModel>(query, identificadorRegistro, transaction);
			return retorno;
		}
		#endregion PecIntegracoesCanonical
	}
}
