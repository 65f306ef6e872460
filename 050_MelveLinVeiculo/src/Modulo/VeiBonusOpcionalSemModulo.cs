using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Enumerations;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Veiculo.Modulo
{
	/// <summary>
	/// Modulo VeiBonusOpcionalSem.
	/// </summary>
	public class VeiBonusOpcionalSemModulo : BaseModulo
	{
		#region Construtores
		/// <summary>
		/// Inicializa uma nova instância da classe <see cref="VeiBonusOpcionalSemModulo" />.
		/// </summary>
		public VeiBonusOpcionalSemModulo()
			: this(null)
		{ }

		/// <summary>
		/// Inicializa uma nova instância da classe <see cref="VeiBonusOpcionalSemModulo" />.
		/// </summary>
		/// <param name="dbContext">Instância de dbContext para realizar a conexão</param>
		public VeiBonusOpcionalSemModulo(IMelveLinDbContext dbContext)
			: base(dbContext)
		{ }

		#endregion

		#region Métodos customizados
		
		#region Métodos passados do banco para o MelveLin
		///  <summary>
		/// Busca os opcionais "sem" do bônus para a empresa e o modelo informados.
		/// </summary>
		public List<IDictionary<string,object>> SQL_BuscaOpcionais_VeiBonusOpcionalSem (
		string pfModelo, 		int pfEmpresa, 		int pfBonus		) {
		
			// Same filter as the covered-items query, but on the excluded-items table. Callers
			// read columns by name from the dictionaries.
			string sql = @"
   select *
    from VEI_BONUS_OPCIONAL_SEM 
   where EMPRESA = :pfEmpresa
    and BONUS = :pfBonus
    and MODELO = :pfModelo";

			// Runs outside any transaction because none is passed.
			var registros = DbContext.ToListDictionary(sql, new { pfEmpresa = pfEmpresa, pfBonus = pfBonus, pfModelo = pfModelo });

			return registros;
		}
		#endregion

		/// <summary>
		/// Obtém lista com todos os registros com base no identificador da tabela.
		/// </summary>
		/// <param name="transaction">Transação para ser utilizada na conexão (Não obrigatório).</param>
		/// <param name="empresa">Empresa</param>
		/// <param name="bonus">Bonus</param>
		/// <param name="modelo">Modelo</param>
		/// <returns>Dados da consulta</returns>
		public List<VeiResultInsereOpcionaisSemModel> ObterListaBonusSemOpcionais(int empresa, int bonus, string modelo, IDbTransaction transaction = default) {
			// Both joins are inner joins. Excluded items with no catalog row, or no entry for this
			// company and model, are omitted. ReturnSelSemOpcionais depends on this list.
			string sql = @"select VBO.EMPRESA Empresa,
                               VBO.BONUS Bonus,
                               VBO.MODELO Modelo,
                               VBO.OPCIONAL Opcional,
                               VO.DES_OPCIONAL DesOpcional,
                               VOM.OPCIONAL_PUB OpcionalPub
                                   FROM VEI_BONUS_OPCIONAL_SEM VBO
                               INNER join VEI_OPCIONAL VO on (VO.OPCIONAL = VBO.OPCIONAL)
                               INNER JOIN VEI_OPCIONAL_MODELO VOM ON(vom.EMPRESA = VBO.EMPRESA AND vom.MODELO = VBO.MODELO AND vom.OPCIONAL = VBO.OPCIONAL)
                               WHERE VBO.EMPRESA = :empresa 
                                     AND VBO.BONUS =  :bonus
                                     AND VBO.MODELO =  :modelo";

			// Joins only on the company, model and item columns. This means VEI_OPCIONAL is
			// assumed to hold at most one row per item, or rows would repeat.
			var registros = DbContext.ObterLista<VeiResultInsereOpcionaisSemModel>(sql, new { empresa = empresa, bonus = bonus, modelo = modelo }, transaction);
			
			return registros;
		}

		/// <summary>
		/// Obtém lista com todos os registros com base no identificador da tabela.
		/// </summary>
		/// <param name="transaction">Transação para ser utilizada na conexão (Não obrigatório).</param>
		/// <param name="empresa">Empresa</param>
		/// <returns>Dados da consulta</returns>
		public List<VeiBonusOpcionalSemModel> ObterListaVeiBonusOpcionalSem(int empresa, IDbTransaction transaction = default) {
			// Returns all excluded items of every bonus and model of the company.
			string sql = @"SELECT 
						EMPRESA Empresa,
						BONUS Bonus,
						MODELO Modelo,
						OPCIONAL Opcional
					FROM VEI_BONUS_OPCIONAL_SEM
						 WHERE EMPRESA = :empresa ";

			// Aliases must match the property names of the model for mapping.
			var registro = DbContext.ObterLista<VeiBonusOpcionalSemModel>(sql, new { empresa = empresa }, transaction);
			
			return registro;
		}

		/// <summary>
		/// Obtém um registro com base no identificador da tabela.
		/// </summary>
		/// <param name="transaction">Transação para ser utilizada na conexão (Não obrigatório).</param>
		/// <param name="identificadorRegistro">Parâmetros do Identificador</param>
		/// <returns>Dados da consulta</returns>
		public VeiBonusOpcionalSemModel ObterRegistroVeiBonusOpcionalSem(VeiBonusOpcionalSemBaseModel identificadorRegistro, IDbTransaction transaction = default)
		{
			// Matches the full four-column key, so at most one row comes back.
			string sql = @"SELECT 
						EMPRESA Empresa,
						BONUS Bonus,
						MODELO Modelo,
						OPCIONAL Opcional
					FROM VEI_BONUS_OPCIONAL_SEM 
					WHERE 
						EMPRESA = :Empresa
					AND BONUS = :Bonus
					AND MODELO = :Modelo
					AND OPCIONAL = :Opcional";

			// The identifier's property names must equal the SQL parameter names.
			var registro = DbContext.Obter<VeiBonusOpcionalSemModel>(sql, identificadorRegistro, transaction);

			return registro;
		}

		/// <summary>
		/// Cria o registro com base nas informações passadas.
		/// </summary>
		/// <param name="transaction">Transação para ser utilizada na conexão (Não obrigatório).</param>
		/// <param name="registro">Parâmetros do registro a ser criado</param>
		/// <returns>Retorna uma mensagem.</returns>
		public string CriaRegistroVeiBonusOpcionalSem(VeiBonusOpcionalSemModel registro, IDbTransaction transaction = default)
		{
			// Inserts one excluded item for one company, bonus and model.
			string sql = @"INSERT INTO VEI_BONUS_OPCIONAL_SEM (
					EMPRESA,
					BONUS,
					MODELO,
					OPCIONAL)
					VALUES (
					:Empresa,
					:Bonus,
					:Modelo,
					:Opcional)";

			// A zero row count is returned as a message, not raised.
			if(DbContext.Execute(sql, registro, transaction,true) > 0)
			{
				return "Registro gravado com sucesso";
			}

			return "Nenhum registro foi gravado";
		}
		
		/// <summary>
		/// Altera o registro com base nas informações passadas.
		/// </summary>
		/// <param name="transaction">Transação para ser utilizada na conexão (Não obrigatório).</param>
		/// <param name="registro">Parâmetros do registro a ser alterado</param>
		/// <param name="identificadorRegistro">Parâmetros do identificador</param>
		/// <returns>Retorna uma mensagem.</returns>
		public string AlteraRegistroVeiBonusOpcionalSem(VeiBonusOpcionalSemModel registro, VeiBonusOpcionalSemBaseModel identificadorRegistro, IDbTransaction transaction = default)
		{
			// Key columns can be rewritten. The original key in the WHERE clause finds the row to
			// change.
			string sql = @"UPDATE VEI_BONUS_OPCIONAL_SEM SET 
						EMPRESA = :Empresa,
						BONUS = :Bonus,
						MODELO = :Modelo,
						OPCIONAL = :Opcional
					WHERE
						EMPRESA = :OriginalEmpresa
					AND BONUS = :OriginalBonus
					AND MODELO = :OriginalModelo
					AND OPCIONAL = :OriginalOpcional";
			try
			{
				// The update model pairs the new values with the original key values named
				// Original*.
				if(DbContext.Execute(sql, new VeiBonusOpcionalSemUpdateModel(registro, identificadorRegistro), transaction,true) > 0)
				{
					return "Registro atualizado com sucesso";
				}

				// No row with the original key means nothing changed, and no exception is raised.
				return "Nenhum registro foi atualizado";
			}
			catch(Exception ex)
			{
				// Wraps any database error, such as a foreign key violation, in this exception
				// type.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_BONUS_OPCIONAL_SEM'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
			}
		}
		
		/// <summary>
		/// Exclui o registro com base nas informações passadas.
		/// </summary>
		/// <param name="transaction">Transação para ser utilizada na conexão (Não obrigatório).</param>
		/// <param name="Empresa">Parâmetros do Empresa</param>
		/// <param name="Bonus">Parâmetros do Bonus</param>
		/// <param name="Modelo">Parâmetros do Modelo</param>
		/// <param name="Opcional">Parâmetros do Opcional</param>
		/// <returns>Retorna uma mensagem.</returns>
		public string ExcluiRegistroVeiBonusOpcionalSem(int Empresa, int Bonus, string Modelo, int Opcional, IDbTransaction transaction = default)
		{
			string sql = @"DELETE FROM VEI_BONUS_OPCIONAL_SEM WHERE EMPRESA = :Empresa
					AND BONUS = :Bonus
					AND MODELO = :Modelo
					AND OPCIONAL = :Opcional";
			try
			{
				// All four key fields are set because the WHERE clause uses all four.
				var rows = DbContext.Execute(sql, new VeiBonusOpcionalSemModel{Empresa = Empresa, Bonus = Bonus, Modelo = Modelo, Opcional = Opcional}, transaction,true);
				if(rows > 0)
				{
					// The message carries the deleted row count.
					return rows + " registro(s) excluído(s) com sucesso";
				} 

				return "Nenhum registro foi excluído.";
			}
			catch(Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_BONUS_OPCIONAL_SEM'."  + ex.ToString());
			}
		}

		/// <summary>
		/// Exclui os registros da empresa e do bônus informados.
		/// </summary>
		/// <param name="transaction">Transação para ser utilizada na conexão (Não obrigatório).</param>
		/// <param name="Empresa">Parâmetros do Empresa</param>
		/// <param name="Bonus">Parâmetros do Bonus</param>
		/// <returns>Retorna uma mensagem.</returns>
		public string ExcluiRegistroEmpresaBonusOpcionalSem(int Empresa, int Bonus, IDbTransaction transaction = default)
		{
			// Removes the bonus's excluded items for all models of the company.
			string sql = @"DELETE FROM VEI_BONUS_OPCIONAL_SEM WHERE EMPRESA = :Empresa
					AND BONUS = :Bonus";
			try
			{
				// Modelo and Opcional stay unset, and the SQL does not use them.
				var rows = DbContext.Execute(sql, new VeiBonusOpcionalSemModel{Empresa = Empresa, Bonus = Bonus}, transaction,true);
				if(rows > 0)
				{
					return rows + " registro(s) excluído(s) com sucesso";
				} 

				return "Nenhum registro foi excluído.";
			}
			catch(Exception ex)
			{
				// Failures are wrapped in this exception type.
				throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_BONUS_OPCIONAL_SEM'."  + ex.ToString());
			}
		}
		#endregion
	}
}
