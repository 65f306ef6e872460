/*
 * Reads and maintains VEI_BONUS_USUARIO, which links users to a bonus within an empresa. The query
 * methods and the single-row create, update and delete methods take an optional transaction from
 * the caller. SalvarBonusUsuario replaces the whole user set of a bonus inside a transaction that
 * it opens itself. It clears the existing links and then calls CriaRegistroVeiBonusUsuario for
 * each listed user, all within that same transaction. Write methods report their outcome as a
 * message string.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.Utils.CNPComponentes;
	
namespace MelveLin.Veiculo.Modulo
{
    public class VeiBonusUsuarioModulo : BaseModulo
    {
		public VeiBonusUsuarioModulo() : this(null) {}
        /// <summary>
        /// Holds the model that SalvarBonusUsuario built most recently. It is overwritten on each
        /// insert and shared by every call on this instance.
        /// </summary>
        private VeiBonusUsuarioModel veiBonusUsuarioModel;
		public VeiBonusUsuarioModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		#region Consultas

		/// <summary>
		/// Returns the links of every bonus in the empresa, not only one bonus.
		/// </summary>
		public List<VeiBonusUsuarioModel> ObterListaVeiBonusUsuario(int empresa, IDbTransaction transaction = null)
        {
        	var sql = $@"SELECT 
						EMPRESA Empresa,
						BONUS Bonus,
						USUARIO Usuario
					FROM VEI_BONUS_USUARIO
						 WHERE EMPRESA = :empresa ";
            return DbContext.ObterLista<VeiBonusUsuarioModel>(sql, new { empresa = empresa }, transaction);
        }

		public VeiBonusUsuarioModel ObterRegistroVeiBonusUsuario(VeiBonusUsuarioBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql =
				$@"SELECT 
						EMPRESA Empresa,
						BONUS Bonus,
						USUARIO Usuario
					FROM VEI_BONUS_USUARIO 
					WHERE 
						EMPRESA = :Empresa
					AND BONUS = :Bonus
					AND USUARIO = :Usuario";

            return DbContext.Obter<VeiBonusUsuarioModel>(sql, identificadorRegistro, transaction);
		}

		/// <summary>
		/// The join to GER_USUARIO matches on USUARIO alone to add the login. A link whose user has
		/// no GER_USUARIO row is omitted.
		/// </summary>
		public List<VeiBonusUsuarioResultModel> ObterUsuarioEmpresaBonus(int empresa, int bonus, IDbTransaction transaction = null)
        {
        	var sql = $@"SELECT 
						VBU.EMPRESA Empresa,
						VBU.BONUS Bonus,
						VBU.USUARIO Usuario,
                        GU.LOGIN Login
					FROM VEI_BONUS_USUARIO VBU
                    INNER JOIN GER_USUARIO GU ON (VBU.USUARIO = GU.USUARIO)
					WHERE 
						VBU.EMPRESA = :empresa
					    AND VBU.BONUS = :bonus";
            return DbContext.ObterLista<VeiBonusUsuarioResultModel>(sql, new { empresa = empresa, bonus = bonus }, transaction);
        }

		#endregion Consultas

		#region Atualizações

        /// <summary>
        /// ListaUsuarios is a comma-separated list, and only the text before the first ';' of each
        /// entry is used as the user code. Example: "12;x,15;y" inserts users 12 and 15. A blank or
        /// null list only deletes the links and still commits, returning "Nenhum Usuario Inserido".
        /// </summary>
        public string SalvarBonusUsuario(VeiRequestInsereUsuariosModel request)
        {
            string lcRetorno = "Nenhum Usuario Inserido";
            string SQL = $@"DELETE FROM VEI_BONUS_USUARIO
                                        WHERE EMPRESA = :Empresa 
                                              AND BONUS = :Bonus";
            var trans = DbContext.BeginTrasaction();
            try
            {
                // Deleting first makes the request the complete new set, because links absent from
                // the list no longer remain.
                DbContext.Execute(SQL, new { Empresa = request.Empresa, Bonus = request.Bonus }, trans);
                if (!string.IsNullOrWhiteSpace(request.ListaUsuarios))
                {
                    foreach (string lcValue in request.ListaUsuarios.Split(','))
                    {
                        string[] liValorCampo = lcValue.Split(';');
                        // Each entry gets a fresh model, with empresa and bonus taken from the
                        // request.
                        veiBonusUsuarioModel =  new VeiBonusUsuarioModel { Empresa = request.Empresa, Bonus = request.Bonus, Usuario = liValorCampo[0].ToInt() };
                        CriaRegistroVeiBonusUsuario(veiBonusUsuarioModel, trans);
                    }
                    lcRetorno = "Usuarios Inseridos OK";
                }
                // The commit comes only after every insert, so the delete and all inserts take
                // effect together.
                DbContext.CommitTransaction(trans);
                return lcRetorno;
            }
            catch(Exception)
            {
                // Any failure, including a failed conversion or insert, also undoes the delete.
                // The bare throw then preserves the original exception.
                DbContext.RollbackTransaction(trans);
                throw;
            }
        }

		/// <summary>
		/// The returned message depends only on whether Execute reports more than zero affected
		/// rows.
		/// </summary>
		public string CriaRegistroVeiBonusUsuario(VeiBonusUsuarioModel registro, IDbTransaction transaction = null)
		{
			var sql =
				$@"INSERT INTO VEI_BONUS_USUARIO (
					EMPRESA,
					BONUS,
					USUARIO)
					VALUES (
					:Empresa,
					:Bonus,
					:Usuario)";

			if (DbContext.Execute(sql, registro, transaction) > 0)
				return "Registro gravado com sucesso";
			else
				return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// The row is found by the Original* values, which lets the key columns themselves be
		/// changed. The update model is the one parameter object carrying both sets of values.
		/// </summary>
		public string AlteraRegistroVeiBonusUsuario(VeiBonusUsuarioModel registro, VeiBonusUsuarioBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql =
				$@"UPDATE VEI_BONUS_USUARIO SET 
						EMPRESA = :Empresa,
						BONUS = :Bonus,
						USUARIO = :Usuario
					WHERE
						EMPRESA = :OriginalEmpresa
					AND BONUS = :OriginalBonus
					AND USUARIO = :OriginalUsuario";
			try
			{
				if (DbContext.Execute(sql, new VeiBonusUsuarioUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";
				else
					return "Nenhum registro foi atualizado";
			} catch(Exception e) {
				// The message, with the database error text appended, is rethrown with code 412.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_BONUS_USUARIO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(),"",null,412,"");
			}
		}

		/// <summary>
		/// Deletes a single link identified by the full empresa, bonus and user key. The message
		/// includes the deleted row count.
		/// </summary>
		public string ExcluiRegistroVeiBonusUsuario(int Empresa, int Bonus, int Usuario, IDbTransaction transaction = null)
		{
			var sql =
				$@"DELETE FROM VEI_BONUS_USUARIO WHERE EMPRESA = :Empresa
					AND BONUS = :Bonus
					AND USUARIO = :Usuario";
			try
			{
				var laRetorno = DbContext.Execute(sql, new VeiBonusUsuarioModel{ Empresa = Empresa, Bonus = Bonus, Usuario = Usuario}, transaction);
				if (laRetorno > 0)
					return $"{laRetorno} registro(s) excluído(s) com sucesso";
				else
					return "Nenhum registro foi excluído.";
			} catch(Exception e) {
				throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_BONUS_USUARIO'." + e.ToString(),null,412,"");
			}
		}

		#endregion Atualizações
	}
}
