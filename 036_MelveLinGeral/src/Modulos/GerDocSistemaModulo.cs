/*
 * Queries GER_DOC_SISTEMA, adding one filter for each optional argument given, and returns the
 * rows as GerDocSistemaModel objects through the inherited DbContext.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;

namespace MelveLin.Geral.Modulos
{
    public class GerDocSistemaModulo: BaseModulo
    {
        public List<GerDocSistemaModel> ObterGerDocSistema(int? menu = null, string contexto = null)
        {
			// The WHERE ID IS NOT NULL clause gives a fixed base, so each optional filter can just
			// append an AND clause.
			string SQL = @"SELECT ID AS ID,
                               DESCRICAO AS Descricao,
                               TIPO AS Tipo,
                               URL AS URL,
                               MENU AS Menu,
                               CONTEXTO AS Contexto 
                          FROM GER_DOC_SISTEMA
                         WHERE ID IS NOT NULL ";

			if (menu.HasValue)
			{
                SQL += "AND MENU = :menu ";
			}
			// An empty contexto is treated like null, so no context filter is added.
			if (!String.IsNullOrEmpty(contexto))
			{
                 SQL += "AND CONTEXTO = :contexto";
			}
            			
			return DbContext.ObterLista<GerDocSistemaModel>(SQL, new { menu, contexto });
        }
    }

}
