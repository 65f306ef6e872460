/*
 * Manages GER_TEMPLATE_HTML rows, whose IDs correspond to values of a template enum. The list
 * merges stored templates with those enum options that have no row yet, taking each description
 * from the first ';'-separated part of the enum description. ObterCompleto pairs a template's HTML
 * with all its CSS texts from GerTemplateCssModulo, sharing this DbContext. Atualizar passes the
 * Id to TemplateHTMLBase.GetEnum, then updates or inserts, writing the HTML as a CLOB inside a
 * transaction.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Data;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using System.Collections.Generic;
using MelveLin.Infra.Utils;
using System.Linq;

namespace MelveLin.Geral
{
    public class GerTemplateHtmlModulo : BaseModulo, IGerTemplateHTMLModulo
    {
        public GerTemplateHtmlModulo() : this(null)
        {
        }

        public GerTemplateHtmlModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public List<GerTemplateHtmlConsultaModel> ObterLista(bool pCarregaDefault = true)
        {
            var sSql = @"Select  ID Id,
                                    HTML Html
                            From GER_TEMPLATE_HTML
                            Order By ID";

            var lista = DbContext.ObterLista<GerTemplateHtmlConsultaModel>(sSql);
            if (lista != null)
            {
                foreach (var l in lista)
                {
                    // A description such as "A;B" becomes "A".
                    l.Descricao = ((Enum)TemplateHTMLBase.GetEnum(l.Id)).ObterDescricao().Split(';')[0];
                }
            }

            if (pCarregaDefault)
            {
                // Oracle needs FROM DUAL to select literals without a table; other databases take
                // the bare select.
                string dual = DbContext.IsOracle() ? " From Dual " : "";
                sSql = $@"Select ID Id, DESCRICAO Descricao From (";
                List<Utils.Model.ListaSelectModel> listaSelect = EnumExtension.ObterOpcoesSelectDeEnum<TemplateHTMLEnum>();
                // Builds one literal row per enum option. With options 1 "A" and 2 "B" on Oracle
                // the text becomes "Select 1 ID, 'A' DESCRICAO From Dual Union Select 2 ID, 'B'
                // DESCRICAO From Dual".
                for (int i = 0; i < listaSelect.Count; i++)
                {
                    sSql += $"Select {listaSelect[i].Valor} ID, '{listaSelect[i].Descricao.Split(';')[0]}' DESCRICAO {dual} ";
                    // Adds " Union " only between items, never after the last one.
                    if (i < listaSelect.Count - 1)
                    {
                        sSql += " Union ";
                    }
                }

                // The NOT EXISTS subquery, capped to one row by MontaSQLTop, keeps only options
                // whose ID has no stored row. Html is not selected, so those entries carry no
                // HTML.
                sSql += $@") TMP 
                            Where not exists ({CNPUtils.MontaSQLTop("1 From GER_TEMPLATE_HTML GTH Where TMP.ID = GTH.ID", DbContext.IsOracle(), false)})
                            Order By ID";
                var listaDefault = DbContext.ObterLista<GerTemplateHtmlConsultaModel>(sSql);
                // Both lists are sorted on their own, so the merged one is sorted again by Id;
                // when the stored list is null only the defaults are returned.
                if(lista != null)
                {
                    lista.AddRange(listaDefault);
                    return lista.OrderBy(l => l.Id).ToList();
                }
                return listaDefault;
            }
            return lista;
        }

        public GerTemplateHtmlModel Obter(int Id)
        {
            var sSql = @"Select  ID Id,
                                    HTML Html
                            From GER_TEMPLATE_HTML
                            Where ID = :Id";

            var lista = DbContext.Obter<GerTemplateHtmlModel>(sSql, new { Id });

            return lista;
        }

        /// <summary>
        /// Returns null when no template has this Id; otherwise Css holds the CSS texts in the
        /// order ObterListaHtml gives them.
        /// </summary>
        public object ObterCompleto(int Id)
        {
            var template = Obter(Id);

            GerTemplateHtmlCompletoModel retorno = null;
            if (template != null)
            {
                retorno = new GerTemplateHtmlCompletoModel()
                {
                    Id = template.Id,
                    Html = template.Html,
                    Css = new List<string>()
                };

                var listaCss = new GerTemplateCssModulo(DbContext).ObterListaHtml(retorno.Id);
                if (listaCss != null)
                {
                    foreach (var item in listaCss)
                    {
                        retorno.Css.Add(item.Css);
                    }
                }
            }

            return retorno;
        }

        public void Atualizar(GerTemplateHtmlModel parametros)
        {
            // The result is discarded; the call only lets GetEnum act on the Id before any write.
            TemplateHTMLBase.GetEnum(parametros.Id);

            // Unlike the CSS module, the caller's Id is kept on insert, so the row ID matches the
            // enum value.
            if (this.ExisteRegistro(parametros.Id))
            {
                Alterar(parametros);
            }
            else
            {
                Insere(parametros);
            }
        }

        private void Insere(GerTemplateHtmlModel model)
        {
            var sSql = @"Insert into GER_TEMPLATE_HTML (ID) Values (:Id)";

            DbContext.Execute(sSql, new { model.Id });

            // The row is created with only its ID, and Alterar then fills in the HTML.
            Alterar(model);
        }

        private void Alterar(GerTemplateHtmlModel model)
        {
            var dbTransaction = DbContext.BeginTrasaction();

            try
            {
                DbContext.Execute("Update GER_TEMPLATE_HTML set HTML = :Html where ID = :Id ",
                    new { model.Id, Html = new DbContextClobParameter(model.Html) }, transaction: dbTransaction);

                DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                // Undoes the HTML update and rethrows, so a failed write leaves the earlier
                // content.
                DbContext.RollbackTransaction();
                throw;
            }
        }

        public bool ExisteRegistro(int Id)
        {
            return ExisteRegistro("GER_TEMPLATE_HTML", "ID = :Id", new { Id });
        }
    }
}
