/*
 * Queries and maintains VEI_BONUS_EDICAO rows, whose key is company, bonus and edition. Lookups
 * return typed models, except SQL_BuscaOpcionais_VeiBonusEdicao, which returns every column as
 * dictionaries. Create, update and delete return a status string based on the affected-row count.
 * Update and delete wrap database errors in a BeltaroException with status 412. The database
 * context comes from the constructor, and the parameterless one passes null to the base class.
 */
#region Includes

using MelveLin.DTO.Base;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using MelveLin.Utils;

#endregion

namespace MelveLin.Veiculo.Modulo
{
    public class VeiBonusEdicaoModulo : BaseModulo
    {
        /// <summary>
        /// Passes a null context on to the other constructor and from there to the base class.
        /// </summary>
        public VeiBonusEdicaoModulo() : this(null)
        {
        }

        public VeiBonusEdicaoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Returns every column of the matching rows as dictionaries keyed by column name. The two
        /// integers are placed straight into the SQL text, so the parameter object passed is empty.
        /// </summary>
        public List<IDictionary<string, object>> SQL_BuscaOpcionais_VeiBonusEdicao(int pfEmpresa, int pfBonus)
        {
            string sql = " select *" +
                                "   from vei_bonus_edicao" +
                                "  where EMPRESA = " + pfEmpresa +
                                "    and BONUS = " + pfBonus;
            return DbContext.ToListDictionary(sql, new { });
        }
        /// <summary>
        /// Returns all edition rows of one company, binding the company as a named parameter.
        /// </summary>
        public List<VeiBonusEdicaoModel> ObterListaVeiBonusEdicao(int empresa, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						EMPRESA Empresa,
						BONUS Bonus,
						EDICAO Edicao
					FROM VEI_BONUS_EDICAO
						 WHERE EMPRESA = :empresa ";

            return DbContext.ObterLista<VeiBonusEdicaoModel>(sql, new { empresa }, transaction);
        }

        /// <summary>
        /// Fetches one row by its full key. identificadorRegistro serves as the parameter object,
        /// so its Empresa, Bonus and Edicao fill the named parameters.
        /// </summary>
        public VeiBonusEdicaoModel ObterRegistroVeiBonusEdicao(VeiBonusEdicaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						EMPRESA Empresa,
						BONUS Bonus,
						EDICAO Edicao
					FROM VEI_BONUS_EDICAO 
					WHERE 
						EMPRESA = :Empresa
					AND BONUS = :Bonus
					AND EDICAO = :Edicao";

            return DbContext.Obter<VeiBonusEdicaoModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Returns the rows of one company and bonus, one row per edition.
        /// </summary>
        public List<VeiBonusEdicaoModel> ObterListaGridBonusEdicao(int empresa, int bonus, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						EMPRESA Empresa,
						BONUS Bonus,
						EDICAO Edicao
					FROM VEI_BONUS_EDICAO
						 WHERE EMPRESA = :empresa
                               AND BONUS = :bonus";

            return DbContext.ObterLista<VeiBonusEdicaoModel>(sql, new { empresa, bonus }, transaction);
        }

        /// <summary>
        /// The model is bound directly. Unlike VeiBolsaVeiculoModulo, no change log is written, and
        /// errors from the insert are not wrapped here.
        /// </summary>
        public string CriaRegistroVeiBonusEdicao(VeiBonusEdicaoModel registro, IDbTransaction transaction = null)
        {
            string sql = @"INSERT INTO VEI_BONUS_EDICAO (
					EMPRESA,
					BONUS,
					EDICAO)
					VALUES (
					:Empresa,
					:Bonus,
					:Edicao)";
            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            return "Nenhum registro foi gravado";
        }

        public string AlteraRegistroVeiBonusEdicao(VeiBonusEdicaoModel registro, VeiBonusEdicaoBaseModel identificadorRegistro,
                    IDbTransaction transaction = null)
        {
            // The key columns can change: SET takes the new values, while WHERE matches on the
            // Original* values.
            string sql = @"UPDATE VEI_BONUS_EDICAO SET 
						EMPRESA = :Empresa,
						BONUS = :Bonus,
						EDICAO = :Edicao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND BONUS = :OriginalBonus
					AND EDICAO = :OriginalEdicao";
            try
            {
                // VeiBonusEdicaoUpdateModel merges both records into one parameter object, which
                // must expose the new names and the Original* names used in the SQL.
                if (DbContext.Execute(sql, new VeiBonusEdicaoUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_BONUS_EDICAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412, "", null);
            }
        }

        /// <summary>
        /// Edicao is a char. The three key values are wrapped in a model so they bind to the SQL by
        /// name.
        /// </summary>
        public string ExcluiRegistroVeiBonusEdicao(int Empresa, int Bonus, char Edicao, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM VEI_BONUS_EDICAO WHERE EMPRESA = :Empresa
					AND BONUS = :Bonus
					AND EDICAO = :Edicao";
            try
            {
                var qtdRegistrosAfetados = DbContext.Execute(sql, new VeiBonusEdicaoModel { Empresa = Empresa, Bonus = Bonus, Edicao = Edicao }, transaction);
                if (qtdRegistrosAfetados > 0)
                {
                    return qtdRegistrosAfetados + " registro(s) excluído(s) com sucesso";
                }
                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_BONUS_EDICAO'." + ex.ToString(), null, 412, "", null);
            }
        }
    }
}
