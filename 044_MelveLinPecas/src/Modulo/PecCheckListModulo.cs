/*
 * Reads, inserts, updates and deletes PEC_CHECKLIST rows for one company, and builds a record
 * picker over them. Every read reuses the select text from GetSelectString, whose column aliases
 * match the model's property names so that rows map onto PecCheckListModel. Each write goes
 * through the shared Conexao instance and is then passed to GravaLogAlteracao. The update and
 * delete read the existing row first, so it can be logged as the previous state.
 * SelRegistroCheckList takes its company from the filter object it is given, not from this
 * instance.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulo
{
    /// <summary>
    /// Responsável por manipular registros de PEC_CHECKLIST na base de dados.
    /// </summary>
    public class PecCheckListModulo : BuscaSelRegistro
    {
        /// <summary>
        /// One instance per module object, used only for the change-log calls after each write.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Empresa da pesquisa
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Retorna uma lista de CheckList
        /// </summary>
        public List<PecCheckListModel> GetPecCheckList(int empresa)
        {
            // The filter and ordering are appended directly after the table name of the base
            // select, so rows come back sorted by CHECKLIST.
            var sql = GetSelectString() + $" WHERE EMPRESA = {empresa} order by CHECKLIST";
            return Conexao.GetInstance().ObterLista<PecCheckListModel>(sql);

        }

        /// <summary>
        /// Retorna a string de consulta de CheckList
        /// </summary>
        private static string GetSelectString()
        {
            // Callers append WHERE or ORDER BY text right after the table name, so this text must
            // end with the FROM clause.
            string sqlSelect = @"select 
                        EMPRESA as empresa,
                        CHECKLIST as checklist,
                        DES_CHECKLIST as desChecklist,
                        TIPO as tipo
                      from PEC_CHECKLIST";

            return sqlSelect;
        }

        /// <summary>
        /// Insere um registro na tabela PEC_CHECKLIST
        /// </summary>
        public void PostPecCheckList(PecCheckListModel model)
        {
            // The colon-prefixed parameters are bound from the model properties with the same
            // names.
            string sql = @"insert into PEC_CHECKLIST 
                                    ( EMPRESA , CHECKLIST , DES_CHECKLIST , TIPO )
                                values
                                    (:empresa, :checklist, :desChecklist, :tipo)";

            Conexao.GetInstance().Execute(sql, model);
            // On insert the same model is logged as both old and new state; the key text joins
            // company and checklist with a hyphen, so company 3 with checklist 12 gives "3-12".
            _funcoesGerais.GravaLogAlteracao(model.empresa, 1, "I", "PEC_CHECKLIST", model.empresa + "-" + model.checklist, model, model);
        }

        /// <summary>
        /// Atualiza um registro na tabela PEC_CHECKLIST
        /// </summary>
        public void PutPecCheckList(PecCheckListModel model, int empresa, int checklist)
        {
            // The current row is read before the update so the old state can be logged; if no row
            // matches, this is null and the update changes nothing.
            var checkListAntigo = Conexao.GetInstance().Obter<PecCheckListModel>(GetSelectString() + $" where EMPRESA = {empresa} and CHECKLIST = {checklist}");
            // The WHERE clause uses the method arguments while SET takes the model's values, so
            // the checklist number can be changed; EMPRESA is never updated.
            string sql = $@"update PEC_CHECKLIST set
                                    CHECKLIST = :checklist,
                                    DES_CHECKLIST = :desChecklist,
                                    TIPO = :tipo
                                where
                                    EMPRESA = {empresa} and
                                    CHECKLIST = {checklist}";

            Conexao.GetInstance().Execute(sql, model);
            // The log key uses the model's values, meaning the new checklist number.
            _funcoesGerais.GravaLogAlteracao(model.empresa,1, "A", "PEC_CHECKLIST", model.empresa + "-" + model.checklist, checkListAntigo, model);
        }

        /// <summary>
        /// Deleta o registro na tabela PEC_CHECKLIST
        /// </summary>
        public void DeletePecCheckList(int empresa, int checklist)
        {
            // The row is captured before deletion, since afterwards it can no longer be read.
            var checkListAntigo = Conexao.GetInstance().Obter<PecCheckListModel>(GetSelectString() + $" where EMPRESA = {empresa} and CHECKLIST = {checklist}");
            string sql = $@"delete from PEC_CHECKLIST 
                                where
                                    EMPRESA = {empresa} and
                                    CHECKLIST = {checklist}";

            Conexao.GetInstance().ManipulasiData(sql);
            // The deleted row is logged as both old and new state.
            _funcoesGerais.GravaLogAlteracao(empresa,1, "E", "PEC_CHECKLIST", empresa + "-" + checklist, checkListAntigo, checkListAntigo);
        }



        /// <summary>
        /// Verifica se a empresa e o checklist informados existem no PEC_CHECKLIST.
        /// </summary>
        public bool VerificaBanco(int empresa, int checklist)
        {
            string sql = $@"{GetSelectString()} WHERE EMPRESA = {empresa} and CHECKLIST = {checklist}";
            PecCheckListModel model = Conexao.GetInstance().Obter<PecCheckListModel>(sql);

            return model != null;
        }

        public SelRegistro SelRegistroCheckList(PecCheckListModulo pfiltro, bool multipla)
        {
            // Rejects a filter without a company before any query is built.
            if (pfiltro.Empresa == 0)
                throw new BeltaroException("Nenhuma Empresa informada!");

            SelRegistro inst = new SelRegistro();
            inst.fChaveTipoString = false;
            inst.fCampoChave = "Código";
            inst.fSeparadorCampo = ".";
            inst.fSeparadorRegistro = ",";
            inst.Colunas = new string[] { "Código", "Tipo", "Descrição" };
            // Query columns and Colunas follow the same order: code, type, description.
            inst.fCommandText = @$"select CHECKLIST Codigo, TIPO Type, DES_CHECKLIST Descricao from PEC_CHECKLIST where EMPRESA={pfiltro.Empresa}
                                                order by CHECKLIST";
            inst.fIndice = 0;
            inst.fMultiplaEscolha = multipla;
            // Keys already selected are carried over from the filter object.
            inst.fSelecionados = pfiltro.Selecionados;

            inst.fCampoDescricao = "Descrição";

            // Runs the configured command on the picker, which is then returned for the caller to
            // use.
            inst.execute();
            return inst;
        }
    }
}
