/*
 * Maintains interest categories in CAC_CATEGORIA_INTERESSE, keyed by company, dealer and a string
 * category code. Each insert, update and delete is logged through FuncoesGerais.GravaLogAlteracao
 * with tag 'I', 'A' or 'E'. Company and dealer numbers are interpolated into SQL text, while the
 * category code is passed as a ':'-named parameter wherever it is used. Update and delete read the
 * current row before changing it, so the log records the before-image. SelRegistroCatInteresse
 * configures and runs a SelRegistro lookup scoped to one company and dealer.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Linq;

namespace MelveLin.CRM.Modulo
{
    public class CacCategoriasInteresseModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public CacCategoriasInteresseModel[] GetCategoriaInteresses(int empresa, int revenda)
        {
            string sql = $@"SELECT EMPRESA AS empresa,
	                                REVENDA AS revenda,
	                                CATEGORIA_INTERESSE AS categoriaInteresse,
	                                DESCRICAO AS descricao
	                                FROM CAC_CATEGORIA_INTERESSE
                                    WHERE EMPRESA = {empresa} AND REVENDA = {revenda} ORDER BY CATEGORIA_INTERESSE";
            return DbContext.ObterLista<CacCategoriasInteresseModel>(sql).ToArray();
        }

        public void PostCategoriaInteresse(CacCategoriasInteresseModel cacCategoriasInteresseModel)
        {
            string sql = @"INSERT INTO CAC_CATEGORIA_INTERESSE ( EMPRESA, REVENDA, CATEGORIA_INTERESSE, DESCRICAO )
                                    VALUES ( :empresa, :revenda, :categoriaInteresse, :descricao )";
            DbContext.Execute(sql, cacCategoriasInteresseModel);
            // The log key is 'empresa-revenda-categoria', and the inserted model is passed as both
            // before and after values.
            _funcoesGerais.GravaLogAlteracao(cacCategoriasInteresseModel.empresa, cacCategoriasInteresseModel.revenda, "I", "CAC_CATEGORIA_INTERESSE", $"{cacCategoriasInteresseModel.empresa}-{cacCategoriasInteresseModel.revenda}-{cacCategoriasInteresseModel.categoriaInteresse}", cacCategoriasInteresseModel, cacCategoriasInteresseModel);
        }

        public bool VerificaBanco(int empresa, int revenda, string categoriaInteresse)
        {
            string sql = $@"{GetSelectString()} WHERE EMPRESA = {empresa} AND REVENDA = {revenda} AND CATEGORIA_INTERESSE = :categoriaInteresse";

            // True when a row with this category code already exists for the company and dealer.
            return DbContext.Obter<CacCategoriasInteresseModel>(sql, new { categoriaInteresse }) != null;
        }

        private static string GetSelectString()
        {
            return @"SELECT EMPRESA AS empresa,
                        REVENDA AS revenda,
                        CATEGORIA_INTERESSE AS categoriaInteresse,
                        DESCRICAO AS descricao
                        FROM CAC_CATEGORIA_INTERESSE";
        }

        public void PutCategoriaInteresse(CacCategoriasInteresseModel model, string categoriaInteresseUpdate)
        {
            // categoriaInteresseUpdate is the current code and model.categoriaInteresse the new
            // one; the old row is fetched first so the log can show it.
            var originalRegistro = DbContext.Obter<CacCategoriasInteresseModel>($@"{GetSelectString()} where EMPRESA = {model.empresa} and REVENDA = {model.revenda} and CATEGORIA_INTERESSE = :categoriaInteresseUpdate", new { categoriaInteresseUpdate });

            // REVENDA is set to the same value it is matched on, so only the category code and
            // description can change. For example, renaming 'A' to 'B' updates the row whose code
            // is 'A' and logs it under key 'empresa-revenda-B'.
            string sql = @"UPDATE CAC_CATEGORIA_INTERESSE SET CATEGORIA_INTERESSE = :categoriaInteresse,
                                                                    DESCRICAO = :descricao,
                                                                    REVENDA = :revenda
                                                                    WHERE EMPRESA = :empresa
                                                                    AND REVENDA = :revenda
                                                                    AND CATEGORIA_INTERESSE = :categoriaInteresseUpdate";
            // An anonymous object is passed because the SQL needs both the new code and
            // categoriaInteresseUpdate, which the model alone does not hold.
            DbContext.Execute(sql, new { model.empresa, model.revenda, model.categoriaInteresse, model.descricao, categoriaInteresseUpdate });
            _funcoesGerais.GravaLogAlteracao(model.empresa, model.revenda, "A", "CAC_CATEGORIA_INTERESSE", $"{model.empresa}-{model.revenda}-{model.categoriaInteresse}", originalRegistro, model);
        }

        public void DeleteCategoriaInteresse(int empresa, int revenda, string categoriaInteresse)
        {
            // Read before the delete, since the row no longer exists afterwards; it is logged as
            // both before and after values.
            var modeloDel = DbContext.Obter<CacCategoriasInteresseModel>($@"{GetSelectString()} where EMPRESA = {empresa} and REVENDA = {revenda} and CATEGORIA_INTERESSE = :categoriaInteresse", new { categoriaInteresse });
            string sql = $@"DELETE FROM CAC_CATEGORIA_INTERESSE WHERE EMPRESA = {empresa} AND REVENDA = {revenda}  AND CATEGORIA_INTERESSE = :categoriaInteresse";
            DbContext.Execute(sql, new { categoriaInteresse });
            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "CAC_CATEGORIA_INTERESSE", $"{empresa}-{revenda}-{categoriaInteresse}", modeloDel, modeloDel);
        }

        public SelRegistro SelRegistroCatInteresse(SelRegistroEmpRevModel request)
        {
            // The key is a string and single selection is fixed. The request itself is the
            // parameter source, so its Empresa and Revenda values fill :Empresa and :Revenda.
            var selRegistro = new SelRegistro
            {
                fChaveTipoString = true,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoChave = "Categoria",
                fCampoDescricao = "Descrição",
                Colunas = new string[] { "Categoria", "Descrição" },
                fCommandText = $@"  SELECT  CATEGORIA_INTERESSE,
                                            DESCRICAO
                                    FROM    CAC_CATEGORIA_INTERESSE
                                    WHERE   EMPRESA = :Empresa
                                    AND     REVENDA = :Revenda
                                    ORDER   BY CATEGORIA_INTERESSE",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = request.Selecionados,
                Parameters = request
            };

            // execute() is called before returning, so callers get the lookup after it has run.
            selRegistro.execute();

            return selRegistro;
        }
    }
}
