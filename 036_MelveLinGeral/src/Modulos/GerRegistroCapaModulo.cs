/*
 * Reads header rows of GER_REGISTRO_CAPA, each holding record settings such as file type,
 * separator and size along with DELETE, INSERT and UPDATE command texts. Rows are filtered by
 * process and optionally by record name. Most methods reuse SqlGerRegistroCapa and differ only in
 * the WHERE clause appended to it, while ListarGerRegistroCapa writes out its own copy of the same
 * column list.
 */
namespace MelveLin.Geral.Modulos
{
    using MelveLin.DTO.Models.Geral;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using System.Collections.Generic;
    using System.Data.Common;

    public class GerRegistroCapaModulo : BaseModulo
    {
        /// <summary>
        /// Appends whereClause as given, so the clause needs its own leading space; an empty clause
        /// selects the whole table.
        /// </summary>
        private static string SqlGerRegistroCapa(string whereClause)
        {
            string sql = $@"SELECT
								PROCESSO Processo,
								NOME_REGISTRO NomeRegistro,
								DES_REGISTRO DesRegistro,
								TIPO_ARQUIVO TipoArquivo,
								CARACTER_SEPARADOR CaracterSeparador,
								TAMANHO_REGISTRO TamanhoRegistro,
								COMANDO_DELETE ComandoDelete,
								COMANDO_INSERT ComandoInsert,
								COMANDO_UPDATE ComandoUpdate
							FROM
								GER_REGISTRO_CAPA";

            if (!string.IsNullOrEmpty(whereClause))
                sql += whereClause;

            return sql;
        }

        /// <summary>
        /// Fetches a single header for one process and record name.
        /// </summary>
        public GerRegistroCapaModel ObterGerRegistroCapa(string processo, string nomeRegistro)
        {
            var sql = SqlGerRegistroCapa($@" WHERE
	                                    PROCESSO = :Processo
	                                    AND NOME_REGISTRO = :NomeRegistro");
            return (GerRegistroCapaModel)DbContext.Obter<GerRegistroCapaModel>(sql, new { Processo = processo, NomeRegistro = nomeRegistro });
        }

        /// <summary>
        /// Returns IList directly instead of casting to List as the other list methods do.
        /// </summary>
        public IList<GerRegistroCapaModel> ListarGerRegistroCapa(string processo, string nomeRegistro = "")
        {
            string sql = $@"SELECT PROCESSO Processo,
                                    NOME_REGISTRO NomeRegistro,
                                    DES_REGISTRO DesRegistro,
                                    TIPO_ARQUIVO TipoArquivo,
                                    CARACTER_SEPARADOR CaracterSeparador,
                                    TAMANHO_REGISTRO TamanhoRegistro,
                                    COMANDO_DELETE ComandoDelete,
                                    COMANDO_INSERT ComandoInsert,
                                    COMANDO_UPDATE ComandoUpdate
                               FROM GER_REGISTRO_CAPA
                              WHERE PROCESSO = :processo";

            // The record-name filter is added only for a non-empty value, although the parameter
            // is sent either way. For example, ("P1", "") lists every record of P1.
            if (!string.IsNullOrEmpty(nomeRegistro)) sql += $@" AND NOME_REGISTRO = :nomeRegistro";

            return DbContext.ObterLista<GerRegistroCapaModel>(sql, new { processo = processo, nomeRegistro = nomeRegistro });
        }

        public List<GerRegistroCapaModel> ObterListaGerRegistroCapa(string processo)
        {
            var sql = SqlGerRegistroCapa($@" WHERE
	                                    PROCESSO = :Processo");
            return (List<GerRegistroCapaModel>)DbContext.ObterLista<GerRegistroCapaModel>(sql, new { Processo = processo });
        }

        /// <summary>
        /// The whole array is passed as the NomeRegistro parameter of the IN clause, so the context
        /// must expand it into the list of values.
        /// </summary>
        public List<GerRegistroCapaModel> ObterListaGerRegistroCapa(string processo, string[] nomeRegistro)
        {
            var sql = SqlGerRegistroCapa($@" WHERE
	                                    PROCESSO = :Processo
	                                    AND NOME_REGISTRO IN :NomeRegistro");
            return (List<GerRegistroCapaModel>)DbContext.ObterLista<GerRegistroCapaModel>(sql, new { Processo = processo, NomeRegistro = nomeRegistro });
        }

        public GerRegistroCapaModulo() : base() { }
    }
}
