/*
 * Lists, reads, inserts, renames and deletes rows of FIN_BANCO_ESTABELECIMENTO, each identified by
 * empresa, revenda, banco and estabelecimento. Every public method first collects failed checks as
 * messages in the instance-wide list, then calls VerificaValidacoes, which throws them together
 * before any query runs. Calls on the same instance share that list. SQL goes through the
 * DbContext inherited from BaseModulo, and every method takes an optional transaction that is
 * passed on unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Financeiro.Modulos;

public class FinBancoEstabelecimentoModulo : BaseModulo
{
    /// <summary>
    /// Messages added to _validacoes and joined into the exception text thrown by
    /// VerificaValidacoes.
    /// </summary>
    private const string NENHUM_PARAMETRO_INFORMADO = "Nenhum parâmetro informado.";
    private const string EMPRESA_NAO_INFORMADA = "Empresa não informada.";
    private const string REVENDA_NAO_INFORMADA = "Revenda não informada.";
    private const string BANCO_NAO_INFORMADO = "Banco não informado.";
    private const string ESTABELECIMENTO_NAO_INFORMADO = "Estabelecimento não informado.";
    private const string ESTABELECIMENTO_JA_INFORMADO = "Estabelecimento já existente.";
    /// <summary>
    /// Accumulates messages from the current call's checks so all problems are reported in one
    /// exception rather than stopping at the first.
    /// </summary>
    private readonly List<string> _validacoes = new List<string>();

    /// <summary>
    /// The cast selects the IMelveLinDbContext overload, so both constructors end in the same base
    /// constructor.
    /// </summary>
    public FinBancoEstabelecimentoModulo() : this((IMelveLinDbContext) null)
    {
    }

    public FinBancoEstabelecimentoModulo(IMelveLinDbContext dbContext) : base(dbContext)
    {

    }

    /// <summary>
    /// Joins pending messages one per line and throws; with no messages it returns and the caller
    /// goes on to its SQL.
    /// </summary>
    private void VerificaValidacoes()
    {
        if (this._validacoes.Any())
        {
            string mensagem = string.Join(Environment.NewLine, this._validacoes);
            // Cleared before throwing so a rejected call leaves no stale messages for the next
            // call on this instance.
            this._validacoes.Clear();
            throw new BeltaroParametrosRequestInvalidos(mensagem);
        }
    }

    /// <summary>
    /// Obtém a lista com os registros de FinBancoEstabelecimento pelos parâmetros informados.
    /// Tabelas:
    /// - FIN_BANCO_ESTABELECIMENTO
    /// </summary>
    /// <param name="empresa">Código da empresa</param>
    /// <param name="revenda">Código da revenda</param>
    /// <param name="banco">Código da banco</param>
    /// <param name="transaction">Transação com o banco de dados.</param>
    /// <returns>Lista com os registros de FinBancoEstabelecimento</returns>
    public List<FinBancoEstabelecimentoModel> ObterListaFinBancoEstabelecimento(int empresa, int revenda, int banco, IDbTransaction transaction = null)
    {
        if (empresa <= 0)
        {
            this._validacoes.Add(EMPRESA_NAO_INFORMADA);
        }

	    if (revenda <= 0)
	    {
	        this._validacoes.Add(REVENDA_NAO_INFORMADA);
	    }

        // Banco only rejects negatives, so zero is accepted, while empresa and revenda must be at
        // least 1.
        if (banco < 0)
        {
	        this._validacoes.Add(BANCO_NAO_INFORMADO);
        }

	    this.VerificaValidacoes();

        const string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						BANCO Banco,
						ESTABELECIMENTO Estabelecimento
					FROM FIN_BANCO_ESTABELECIMENTO
					WHERE EMPRESA = :empresa AND REVENDA = :revenda AND BANCO = :banco ";

        // The anonymous object's property names supply the :empresa, :revenda and :banco bind
        // values.
        return this.DbContext.ObterLista<FinBancoEstabelecimentoModel>(sql, new {empresa, revenda, banco}, transaction);
    }

    /// <summary>
    /// Obtém o registro pelo identificador de FinBancoEstabelecimento.
    /// Tabelas:
    /// - FIN_BANCO_ESTABELECIMENTO
    /// </summary>
    /// <param name="registro">FinBancoEstabelecimento</param>
    /// <param name="transaction">Transação com o banco de dados.</param>
    /// <returns>Retorna o objeto FinBancoEstabelecimentoModel</returns>
    public FinBancoEstabelecimentoModel ObterRegistroFinBancoEstabelecimento(FinBancoEstabelecimentoModel registro, IDbTransaction transaction = null)
    {
        // A null registro records a single message and skips the field checks, which would
        // otherwise dereference it.
        if (registro == null)
        {
            this._validacoes.Add(NENHUM_PARAMETRO_INFORMADO);
        }
        else
        {
            if (registro.Empresa <= 0)
            {
                this._validacoes.Add(EMPRESA_NAO_INFORMADA);
            }

            if (registro.Revenda <= 0)
            {
                this._validacoes.Add(REVENDA_NAO_INFORMADA);
            }

            if (registro.Banco < 0)
            {
                this._validacoes.Add(BANCO_NAO_INFORMADO);
            }

            if (string.IsNullOrWhiteSpace(registro.Estabelecimento))
            {
                this._validacoes.Add(ESTABELECIMENTO_NAO_INFORMADO);
            }
        }

        this.VerificaValidacoes();

        const string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						BANCO Banco,
						ESTABELECIMENTO Estabelecimento
					FROM FIN_BANCO_ESTABELECIMENTO 
					WHERE 
						EMPRESA = :Empresa
					    AND REVENDA = :Revenda
					    AND BANCO = :Banco
					    AND ESTABELECIMENTO = :Estabelecimento";
        // The model itself is the parameter object; its Empresa, Revenda, Banco and
        // Estabelecimento properties fill the matching bind names.
        return this.DbContext.Obter<FinBancoEstabelecimentoModel>(sql, registro, transaction);
    }

    /// <summary>
    /// Cria o registro de FinBancoEstabelecimento.
    /// Tabelas:
    /// - FIN_BANCO_ESTABELECIMENTO
    /// </summary>
    /// <param name="registro">FinBancoEstabelecimento</param>
    /// <param name="transaction">Transação com o banco de dados.</param>
    /// <returns>Retorna mensagem com o resultado da criação.</returns>
    public string CriaRegistroFinBancoEstabelecimento(FinBancoEstabelecimentoModel registro, IDbTransaction transaction = null)
    {
	    if (registro == null)
	    {
	        this._validacoes.Add(NENHUM_PARAMETRO_INFORMADO);
	    }
	    else
	    {
	        if (registro.Empresa <= 0)
	        {
	            this._validacoes.Add(EMPRESA_NAO_INFORMADA);
	        }

	        if (registro.Revenda <= 0)
	        {
	            this._validacoes.Add(REVENDA_NAO_INFORMADA);
	        }

	        if (registro.Banco < 0)
	        {
	            this._validacoes.Add(BANCO_NAO_INFORMADO);
	        }

	        if (string.IsNullOrWhiteSpace(registro.Estabelecimento))
	        {
	            this._validacoes.Add(ESTABELECIMENTO_NAO_INFORMADO);
	        }

		    // The duplicate lookup runs only when the field checks passed, so the database is
		    // never queried with a null record or invalid key.
		    if (!this._validacoes.Any())
		    {
		        const string sqlVerificacao = @"SELECT COUNT(*) FROM FIN_BANCO_ESTABELECIMENTO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND BANCO = :Banco AND ESTABELECIMENTO = :Estabelecimento";
		        // A FinBancoModel carries the four key values as bind parameters; any count above
		        // zero means the key already exists.
		        if (this.DbContext.ObterScalar<long>(sqlVerificacao, new FinBancoModel {Empresa = registro.Empresa, Revenda = registro.Revenda, Banco = registro.Banco, Estabelecimento = registro.Estabelecimento}, transaction) > 0)
		        {
			        this._validacoes.Add(ESTABELECIMENTO_JA_INFORMADO);
		        }
		    }
		 }

	    // Throws here for both field errors and an existing key, so the INSERT below only runs for
	    // a new, complete key.
	    this.VerificaValidacoes();

        const string sql = @"INSERT INTO FIN_BANCO_ESTABELECIMENTO (
					    EMPRESA,
					    REVENDA,
					    BANCO,
					    ESTABELECIMENTO)
					VALUES (
					    :Empresa,
					    :Revenda,
					    :Banco,
					    :Estabelecimento)";

	    // The message depends on the affected-row count, so the caller receives a result text
	    // rather than an exception when nothing is written.
	    if (this.DbContext.Execute(sql, registro, transaction) > 0)
	    {
	        return "Registro gravado com sucesso";
        }

        return "Nenhum registro foi gravado";
    }


    /// <summary>
    /// Altera o registro de FinBancoEstabelecimento.
    /// Tabelas:
    /// - FIN_BANCO_ESTABELECIMENTO
    /// </summary>
    /// <param name="registro">FinBancoEstabelecimento</param>
    /// <param name="transaction">Transação com o banco de dados.</param>
    /// <returns>Retorna mensagem com o resultado da atualização.</returns>
    public string AlteraRegistroFinBancoEstabelecimento(AlterarFinBancoEstabelecimentoModel registro, IDbTransaction transaction = null)
    {
	    if (registro == null)
	    {
	        this._validacoes.Add(NENHUM_PARAMETRO_INFORMADO);
	    }
	    else
	    {
	        if (registro.Empresa <= 0)
	        {
	            this._validacoes.Add(EMPRESA_NAO_INFORMADA);
	        }

	        if (registro.Revenda <= 0)
	        {
	            this._validacoes.Add(REVENDA_NAO_INFORMADA);
	        }

	        if (registro.Banco < 0)
	        {
	            this._validacoes.Add(BANCO_NAO_INFORMADO);
	        }

	        if (string.IsNullOrWhiteSpace(registro.Estabelecimento))
	        {
	            this._validacoes.Add(ESTABELECIMENTO_NAO_INFORMADO);
	        }

		    if (!this._validacoes.Any())
		    {
		        const string sqlVerificacao = @"SELECT COUNT(*) FROM FIN_BANCO_ESTABELECIMENTO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND BANCO = :Banco AND ESTABELECIMENTO = :Estabelecimento";
		        // The duplicate lookup uses the new Estabelecimento from registro, checking
		        // whether the target key is already taken before renaming.
		        if (this.DbContext.ObterScalar<long>(sqlVerificacao, new FinBancoModel {Empresa = registro.Empresa, Revenda = registro.Revenda, Banco = registro.Banco, Estabelecimento = registro.Estabelecimento}, transaction) > 0)
		        {
			        this._validacoes.Add(ESTABELECIMENTO_JA_INFORMADO);
		        }
		    }
		}

	    this.VerificaValidacoes();

        // Empresa, Revenda and Banco are both set and matched with the same values, so only
        // ESTABELECIMENTO changes; the row is located by OriginalEstabelecimento. For example,
        // original "A" and new "B" moves the row with estabelecimento "A" to "B".
        const string sql = @"UPDATE FIN_BANCO_ESTABELECIMENTO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						BANCO = :Banco,
						ESTABELECIMENTO = :Estabelecimento
					WHERE
						EMPRESA = :Empresa
					    AND REVENDA = :Revenda
					    AND BANCO = :Banco
					    AND ESTABELECIMENTO = :OriginalEstabelecimento";

	    // Zero affected rows, such as when no row has OriginalEstabelecimento, yields the
	    // not-updated message instead of an error.
	    if (this.DbContext.Execute(sql, registro, transaction) > 0)
	    {
	        return "Registro atualizado com sucesso";
        }

        return "Nenhum registro foi atualizado";
    }
        
    /// <summary>
    /// Executa a exclusão do FinBancoEstabelecimento.
    /// Tabelas:
    /// - FIN_BANCO_ESTABELECIMENTO
    /// </summary>
    /// <param name="transaction">Transação com o banco de dados.</param>
    /// <returns>Retorna mensagem com o resultado da exclusão.</returns>
    public string ExcluiRegistroFinBancoEstabelecimento(int Empresa, int Revenda, int Banco, string Estabelecimento, IDbTransaction transaction = null)
    {
	    if (Empresa <= 0)
	    {
	        this._validacoes.Add(EMPRESA_NAO_INFORMADA);
	    }

	    if (Revenda <= 0)
	    {
	        this._validacoes.Add(REVENDA_NAO_INFORMADA);
	    }

	    if (Banco < 0)
	    {
	        this._validacoes.Add(BANCO_NAO_INFORMADO);
	    }

	    if (string.IsNullOrWhiteSpace(Estabelecimento))
	    {
	        this._validacoes.Add(ESTABELECIMENTO_NAO_INFORMADO);
	    }

	    // Only after all four key parts pass the checks is the DELETE run, so it always matches on
	    // a complete key.
	    this.VerificaValidacoes();

	    const string sql = @"DELETE FROM FIN_BANCO_ESTABELECIMENTO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND BANCO = :Banco AND ESTABELECIMENTO = :Estabelecimento";
	    // The separate arguments are packed into a model so their property names bind to the
	    // :Empresa, :Revenda, :Banco and :Estabelecimento placeholders.
	    int countDelete = this.DbContext.Execute(sql, new FinBancoEstabelecimentoModel {Empresa = Empresa, Revenda = Revenda, Banco = Banco, Estabelecimento = Estabelecimento}, transaction);
	    if (countDelete > 0)
	    {
		    // The affected-row count goes into the text, for example "1 registro(s) excluído(s)
		    // com sucesso" when one row matches.
		    return countDelete + " registro(s) excluído(s) com sucesso";
	    }

	    return "Nenhum registro foi excluído.";
    }
}
