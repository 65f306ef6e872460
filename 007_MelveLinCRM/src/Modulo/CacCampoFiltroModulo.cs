/*
 * Reads and writes rows of CAC_CAMPO_FILTRO, a table keyed by CAMPO_FILTRO with one description
 * column, through the DbContext that BaseModulo provides. Each SQL text aliases its columns to
 * model property names, so results map onto CacCampoFiltroModel. Each SQL text takes ':'-prefixed
 * named parameters from the object passed alongside it. Every method except
 * RetornaUltimoRegistroCacCampoFiltro takes an optional transaction, so callers can run several of
 * them as one unit. Writes return a Portuguese status message chosen by whether any row was
 * affected.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using Dapper;
using System.Data;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral;
using System;
using AspNetCore.Reporting;
using MelveLin.Geral.Modulos;
using System.Linq;
using MelveLin.Infra.Interfaces;

namespace MelveLin.CRM.Modulo
{
    public class CacCampoFiltroModulo : BaseModulo
    {
        #region Construtor
        public CacCampoFiltroModulo() : this(null) { }

        public CacCampoFiltroModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        #endregion

        public List<CacCampoFiltroModel> ObterListaCacCampoFiltro(IDbTransaction transaction = null)
        {
            var command = @"SELECT 
						CAMPO_FILTRO CampoFiltro,
						DES_CAMPO_FILTRO DesCampoFiltro
					FROM CAC_CAMPO_FILTRO";

            return DbContext.ObterLista<CacCampoFiltroModel>(command, new { }, transaction);
        }

        /// <summary>
        /// Looks up one row by the key in identificadorRegistro; its CampoFiltro property feeds
        /// :CampoFiltro.
        /// </summary>
        public CacCampoFiltroModel ObterRegistroCacCampoFiltro(CacCampoFiltroBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var command = @"SELECT 
						CAMPO_FILTRO CampoFiltro,
						DES_CAMPO_FILTRO DesCampoFiltro
					FROM CAC_CAMPO_FILTRO 
					WHERE 
						CAMPO_FILTRO = :CampoFiltro";

            return DbContext.Obter<CacCampoFiltroModel>(command, identificadorRegistro, transaction);
        }

        public string CriaRegistroCacCampoFiltro(CacCampoFiltroModel registro, IDbTransaction transaction = null)
        {
            var command = @"INSERT INTO CAC_CAMPO_FILTRO (
					CAMPO_FILTRO,
					DES_CAMPO_FILTRO)
					VALUES (
					:CampoFiltro,
					:DesCampoFiltro)";

            // A failed insert is not caught here, so the database exception reaches the caller
            // unwrapped, unlike update and delete.
            return DbContext.Execute(command, registro, transaction) > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";
        }

        public string AlteraRegistroCacCampoFiltro(CacCampoFiltroModel registro, CacCampoFiltroBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The key itself may be changed: SET takes the new CampoFiltro while WHERE matches
            // :OriginalCampoFiltro, which the update model built from both arguments has to
            // supply.
            var command = @"UPDATE CAC_CAMPO_FILTRO SET 
						CAMPO_FILTRO = :CampoFiltro,
						DES_CAMPO_FILTRO = :DesCampoFiltro
					WHERE
						CAMPO_FILTRO = :OriginalCampoFiltro";

            try
            {
                return DbContext.Execute(command, new CacCampoFiltroUpdateModel(registro, identificadorRegistro), transaction) > 0
                   ? "Registro atualizado com sucesso"
                    : "Nenhum registro foi atualizado";
            }
            catch (Exception exception)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'CAC_CAMPO_FILTRO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + exception.ToString());
            }

        }

        public string ExcluiRegistroCacCampoFiltro(int CampoFiltro, IDbTransaction transaction = null)
        {
            var command = @"DELETE FROM CAC_CAMPO_FILTRO WHERE CAMPO_FILTRO = :CampoFiltro";

            try
            {
                // Only CampoFiltro is set on the model, the one parameter the DELETE binds; the
                // returned count is the number of rows removed.
                var retorno = DbContext.Execute(command, new CacCampoFiltroModel { CampoFiltro = CampoFiltro }, transaction);
                return retorno > 0
                    ? retorno.ToString() + " registro(s) excluído(s) com sucesso"
                    : "Nenhum registro foi excluído.";
            }
            catch (Exception exception)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'CAC_CAMPO_FILTRO'." + exception.ToString(), null, 412, "", null);
            }
        }

        public int? RetornaUltimoRegistroCacCampoFiltro()
        {
            // MAX skips negative keys and yields NULL when no row has a key of zero or more, hence
            // int?; with keys -1, 3 and 7 the result is 7.
            return DbContext.ObterScalar<int?>($@" select max(CAMPO_FILTRO) from CAC_CAMPO_FILTRO where CAMPO_FILTRO >= 0 ");
        }
    }
}
