/*
 * Reads, saves and deletes rows of GER_TEMPLATE_CSS, each holding one CSS text linked to an HTML
 * template through ID_HTML. Atualizar is the save path: it first checks through
 * GerTemplateHtmlModulo that the linked template exists, then updates the row if its ID is found
 * or inserts a new one otherwise. Inserting takes two steps: Insere creates the row with a
 * generated ID and no CSS, then Alterar writes the CSS as a CLOB inside a transaction. Each query
 * aliases its columns to the model's property names so DbContext can map the rows.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using System;
using System.Collections.Generic;

namespace MelveLin.Geral
{
    public class GerTemplateCssModulo : BaseModulo
    {

        public GerTemplateCssModulo() : this(null)
        {
        }

        public GerTemplateCssModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public List<GerTemplateCssModel> ObterLista()
        {
            var sSql = @"Select  ID Id,
                                    ID_HTML IdHtml,
                                    CSS Css
                            From GER_TEMPLATE_CSS
                            Order By ID_HTML";

            var lista = DbContext.ObterLista<GerTemplateCssModel>(sSql);

            return lista;
        }

        public List<GerTemplateCssModel> ObterListaHtml(int IdHtml)
        {
            var sSql = @"Select  ID Id,
                                    ID_HTML IdHtml,
                                    CSS Css
                            From GER_TEMPLATE_CSS
                            Where ID_HTML = :IdHtml";

            // No Order By here, so the CSS entries come back in whatever order the database
            // returns; GerTemplateHtmlModulo.ObterCompleto keeps that order.
            var lista = DbContext.ObterLista<GerTemplateCssModel>(sSql, new { IdHtml });

            return lista;
        }

        public GerTemplateCssModel Obter(int Id)
        {
            var sSql = @"Select  ID Id,
                                    ID_HTML IdHtml,
                                    CSS Css
                            From GER_TEMPLATE_CSS
                            Where ID = :Id";

            var lista = DbContext.Obter<GerTemplateCssModel>(sSql, new { Id });

            return lista;
        }

        /// <summary>
        /// Returns the row's ID: the caller's Id when the row exists, otherwise the newly generated
        /// one, since an Id not found in the table is discarded. A missing HTML template stops the
        /// call with BeltaroException and code 412 before anything is written.
        /// </summary>
        public int Atualizar(GerTemplateCssModel parametros)
        {
            // Built with the parameterless constructor, so the check does not receive this
            // module's DbContext.
            var templateHtmlModulo = new GerTemplateHtmlModulo();
            if (!templateHtmlModulo.ExisteRegistro(parametros.IdHtml))
            {
                throw new BeltaroException("Não existe template HTML cadastrado para este CSS.", null, 412);
            }

            if (this.ExisteRegistro(parametros.Id))
            {
                Alterar(parametros);
            }
            else
            {
                return Insere(parametros);
            }

            return parametros.Id;
        }

        private int Insere(GerTemplateCssModel model)
        {
            var funcoesGerais = new FuncoesGerais();
            // The generated number overwrites model.Id, and the caller's object carries the new ID
            // afterwards.
            model.Id = funcoesGerais.BuscaProximoNumero(1, 1, "GER_TEMPLATE_CSS", "ID", 1, "", 0);

            var sSql = @"Insert into GER_TEMPLATE_CSS (ID, ID_HTML) Values (:Id, :IdHtml)";

            // Only the key columns go in here; the CSS text is written by Alterar as a CLOB
            // parameter on the row just created.
            DbContext.Execute(sSql, new { model.Id, model.IdHtml });

            Alterar(model);

            return model.Id;
        }

        private void Alterar(GerTemplateCssModel model)
        {
            // Commit and rollback are called on DbContext without the transaction object, so they
            // act on the transaction it holds.
            var dbTransaction = DbContext.BeginTrasaction();

            try
            {
                DbContext.Execute("Update GER_TEMPLATE_CSS set CSS = :Css where ID = :Id ",
                    new { model.Id, Css = new DbContextClobParameter(model.Css) }, transaction: dbTransaction);

                DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction();
                // Rethrows after rollback so the caller still sees the original exception.
                throw;
            }
        }

        public bool ExisteRegistro(int Id)
        {
            // Passes the table, filter and bound parameter to the base class's ExisteRegistro.
            return ExisteRegistro("GER_TEMPLATE_CSS", "ID = :Id", new { Id });
        }

        public void Deleta(int Id)
        {
            var sSql = @"Delete from GER_TEMPLATE_CSS Where ID = :Id";

            DbContext.Execute(sSql, new { Id });
        }

        /// <summary>
        /// Removes every CSS row of one HTML template; no error when it has none.
        /// </summary>
        public void DeletaPorHtml(int IdHtml)
        {
            var sSql = @"Delete from GER_TEMPLATE_CSS Where ID_HTML = :IdHtml";

            DbContext.Execute(sSql, new { IdHtml });
        }
    }
}
