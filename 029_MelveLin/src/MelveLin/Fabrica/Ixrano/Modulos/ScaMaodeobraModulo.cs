/*
 * Reads and writes rows of the SCA_MAODEOBRA table, keyed by EMPRESA plus MAODEOBRA, through the
 * DbContext inherited from BaseModulo. Each method builds one SQL statement with colon-prefixed
 * placeholders. It hands that statement to the context together with a parameter object whose
 * property names match those placeholders and the caller's optional transaction. Reads return
 * models directly, while insert, update and delete turn the affected row count into a Portuguese
 * status message. Only update and delete catch database errors, rewrapping them as
 * BeltaroException with code 412; reads and inserts let exceptions propagate unchanged.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog;
using MelveLin.Utils;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaMaodeobraModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with a null context, so whatever BaseModulo does with
        /// a missing context applies here.
        /// </summary>
        public ScaMaodeobraModulo() : this(null)
        {

        }

        public ScaMaodeobraModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Returns all rows of one company with no further filter; the anonymous object's lowercase
        /// property empresa fills the :empresa placeholder, and each column is aliased to the
        /// matching model property name.
        /// </summary>
        public List<ScaMaodeobraModel> ObterListaScaMaodeobra(int empresa, IDbTransaction transaction = null)
        {
            var query =
				@"SELECT 
						EMPRESA Empresa,
						MAODEOBRA Maodeobra,
						SCA_DES_GRUPO_PROD ScaDesGrupoProd,
						SCA_DES_WORKOBJECT ScaDesWorkobject,
						SCA_DES_WORKTYPE ScaDesWorktype,
						SCA_DES_ATIV_ADOTADA ScaDesAtivAdotada,
						SCA_DES_VARIANT ScaDesVariant,
						SCA_INVOICE ScaInvoice,
						SCA_COD_SKILL ScaCodSkill,
						SCA_DES_PROD ScaDesProd,
						SCA_DES_SERIE ScaDesSerie
					FROM SCA_MAODEOBRA
						 WHERE EMPRESA = :empresa "; 

            return DbContext.ObterLista<ScaMaodeobraModel>(query, new { empresa }, transaction);
        }
		
		
        /// <summary>
        /// Fetches a single row by its full key; the identifier object itself is the parameter
        /// source, so it must expose Empresa and Maodeobra.
        /// </summary>
        public ScaMaodeobraModel ObterRegistroScaMaodeobra(ScaMaodeobraBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var query =
                @"SELECT 
						EMPRESA Empresa,
						MAODEOBRA Maodeobra,
						SCA_DES_GRUPO_PROD ScaDesGrupoProd,
						SCA_DES_WORKOBJECT ScaDesWorkobject,
						SCA_DES_WORKTYPE ScaDesWorktype,
						SCA_DES_ATIV_ADOTADA ScaDesAtivAdotada,
						SCA_DES_VARIANT ScaDesVariant,
						SCA_INVOICE ScaInvoice,
						SCA_COD_SKILL ScaCodSkill,
						SCA_DES_PROD ScaDesProd,
						SCA_DES_SERIE ScaDesSerie
					FROM SCA_MAODEOBRA 
					WHERE 
						EMPRESA = :Empresa
					AND MAODEOBRA = :Maodeobra";

            return DbContext.Obter<ScaMaodeobraModel>(query, identificadorRegistro, transaction);
        }

        public string CriaRegistroScaMaodeobra(ScaMaodeobraModel registro, IDbTransaction transaction = null)
        {
            var query =
                @"INSERT INTO SCA_MAODEOBRA (
					EMPRESA,
					MAODEOBRA,
					SCA_DES_GRUPO_PROD,
					SCA_DES_WORKOBJECT,
					SCA_DES_WORKTYPE,
					SCA_DES_ATIV_ADOTADA,
					SCA_DES_VARIANT,
					SCA_INVOICE,
					SCA_COD_SKILL,
					SCA_DES_PROD,
					SCA_DES_SERIE)
					VALUES (
					:Empresa,
					:Maodeobra,
					:ScaDesGrupoProd,
					:ScaDesWorkobject,
					:ScaDesWorktype,
					:ScaDesAtivAdotada,
					:ScaDesVariant,
					:ScaInvoice,
					:ScaCodSkill,
					:ScaDesProd,
					:ScaDesSerie)";

            // Any positive count counts as success; zero inserted rows gives the failure message
            // instead of an exception.
            var resultado = DbContext.Execute(query, registro, transaction);
            if (resultado > 0) return "Registro gravado com sucesso";
            return "Nenhum registro foi gravado";
        }

        public string AlteraRegistroScaMaodeobra(ScaMaodeobraModel registro, ScaMaodeobraBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The SET list rewrites the key columns too, so an update can move a row to a new
            // EMPRESA/MAODEOBRA pair, while the WHERE clause locates the old row through the
            // Original* placeholders.
            var query =
                @"UPDATE SCA_MAODEOBRA SET 
						EMPRESA = :Empresa,
						MAODEOBRA = :Maodeobra,
						SCA_DES_GRUPO_PROD = :ScaDesGrupoProd,
						SCA_DES_WORKOBJECT = :ScaDesWorkobject,
						SCA_DES_WORKTYPE = :ScaDesWorktype,
						SCA_DES_ATIV_ADOTADA = :ScaDesAtivAdotada,
						SCA_DES_VARIANT = :ScaDesVariant,
						SCA_INVOICE = :ScaInvoice,
						SCA_COD_SKILL = :ScaCodSkill,
						SCA_DES_PROD = :ScaDesProd,
						SCA_DES_SERIE = :ScaDesSerie
					WHERE
						EMPRESA = :OriginalEmpresa
					AND MAODEOBRA = :OriginalMaodeobra";

            try
            {
                // The update model combines the new values with the original key so one object
                // fills both the SET and the WHERE placeholders.
                var resultado = DbContext.Execute(query, new ScaMaodeobraUpdateModel(registro, identificadorRegistro), transaction);
                if (resultado > 0) return "Registro atualizado com sucesso";
                return "Nenhum registro foi atualizado";
            }
            catch (System.Exception e)
            {
                // The full inner exception text, stack trace included, is appended to the message.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_MAODEOBRA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }

        public string ExcluiRegistroScaMaodeobra(int Empresa, string Maodeobra, IDbTransaction transaction = null)
        {
            var query =
                @"DELETE FROM SCA_MAODEOBRA WHERE EMPRESA = :Empresa
					AND MAODEOBRA = :Maodeobra";

            try
            {
                // A model is built here only to carry the two key values as parameters; the DELETE
                // references no other properties.
                int resultado = DbContext.Execute(query, new ScaMaodeobraModel() { Empresa = Empresa, Maodeobra = Maodeobra }, transaction);
                // The message reports the actual count, so one deleted row gives "1 registro(s)
                // excluído(s) com sucesso".
                if (resultado > 0) return resultado.ToString() + " registro(s) excluído(s) com sucesso";
                return "Nenhum registro foi excluído.";
            }
            catch (System.Exception e)
            {
                throw new BeltaroException($"Erro ao excluir registro na tabela 'SCA_MAODEOBRA'." + e.ToString(), null, 412);
            }
        }
    }
}
