/*
 * Stores and edits the VEI_PROFISSAO_CREDERE rows that pair a profession code with profession and
 * occupation values, through the inherited DbContext. All reads reuse the SELECT from
 * GetSelectString. Insert and update refuse a code that another row already holds, raising
 * BeltaroException with 412. Update and delete first confirm that the ID exists, raising 500 if it
 * does not.
 */
using MelveLin.DTO.Models.Financeiro.Cadastros;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiProfissaoCredereModulo : BaseModulo
    {
        public List<VeiProfissaoCredereModel> GetProfissaoCredere()
        {
            return this.DbContext.ObterLista<VeiProfissaoCredereModel>(GetSelectString());
        }

        public VeiProfissaoCredereModel GetProfOcupCredere(int profissao)
        {
            // Callers treat a null result as meaning no row has this profession code.
            string sql = GetSelectString() + " WHERE COD_PROFISSAO = :profissao ";
            return this.DbContext.Obter<VeiProfissaoCredereModel>(sql, new { profissao });
        }

        public void PostProfissaoCredere(VeiPostProfissaoCredereModel model)
        {
            // A match means the code is already taken, so the insert is refused before anything is
            // written.
            var ProfOcupCred = GetProfOcupCredere(model.CodProfissao);
            if (ProfOcupCred != null)
                throw new BeltaroException("Profissão já cadastrada!", (System.Diagnostics.StackTrace)null, 412, "", null);

            if (string.IsNullOrEmpty(model.OcupacaoCredere))
                model.OcupacaoCredere = "";

            // ID is computed inside the statement as the current maximum plus one, or 1 when the
            // table is empty and max yields null; with IDs up to 7 the new row gets 8.
            var sql = @"INSERT INTO VEI_PROFISSAO_CREDERE
                        (ID,COD_PROFISSAO,PROFISSAO_CREDERE,OCUPACAO_CREDERE,
                         DESC_PROFISSAO_CREDERE,DESC_OCUPACAO_CREDERE)
                        values
                        (coalesce((Select max(ID)+1 from VEI_PROFISSAO_CREDERE), 1) ,:CodProfissao,:ProfissaoCredere, :OcupacaoCredere,
                         :DescProfissaoCredere, :DescOcupacaoCredere )";

            this.DbContext.Execute(sql, model);
        }

        public void PutProfissaoCredere(VeiProfissaoCredereModel model)
        {
            if (!VerificaBanco(model.Id))
                throw new BeltaroException("Id não encontrado", (System.Diagnostics.StackTrace)null, 500, "", null);

            var ProfOcupCred = GetProfOcupCredere(model.CodProfissao);
            // The record may keep its own code; only a different row holding the same code blocks
            // the update.
            if (ProfOcupCred != null && ProfOcupCred.Id != model.Id)
                throw new BeltaroException("Profissão já cadastrada!", (System.Diagnostics.StackTrace)null, 412, "", null);

            if (string.IsNullOrEmpty(model.OcupacaoCredere))
                model.OcupacaoCredere = "";

            // ID appears only in the WHERE clause, so every other column can change but the key
            // cannot.
            var sql = @"update VEI_PROFISSAO_CREDERE set
                                COD_PROFISSAO = :CodProfissao,    
                                PROFISSAO_CREDERE = :ProfissaoCredere,
                                OCUPACAO_CREDERE = :OcupacaoCredere,    
                                DESC_PROFISSAO_CREDERE = :DescProfissaoCredere,
                                DESC_OCUPACAO_CREDERE = :DescOcupacaoCredere
                              where
                                 ID = :Id ";

            this.DbContext.Execute(sql, model);
        }

        public void DeleteProfissaoCredere(int id)
        {
            // A missing ID raises 500 rather than silently deleting nothing.
            if (!VerificaBanco(id))
                throw new BeltaroException("Id não encontrado", (System.Diagnostics.StackTrace)null, 500, "", null);

            var sql = @"delete from VEI_PROFISSAO_CREDERE 
                              where ID = :id ";
            this.DbContext.Execute(sql, new { id });
        }

        private bool VerificaBanco(int id)
        {
            // Returns true when the shared SELECT finds a row with this ID; update and delete both
            // use this check.
            var sql = GetSelectString() + $" where ID = :id ";
            var item = this.DbContext.Obter<VeiProfissaoCredereModel>(sql, new { id });
            return item != null;
        }

        private string GetSelectString()
        {
            // The aliases match the model's property names so rows map onto
            // VeiProfissaoCredereModel; callers append a WHERE clause, which the trailing space
            // keeps separate.
            return @"SELECT ID Id,
                        COD_PROFISSAO CodProfissao,    
                        PROFISSAO_CREDERE ProfissaoCredere,
                        OCUPACAO_CREDERE OcupacaoCredere,    
                        DESC_PROFISSAO_CREDERE DescProfissaoCredere,
                        DESC_OCUPACAO_CREDERE DescOcupacaoCredere
                        FROM VEI_PROFISSAO_CREDERE ";
        }
    }
}
