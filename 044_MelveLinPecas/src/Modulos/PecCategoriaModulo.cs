/*
 * Offers part-category selection and lookup for a company. SelPecCategoria configures a
 * SelRegistro with a bound company parameter, orders it by code or by description, and executes
 * it. ExisteRegistro passes the table, condition and parameters to the base class check.
 * SelRegistroPecCategoriaDesconsiderar turns comma-separated exclusion strings into integer codes.
 * It queries the company's categories without those codes and hands the rows, with display
 * settings, to SelRegistroDadosMocados.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    public class PecCategoriaModulo : BaseModulo
    {
        public PecCategoriaModulo() : this(null) { }
        public PecCategoriaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Index 0 orders by code and index 1 by description. The company is bound as a parameter
        /// rather than written into the SQL. Any other index leaves the command unset before
        /// execute.
        /// </summary>
        public SelRegistro SelPecCategoria(SelPecCategoriaModel selCategoria, bool multiplaEscolha = false, short indice = 0)
        {
            SelRegistro selCat = new SelRegistro()
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = selCategoria.Selecionados
            };

            switch (indice)
            {
                case 0:
                    selCat.fCampoChave = "Categoria";
                    selCat.Colunas = new string[] { "Categoria", "Descricao" };
                    selCat.fCommandText = @"SELECT CATEGORIA, DES_CATEGORIA FROM PEC_CATEGORIA WHERE EMPRESA = :empresa ORDER BY CATEGORIA"; ;
                    selCat.Parameters = new { empresa = selCategoria.Empresa };
                    selCat.fCampoDescricao = "Descricao";
                    break;
                case 1:
                    selCat.fCampoChave = "Categoria";
                    selCat.Colunas = new string[] { "Categoria", "Descricao" };
                    selCat.fCommandText = @"SELECT CATEGORIA, DES_CATEGORIA FROM PEC_CATEGORIA WHERE EMPRESA = :empresa ORDER BY DES_CATEGORIA"; ;
                    selCat.Parameters = new { empresa = selCategoria.Empresa };
                    selCat.fCampoDescricao = "Descricao";
                    break;
            }

            selCat.execute();
            return selCat;
        }

        public bool ExisteRegistro(int empresa, int categoria)
        {
            return ExisteRegistro("PEC_CATEGORIA", "EMPRESA = :empresa AND CATEGORIA = :categoria", new { empresa, categoria });
        }

        public SelRegistroListaFixa<SelRegistroListaFixaModel> SelRegistroPecCategoriaDesconsiderar(PecCategoriaSelRegistroDesconsiderarModel pFiltro, bool multiplaEscolha = true)
        {
            // The local function is declared further down but can be called here. The parsing runs
            // first, so a bad entry throws before any query. A null Desconsiderar list makes the
            // Where call throw.
            var categoriasDesconsiderar = ObterCategoriasDesconsiderar(pFiltro.Desconsiderar);

            string SqlCategorias()
            {
                // NOT IN is added only when at least one code was parsed. Otherwise every category
                // of the company is returned.
                var desconsiderarCategorias = categoriasDesconsiderar.Any() ? " AND CATEGORIA NOT IN :Categoria" : string.Empty;
                return $@"   SELECT
	                                        CATEGORIA codigo,
	                                        DES_CATEGORIA descricao
                                        FROM
	                                        PEC_CATEGORIA
                                        WHERE
	                                        EMPRESA = :Empresa
	                                        {desconsiderarCategorias}
                                        ORDER BY
	                                        CATEGORIA";
            }

            // The Categoria collection binds to :Categoria, and Dapper expands it into the list
            // for NOT IN. Empresa binds to :Empresa.
            var lista = DbContext.ObterLista<SelRegistroListaFixaModel>(SqlCategorias(), new { pFiltro.Empresa, Categoria = categoriasDesconsiderar });

            var resultado = new SelRegistroListaFixa<SelRegistroListaFixaModel>()
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
                fCaption = "Selecione a Categoria",
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                Colunas = new string[] { "Código", "Descrição" }
            };

            IEnumerable<int> ObterCategoriasDesconsiderar(List<string> desconsiderar)
            {
                IEnumerable<int> result = Array.Empty<int>();
                // Empty entries are skipped, and each remaining entry is split on commas. Example:
                // ["3,5", "", "8"] gives 3, 5 and 8, while "3,,5" throws on the empty piece, and
                // the message shows that piece in brackets.
                desconsiderar.Where(x => !string.IsNullOrEmpty(x)).ToList().ForEach(resultadoSelDesconsiderar =>
                {
                    var arrayCategorias = resultadoSelDesconsiderar.Split(',')
                    .Select(x =>
                     {
                         if (!int.TryParse(x, out int categoria))
                             throw new BeltaroParametrosRequestInvalidos($"Parâmetro invalido, revise o campo desconsiderar: [{x}]");

                         return categoria;
                     }).ToArray();
                    // Codes from all entries are appended in order, and duplicates are kept.
                    result = result.Concat(arrayCategorias);
                });
                return result;
            }

            // The field names codigo and descricao match the SQL aliases, and the resultado
            // settings are passed along with the rows.
            return resultado.SelRegistroDadosMocados(lista, new List<string>() { "codigo", "descricao" }, resultado);
        }
    }
}
