/*
 * Manages checklists per Empresa and Revenda in OFI_CHK_CHECKLIST and their item links in
 * OFI_CHK_CHECKLIST_ITEM, and builds a multi-select picker of items joined to their categories.
 * Reads return the checklist rows and, unless a simplified list is requested, each checklist's
 * items with category data. Creating or changing a checklist first checks that its items span at
 * most seven categories. It then writes the header and its links in one transaction by passing
 * that transaction to the link insert and delete methods. Each write opens, commits and rolls back
 * its own transaction only when none is passed in, and rethrows failures as BeltaroException.
 */
using MelveLin.DTO.Models.Oficina.Checklist;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Oficina.Modulo.Checklist
{
    public class OfiChkChecklistModulo : BaseModulo
    {

        /// <summary>
        /// Built from the same DbContext and used only to generate the next CHECKLIST number.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;

        public OfiChkChecklistModulo() : this(null) { }

        public OfiChkChecklistModulo(IMelveLinDbContext dbContext) : base(dbContext) 
        { 
            this.funcoesGerais = new FuncoesGerais(this.DbContext);
        }

        /// <summary>
        /// Configures a SelRegistro with the numeric key column Item, multiple choice and a query
        /// joining items to their categories. It then runs the query and returns the executed
        /// object.
        /// </summary>
        public SelRegistro SelRegistroItem(SelRegistroItem pFiltro)
        {
            var Sel = new SelRegistro();
            Sel.fChaveTipoString = false;
            Sel.fCampoChave = "Item";
            Sel.fSeparadorCampo = ".";
            Sel.fSeparadorRegistro = ",";
            Sel.fCommandText = @"SELECT oci.ITEM_CHECKLIST as Item,
										oci.DES_ITEM_CHECKLIST as Descricao,
										occ.DES_CATEGORIA as Categoria
									FROM OFI_CHK_ITEM oci,
										 OFI_CHK_CATEGORIA occ 
								   WHERE oci.CATEGORIA = occ.CATEGORIA";
            Sel.Colunas = new string[] { "Item", "Descricao", "Categoria" };
            Sel.fMultiplaEscolha = true;
            // Pre-selection comes from the filter's Selecionados text when it is non-empty.
            // Otherwise it is rebuilt from the items currently linked to pFiltro.Checklist; for
            // example, links to items 3 and 8 give "3,8".
            Sel.fSelecionados = string.IsNullOrEmpty(pFiltro.Selecionados) ? RetornaItensSelecionados(pFiltro.Checklist) : pFiltro.Selecionados;
            Sel.execute();
            return Sel;
        }

        /// <summary>
        /// Joins the ItemChecklist values with commas in the order the query returns them; a
        /// checklist with no links gives an empty string.
        /// </summary>
        private string RetornaItensSelecionados(int checklist, IDbTransaction transaction = null)
        {
            var listaItens = ObterListaChecklistItem(checklist, transaction);

            return string.Join(',', listaItens?.Select(x => x.ItemChecklist.ToString()).ToList());
        }

        public List<OfiChkItemResultModel> ObterListaChecklistItem(int checklist, IDbTransaction transaction = null)
        {

            // ITEM_CHECKLIST is selected twice, under the aliases ItemChecklist and ChecklistItem,
            // so both properties of the result model hold the same number.
            string sqlBase = @"SELECT oci.ITEM_CHECKLIST ItemChecklist,
									   occ.CATEGORIA Categoria,
									   occ.DES_CATEGORIA DesCategoria,
                                       oci.ITEM_CHECKLIST ChecklistItem,
									   oci.DES_ITEM_CHECKLIST DesItemChecklist
                                  FROM OFI_CHK_CHECKLIST_ITEM occi,
									   OFI_CHK_ITEM	oci,
									   OFI_CHK_CATEGORIA occ
								 WHERE occi.ITEM_CHECKLIST = oci.ITEM_CHECKLIST
								   AND oci.CATEGORIA = occ.CATEGORIA
                                   AND occi.CHECKLIST = :Checklist";


            return this.DbContext.ObterLista<OfiChkItemResultModel>(sqlBase, new
            {
                Checklist = checklist
            }, transaction);

        }

        public List<OfiChkChecklistResultModel> ObterListaChecklist(OfiChkChecklistModel identificador, bool simplificado = false, bool somenteComItens = false, IDbTransaction transaction = null)
        {

            string sqlBase = @"SELECT occ.CHECKLIST Checklist,
									   occ.EMPRESA Empresa,
									   occ.REVENDA Revenda,
									   occ.DES_CHECKLIST DesChecklist,
									   occ.ATIVO Ativo,
									   occ.OBRIGATORIO_OS ObrigatorioOs
								  FROM OFI_CHK_CHECKLIST occ
								 WHERE occ.EMPRESA = :Empresa
								   AND occ.REVENDA = :Revenda";

            // Filters are appended as text after the base WHERE, and ORDER BY must come last.
            // Ativo and ObrigatorioOs filter only when set to 'S'; any other value, such as 'N',
            // leaves that column unfiltered, so both values are returned.
            var filtros = "";

            if (identificador.Ativo == 'S')
            {
                filtros += " AND occ.ATIVO = :Ativo ";
            }

            if (identificador.ObrigatorioOs == 'S')
            {
                filtros += " AND occ.OBRIGATORIO_OS = :ObrigatorioOs ";
            }

            if(somenteComItens)
            {
                // Keeps only checklists that have at least one row in OFI_CHK_CHECKLIST_ITEM.
                filtros += " AND EXISTS (SELECT 1\n\t\t\t\t\t\t\t\t\t\t\t  FROM OFI_CHK_CHECKLIST_ITEM occi\n\t\t\t\t\t\t\t\t\t\t\t WHERE occi.CHECKLIST = occ.CHECKLIST) ";
            }

            filtros += " ORDER BY occ.DES_CHECKLIST ";

            // identificador supplies :Empresa and :Revenda, plus :Ativo and :ObrigatorioOs when
            // those filters were added.
            List<OfiChkChecklistResultModel> result = this.DbContext.ObterLista<OfiChkChecklistResultModel>(sqlBase + filtros, identificador, transaction);

            // Unless simplificado is set, each returned checklist triggers one more query for its
            // items, so ten checklists mean eleven queries.
            if (!simplificado)
            {
                foreach (var resultItem in result)
                {
                    resultItem.ListaItem = ObterListaChecklistItem(resultItem.Checklist, transaction);
                }
            }

            return result;
        }

        public OfiChkChecklistResultModel ObterRegistroChecklist(OfiChkChecklistBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sqlBase = @"SELECT occ.CHECKLIST Checklist,
									   occ.EMPRESA Empresa,
									   occ.REVENDA Revenda,
									   occ.DES_CHECKLIST DesChecklist,
									   occ.ATIVO Ativo,
									   occ.OBRIGATORIO_OS ObrigatorioOs
								  FROM OFI_CHK_CHECKLIST occ
								 WHERE occ.CHECKLIST = :Checklist";

            // Items are loaded only when the header exists; a missing checklist returns null
            // without a second query.
            var result = this.DbContext.Obter<OfiChkChecklistResultModel>(sqlBase, identificadorRegistro, transaction);

            if (result != null)
            {
                result.ListaItem = ObterListaChecklistItem(identificadorRegistro.Checklist, transaction);
            }

            return result;
        }

        /// <summary>
        /// Inserts one checklist-to-item link. When CriaRegistroChecklist or
        /// AlteraRegistroChecklist calls it, it receives their transaction, so it neither commits
        /// nor rolls back and any failure reaches their catch.
        /// </summary>
        public string CriaRegistroChecklistItem(OfiChkChecklistItemModel registro, IDbTransaction transaction = null)
        {
            string sqlBase = @"INSERT INTO OFI_CHK_CHECKLIST_ITEM (CHECKLIST, ITEM_CHECKLIST)
									VALUES (:Checklist, :ChecklistItem)";

            bool gerenciaCommit = false;

            if (transaction == null)
            {
                transaction = this.DbContext.BeginTrasaction();
                gerenciaCommit = true;
            }

            try
            {
                int RetorSql = this.DbContext.Execute(sqlBase, registro, transaction, true);

                if (gerenciaCommit)
                {
                    this.DbContext.CommitTransaction();
                }

                if (RetorSql > 0)
                    return "Registro gravado com sucesso";

                return "Nenhum registro foi gravado";

            }
            catch
            {
                if (gerenciaCommit)
                {
                    this.DbContext.RollbackTransaction();
                }
  
                
                throw new BeltaroException($"Erro ao inserir registro na tabela 'OFI_CHK_CHECKLIST_ITEM'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.");
            }


        }

        /// <summary>
        /// Returns false when the items span more than seven distinct categories. The first check
        /// groups on the Categoria values carried in the list. The second looks up each item's
        /// stored record through a new OfiChkItemModulo and counts distinct categories from those
        /// records, so the limit also holds against stored data. An empty list passes; eight items
        /// in eight different categories fail.
        /// </summary>
        public bool ValidaCategoriaChecklist(List<OfiChkItemResultModel> listaItens)
        {
            if (listaItens.GroupBy(r => r.Categoria).Count() > 7)
                return false;

            var listaCatProc = new List<int>();
            var objBaseCategoria = new OfiChkItemModulo();

            foreach (var item in listaItens)
            {
                // One lookup per item, each made without the current transaction.
                var itemRetorno = objBaseCategoria.ObterRegistroChecklistItem(new OfiChkItemBaseModel() { ItemChecklist = item.ItemChecklist });

                if (listaCatProc.IndexOf(itemRetorno.Categoria) == -1)
                    listaCatProc.Add(itemRetorno.Categoria);
            }

            if (listaCatProc.Count > 7)
                return false;

            return true;
        }

        public string CriaRegistroChecklist(OfiChkChecklistResultModel registro, IDbTransaction transaction = null)
        {

            // Validation runs before any transaction is opened or key is taken, so a rejected list
            // writes nothing.
            if (!ValidaCategoriaChecklist(registro.ListaItem))
                throw new BeltaroException("Nenhum registro inserido. Limite máximo de categorias (7) atingido, verifique!");


            bool gerenciaCommit = false;

            if (transaction == null)
            {
                transaction = this.DbContext.BeginTrasaction();
                gerenciaCommit = true;
            }

            try
            {
                // The new number is generated per Empresa and Revenda inside the transaction and
                // stored on registro, so both the links below and the caller see it.
                registro.Checklist = funcoesGerais.BuscaProximoNumeroTran(registro.Empresa, registro.Revenda, "OFI_CHK_CHECKLIST", "CHECKLIST", 1, "", 0, transaction);

                string sqlBase = @"INSERT INTO OFI_CHK_CHECKLIST (CHECKLIST, EMPRESA, REVENDA, DES_CHECKLIST, ATIVO, OBRIGATORIO_OS) 
										VALUES (:Checklist, :Empresa, :Revenda, :DesChecklist, :Ativo, :ObrigatorioOs)";

                int RetorSql = this.DbContext.Execute(sqlBase, registro, transaction, true);


                // Links are written only when the header insert affected a row, and all inside the
                // same transaction. When this method owns the transaction, a failing link
                // therefore rolls back the header as well.
                if (RetorSql > 0)
                {
                    foreach (var item in registro.ListaItem)
                    {
                        var itemChecklist = new OfiChkChecklistItemModel() { Checklist = registro.Checklist, ChecklistItem = item.ItemChecklist };

                        this.CriaRegistroChecklistItem(itemChecklist, transaction);
                    }
                }

                if (gerenciaCommit)
                {
                    this.DbContext.CommitTransaction();
                }

                if (RetorSql > 0)
                    return "Registro gravado com sucesso";

                return "Nenhum registro foi gravado";

            }
            catch
            {
                // As in the other methods, the rollback runs only when this method opened the
                // transaction.
                if (gerenciaCommit)
                {
                    this.DbContext.RollbackTransaction();
                }

                throw new BeltaroException($"Erro ao inserir registro na tabela 'OFI_CHK_CHECKLIST'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.");
            }
        }

        public string AlteraRegistroChecklist(OfiChkChecklistResultModel registro, IDbTransaction transaction = null)
        {
            if (!ValidaCategoriaChecklist(registro.ListaItem))
                throw new BeltaroException("Nenhum registro atualizado. Limite máximo de categorias (7) atingido, verifique!");

            string sqlBase = @"UPDATE OFI_CHK_CHECKLIST SET 
									   EMPRESA = :Empresa,
									   REVENDA = :Revenda,
									   DES_CHECKLIST = :DesChecklist,
									   ATIVO = :Ativo,
									   OBRIGATORIO_OS = :ObrigatorioOs
								 WHERE CHECKLIST = :Checklist";

            bool gerenciaCommit = false;

            if (transaction == null)
            {
                transaction = this.DbContext.BeginTrasaction();
                gerenciaCommit = true;
            }

            try
            {
                int RetorSql = this.DbContext.Execute(sqlBase, registro, transaction, true);

                // When the UPDATE matched a row, all existing links are deleted (a null item means
                // all) and recreated from ListaItem, replacing the whole set. An empty ListaItem
                // leaves the checklist with no items. If no row matched, the links are left
                // untouched.
                if (RetorSql > 0)
                {
                    this.ExcluiRegistroChecklistItem(registro.Checklist, null, transaction);

                    foreach (var item in registro.ListaItem)
                    {
                        var itemChecklist = new OfiChkChecklistItemModel() { Checklist = registro.Checklist, ChecklistItem = item.ItemChecklist };

                        this.CriaRegistroChecklistItem(itemChecklist, transaction);
                    }
                }

                if (gerenciaCommit)
                {
                    this.DbContext.CommitTransaction();
                }

                if (RetorSql > 0)
                    return "Registro atualizado com sucesso";

                return "Nenhum registro foi atualizado";

            }
            catch
            {
                if (gerenciaCommit)
                {
                    this.DbContext.RollbackTransaction();
                }

                throw new BeltaroException($"Erro ao atualizar registro na tabela 'OFI_CHK_CHECKLIST'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.");
            }

        }

        /// <summary>
        /// With ChecklistItem null, every link of the checklist is deleted; with a value, only that
        /// item's link is deleted, and its number is written into the SQL text. Returns the number
        /// of rows deleted.
        /// </summary>
        public int ExcluiRegistroChecklistItem(int Checklist, int? ChecklistItem, IDbTransaction transaction = null)
        {
            var pginappIte = ChecklistItem.HasValue ? $" AND ITEM_CHECKLIST = {ChecklistItem}" : "";
            string sqlBase = "DELETE FROM OFI_CHK_CHECKLIST_ITEM WHERE CHECKLIST = :Checklist " + pginappIte;


            bool gerenciaCommit = false;

            if (transaction == null)
            {
                transaction = this.DbContext.BeginTrasaction();
                gerenciaCommit = true;
            }

            try
            {
                int RetorSql = this.DbContext.Execute(sqlBase, new
                {
                    Checklist = Checklist
                },
                transaction, true);

                if (gerenciaCommit)
                {
                    this.DbContext.CommitTransaction();
                }
                
                return RetorSql;
            }
            catch
            {
                if (gerenciaCommit)
                {
                    this.DbContext.RollbackTransaction();
                }

                throw new BeltaroException($"Erro ao excluir registro na tabela 'OFI_CHK_CHECKLIST_ITEM'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.");
            }
        }

        public string ExcluiRegistroChecklist(int Checklist, IDbTransaction transaction = null)
        {

            bool gerenciaCommit = false;

            if (transaction == null)
            {
                transaction = this.DbContext.BeginTrasaction();
                gerenciaCommit = true;
            }

            try
            {
                // Links are deleted before the header so no link rows are left referring to the
                // removed checklist. The counts from both statements are summed; for example,
                // three links plus the header report 4.
                int loteSql = this.ExcluiRegistroChecklistItem(Checklist, null, transaction);


                string sqlBase = "DELETE FROM OFI_CHK_CHECKLIST WHERE CHECKLIST = :Checklist";

                loteSql += this.DbContext.Execute(sqlBase, new OfiChkChecklistModel() { Checklist = Checklist}, transaction, true);

                if (gerenciaCommit)
                {
                    this.DbContext.CommitTransaction();
                }

                if (loteSql > 0)
                    return loteSql.ToString() + " Registro(s) excluído(s) com sucesso";

                // Zero means neither links nor a header existed for that number; the transaction
                // is still committed.
                return " Nenhum registro foi excluído.";

            }
            catch
            {
                if (gerenciaCommit)
                {
                    this.DbContext.RollbackTransaction();
                }

                throw new BeltaroException($"Erro ao excluir registro na tabela 'OFI_CHK_CHECKLIST'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.");
            }

        }

    }
}
