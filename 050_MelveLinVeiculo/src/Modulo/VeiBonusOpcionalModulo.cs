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
	/// Modulo VeiBonusOpcional.
	/// </summary>
	public class VeiBonusOpcionalModulo : BaseModulo
	{
		#region Construtores
		/// <summary>
		/// Inicializa uma nova instância da classe <see cref="VeiBonusOpcionalModulo" />.
		/// </summary>
		public VeiBonusOpcionalModulo()
			: this(null)
		{ }

		/// <summary>
		/// Inicializa uma nova instância da classe <see cref="VeiBonusOpcionalModulo" />.
		/// </summary>
		/// <param name="dbContext">Instância de dbContext para realizar a conexão</param>
		public VeiBonusOpcionalModulo(IMelveLinDbContext dbContext)
			: base(dbContext)
		{ }

		#endregion

		/// <summary>
		/// Modulo VeiBonusOpcionalSem.
		/// </summary>
		private readonly VeiBonusOpcionalSemModulo veiBonusOpcionalSem = new VeiBonusOpcionalSemModulo();

		#region Métodos customizados
		
		#region Métodos passados do banco para o MelveLin
		///  <summary>
		/// Busca os opcionais do bônus para a empresa e o modelo informados.
		/// </summary>
		public List<IDictionary<string,object>> SQL_BuscaOpcionais_VeiBonusOpcional (
		string pfModelo, 		int pfEmpresa, 		int pfBonus		) {
		
			// Matches on company, bonus and model together, so an item registered for one model
			// never appears for another model under the same bonus. Parameters are bound by name
			// through the ":" prefix, so the anonymous object's property names must match them
			// exactly.
			string sql = @"
   select *
    from vei_bonus_opcional 
   where EMPRESA = :pfEmpresa
    and BONUS = :pfBonus
    and MODELO = :pfModelo";

			// Returns every column as a name-to-value dictionary, so callers read by column name
			// and see any column added to the table.
			var registros = DbContext.ToListDictionary(sql, new { pfEmpresa = pfEmpresa, pfBonus = pfBonus, pfModelo = pfModelo });

			return registros;
		}
		#endregion
		/// <summary>
		/// Obtém lista com todos os registros com base no identificador da tabela.
		/// </summary>
		/// <param name="transaction">Transação para ser utilizada na conexão (Não obrigatório).</param>
		/// <param name="empresa">Empresa</param>
		/// <returns>Dados da consulta</returns>
		public List<VeiBonusOpcionalModel> ObterListaVeiBonusOpcional(int empresa, IDbTransaction transaction = default) {
			// Column aliases map each column onto a property of the model of the same name.
			// Renaming an alias leaves that property at its default.
			string sql = @"SELECT 
						EMPRESA Empresa,
						BONUS Bonus,
						MODELO Modelo,
						OPCIONAL Opcional
					FROM VEI_BONUS_OPCIONAL
						 WHERE EMPRESA = :empresa ";

			// Returns every item of every bonus and model for the company.
			var registro = DbContext.ObterLista<VeiBonusOpcionalModel>(sql, new { empresa = empresa }, transaction);
			
			return registro;
		}

		/// <summary>
		/// Obtém lista com todos os registros com base no identificador da tabela.
		/// </summary>
		/// <param name="transaction">Transação para ser utilizada na conexão (Não obrigatório).</param>
		/// <param name="empresa">Empresa</param>
		/// <param name="bonus">Bonus</param>
		/// <param name="modelo">Modelo</param>
		/// <returns>Dados da consulta</returns>
		public List<VeiResultInsereOpcionaisModel> ObterListaBonusOpcionais(int empresa, int bonus, string modelo, IDbTransaction transaction = default) {
			// Both joins are inner joins. An item with no description row in VEI_OPCIONAL, or no
			// entry for this company and model in VEI_OPCIONAL_MODELO, is left out, so this can
			// return fewer rows than the table holds.
			string sql = @"select VBO.EMPRESA Empresa,
                               VBO.BONUS Bonus,
                               VBO.MODELO Modelo,
                               VBO.OPCIONAL Opcional,
                               VO.DES_OPCIONAL DesOpcional,
                               VOM.OPCIONAL_PUB OpcionalPub
                                   FROM VEI_BONUS_OPCIONAL VBO
                               INNER join VEI_OPCIONAL VO on (VO.OPCIONAL = VBO.OPCIONAL)
                               INNER JOIN VEI_OPCIONAL_MODELO VOM ON(vom.EMPRESA = VBO.EMPRESA AND vom.MODELO = VBO.MODELO AND vom.OPCIONAL = VBO.OPCIONAL)
                               WHERE VBO.EMPRESA = :empresa 
                                     AND VBO.BONUS =  :bonus
                                     AND VBO.MODELO =  :modelo";

			// Runs inside the caller's transaction when one is given, so rows written earlier in
			// it are visible here.
			var registros = DbContext.ObterLista<VeiResultInsereOpcionaisModel>(sql, new { empresa = empresa, bonus = bonus, modelo = modelo }, transaction);
			
			return registros;
		}

		/// <summary>
		/// Obtém um registro com base no identificador da tabela.
		/// </summary>
		/// <param name="transaction">Transação para ser utilizada na conexão (Não obrigatório).</param>
		/// <param name="identificadorRegistro">Parâmetros do Identificador</param>
		/// <returns>Dados da consulta</returns>
		public VeiBonusOpcionalModel ObterRegistroVeiBonusOpcional(VeiBonusOpcionalBaseModel identificadorRegistro, IDbTransaction transaction = default)
		{
			// All four key columns are matched, so at most one row identifies the record.
			string sql = @"SELECT 
						EMPRESA Empresa,
						BONUS Bonus,
						MODELO Modelo,
						OPCIONAL Opcional
					FROM VEI_BONUS_OPCIONAL 
					WHERE 
						EMPRESA = :Empresa
					AND BONUS = :Bonus
					AND MODELO = :Modelo
					AND OPCIONAL = :Opcional";

			// The identifier's property names must match the :Empresa, :Bonus, :Modelo and
			// :Opcional parameters.
			var registro = DbContext.Obter<VeiBonusOpcionalModel>(sql, identificadorRegistro, transaction);

			return registro;
		}

		/// <summary>
		/// Cria o registro com base nas informações passadas.
		/// </summary>
		/// <param name="transaction">Transação para ser utilizada na conexão (Não obrigatório).</param>
		/// <param name="registro">Parâmetros do registro a ser criado</param>
		/// <returns>Retorna uma mensagem.</returns>
		public string CriaRegistroVeiBonusOpcional(VeiBonusOpcionalModel registro, IDbTransaction transaction = default)
		{
			// Inserts exactly one row. A row count of zero is reported as a message, not as an
			// exception.
			string sql = @"INSERT INTO VEI_BONUS_OPCIONAL (
					EMPRESA,
					BONUS,
					MODELO,
					OPCIONAL)
					VALUES (
					:Empresa,
					:Bonus,
					:Modelo,
					:Opcional)";

			// Callers must check the returned text to tell success from no write.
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
		public string AlteraRegistroVeiBonusOpcional(VeiBonusOpcionalModel registro, VeiBonusOpcionalBaseModel identificadorRegistro, IDbTransaction transaction = default)
		{
			// The SET clause may change key columns as well. The WHERE clause uses the original
			// key, so a record can be moved to another bonus, model or item in place.
			string sql = @"UPDATE VEI_BONUS_OPCIONAL SET 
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
				// The update model carries the new values and, as Original*, the key taken from
				// the identifier. Both sets of names must match the SQL parameters.
				if(DbContext.Execute(sql, new VeiBonusOpcionalUpdateModel(registro, identificadorRegistro), transaction,true) > 0)
				{
					return "Registro atualizado com sucesso";
				}

				// Zero rows means no record had the original key. This is not treated as an error.
				return "Nenhum registro foi atualizado";
			}
			catch(Exception ex)
			{
				// Any database failure, such as a foreign key conflict, reaches the caller as this
				// exception type.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_BONUS_OPCIONAL'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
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
		public string ExcluiRegistroVeiBonusOpcional(int Empresa, int Bonus, string Modelo, int Opcional, IDbTransaction transaction = default)
		{
			string sql = @"DELETE FROM VEI_BONUS_OPCIONAL WHERE EMPRESA = :Empresa
					AND BONUS = :Bonus
					AND MODELO = :Modelo
					AND OPCIONAL = :Opcional";
			try
			{
				// Only the four key properties are set, and all four are used by the WHERE clause.
				var rows = DbContext.Execute(sql, new VeiBonusOpcionalModel{Empresa = Empresa, Bonus = Bonus, Modelo = Modelo, Opcional = Opcional}, transaction,true);
				if(rows > 0)
				{
					// The message includes the number of deleted rows, for example "1 registro(s)
					// excluído(s) com sucesso".
					return rows + " registro(s) excluído(s) com sucesso";
				} 

				return "Nenhum registro foi excluído.";
			}
			catch(Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_BONUS_OPCIONAL'."  + ex.ToString());
			}
		}

		/// <summary>
		/// Exclui os registros da empresa e do bônus informados.
		/// </summary>
		/// <param name="transaction">Transação para ser utilizada na conexão (Não obrigatório).</param>
		/// <param name="Empresa">Parâmetros do Empresa</param>
		/// <param name="Bonus">Parâmetro do Bonus</param>
		/// <returns>Retorna uma mensagem.</returns>
		public string ExcluiRegistroEmpresaBonusOpcional(int Empresa, int Bonus, IDbTransaction transaction = default)
		{
			// Deletes the bonus's items for every model of the company, not just one model.
			string sql = @"DELETE FROM VEI_BONUS_OPCIONAL WHERE EMPRESA = :Empresa
					AND BONUS = :Bonus";
			try
			{
				// Modelo and Opcional are left unset, and the SQL does not reference them.
				var rows = DbContext.Execute(sql, new VeiBonusOpcionalModel{Empresa = Empresa, Bonus = Bonus}, transaction,true);
				if(rows > 0)
				{
					return rows + " registro(s) excluído(s) com sucesso";
				} 

				return "Nenhum registro foi excluído.";
			}
			catch(Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_BONUS_OPCIONAL'."  + ex.ToString());
			}
		}

		#region associado no BeltaroVeiculo
		/// <summary>
		/// Obtém os opcionais "sem" do bônus, separados por vírgula.
		/// </summary>
		/// <param name="empresa">Empresa</param>
		/// <param name="bonus">Bonus</param>
		/// <param name="modelo">Modelo</param>
		/// <returns>Opcionais separados por vírgula, ou null se não houver</returns>
		public string ReturnSelSemOpcionais(int empresa, int bonus, string modelo)
		{
			// Null means no item was found. The null check further down depends on this starting
			// value.
			string OpcionaisSem = null;
			// Reads through the companion module, which holds the items excluded from the bonus.
			List<VeiResultInsereOpcionaisSemModel> listaOpcionaisSem = this.veiBonusOpcionalSem.ObterListaBonusSemOpcionais(empresa, bonus, modelo);
			foreach (var opcionalSem in listaOpcionaisSem)
			{
				// Adding a null string contributes nothing, so the first pass yields a leading
				// comma. Items 3 and 7 build ",3,7".
				OpcionaisSem = (OpcionaisSem + "," + opcionalSem.Opcional);
			}

			if (OpcionaisSem != null)
			{
				// Drops the leading comma, so ",3,7" becomes "3,7". Skipped when the list was
				// empty, and null is returned instead of an empty string.
				OpcionaisSem = OpcionaisSem.Remove(0,1);
			}

			return OpcionaisSem;
		}

		/// <summary>
		/// Obtém os opcionais do bônus, separados por vírgula.
		/// </summary>
		/// <param name="empresa">Empresa</param>
		/// <param name="bonus">Bonus</param>
		/// <param name="modelo">Modelo</param>
		/// <returns>Opcionais separados por vírgula, ou null se não houver</returns>
		public string ReturnSelOpcionais(int empresa, int bonus, string modelo)
		{
			string Opcionais = null;
			// Shares the inner joins of ObterListaBonusOpcionais, so items without catalog or
			// model entries are missing from the text.
			List<VeiResultInsereOpcionaisModel> listaOpcionaisSem = this.ObterListaBonusOpcionais(empresa, bonus, modelo);
			foreach (var opcional in listaOpcionaisSem)
			{
				// Builds ",3,7" from items 3 and 7, the same way as ReturnSelSemOpcionais.
				Opcionais = (Opcionais + "," + opcional.Opcional);
			}

			if (Opcionais != null)
			{
				// Removes the leading comma. An empty list returns null, not "".
				Opcionais = Opcionais.Remove(0,1);
			}

			return Opcionais;			
		}
		#endregion
		
		#endregion
	}
}
