/*
 * Reads and writes accounting categories in CTB_CATEGORIA_CONTABIL, numbered per EMPRESA. Two
 * styles sit side by side. The static helpers return SQL text or a SelRegistro picker with the
 * company concatenated in. The instance methods run parameterized queries through the DbContext
 * from BaseModulo and take an optional transaction. ProximoCodigoCtbCategoriaContabil and
 * CriaRegistroCtbCategoriaContabil can share one transaction to insert the next free number.
 */
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Contabilidade
{
    public class CtbCategoriaContabilModulo : BaseModulo
    {
        public CtbCategoriaContabilModulo()
        {
        }
        public CtbCategoriaContabilModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Sets only the company used as the picker filter.
        /// </summary>
        public CtbCategoriaContabilModulo(int empresa)
        {
            this.empresa = empresa;
        }

        public int empresa { get; set; }

        public string Selecionados { get; set; }

        public static string GetSelectString()
        {
            return @"select EMPRESA as empresa,
                            CATEGORIA as categoria,
                            DES_CATEGORIA as descricaoCategoria
                       from CTB_CATEGORIA_CONTABIL ";
        }

        /// <summary>
        /// Unlike the cost-centre picker, fCampoChave here holds both column captions joined by
        /// ';'. Only one choice is allowed, and the list is filtered by pFiltro.empresa.
        /// </summary>
        public static Utils.CNPComponentes.SelRegistro SelRegistroCategoriaContabil(CtbCategoriaContabilModulo pFiltro)
        {
            Utils.CNPComponentes.SelRegistro selRegistro = new Utils.CNPComponentes.SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Código;Descrição";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCommandText = " select CATEGORIA," +
                                       "                      DES_CATEGORIA " +
                                       "              from CTB_CATEGORIA_CONTABIL " +
                                       " where EMPRESA = " + pFiltro.empresa;
            selRegistro.Colunas = new string[] { "Código", "Descrição" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            return selRegistro;
        }

        public List<CtbCategoriaContabilModel> ObterListaCtbCategoriaContabil(int empresa, int? categoria = null, IDbTransaction transaction = null)
        {
            string query = @"SELECT EMPRESA Empresa,
					CATEGORIA Categoria,
					DES_CATEGORIA DesCategoria FROM CTB_CATEGORIA_CONTABIL " +
                                                 " WHERE EMPRESA = :empresa ";
            // The categoria value is always sent in the parameter object, even when null, but it
            // is referenced only when it has a value. For example, categoria 4 narrows the result
            // to that code.
            if (categoria.HasValue)
            {
                query += " AND CATEGORIA = :categoria ";
            }
            return DbContext.ObterLista<CtbCategoriaContabilModel>(query, new { empresa, categoria }, transaction);
        }

        public void CriaRegistroCtbCategoriaContabil(CtbCategoriaContabilModel registro, IDbTransaction transaction = null)
        {
            string query = @"INSERT INTO CTB_CATEGORIA_CONTABIL (EMPRESA,
					CATEGORIA,
					DES_CATEGORIA) VALUES (:Empresa,
					:Categoria,
					:DesCategoria)";
            DbContext.Execute(query, registro, transaction);
        }

        public int ProximoCodigoCtbCategoriaContabil(int empresa, IDbTransaction transaction = null)
        {
            // COALESCE makes the first category of a company 1, and a company whose highest code
            // is 7 gets 8. Numbering is independent per EMPRESA.
            string query = "select COALESCE(MAX(CATEGORIA), 0) + 1 from CTB_CATEGORIA_CONTABIL where EMPRESA = :empresa";
            return DbContext.ExecuteScalar<int>(query, new { empresa }, transaction);
        }
    }
}
