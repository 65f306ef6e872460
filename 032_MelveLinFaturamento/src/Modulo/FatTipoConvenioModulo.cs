/*
 * Reads, checks, inserts, updates and deletes rows of FAT_TIPO_CONVENIO, each scoped by EMPRESA
 * and REVENDA. A shared select builder supplies the column aliases that map onto
 * FatTipoConvenioModel and the base filter, and each caller appends its own conditions. Writes run
 * through DbContext with named parameters bound from the model. Each write is then followed by
 * GravaLogAlteracao with an operation code, the table name and a key string built as
 * empresa-revenda-tipo. Update and delete read the current row first so the log can receive its
 * prior state.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Faturamento.Modulo
{
    public class FatTipoConvenioModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new();
        /// <summary>
        /// The query ends inside the WHERE clause, so appended fragments must start with " and" and
        /// may add ordering. The aliases match the model's property names.
        /// </summary>
        private string GetSelect(int empresa, int revenda) =>
            $@"select EMPRESA as Empresa,
                            REVENDA as Revenda,
                            TIPO_CONVENIO as TipoConvenio,
                            DESCRICAO as Descricao,
                            USA_POLITICA_ALCADA as UsaPoliticaAlcada
                            from FAT_TIPO_CONVENIO where EMPRESA = {empresa} and REVENDA = {revenda}";

        public List<FatTipoConvenioModel> GetFatTipoConvenio(int empresa, int revenda)
        {
            // Keeps only codes above zero, sorted ascending; for empresa 1 and revenda 2 this ends
            // "EMPRESA = 1 and REVENDA = 2 and TIPO_CONVENIO> 0 order by TIPO_CONVENIO".
            string select = GetSelect(empresa, revenda) + " and TIPO_CONVENIO> 0 order by TIPO_CONVENIO";
            return Conexao.GetInstance().ObterLista<FatTipoConvenioModel>(select, false);
        }

        public bool VerificaBanco(int empresa, int revenda, int tipoConvenio)
        {
            string select = GetSelect(empresa, revenda) + $" and TIPO_CONVENIO = {tipoConvenio}";
            // Reports true when Obter returns a non-null model for the given key.
            return Conexao.GetInstance().Obter<FatTipoConvenioModel>(select, true) != null;
        }

        public void PostFatTipoConvenio(FatTipoConvenioModel model)
        {
            const string insertComm = @"insert into FAT_TIPO_CONVENIO 
                                 ( EMPRESA , REVENDA , TIPO_CONVENIO , DESCRICAO , USA_POLITICA_ALCADA )
                                values
                                 (:Empresa, :Revenda, :TipoConvenio, :Descricao, :UsaPoliticaAlcada)";

            DbContext.Execute(insertComm, model);
            // The model is passed as both old and new state, since an insert has no prior row.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "FAT_TIPO_CONVENIO",
                $"{model.Empresa}-{model.Revenda}-{model.TipoConvenio}", model, model);
        }

        public void PutFatTipoConvenio(FatTipoConvenioModel model, int empresa, int revenda, int tipoConvenio)
        {
            // Read before the update so the log can record the stored version alongside the new
            // one.
            FatTipoConvenioModel original = DbContext.Obter<FatTipoConvenioModel>(
                GetSelect(empresa, revenda) + $" and TIPO_CONVENIO = {tipoConvenio}");
            
            // The WHERE clause matches on the method arguments, while SET takes TIPO_CONVENIO from
            // the model, so the code can change. EMPRESA and REVENDA are not updated.
            string updateComm = $@"update FAT_TIPO_CONVENIO set
                                     TIPO_CONVENIO = :TipoConvenio,
                                     DESCRICAO = :Descricao,
                                     USA_POLITICA_ALCADA = :UsaPoliticaAlcada
                                 where
                                     EMPRESA = {empresa} and
                                     REVENDA = {revenda} and
                                     TIPO_CONVENIO = {tipoConvenio}";

            DbContext.Execute(updateComm, model);
            // The log key is built from the model, so it carries the new code, not the one
            // matched.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "FAT_TIPO_CONVENIO",
                $"{model.Empresa}-{model.Revenda}-{model.TipoConvenio}", original, model);
        }

        public void DeleteFatTipoConvenio(int empresa, int revenda, int tipoConvenio)
        {
            // Read first because the row no longer exists after the delete. It is logged as both
            // old and new state.
            FatTipoConvenioModel model = DbContext.Obter<FatTipoConvenioModel>(
                GetSelect(empresa, revenda) + $" and TIPO_CONVENIO = {tipoConvenio}");

            string deleteComm = $@"delete from FAT_TIPO_CONVENIO 
                            where
                             EMPRESA = {empresa} and
                             REVENDA = {revenda} and
                             TIPO_CONVENIO = {tipoConvenio}";

            DbContext.Execute(deleteComm);
            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "FAT_TIPO_CONVENIO",
                $"{empresa}-{revenda}-{tipoConvenio}", model,model);
        }
        
    }
}
