/*
 * Manages FRA_MARCA, the table that links a GER_MARCA brand code to a catalog brand id and name.
 * Two shared SQL builders feed both the plain and the paginated lists of linked and unlinked
 * brands, and both leave out brands with INATIVA = 'S'. Linking inserts one FRA_MARCA row for each
 * brand code not yet linked to the given catalog id. Unlinking removes the link together with its
 * dependent FRA_ITEM_ESTOQUE and FRA_PRODUTO rows, using FraItemEstoqueModulo and FraProdutoModulo
 * on the same DbContext and transaction.
 */
using MelveLin.DTO.Models.Tordavo;
using MelveLin.DTO.Requests.Tordavo;
using MelveLin.Tordavo.Interfaces;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;

namespace MelveLin.Tordavo.Modulos;

public class FraMarcaModulo : BaseModulo, IFraMarcaModulo
{
	readonly FuncoesGerais funcoesGerais = new FuncoesGerais();

	public FraMarcaModulo() : this(null)
	{
	}

	public FraMarcaModulo(IMelveLinDbContext dbContext) : base(dbContext)
	{
	}

	private string SqlMarcasNaoVinculadas()
	{

		// The left join plus the is-null test keeps brands with no FRA_MARCA row; a null INATIVA
		// counts as active.
		return @"select 
                            gm.MARCA MarcaCod, 
	                        gm.NOME_MARCA MarcaNome
                        from GER_MARCA gm 
                          left join FRA_MARCA fm ON 
	                        gm.MARCA = fm.MARCA 
                        where fm.ID_FRA_MARCA is null
                          and (gm.INATIVA <> 'S' or gm.INATIVA is null)"
;
	}

	public List<Marca> ObterListaMarcasNaoVinculadas(System.Data.IDbTransaction? transaction = null)
	{
		var sql = SqlMarcasNaoVinculadas();

		return DbContext.ObterLista<Marca>(sql, new { }, transaction);
	}


	public SQLPaginacaoResultado<FraMarcasNaoVinculadasModel> ObterListaMarcasNaoVinculadasPaginado(SQLPaginacaoRequest<FraMarcasNaoVinculadasFiltroModel, SQLPaginacaoDadosAdicionaisVazio> filtro)
	{
		var sql = SqlMarcasNaoVinculadas();

		// Hands the same query text to SQLPaginacao along with the filter and the column gm.MARCA,
		// so the plain and paged lists share one definition.
		return new SQLPaginacao().SQLPaginationExecute<FraMarcasNaoVinculadasFiltroModel, SQLPaginacaoDadosAdicionaisVazio, FraMarcasNaoVinculadasModel>(filtro, sql, true, "gm.MARCA");
	}


	private string SqlMarcasVinculadas()
	{

		return @"select 
                            gm.MARCA MarcaCod, 
	                        gm.NOME_MARCA MarcaNome,
	                        fm.ID_FRA_MARCA IdFraMarca, 
	                        fm.MARCA_ID FraMarcaId, 
	                        fm.MARCA_NOME FraMarcaNome
                        from GER_MARCA gm 
                          inner join FRA_MARCA fm ON 
	                        gm.MARCA = fm.MARCA 
                        where 
                           (gm.INATIVA <> 'S' or gm.INATIVA is null)"
;
	}

	public List<FraMarcaVinculada> ObterListaMarcasVinculadas(System.Data.IDbTransaction? transaction = null)
	{
		var sql = SqlMarcasVinculadas();

		return DbContext.ObterLista<FraMarcaVinculada>(sql, new { }, transaction);
	}


	public SQLPaginacaoResultado<FraMarcasVinculadasModel> ObterListaMarcasVinculadasPaginado(SQLPaginacaoRequest<FraMarcasVinculadasFiltroModel, SQLPaginacaoDadosAdicionaisVazio> filtro)
	{
		var sql = SqlMarcasVinculadas();

		return new SQLPaginacao().SQLPaginationExecute<FraMarcasVinculadasFiltroModel, SQLPaginacaoDadosAdicionaisVazio, FraMarcasVinculadasModel>(filtro, sql, true, "gm.MARCA");
	}

	/// <summary>
	/// Returns every id for the pair, and DesVinculaMarcaCatalogo clears the dependents of each
	/// one.
	/// </summary>
	public List<int> ObterIdMarcasVinculasCatalogo(string marcaCod, string fraMarcaId, System.Data.IDbTransaction? transaction = null)
	{
		var sql = @"select ID_FRA_MARCA
                        from FRA_MARCA 
                        where MARCA = :marcaCod
                          and MARCA_ID = :fraMarcaId";

		return DbContext.ObterListaScalar<int>(sql, new { marcaCod, fraMarcaId }, transaction);
	}

	/// <summary>
	/// Matches on the brand code only, whatever catalog id it is linked to.
	/// </summary>
	public FraMarcaModel? ObterMarcaVinculadaCatalogo(string marcaCod, System.Data.IDbTransaction? transaction = null)
	{
		var sql = @"SELECT 
						ID_FRA_MARCA IdFraMarca,
						MARCA_ID MarcaId,
						MARCA_NOME MarcaNome,
						MARCA Marca
					FROM FRA_MARCA 
					WHERE 
						MARCA = :marcaCod";

		return DbContext.Obter<FraMarcaModel>(sql, new { marcaCod }, transaction);
	}

	public string DesVinculaMarcaCatalogo(FraMarcaDesvinculaCatalogoRequest request, System.Data.IDbTransaction? transaction = null)
	{
		// Both helper modules share this DbContext, so the transaction opened below also covers
		// their deletes.
		var fraProdutoModulo = new FraProdutoModulo(DbContext);
		var fraItemEstoqueModulo = new FraItemEstoqueModulo(DbContext);

		var sql = @"delete from FRA_MARCA
                        where MARCA = :MarcaCod
                          and MARCA_ID = :FraMarcaId";

		// Captured before transaction is replaced below. After that, transaction is never null, so
		// this flag is the only record of who owns it.
		var transacaoPropria = transaction == null;
		try
		{
			// Opens its own transaction when the caller passes none. Commit and rollback then go
			// through DbContext and apply only to that transaction; a caller's transaction is left to the caller.
			if (transaction == null)
				transaction = DbContext.BeginTrasaction();

            // For each link, dependents go first. Item links are deleted while their FRA_PRODUTO
            // rows still exist, because that delete finds them through FRA_PRODUTO; then the
            // products are deleted, and only then the FRA_MARCA row.
            var idFraMarcas = this.ObterIdMarcasVinculasCatalogo(request.MarcaCod, request.FraMarcaId, transaction);
			foreach (var idFraMarca in idFraMarcas)
			{
				fraItemEstoqueModulo.ExcluiRegistroFraItemEstoqueMarca(idFraMarca, transaction);
				fraProdutoModulo.ExcluiRegistroFraProdutoMarca(idFraMarca, transaction);
			}

			var affectedrows = DbContext.Execute(sql, request, transaction);
			// The commit happens before the message is chosen, so a zero-row delete still commits
			// the dependent deletes done in the loop.
			if (transacaoPropria)
				DbContext.CommitTransaction();
			if (affectedrows > 0)
				return "Marca desvinculada com sucesso";
			return "Nenhuma marca foi desvinculada";
		}
		catch (Exception e)
		{
			// Only a self-opened transaction is rolled back; with a caller's transaction, the
			// wrapped exception leaves the decision to the caller.
			if (transacaoPropria)
				DbContext.RollbackTransaction();
			throw new MelveLin.ExceptionManager.BeltaroException("Erro ao desvincular Marca Catálogo, tabela  'FRA_MARCA'." + e.ToString(), null, 412);
		}
	}
	public string VinculaMarcaCatalogo(FraMarcaVinculaCatalogoRequest fraMarcaVincula, System.Data.IDbTransaction? transaction = null)
	{
		string rt = "Nenhum vínculo foi realizado";
		// Runs without a transaction of its own, so each insert stands alone unless the caller
		// passes one. rt reflects only the last code processed: codes A (new) then B (already
		// linked) return 'Marca já vinculada' although A was inserted, and an empty list returns
		// the initial text.
		foreach (string marcaCod in fraMarcaVincula.MarcaCod)
		{

			if (this.ObterMarcaVinculada(marcaCod, fraMarcaVincula.FraMarcaId, transaction) == null)
			{
				var sql = @"INSERT INTO FRA_MARCA (
					    ID_FRA_MARCA,
					    MARCA_ID,
					    MARCA_NOME,
					    MARCA)
					VALUES (
					    :IdFraMarca,
					    :FraMarcaId,
					    :FraMarcaNome,
					    :MarcaCod)";

				var fraMarcaVinculada = new FraMarcaVinculada()
				{
					MarcaCod = marcaCod,
					IdFraMarca = funcoesGerais.BuscaProximoNumero("FRA_MARCA", "ID_FRA_MARCA", 1, "", 0),
					FraMarcaId = fraMarcaVincula.FraMarcaId,
					FraMarcaNome = fraMarcaVincula.FraMarcaNome
				};

				if (DbContext.Execute(sql, fraMarcaVinculada, transaction) > 0)
					rt = "Marca(s) vinculada(s) com sucesso";

			}
			else
			{
				rt = "Marca já vinculada";
			}
		}

		return rt;
	}

	/// <summary>
	/// Private lookup by both brand code and catalog id; a null result is what lets
	/// VinculaMarcaCatalogo insert.
	/// </summary>
	FraMarcaVinculada ObterMarcaVinculada(string marcaCod, string fraMarcaId, System.Data.IDbTransaction? transaction = null)
	{
		var sql = @"SELECT 
						ID_FRA_MARCA IdFraMarca,
						MARCA_ID MarcaId,
						MARCA_NOME MarcaNome,
						MARCA Marca
					FROM FRA_MARCA 
					WHERE 
						MARCA_ID = :fraMarcaId
                    AND MARCA = :marcaCod";

		return DbContext.Obter<FraMarcaVinculada>(sql, new { marcaCod, fraMarcaId }, transaction);
	}

    public List<FraMarcaVinculada> ObterMarcaVinculada(string marcaCod, System.Data.IDbTransaction? transaction = null)
    {
        var sql = @"select gm.MARCA as MarcaCod, 
	                        gm.NOME_MARCA as MarcaNome,
	                        fm.ID_FRA_MARCA as IdFraMarca, 
	                        fm.MARCA_ID as FraMarcaId, 
	                        fm.MARCA_NOME as FraMarcaNome
                        from GER_MARCA gm 
	                        inner join FRA_MARCA fm on 
	                        gm.MARCA = fm.MARCA ";
        // A null or empty marcaCod leaves out the WHERE and returns every linked brand, inactive
        // ones included, since no INATIVA test is applied.
        if (!string.IsNullOrEmpty(marcaCod))
        {
            sql += @" where gm.MARCA = :marcaCod";
        }

        return DbContext.ObterLista<FraMarcaVinculada>(sql, new { marcaCod }, transaction);
    }


}
