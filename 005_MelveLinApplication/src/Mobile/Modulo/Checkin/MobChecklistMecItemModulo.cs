// MobChecklistMecItemModulo: the items of each step of the mechanic's checklist (MOB_CHECKLIST_MEC_ITEM).
using MelveLin.DTO.Models.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Mobile.Modulo
{
    public class MobChecklistMecItemModulo : BaseModulo
    {
        public MobChecklistMecItemModulo() : base()
        {
        }

        public MobChecklistMecItemModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// The items of one step of the company, by item.
        /// </summary>
        public List<MobChecklistMecItemModel> ObterRegistroMobChecklistMecListaItemPasso(int empresa, int passo, IDbTransaction transaction = null)
        {
            // Inactive items are returned too, since only company and step filter the rows.
            string sql = @"SELECT EMPRESA Empresa,
                                  PASSO Passo,
                                  ITEM Item,
                                  ACAO Acao,
                                  DESCRICAO Descricao,
                                  ATIVO Ativo
                             FROM MOB_CHECKLIST_MEC_ITEM
                            WHERE EMPRESA = :empresa
                              AND PASSO = :passo
                            ORDER BY ITEM";

            return DbContext.ObterLista<MobChecklistMecItemModel>(sql, new { empresa, passo }, transaction);
        }

        /// <summary>
        /// With validaExistente an item whose key (empresa, passo, item) is already recorded is
        /// refused (412) instead of reaching the insert.
        /// </summary>
        public string CriaRegistroMobChecklistMecItem(MobChecklistMecItemModel registro, IDbTransaction transaction = null, bool validaExistente = false)
        {
            // The COUNT runs on the caller's transaction, so it also sees rows written earlier in
            // that transaction. Without validaExistente no check runs and the insert is attempted
            // directly.
            if (validaExistente && DbContext.ObterScalar<int>(@"SELECT COUNT(1) FROM MOB_CHECKLIST_MEC_ITEM
                                                                 WHERE EMPRESA = :Empresa AND PASSO = :Passo AND ITEM = :Item",
                                                               new { registro.Empresa, registro.Passo, registro.Item }, transaction) > 0)
                throw new BeltaroException($"Item {registro.Item} já cadastrado no passo {registro.Passo}!", null, 412);

            string sql = @"INSERT INTO MOB_CHECKLIST_MEC_ITEM (EMPRESA, PASSO, ITEM, ACAO, DESCRICAO, ATIVO)
                           VALUES (:Empresa, :Passo, :Item, :Acao, :Descricao, :Ativo)";

            // Unlike the category insert, the item number comes from the caller rather than from a
            // MAX plus 1. Ativo goes through ?.ToString(), so a null Ativo is sent as null.
            if (DbContext.Execute(sql, new { registro.Empresa, registro.Passo, registro.Item, Acao = registro.Acao.ToString(), registro.Descricao, Ativo = registro.Ativo?.ToString() }, transaction) > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// The row found by the original keys takes the new values, keys included, so an item can
        /// move to another step.
        /// </summary>
        public string AlteraRegistroMobChecklistMecItem(MobChecklistMecItemModel registro, int empresaOriginal, int passoOriginal, int itemOriginal, IDbTransaction transaction = null)
        {
            // The original keys are passed separately because the model already holds the new
            // ones. For example, originals 1, 2, 5 with a model at passo 3, item 1 move that row
            // to step 3 as item 1. No duplicate check like validaExistente runs here.
            string sql = @"UPDATE MOB_CHECKLIST_MEC_ITEM
                              SET EMPRESA = :Empresa,
                                  PASSO = :Passo,
                                  ITEM = :Item,
                                  ACAO = :Acao,
                                  DESCRICAO = :Descricao,
                                  ATIVO = :Ativo
                            WHERE EMPRESA = :empresaOriginal
                              AND PASSO = :passoOriginal
                              AND ITEM = :itemOriginal";

            // The anonymous object's property names are what bind to the :Empresa … :itemOriginal
            // placeholders.
            if (DbContext.Execute(sql, new { registro.Empresa, registro.Passo, registro.Item, Acao = registro.Acao.ToString(), registro.Descricao, Ativo = registro.Ativo?.ToString(), empresaOriginal, passoOriginal, itemOriginal }, transaction) > 0)
                return "Registro alterado com sucesso";

            return "Nenhum registro foi alterado";
        }

        public string ExcluiRegistroMobChecklistMecItem(int empresa, int passo, int item, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM MOB_CHECKLIST_MEC_ITEM
                            WHERE EMPRESA = :empresa
                              AND PASSO = :passo
                              AND ITEM = :item";

            // The count returned by Execute goes into the success message. Zero returns the
            // "Nenhum" text instead of throwing.
            var excluidos = DbContext.Execute(sql, new { empresa, passo, item }, transaction);

            if (excluidos > 0)
                return $"{excluidos} registro(s) excluído(s) com sucesso";

            return "Nenhum registro foi excluído.";
        }
    }
}
