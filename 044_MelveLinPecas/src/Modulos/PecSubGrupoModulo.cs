/*
 * Reads and inserts PEC_SUBGRUPO rows, computes the next free numeric subgroup code for a company,
 * and builds two selection lists, one filtered by brand and group and one by company. The list,
 * insert and next-code methods accept an optional transaction, so a caller can read the next code
 * and insert with it inside one unit of work. CodigoStatusWarning is passed to BeltaroException
 * here and by the price-table module.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Utils.Extensions;

namespace MelveLin.Pecas.Modulos
{
    public class PecSubGrupoModulo : BaseModulo
    {
        #region Constantes

        public const int CodigoStatusErro = 500;

        /// <summary>
        /// Status code handed to BeltaroException for warnings; PecTabelaPrecoItemModulo passes it
        /// as well.
        /// </summary>
        public const int CodigoStatusWarning = 412;
        #endregion

        #region Construtores

        public PecSubGrupoModulo() : this(null) { }

        public PecSubGrupoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        #endregion

        #region Métodos

        #region PecSubgrupo                      



        public List<PecSubGrupoModel> ObterListaPecSubgrupo(int empresa, string subGrupo = null, IDbTransaction transaction = null)
        {
            string sql = @"SELECT EMPRESA Empresa,
								SUB_GRUPO SubGrupo,
								DESCRICAO Descricao,
								STATUS Status 
					FROM PEC_SUBGRUPO  WHERE EMPRESA = :empresa ";

            // A null or empty subGrupo returns every subgroup of the company; subGrupo is still
            // sent as a parameter, but the SQL only names it when this clause is added.
            if (!string.IsNullOrEmpty(subGrupo))
            {
                sql += " AND SUB_GRUPO = :subGrupo ";
            }

            return DbContext.ObterLista<PecSubGrupoModel>(sql, new { empresa, subGrupo }, transaction);
        }

        public void CriaRegistroPecSubgrupo(PecSubGrupoModel registro, IDbTransaction transaction = null)
        {
            string sql = @"INSERT INTO PEC_SUBGRUPO (EMPRESA,
					SUB_GRUPO,
					DESCRICAO,
					STATUS) VALUES (:Empresa,
					:SubGrupo,
					:Descricao,
					:Status)";

            DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// Takes the highest all-digit code plus one, so codes with other characters do not affect
        /// the result. With codes "1", "7" and "A3" it returns "8"; with no numeric codes, COALESCE
        /// gives 0 + 1 = "1".
        /// </summary>
        public string ProximoCodigoSubGrupoDisponivel(int empresa, IDbTransaction transaction = null)
        {
            string sql = "";

            // Oracle has no ISNUMERIC, so it uses a digit-only REGEXP_LIKE; the other branch
            // adds a digit-only LIKE to ISNUMERIC.
            if (DbContext.IsOracle())
            {
                sql = "SELECT COALESCE(MAX(CAST(SUB_GRUPO as int)), 0) + 1 FROM PEC_SUBGRUPO WHERE REGEXP_LIKE(SUB_GRUPO, '^[[:digit:]]+$')" +
                    " AND EMPRESA = :empresa ";
            }
            else
            {
                sql = "SELECT COALESCE(MAX(CAST(SUB_GRUPO as int)), 0) + 1 FROM PEC_SUBGRUPO where ISNUMERIC(SUB_GRUPO) = 1 AND SUB_GRUPO NOT LIKE '%[^0-9]%'" +
                    " AND EMPRESA = :empresa ";
            }

            return DbContext.ExecuteScalar<string>(sql, parameters: new { empresa = empresa }, transaction);
        }

        public SelRegistro SelPecSubGruposMarca(SelPecSubGruposMarcaModel selSubGrupos)
        {
            // One brand value is refused outright with the warning status before any query is
            // built.
            if (selSubGrupos.Marca == "TOYO")
            {
                throw new BeltaroException($"A marca '{selSubGrupos.Marca}' não possui visibilidade sobre os dados solicitados.",
                    string.Empty, null, PecSubGrupoModulo.CodigoStatusWarning);
            }

            SelRegistro sbSelReg = new SelRegistro();

            // On the maintenance tab the key covers code and description and only one row can be
            // picked; elsewhere the key is the code alone and several rows can be picked.
            sbSelReg.fCampoChave = selSubGrupos.AbaManutencao ? "Sub_Grupo;Descricao" : "Sub_Grupo";
            sbSelReg.fChaveTipoString = false;
            sbSelReg.fSeparadorCampo = ".";
            sbSelReg.fSeparadorRegistro = ",";
            sbSelReg.Colunas = new string[] { "Sub_Grupo", "Descricao" };
            // Single quotes in the brand are doubled so the literal stays intact; this list
            // filters by brand and group rather than by company.
            sbSelReg.fCommandText = $"select SUB_GRUPO, DESCRICAO from PEC_SUBGRUPO where MARCA = '{selSubGrupos.Marca?.Replace("'", "''")}' and GRUPO = {selSubGrupos.Grupo} order by SUB_GRUPO";
            sbSelReg.fMultiplaEscolha = !selSubGrupos.AbaManutencao;
            sbSelReg.fSelecionados = selSubGrupos.Selecionados;

            sbSelReg.execute();
            return sbSelReg;
        }

        public SelRegistro SelPecSubGrupos(SelPecSubGruposModel selSubGrupos)
        {
            SelRegistro sbSelReg = new SelRegistro();

            sbSelReg.fCampoChave = "Sub Grupo";
            sbSelReg.fCampoDescricao = "Descrição";
            // Unlike the brand list, the key here is typed as text.
            sbSelReg.fChaveTipoString = true;
            sbSelReg.fSeparadorCampo = ".";
            sbSelReg.fSeparadorRegistro = ",";
            sbSelReg.Colunas = new string[] { "Sub Grupo", "Descrição" };
            sbSelReg.fCommandText = $"select SUB_GRUPO, DESCRICAO from PEC_SUBGRUPO where EMPRESA = {selSubGrupos.Empresa} order by SUB_GRUPO";
            sbSelReg.fMultiplaEscolha = !selSubGrupos.AbaManutencao;
            sbSelReg.fSelecionados = selSubGrupos.Selecionados;

            sbSelReg.execute();
            return sbSelReg;
        }

        #endregion

        #endregion
    }
}
