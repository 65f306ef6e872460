using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using Interfaces = MelveLin.Infra.Interfaces;

namespace MelveLin.Financeiro.Modulos;

/// <summary>
/// Módulo de obtenção de dados da tabela FIN_BANCO_OCORRENCIA.
/// </summary>
public class FinBancoOcorrenciaModulo : BaseModulo
{
	#region Constantes
	private const string NENHUM_PARAMETRO_INFORMADO = "Nenhum parâmetro informado.";
	private const string EMPRESA_NAO_INFORMADA = "Empresa não informada.";
	private const string REVENDA_NAO_INFORMADA = "Revenda não informada.";
	private const string BANCO_NAO_INFORMADO = "Banco não informado.";
	private const string OCORRENCIA_NAO_INFORMADA = "Ocorrência não informada.";
	private const string MOTIVO_NAO_INFORMADO = "Motivo não informado.";
	private const string TIPO_DE_ACAO_NAO_INFORMADA = "Tipo de ação não informada.";
	private const string TIPO_DE_COBRANCA_NAO_INFORMADO = "Tipo de cobrança não informado.";
	private const string DEPARTAMENTO_NAO_INFORMADO = "Departamento não informado.";
	private const string ORIGEM_NAO_INFORMADA = "Origem não informada.";
	private const string QTD_DIAS_VENCIMENTO_NAO_INFORMADA = "Quantidade de dias para vencimento não informada.";
	private const string OCORRENCIA_JA_INFORMADA = "Ocorrência já existente.";
	private const string OCORRENCIA_DIVERGENTE = "Não é possível modificar outra ocorrência.";
	#endregion Constantes

	#region Variaveis
	/// <summary>
	/// Validation messages collected during a call; they are cleared by VerificaValidacoes before it
	/// throws, so a message from one call is not carried into the next call of the same instance.
	/// </summary>
	private readonly List<string> _validacoes = new List<string>();
	private readonly FuncoesGerais _funcoesGerais = new();
	#endregion Variaveis

	#region Construtores
	/// <summary>
	/// Módulo de obtenção de dados da tabela FIN_BANCO_OCORRENCIA.
	/// </summary>
	public FinBancoOcorrenciaModulo() : this(null) { }

	/// <summary>
	/// Módulo de obtenção de dados da tabela FIN_BANCO_OCORRENCIA.
	/// </summary>
	/// <param name="dbContext">Context manager do Dapper para utilizar no modulo.</param>
	public FinBancoOcorrenciaModulo(Interfaces.IMelveLinDbContext dbContext) : base(dbContext) { }
	#endregion Construtores

	#region Métodos


	#region Verifica validações
	/// <summary>
	/// Realiza a verificação de validações para montar um objeto de exceção de erros.
	/// </summary>
	private void VerificaValidacoes()
	{
		if (_validacoes.Any())
		{
			// Every collected message is joined one per line into a single exception, so the
			// caller sees all input problems at once instead of only the first.
			var mensagem = string.Join(Environment.NewLine, _validacoes);
			_validacoes.Clear();
			throw new ExceptionManager.BeltaroParametrosRequestInvalidos(mensagem);
		}
	}
	#endregion Verifica validações

	/// <summary>
	/// Obtém a lista de registros da tabela Fin_Banco_Ocorrencia.
	/// </summary>
	/// <exception cref="BeltaroParametrosRequestInvalidos">Retorna um erro com os problemas de validação que foram encontrados, caso algum parâmetro esteja com o valor fora do padrão ideal.</exception>
	public List<FinBancoOcorrenciaSelecaoResponse> ObterListaFinBancoOcorrencia(int empresa, int revenda, int banco, IDbTransaction transaction = null)
	{
		if (empresa <= 0)
		{
			_validacoes.Add(EMPRESA_NAO_INFORMADA);
		}

		if (revenda <= 0)
		{
			_validacoes.Add(REVENDA_NAO_INFORMADA);
		}

		// Banco zero passes the check; only a negative bank is rejected, unlike empresa and
		// revenda, which must be positive.
		if (banco < 0)
		{
			_validacoes.Add(BANCO_NAO_INFORMADO);
		}

		VerificaValidacoes();

		// Action types 1 to 4 and collection types 'C' and 'S' get readable descriptions here; any
		// other action shows as invalid, and any other collection type, or null, gives an empty
		// description.
		var query = @"SELECT 
					    FBO.EMPRESA Empresa,
					    FBO.REVENDA Revenda,
					    FBO.BANCO Banco,
					    FBO.OCORRENCIA Ocorrencia,
					    FBO.MOTIVO Motivo,
					    FBO.TIPO_ACAO TipoAcao,
					    FBO.TIPO_COBRANCA TipoCobranca,
					    FBO.DEPARTAMENTO Departamento,
					    FBO.ORIGEM Origem,
					    FBO.QTD_DIAS_VENCIMENTO QtdDiasVencimento,
							CASE 
								WHEN FBO.TIPO_ACAO = 1 THEN
    								CAST ( '1. Atualizar Histórico para ""Título Protestado"" e Tipo de Cobrança ""Carteira"".' AS VARCHAR(200) )
								WHEN FBO.TIPO_ACAO = 2 THEN
    								CAST ( '2. Gerar Título de Protesto.' AS VARCHAR(200) )
								WHEN FBO.TIPO_ACAO = 3 THEN
    								CAST ( '3. Baixar o Título de Protesto Gerado.' AS VARCHAR(200) )
								WHEN FBO.TIPO_ACAO = 4 THEN
    								CAST ( '4. Baixar o Título Original e o Título de Protesto Gerado.' AS VARCHAR(200) )
								ELSE
									CAST ( 'TIPO AÇÃO INVÁLIDA' AS VARCHAR(200) )
							END DescTipoAcao,
							CASE 
								WHEN COALESCE ( FBO.TIPO_COBRANCA, '' ) = 'C' THEN 
									CAST ( 'Carteira (600)' AS VARCHAR(100) )
								WHEN COALESCE( FBO.TIPO_COBRANCA, '' ) = 'S' THEN 
									CAST ( 'Cobrança Simples (601)' AS VARCHAR(100) )
								ELSE
   									CAST ( '' AS VARCHAR(100) ) 
							END DescTipoCobranca 
						FROM FIN_BANCO_OCORRENCIA FBO 
						WHERE FBO.EMPRESA = :empresa 
							AND FBO.REVENDA = :revenda 
							AND FBO.BANCO = :banco ";

		// Without an order by clause, rows come back in whatever order the database returns them.
		return DbContext.ObterLista<FinBancoOcorrenciaSelecaoResponse>(query, new { empresa, revenda, banco }, transaction);
	}

	/// <summary>
	/// Obtém um registro na tabela FIN_BANCO_OCORRENCIA.
	/// </summary>
	/// <param name="identificadorRegistro">Identificador único do registro.</param>
	/// <param name="transaction">Transação do banco de dados atual (em caso de processo que possua transação).</param>
	public FinBancoOcorrenciaModel ObterRegistroFinBancoOcorrencia(FinBancoOcorrenciaBaseModel identificadorRegistro, IDbTransaction transaction = null)
	{
		// A null identifier adds one message and skips the field checks, so VerificaValidacoes
		// throws before the query is run.
		if (identificadorRegistro is null)
		{
			_validacoes.Add(NENHUM_PARAMETRO_INFORMADO);
		}
		else
		{
			if (identificadorRegistro.Empresa <= 0)
			{
				_validacoes.Add(EMPRESA_NAO_INFORMADA);
			}

			if (identificadorRegistro.Revenda <= 0)
			{
				_validacoes.Add(REVENDA_NAO_INFORMADA);
			}

			if (identificadorRegistro.Banco < 0)
			{
				_validacoes.Add(BANCO_NAO_INFORMADO);
			}

			if (string.IsNullOrWhiteSpace(identificadorRegistro.Ocorrencia))
			{
				_validacoes.Add(OCORRENCIA_NAO_INFORMADA);
			}

			if (string.IsNullOrWhiteSpace(identificadorRegistro.Motivo))
			{
				_validacoes.Add(MOTIVO_NAO_INFORMADO);
			}

			if (identificadorRegistro.TipoAcao <= 0)
			{
				_validacoes.Add(TIPO_DE_ACAO_NAO_INFORMADA);
			}
		}

		VerificaValidacoes();

		// The key is all six columns, empresa through tipo ação, so the same occurrence and reason
		// may hold one row per action type.
		var query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						BANCO Banco,
						OCORRENCIA Ocorrencia,
						MOTIVO Motivo,
						TIPO_ACAO TipoAcao,
						TIPO_COBRANCA TipoCobranca,
						DEPARTAMENTO Departamento,
						ORIGEM Origem,
						QTD_DIAS_VENCIMENTO QtdDiasVencimento
					FROM FIN_BANCO_OCORRENCIA 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND BANCO = :Banco
					AND OCORRENCIA = :Ocorrencia
					AND MOTIVO = :Motivo
					AND TIPO_ACAO = :TipoAcao";

		return DbContext.Obter<FinBancoOcorrenciaModel>(query, identificadorRegistro, transaction);
	}

	/// <summary>
	/// Processa a criação do registro na tabela FIN_BANCO_OCORRENCIA.
	/// </summary>
	/// <param name="registro">Modelo de dados do registro FIN_BANCO_OCORRENCIA.</param>
	/// <param name="transaction">Transação do banco de dados atual (em caso de processo que possua transação).</param>
	public string CriaRegistroFinBancoOcorrencia(FinBancoOcorrenciaModel registro, IDbTransaction transaction = null)
	{
		if (registro is null)
		{
			_validacoes.Add(NENHUM_PARAMETRO_INFORMADO);
		}
		else
		{
			// The duplicate check is only run when the fields are valid, so the count query never
			// gets empty or negative key values.
			ValidaCamposObrigatorios(registro);

			if (!_validacoes.Any())
			{
				var queryVerificacaoExistencia = @"SELECT COUNT(*) FROM FIN_BANCO_OCORRENCIA WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND BANCO = :Banco AND OCORRENCIA = :Ocorrencia AND MOTIVO = :Motivo AND TIPO_ACAO = :TipoAcao ";

				// A count above zero on the six key columns means a row with this key already
				// exists, so the insert is refused before reaching the database.
				if (DbContext.ObterScalar<long>(queryVerificacaoExistencia, new FinBancoOcorrenciaBaseModel
				{
					Empresa = registro.Empresa,
					Revenda = registro.Revenda,
					Banco = registro.Banco,
					Ocorrencia = registro.Ocorrencia,
					Motivo = registro.Motivo,
					TipoAcao = registro.TipoAcao
				}, transaction) > 0)
				{
					_validacoes.Add(OCORRENCIA_JA_INFORMADA);
				}
			}
		}

		VerificaValidacoes();

		const string sql = @"INSERT INTO FIN_BANCO_OCORRENCIA (
					EMPRESA,
					REVENDA,
					BANCO,
					OCORRENCIA,
					MOTIVO,
					TIPO_ACAO,
					TIPO_COBRANCA,
					DEPARTAMENTO,
					ORIGEM,
					QTD_DIAS_VENCIMENTO)
					VALUES (
					:Empresa,
					:Revenda,
					:Banco,
					:Ocorrencia,
					:Motivo,
					:TipoAcao,
					:TipoCobranca,
					:Departamento,
					:Origem,
					:QtdDiasVencimento)";

		// The null test keeps the insert from running when registro is null; in practice
		// VerificaValidacoes has already thrown by then.
		if (registro is not null && DbContext.Execute(sql, registro, transaction) > 0)
		{
			// The log key is the six key values joined by hyphens, for example "1-2-341-02-00-2".
			// On an insert, the same object is passed as both the old and the new value.
			_funcoesGerais.GravaLogAlteracao(registro.Empresa, registro.Revenda, "I", "FIN_BANCO_OCORRENCIA", $"{registro.Empresa}-{registro.Revenda}-{registro.Banco}-{registro.Ocorrencia}-{registro.Motivo}-{registro.TipoAcao}", registro, registro);

			return "Registro gravado com sucesso";
		}
		else
		{
			return "Nenhum registro foi gravado";
		}
	}

	/// <summary>
	/// Processa a alteração do registro na tabela FIN_BANCO_OCORRENCIA.
	/// </summary>
	/// <param name="registro">Modelo de dados do registro FIN_BANCO_OCORRENCIA.</param>
	/// <param name="identificadorRegistro">Identificador único do registro.</param>
	/// <param name="transaction">Transação do banco de dados atual (em caso de processo que possua transação).</param>
	public string AlteraRegistroFinBancoOcorrencia(FinBancoOcorrenciaModel registro, FinBancoOcorrenciaBaseModel identificadorRegistro, IDbTransaction transaction = null)
	{
		FinBancoOcorrenciaModel registroOriginal = null;
		if (identificadorRegistro is null)
		{
			_validacoes.Add(NENHUM_PARAMETRO_INFORMADO);
		}
		else
		{
			if (identificadorRegistro.Empresa <= 0)
			{
				_validacoes.Add(EMPRESA_NAO_INFORMADA);
			}

			if (identificadorRegistro.Revenda <= 0)
			{
				_validacoes.Add(REVENDA_NAO_INFORMADA);
			}

			if (identificadorRegistro.Banco < 0)
			{
				_validacoes.Add(BANCO_NAO_INFORMADO);
			}

			if (string.IsNullOrWhiteSpace(identificadorRegistro.Ocorrencia))
			{
				_validacoes.Add(OCORRENCIA_NAO_INFORMADA);
			}

			if (string.IsNullOrWhiteSpace(identificadorRegistro.Motivo))
			{
				_validacoes.Add(MOTIVO_NAO_INFORMADO);
			}

			if (identificadorRegistro.TipoAcao <= 0)
			{
				_validacoes.Add(TIPO_DE_ACAO_NAO_INFORMADA);
			}

			// ValidaCamposObrigatorios is called here without its own null test, so registro must
			// not be null once identificadorRegistro is given.
			ValidaCamposObrigatorios(registro);

			if (!_validacoes.Any())
			{
				// Ocorrência, motivo and tipo ação may not change on an update; only empresa,
				// revenda and banco may differ from the identifier among the key fields.
				if (identificadorRegistro.Ocorrencia != registro.Ocorrencia || identificadorRegistro.Motivo != registro.Motivo || identificadorRegistro.TipoAcao != registro.TipoAcao)
				{
					_validacoes.Add(OCORRENCIA_DIVERGENTE);
				}
			}

			if (!_validacoes.Any())
			{
				// The current row is read before the update so the change log can record its old
				// state; if no row matches, the old value is null.
				registroOriginal = ObterRegistroFinBancoOcorrencia(identificadorRegistro, transaction);
			}
		}

		VerificaValidacoes();

		const string sql = @"UPDATE FIN_BANCO_OCORRENCIA SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						BANCO = :Banco,
						OCORRENCIA = :Ocorrencia,
						MOTIVO = :Motivo,
						TIPO_ACAO = :TipoAcao,
						TIPO_COBRANCA = :TipoCobranca,
						DEPARTAMENTO = :Departamento,
						ORIGEM = :Origem,
						QTD_DIAS_VENCIMENTO = :QtdDiasVencimento
					WHERE
						EMPRESA = :OriginalEmpresa
					    AND REVENDA = :OriginalRevenda
					    AND BANCO = :OriginalBanco
					    AND OCORRENCIA = :OriginalOcorrencia
					    AND MOTIVO = :OriginalMotivo
					    AND TIPO_ACAO = :OriginalTipoAcao";

		// The update model carries the new values and the Original* values from the identifier, so
		// the WHERE clause finds the row by its current key.
		if (DbContext.Execute(sql, new FinBancoOcorrenciaUpdateModel(registro, identificadorRegistro), transaction) > 0)
		{
			// Unlike the insert, the change log gets the row read before the update as its old
			// value.
			_funcoesGerais.GravaLogAlteracao(registro.Empresa, registro.Revenda, "A", "FIN_BANCO_OCORRENCIA", $"{registro.Empresa}-{registro.Revenda}-{registro.Banco}-{registro.Ocorrencia}-{registro.Motivo}-{registro.TipoAcao}", registroOriginal, registro);
			return "Registro atualizado com sucesso";
		}
		else
		{
			return "Nenhum registro foi atualizado";
		}
	}

	#region ValidaCamposObrigatorios
	/// <summary>
	/// Realiza as validações dos campos obrigatórios do registro de FIN_BANCO_OCORRENCIA.
	/// </summary>
	/// <param name="registro">Parâmetros para gravar o registro.</param>
	private void ValidaCamposObrigatorios(FinBancoOcorrenciaModel registro)
	{
		if (registro.Empresa <= 0)
		{
			_validacoes.Add(EMPRESA_NAO_INFORMADA);
		}

		if (registro.Revenda <= 0)
		{
			_validacoes.Add(REVENDA_NAO_INFORMADA);
		}

		if (registro.Banco < 0)
		{
			_validacoes.Add(BANCO_NAO_INFORMADO);
		}

		if (string.IsNullOrWhiteSpace(registro.Ocorrencia))
		{
			_validacoes.Add(OCORRENCIA_NAO_INFORMADA);
		}

		if (string.IsNullOrWhiteSpace(registro.Motivo))
		{
			_validacoes.Add(MOTIVO_NAO_INFORMADO);
		}

		if (registro.TipoAcao <= 0)
		{
			_validacoes.Add(TIPO_DE_ACAO_NAO_INFORMADA);
		}

		// Action type 2 generates a protest bill, so only that type must also have collection
		// type, department, origin and a positive number of days until due.
		if (registro.TipoAcao == 2)
		{
			// A NUL character counts as no collection type, the same as null.
			if (registro.TipoCobranca is null or '\0')
			{
				_validacoes.Add(TIPO_DE_COBRANCA_NAO_INFORMADO);
			}

			// Department and origin may be zero; only null or a negative value is rejected.
			if (registro.Departamento is null or < 0)
			{
				_validacoes.Add(DEPARTAMENTO_NAO_INFORMADO);
			}

			if (registro.Origem is null or < 0)
			{
				_validacoes.Add(ORIGEM_NAO_INFORMADA);
			}

			if (registro.QtdDiasVencimento is null or <= 0)
			{
				_validacoes.Add(QTD_DIAS_VENCIMENTO_NAO_INFORMADA);
			}

		}
	}
	#endregion ValidaCamposObrigatorios


	/// <summary>
	/// Realiza a exclusão do registro na tabela FIN_BANCO_OCORRENCIA.
	/// </summary>
	/// <param name="Empresa">Empresa do registro que irá ser excluído.</param>
	/// <param name="Revenda">Revenda do registro que irá ser excluído.</param>
	/// <param name="Banco">Banco do registro que irá ser excluído.</param>
	/// <param name="Ocorrencia">Ocorrencia do registro que irá ser excluído.</param>
	/// <param name="Motivo">Motivo do registro que irá ser excluído.</param>
	/// <param name="TipoAcao">TipoAcao do registro que irá ser excluído.</param>
	/// <param name="transaction">Transação atual de bando de dados em caso de processo que contenha transação ativa.</param>
	public string ExcluiRegistroFinBancoOcorrencia(int Empresa, int Revenda, int Banco, string Ocorrencia, string Motivo, int TipoAcao, IDbTransaction transaction = null)
	{
		if (Empresa <= 0)
		{
			_validacoes.Add(EMPRESA_NAO_INFORMADA);
		}

		if (Revenda <= 0)
		{
			_validacoes.Add(REVENDA_NAO_INFORMADA);
		}

		if (Banco < 0)
		{
			_validacoes.Add(BANCO_NAO_INFORMADO);
		}

		if (string.IsNullOrWhiteSpace(Ocorrencia))
		{
			_validacoes.Add(OCORRENCIA_NAO_INFORMADA);
		}

		if (string.IsNullOrWhiteSpace(Motivo))
		{
			_validacoes.Add(MOTIVO_NAO_INFORMADO);
		}

		if (TipoAcao <= 0)
		{
			_validacoes.Add(TIPO_DE_ACAO_NAO_INFORMADA);
		}

		VerificaValidacoes();

		// The row is read before deletion because once it is deleted it can no longer be fetched
		// for the exclusion log.
		var registroExcluido = ObterRegistroFinBancoOcorrencia(new FinBancoOcorrenciaBaseModel { Empresa = Empresa, Revenda = Revenda, Banco = Banco, Ocorrencia = Ocorrencia, Motivo = Motivo, TipoAcao = TipoAcao }, transaction);

		const string sql = @"DELETE FROM FIN_BANCO_OCORRENCIA WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND BANCO = :Banco
					AND OCORRENCIA = :Ocorrencia
					AND MOTIVO = :Motivo
					AND TIPO_ACAO = :TipoAcao ";

		var resultado = DbContext.Execute(sql, new FinBancoOcorrenciaModel { Empresa = Empresa, Revenda = Revenda, Banco = Banco, Ocorrencia = Ocorrencia, Motivo = Motivo, TipoAcao = TipoAcao }, transaction);

		if (resultado > 0)
		{
			// The deleted row is passed as both the old and the new value of the exclusion log.
			_funcoesGerais.GravaLogAlteracao(Empresa, Revenda, "E", "FIN_BANCO_OCORRENCIA", $"{Empresa}-{Revenda}-{Banco}-{Ocorrencia}-{Motivo}-{TipoAcao}", registroExcluido, registroExcluido);
			return resultado.ToString() + " registro(s) excluído(s) com sucesso";
		}
		else
		{
			return "Nenhum registro foi excluído.";
		}
	}
	#endregion Métodos
}
