// MobChecklistMecPassoModulo: the steps of the mechanic's checklist (MOB_CHECKLIST_MEC_PASSO), per company.
using MelveLin.DTO.Models.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Mobile.Modulo
{
    public class MobChecklistMecPassoModulo : BaseModulo
    {
        public MobChecklistMecPassoModulo() : base()
        {
        }

        public MobChecklistMecPassoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Every step of the company is returned, active or not, ordered by step number.
        /// </summary>
        public List<MobChecklistMecPassoModel> ObterListaMobChecklistMecPasso(int empresa, IDbTransaction transaction = null)
        {
            string sql = @"SELECT EMPRESA Empresa,
                                  PASSO Passo,
                                  DESCRICAO Descricao,
                                  ATIVO Ativo
                             FROM MOB_CHECKLIST_MEC_PASSO
                            WHERE EMPRESA = :empresa
                            ORDER BY PASSO";

            return DbContext.ObterLista<MobChecklistMecPassoModel>(sql, new { empresa }, transaction);
        }

        /// <summary>
        /// With validaExistente a step whose key (empresa, passo) is already recorded is refused
        /// (412) instead of reaching the insert.
        /// </summary>
        public string CriaRegistroMobChecklistMecPasso(MobChecklistMecPassoModel registro, IDbTransaction transaction = null, bool validaExistente = false)
        {
            // The COUNT runs on the caller's transaction, so a step inserted earlier in it is also
            // found. Without validaExistente the insert is attempted with no check.
            if (validaExistente && DbContext.ObterScalar<int>(@"SELECT COUNT(1) FROM MOB_CHECKLIST_MEC_PASSO
                                                                 WHERE EMPRESA = :Empresa AND PASSO = :Passo",
                                                               new { registro.Empresa, registro.Passo }, transaction) > 0)
                throw new BeltaroException($"Passo {registro.Passo} já cadastrado!", null, 412);

            string sql = @"INSERT INTO MOB_CHECKLIST_MEC_PASSO (EMPRESA, PASSO, DESCRICAO, ATIVO)
                           VALUES (:Empresa, :Passo, :Descricao, :Ativo)";

            // Ativo goes through ?.ToString(), so a null Ativo is sent as null. The step number is
            // the caller's, not computed.
            if (DbContext.Execute(sql, new { registro.Empresa, registro.Passo, registro.Descricao, Ativo = registro.Ativo?.ToString() }, transaction) > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// The row found by the original keys takes the new values, keys included.
        /// </summary>
        public string AlteraRegistroMobChecklistMecPasso(MobChecklistMecPassoModel registro, int empresaOriginal, int passoOriginal, IDbTransaction transaction = null)
        {
            // Changing PASSO rewrites only this row. Items in MOB_CHECKLIST_MEC_ITEM that carry
            // the old step number are not updated by this method. For example, moving step 2 to
            // step 4 leaves those items at passo 2.
            string sql = @"UPDATE MOB_CHECKLIST_MEC_PASSO
                              SET EMPRESA = :Empresa,
                                  PASSO = :Passo,
                                  DESCRICAO = :Descricao,
                                  ATIVO = :Ativo
                            WHERE EMPRESA = :empresaOriginal
                              AND PASSO = :passoOriginal";

            // empresaOriginal and passoOriginal locate the row, while the model supplies the
            // values it receives.
            if (DbContext.Execute(sql, new { registro.Empresa, registro.Passo, registro.Descricao, Ativo = registro.Ativo?.ToString(), empresaOriginal, passoOriginal }, transaction) > 0)
                return "Registro alterado com sucesso";

            return "Nenhum registro foi alterado";
        }

        public string ExcluiRegistroMobChecklistMecPasso(int empresa, int passo, IDbTransaction transaction = null)
        {
            // Only the step row is deleted here. Its items in MOB_CHECKLIST_MEC_ITEM are removed
            // only by ExcluiRegistroMobChecklistMecItem.
            string sql = @"DELETE FROM MOB_CHECKLIST_MEC_PASSO
                            WHERE EMPRESA = :empresa
                              AND PASSO = :passo";

            // The returned count goes into the message. Zero gives the "Nenhum" text rather than
            // an exception.
            var excluidos = DbContext.Execute(sql, new { empresa, passo }, transaction);

            if (excluidos > 0)
                return $"{excluidos} registro(s) excluído(s) com sucesso";

            return "Nenhum registro foi excluído.";
        }
    }
}
