/*
 * Reads and writes rows of SCA_CAD_SKILLCODE through the inherited DbContext, and builds a
 * selection component for choosing a skill code. Queries fill their ":Name" parameters from
 * same-named properties of the object passed in. An optional IDbTransaction is passed on to
 * DbContext, so a call can join a transaction the caller opened. Inserts get their id from the
 * FuncoesGerais helper before running. The selection method sets up a SelRegistro, runs it, and
 * returns it for the caller to read.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaCadSkillcodeModulo : BaseModulo
	{
		/// <summary>
		/// Holds the helper used only by the insert method to get the base for a new id.
		/// </summary>
		private readonly FuncoesGerais funcoes = new FuncoesGerais();

		public ScaCadSkillcodeModulo() : this(null)
		{
		}

		public ScaCadSkillcodeModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		/// Retorna todos os registros da tabela SCA_CAD_SKILLCODE
		/// </summary>
		public List<ScaCadSkillcodeModel> ObterListaScaCadSkillcode(IDbTransaction transaction = null)
		{
			string comando = @"SELECT ID_SKILLCODE IdSkillcode,
					COD_SKILLCODE CodSkillcode,
					DESCRICAO Descricao,
					SITUACAO Situacao,
					DTA_INATIVACAO DtaInativacao FROM SCA_CAD_SKILLCODE ";

			// No parameters and no WHERE, so every skill code comes back, active or not.
			return DbContext.ObterLista<ScaCadSkillcodeModel>(comando, new { }, transaction);
		}

		/// <summary>
		/// Retorna um único registro da tabela SCA_CAD_SKILLCODE pela chave primária
		/// </summary>
		public ScaCadSkillcodeModel ObterRegistroScaCadSkillcode(ScaCadSkillcodeBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string comando = @"SELECT ID_SKILLCODE IdSkillcode,
					COD_SKILLCODE CodSkillcode,
					DESCRICAO Descricao,
					SITUACAO Situacao,
					DTA_INATIVACAO DtaInativacao FROM SCA_CAD_SKILLCODE WHERE ID_SKILLCODE = :IdSkillcode";

			// :IdSkillcode is filled from the IdSkillcode property of identificadorRegistro.
			return DbContext.Obter<ScaCadSkillcodeModel>(comando, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Retorna o campo Identificador para ser usado na inclusão do item.
		/// </summary>
		public int ObterIdSkillcode(string codSkillcode, IDbTransaction transaction = null)
		{
			string comando = @"SELECT ID_SKILLCODE IdSkillcode
                          FROM SCA_CAD_SKILLCODE 
                         WHERE COD_SKILLCODE = :codSkillcode";

			// The anonymous property codSkillcode matches :codSkillcode and carries the code into
			// the lookup.
			return DbContext.ExecuteScalar<int>(comando, new { codSkillcode }, transaction);
		}

		/// <summary>
		/// Cria um novo registro na tabela SCA_CAD_SKILLCODE
		/// </summary>
		public string CriaRegistroScaCadSkillcode(ScaCadSkillcodeModel registro, IDbTransaction transaction = null)
		{
			string comando = @"INSERT INTO SCA_CAD_SKILLCODE (ID_SKILLCODE,
					COD_SKILLCODE,
					DESCRICAO,
					SITUACAO,
					DTA_INATIVACAO) VALUES (:IdSkillcode,
					:CodSkillcode,
					:Descricao,
					:Situacao,
					:DtaInativacao)";

			// The table and the COD_SKILLCODE column are passed to BuscaProximoNumero. Its result
			// plus one is stored in IdSkillcode before Execute, so the insert picks it up.
			registro.IdSkillcode = funcoes.BuscaProximoNumero(1, 1, "SCA_CAD_SKILLCODE", "COD_SKILLCODE", 1, "", 0) +1;

			var result = DbContext.Execute(comando, registro, transaction);
			// Any positive affected-row count reports success, and zero reports that nothing was
			// written.
			if (result > 0)
			{
				return @"Registro gravado com sucesso";
			}
			return @"Nenhum registro foi gravado";
		}

		/// <summary>
		/// Altera o registro na tabela SCA_CAD_SKILLCODE
		/// </summary>
		public string AlteraRegistroScaCadSkillcode(ScaCadSkillcodeModel registro, ScaCadSkillcodeBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string comando = @"UPDATE SCA_CAD_SKILLCODE SET ID_SKILLCODE = :IdSkillcode,
					COD_SKILLCODE = :CodSkillcode,
					DESCRICAO = :Descricao,
					SITUACAO = :Situacao,
					DTA_INATIVACAO = :DtaInativacao WHERE ID_SKILLCODE = :OriginalIdSkillcode";
			try
			{
				// The row is found by :OriginalIdSkillcode, while the SET may write a different
				// ID_SKILLCODE. Both values come from the update model built from registro and
				// identificadorRegistro.
				var result = DbContext.Execute(comando, new ScaCadSkillcodeUpdateModel(registro, identificadorRegistro), transaction);
				if (result > 0)
				{
					return @"Registro atualizado com sucesso";
				}
				return @"Nenhum registro foi atualizado";
			}
			catch (System.Exception e)
			{
				// Every failure is rethrown as BeltaroException with the whole e.ToString() in the
				// message, and no inner exception is kept.
				throw new BeltaroException(@"Erro ao atualizar registro na tabela 'SCA_CAD_SKILLCODE'.Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString());
			}
		}

		/// <summary>
		/// Valida CodSkillcode
		/// </summary>
		public string PesquisaCodSkillCode(string codSkillCode, IDbTransaction transaction = null)
		{
			string comando = @"SELECT COD_SKILLCODE CodSkillCode
					FROM SCA_CAD_SKILLCODE scs 
					WHERE COD_SKILLCODE = :codSkillCode";

			// A matching row returns the code itself, which lets a caller test whether the code
			// already exists.
			return DbContext.ExecuteScalar<string>(comando, new { codSkillCode }, transaction);
		}

		/// <summary>
		/// Busca os registros de Skillcode 
		/// </summary>
		public SelRegistro SelRegistroSkillCode(BuscaSelRegistro pFiltro)
		{
			// The component shows 'Código' as the key and 'Descrição' as the description, and its
			// key is not flagged as a string. It allows a single choice and uses '.' between
			// fields and ', ' between records.
			SelRegistro fSelRegistro = new SelRegistro();
			fSelRegistro.fChaveTipoString = false;
			fSelRegistro.fCampoChave = "Código";
			fSelRegistro.fSeparadorCampo = ".";
			fSelRegistro.fSeparadorRegistro = @", ";
			fSelRegistro.fCampoDescricao = "Descrição";
			fSelRegistro.fMultiplaEscolha = false;
			// Only rows with SITUACAO = 'A' are offered, unlike the other queries in this class,
			// which read every status.
			fSelRegistro.fCommandText = @" SELECT  SCS.COD_SKILLCODE Codigo, SCS.DESCRICAO Descricao
											  FROM SCA_CAD_SKILLCODE SCS
											 WHERE SCS.SITUACAO = 'A' ";
			fSelRegistro.Colunas = new string[] { "Código", "Descrição" };
			fSelRegistro.fIndice = 0;
			// Carries the caller's existing selections over from the filter into the component.
			fSelRegistro.fSelecionados = pFiltro.Selecionados;
			// SelRegistro names the same object as fSelRegistro. execute() runs on that configured
			// object, and the same instance is returned.
			SelRegistro SelRegistro = fSelRegistro;
			SelRegistro.execute();
			return SelRegistro;
		}
	}
}
