/*
 * Provides data access for traffic subtypes in CAC_SUBTIPO_TRAFEGO, each keyed by company, traffic
 * origin and subtype code, plus selection-list builders for subtypes and for the origins in
 * CAC_ORIGEM_TRAFEGO. All database work goes through the inherited DbContext, which a caller can
 * supply through the constructor. The read and write methods accept an optional IDbTransaction so
 * several calls can share one transaction. Insert, update and delete turn the affected row count
 * into a Portuguese status message, and update and delete rethrow database errors as
 * BeltaroException with status 412. Each selection builder composes SQL text, runs it with execute
 * and returns the SelRegistro; the origin list first asks FatVendedorModulo for the user's
 * department.
 */
using System;
using System.Data;
using System.Collections.Generic;

using MelveLin.Utils;
using MelveLin.Utils.Enums;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;

using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.CRM;
using MelveLin.Faturamento.Modulo;
using Microsoft.AspNetCore.Http;

namespace MelveLin.CRM.Modulo
{
    public class CacSubtipoTrafegoModulo : BaseModulo
    {
        /// <summary>
        /// Passes a null context on, so both constructors reach base through the same path.
        /// </summary>
        public CacSubtipoTrafegoModulo() : this(dbContext: null)
        { }

        public CacSubtipoTrafegoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        { }


        /// <summary>
        /// Returns all subtypes of one company, in no set order; the anonymous object's empresa
        /// member binds :empresa.
        /// </summary>
        public List<CacSubtipoTrafegoModel> ObterListaCacSubtipoTrafego(int empresa, IDbTransaction transaction = null)
        {
            string strQuery = @"SELECT 
						EMPRESA Empresa,
						ORIGEM_TRAFEGO OrigemTrafego,
						SUBTIPO Subtipo,
						DES_SUBTIPO DesSubtipo
					FROM CAC_SUBTIPO_TRAFEGO
						 WHERE EMPRESA = :empresa ";
            return base.DbContext.ObterLista<CacSubtipoTrafegoModel>(strQuery,
                new
                {
                    empresa
                }, transaction);
        }

        /// <summary>
        /// Uses the same columns as ObterListaCacSubtipoTrafego, narrowed to one origin.
        /// </summary>
        public List<CacSubtipoTrafegoModel> ObterListaSubtipoTrafego(int empresa, int origemTrafego, IDbTransaction transaction = null)
        {
            string strQuery = @"SELECT 
						EMPRESA Empresa,
						ORIGEM_TRAFEGO OrigemTrafego,
						SUBTIPO Subtipo,
						DES_SUBTIPO DesSubtipo
					FROM CAC_SUBTIPO_TRAFEGO
						 WHERE EMPRESA = :Empresa
                           AND ORIGEM_TRAFEGO = :OrigemTrafego ";

            return base.DbContext.ObterLista<CacSubtipoTrafegoModel>(strQuery,
                new
                {
                    Empresa = empresa,
                    OrigemTrafego = origemTrafego
                }, transaction);
        }

        public CacSubtipoTrafegoModel ObterRegistroCacSubtipoTrafego(CacSubtipoTrafegoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The Empresa, OrigemTrafego and Subtipo values of identificadorRegistro bind the
            // three key parameters, so its full key must be set.
            string strQuery = @"SELECT 
						EMPRESA Empresa,
						ORIGEM_TRAFEGO OrigemTrafego,
						SUBTIPO Subtipo,
						DES_SUBTIPO DesSubtipo
					FROM CAC_SUBTIPO_TRAFEGO 
					WHERE 
						EMPRESA = :Empresa
					AND ORIGEM_TRAFEGO = :OrigemTrafego
					AND SUBTIPO = :Subtipo";

            return base.DbContext.Obter<CacSubtipoTrafegoModel>(strQuery, identificadorRegistro, transaction);
        }

        public string CriaRegistroCacSubtipoTrafego(CacSubtipoTrafegoModel registro, IDbTransaction transaction = null)
        {
            string strQuery = @"INSERT INTO CAC_SUBTIPO_TRAFEGO (
					EMPRESA,
					ORIGEM_TRAFEGO,
					SUBTIPO,
					DES_SUBTIPO)
					VALUES (
					:Empresa,
					:OrigemTrafego,
					:Subtipo,
					:DesSubtipo)";

            // There is no try/catch here, so database errors reach the caller unwrapped. A count
            // of 1 gives "Registro gravado com sucesso" and 0 gives "Nenhum registro foi gravado".
            int rowsAffected = base.DbContext.Execute(strQuery, registro, transaction);

            if (rowsAffected > 0)
            {
                return "Registro gravado com sucesso";
            }

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// The key itself may change. New values come from registro and the old key from
        /// identificadorRegistro, combined into one parameter object whose Original* members feed
        /// the WHERE clause. Any database error, such as a foreign key still referencing the old
        /// key, is rethrown as a BeltaroException with status 412 and the original exception text
        /// appended.
        /// </summary>
        public string AlteraRegistroCacSubtipoTrafego(CacSubtipoTrafegoModel registro, CacSubtipoTrafegoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string strQuery = @"UPDATE CAC_SUBTIPO_TRAFEGO SET 
						EMPRESA = :Empresa,
						ORIGEM_TRAFEGO = :OrigemTrafego,
						SUBTIPO = :Subtipo,
						DES_SUBTIPO = :DesSubtipo
					WHERE
						EMPRESA = :OriginalEmpresa
					AND ORIGEM_TRAFEGO = :OriginalOrigemTrafego
					AND SUBTIPO = :OriginalSubtipo";

            try
            {
                int rowsAffected = base.DbContext.Execute(strQuery, new CacSubtipoTrafegoUpdateModel(registro, identificadorRegistro), transaction);

                // An old key that matches no row yields the message below rather than an
                // exception.
                if (rowsAffected > 0)
                {
                    return "Registro atualizado com sucesso";
                }

                return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'CAC_SUBTIPO_TRAFEGO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, StatusCodes.Status412PreconditionFailed);
            }

        }

        public string ExcluiRegistroCacSubtipoTrafego(int empresa, int origemTrafego, int subtipo, IDbTransaction transaction = null)
        {
            string strQuery = @"DELETE FROM CAC_SUBTIPO_TRAFEGO WHERE EMPRESA = :Empresa
					AND ORIGEM_TRAFEGO = :OrigemTrafego
					AND SUBTIPO = :Subtipo";

            try
            {
                // The model only carries the three key values for binding; DesSubtipo is left
                // unset and the SQL does not read it.
                int rowsAffected = base.DbContext.Execute(strQuery, new CacSubtipoTrafegoModel
                {
                    Empresa = empresa,
                    OrigemTrafego = origemTrafego,
                    Subtipo = subtipo
                }, transaction);

                if (rowsAffected > 0)
                {
                    // The count and the text are joined, so 1 gives "1 registro(s) excluído(s) com
                    // sucesso".
                    return rowsAffected.ToString() + " registro(s) excluído(s) com sucesso";
                }

                return "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                // Any failure becomes a BeltaroException with status 412, with e.ToString()
                // appended to the message.
                throw new BeltaroException("Erro ao excluir registro na tabela 'CAC_SUBTIPO_TRAFEGO'." + e.ToString(), null, StatusCodes.Status412PreconditionFailed);
            }
        }

        public SelRegistro SelRegistroSubtipoTrafego(SelRegistroSubTipoTrafego pFiltro)
        {

            // OrigemTrafegoSelecionadas is a comma-separated list of origin codes, passed through
            // CNPUtils.SQLHigenizaInParametroInt and placed inside IN (...). Rows are sorted by
            // origin, then by subtype.
            string vTSQLSelegt = $@"SELECT ORIGEM_TRAFEGO, SUBTIPO, DES_SUBTIPO 
                  FROM CAC_SUBTIPO_TRAFEGO 
                WHERE EMPRESA = {pFiltro.Empresa}
                 AND ORIGEM_TRAFEGO in ({CNPUtils.SQLHigenizaInParametroInt(pFiltro.OrigemTrafegoSelecionadas, "Origem Tráfego", ",", ",")}) 
                 ORDER BY ORIGEM_TRAFEGO, SUBTIPO";
            // The key has two parts, "Origem;Subtipo", matching the first two selected columns,
            // because a subtype code is only unique within its company and origin.
            SelRegistro regSelRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCaption = "Seleção Subtipo de Tráfego",
                fCampoChave = "Origem;Subtipo",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = vTSQLSelegt,
                Colunas = new string[] { "Origem", "Subtipo", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados
            };

            regSelRegistro.execute();
            return regSelRegistro;
        }

        public SelRegistro SelRegistroSubTipoTrafego(int empresa, int origemTrafego)
        {
            // Origin 0 is rejected with status 412 before any query is built, so the list always
            // belongs to one chosen origin.
            if (origemTrafego == 0)
            {
                throw new BeltaroException("Nenhuma origem de tráfego selecionada", "", null, StatusCodes.Status412PreconditionFailed);
            }

            // This is a single-choice list with no preselected values and ", " as the record
            // separator.
            SelRegistro regSelRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Tipo",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ", ",
                fCommandText = $@"	SELECT
	                                    CSTT.SUBTIPO,
	                                    CSTT.DES_SUBTIPO
                                    FROM
	                                    CAC_SUBTIPO_TRAFEGO CSTT
                                    WHERE
	                                    CSTT.EMPRESA = {empresa} AND 
	                                    CSTT.ORIGEM_TRAFEGO = {origemTrafego}",
                Colunas = new string[] { "Tipo", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false
            };

            regSelRegistro.execute();
            return regSelRegistro;
        }

        public SelRegistro SelRegistroSubtipoTrafegoOrigem(SelRegistroSubTipoTrafego filtro)
        {
            // Joins origins to their subtypes on company and origin code, so only subtypes whose
            // origin row exists in CAC_ORIGEM_TRAFEGO are listed.
            SelRegistro regSelRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = filtro.Selecionados,
                fCommandText = $@" Select CBT.SUBTIPO, CBT.DES_SUBTIPO
                                         from CAC_ORIGEM_TRAFEGO COT, CAC_SUBTIPO_TRAFEGO CBT 
                                              where COT.EMPRESA = CBT.EMPRESA 
                                         and COT.ORIGEM_TRAFEGO = CBT.ORIGEM_TRAFEGO 
                                         and COT.EMPRESA        = {filtro.Empresa} "
            };

            // The sanitised value is compared with IN, so one or more origin codes give a valid
            // filter.
            if (!string.IsNullOrEmpty(filtro.OrigemTrafegoSelecionadas))
            {
                regSelRegistro.fCommandText += " and COT.ORIGEM_TRAFEGO in (" + CNPUtils.SQLHigenizaInParametroInt(filtro.OrigemTrafegoSelecionadas, "Origem Tráfego", ",", ",") + ") ";
            }
            else
            {
                // With no origins chosen, the condition compares with -1 instead of being dropped,
                // so the list is not widened to every origin of the company.
                regSelRegistro.fCommandText += " and COT.ORIGEM_TRAFEGO = -1 ";
            }

            // Appended last because ORDER BY must follow whichever filter branch ran.
            regSelRegistro.fCommandText += " order by DES_SUBTIPO ";

            regSelRegistro.execute();
            return regSelRegistro;
        }

        public SelRegistro SelRegistroCacOrigemTrafego(SelRegistroCacOrigemTrafegoModel filtro)
        {
            // The user's department for this company and Revenda decides which origins are visible
            // in the query below.
            var departamento = new FatVendedorModulo().ObterDepartamento(filtro.Empresa, filtro.Revenda, filtro.Usuario);

            // An origin is listed when CAC_ORIGEM_TRAFEGO_DEPT links it to the user's department
            // at this Revenda, or when it has no department rows for the company at all; origins
            // with INATIVO_CONSULTAS 'S' are left out. For example, an origin linked only to
            // department 5 is hidden from a department 3 user, as is one linked to department 3
            // only at another Revenda, while an origin with no links is shown.
            SelRegistro regSelRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = filtro.MultiplaEscolha,
                fSelecionados = filtro.Selecionados,
                fCommandText = $@" SELECT COT.ORIGEM_TRAFEGO, COT.DES_ORIGEM_TRAFEGO 
                    FROM CAC_ORIGEM_TRAFEGO COT 
                   WHERE COT.EMPRESA =  {filtro.Empresa}
                     AND (EXISTS (SELECT ORIGEM_TRAFEGO 
                                    FROM CAC_ORIGEM_TRAFEGO_DEPT OTD 
                                   WHERE OTD.EMPRESA = COT.EMPRESA 
                                     AND OTD.REVENDA = 
                   {filtro.Revenda}
                                     AND OTD.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO 
                                     AND OTD.DEPARTAMENTO = 
                   {departamento} )
                      OR NOT EXISTS (SELECT ORIGEM_TRAFEGO 
                                    FROM CAC_ORIGEM_TRAFEGO_DEPT OTD 
                                   WHERE OTD.EMPRESA = COT.EMPRESA 
                                     AND OTD.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO))
                     AND COT.INATIVO_CONSULTAS <> 'S' "
            };
            regSelRegistro.execute();
            return regSelRegistro;
        }
    }
}
