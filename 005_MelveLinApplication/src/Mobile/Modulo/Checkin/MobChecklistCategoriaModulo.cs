// MobChecklistCategoriaModulo: the check-in checklist categories (MOB_CHECKLIST_CATEGORIA), per company.
using MelveLin.DTO.Models.Mobile;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Mobile.Modulo
{
    public class MobChecklistCategoriaModulo : BaseModulo
    {
        public MobChecklistCategoriaModulo() : base()
        {
        }

        public MobChecklistCategoriaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Every category of the company is returned, active or not, ordered by code. The column
        /// aliases map onto the model's properties.
        /// </summary>
        public List<MobChecklistCategoriaModel> ObterListaMobChecklistCategoria(int empresa, IDbTransaction transaction = null)
        {
            string sql = @"SELECT EMPRESA Empresa,
                                  CATEGORIA Categoria,
                                  DESCRICAO Descricao,
                                  ATIVO Ativo
                             FROM MOB_CHECKLIST_CATEGORIA
                            WHERE EMPRESA = :empresa
                            ORDER BY CATEGORIA";

            return DbContext.ObterLista<MobChecklistCategoriaModel>(sql, new { empresa }, transaction);
        }

        /// <summary>
        /// The new category takes the next code of the company (highest CATEGORIA plus 1).
        /// </summary>
        public string CriaRegistroMobChecklistCategoriaOficinaParametro(InsereMobChecklistMntParametrosOficina registro, IDbTransaction transaction = null)
        {
            // The code is computed inside the INSERT … SELECT. If the company's highest CATEGORIA
            // is 4, the new row gets 5. If the company has no rows, COALESCE turns the null MAX
            // into 0, giving 1.
            string sql = @"INSERT INTO MOB_CHECKLIST_CATEGORIA (EMPRESA, CATEGORIA, DESCRICAO, ATIVO)
                           SELECT :Empresa, COALESCE(MAX(CATEGORIA), 0) + 1, :Descricao, :Ativo
                             FROM MOB_CHECKLIST_CATEGORIA
                            WHERE EMPRESA = :Empresa";

            // Ativo is sent as its ToString text. The outcome comes back as a message rather than
            // an exception, so callers tell success from failure by the text.
            if (DbContext.Execute(sql, new { registro.Empresa, registro.Descricao, Ativo = registro.Ativo.ToString() }, transaction) > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }

        public string AlteraRegistroMobChecklistCategoriaOficinaParametro(MobChecklistCategoriaModel registro, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE MOB_CHECKLIST_CATEGORIA
                              SET DESCRICAO = :Descricao,
                                  ATIVO = :Ativo
                            WHERE EMPRESA = :Empresa
                              AND CATEGORIA = :Categoria";

            // Only description and Ativo change. The key (empresa, categoria) picks the row and is
            // never updated. A key that matches nothing returns the "Nenhum" message.
            if (DbContext.Execute(sql, new { registro.Empresa, registro.Categoria, registro.Descricao, Ativo = registro.Ativo.ToString() }, transaction) > 0)
                return "Registro alterado com sucesso";

            return "Nenhum registro foi alterado";
        }

        public string ExcluiRegistroMobChecklistCategoria(int empresa, int categoria, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM MOB_CHECKLIST_CATEGORIA
                            WHERE EMPRESA = :empresa
                              AND CATEGORIA = :categoria";

            // The count Execute returns goes into the message, for example "1 registro(s)
            // excluído(s) com sucesso". Items of MOB_ITEM_CHECKLIST that use this category are not
            // touched here.
            var excluidos = DbContext.Execute(sql, new { empresa, categoria }, transaction);

            if (excluidos > 0)
                return $"{excluidos} registro(s) excluído(s) com sucesso";

            return "Nenhum registro foi excluído.";
        }
    }
}
