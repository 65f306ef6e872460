/*
 * Reads and writes rows of FRA_ITEM_ESTOQUE, which ties a company's stock item (EMPRESA,
 * ITEM_ESTOQUE) to an ID_FRA_PRODUTO, and pushes catalog data into PEC_ITEM_ESTOQUE. Every method
 * builds one SQL statement with colon-prefixed placeholders and runs it through the inherited
 * DbContext, with values taken from the parameter object by property name. Each method takes an
 * optional transaction and passes it on unchanged, so a caller such as FraMarcaModulo can chain
 * several calls in one unit of work. Failing writes are rethrown as BeltaroException with code 412
 * and the original exception text appended to the message.
 */
using MelveLin.DTO.Models.Tordavo;
using MelveLin.DTO.Requests.Tordavo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace MelveLin.Tordavo.Modulos;

public class FraItemEstoqueModulo : BaseModulo
{
	/// <summary>
	/// Used only for id generation in CriaRegistroFraItemEstoque.
	/// </summary>
	readonly FuncoesGerais funcoesGerais = new FuncoesGerais();

	/// <summary>
	/// Chains to the other constructor, passing null as the context to BaseModulo.
	/// </summary>
	public FraItemEstoqueModulo() : this(null)
	{
	}

	public FraItemEstoqueModulo(IMelveLinDbContext dbContext) : base(dbContext)
	{
	}

	/// <summary>
	/// Returns every link row with no filter; the column aliases are the names the rows map to.
	/// </summary>
	public List<FraItemEstoqueModel> ObterListaFraItemEstoque(System.Data.IDbTransaction? transaction = null)
	{
		var sql = @"SELECT 
						ID_FRA_ITEM_ESTOQUE IdFraItemEstoque,
						EMPRESA Empresa,
						ITEM_ESTOQUE ItemEstoque,
						ID_FRA_PRODUTO IdFraProduto
					FROM FRA_ITEM_ESTOQUE";

		return DbContext.ObterLista<FraItemEstoqueModel>(sql, new { }, transaction);
	}

	/// <summary>
	/// Looks up a single row by its id alone, so only IdFraItemEstoque of identificadorRegistro is
	/// bound.
	/// </summary>
	public FraItemEstoqueModel ObterRegistroFraItemEstoque(FraItemEstoqueBaseModel identificadorRegistro, System.Data.IDbTransaction? transaction = null)
	{
		var sql = @"SELECT 
						ID_FRA_ITEM_ESTOQUE IdFraItemEstoque,
						EMPRESA Empresa,
						ITEM_ESTOQUE ItemEstoque,
						ID_FRA_PRODUTO IdFraProduto
					FROM FRA_ITEM_ESTOQUE 
					WHERE 
						ID_FRA_ITEM_ESTOQUE = :IdFraItemEstoque";

		return DbContext.Obter<FraItemEstoqueModel>(sql, identificadorRegistro, transaction);
	}

	/// <summary>
	/// Finds a row by its natural key instead of the id: Empresa, ItemEstoque and IdFraProduto must
	/// all match, so only a link of that item to that exact product is returned.
	/// </summary>
	public FraItemEstoqueModel ObterRegistroFraItemEstoque(FraItemEstoqueModel fraItemEstoqueModel, System.Data.IDbTransaction? transaction = null)
	{
		var sql = @"SELECT 
						ID_FRA_ITEM_ESTOQUE IdFraItemEstoque,
						EMPRESA Empresa,
						ITEM_ESTOQUE ItemEstoque,
						ID_FRA_PRODUTO IdFraProduto
					FROM FRA_ITEM_ESTOQUE 
					WHERE EMPRESA = :Empresa
					  AND ITEM_ESTOQUE = :ItemEstoque
					  AND ID_FRA_PRODUTO = :IdFraProduto";

		return DbContext.Obter<FraItemEstoqueModel>(sql, fraItemEstoqueModel, transaction);
	}

	public string CriaRegistroFraItemEstoque(FraItemEstoqueModel registro, System.Data.IDbTransaction? transaction = null)
	{
		var sql = @"INSERT INTO FRA_ITEM_ESTOQUE (
					ID_FRA_ITEM_ESTOQUE,
					EMPRESA,
					ITEM_ESTOQUE,
					ID_FRA_PRODUTO)
					VALUES (
					:IdFraItemEstoque,
					:Empresa,
					:ItemEstoque,
					:IdFraProduto)";

		// The id from BuscaProximoNumero for this table and column overwrites any id already on
		// registro, so the caller can read the assigned id from registro after the call; this call
		// is not given the transaction.
		registro.IdFraItemEstoque = funcoesGerais.BuscaProximoNumero("FRA_ITEM_ESTOQUE", "ID_FRA_ITEM_ESTOQUE", 1, "", 0);

		// The outcome comes back as a message string, not an exception: a row count above zero
		// gives the success text.
		if (DbContext.Execute(sql, registro, transaction) > 0)
			return "Registro gravado com sucesso";

		return "Nenhum registro foi gravado";
	}

	public string AlteraRegistroFraItemEstoque(FraItemEstoqueModel registro, FraItemEstoqueBaseModel identificadorRegistro, System.Data.IDbTransaction? transaction = null)
	{
		// All four columns are rewritten, the id included, while the WHERE matches
		// :OriginalIdFraItemEstoque; FraItemEstoqueUpdateModel combines registro and
		// identificadorRegistro into one parameter object, so the new id and the id to match can
		// differ.
		var sql = @"UPDATE FRA_ITEM_ESTOQUE SET 
						ID_FRA_ITEM_ESTOQUE = :IdFraItemEstoque,
						EMPRESA = :Empresa,
						ITEM_ESTOQUE = :ItemEstoque,
						ID_FRA_PRODUTO = :IdFraProduto
					WHERE
						ID_FRA_ITEM_ESTOQUE = :OriginalIdFraItemEstoque";
		try
		{ if (DbContext.Execute(sql, new FraItemEstoqueUpdateModel(registro, identificadorRegistro), transaction) > 0)
				return "Registro atualizado com sucesso";
			return "Nenhum registro foi atualizado";
		}
		catch (Exception e)
		{
			throw new BeltaroException("Erro ao atualizar registro na tabela 'FRA_ITEM_ESTOQUE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
		}
	}

	public string ExcluiRegistroFraItemEstoque(long IdFraItemEstoque, System.Data.IDbTransaction? transaction = null)
	{
		var sql = @"DELETE FROM FRA_ITEM_ESTOQUE WHERE ID_FRA_ITEM_ESTOQUE = :IdFraItemEstoque";

		try
		{
			// Only the id of this throwaway model is set, because the statement names no other
			// placeholder.
			var affectedrows = DbContext.Execute(sql, new FraItemEstoqueModel { IdFraItemEstoque = IdFraItemEstoque }, transaction);
			if (affectedrows > 0)
				return affectedrows + " registro(s) excluído(s) com sucesso";
			return "Nenhum registro foi excluído.";
		}
		catch (Exception e)
		{
			throw new BeltaroException("Erro ao excluir registro na tabela 'FRA_ITEM_ESTOQUE'." + e.ToString(), null, 412);
		}
	}

	public string ExcluiRegistroFraItemEstoque(int empresa, int itemEstoque, System.Data.IDbTransaction? transaction = null)
	{
		// Removes every link of one stock item in one company, whatever product it points to; the
		// message carries the count, e.g. 2 rows give '2 registro(s) excluído(s) com sucesso'.
		var sql = @"DELETE FROM FRA_ITEM_ESTOQUE 
						WHERE EMPRESA = :empresa
						  AND ITEM_ESTOQUE = :itemEstoque";

		try
		{
			var affectedrows = DbContext.Execute(sql, new { empresa, itemEstoque }, transaction);
			if (affectedrows > 0)
				return affectedrows + " registro(s) excluído(s) com sucesso";
			return "Nenhum registro foi excluído.";
		}
		catch (Exception e)
		{
			throw new BeltaroException("Erro ao excluir registro na tabela 'FRA_ITEM_ESTOQUE'." + e.ToString(), null, 412);
		}
	}

    public List<ItemPorMarca> ObterListaItensPorMarca(int empresa, string marcaCod, System.Data.IDbTransaction? transaction = null)
    {
        // Lists the company's stock items of one brand that have no FRA_ITEM_ESTOQUE row yet. The
        // left join yields a null ID_FRA_ITEM_ESTOQUE for unlinked items, and the last condition
        // keeps only those, so IdFraItemEstoque is null in every returned row.
        var sql = @"
                select 
                    pie.EMPRESA as Empresa, 
                    pie.ITEM_ESTOQUE as ItemEstoque, 
                    pie.ITEM_ESTOQUE_PUB as ItemEstoquePub, 
                    pie.COD_EAN_GTIN as CodEanGtin, 
                    fie.ID_FRA_ITEM_ESTOQUE as IdFraItemEstoque,
					pie.CODIGO_REFERENCIA_FABRICA as CodigoReferenciaFabrica
                from PEC_ITEM_ESTOQUE pie
	                left join FRA_ITEM_ESTOQUE fie on
		                pie.EMPRESA = fie.EMPRESA and
		                pie.ITEM_ESTOQUE = fie.ITEM_ESTOQUE
                where pie.EMPRESA = :empresa
                  and pie.MARCA = :marcaCod
                  and fie.ID_FRA_ITEM_ESTOQUE is null ";

        return DbContext.ObterLista<ItemPorMarca>(sql, new { empresa, marcaCod }, transaction);
    }

    public int ObterTotalItensMarca(int empresa, string marcaCod, System.Data.IDbTransaction? transaction = null)
    {
        // Counts all of the brand's items in the company, linked or not.
        var sql = @"
                            select count(pie.ITEM_ESTOQUE)
                            from PEC_ITEM_ESTOQUE pie
                            where pie.EMPRESA = :empresa
                              and pie.MARCA = :marcaCod";

        return DbContext.ExecuteScalar<int>(sql, new { empresa, marcaCod }, transaction);
    }

    public int ObterTotalItensVinculadosMarca(int empresa, string marcaCod, System.Data.IDbTransaction? transaction = null)
    {
        // The inner join counts one per matching link row, so an item linked to two products
        // counts twice.
        var sql = @"
                select count(pie.ITEM_ESTOQUE)
                from PEC_ITEM_ESTOQUE pie
	                inner join FRA_ITEM_ESTOQUE fie on
		                pie.EMPRESA = fie.EMPRESA and
		                pie.ITEM_ESTOQUE = fie.ITEM_ESTOQUE
                where pie.EMPRESA = :empresa
                  and pie.MARCA = :marcaCod ";

        return DbContext.ExecuteScalar<int>(sql, new { empresa, marcaCod }, transaction);
    }

    public string ExcluiRegistroFraItemEstoqueMarca(int idFraMarca, System.Data.IDbTransaction? transaction = null)
    {
        // Deletes through the products of one brand link: the subquery collects the ID_FRA_PRODUTO
        // values under idFraMarca, so it must run while those FRA_PRODUTO rows still exist, or it
        // matches nothing.
        var sql = @"delete from FRA_ITEM_ESTOQUE 
						where ID_FRA_PRODUTO in 
							(select fp.ID_FRA_PRODUTO from FRA_PRODUTO fp where fp.ID_FRA_MARCA = :idFraMarca )";

        try
        {
            var affectedrows = DbContext.Execute(sql, new { idFraMarca }, transaction);
            if (affectedrows > 0)
                return affectedrows + " registro(s) excluído(s) com sucesso";
            return "Nenhum registro foi excluído.";
        }
        catch (Exception e)
        {
            throw new BeltaroException("Erro ao excluir registro na tabela 'FRA_ITEM_ESTOQUE'." + e.ToString(), null, 412);
        }
    }

    public void AtualizaItemEstoqueCatalogo(FraAtualizaItem fraAtualizaItem, TordavoProdutoAtualizaItem tordavoProdutoAtualizaItem, System.Data.IDbTransaction? transaction = null)
    {
        //Geração da string de update com as colunas configuradas para atualização da carga do cátálogo.
        List<string> campos = new List<string>();
        var desItemEstoque = "";
        // The SET list is built from the flags in fraAtualizaItem. A column is added only when its
        // flag is on and the matching incoming value is non-empty; if fraAtualizaItem is null or
        // nothing qualifies, no statement runs.
        if (fraAtualizaItem != null)
        {
            if (fraAtualizaItem.AtualizaDescricao)
            {
                if (!String.IsNullOrEmpty(tordavoProdutoAtualizaItem.Descricao))
                {
                    campos.Add("DES_ITEM_ESTOQUE = :DesItemEstoque");
                    // Descriptions are cut to their first 90 characters, e.g. a 120-character text
                    // keeps characters 0 to 89; when this column is not in the list,
                    // desItemEstoque stays empty and is bound but not referenced.
                    desItemEstoque = tordavoProdutoAtualizaItem.Descricao.Length > 90 ? tordavoProdutoAtualizaItem.Descricao.Substring(0, 90) : tordavoProdutoAtualizaItem.Descricao;
                }
            }

            if (fraAtualizaItem.AtualizaCodigoFrabricante)
            {
                if (!String.IsNullOrEmpty(tordavoProdutoAtualizaItem.PartNumber))
                {
                    campos.Add("ITEM_ESTOQUE_PUB = :ItemEstoquePub");
                }
            }

            if (fraAtualizaItem.AtualizaEanCod)
            {
                if (!String.IsNullOrEmpty(tordavoProdutoAtualizaItem.EanCode))
                {
                    // One EAN value fills both GTIN columns through the same :CodEanGtin
                    // parameter.
                    campos.Add("COD_EAN_GTIN = :CodEanGtin ");
                    campos.Add("COD_EAN_TRIB_GTIN = :CodEanGtin");
                }
            }

            if (fraAtualizaItem.AtualizaNcm)
            {
                if (!String.IsNullOrEmpty(tordavoProdutoAtualizaItem.Ncm))
                {
                    campos.Add("POSICAO_FISCAL = :PosicaoFiscal");
                }
            }
        }

        //se count de colunas para atualizar for maior que zero então prepara execução
        if (campos.Count > 0)
        {


            // Only column names come from the fixed literals above, and values still travel as
            // parameters; string.Join gives e.g. 'DES_ITEM_ESTOQUE =
            // :DesItemEstoque,POSICAO_FISCAL = :PosicaoFiscal'.
            var sql = @$" UPDATE PEC_ITEM_ESTOQUE SET {string.Join(',', campos)}
						WHERE 
							EMPRESA = :Empresa AND
							ITEM_ESTOQUE = :ItemEstoque";

            try
            {
                // The parameter object carries all six values whatever the SET list holds. The
                // affected row count is not checked, so an item that matches no row raises no
                // error.
                DbContext.Execute(sql,
                    new
                    {
                        Empresa = tordavoProdutoAtualizaItem.Empresa,
                        ItemEstoque = tordavoProdutoAtualizaItem.ItemEstoque,
                        DesItemEstoque = desItemEstoque,
                        ItemEstoquePub = tordavoProdutoAtualizaItem.PartNumber,
                        CodEanGtin = tordavoProdutoAtualizaItem.EanCode,
                        PosicaoFiscal = !String.IsNullOrWhiteSpace(tordavoProdutoAtualizaItem.Ncm) ? tordavoProdutoAtualizaItem.Ncm.Replace(@"[^0-9]", "", RegexOptions.None) : null
                    }, transaction);
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_ITEM_ESTOQUE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }
    }
}
