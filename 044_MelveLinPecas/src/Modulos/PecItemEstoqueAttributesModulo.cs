/*
 * Two data-access classes read and write the attribute rows and the extra-category rows of a stock
 * item, and each row is filtered by company and item. They run SQL with named ":" parameters
 * through the inherited DbContext, and after each insert or update that touches a row they write a
 * change-log entry through FuncoesGerais.GravaLogAlteracao. SalvarAlterarAtributos is the main
 * entry point. It checks its input, opens a transaction, and inserts or updates one attribute by
 * its id. After a new insert it may seed a set of default attributes, then it commits and
 * refreshes e-commerce data. Categories get a numeric id of table-wide max plus one, and a
 * category that other rows name as parent cannot be deleted.
 */
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using System.Collections.Generic;
using MelveLin.Geral;
using System.Data;
using MelveLin.ExceptionManager;
using System;
using System.Linq;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Attribute rows of a stock item; the rows for one item are found by the pair EMPRESA and
    /// ITEM_ESTOQUE, and a single row adds its string ID.
    /// </summary>
    public class PecItemEstoqueAttributesModulo : BaseModulo
    {
        /// <summary>
        /// Helper that writes the change log after a successful insert or update; the constructor
        /// that gets a context builds it with that same context.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais;

        /// <summary>
        /// Column aliases must match the model's property names for mapping, so FORMATO comes back
        /// as Format; the query returns every attribute of one company and item.
        /// </summary>
        private string ObterListaPecItemEstoqueAttributesQuery
        {
            get
            {
                return @"select ID Id,
				EMPRESA Empresa,
				ITEM_ESTOQUE ItemEstoque,
				NAME Name,
				FORMATO Format,
				DATA_ID DataId,
				DATA_TYPE DataType,
				DATA_VALUE DataValue 
			from PEC_ITEM_ESTOQUE_ATTRIBUTES 
			where	EMPRESA = :Empresa
				and	ITEM_ESTOQUE = :ItemEstoque";
            }
        }

        /// <summary>
        /// Adds the ID filter to the list query, so it matches at most the row with that company,
        /// item and id; the update uses it to read the stored values before changing them.
        /// </summary>
        private string AlteraRegistroPecItemEstoqueAttributesSearchQuery
        {
            get { return ObterListaPecItemEstoqueAttributesQuery + @"
				AND ID = :Id"; }
        }
        /// <summary>
        /// Parameters are bound by name from the model's properties, so the model must expose Id,
        /// Empresa, ItemEstoque, Name, Format, DataId, DataType and DataValue.
        /// </summary>
        private string CriaRegistroPecItemEstoqueAttributesQuery
        {
            get
            {
                return @"INSERT INTO PEC_ITEM_ESTOQUE_ATTRIBUTES (ID,
				EMPRESA,
				ITEM_ESTOQUE,
				NAME,
				FORMATO,
				DATA_ID,
				DATA_TYPE,
				DATA_VALUE) 
				VALUES (:Id,
				:Empresa,
				:ItemEstoque,
				:Name,
				:Format,
				:DataId,
				:DataType,
				:DataValue)";
            }
        }

        /// <summary>
        /// Only the descriptive columns change; ID, EMPRESA and ITEM_ESTOQUE only choose the row,
        /// so an update can never move a row to another key.
        /// </summary>
        private string AlteraRegistroPecItemEstoqueAttributesUpdateQuery
        {
            get
            {
                return @"update PEC_ITEM_ESTOQUE_ATTRIBUTES 
				set	NAME = :Name,
					FORMATO = :Format,
					DATA_ID = :DataId,
					DATA_TYPE = :DataType,
					DATA_VALUE = :DataValue 
				where	ID = :Id
					and	EMPRESA = :Empresa
					and	ITEM_ESTOQUE = :ItemEstoque";
            }
        }

        /// <summary>
        /// Returns the ID of a matching row, or nothing when no row matches; callers treat a null
        /// or empty result as the row being absent.
        /// </summary>
        private string GetAtributoQuery
        {
            get { return @"Select ID from PEC_ITEM_ESTOQUE_ATTRIBUTES 
            WHERE 
				ID = :Id
                AND EMPRESA = :Empresa
                AND ITEM_ESTOQUE = :ItemEstoque"; }
        }

        /// <summary>
        /// The parameterless constructor first runs the other one with a null context, then
        /// replaces the helper with one built with no arguments.
        /// </summary>
        public PecItemEstoqueAttributesModulo() : this(null) { _funcoesGerais = new FuncoesGerais(); }
        /// <summary>
        /// Both helper modules are made with their parameterless constructors, not with the context
        /// given to this instance.
        /// </summary>
        private readonly PecParametroModulo pecParametroModulo = new PecParametroModulo();
        private readonly PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();

        public PecItemEstoqueAttributesModulo(IMelveLinDbContext dbContext) : base(dbContext) { _funcoesGerais = new FuncoesGerais(dbContext); }

        /// <summary>
        /// Returns every attribute of the company and item, and runs inside the caller's
        /// transaction when one is passed.
        /// </summary>
        public List<PecItemEstoqueAttributesModel> ObterListaPecItemEstoqueAttributes(int idEmpresa, int idItemEstoque, IDbTransaction transaction = null)
        {
            string sql = ObterListaPecItemEstoqueAttributesQuery;
            return this.DbContext.ObterLista<PecItemEstoqueAttributesModel>(sql, new { Empresa = idEmpresa, ItemEstoque = idItemEstoque }, transaction);
        }

        /// <summary>
        /// Inserts one row and returns a Portuguese status message, not a flag. When at least one
        /// row is affected it logs action "I", using the item number as the key and the same record
        /// as both old and new value.
        /// </summary>
        public string CriaRegistroPecItemEstoqueAttributes(PecItemEstoqueAttributesModel registro, IDbTransaction transaction = null)
        {
            string sql = CriaRegistroPecItemEstoqueAttributesQuery;
            if (this.DbContext.Execute(sql, registro, transaction, true) > 0)
            {
                // The log goes into the same transaction as the insert, so a rollback undoes both.
                _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "I", "PEC_ITEM_ESTOQUE_ATTRIBUTES", registro.ItemEstoque.ToString(), registro, registro, transaction);
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <summary>
        /// Updates the row picked by id, company and item. It logs action "A" with the stored row
        /// as the old value and the incoming record as the new one. A row count of zero gives a
        /// message, not an error.
        /// </summary>
        public string AlteraRegistroPecItemEstoqueAttributes(PecItemEstoqueAttributesModel registro, IDbTransaction transaction = null)
        {
            // consulta holds the stored state before the update runs, so it must be read before
            // Execute.
            var consulta = this.DbContext.QueryFirst<PecItemEstoqueAttributesModel>(AlteraRegistroPecItemEstoqueAttributesSearchQuery, registro);
            string sql = AlteraRegistroPecItemEstoqueAttributesUpdateQuery;
            try
            {
                if (this.DbContext.Execute(sql, registro, transaction, true) > 0)
            {
                _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "A", "PEC_ITEM_ESTOQUE_ATTRIBUTES", registro.ItemEstoque.ToString(), consulta, registro, transaction);
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception e)
            {
                // Any update failure becomes a BeltaroException with status 412 that carries the
                // original exception text.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_ITEM_ESTOQUE_ATTRIBUTES'." +
                    "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// Deletes by the full key, which is id, company and item. It reports the affected row
        /// count in the message, and it wraps any failure in a BeltaroException with status 412
        /// that carries the original exception text.
        /// </summary>
        public string ExcluiRegistroPecItemEstoqueAttributes(PecItemEstoqueAttributesModel registro, IDbTransaction transaction = null)
        {
            string sql = @"delete from 
								PEC_ITEM_ESTOQUE_ATTRIBUTES
						where	ID = :Id
							and	EMPRESA = :Empresa
							and	ITEM_ESTOQUE = :ItemEstoque";
            try
            {
                var resultado = this.DbContext.Execute(sql, new { Id = registro.Id, Empresa = registro.Empresa, ItemEstoque = registro.ItemEstoque}, transaction, true);
                if (resultado > 0)
                {
                    return resultado.ToString() + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_ITEM_ESTOQUE_ATTRIBUTES'." + e.ToString(), (System.Diagnostics.StackTrace)null, 412);
            }
        }

        /// <summary>
        /// Seeds the default attributes only when the company and revenda parameter for inserting
        /// e-commerce items is exactly "S". Otherwise nothing is written and the method returns "".
        /// </summary>
        private string IncluiAttributes(IncluiAttributesRequestModel filtro, IDbTransaction transaction = null)
        {
            string result = "";
            if (pecParametroModulo.GetParametroInserirItensIntegraEcomm(filtro.Empresa, filtro.Revenda) == "S")
            {
                result = PostAtributo(filtro, transaction);
            }

            return result;
        }

        /// <summary>
        /// The twelve default attribute types. Codigo becomes the prefix of each generated row id,
        /// and Nome is stored as DataId.
        /// </summary>
        private List<TipoAttributes> GetListTipoAtributos()
        {
            return new List<TipoAttributes>{ 
                            new TipoAttributes { Codigo = "APRE", Nome = "Apresentação" },
                            new TipoAttributes { Codigo = "ESPE", Nome = "Especificações Técnicas" },
                            new TipoAttributes { Codigo = "APLI", Nome = "Aplicação" },
                            new TipoAttributes { Codigo = "COEM", Nome = "Conteúdo da Embalagem" },
                            new TipoAttributes { Codigo = "GARA", Nome = "Garantia" },
                            new TipoAttributes { Codigo = "BENE", Nome = "Benefícios" },
                            new TipoAttributes { Codigo = "CARA", Nome = "Característica" },
                            new TipoAttributes { Codigo = "PRVA", Nome = "Prazo de Validade" },
                            new TipoAttributes { Codigo = "CONC", Nome = "Conceito" },
                            new TipoAttributes { Codigo = "DETA", Nome = "Detalhes" },
                            new TipoAttributes { Codigo = "PRNO", Nome = "Produto Novo" },
                            new TipoAttributes { Codigo = "PROR", Nome = "Produto Original" }
                        };
        }

        /// <summary>
        /// Looks up the default row of one type. The id is the code followed by company and item
        /// with no separator: "GARA", company 3 and item 150 give "GARA3150".
        /// </summary>
        private string GetAtributo(int Empresa, int ItemEstoque, TipoAttributes tipo, IDbTransaction transaction = null)
        {
            string sql = GetAtributoQuery;
            return this.DbContext.ExecuteScalar<string>(sql, new { Empresa = Empresa, ItemEstoque = ItemEstoque, Id = $"{tipo.Codigo}{Empresa}{ItemEstoque}" }, transaction);
        }

        /// <summary>
        /// Unlike GetAtributo, this uses the type code itself as the row id, so it finds the row
        /// whose ID equals the caller's IdTipoAtributo.
        /// </summary>
        private string GetPaiAtributo(int Empresa, int ItemEstoque, TipoAttributes tipo, IDbTransaction transaction = null)
        {
            string sql = @"Select ID from PEC_ITEM_ESTOQUE_ATTRIBUTES 
                WHERE 
					ID = :Id
                    AND EMPRESA = :Empresa
                    AND ITEM_ESTOQUE = :ItemEstoque";
            return this.DbContext.ExecuteScalar<string>(sql, new { Empresa = Empresa, ItemEstoque = ItemEstoque, Id = tipo.Codigo }, transaction);
        }

        /// <summary>
        /// Inserts an empty text row for each default type that has no row yet, and leaves existing
        /// rows untouched, so repeated calls add nothing new. The result is the message from the
        /// last insert, or "" when none was needed.
        /// </summary>
        private string PostAtributo(IncluiAttributesRequestModel filtro, IDbTransaction transaction = null)
        {
            string result = "";

            foreach(var tipo in GetListTipoAtributos())
            {
                // A null or empty lookup result means the row is missing, so only then is a row
                // created.
                if (string.IsNullOrEmpty(GetAtributo(filtro.Empresa, filtro.ItemEstoque, tipo, transaction)))
                {
                    PecItemEstoqueAttributesModel registro = new PecItemEstoqueAttributesModel
                    {
                        DataId = tipo.Nome,
                        DataType = "Texto",
                        DataValue = "",
                        Empresa = filtro.Empresa,
                        Format = "TEXT",
                        Id = $"{tipo.Codigo}{filtro.Empresa}{filtro.ItemEstoque}",
                        Name = "Informações Detalhadas dos Itens",
                        ItemEstoque = filtro.ItemEstoque
                    };

                    result = CriaRegistroPecItemEstoqueAttributes(registro, transaction);
                }

            }

            return result;
        }

        /// <summary>
        /// Inserts or updates one attribute of a stock item and returns the status message of that
        /// insert or update.
        /// </summary>
        public string SalvarAlterarAtributos(SalvarAttributesRequestModel filtro)
        {
            string result = "";
            // Every check throws a BeltaroException with status 412 before any transaction is
            // opened, so bad input leaves nothing to roll back.
            if (filtro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", (System.Diagnostics.StackTrace)null, 412);
            }
            if (filtro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!", (System.Diagnostics.StackTrace)null, 412);
            }
            if (filtro.ItemEstoque == 0)
            {
                throw new BeltaroException("Nenhum item estoque informado!", (System.Diagnostics.StackTrace)null, 412);
            }
            if (string.IsNullOrEmpty(filtro.IdTipoAtributo))
            {
                throw new BeltaroException("Nenhum id tipo atributo informado!", (System.Diagnostics.StackTrace)null, 412);
            }
            if (string.IsNullOrEmpty(filtro.NomeTipoAtributo))
            {
                throw new BeltaroException("Nenhum nome tipo atributo informado!", (System.Diagnostics.StackTrace)null, 412);
            }
            // Everything from here to the commit shares this transaction, including the default
            // rows that may be seeded.
            var transaction = DbContext.BeginTrasaction();
            try
            {

                // The row id is IdTipoAtributo exactly as given, and IdAtributo is stored as
                // DataId; DataType and Format are fixed to text.
                var registro = new PecItemEstoqueAttributesModel
                {
                    DataId = filtro.IdAtributo,
                    DataType = "Texto",
                    DataValue = filtro.ValorAtributo,
                    Empresa = filtro.Empresa,
                    Format = "TEXT",
                    Id = filtro.IdTipoAtributo,
                    Name = filtro.NomeTipoAtributo,
                    ItemEstoque = filtro.ItemEstoque
                };

                // When no row has this id for the company and item, it inserts the row and then
                // seeds the defaults. The seeding result is discarded, so the returned message
                // comes from this insert. When the row exists it is updated instead.
                if (string.IsNullOrEmpty(GetPaiAtributo(filtro.Empresa, filtro.ItemEstoque, new TipoAttributes { Codigo = filtro.IdTipoAtributo, Nome = filtro.NomeTipoAtributo}, transaction)))
                {
                    result = CriaRegistroPecItemEstoqueAttributes(registro, transaction);

                    IncluiAttributes(new IncluiAttributesRequestModel
                    {
                        Empresa = filtro.Empresa,
                        ItemEstoque = filtro.ItemEstoque,
                        Revenda = filtro.Revenda
                    }, transaction);
                } else
                {
                    result = AlteraRegistroPecItemEstoqueAttributes(registro, transaction);
                }
                // Commits before the e-commerce refresh, so the refresh runs outside the
                // transaction and after the rows are saved.
                DbContext.CommitTransaction(transaction);

                pecItemEstoqueModulo.AtualizaDadosEcommerce(filtro.Empresa, filtro.Revenda, filtro.ItemEstoque);

            }
            catch (Exception ex)
            {
                // Rollback runs for any failure inside the try, including one raised by the helper
                // calls.
                DbContext.RollbackTransaction(transaction);
                // Errors already raised as BeltaroException are rethrown unchanged so their 412
                // status and message survive; anything else is wrapped with a short message and
                // the full text.
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new System.Diagnostics.StackTrace(true));
            }

            return result;
        }

       
    }

    /// <summary>
    /// Extra categories of a stock item. ID_CATEGORIA is a numeric key assigned here, ID is a
    /// string given by the caller that must be unique per company and item, and CATEGORIA_PAI
    /// points to another row's ID_CATEGORIA.
    /// </summary>
    public class PecItemEstoqueCatAdicionaisModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais;

        private string ObterListaPecItemEstoqueCatAdionaisQuery
        {
            get
            {
                return @"select ID_CATEGORIA IdCategoria,
					EMPRESA Empresa,
					ITEM_ESTOQUE ItemEstoque,
					ID Id,
					NAME Name,
					CATEGORIA_PAI CategoriaPai 
			from PEC_ITEM_ESTOQUE_CAT_ADIC 
			where EMPRESA = :Empresa
				and ITEM_ESTOQUE = :ItemEstoque";
            }
        }

        private string AlteraRegistroPecItemEstoqueCatAdionaisSearchQuery
        {
            get { return ObterListaPecItemEstoqueCatAdionaisQuery + @"
				AND ID_CATEGORIA = :IdCategoria"; }
        }

        /// <summary>
        /// Counts rows with this company, item and string ID; zero means the ID is free.
        /// </summary>
        private string VerificaIdQuery
        {
            get
            {
                return @"select COALESCE(COUNT(ID_CATEGORIA), 0)
			from PEC_ITEM_ESTOQUE_CAT_ADIC 
			where EMPRESA = :Empresa
				and ITEM_ESTOQUE = :ItemEstoque
				and ID = :Id";
            }
        }

        /// <summary>
        /// Finds the row by the numeric IdCategoria for the company and item, and may change its
        /// string ID, name and parent.
        /// </summary>
        private string AlteraRegistroPecItemEstoqueCatAdionaisUpdateQuery
        {
            get
            {
                return @"UPDATE PEC_ITEM_ESTOQUE_CAT_ADIC 
			SET ID = :Id,
				NAME = :Name,
				CATEGORIA_PAI = :CategoriaPai
			where EMPRESA = :Empresa
			and ITEM_ESTOQUE = :ItemEstoque
			and ID_CATEGORIA = :IdCategoria";
            }
        }

        /// <summary>
        /// Same constructor chaining as the attribute module: it runs the context constructor with
        /// null, then replaces the helper.
        /// </summary>
        public PecItemEstoqueCatAdicionaisModulo() : this(null) { _funcoesGerais = new FuncoesGerais(); }

        public PecItemEstoqueCatAdicionaisModulo(IMelveLinDbContext dbContext) : base(dbContext) { _funcoesGerais = new FuncoesGerais(dbContext); }

        /// <summary>
        /// The next key is one more than the largest ID_CATEGORIA across the whole table, for every
        /// company: a max of 41 gives 42, and an empty table gives 1.
        /// </summary>
        private int ProximoId(IDbTransaction transaction=null)
        {
            string sql = "SELECT (COALESCE(MAX(ID_CATEGORIA), 0)+1) FROM PEC_ITEM_ESTOQUE_CAT_ADIC";
            return this.DbContext.ObterScalar<int>(sql, null, transaction);
        }
        /// <summary>
        /// Returns the count from VerificaIdQuery for the given company, item and string ID.
        /// </summary>
        private int VerificaId(int empresa, int itemEstoque, string id, IDbTransaction transaction = null)
        {
            string sql = VerificaIdQuery;
            return this.DbContext.ObterScalar<int>(sql, new { Empresa= empresa, ItemEstoque = itemEstoque, Id = id }, transaction);
        }

        public List<PecItemEstoqueCatAdicionaisModel> ObterListaPecItemEstoqueCatAdionais(int Empresa, int ItemEstoque, IDbTransaction transaction = null)
        {
            string sql = ObterListaPecItemEstoqueCatAdionaisQuery;
            return this.DbContext.ObterLista<PecItemEstoqueCatAdicionaisModel>(sql, new { Empresa = Empresa, ItemEstoque = ItemEstoque}, transaction);
        }

        /// <summary>
        /// Inserts only when no row of the company and item already uses registro.Id. Any
        /// IdCategoria the caller set is overwritten with the next table-wide key, and that key is
        /// also the log key.
        /// </summary>
        public string CriaRegistroPecItemEstoqueCatAdionais(PecItemEstoqueCatAdicionaisModel registro, IDbTransaction transaction = null)
        {
            // A duplicate string ID returns a message instead of throwing, so callers must check
            // the text to tell it apart from success.
            if (VerificaId(registro.Empresa, registro.ItemEstoque, registro.Id) == 0)
            {
                registro.IdCategoria = ProximoId();
                string sql = @"INSERT INTO PEC_ITEM_ESTOQUE_CAT_ADIC (ID_CATEGORIA,
							 EMPRESA,
							 ITEM_ESTOQUE,
							 ID,
							 NAME,
							 CATEGORIA_PAI) 
							VALUES	(:IdCategoria,
									 :Empresa,
									 :ItemEstoque,
									 :Id,
									 :Name,
									 :CategoriaPai)";
                if (this.DbContext.Execute(sql, registro, transaction, true) > 0)
                {
                    _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "I", "PEC_ITEM_ESTOQUE_CAT_ADIC", registro.IdCategoria.ToString(), registro, registro, transaction);
                    return "Registro gravado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi gravado";
                }
            }
            else
            {
                return "Já existe uma categoria com esse Id.";

            }
        }

        /// <summary>
        /// Reads the stored row by IdCategoria inside the caller's transaction to use as the old
        /// value in the log, then applies the update.
        /// </summary>
        public string AlteraRegistroPecItemEstoqueCatAdionais(PecItemEstoqueCatAdicionaisModel registro, IDbTransaction transaction = null)
        {
            var consulta = this.DbContext.QueryFirst<PecItemEstoqueCatAdicionaisModel>(AlteraRegistroPecItemEstoqueCatAdionaisSearchQuery, registro, transaction);
            string sql = AlteraRegistroPecItemEstoqueCatAdionaisUpdateQuery;

            try
            {
                if (this.DbContext.Execute(sql, registro, transaction, true) > 0)
                {
                    _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "A", "PEC_ITEM_ESTOQUE_CAT_ADIC", registro.IdCategoria.ToString(), consulta, registro, transaction);
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_ITEM_ESTOQUE_CAT_ADIC'." +
                    "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// Deletes a category only when no row in the table, for any company, names it in
        /// CATEGORIA_PAI. With two children the message reads "...possui 2 categoria(s) filho(s)."
        /// and nothing is deleted.
        /// </summary>
        public string ExcluiRegistroPecItemEstoqueCatAdionais(PecItemEstoqueCatAdicionaisModel registro, IDbTransaction transaction = null)
        {
            try
            {
                string sql = @"select COUNT(ID_CATEGORIA) as Filhos
							 from PEC_ITEM_ESTOQUE_CAT_ADIC
							 where  CATEGORIA_PAI = :IdCategoria";
                int resultado = this.DbContext.ObterScalar<int>(sql, new { IdCategoria = registro.IdCategoria }, transaction);
                if (resultado == 0)
                {
                    sql = @"delete from 
								PEC_ITEM_ESTOQUE_CAT_ADIC 
						 where  ID_CATEGORIA = :IdCategoria
							and	EMPRESA = :Empresa
							and	ITEM_ESTOQUE = :ItemEstoque";
                    // The delete also requires the company and item to match, so a key from
                    // another item deletes nothing and returns the "Nenhum registro" message.
                    resultado = this.DbContext.Execute(sql, new { IdCategoria = registro.IdCategoria, Empresa = registro.Empresa, ItemEstoque = registro.ItemEstoque }, transaction, true);
                    if (resultado > 0)
                    {
                        return resultado.ToString() + " registro(s) excluído(s) com sucesso";
                    }
                    else
                    {
                        return "Nenhum registro foi excluído.";
                    }
                }
                else
                {
                    return "Não é possível excluir essa categoria porque ela possui " + resultado.ToString() +  " categoria(s) filho(s).";
                }
            }
            catch (Exception e)
            {
                // Failures in the child count or in the delete are both wrapped in a
                // BeltaroException with status 412 that carries the original exception text.
                throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_ITEM_ESTOQUE_CAT_ADIC'." + e.ToString(), (System.Diagnostics.StackTrace)null, 412);
            }
        }
    }
}
