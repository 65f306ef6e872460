/*
 * Keeps the ordered list of checklist items attached to a kit in PEC_KIT_CHECKLIST, where ORDEM
 * numbers each kit's items. GetPecKitChecklist reads a kit's rows joined to PEC_CHECKLIST and is
 * reused by every other method to see the current state. IncluiExcluiCheckList opens a transaction
 * on DbContext and syncs the kit to a comma-separated id list inside it: it adds new ids at the
 * end through InserirPecKitChecklist and removes dropped ids through DeletePecKitChecklist, which
 * renumbers the rest. AlteraOrdemChecklist moves one item up or down by swapping ORDEM with its
 * neighbour, without a transaction. Bad input throws BeltaroException with code 412.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using MelveLin.ExceptionManager;
using System.Linq;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
    public class PecKitChecklistModulo : BaseModulo
    {

        #region CONSTRUTOR

        /// <summary>
        /// Passes null as the context to BaseModulo through the other constructor.
        /// </summary>
        public PecKitChecklistModulo() : this(null)
        {

        }

        public PecKitChecklistModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }

        #endregion

        #region CONSULTAR
        /// <summary>
        /// Zero Empresa or Kit throws 412 before any query runs. The optional transaction is passed
        /// to the query, so callers inside IncluiExcluiCheckList see their own uncommitted inserts,
        /// deletes and renumbering.
        /// </summary>
        public List<PecKitChecklistModel> GetPecKitChecklist(int Empresa, int Kit, IDbTransaction transaction = null)
        {
            if (Empresa == 0)
            {
                throw new BeltaroException("Nenhuma Empresa informada!", (StackTrace)null, 412);
            }

            if (Kit == 0)
            {
                throw new BeltaroException("Nenhum kit informado!", (StackTrace)null, 412);
            }

            // The filter uses the pkc alias because it is appended to the SELECT from
            // GetSelectString, and rows come back in ORDEM order.
            string sql = GetSelectString() + @" WHERE pkc.EMPRESA = :Empresa and 
                                                         pkc.KIT = :Kit
                                                         order by pkc.ORDEM";

            return DbContext.ObterLista<PecKitChecklistModel>(sql, new { Empresa, Kit }, transaction: transaction);
        }

        private static string GetSelectString()
        {
            // Because of the INNER JOIN, a kit row whose checklist has no PEC_CHECKLIST row for
            // the same company is not returned. A TIPO outside '0' to '4' gives a null Tipo, since
            // the CASE has no ELSE.
            return @"SELECT
                                pkc.EMPRESA as Empresa
                                ,pkc.KIT as Kit
                                ,pkc.CHECKLIST as Checklist
                                ,pkc.ORDEM as Ordem
                                ,pc.DES_CHECKLIST Descricao
	                            ,CASE pc.TIPO
		                            WHEN '0'
			                            THEN '0-Inspeção Interna'
		                            WHEN '1'
			                            THEN '1-Inspeção Externa'
		                            WHEN '2'
			                            THEN '2-Veículo Elevado'
		                            WHEN '3'
			                            THEN '3-Veículo no Solo'
		                            WHEN '4'
			                            THEN '4-Viagem de Teste'
		                          END Tipo
                                FROM PEC_KIT_CHECKLIST pkc
                                INNER JOIN PEC_CHECKLIST pc ON (pc.EMPRESA = pkc.EMPRESA AND pc.CHECKLIST = pkc.CHECKLIST)";
        } 
        #endregion

        #region CRUD

        /// <summary>
        /// Returns a message rather than throwing when nothing changes. Example: the kit holds 10,
        /// 20 and 30, and Selecionados is "20,40". Then AssociarAoKit is [40] and
        /// enviarParaExclusao is [10, 30].
        /// </summary>
        public string IncluiExcluiCheckList(InserePecKitChecklistModel pfiltro)
        {
            string Resultado = string.Empty;
            // The transaction opens before validation, so a zero Empresa or Kit is thrown inside
            // the try and rolled back. The catch rethrows a BeltaroException unchanged and wraps
            // anything else with code 500.
            var transaction = DbContext.BeginTrasaction();
            try
            {

                if (pfiltro.Empresa == 0)
                {
                    throw new BeltaroException("Nenhuma empresa informada!", (StackTrace)null, 412);
                }

                if (pfiltro.Kit == 0)
                {
                    throw new BeltaroException("Nenhum kit informado!", (StackTrace)null, 412);
                }

                List<string> lChecklist = new List<string>();

                if (!string.IsNullOrWhiteSpace(pfiltro.Selecionados))
                {
                    // Entries are compared as text with Checklist.ToString(), so an entry only
                    // counts as already associated if it matches exactly, with no spaces.
                    lChecklist = pfiltro.Selecionados.Split(",").ToList();
                }

                // The next ORDEM is the row count plus one. With rows numbered 1..n, as
                // DeletePecKitChecklist leaves them, new items go after the last one. Example: 3
                // rows give Ordem 4.
                string comandoSQLOrdemMaxima = @"select count(ORDEM) as ORDEM from PEC_KIT_CHECKLIST 
                                where EMPRESA = :Empresa and KIT = :Kit";

                int Ordem;

                // pfiltro is the parameter object, so its Empresa and Kit properties bind to
                // :Empresa and :Kit.
                Ordem = DbContext.ExecuteScalar<int>(comandoSQLOrdemMaxima, pfiltro, transaction) + 1;


                List<PecKitChecklistModel> lstAssociados = GetPecKitChecklist(pfiltro.Empresa, pfiltro.Kit, transaction);

                //Busca todos os registros do Kit no banco de dados

                List<string> enviarParaExclusao = lstAssociados.Select(a => a.Checklist.ToString()).Except(lChecklist).ToList();

                // Except returns distinct values, so an id repeated in Selecionados is inserted
                // once.
                List<string> AssociarAoKit = lChecklist.Except(lstAssociados.Select(a => a.Checklist.ToString())).ToList();

                //Caso não tenha nenhum registro no Pec kit checklist
                bool InserirNovo = false;

                // InserirNovo becomes true if any row is inserted or deleted. If neither happens,
                // the message at the end replaces Resultado.
                foreach (var Item in AssociarAoKit)
                {
                    InserirNovo = true;
                    PecKitChecklistModel registro = new PecKitChecklistModel();
                    registro.Empresa = pfiltro.Empresa;
                    registro.Kit = pfiltro.Kit;
                    registro.Ordem = Ordem;
                    registro.Checklist = Item.ToInt();

                    // pfiltro.Kit goes in as ProximoNumero, which InserirPecKitChecklist writes as
                    // the KIT value.
                    string inconsistentes = InserirPecKitChecklist(registro, pfiltro.Kit, transaction);

                    // Only the first insert message is kept. Later ones are added only while
                    // Resultado lacks "inserido", and both possible insert messages contain that
                    // word.
                    if (string.IsNullOrEmpty(Resultado))
                    {
                        Resultado = Resultado + inconsistentes;
                    }
                    else
                    {
                        if (!Resultado.Contains("inserido"))
                        {
                            Resultado = Resultado + System.Environment.NewLine + inconsistentes + System.Environment.NewLine;
                        }
                    }

                    // Each added item takes the next consecutive ORDEM after the current last one.
                    Ordem++;

                }

                foreach (var Item in enviarParaExclusao)
                {

                    InserirNovo = true;
                    // Match by Checklist alone. The Ordem is read again here, because the delete
                    // also filters on ORDEM and each earlier delete renumbers the kit.
                    PecKitChecklistModel pec = GetPecKitChecklist(pfiltro.Empresa, pfiltro.Kit, transaction).Where(c => c.Checklist.Equals(Item.ToInt())).FirstOrDefault();

                    // An id that no longer matches a row is skipped without a message.
                    if (pec != null)
                    {
                        string deletar = DeletePecKitChecklist(pec, transaction);
                        // Delete messages follow the same rule: the first "excluído" message is
                        // added once, after any insert message.
                        if (string.IsNullOrEmpty(Resultado))
                        {
                            Resultado = Resultado + deletar;
                        }
                        else
                        {
                            if (!Resultado.Contains("excluído"))
                            {
                                Resultado = Resultado + System.Environment.NewLine + deletar;
                            }
                        }
                    }

                }

                if (!InserirNovo)
                {
                    Resultado = "Todos os checklist enviado já existe no Kit.";
                }



            }
            catch (Exception ex)
            {
                // Commit runs only after the whole try completes, so every insert and delete is
                // kept or undone together.
                DbContext.RollbackTransaction();
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new StackTrace(true), 500);
            }

            DbContext.CommitTransaction();
            return Resultado;
        }




        /// <summary>
        /// All four key fields must be nonzero or it throws 412. It deletes the row matching all
        /// four, then renumbers the kit's remaining rows 1..n in their current order. Example:
        /// ORDEM 1,2,3,4 with 2 deleted becomes 1,2,3.
        /// </summary>
        public string DeletePecKitChecklist(PecKitChecklistModel model, IDbTransaction transaction = null)
        {
            String msg = "";

            if (model.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", (StackTrace)null, 412);
            }

            if (model.Kit == 0)
            {
                throw new BeltaroException("Nenhum kit informado!", (StackTrace)null, 412);
            }

            if (model.Checklist == 0)
            {
                throw new BeltaroException("Nenhum checklist informado!", (StackTrace)null, 412);
            }

            if (model.Ordem == 0)
            {
                throw new BeltaroException("Nenhuma ordem informada!", (StackTrace)null, 412);
            }

            string sql = @"DELETE from PEC_KIT_CHECKLIST 
                             where EMPRESA = :Empresa and 
                                   KIT = :Kit and
                                   CHECKLIST = :Checklist and
                                   ORDEM = :Ordem";

            // If no row matched, the message is the one worded for inserts.
            msg = DbContext.ExecuteCommand(sql, model, transaction) > 0 ? "Registro excluído com sucesso." : "Nenhum registro foi inserido.";

            // This reads after the delete within the same transaction, so the deleted row is left
            // out. Each update matches by CHECKLIST, not ORDEM, so shifting numbers down cannot
            // hit the wrong row.
            var ret = GetPecKitChecklist(model.Empresa, model.Kit, transaction);
            var count = 1;
            foreach (var r in ret)
            {
                r.Ordem = count;
                sql = @"update PEC_KIT_CHECKLIST set ORDEM = :Ordem
                             where EMPRESA = :Empresa and 
                                   KIT = :Kit and
                                   CHECKLIST = :Checklist";
                DbContext.ExecuteCommand(sql, r, transaction);
                count++;
            }

            return msg;
        }



        /// <summary>
        /// For each request, it finds the kit row with the request's Checklist and swaps it with
        /// its neighbour. 'C' moves it up to ORDEM-1 and 'B' moves it down to ORDEM+1. Example: an
        /// item at 3 with 'C' gives the row at 2 ORDEM 3, and the item gets 2. The kit list is
        /// reloaded per request, so later requests see earlier swaps.
        /// </summary>
        public bool AlteraOrdemChecklist(List<PecKitChecklistRequestModel> lista)
        {
            bool resultado = false;

            foreach (var listaAtualizada in lista)
            {
                if (listaAtualizada.Empresa == 0)
                {
                    throw new BeltaroException("Nenhuma empresa informada!", (StackTrace)null, 412);
                }

                if (listaAtualizada.Kit == 0)
                {
                    throw new BeltaroException("Nenhum kit informado!", (StackTrace)null, 412);
                }

                // No transaction is passed, and the updates below pass null, so each statement
                // stands alone.
                List<PecKitChecklistModel> lst = GetPecKitChecklist(listaAtualizada.Empresa, listaAtualizada.Kit);
                foreach (var itemLista in lst)
                {
                    if (listaAtualizada.Checklist == itemLista.Checklist)
                    {
                        int? Ordem = 0;
                        int? OrdemNovo = 0;
                        int? OrdemMinimo = lst.Min(c => c.Ordem);
                        int? OrdemMaximo = lst.Max(c => c.Ordem);
                        // The request must carry the item's current Ordem. A different value
                        // leaves pec null and ends in the 412 "not found" exception below.
                        PecKitChecklistModel pec = lst.Where(c => { return (c.Checklist == listaAtualizada.Checklist) && (c.Ordem == listaAtualizada.Ordem); }).FirstOrDefault();
                        if (pec is not null)
                        {
                            Ordem = pec.Ordem;
                        }
                        else
                        {
                            resultado = false;
                        }

                        if ((Ordem == OrdemMinimo) && (listaAtualizada.CimaBaixo == 'C'))
                        {
                            resultado = false;
                        }

                        // This else-if runs even when the minimum check above set resultado to
                        // false. So moving the first item up still reaches the update block, where
                        // OrdemNovo == 0 stops it if ORDEM starts at 1.
                        if ((Ordem == OrdemMaximo) && (listaAtualizada.CimaBaixo == 'B'))
                        {
                            resultado = false;
                        }
                        else if (pec is not null)
                        {
                            resultado = true;
                        }

                        if (resultado)
                        {
                            //Diminui o número do checklist
                            if ((listaAtualizada.CimaBaixo == 'C'))
                            {
                                OrdemNovo = Ordem - 1;
                            }
                            else if ((listaAtualizada.CimaBaixo == 'B'))//Adiciona o número do checklist
                            {
                                OrdemNovo = Ordem + 1;
                            }

                            // Reached for an item at ORDEM 1 moved with 'C', and for any CimaBaixo
                            // other than 'C' or 'B', since OrdemNovo then stays 0. The inner loop
                            // ends with no update.
                            if (OrdemNovo == 0)
                            {
                                break;
                            }

                            //Alterar o item que está na posição que o novo item vai ficar para o nº do item atual
                            string sql = @"UPDATE PEC_KIT_CHECKLIST set ORDEM = :OrdemAtual
                                          where EMPRESA = :Empresa
                                          and KIT = :Kit
                                          and Ordem = :OrdemNovo";

                            DbContext.ExecuteCommand(sql, new { OrdemAtual = Ordem, listaAtualizada.Empresa, listaAtualizada.Kit, OrdemNovo }, null, true);

                            resultado = true;

                            // Changes the caller's request object, which then supplies the
                            // parameters of the update by CHECKLIST.
                            listaAtualizada.Ordem = OrdemNovo;

                            sql = @"UPDATE PEC_KIT_CHECKLIST set ORDEM = :Ordem
                                          where EMPRESA = :Empresa
                                          and KIT = :Kit
                                          and CHECKLIST = :Checklist";

                            DbContext.ExecuteCommand(sql, listaAtualizada, null, true);

                            break;
                        }
                        else
                        {
                            if (pec is null)
                            {
                                throw new BeltaroException($"Nenhum Checklist: {itemLista.Checklist} e Ordem: {itemLista.Ordem}  informado foi encontrado!!!!", (StackTrace)null, 412);
                            }
                            // Reached when the last item is moved with 'B', or when pec is null.
                            throw new BeltaroException($"Checklist: {pec.Checklist} e Ordem: {pec.Ordem}  está igual máximo ou mínimo ordem!!!!", (StackTrace)null, 412);
                        }
                    }
                }
            }

            return resultado;
        }

        /// <summary>
        /// KIT is taken from ProximoNumero, not registro.Kit. A null registro returns an empty
        /// string without touching the database.
        /// </summary>
        public string InserirPecKitChecklist(PecKitChecklistModel registro, int ProximoNumero, IDbTransaction transaction = null)
        {
            string msg = "";

            if (registro != null)
            {
                string sql = @" insert into PEC_KIT_CHECKLIST (EMPRESA, 
                                                    KIT, 
                                                    CHECKLIST, 
                                                    ORDEM) 
                                values ( 
                                    :Empresa,
                                    :Kit,
                                    :Checklist,
                                    :Ordem)";

                msg = DbContext.ExecuteCommand(sql, new { registro.Empresa, Kit = ProximoNumero, registro.Checklist, registro.Ordem }, transaction) > 0 ? "Registro inserido com sucesso." : "Nenhum registro foi inserido.";
            }

            return msg;
        }


        #endregion
    }
}
