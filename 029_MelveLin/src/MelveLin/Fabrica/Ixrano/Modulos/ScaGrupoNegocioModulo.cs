using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Interfaces;
using MelveLin.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
namespace MelveLin.Fabrica.Ixrano.Modulos
{
	/// <summary>
	/// Read-only access to business groups, identified by COD_GRUPO.
	/// </summary>
	public class ScaGrupoNegocioModulo : BaseModulo
	{
		public ScaGrupoNegocioModulo() : this(null) { }
		public ScaGrupoNegocioModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// Obter lista de Scagruponegociomodel
		/// </summary>
		/// <returns>Lista de scagruponegociomodel</returns>
        /// <exception cref="Exception" > Ocorreu um erro inesperado</exception>
		public List<ScaGrupoNegocioModel> ObterListaScaGrupoNegocio(IDbTransaction transaction = null)
		{
			string query = @"SELECT 
						COD_GRUPO CodGrupo,
						DES_GRUPO DesGrupo
					FROM SCA_GRUPO_NEGOCIO";

			return DbContext.ObterLista<ScaGrupoNegocioModel>(query, new {}, transaction);
		}

		/// <summary>
		/// Obter registro da entidade Scagruponegociomodel
        /// <param name="identificadorRegistro">Objeto que identifica o registro a ser obtido</param>
		/// </summary>
		/// <returns>Scagruponegociomodel</returns>
        /// <exception cref="Exception" > Ocorreu um erro inesperado</exception>
		public ScaGrupoNegocioModel ObterRegistroScaGrupoNegocio(ScaGrupoNegocioBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string query = @"SELECT 
						COD_GRUPO CodGrupo,
						DES_GRUPO DesGrupo
					FROM SCA_GRUPO_NEGOCIO 
					WHERE 
						COD_GRUPO = :CodGrupo";

			// Filters on CodGrupo alone; the other fields of identificadorRegistro are ignored.
			return DbContext.Obter<ScaGrupoNegocioModel>(query, identificadorRegistro, transaction);
		}
	}
}
