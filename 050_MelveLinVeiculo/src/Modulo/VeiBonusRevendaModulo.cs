/*
 * Reads and maintains VEI_BONUS_REVENDA, the table that links a bonus to the revendas of an
 * empresa. Every statement goes through the inherited DbContext. Most methods bind named
 * parameters and accept an optional transaction, so a caller can combine them into one unit of
 * work. Queries return typed models, except for one that returns raw column dictionaries. Write
 * methods return a status message rather than a row count. ReturnSelBonusRevenda builds on
 * ObterListaBonusRevendas to turn the linked revendas into one comma-separated string.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
	
namespace MelveLin.Veiculo.Modulo
{
    public class VeiBonusRevendaModulo : BaseModulo
    {
		public VeiBonusRevendaModulo() : this(null) {}

		public VeiBonusRevendaModulo(IMelveLinDbContext dbContext) : base(dbContext) {}

        /// <summary>
        /// The two ints are formatted straight into the SQL text, so an empty anonymous object is
        /// passed as the parameter set. The select * returns every column, with each row as a
        /// dictionary keyed by column name.
        /// </summary>
        public List<IDictionary<string, object>> SQL_BuscaRevendaOrigem_VeiBonusRevenda(int pfEmpresa, int pfBonus)
        {
            string pfSQL;
            pfSQL = $" select *" +
                    $"    from vei_bonus_revenda" +
                    $"   where EMPRESA = {pfEmpresa}" +
                    $"    and BONUS = {pfBonus}";

            return DbContext.ToListDictionary(pfSQL, new { });
        }

		#region Consultas


        /// <summary>
        /// Filters by empresa and revenda, so the result holds each bonus that this revenda is
        /// linked to.
        /// </summary>
        public List<VeiBonusRevendaModel> ObterListaVeiBonusRevenda(int empresa, int revenda, IDbTransaction transaction = null)
        {
        	var sql = $@"SELECT 
						EMPRESA Empresa,
						BONUS Bonus,
						REVENDA Revenda
					FROM VEI_BONUS_REVENDA
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
            return DbContext.ObterLista<VeiBonusRevendaModel>(sql, new { empresa = empresa, revenda = revenda }, transaction);
        }

		/// <summary>
		/// The key object supplies the Empresa, Bonus and Revenda properties, which bind to the
		/// matching named parameters.
		/// </summary>
		public VeiBonusRevendaModel ObterRegistroVeiBonusRevenda(VeiBonusRevendaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql =
				$@"SELECT 
						EMPRESA Empresa,
						BONUS Bonus,
						REVENDA Revenda
					FROM VEI_BONUS_REVENDA 
					WHERE 
						EMPRESA = :Empresa
					AND BONUS = :Bonus
					AND REVENDA = :Revenda";

            return DbContext.Obter<VeiBonusRevendaModel>(sql, identificadorRegistro, transaction);
		}

		/// <summary>
		/// The inner join on both EMPRESA and REVENDA adds the razão social. A link whose revenda
		/// has no GER_REVENDA row in the same empresa is left out.
		/// </summary>
		public List<VeiResultInsereRevendasModel> ObterListaBonusRevendas(int empresa, int bonus, IDbTransaction transaction = null)
        {
        	var sql = $@"SELECT VBR.EMPRESA Empresa, 
                                        VBR.BONUS Bonus, 
                                        VBR.REVENDA Revenda,
                                        GR.RAZAO_SOCIAL RazaoSocial
                                            FROM VEI_BONUS_REVENDA VBR
                                            INNER JOIN GER_REVENDA GR ON (VBR.EMPRESA  = GR.EMPRESA AND VBR.REVENDA = GR.REVENDA) 
                                        WHERE VBR.EMPRESA = :empresa 
                                            AND VBR.BONUS =  :bonus";
            return DbContext.ObterLista<VeiResultInsereRevendasModel>(sql, new { empresa = empresa, bonus = bonus }, transaction);
        }

		#endregion Consultas

		#region Atualizações

		/// <summary>
		/// Execute yields the affected row count, and only that count decides which of the two
		/// messages comes back.
		/// </summary>
		public string CriaRegistroVeiBonusRevenda(VeiBonusRevendaModel registro, IDbTransaction transaction = null)
		{
			var sql =
				$@"INSERT INTO VEI_BONUS_REVENDA (
					EMPRESA,
					BONUS,
					REVENDA)
					VALUES (
					:Empresa,
					:Bonus,
					:Revenda)";

			if (DbContext.Execute(sql, registro, transaction) > 0)
				return "Registro gravado com sucesso";
			else
				return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// The SET clause may rewrite key columns, so the row is located by the Original* values.
		/// The combined update model is the single parameter object that must supply both the new
		/// values and the original key.
		/// </summary>
		public string AlteraRegistroVeiBonusRevenda(VeiBonusRevendaModel registro, VeiBonusRevendaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql =
				$@"UPDATE VEI_BONUS_REVENDA SET 
						EMPRESA = :Empresa,
						BONUS = :Bonus,
						REVENDA = :Revenda
					WHERE
						EMPRESA = :OriginalEmpresa
					AND BONUS = :OriginalBonus
					AND REVENDA = :OriginalRevenda";
			try
			{
				if (DbContext.Execute(sql, new VeiBonusRevendaUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";
				else
					return "Nenhum registro foi atualizado";
			} catch(Exception e) {
				// The database error text is appended to the message and rethrown with code 412.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_BONUS_REVENDA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(),"",null,412,"");
			}
		}

		/// <summary>
		/// Deletes one link by its full key and reports how many rows went, for example "1
		/// registro(s) excluído(s) com sucesso".
		/// </summary>
		public string ExcluiRegistroVeiBonusRevenda(int Empresa, int Bonus, int Revenda, IDbTransaction transaction = null)
		{
			var sql =
				$@"DELETE FROM VEI_BONUS_REVENDA WHERE EMPRESA = :Empresa
					AND BONUS = :Bonus
					AND REVENDA = :Revenda";
			try
			{
				var laRetorno = DbContext.Execute(sql, new VeiBonusRevendaModel{ Empresa = Empresa, Bonus = Bonus, Revenda = Revenda }, transaction);
				if (laRetorno > 0)
					return $"{laRetorno} registro(s) excluído(s) com sucesso";
				else
					return "Nenhum registro foi excluído.";
			} catch(Exception e) {
				throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_BONUS_REVENDA'." + e.ToString(),null,412,"");
			}
		}

		/// <summary>
		/// Removes every revenda linked to the empresa/bonus pair. Revenda is left at its default
		/// because the statement never references it.
		/// </summary>
		public string ExcluiRegistroEmpresaBonus(int Empresa, int Bonus, IDbTransaction transaction = null)
		{
			var sql =
				$@"DELETE FROM VEI_BONUS_REVENDA WHERE EMPRESA = :Empresa
					AND BONUS = :Bonus";
			try
			{
				var laRetorno = DbContext.Execute(sql, new VeiBonusRevendaModel{ Empresa = Empresa, Bonus = Bonus }, transaction);
				if (laRetorno > 0)
					return $"{laRetorno} registro(s) excluído(s) com sucesso";
				else
					return "Nenhum registro foi excluído.";
			} catch(Exception e) {
				throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_BONUS_REVENDA'." + e.ToString(),null,412,"");
			}
		}

		#endregion Atualizações

		#region Funções Auxiliares

		/// <summary>
		/// Example: linked revendas 3 and 7 give ",3", then ",3,7", then "3,7" after the first
		/// character is removed. With no links the result stays null, not an empty string. The
		/// query runs without a transaction.
		/// </summary>
		public string ReturnSelBonusRevenda(int empresa, int bonus)
        {
            string lcRetorno = null;
            foreach (var bonusrevenda in ObterListaBonusRevendas(empresa, bonus))
            {
                // A null lcRetorno interpolates as empty, so every entry, including the first,
                // gains a leading comma.
                lcRetorno = $"{lcRetorno},{bonusrevenda.Revenda}";
            }
            if (lcRetorno != null)
            {
                lcRetorno = lcRetorno.Remove(0, 1);
            }

            return lcRetorno;
        }

        #endregion
    }
}
