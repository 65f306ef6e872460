// MobItemChecklistModulo: the check-in checklist items (MOB_ITEM_CHECKLIST), per company, each in a category.
using MelveLin.DTO.Models.Mobile;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Mobile.Modulo
{
    public class MobItemChecklistModulo : BaseModulo
    {
        public MobItemChecklistModulo() : base()
        {
        }

        public MobItemChecklistModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// The items of the company with the description of their category ('SEM CATEGORIA' when
        /// the item has none), by category and item description.
        /// </summary>
        public List<MobItemChecklistDesCategoria> ObterListaMobItemChecklistComDesCategoria(int empresa, IDbTransaction transaction = null)
        {
            // The LEFT JOIN keeps items whose CATEGORIA matches no category of the company, or is
            // null. For those, COALESCE supplies 'SEM CATEGORIA'. Ordering uses MCC.DESCRICAO, so
            // those rows sort where the database places nulls, not by the 'SEM CATEGORIA' text.
            string sql = @"SELECT MIC.EMPRESA Empresa,
                                  MIC.ITEM_CHECKLIST ItemChecklist,
                                  MIC.DESCRICAO Descricao,
                                  MIC.TIPO Tipo,
                                  MIC.CATEGORIA Categoria,
                                  COALESCE(MCC.DESCRICAO, 'SEM CATEGORIA') DesCategoria
                             FROM MOB_ITEM_CHECKLIST MIC
                             LEFT JOIN MOB_CHECKLIST_CATEGORIA MCC
                               ON MCC.EMPRESA = MIC.EMPRESA
                              AND MCC.CATEGORIA = MIC.CATEGORIA
                            WHERE MIC.EMPRESA = :empresa
                            ORDER BY MCC.DESCRICAO, MIC.DESCRICAO";

            return DbContext.ObterLista<MobItemChecklistDesCategoria>(sql, new { empresa }, transaction);
        }

        /// <summary>
        /// The new item takes the next code of the company (highest ITEM_CHECKLIST plus 1).
        /// </summary>
        public string CriaRegistroMobItemChecklistOficinaParametro(MobItemChecklistModelOficina registro, IDbTransaction transaction = null)
        {
            // If the company's highest ITEM_CHECKLIST is 7, the new item gets 8. If the company
            // has no items, it gets 1. The model is the parameter object, so its property names
            // must match the placeholders. Any ItemChecklist value it carries is ignored here.
            string sql = @"INSERT INTO MOB_ITEM_CHECKLIST (EMPRESA, ITEM_CHECKLIST, DESCRICAO, TIPO, CATEGORIA)
                           SELECT :Empresa, COALESCE(MAX(ITEM_CHECKLIST), 0) + 1, :Descricao, :Tipo, :Categoria
                             FROM MOB_ITEM_CHECKLIST
                            WHERE EMPRESA = :Empresa";

            if (DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }

        public string AlteraRegistroMobItemChecklistOficinaParametro(MobItemChecklistModelOficina registro, IDbTransaction transaction = null)
        {
            // Same model as the insert. Here ItemChecklist picks the row together with Empresa and
            // is never changed.
            string sql = @"UPDATE MOB_ITEM_CHECKLIST
                              SET DESCRICAO = :Descricao,
                                  TIPO = :Tipo,
                                  CATEGORIA = :Categoria
                            WHERE EMPRESA = :Empresa
                              AND ITEM_CHECKLIST = :ItemChecklist";

            if (DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro alterado com sucesso";

            return "Nenhum registro foi alterado";
        }

        public string ExcluiRegistroMobItemChecklist(int empresa, int itemChecklist, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM MOB_ITEM_CHECKLIST
                            WHERE EMPRESA = :empresa
                              AND ITEM_CHECKLIST = :itemChecklist";

            // The count returned by Execute goes into the success message. Zero rows gives the
            // "Nenhum" text.
            var excluidos = DbContext.Execute(sql, new { empresa, itemChecklist }, transaction);

            if (excluidos > 0)
                return $"{excluidos} registro(s) excluído(s) com sucesso";

            return "Nenhum registro foi excluído.";
        }
    }
}
