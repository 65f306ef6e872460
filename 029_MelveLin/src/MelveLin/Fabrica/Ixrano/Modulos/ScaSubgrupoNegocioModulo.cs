/*
 * Reads rows of SCA_SUBGRUPO_NEGOCIO through the DbContext inherited from BaseModulo and returns
 * them as ScaSubgrupoNegocioModel objects. Every query aliases each column to the model property
 * it fills and binds values as named parameters prefixed with a colon. The methods share no state
 * beyond that context. Each accepts an optional transaction that is handed straight to the context
 * call, so these reads can run inside a caller's open transaction.
 */
namespace MelveLin.Fabrica.Ixrano.Modulos
    {
    using System.Collections.Generic;

    using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;

    using System.Data;
    using System.Data.Common;


    #region Obter Listas

	#endregion



	#region Obter Registros

	public class ScaSubgrupoNegocioModulo : BaseModulo
		{
		#region construtores

		public ScaSubgrupoNegocioModulo() : this(null) { }
		public ScaSubgrupoNegocioModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		#endregion

		public List<ScaSubgrupoNegocioModel> ObterListaScaSubgrupoNegocio(IDbTransaction transaction = null)
			{
			string sql = @"SELECT 
						COD_GRUPO CodGrupo,
						COD_SUBGRUPO CodSubgrupo,
						DES_SUBGRUPO DesSubgrupo
					FROM SCA_SUBGRUPO_NEGOCIO";

			// An empty anonymous object is passed because the query has no placeholders, so the
			// whole table comes back in no stated order.
			var result = DbContext.ObterLista<ScaSubgrupoNegocioModel>(sql, new { }, transaction);
			return result;
			}

		public List<ScaSubgrupoNegocioModel> ObterListaScaSubgrupoNegocioPorGrupo(int codGrupo, IDbTransaction transaction = null)
			{
			string sql = @"SELECT 
						COD_GRUPO CodGrupo,
						COD_SUBGRUPO CodSubgrupo,
						DES_SUBGRUPO DesSubgrupo
					FROM SCA_SUBGRUPO_NEGOCIO
					WHERE 
						COD_GRUPO = :CodGrupo";

			// The anonymous property name CodGrupo must match the :CodGrupo placeholder for the
			// group code to bind.
			var result = DbContext.ObterLista<ScaSubgrupoNegocioModel>(sql, new { CodGrupo = codGrupo }, transaction);
			return result;
			}

		public ScaSubgrupoNegocioModel ObterRegistroScaSubgrupoNegocio(ScaSubgrupoNegocioBaseModel identificadorRegistro, IDbTransaction transaction = null)
			{
			string sql = @"SELECT 
						COD_GRUPO CodGrupo,
						COD_SUBGRUPO CodSubgrupo,
						DES_SUBGRUPO DesSubgrupo
					FROM SCA_SUBGRUPO_NEGOCIO 
					WHERE 
						COD_GRUPO = :CodGrupo
					AND COD_SUBGRUPO = :CodSubgrupo";

			// The identifier object itself is the parameter source, so its CodGrupo and
			// CodSubgrupo fill the two placeholders of the composite key.
			var result = DbContext.Obter<ScaSubgrupoNegocioModel>(sql, identificadorRegistro, transaction);
			return result;
			}
        #endregion

        #region Select SCA_SUBGRUPO_NEGOCIO

        /// <summary>Método para selecionar na tabela SCA_SUBGRUPO_NEGOCIO.</summary>
        /// <param name="codGrupo">Codigo do grupo, pode estar vazio</param> 
		/// <param name="IncluirSelecione">incluir 'Selecione' no resultado da lista, pode ser omitido</param> 
        /// <returns>Retorna uma lista de relação de subgrupo de negocio</returns>
        public List<ScaSubgrupoNegocioModel> SelecionarSubgrupoNegocio(string codGrupo = "", bool IncluirSelecione = true, IDbTransaction transaction = null)
            {
            //Select SCA_SUBGRUPO_NEGOCIO
            string sql = @"SELECT COD_GRUPO CodGrupo, 
								COD_SUBGRUPO CodSubgrupo, 
								DES_SUBGRUPO DesSubgrupo 
						FROM SCA_SUBGRUPO_NEGOCIO ";

            // An empty codGrupo leaves out the filter and returns every group's subgroups. A null
            // codGrupo is not equal to "", so it still adds the filter, and COD_GRUPO = NULL
            // matches no rows.
            if (codGrupo != "")
                sql += " WHERE COD_GRUPO = :codGrupo ";

            //ordenando
            sql += " ORDER BY COD_GRUPO ";

            List<ScaSubgrupoNegocioModel> lista = new List<ScaSubgrupoNegocioModel>();
            // The sentinel row is added before the query results so it stays first, ahead of the
            // ORDER BY output. For example, codGrupo "3" with the default flag yields the
            // -1/"SELECIONE" row followed by the subgroups of group 3.
            if (IncluirSelecione)
                lista.Add(new ScaSubgrupoNegocioModel { CodGrupo = -1, CodSubgrupo = -1, DesSubgrupo = "SELECIONE" });

            //executando
            lista.AddRange(DbContext.ObterLista<ScaSubgrupoNegocioModel>(sql, new { codGrupo = codGrupo }, transaction));
            return lista;
            }
        #endregion
    }
}
