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
	/// Modulo VeiBonusPacote.
	/// </summary>
	public class VeiBonusPacoteModulo : BaseModulo
	{
		#region Construtores
		/// <summary>
		/// Inicializa uma nova instância da classe <see cref="VeiBonusPacoteModulo" />.
		/// </summary>
		public VeiBonusPacoteModulo()
			: this(null)
		{ }

		/// <summary>
		/// Inicializa uma nova instância da classe <see cref="VeiBonusPacoteModulo" />.
		/// </summary>
		/// <param name="dbContext">Instância de dbContext para realizar a conexão</param>
		public VeiBonusPacoteModulo(IMelveLinDbContext dbContext)
			: base(dbContext)
		{ }
		#endregion

		#region Métodos customizados

		#region Métodos passados do banco para o MelveLin
		///  <summary>
		/// Busca os pacotes do bônus para a empresa informada.
		/// </summary>
		public List<IDictionary<string,object>> SQL_BuscaOpcionais_VeiBonusPacote (
		int pfEmpresa, 		int pfBonus		) {
		
			// Packages belong to a company and bonus only. There is no model filter here.
			string sql = @"
   select *
    from vei_bonus_pacote 
   where EMPRESA = :pfEmpresa
   and BONUS = :pfBonus";

			// Returns each row as a column-name dictionary.
			var registros = DbContext.ToListDictionary(sql, new { pfEmpresa = pfEmpresa, pfBonus = pfBonus });

			return registros;
		}
		#endregion

		/// <summary>
		/// Obtém lista com todos os registros com base no identificador da tabela.
		/// </summary>
		/// <param name="transaction">Transação para ser utilizada na conexão (Não obrigatório).</param>
		/// <param name="empresa">Empresa</param>
		/// <returns>Dados da consulta</returns>
		public List<VeiBonusPacoteModel> ObterListaVeiBonusPacote(int empresa, IDbTransaction transaction = default) {
			// Lists every package of every bonus for the company.
			string sql = @"SELECT 
						EMPRESA Empresa,
						BONUS Bonus,
						PACOTE Pacote
					FROM VEI_BONUS_PACOTE
						 WHERE EMPRESA = :empresa ";

			// Aliases must match the model's property names.
			var registro = DbContext.ObterLista<VeiBonusPacoteModel>(sql, new { empresa = empresa }, transaction);
			
			return registro;
		}

		/// <summary>
		/// Obtém um registro com base no identificador da tabela.
		/// </summary>
		/// <param name="transaction">Transação para ser utilizada na conexão (Não obrigatório).</param>
		/// <param name="identificadorRegistro">Parâmetros do Identificador</param>
		/// <returns>Dados da consulta</returns>
		public VeiBonusPacoteModel ObterRegistroVeiBonusPacote(VeiBonusPacoteBaseModel identificadorRegistro, IDbTransaction transaction = default)
		{
			// The key is company, bonus and package, so at most one row is returned.
			string sql = @"SELECT 
						EMPRESA Empresa,
						BONUS Bonus,
						PACOTE Pacote
					FROM VEI_BONUS_PACOTE 
					WHERE 
						EMPRESA = :Empresa
					AND BONUS = :Bonus
					AND PACOTE = :Pacote";

			// The identifier's properties must match :Empresa, :Bonus and :Pacote.
			var registro = DbContext.Obter<VeiBonusPacoteModel>(sql, identificadorRegistro, transaction);

			return registro;
		}

		/// <summary>
		/// Cria o registro com base nas informações passadas.
		/// </summary>
		/// <param name="transaction">Transação para ser utilizada na conexão (Não obrigatório).</param>
		/// <param name="registro">Parâmetros do registro a ser criado</param>
		/// <returns>Retorna uma mensagem.</returns>
		public string CriaRegistroVeiBonusPacote(VeiBonusPacoteModel registro, IDbTransaction transaction = default)
		{
			// Inserts one package link, and a zero count is reported as a message.
			string sql = @"INSERT INTO VEI_BONUS_PACOTE (
					EMPRESA,
					BONUS,
					PACOTE)
					VALUES (
					:Empresa,
					:Bonus,
					:Pacote)";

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
		public string AlteraRegistroVeiBonusPacote(VeiBonusPacoteModel registro, VeiBonusPacoteBaseModel identificadorRegistro, IDbTransaction transaction = default)
		{
			// The package key can be changed in place. The WHERE clause uses the original values.
			string sql = @"UPDATE VEI_BONUS_PACOTE SET 
						EMPRESA = :Empresa,
						BONUS = :Bonus,
						PACOTE = :Pacote
					WHERE
						EMPRESA = :OriginalEmpresa
					AND BONUS = :OriginalBonus
					AND PACOTE = :OriginalPacote";
			try
			{
				// The update model supplies the new values plus the Original* key values.
				if(DbContext.Execute(sql, new VeiBonusPacoteUpdateModel(registro, identificadorRegistro), transaction,true) > 0)
				{
					return "Registro atualizado com sucesso";
				}

				// Zero rows means the original key was not found.
				return "Nenhum registro foi atualizado";
			}
			catch(Exception ex)
			{
				// Database errors reach the caller as this exception type.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_BONUS_PACOTE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
			}
		}
		
		/// <summary>
		/// Exclui o registro com base nas informações passadas.
		/// </summary>
		/// <param name="transaction">Transação para ser utilizada na conexão (Não obrigatório).</param>
		/// <param name="Empresa">Parâmetros do Empresa</param>
		/// <param name="Bonus">Parâmetros do Bonus</param>
		/// <param name="Pacote">Parâmetros do Pacote</param>
		/// <returns>Retorna uma mensagem.</returns>
		public string ExcluiRegistroVeiBonusPacote(int Empresa, int Bonus, string Pacote, IDbTransaction transaction = default)
		{
			string sql = @"DELETE FROM VEI_BONUS_PACOTE WHERE EMPRESA = :Empresa
					AND BONUS = :Bonus
					AND PACOTE = :Pacote";
			try
			{
				// All three key fields are set for the WHERE clause.
				var rows = DbContext.Execute(sql, new VeiBonusPacoteModel{Empresa = Empresa, Bonus = Bonus, Pacote = Pacote}, transaction,true);
				if(rows > 0)
				{
					return rows + " registro(s) excluído(s) com sucesso";
				} 

				return "Nenhum registro foi excluído.";
			}
			catch(Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_BONUS_PACOTE'."  + ex.ToString());
			}
		}

		/// <summary>
		/// Exclui os registros da empresa e do bônus informados.
		/// </summary>
		/// <param name="transaction">Transação para ser utilizada na conexão (Não obrigatório).</param>
		/// <param name="Empresa">Parâmetros do Empresa</param>
		/// <param name="Bonus">Parâmetro do Bonus</param>
		/// <returns>Retorna uma mensagem.</returns>
		public string ExcluiRegistroEmpresaBonusPacote(int Empresa, int Bonus, IDbTransaction transaction = default)
		{
			string sql = @"DELETE FROM VEI_BONUS_PACOTE WHERE EMPRESA = :Empresa
					AND BONUS = :Bonus";
			try
			{
				// Pacote is left unset, and the SQL does not reference it.
				var rows = DbContext.Execute(sql, new VeiBonusPacoteModel{Empresa = Empresa, Bonus = Bonus}, transaction,true);
				if(rows > 0)
				{
					return rows + " registro(s) excluído(s) com sucesso";
				} 

				return "Nenhum registro foi excluído.";
			}
			catch(Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_BONUS_PACOTE'."  + ex.ToString());
			}
		}

		#region associado no BeltaroVeiculo
		/// <summary>
		/// Obtém os pacotes do bônus, separados por vírgula.
		/// </summary>
		/// <param name="empresa">Empresa</param>
		/// <param name="bonus">Bonus</param>
		/// <returns>Pacotes separados por vírgula, ou null se não houver</returns>
		public string ReturnSelPacotes(int empresa, int bonus)
		{
			// Null means no package was found.
			string Pacotes = null;
			// Uses the joined query, so a package with no matching VEI_PACOTE row for the company
			// is left out.
			List<VeiResultInserePacoteModel> listaPacotes = this.ObterListaBonusPacotes(empresa, bonus);
			foreach (var pacote in listaPacotes)
			{
				// Packages "A" and "B" build ",A,B", with a leading comma from the first pass.
				Pacotes = (Pacotes + "," + pacote.Pacote);
			}

			if (Pacotes != null)
			{
				// Strips the leading comma, giving "A,B". An empty list returns null.
				Pacotes = Pacotes.Remove(0,1);
			}

			return Pacotes;
		}

		/// <summary>
		/// Obtém lista com todos os registros com base no identificador da tabela.
		/// </summary>
		/// <param name="transaction">Transação para ser utilizada na conexão (Não obrigatório).</param>
		/// <param name="empresa">Empresa</param>
		/// <param name="bonus">Bonus</param>
		/// <returns>Dados da consulta</returns>
		public List<VeiResultInserePacoteModel> ObterListaBonusPacotes(int empresa, int bonus, IDbTransaction transaction = default) {
			// The inner join matches the package on company as well, so a package defined only for
			// another company is excluded.
			string sql = @"SELECT VBP.EMPRESA Empresa, 
                                        VBP.BONUS Bonus, 
                                        VBP.PACOTE Pacote,
                                        VP.DES_PACOTE DesPacote
                                            FROM VEI_BONUS_PACOTE VBP      
                                            INNER JOIN VEI_PACOTE VP ON (VBP.EMPRESA = VP.EMPRESA AND VBP.PACOTE = VP.PACOTE)
                                        WHERE VBP.EMPRESA = :empresa 
                                            AND VBP.BONUS =  :bonus";

			var registros = DbContext.ObterLista<VeiResultInserePacoteModel>(sql, new { empresa = empresa, bonus = bonus }, transaction);
			
			return registros;
		}
		#endregion

		#endregion
	}
}
