/*
 * Maintains the items of a vehicle verification list in VEI_LISTA_VERIFICACAO_ITEM. Each item is
 * keyed by company, reseller, list number and checklist code, and its position in the list is held
 * in ORDEM. The reads join VEI_CHECK_LIST to bring in the checklist description, so they return
 * only items that have a matching checklist row. Writes go through AtualizaItemLista, IncluirItem
 * and DeletarItemLista, and each writes a change log entry after executing its SQL.
 * ReordenarItemLista renumbers positions from 1 in their current order, and IncluiExcluiItemLista
 * brings the stored items in line with a comma-separated code list by deleting and appending.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Infra.Interfaces;
using Dapper;
using MelveLin.ExceptionManager;

using System.Collections.Generic;
using System;
using System.Linq;
using System.Data.Common;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Extends BaseModulo, whose DbContext property runs every query in this class.
    /// </summary>
    public class VeiListaVerificacaoItemModulo: BaseModulo
    {
        
        /// <summary>
        /// Audit helper called after each insert, update and delete to write a change log entry
        /// with an operation code ("I", "A" or "E"), the table name and a hyphen-joined key.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais;

        /// <summary>
        /// The context is optional and passed straight to BaseModulo;
        /// VeiListaVerificacaoModulo.Delete builds this class with no argument.
        /// </summary>
        public VeiListaVerificacaoItemModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            _funcoesGerais = new FuncoesGerais();
        }
        
        /// <summary>
        /// Finds the item at a given position of a list, matching rows on company, reseller, list
        /// number and ORDEM, and joins VEI_CHECK_LIST for the description.
        /// </summary>
        public VeiListaVerificacaoItemModel GetItemOrdem(int empresa, int revenda, int listaVerificacao, int checkList, int ordem)
        {
            var sql = @"SELECT VLI.EMPRESA AS Empresa,
                                        VLI.REVENDA AS Revenda,
                                        VLI.LISTA_VERIFICACAO AS ListaVerificacao,
                                        VLI.CHECKLIST AS Checklist,
                                        VCL.DES_CHECKLIST DesChecklist,
                                        VLI.ORDEM AS Ordem,
                                        VLI.DELIVERY AS Delivery,
                                        VLI.ISCHECK AS IsCheck
                                FROM VEI_LISTA_VERIFICACAO_ITEM VLI
                                INNER JOIN VEI_CHECK_LIST VCL 
                                        ON ((VCL.EMPRESA = VLI.EMPRESA) 
                                            AND (VCL.REVENDA = VLI.REVENDA)
                                            AND (VCL.CHECKLIST = VLI.CHECKLIST))
                                WHERE VLI.EMPRESA = :empresa
                                AND VLI.REVENDA = :revenda
                                AND VLI.ORDEM = :ordem
                                AND VLI.LISTA_VERIFICACAO = :listaVerificacao";
            return DbContext.Obter<VeiListaVerificacaoItemModel>(sql, new { empresa, revenda, listaVerificacao, checkList, ordem });
        }

        /// <summary>
        /// Overwrites the position, delivery and check values of one item, located by its full key
        /// (company, reseller, list, checklist); the key fields themselves are not changed here.
        /// </summary>
        public void AtualizaItemLista(VeiListaVerificacaoItemModel veiListaVerificacaoItem)
        {
            var sql = @"UPDATE VEI_LISTA_VERIFICACAO_ITEM SET 
                                        ORDEM = :Ordem, 
                                        DELIVERY = :Delivery, 
                                        ISCHECK = :IsCheck
                                        WHERE EMPRESA = :Empresa
                                        AND REVENDA = :Revenda
                                        AND LISTA_VERIFICACAO = :ListaVerificacao
                                        AND CHECKLIST = :Checklist";
                        
            DbContext.Execute(sql, veiListaVerificacaoItem);
            // No prior state is read, so the same object is logged as both the before and after
            // image; the key includes the checklist code, e.g. "1-2-5-30" for company 1, reseller
            // 2, list 5, checklist 30.
            _funcoesGerais.GravaLogAlteracao(veiListaVerificacaoItem.Empresa, veiListaVerificacaoItem.Revenda, "A", "VEI_LISTA_VERIFICACAO_ITEM",
                $"{veiListaVerificacaoItem.Empresa}-{veiListaVerificacaoItem.Revenda}-{veiListaVerificacaoItem.ListaVerificacao}-{veiListaVerificacaoItem.Checklist}", veiListaVerificacaoItem, veiListaVerificacaoItem);
        }

        /// <summary>
        /// Returns every item of a list with its description, sorted by ORDEM. ReordenarItemLista
        /// relies on this sort to hand out new positions, and the list-level Delete uses the count
        /// to refuse removing a list that still has items.
        /// </summary>
        public List<VeiListaVerificacaoItemModel> GetTodosItemLista(int empresa, int revenda, int listaVerificacao)
        {
            var sql = @"SELECT VLI.EMPRESA AS Empresa,
                                        VLI.REVENDA AS Revenda,
                                        VLI.LISTA_VERIFICACAO AS ListaVerificacao,
                                        VLI.CHECKLIST AS Checklist,
                                        VCL.DES_CHECKLIST DesChecklist,
                                        VLI.ORDEM AS Ordem,
                                        VLI.DELIVERY AS Delivery,
                                        VLI.ISCHECK AS IsCheck
                                FROM VEI_LISTA_VERIFICACAO_ITEM VLI
                                INNER JOIN VEI_CHECK_LIST VCL 
                                        ON ((VCL.EMPRESA = VLI.EMPRESA) 
                                            AND (VCL.REVENDA = VLI.REVENDA)
                                            AND (VCL.CHECKLIST = VLI.CHECKLIST))
                                WHERE VLI.EMPRESA = :empresa
                                AND VLI.REVENDA = :revenda
                                AND VLI.LISTA_VERIFICACAO = :listaVerificacao 
                                ORDER BY VLI.ORDEM";
            return DbContext.ObterLista<VeiListaVerificacaoItemModel>(sql, new { empresa, revenda, listaVerificacao });
        }
        
        /// <summary>
        /// Returns only the checklist codes of a list, as strings, ordered by ORDEM and without the
        /// VEI_CHECK_LIST join; IncluiExcluiItemLista compares them against the request.
        /// </summary>
        public List<string> RetornaListaCodigosItens(int empresa, int revenda, int listaVerificacao)
        {
            var sql = @"SELECT 
                                        VLI.CHECKLIST
                                   FROM VEI_LISTA_VERIFICACAO_ITEM VLI                                
                                  WHERE VLI.EMPRESA = :empresa
                                    AND VLI.REVENDA = :revenda
                                    AND VLI.LISTA_VERIFICACAO = :listaVerificacao 
                                  ORDER BY VLI.ORDEM";
            return DbContext.ObterLista<string>(sql, new { empresa, revenda, listaVerificacao });
        }

        /// <summary>
        /// Appends an item at the end of its list. The DTO's Ordem is overwritten, so any position
        /// the caller set is ignored, and DELIVERY and ISCHECK are not among the inserted columns.
        /// </summary>
        public void IncluirItem(VeiListaVerificacaoItemDTOModel veiListaVerificacaoItem)
        {
            // Example: if the highest ORDEM in the list is 4, the new item gets 5.
            veiListaVerificacaoItem.Ordem = 1 + GetMaxOrdemItemLista(veiListaVerificacaoItem.Empresa, veiListaVerificacaoItem.Revenda, veiListaVerificacaoItem.ListaVerificacao);
            var sql = @"INSERT INTO VEI_LISTA_VERIFICACAO_ITEM (EMPRESA, 
                                                                         REVENDA, 
                                                                         LISTA_VERIFICACAO, 
                                                                         CHECKLIST, 
                                                                         ORDEM)
                                                                 VALUES (:Empresa, 
                                                                         :Revenda, 
                                                                         :ListaVerificacao, 
                                                                         :Checklist, 
                                                                         :Ordem)";
            
            DbContext.Execute(sql, veiListaVerificacaoItem);
            // Unlike the update and delete entries, this log key stops at the list number and
            // leaves out the checklist code.
            _funcoesGerais.GravaLogAlteracao(veiListaVerificacaoItem.Empresa, veiListaVerificacaoItem.Revenda, "I", "VEI_LISTA_VERIFICACAO_ITEM",
                $"{veiListaVerificacaoItem.Empresa}-{veiListaVerificacaoItem.Revenda}-{veiListaVerificacaoItem.ListaVerificacao}", veiListaVerificacaoItem, veiListaVerificacaoItem);
        }
        
        /// <summary>
        /// Removes one item after confirming it exists. When reordenar is true, the remaining items
        /// are renumbered 1..n straight after the delete; callers removing several items pass false
        /// and renumber once at the end.
        /// </summary>
        public void DeletarItemLista(int empresa, int revenda, int listaVerificacao, int checklist, bool reordenar = true)
        {
            // The item is loaded first, both to reject an unknown code and to supply the full row
            // for the log entry written after the delete.
            var itemLista = GetItemLista(new VeiListaVerificacaoItemDTOModel { Empresa = empresa, Revenda = revenda, ListaVerificacao = listaVerificacao, Checklist = checklist });

            if (itemLista == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Código de CHECKLIST não encontrado na  lista informada."); 
            }

            var sql = @"DELETE FROM VEI_LISTA_VERIFICACAO_ITEM
                                    WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND LISTA_VERIFICACAO = :ListaVerificacao
                                    AND CHECKLIST = :Checklist";
            // The delete parameters come from the loaded row rather than the arguments, though
            // both carry the same key.
            DbContext.Execute(sql, itemLista);
            
            if (reordenar)
            {
                ReordenarItemLista(itemLista.Empresa, itemLista.Revenda, itemLista.ListaVerificacao);
            }
            
            // The deletion is logged last, so the renumbering updates of the other items reach the
            // log before this entry.
            _funcoesGerais.GravaLogAlteracao(itemLista.Empresa, itemLista.Revenda, "E", "VEI_LISTA_VERIFICACAO_ITEM",
                $"{itemLista.Empresa}-{itemLista.Revenda}-{itemLista.ListaVerificacao}-{itemLista.Checklist}", itemLista, itemLista);
        }
        
        /// <summary>
        /// Renumbers all items of a list as 1, 2, 3... in their current ORDEM order; positions 2, 5
        /// and 9 become 1, 2 and 3. Every item is rewritten through AtualizaItemLista, so each gets
        /// its own log entry even if its position did not change.
        /// </summary>
        public void  ReordenarItemLista(int empresa, int revenda, int listaVerificacao)
        {
            var itensLista = GetTodosItemLista(empresa, revenda, listaVerificacao);
            var ordem = 0;
            foreach (var itemLista in itensLista)
            {
                ordem++;
                itemLista.Ordem = ordem;
                AtualizaItemLista(itemLista);
            }
        }
        
        /// <summary>
        /// Sets item positions from the comma-separated codes in request.Itens, giving each code
        /// its index plus one: "30,10,20" yields 30→1, 10→2 and 20→3. Items of the list that are
        /// not named keep their old ORDEM, and an unknown code raises
        /// BeltaroParametrosRequestInvalidos with that code in the message.
        /// </summary>
        public void AtualizarOrdemItens(ListaItens request)
        {
            // Parsing happens up front, so a non-numeric entry fails before any update runs.
            var listaCodigos = FormataListaInteiros(request.Itens);
            
            foreach (var codigo in listaCodigos)
            {
                var veiListaVerificacaoItem = GetItemLista(new VeiListaVerificacaoItemDTOModel{Empresa = request.Empresa, Revenda = request.Revenda, ListaVerificacao =  request.ListaVerificacao, Checklist = codigo}); 
                if (veiListaVerificacaoItem == null)
                {
                    throw new BeltaroParametrosRequestInvalidos($"Código de CHECKLIST [{codigo}] não encontrado na lista informada.");
                }
                // Array.IndexOf returns the first occurrence, so a code repeated in the request
                // gets the position of its first appearance each time.
                veiListaVerificacaoItem.Ordem = Array.IndexOf(listaCodigos,codigo) + 1;
                AtualizaItemLista(veiListaVerificacaoItem);
            }
        }
        
        /// <summary>
        /// Splits on commas and converts each piece with int.TryParse, throwing
        /// BeltaroParametrosRequestInvalidos for any piece that is not an integer. That includes
        /// the empty piece produced by "1,,2" or by a trailing comma; surrounding spaces are
        /// accepted by TryParse's default number style.
        /// </summary>
        public int[] FormataListaInteiros(string lista)
        {
            return lista.Split(",").Select(codigo =>
            {
                if (!int.TryParse(codigo, out var cod)) throw new BeltaroParametrosRequestInvalidos("Um dos códigos CHECKLIST informados é inválido.");
                return cod;
            }).ToArray();
        }
        
        /// <summary>
        /// Reads the highest ORDEM in a list as a scalar int; IncluirItem adds one to it.
        /// </summary>
        public int GetMaxOrdemItemLista(int empresa, int revenda, int listaVerificacao)
        {
            var sql = @"SELECT MAX(ORDEM) 
                                FROM VEI_LISTA_VERIFICACAO_ITEM
                                WHERE EMPRESA = :empresa
                                AND REVENDA = :revenda
                                AND LISTA_VERIFICACAO = :listaVerificacao";
            var maxOrdem = DbContext.ObterScalar<int>(sql, new { empresa, revenda, listaVerificacao });
            return maxOrdem ;
        }

        /// <summary>
        /// Looks up one item by the full key taken from the DTO's Empresa, Revenda,
        /// ListaVerificacao and Checklist, and forwards the optional transaction to Obter; callers
        /// treat a null result as not found.
        /// </summary>
        public VeiListaVerificacaoItemModel GetItemLista(VeiListaVerificacaoItemDTOModel veiListaVerificacaoItem, DbTransaction transaction = null)
        {
            var sql = @"SELECT VLI.EMPRESA AS Empresa,
                                        VLI.REVENDA AS Revenda,
                                        VLI.LISTA_VERIFICACAO AS ListaVerificacao,
                                        VLI.CHECKLIST AS Checklist,
                                        VCL.DES_CHECKLIST DesChecklist,
                                        VLI.ORDEM AS Ordem,
                                        VLI.DELIVERY AS Delivery,
                                        VLI.ISCHECK AS IsCheck
                                FROM VEI_LISTA_VERIFICACAO_ITEM VLI
                                INNER JOIN VEI_CHECK_LIST VCL 
                                        ON ((VCL.EMPRESA = VLI.EMPRESA) 
                                            AND (VCL.REVENDA = VLI.REVENDA)
                                            AND (VCL.CHECKLIST = VLI.CHECKLIST))
                                WHERE VLI.EMPRESA = :Empresa
                                AND VLI.REVENDA = :Revenda
                                AND VLI.LISTA_VERIFICACAO = :ListaVerificacao
                                AND VLI.CHECKLIST = :Checklist";
            return DbContext.Obter<VeiListaVerificacaoItemModel>(sql, veiListaVerificacaoItem, transaction);
        }

        /// <summary>
        /// Syncs a list's stored items with request.Itens. Codes that are in the database but not
        /// in the request are deleted, and codes that are in the request but not in the database
        /// are appended at the end; the two lists are compared as strings.
        /// </summary>
        public void IncluiExcluiItemLista(ListaItens request)
        {
            var reorganiza = false;

            // Replace writes back into request.Itens, so the caller's request holds the code list
            // without spaces afterwards.
            request.Itens = request.Itens.Replace(" ", "");
            var listaAtual = request.Itens.Split(",").ToList();

            //get direto do banco
            var listaBanco = RetornaListaCodigosItens(request.Empresa, request.Revenda, request.ListaVerificacao);

            // Except also removes duplicates, so a code repeated in the request is inserted at
            // most once.
            var listaDeletar = listaBanco.Except(listaAtual).ToList();
            var listaIncluir = listaAtual.Except(listaBanco).ToList();

            foreach (string deleta in listaDeletar)
            {
                reorganiza = true;
                // These deletes skip the per-item renumbering, and reorganiza records that at
                // least one item was removed.
                DeletarItemLista(request.Empresa, request.Revenda, request.ListaVerificacao, int.Parse(deleta), reordenar: false);
            }
            
            foreach (string incluir in listaIncluir)
            {
                // An empty entry, from an empty request string or doubled commas, ends the insert
                // loop, and any later codes in listaIncluir are not added. An empty request
                // therefore removes every item of the list and adds none.
                if (string.IsNullOrEmpty(incluir))
                {
                    break;
                }
                IncluirItem(new VeiListaVerificacaoItemDTOModel{Empresa = request.Empresa, Revenda = request.Revenda, ListaVerificacao = request.ListaVerificacao, Checklist = int.Parse(incluir)});
                // Any insert clears the flag, so the final renumbering runs only when items were
                // deleted and none were appended after them.
                reorganiza = false;
            }

            if (reorganiza)
            {
                ReordenarItemLista(request.Empresa, request.Revenda, request.ListaVerificacao);
            }
        }
    }
}
