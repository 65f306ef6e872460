/*
 * Manages SCA_NATUREZA_GARANTIA rows, identified by the single numeric ID_NATUREZA_GARANTIA,
 * through the DbContext inherited from BaseModulo. Besides list, single-row read, insert and
 * update, it resolves an id from COD_NATUREZA_GARANTIA. Two further methods only return SELECT
 * text without running it, one of them over SCA_CARACTERIZACAO_NATUREZA. Insert assigns the id
 * itself through FuncoesGerais.BuscaProximoNumero before executing, so callers need not supply
 * one. Update rewraps database errors as BeltaroException with code 412; the other queries let
 * exceptions propagate.
 */
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaNaturezaGarantiaModulo : BaseModulo
    {
        public ScaNaturezaGarantiaModulo() : this(null)
        {

        }

        /// <summary>
        /// Helper created once per module instance and used here only for id generation in the
        /// insert.
        /// </summary>
        private FuncoesGerais FuncoesGerais = new FuncoesGerais();

        public ScaNaturezaGarantiaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Returns every row unfiltered, aliasing each column to its model property name.
        /// </summary>
        public List<ScaNaturezaGarantiaModel> ObterListaScaNaturezaGarantia(IDbTransaction transaction = null)
        {
            var query =
				@"SELECT 
					ID_NATUREZA_GARANTIA IdNaturezaGarantia,
					COD_FABRICANTE CodFabricante,
					COD_NATUREZA_GARANTIA CodNaturezaGarantia,
					DESC_NATUREZA_GARANTIA DescNaturezaGarantia,
					COD_CARACTERIZACAO CodCaracterizacao,
					STATUS_NATUREZA StatusNatureza,
					STATUS_CADASTRO StatusCadastro,
					DTA_INATIVACAO DtaInativacao
					FROM SCA_NATUREZA_GARANTIA"; 

            return DbContext.ObterLista<ScaNaturezaGarantiaModel>(query, new { }, transaction);
        }
		
		
        /// <summary>
        /// Reads by id alone, so only IdNaturezaGarantia on the identifier matters to the query.
        /// </summary>
        public ScaNaturezaGarantiaModel ObterRegistroScaNaturezaGarantia(ScaNaturezaGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var query =
                @"SELECT 
					ID_NATUREZA_GARANTIA IdNaturezaGarantia,
					COD_FABRICANTE CodFabricante,
					COD_NATUREZA_GARANTIA CodNaturezaGarantia,
					DESC_NATUREZA_GARANTIA DescNaturezaGarantia,
					COD_CARACTERIZACAO CodCaracterizacao,
					STATUS_NATUREZA StatusNatureza,
					STATUS_CADASTRO StatusCadastro,
					DTA_INATIVACAO DtaInativacao
					FROM SCA_NATUREZA_GARANTIA 
					WHERE 
						ID_NATUREZA_GARANTIA = :IdNaturezaGarantia";

            return DbContext.Obter<ScaNaturezaGarantiaModel>(query, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Maps a natureza code to its numeric id via ExecuteScalar; the anonymous object's
        /// property name matches the :CodNaturezaGarantia placeholder.
        /// </summary>
        public int ObterIdNaturezaGarantia(string CodNaturezaGarantia, IDbTransaction transaction = null)
        {
            var query =
                @"SELECT ID_NATUREZA_GARANTIA IdNaturezaGarantia
					FROM SCA_NATUREZA_GARANTIA 
					WHERE 
						COD_NATUREZA_GARANTIA = :CodNaturezaGarantia";

            return DbContext.ExecuteScalar<int>(query, new { CodNaturezaGarantia }, transaction);
        }
		
        public string CriaRegistroScaNaturezaGarantia(ScaNaturezaGarantiaModel registro, IDbTransaction transaction = null)
        {
            var query =
                @"INSERT INTO SCA_NATUREZA_GARANTIA (
					ID_NATUREZA_GARANTIA,
					COD_FABRICANTE,
					COD_NATUREZA_GARANTIA,
					DESC_NATUREZA_GARANTIA,
					COD_CARACTERIZACAO,
					STATUS_NATUREZA,
					STATUS_CADASTRO,
					DTA_INATIVACAO)
					VALUES (
					:IdNaturezaGarantia,
					:CodFabricante,
					:CodNaturezaGarantia,
					:DescNaturezaGarantia,
					:CodCaracterizacao,
					:StatusNatureza,
					:StatusCadastro,
					:DtaInativacao)";

            // Overwrites whatever id the caller put on registro, so the passed object carries the
            // generated id after the call; the id is fetched before the insert runs so that it can
            // fill :IdNaturezaGarantia.
            registro.IdNaturezaGarantia = FuncoesGerais.BuscaProximoNumero(1,1,"SCA_NATUREZA_GARANTIA", "ID_NATUREZA_GARANTIA",1,"",0);
            var resultado = DbContext.Execute(query, registro, transaction);
            if (resultado > 0) return "Registro gravado com sucesso";
            return "Nenhum registro foi gravado";
        }

        public string AlteraRegistroScaNaturezaGarantia(ScaNaturezaGarantiaModel registro, ScaNaturezaGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The id column is itself in the SET list, so registro's id replaces the stored one,
            // while the row is found by :OriginalIdNaturezaGarantia taken from the identifier.
            var query =
                @"UPDATE SCA_NATUREZA_GARANTIA SET 
					ID_NATUREZA_GARANTIA = :IdNaturezaGarantia,
					COD_FABRICANTE = :CodFabricante,
					COD_NATUREZA_GARANTIA = :CodNaturezaGarantia,
					DESC_NATUREZA_GARANTIA = :DescNaturezaGarantia,
					COD_CARACTERIZACAO = :CodCaracterizacao,
					STATUS_NATUREZA = :StatusNatureza,
					STATUS_CADASTRO = :StatusCadastro,
					DTA_INATIVACAO = :DtaInativacao
					WHERE
					ID_NATUREZA_GARANTIA = :OriginalIdNaturezaGarantia";

            try
            {
                // The update model pairs the new values with the original id so one parameter
                // object fills both SET and WHERE.
                var resultado = DbContext.Execute(query, new ScaNaturezaGarantiaUpdateModel(registro, identificadorRegistro), transaction);
                if (resultado > 0) return "Registro atualizado com sucesso";
                return "Nenhum registro foi atualizado";
            }
            catch (System.Exception e)
            {
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_NATUREZA_GARANTIA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// Returns the SQL text for the caracterização list rather than running it, leaving
        /// execution to the caller; the code column comes back uppercased.
        /// </summary>
        public string SelRegistroCaracterizacaoNatureza(IDbTransaction transaction = null) 
        {
            var query =
                @"SELECT 
					UPPER(COD_CARACTERIZACAO),
					DESC_CARACTERIZACAO
					FROM SCA_CARACTERIZACAO_NATUREZA";
            return query;

		}

        /// <summary>
        /// Also returns query text only; the CASE turns STATUS_CADASTRO 'A' into 'Ativo' and any
        /// other value, NULL included, into 'Inativo' under TEXTO_SITUACAO.
        /// </summary>
        public string SelRegistroNaturezaGarantia()
        {
            var query =
                @"SELECT 
					COD_NATUREZA_GARANTIA CodNaturezaGarantia,
					DESC_NATUREZA_GARANTIA DescNaturezaGarantia,
					CASE STATUS_CADASTRO
						WHEN 'A' THEN 'Ativo'
						ELSE 'Inativo'
					END AS TEXTO_SITUACAO
					FROM SCA_NATUREZA_GARANTIA";
            return query;

        }
    }
}
