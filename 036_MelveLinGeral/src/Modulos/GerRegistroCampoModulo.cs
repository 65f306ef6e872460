/*
 * Reads the field layout rows of GER_REGISTRO_CAMPO for one process and record name, mapping the
 * columns onto GerRegistroCampoModel through aliases.
 */
namespace MelveLin.Geral.Modulos
{
    using MelveLin.DTO.Models.Geral;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using System.Collections.Generic;
    using System.Data.Common;

    public class GerRegistroCampoModulo : BaseModulo
    {
        /// <summary>
        /// Returns the shared SELECT with whereClause appended verbatim, so the clause must begin
        /// with a space and the WHERE keyword. A null or empty clause returns the unfiltered query
        /// over all rows.
        /// </summary>
        private static string SqlGerRegistroCampo(string whereClause)
        {
            string sql = $@"SELECT
	                                PROCESSO Processo,
	                                NOME_REGISTRO NomeRegistro,
	                                NOME_CAMPO NomeCampo,
	                                TIPO Tipo,
	                                POSICAO Posicao,
	                                TAMANHO Tamanho,
	                                DECIMAIS Decimais,
	                                ALINHAMENTO Alinhamento,
	                                PREENCHER Preencher,
	                                FORMATO_DATA FormatoData,
	                                SEPARADOR_DECIMAL SeparadorDecimal,
	                                VAL_DEFAULT ValDefault
                                FROM
	                                GER_REGISTRO_CAMPO";

            if (!string.IsNullOrEmpty(whereClause))
                sql += whereClause;

            return sql;
        }

        /// <summary>
        /// Both filters are bound as named parameters, and the cast to List requires the context to
        /// return that concrete type.
        /// </summary>
        public List<GerRegistroCampoModel> ObterListaGerRegistroCampo(string processo, string nomeRegistro)
        {
            var sql = SqlGerRegistroCampo($@" WHERE
	                                    PROCESSO = :Processo
	                                    AND NOME_REGISTRO = :NomeRegistro");
            return (List<GerRegistroCampoModel>)DbContext.ObterLista<GerRegistroCampoModel>(sql, new { Processo = processo, NomeRegistro = nomeRegistro });
        }

        public GerRegistroCampoModulo() : base() { }

    }
}
