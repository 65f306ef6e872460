/*
 * Manages checklist items in OFI_CHK_ITEM: it lists and fetches them joined with their category
 * description, builds a category picker over OFI_CHK_CATEGORIA, and inserts, updates and deletes
 * rows. The three write methods share one pattern. If no transaction is passed, they open one on
 * DbContext, commit after the statement, and roll back on any exception. If the caller passes a
 * transaction, commit and rollback are left to the caller. Insert takes its key from
 * FuncoesGerais, and delete first checks OFI_CHK_CHECKLIST_ITEM for references.
 */
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using MelveLin.DTO.Models.Base;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Checklist;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo.Checklist;
	///<summary>
	///ModuloOfiChkItem
	///</summary>	
	public class OfiChkItemModulo : BaseModulo
	{
		readonly FuncoesGerais funcoesGerais;

        public OfiChkItemModulo(): this(null) { }

		public OfiChkItemModulo(IMelveLinDbContext dbContext) : base(dbContext) 
		{
			// Built on the module's own DbContext, so the key lookup in the insert method uses the
			// same context as the statements here.
			funcoesGerais = new FuncoesGerais(DbContext);
		}
		
		public SelRegistro SelRegistroCategoria(BuscaSelRegistro pFiltro)
		{
			// Single-choice picker keyed by the numeric Categoria column, with the caller's
			// current selection passed through from the filter.
			SelRegistro selRegistro = new SelRegistro
			{
				fChaveTipoString = false,
				fCampoChave = "Categoria",
				fCampoDescricao = "Descricao",
				fSeparadorCampo = ".",
				fSeparadorRegistro = ",",
				fCommandText =	@"SELECT CATEGORIA as Categoria,
								 DES_CATEGORIA as Descricao
							FROM OFI_CHK_CATEGORIA",
				Colunas = new string[] {"Categoria","Descricao"},
				fIndice = 0,
				fMultiplaEscolha = false,
				fSelecionados = pFiltro.Selecionados
			};

			// The picker is executed before it is returned, so the caller gets it already run
			// against the query.
			selRegistro.execute();
			return selRegistro;
		}

        public List<OfiChkItemResultModel> ObterListaChecklistItem(IDbTransaction transaction = null)
		{
			// The join is written in the WHERE clause, so an item whose category has no row in
			// OFI_CHK_CATEGORIA is left out of the list.
			string query = @"SELECT oci.ITEM_CHECKLIST ItemChecklist, 
							   oci.CATEGORIA Categoria, 
							   oci.DES_ITEM_CHECKLIST DesItemChecklist,
							   occ.DES_CATEGORIA DesCategoria
						  FROM OFI_CHK_ITEM oci,
							   OFI_CHK_CATEGORIA occ
						 WHERE oci.CATEGORIA = occ.CATEGORIA";

			// The query has no parameters, hence the empty parameter object.
			return DbContext.ObterLista<OfiChkItemResultModel>(query, new { }, transaction);
		}

		public OfiChkItemResultModel ObterRegistroChecklistItem(OfiChkItemBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string query = @"SELECT oci.ITEM_CHECKLIST ItemChecklist, 
							   oci.CATEGORIA Categoria, 
							   oci.DES_ITEM_CHECKLIST DesItemChecklist,
							   occ.DES_CATEGORIA DesCategoria
						  FROM OFI_CHK_ITEM oci,
							   OFI_CHK_CATEGORIA occ
						 WHERE oci.CATEGORIA = occ.CATEGORIA
                           AND oci.ITEM_CHECKLIST = :ItemChecklist";	
			
			// Only the ItemChecklist property of identificadorRegistro is bound, to
			// :ItemChecklist.
			return DbContext.Obter<OfiChkItemResultModel>(query, identificadorRegistro, transaction);
		}

		public string CriaRegistroChecklistItem(OfiChkItemBaseModel registro, IDbTransaction transaction = null)
		{
			const string query = @"INSERT INTO OFI_CHK_ITEM (ITEM_CHECKLIST, CATEGORIA, DES_ITEM_CHECKLIST) 
							VALUES (:ItemChecklist, :Categoria, :DesItemChecklist)";
			
			// True only when this method opened the transaction, and so must commit or roll it
			// back itself.
			bool tranLocal = false;
			
			// Inicia Uma Transação Local
			if (transaction == null)
			{
				transaction = DbContext.BeginTrasaction();
				tranLocal = true;
			}

			try
			{
				// Busca primeiro número disponível da tabela pesquisada
				registro.ItemChecklist = funcoesGerais.BuscaProximoNumeroTran(1, 1, "OFI_CHK_ITEM", "ITEM_CHECKLIST", 1, "", 0, transaction); 
				
				// registro.ItemChecklist now holds the number just fetched inside this
				// transaction, so any key the caller set is replaced, and the caller's object
				// carries the assigned key afterwards.
				int result = DbContext.Execute(query, registro, transaction);
				// efetiva a transacao
				if (tranLocal)
				{
					DbContext.CommitTransaction();
				}

				// Zero affected rows is reported by message, not by an exception.
				return result > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";
			}
			catch
			{
				// desfaz transacao em caso de erro
				if (tranLocal)
				{
					DbContext.RollbackTransaction();
				}
				// The original exception is dropped and replaced by this fixed message, whatever
				// the real cause was.
				throw new BeltaroException("Erro ao inserir registro na tabela 'OFI_CHK_ITEM'." +
				                        "Verifique se a tabela está em uso, ou se há alguma FK vinculada.");
			}
		}

		public string AlteraRegistroChecklistItem(OfiChkItemModel registro, IDbTransaction transaction = null)
		{
			const string query = @"UPDATE OFI_CHK_ITEM SET 
							   CATEGORIA = :Categoria,
							   DES_ITEM_CHECKLIST = :DesItemChecklist 
						 WHERE ITEM_CHECKLIST = :ItemChecklist";
			
			bool tranLocal = false;
			
			// Inicia Uma Transação Local
			if (transaction == null)
			{
				transaction = DbContext.BeginTrasaction();
				tranLocal = true;
			}
			
			try
			{
				// An unknown ItemChecklist matches no row, so the result is 0 and the method
				// returns the "nothing updated" message without error.
				int result = DbContext.Execute(query, registro, transaction);
				// efetiva a transacao
				if (tranLocal)
				{
					DbContext.CommitTransaction();
				}

				return result > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
			}
			catch
			{
				// desfaz transacao em caso de erro
				if (tranLocal)
				{
					DbContext.RollbackTransaction();
				}
				throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_CHK_ITEM'." +
				                        "Verifique se a tabela está em uso, ou se há alguma FK vinculada.");
			}					
		}

		public string ExcluiRegistroChecklistItem(int ItemChecklist, IDbTransaction transaction = null)
		{
			// The reference check runs before any transaction is opened, and the caller's
			// transaction is not passed to it.
			string queryChild = "SELECT 1 FROM OFI_CHK_CHECKLIST_ITEM occi WHERE occi.ITEM_CHECKLIST = :ItemChecklist";	
			// SELECT 1 yields 1 when at least one checklist uses the item, so the delete is
			// refused with status code 412 before anything is changed.
			if (DbContext.ObterScalar<int>(queryChild, new { ItemChecklist }) > 0)
			{
				throw new BeltaroException("Não foi possível excluir o registro, pois existem um ou mais Checklists vinculados à ele.", (StackTrace)null, 412);
			}

			const string query = @"DELETE FROM OFI_CHK_ITEM WHERE ITEM_CHECKLIST = :ItemChecklist";
			bool tranLocal = false;
			
			// Inicia Uma Transação Local
			if (transaction == null)
			{
				transaction = DbContext.BeginTrasaction();
				tranLocal = true;
			}

			try
			{
				// The id is wrapped in a model so that the named :ItemChecklist parameter binds to
				// its property.
				int result = DbContext.Execute(query, new OfiChkItemModel() {ItemChecklist = ItemChecklist}, transaction);
				// efetiva a transacao
				if (tranLocal)
				{
					DbContext.CommitTransaction();
				}

				// The count is put into the message; one deleted row gives "1 registro(s)
				// excluído(s) com sucesso".
				return result > 0 ? $"{result} registro(s) excluído(s) com sucesso" : "Nenhum registro foi excluído.";
			}
			catch
			{
				// desfaz transacao em caso de erro
				if (tranLocal)
				{
					DbContext.RollbackTransaction();
				}
				throw new BeltaroException("Erro ao excluir registro na tabela 'OFI_CHK_ITEM'." +
				                        "Verifique se a tabela está em uso, ou se há alguma FK vinculada.");
			}
		}
	}
