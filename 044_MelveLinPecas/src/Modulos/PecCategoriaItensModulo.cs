/*
 * Maintains the part category table PEC_CATEGORIA for a company and builds selection dialogs over
 * it. Rows are read in two ways: Get goes through FuncoesGerais.BuscaParametros into a DataSet and
 * maps columns by hand, while ObterListaPecCategoria lets DbContext map aliased columns onto a
 * model. A row is inserted either from a model or from loose arguments, and it can be updated,
 * including a change of its own code, or deleted by company and code. Several methods build a
 * SelRegistro with a command, columns and key settings and call execute before returning it. A
 * fixed list of item type codes and a next-free-code query complete the set.
 */
using Dapper;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    public class PecCategoriaItensModulo : BaseModulo
    {
        /// <summary>
        /// Replaced on every Get call. Because it is an instance field, it keeps the last result
        /// between calls on the same object.
        /// </summary>
        private DataSet dataSet = new DataSet();
        private FuncoesGerais funcoes = new FuncoesGerais();

        public PecCategoriaItensModulo() : base()
        {
        }

        public PecCategoriaItensModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public PecCategoriaItensModel[] Get(int Empresa)
        {
            // The ORDER BY travels inside the condition string passed with the column list and
            // table name, so rows come back ordered by category.
            dataSet = funcoes.BuscaParametros(
                                            new[] { "EMPRESA", "CATEGORIA", "DES_CATEGORIA", "IDENTIFICACAO", "PCT_MARGEM_LUCRO", "CATEGORIA_CONTABIL", "TIPO_ITEM", "GRUPO_DESCONTO" },
                                            "PEC_CATEGORIA",
                                            new[] { $" EMPRESA = {Empresa} ORDER BY CATEGORIA" }
                                            );

            // The array is sized to the row count, so an empty result yields an empty array rather
            // than null.
            PecCategoriaItensModel[] pecCategoriaItens = new PecCategoriaItensModel[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                pecCategoriaItens[i] = new PecCategoriaItensModel();
                // int.Parse throws if EMPRESA or CATEGORIA is not integer text. A database null
                // becomes "" through DBNull.ToString and would throw here.
                pecCategoriaItens[i].empresa = int.Parse(dataSet.Tables[0].Rows[i]["EMPRESA"].ToString());
                pecCategoriaItens[i].categoria = int.Parse(dataSet.Tables[0].Rows[i]["CATEGORIA"].ToString());
                pecCategoriaItens[i].desCategoria = dataSet.Tables[0].Rows[i]["DES_CATEGORIA"].ToString();
                pecCategoriaItens[i].identificacao = dataSet.Tables[0].Rows[i]["IDENTIFICACAO"].ToString();
                // A database null turns into "", which fails TryParse and becomes null. The same
                // happens to CATEGORIA_CONTABIL on the next line.
                pecCategoriaItens[i].pctMargemLucro = double.TryParse(dataSet.Tables[0].Rows[i]["PCT_MARGEM_LUCRO"].ToString(), out double pctMargemLucro) ? pctMargemLucro : (double?)null;
                pecCategoriaItens[i].categoriaContabil = int.TryParse(dataSet.Tables[0].Rows[i]["CATEGORIA_CONTABIL"].ToString(), out int categoriaContabil) ? categoriaContabil : (int?)null;
                pecCategoriaItens[i].tipoItem = GeralUtils.StringNull(dataSet.Tables[0].Rows[i]["TIPO_ITEM"]);
                pecCategoriaItens[i].grupoDesconto = GeralUtils.StringNull(dataSet.Tables[0].Rows[i]["GRUPO_DESCONTO"]);
            }

            return pecCategoriaItens;
        }

        /// <summary>
        /// The column aliases match the model's property names, so the rows map onto
        /// PecCategoriaModel by name.
        /// </summary>
        public List<PecCategoriaModel> ObterListaPecCategoria(int empresa, int? Categoria = null, IDbTransaction transaction = null)
        {
            string sql = @"SELECT EMPRESA Empresa,
					            CATEGORIA Categoria,
					            DES_CATEGORIA DesCategoria,
					            IDENTIFICACAO Identificacao,
					            PCT_MARGEM_LUCRO PctMargemLucro,
					            CATEGORIA_CONTABIL CategoriaContabil,
					            TIPO_ITEM TipoItem,
					            GRUPO_DESCONTO GrupoDesconto FROM PEC_CATEGORIA 
                        WHERE EMPRESA = :empresa ";
            // The category filter is appended only when a category is given. Otherwise every
            // category of the company is returned, and the unused Categoria parameter is still
            // sent.
            if (Categoria != null)
                sql += " AND CATEGORIA = :Categoria ";

            return DbContext.ObterLista<PecCategoriaModel>(sql, new { empresa, Categoria }, transaction);
        }

        /// <summary>
        /// The :placeholders bind to PecCategoriaModel properties of the same names.
        /// </summary>
        public void CriaRegistroPecCategoria(PecCategoriaModel registro, IDbTransaction transaction = null)
        {
            string sqlSeg = @"INSERT INTO PEC_CATEGORIA (EMPRESA,
					CATEGORIA,
					DES_CATEGORIA,
					IDENTIFICACAO,
					PCT_MARGEM_LUCRO,
					CATEGORIA_CONTABIL,
					TIPO_ITEM,
					GRUPO_DESCONTO) VALUES (:Empresa,
					:Categoria,
					:DesCategoria,
					:Identificacao,
					:PctMargemLucro,
					:CategoriaContabil,
					:TipoItem,
					:GrupoDesconto)";

            DbContext.Execute(sqlSeg, registro, transaction);
        }

        //post
        public void Post(int Empresa, int Categoria, string desCategoria, string identificacao, object pctMargemLucro, object categoriaContabil, object tipoItem, object grupoDesconto)
        {
            // The trailing values are typed object so callers can pass null or values of any type
            // for the optional columns. Parameter names bind to the placeholders by name.
            string cmd = "insert into PEC_CATEGORIA (EMPRESA, CATEGORIA, DES_CATEGORIA, IDENTIFICACAO," +
                "PCT_MARGEM_LUCRO, CATEGORIA_CONTABIL, TIPO_ITEM, GRUPO_DESCONTO) values(:Empresa, :Categoria, :desCategoria, :identificacao, " +
                ":pctMargemLucro, :categoriaContabil, :tipoItem, :grupoDesconto)";

            // A null transaction runs the insert on its own, outside any caller's transaction.
            DbContext.Execute(cmd, new { Empresa, Categoria, desCategoria, identificacao, pctMargemLucro, categoriaContabil, tipoItem, grupoDesconto }, null);
        }

        //put
        public void Put(int CategoriaOriginal, int Empresa, int Categoria, string desCategoria, string identificacao,
                        object pctMargemLucro, object categoriaContabil, object tipoItem, object grupoDesconto)
        {
            // CategoriaOriginal locates the row and Categoria is the value written, so the
            // category can be renumbered. Example: CategoriaOriginal 5 with Categoria 7 changes
            // row 5 of that company to 7. EMPRESA itself is never changed.
            string cmd = "Update PEC_CATEGORIA set CATEGORIA = :Categoria, DES_CATEGORIA = :desCategoria, IDENTIFICACAO = :identificacao, " +
                    "PCT_MARGEM_LUCRO = :pctMargemLucro, CATEGORIA_CONTABIL = :categoriaContabil, " +
                    "TIPO_ITEM = :tipoItem, GRUPO_DESCONTO = :grupoDesconto" +
                    " where EMPRESA = :Empresa and CATEGORIA = :CategoriaOriginal";

            DbContext.Execute(cmd, new { CategoriaOriginal, Empresa, Categoria, desCategoria, identificacao, pctMargemLucro, categoriaContabil, tipoItem, grupoDesconto }, null);
        }

        //delete
        public void Delete(int Empresa, int Categoria)
        {
            // Deletes by company and code. A pair that does not exist deletes nothing and raises
            // no error here.
            string cmd = "delete from PEC_CATEGORIA where EMPRESA = :Empresa and CATEGORIA = :Categoria";
            DbContext.Execute(cmd, new { Empresa, Categoria }, null);
        }

        public List<PecCategoriaListaItens> GetListaCategoriaItem()
        {
            // A fixed, database-independent list of item type codes. Valor holds the two-digit
            // code, and Descricao repeats it before the label.
            return new List<PecCategoriaListaItens> {
                ReturnCategoria("00 - MERCADORIA PARA REVENDA", "00"),
                ReturnCategoria("01 - MATÉRIA-PRIMA", "01"),
                ReturnCategoria("02 - EMBALAGEM", "02"),
                ReturnCategoria("03 - PRODUTO EM PROCESSO", "03"),
                ReturnCategoria("04 - PRODUTO ACABADO", "04"),
                ReturnCategoria("05 - SUBPRODUTO", "05"),
                ReturnCategoria("06 - PRODUTO INTERMEDIÁRIO", "06"),
                ReturnCategoria("07 - MATERIAL DE USO E CONSUMO", "07"),
                ReturnCategoria("08 - ATIVO IMOBILIZADO", "08"),
                ReturnCategoria("09 - SERVICOS", "09"),
                ReturnCategoria("10 - OUTROS INSUMOS", "10"),
                ReturnCategoria("99 - OUTRAS", "99")
            };
        }

        public static PecCategoriaListaItens ReturnCategoria(string nome, string value)
        {
            return new PecCategoriaListaItens
            {
                Valor = value,
                Descricao = nome
            };
        }

        /// <summary>
        /// indice selects the query and columns; any value other than 0, 1 or 2 leaves the command
        /// text and columns at their initial values when execute runs.
        /// </summary>
        public SelRegistro SelRegistroCategoriaPecas(int empresa, int indice, string selecionados = "")
        {
            SelRegistro selPeca = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Categoria",
                fIndice = 0,
                fCaption = "Seleção de Categoria de Peças",
                fSelecionados = selecionados
            };

            switch (indice)
            {
                // Index 0 shows the company column too, allows several choices, and sets no
                // description field.
                case 0:
                    selPeca.fCommandText = $@"select EMPRESA, CATEGORIA, DES_CATEGORIA from PEC_CATEGORIA
	                                  where EMPRESA =  {empresa}";
                    selPeca.Colunas = new string[] { "Empresa", "Categoria", "Descrição" };
                    selPeca.fMultiplaEscolha = true;
                    break;
                // Indexes 1 and 2 differ only in that 2 orders by CATEGORIA and allows several
                // choices, while 1 has no ORDER BY and allows one.
                case 1:
                    selPeca.fCommandText = $@"select CATEGORIA, 
                                                         DES_CATEGORIA
                                                    from PEC_CATEGORIA
	                                               where EMPRESA =  {empresa}";
                    selPeca.Colunas = new string[] { "Categoria", "Descrição" };
                    selPeca.fCampoDescricao = "Descrição";
                    selPeca.fMultiplaEscolha = false;
                    break;
                case 2:
                    selPeca.fCommandText = $@"select CATEGORIA, 
                                                         DES_CATEGORIA
                                                    from PEC_CATEGORIA
	                                               where EMPRESA =  {empresa}
                                                   order by CATEGORIA";
                    selPeca.Colunas = new string[] { "Categoria", "Descrição" };
                    selPeca.fCampoDescricao = "Descrição";
                    selPeca.fMultiplaEscolha = true;
                    break;
            }
            // execute is called here, so callers receive the object after it has run its command.
            selPeca.execute();
            return selPeca;
        }

        /// <summary>
        /// The query has no EMPRESA filter, so categories of every company are listed. The key
        /// combines Empresa and Categoria as string keys with "." as the field separator.
        /// </summary>
        public SelRegistro SelecionaCategoria(string selecionados)
        {
            SelRegistro lSel = new SelRegistro()
            {
                fChaveTipoString = true,
                fSeparadorCampo = ".",
                fCampoChave = "Empresa;Categoria",
                Colunas = new string[]
                    {
                        "Empresa",
                        "Categoria",
                        "Descrição"
                    },
                fCommandText = "SELECT EMPRESA, CATEGORIA, DES_CATEGORIA FROM PEC_CATEGORIA ",
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = selecionados
            };
            lSel.execute();
            return lSel;
        }

        /// <summary>
        /// Static, so it needs no instance or context. Rows are ordered by description rather than
        /// code.
        /// </summary>
        public static SelRegistro SelRegistroCategoriaPeca(CategoriaPecaSelRegistro request, int indice = 0)
        {
            SelRegistro lSel = new SelRegistro()
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoChave = "Categoria",
                fCaption = "Selecione um Registro",
                Colunas = new string[]
                    {
                        "Categoria",
                        "Descrição"
                    },
                fCommandText = $@"select CATEGORIA, DES_CATEGORIA
                                            from PEC_CATEGORIA
                                           where EMPRESA = {request.Empresa}
                                           order by DES_CATEGORIA",
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = request.Selecionados
            };
            // Index 1 only changes the record separator from "," to ", ".
            if (indice == 1)
                lSel.fSeparadorRegistro = ", ";
            lSel.execute();
            return lSel;
        }

        /// <summary>
        /// COALESCE turns an empty company into 0, so the first code is 1. Example: codes 1, 2 and
        /// 7 give 8, so gaps are never reused.
        /// </summary>
        public int ProximoCodigoCategoriaDisponivel(int empresa, IDbTransaction transaction = null)
        {
            string sql = @"select COALESCE(MAX(CATEGORIA), 0) + 1 from PEC_CATEGORIA where EMPRESA = :empresa";
            return DbContext.ExecuteScalar<int>(sql, new { empresa }, transaction);
        }
    }
}
