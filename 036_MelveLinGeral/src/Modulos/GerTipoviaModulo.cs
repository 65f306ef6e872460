namespace MelveLin.Geral.Modulos 
{
    using System;
    using System.Collections.Generic;

    using MelveLin.DTO.Models.Geral;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils;
    using MelveLin.Utils.CNPComponentes;

    /// <summary>
    /// Módulo com as regras de negócio, acesso a base de dados, etc.<br/> 
    /// de acordo com o nome da tabela. Geralmente está em inglês. <br/>
    /// <para>NomeDoRepositorio + Modulo </para>
    /// </summary>
    public class GerTipoviaModulo : BaseModulo
    {
        /// <summary>
        /// Construtor sem parametro.<br/>
        /// <para>NomeDoRepositorio + Modulo </para>
        /// </summary>
        public GerTipoviaModulo() : this(null) { }

        /// <summary>
        /// Construtor com contexto.<br/>
        /// <para>NomeDoRepositorio + Modulo </para>
        /// </summary>
        /// <param name="dbContext">dbContex</param>
        public GerTipoviaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public List<GerTipoviaModel> ObterTiposVias()
        {
            string strSQL = GetSelectString();
            return Conexao.GetInstance().ObterLista<GerTipoviaModel>(strSQL, false);
        }

        /// <summary>
        /// Retorna o select da Ger_TipoVia.
        /// </summary>
        private static string GetSelectString()
        {
            string strSQL = @"SELECT 
                        TIPOVIA as TipoVia,
                        DES_TIPOVIA as DesTipovia,
                        COD_OPV as CodOpv
                     FROM Ger_Tipovia ";
            return strSQL;
        }

        /// <summary>
        /// Retorna uma lista simples de tipos de via, com código e descrição.
        /// </summary>
        public List<TipoGenericoModel> ObterTiposViaSimples()
        {
            // Ordered by description so pickers list entries alphabetically; ObterTiposVias has no
            // ORDER BY, so its row order is not fixed.
            string sql = @"
                            select TIPOVIA Codigo, DES_TIPOVIA Descricao 
                             from GER_TIPOVIA 
                            order by DES_TIPOVIA";
            return Conexao.GetInstance().ObterLista<TipoGenericoModel>(sql, false);
        }

        /// <summary>
        /// Método que busca um Tipo de Via por código (por exemplo: "RUA").
        /// </summary>
        /// <param name="tipoVia">Código da Via</param>
        public GerTipoviaModel ObterTipoVia(string tipoVia)
        {
            try
            {
                // The code is matched as a prefix (LIKE 'code%'), so a short code can match
                // several rows; single quotes are doubled so the value stays inside the literal. A
                // null code yields LIKE '%', matching any row.
                string strSQL = @"select gt.TIPOVIA as TipoVia,
                                    gt.DES_TIPOVIA as DesTipovia,
                                    gt.COD_OPV as CodOpv
                               from GER_TIPOVIA gt
                              where gt.TIPOVIA like '" + tipoVia?.Replace("'", "''") + @"%'";
                return Conexao.GetInstance().Obter<GerTipoviaModel>(strSQL, false);
            }
            catch (Exception)
            {
                // Any failure returns a model with empty fields instead of throwing, so callers
                // must check for empty values rather than for null or an exception.
                return new GerTipoviaModel
                {
                    CodOpv = string.Empty,
                    DesTipovia = string.Empty,
                    Tipovia = string.Empty
                };
            }
        }

        /// <summary>
        /// Verifica se já existe registro.
        /// </summary>
        public bool ExisteRegistro(string pTipoVia)
        {
            // Exact match on the code, passed as a bound parameter, so no quote escaping is needed
            // here.
            return base.ExisteRegistro("GER_TIPOVIA", "TIPOVIA = :TipoVia", new { TipoVia = pTipoVia }, null);
        }

        /// <summary>
        /// Seleciona registro de Tipovia
        /// </summary>
        public SelRegistro SelRegistroTipoVia(SelRegistroTipoViaModel pFiltro, bool multiplaEscolha = false)
        {
            SelRegistro Sel = new SelRegistro();
            Sel.fChaveTipoString = false;
            Sel.fCampoChave = "Cód.";
            Sel.fCampoDescricao = "Descrição";
            // Fields of one record are joined with ";" and records with ","; code values
            // containing these characters would break the split of the selection.
            Sel.fSeparadorCampo = ";";
            Sel.fSeparadorRegistro = ",";
            Sel.fCommandText = @"SELECT TIPOVIA, DES_TIPOVIA FROM GER_TIPOVIA ";
            Sel.Colunas = new string[] { "Cód.", "Descrição" };
            Sel.fIndice = 0;
            Sel.fMultiplaEscolha = multiplaEscolha;
            // Previously chosen codes are passed in so the picker opens with them marked.
            Sel.fSelecionados = pFiltro.Selecionados;
            Sel.execute();
            return Sel;
        }

        /// <summary>
        /// Retorna a descrição do Tipo de Via.
        /// </summary>
        /// <param name="tipoVia">Tipo de via.</param>
        public string ObterDescricaoTipoVia(string tipoVia)
        {
            string sql = @"Select DES_TIPOVIA
                          from GER_TIPOVIA 
                         where TIPOVIA = :tipoVia";
            // Unlike ObterTipoVia, this is an exact match through a bound parameter and goes
            // through DbContext rather than Conexao.
            return DbContext.ObterScalar<string>(sql, new { tipoVia });
        }
    }
}
