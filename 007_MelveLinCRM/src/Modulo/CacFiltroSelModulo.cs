/*
 * Reads and writes rows of the CAC_FILTRO_SEL table through the database context inherited from
 * BaseModulo. A row is addressed by EMPRESA, REVENDA, PASTA_SELECAO, SELECAO and CAMPO_FILTRO, and
 * VAL_FILTRO is the only other column. Each method builds SQL with colon-prefixed named parameters
 * and passes an object whose property names supply their values. Every method takes an optional
 * transaction, so a caller can group several calls into one unit. Writes return a Portuguese
 * status message rather than a row count, and update and delete errors are rethrown as
 * BeltaroException with code 412.
 */
using System;
using System.Data;
using System.Diagnostics;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.CRM.Modulo
{
    public class CacFiltroSelModulo : BaseModulo
    {

        public CacFiltroSelModulo() : this(null) { }
        public CacFiltroSelModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public System.Collections.Generic.List<CacFiltroSelModel> ObterListaCacFiltroSel(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Filters only by company and reseller, so it returns every selection and filter field
            // for that pair. The column aliases match the model's property names so each row can
            // be mapped.
            var sqlObterListaCacFiltroSel = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						PASTA_SELECAO PastaSelecao,
						SELECAO Selecao,
						CAMPO_FILTRO CampoFiltro,
						VAL_FILTRO ValFiltro
					FROM CAC_FILTRO_SEL
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            // The anonymous object's property names must match :empresa and :revenda exactly.
            return DbContext.ObterLista<CacFiltroSelModel>(sqlObterListaCacFiltroSel, new { empresa, revenda }, transaction);
        }

        public CacFiltroSelModel ObterRegistroCacFiltroSel(CacFiltroSelBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Matches all five identifying columns, which identificadorRegistro must supply under
            // the same property names.
            var sqlObterRegistroCacFiltroSel = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						PASTA_SELECAO PastaSelecao,
						SELECAO Selecao,
						CAMPO_FILTRO CampoFiltro,
						VAL_FILTRO ValFiltro
					FROM CAC_FILTRO_SEL 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PASTA_SELECAO = :PastaSelecao
					AND SELECAO = :Selecao
					AND CAMPO_FILTRO = :CampoFiltro";

            return DbContext.Obter<CacFiltroSelModel>(sqlObterRegistroCacFiltroSel, identificadorRegistro, transaction);
        }

        public string CriaRegistroCacFiltroSel(CacFiltroSelModel registro, IDbTransaction transaction = null)
        {
            var sqlCriaRegistroCacFiltroSel = @"INSERT INTO CAC_FILTRO_SEL (
					EMPRESA,
					REVENDA,
					PASTA_SELECAO,
					SELECAO,
					CAMPO_FILTRO,
					VAL_FILTRO)
					VALUES (
					:Empresa,
					:Revenda,
					:PastaSelecao,
					:Selecao,
					:CampoFiltro,
					:ValFiltro)";

            // Execute's result is the affected-row count. Zero yields a message instead of an
            // exception, and insert errors are not caught here.
            if (DbContext.Execute(sqlCriaRegistroCacFiltroSel, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }

            return "Nenhum registro foi gravado";
        }

        public string AlteraRegistroCacFiltroSel(CacFiltroSelModel registro, CacFiltroSelBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The SET clause also rewrites the identifying columns, so a row can be moved to a new
            // key. New values come from the plain parameters and the row to change is found
            // through the Original-prefixed ones.
            var sqlAlteraRegistroCacFiltroSel = @"UPDATE CAC_FILTRO_SEL SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						PASTA_SELECAO = :PastaSelecao,
						SELECAO = :Selecao,
						CAMPO_FILTRO = :CampoFiltro,
						VAL_FILTRO = :ValFiltro
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND PASTA_SELECAO = :OriginalPastaSelecao
					AND SELECAO = :OriginalSelecao
					AND CAMPO_FILTRO = :OriginalCampoFiltro";

            try
            {
                // The SQL needs one parameter object that exposes both the plain names and the
                // Original-prefixed names, built here from registro and identificadorRegistro.
                if (DbContext.Execute(sqlAlteraRegistroCacFiltroSel, new CacFiltroSelUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }

                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // ex.ToString() is appended directly after the fixed text, with no separator.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'CAC_FILTRO_SEL'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", (StackTrace)null, 412, "", null);
            }

        }

        /// <summary>
        /// Removes the single filter field named by all five identifying columns.
        /// </summary>
        public string ExcluiRegistroCacFiltroSel(int Empresa, int Revenda, long PastaSelecao, long Selecao, int CampoFiltro, IDbTransaction transaction = null)
        {
            var sqlExcluiRegistroCacFiltroSel = @"DELETE FROM CAC_FILTRO_SEL WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PASTA_SELECAO = :PastaSelecao
					AND SELECAO = :Selecao
					AND CAMPO_FILTRO = :CampoFiltro";

            try
            {
                // The model only carries parameter values here. ValFiltro keeps its default and
                // the DELETE does not use it.
                var registrosAfetados = DbContext.Execute(sqlExcluiRegistroCacFiltroSel, new CacFiltroSelModel { Empresa = Empresa, Revenda = Revenda, PastaSelecao = PastaSelecao, Selecao = Selecao, CampoFiltro = CampoFiltro }, transaction);

                if (registrosAfetados > 0)
                {
                    return registrosAfetados + " registro(s) excluído(s) com sucesso";
                }

                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'CAC_FILTRO_SEL'." + ex.ToString(), (StackTrace)null, 412, "", null);
            }
        }

        /// <summary>
        /// Leaves out CAMPO_FILTRO, so it removes every filter field of one selection. The count
        /// can exceed one.
        /// </summary>
        public string ExcluiFiltrosCacFiltroSel(int Empresa, int Revenda, long PastaSelecao, long Selecao, IDbTransaction transaction = null)
        {
            var sqlExcluiFiltrosCacFiltroSel = @"DELETE FROM CAC_FILTRO_SEL WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PASTA_SELECAO = :PastaSelecao
					AND SELECAO = :Selecao";

            try
            {
                // CampoFiltro keeps its default and is not referenced by this DELETE.
                var registrosAfetados = DbContext.Execute(sqlExcluiFiltrosCacFiltroSel, new CacFiltroSelModel { Empresa = Empresa, Revenda = Revenda, PastaSelecao = PastaSelecao, Selecao = Selecao }, transaction);

                if (registrosAfetados > 0)
                {
                    return registrosAfetados + " registro(s) excluído(s) com sucesso";
                }

                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir os Registros na tabela 'CAC_FILTRO_SEL'." + ex.ToString(), (StackTrace)null, 412, "", null);
            }
        }

    }
}
