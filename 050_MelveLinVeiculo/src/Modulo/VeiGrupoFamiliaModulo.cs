/*
 * Maintains vehicle family groups in VEI_FAMILIA_GRUPO, each identified by company and group
 * number with a description. It lists groups, checks whether a group exists, and inserts, updates
 * and deletes groups. It also configures a SelRegistro search list for picking groups. Every write
 * is followed by a call to FuncoesGerais.GravaLogAlteracao with an operation letter ("I", "A",
 * "E"), the table name, an "empresa-grupo" key and the old and new records. Update and delete
 * therefore read the current row first so the log can hold what was there. Writes go through
 * DbContext, while those pre-write reads go through Conexao.GetInstance().
 */
using Dapper;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Classe VeiGrupoFamiliaModulo
    /// </summary>
    public class VeiGrupoFamiliaModulo : BaseModulo
    {
        /// <summary>
        /// One FuncoesGerais instance per module, used only to write the change log after each
        /// write.
        /// </summary>
        readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Método que retorna as informações da grupo familia
        /// </summary>
        /// <param name="empresa"></param>
        public List<VeiGrupoFamiliasModel> Get(int empresa)
        {
            // All groups of the company, ordered by group number. An empty list means the company
            // has none.
            string commandSql = @"SELECT EMPRESA AS Empresa,
                                FAMILIA_GRUPO AS FamiliaGrupo,
                                DES_FAMILIA_GRUPO AS DesFamiliaGrupo
                                FROM VEI_FAMILIA_GRUPO 
                                WHERE EMPRESA = :empresa ORDER BY FAMILIA_GRUPO";

            return DbContext.ObterLista<VeiGrupoFamiliasModel>(commandSql, new { empresa = empresa });
        }

        /// <summary>
        /// Método que verifica no banco se já existe registro
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="familiaGrupo"></param>
        public bool VerificaBanco(int empresa, int familiaGrupo)
        {
            // Reuses the shared SELECT and appends the key filter with bound parameters.
            var cmd = GetSelectString() +
                       " WHERE EMPRESA = :empresa AND FAMILIA_GRUPO = :familiaGrupo";

            // Existence is decided solely by whether Obter returns a non-null result for the key.
            return DbContext.Obter<VeiGrupoFamiliasRequest>(cmd, new { empresa = empresa, familiaGrupo = familiaGrupo }) != null;
        }

        /// <summary>
        /// Método que consulta o SELECT da grupo familia
        /// </summary>
        private static string GetSelectString()
        {
            // Base SELECT without a WHERE clause. Callers append their own filter, so the appended
            // text must start with a space and WHERE.
            return @"SELECT EMPRESA AS empresa,
                            FAMILIA_GRUPO AS FamiliaGrupo,
                            DES_FAMILIA_GRUPO AS DesFamiliaGrupo
                            FROM VEI_FAMILIA_GRUPO";
        }

        /// <summary>
        /// Método que cria no banco a grupo familia
        /// </summary>
        /// <param name="veiGrupoFamiliasModel"></param>
        public void Post(VeiGrupoFamiliasModel veiGrupoFamiliasModel)
        {
            // Nothing here checks for an existing group first. Callers wanting to avoid a
            // duplicate key can use VerificaBanco beforehand.
            string cmd = @"INSERT INTO VEI_FAMILIA_GRUPO ( EMPRESA, FAMILIA_GRUPO, DES_FAMILIA_GRUPO )
                                    VALUES ( :Empresa, :FamiliaGrupo, :DesFamiliaGrupo )";

            DbContext.Execute(cmd, veiGrupoFamiliasModel);

            // For an insert the same model is passed as both the old and the new record.
            _funcoesGerais.GravaLogAlteracao(veiGrupoFamiliasModel.Empresa, 1, "I", "VEI_FAMILIA_GRUPO", $"{veiGrupoFamiliasModel.Empresa}-{veiGrupoFamiliasModel.FamiliaGrupo}", veiGrupoFamiliasModel, veiGrupoFamiliasModel);
        }

        /// <summary>
        /// Método que atualiza grupo familia
        /// </summary>
        /// <param name="model"></param>
        public void Put(VeiGrupoFamiliasRequest model)
        {
            // Builds the post-update state from the *Update properties so the log records the new
            // key and description.
            var modelNv = new VeiGrupoFamiliasModel();
            modelNv.Empresa = model.Empresa;
            modelNv.FamiliaGrupo = model.FamiliaGrupoUpdate;
            modelNv.DesFamiliaGrupo = model.DesFamiliaGrupoUpdate;

            // Reads the row by its current key before the update. After the update, a changed
            // FAMILIA_GRUPO would no longer match this key.
            var cmdAv = GetSelectString() + $" WHERE EMPRESA = {model.Empresa} and FAMILIA_GRUPO = {model.FamiliaGrupo}";
            var modelAn = Conexao.GetInstance().Obter<VeiGrupoFamiliasModel>(cmdAv);

            // The group number itself can change. The old key in FamiliaGrupo locates the row and
            // FamiliaGrupoUpdate becomes the new value. Example: FamiliaGrupo 3 with
            // FamiliaGrupoUpdate 5 moves group 3 to number 5.
            var cmd = @"UPDATE VEI_FAMILIA_GRUPO SET FAMILIA_GRUPO = :FamiliaGrupoUpdate, 
                                    DES_FAMILIA_GRUPO = :DesFamiliaGrupoUpdate 
                                    WHERE EMPRESA = :Empresa 
                                    AND FAMILIA_GRUPO = :FamiliaGrupo";

            DbContext.Execute(cmd, model);

            // The log key uses the pre-update group number, so a renumbered group is logged under
            // its old number.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "A", "VEI_FAMILIA_GRUPO", $"{model.Empresa}-{model.FamiliaGrupo}", modelAn, modelNv);
        }

        /// <summary>
        /// Método que deleta no banco a grupo familia
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="familiaGrupo"></param>
        public void Delete(int empresa, int familiaGrupo)
        {
            // Reads the row before deleting it, so the log still has its contents afterwards.
            var cmdAn = GetSelectString() + $" WHERE EMPRESA = {empresa} and FAMILIA_GRUPO = {familiaGrupo}";
            var modelAn = Conexao.GetInstance().Obter<VeiGrupoFamiliasModel>(cmdAn);

            var cmd = @"DELETE FROM VEI_FAMILIA_GRUPO WHERE EMPRESA = :empresa AND FAMILIA_GRUPO = :familiaGrupo";

            // Deleting a key that does not exist affects no rows and is not reported as an error
            // here.
            DbContext.Execute(cmd, new { empresa = empresa, familiaGrupo = familiaGrupo });

            // The pre-delete row is passed as both old and new record for the "E" entry.
            _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "VEI_FAMILIA_GRUPO", $"{empresa}-{familiaGrupo}", modelAn, modelAn);
        }

        /// <summary>
        /// Método que retorna a tela de pesquisa 
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <param name="multiplaEscolha"></param>
        public SelRegistro SelRegistroFamiliaGrupo(SelRegistroFamiliaGrupoModel pFiltro, bool multiplaEscolha)
        {
            // Configures a SelRegistro search list of the company's groups. The group number is
            // the key column and the description the display column.
            SelRegistro _selReg = new SelRegistro();

            // The key is numeric (FAMILIA_GRUPO), so it is marked as not being a string.
            _selReg.fChaveTipoString = false;
            _selReg.fCampoChave = "Grupo";
            _selReg.fCampoDescricao = "Descrição";
            // Separator settings for SelRegistro: "." for fields and "," for records.
            _selReg.fSeparadorCampo = ".";
            _selReg.fSeparadorRegistro = ",";
            // Supplies the value for the :empresa placeholder in the command text below.
            _selReg.Parameters = new { empresa = pFiltro.Empresa };
            _selReg.fCommandText = @" SELECT FAMILIA_GRUPO,
                                                 DES_FAMILIA_GRUPO
                                          FROM VEI_FAMILIA_GRUPO
                                          WHERE EMPRESA = :empresa 
                                          ORDER BY FAMILIA_GRUPO ";
            // The headings follow the SELECT's column order: group number first, then description,
            // matching fCampoChave and fCampoDescricao.
            _selReg.Colunas = new string[] { "Grupo", "Descrição" };
            _selReg.fIndice = 0;
            _selReg.fMultiplaEscolha = multiplaEscolha;
            // Carries over the items the caller had already selected, as given in the filter.
            _selReg.fSelecionados = pFiltro.Selecionados;
            // Executes the configured query before returning, so the caller receives an already
            // executed SelRegistro.
            _selReg.execute();

            return _selReg;

        }

    }
}
