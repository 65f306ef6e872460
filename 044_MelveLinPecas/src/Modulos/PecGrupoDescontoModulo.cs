/*
 * Reads and writes discount groups in PEC_GRUPO_DESCONTO and their per-state index rows in
 * PEC_GRUPO_DESCONTO_UF, always scoped to one company, plus a selection-list builder and a
 * next-code helper. Most statements go through the injected DbContext, with parameters bound from
 * models or anonymous objects. The UF list, insert and update instead run on Conexao.GetInstance()
 * and take no transaction argument. VerificaBanco, VerificaBancoUf and ExisteRegistro only report
 * whether a keyed row exists. PutGrupoDesconto can change a group's code, because it takes the
 * current and the new code separately.
 */
using System;
using System.Collections.Generic;
using MelveLin.Utils;
using System.Data;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    public class PecGrupoDescontoModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context.
        /// </summary>
        public PecGrupoDescontoModulo() : this(null) { }

        public PecGrupoDescontoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        

        /// <summary>
        /// A null or empty grupoDesconto lists every group of the company; otherwise only the
        /// matching group is returned. grupoDesconto is still sent in the parameter object even
        /// when its filter is not appended.
        /// </summary>
        public List<PecGrupoDescontoModel> GetGrupoDesconto(int empresa, string grupoDesconto = null, IDbTransaction transaction = null)
        {

            string sql = @"select EMPRESA as Empresa,
                                   GRUPO_DESCONTO as GrupoDesconto,
                                   PCT_DESCONTO as PctDesconto,
                                   INDICE_GARANTIA as IndiceGarantia,
                                   PCT_DESCONTO_VENDA as PctDescontoVenda,
                                   DESCONTO_ALTERNATIVO as DescontoAlternativo,
                                   PCT_PRECO_PUBLICO as PctPrecoPublico,
                                   REFERENCIA_GRUPO as ReferenciaGrupo,
                                   PCT_DESC_MONOFASICAS as PctDescMonofasicas,
                                   INDICE_GARANTIA_BALCAO as IndiceGarantiaBalcao
                                   from PEC_GRUPO_DESCONTO 
            where EMPRESA = :empresa ";

            if (!String.IsNullOrEmpty(grupoDesconto))
            {
                // The leading space keeps this clause apart from the preceding :empresa.
                sql += " AND GRUPO_DESCONTO = :grupoDesconto ";
            }

            // No leading space is needed here because both earlier fragments end with a space.
            sql += "order by GRUPO_DESCONTO";

            return DbContext.ObterLista<PecGrupoDescontoModel>(sql, new { empresa, grupoDesconto }, transaction);
        }

        /// <summary>
        /// Takes a DbTransaction rather than an IDbTransaction, and reads only PCT_DESCONTO for one
        /// company and group pair.
        /// </summary>
        public double ObterPercentualDesconto(string grupoDesconto, int empresa, DbTransaction dbTransaction = null)
        {
               string sql = @"SELECT PCT_DESCONTO
                            FROM PEC_GRUPO_DESCONTO
                            WHERE EMPRESA = :empresa
                            AND GRUPO_DESCONTO = :grupoDesconto";

              return DbContext.ExecuteScalar<double>(sql, new { grupoDesconto, empresa }, dbTransaction);
            
        }

        /// <summary>
        /// Inserts all ten columns, each bound from the PecGrupoDescontoModel property with the
        /// same name.
        /// </summary>
        public void PostGrupoDesconto(PecGrupoDescontoModel grupo, IDbTransaction transaction = null)
        {
            string sql = @"insert into PEC_GRUPO_DESCONTO 
                            ( EMPRESA , GRUPO_DESCONTO , PCT_DESCONTO , INDICE_GARANTIA , PCT_DESCONTO_VENDA , DESCONTO_ALTERNATIVO , PCT_PRECO_PUBLICO , REFERENCIA_GRUPO , PCT_DESC_MONOFASICAS, INDICE_GARANTIA_BALCAO ) 
                    values  ( :Empresa , :GrupoDesconto , :PctDesconto , :IndiceGarantia , :PctDescontoVenda , :DescontoAlternativo , :PctPrecoPublico , :ReferenciaGrupo , :PctDescMonofasicas, :IndiceGarantiaBalcao )";

            DbContext.Execute(sql, grupo, transaction);
        }

        /// <summary>
        /// GrupoDescontoAtual finds the row and GrupoDescontoNovo replaces the code, so passing the
        /// same value in both keeps the code and edits only the other fields. This statement
        /// changes PEC_GRUPO_DESCONTO alone, leaves UF rows under the old code as they are, and
        /// runs without a transaction.
        /// </summary>
        public void PutGrupoDesconto(GrupoDescontoUpdateModel GrupoDesconto)
        {

            string sql = @"update PEC_GRUPO_DESCONTO set
                            GRUPO_DESCONTO = :GrupoDescontoNovo,
                            PCT_DESCONTO = :PctDesconto, 
                            INDICE_GARANTIA = :IndiceGarantia,
                            PCT_DESCONTO_VENDA = :PctDescontoVenda, 
                            DESCONTO_ALTERNATIVO = :DescontoAlternativo,
                            PCT_PRECO_PUBLICO = :PctPrecoPublico, 
                            REFERENCIA_GRUPO = :ReferenciaGrupo,
                            PCT_DESC_MONOFASICAS = :PctDescMonofasicas, 
                            INDICE_GARANTIA_BALCAO = :IndiceGarantiaBalcao
                            where EMPRESA = :Empresa and GRUPO_DESCONTO = :GrupoDescontoAtual";

            DbContext.Execute(sql, GrupoDesconto);
        }

        public void DeleteGrupoDesconto(DeleteGrupoDescontoModel GrupoDesconto)
        {
            string sql = @"DELETE FROM PEC_GRUPO_DESCONTO 
                            WHERE EMPRESA =  :Empresa
                            AND GRUPO_DESCONTO = :GrupoDesconto";

            DbContext.Execute(sql, GrupoDesconto);
        }

        /// <summary>
        /// Selects the whole row, but the result only says whether Obter returned a non-null model
        /// for the company and group pair.
        /// </summary>
        public bool VerificaBanco(int empresa, string grupoDesconto)
        {
            var sql = @"select EMPRESA as Empresa,
                                   GRUPO_DESCONTO as GrupoDesconto,
                                   PCT_DESCONTO as PctDesconto,
                                   INDICE_GARANTIA as IndiceGarantia,
                                   PCT_DESCONTO_VENDA as PctDescontoVenda,
                                   DESCONTO_ALTERNATIVO as DescontoAlternativo,
                                   PCT_PRECO_PUBLICO as PctPrecoPublico,
                                   REFERENCIA_GRUPO as ReferenciaGrupo,
                                   PCT_DESC_MONOFASICAS as PctDescMonofasicas,
                                   INDICE_GARANTIA_BALCAO as IndiceGarantiaBalcao
                                   from PEC_GRUPO_DESCONTO 
                                   where EMPRESA = :empresa
                                   and GRUPO_DESCONTO = :grupoDesconto";

            return DbContext.Obter<PecGrupoDescontoModel>(sql, new { empresa, grupoDesconto }) != null;
        }

        public List<PecGrupoDescontoUfModel>GetGrupoDescontoUF(int empresa, string grupoDesconto)
        {
            // Values are written into the text instead of bound. empresa is an int and formats as
            // plain digits. Each quote in grupoDesconto is doubled so it stays inside the literal,
            // e.g. A'B becomes 'A''B'.
            var sql = $@"select EMPRESA as Empresa,
                                   GRUPO_DESCONTO as GrupoDesconto,
                                   UF as Uf,
                                   PCT_INDICE_PUBLICO as PctIndicePublico
                                   from PEC_GRUPO_DESCONTO_UF where EMPRESA = {empresa} and GRUPO_DESCONTO = '{grupoDesconto?.Replace("'", "''")}' order by GRUPO_DESCONTO, UF";
            
            // Runs on the Conexao singleton instead of DbContext.
            return Conexao.GetInstance().ObterLista<PecGrupoDescontoUfModel>(sql);
        }

        public void PostGrupoDescontoUf(PecGrupoDescontoUfModel grupoUf)
        {
            string sql = @"insert into PEC_GRUPO_DESCONTO_UF ( EMPRESA , GRUPO_DESCONTO , UF , PCT_INDICE_PUBLICO ) values  ( :Empresa , :GrupoDesconto , :Uf , :PctIndicePublico )";
            
            // Bound from the model's Empresa, GrupoDesconto, Uf and PctIndicePublico properties,
            // but executed on the Conexao singleton.
            Conexao.GetInstance().Execute<PecGrupoDescontoUfModel>(sql, grupoUf);
        }

        /// <summary>
        /// ufAntigo locates the row and texto.Uf is its new value. The old UF is inlined with
        /// quotes doubled, while everything else is bound from texto.
        /// </summary>
        public void PutGrupoDescontoUf(PecGrupoDescontoUfModel texto, string ufAntigo)
        {
            string sql = @"update PEC_GRUPO_DESCONTO_UF set 
                            UF = :Uf,
                            PCT_INDICE_PUBLICO = :PctIndicePublico
                            where EMPRESA = :Empresa and GRUPO_DESCONTO = :GrupoDesconto and UF = '" + ufAntigo?.Replace("'", "''") + "'";

            Conexao.GetInstance().Execute<PecGrupoDescontoUfModel>(sql, texto);
        }

        public void DeleteGrupoDescontoUf(int empresa, string grupoDesconto, string uf)
        {
            // Fully parameterised delete of one UF row through DbContext.
            string sql = @"delete from PEC_GRUPO_DESCONTO_UF where EMPRESA = :empresa and GRUPO_DESCONTO = :grupoDesconto and UF = :uf";

            DbContext.Execute(sql, new { empresa, grupoDesconto, uf });
        }

        public bool VerificaBancoUf(int empresa, string grupoDesconto, string ufAntigo)
        {
            var sql = @"select EMPRESA as Empresa,
                                   GRUPO_DESCONTO as GrupoDesconto,
                                   UF as Uf,
                                   PCT_INDICE_PUBLICO as PctIndicePublico
                                   from PEC_GRUPO_DESCONTO_UF 
                                   where EMPRESA = :empresa
                                   and GRUPO_DESCONTO = :grupoDesconto
                                   and UF = :ufAntigo order by GRUPO_DESCONTO, UF";

            // Tests only whether Obter returned a row for the old UF; the ORDER BY has no effect
            // on that answer.
            return DbContext.Obter<PecGrupoDescontoUfModel>(sql, new { empresa, grupoDesconto, ufAntigo }) != null;
        }

        /// <summary>
        /// Takes the highest code made only of digits, checked with REGEXP_LIKE on Oracle and
        /// ISNUMERIC elsewhere, and adds one. With codes 1, 7 and AB the result is 8. With no
        /// numeric code, COALESCE turns the empty MAX into 0 and the result is 1. The value is read
        /// back as a string.
        /// </summary>
        public string ProximoCodigoGrupoDescontoDisponivel(int empresa, IDbTransaction transaction = null)
        {
            string sql;
            if (DbContext.IsOracle())
                sql = @"SELECT COALESCE(MAX(CAST(GRUPO_DESCONTO as int)), 0) + 1 FROM PEC_GRUPO_DESCONTO WHERE REGEXP_LIKE(GRUPO_DESCONTO, '^[[:digit:]]+$') AND EMPRESA = :empresa ";
            else
                sql = @"SELECT COALESCE(MAX(CAST(GRUPO_DESCONTO as int)), 0) + 1 FROM PEC_GRUPO_DESCONTO where ISNUMERIC(GRUPO_DESCONTO) = 1 AND EMPRESA = :empresa ";

            return DbContext.ExecuteScalar<string>(sql, new { empresa }, transaction);
        }

        public SelRegistro SelPecGrupoDesconto(SelPecCategoriaModel selGrupoDesconto, bool multiplaEscolha = false, int indice = 0)
        {

            // fCampoChave and fCampoDescricao name the Grupo and Desconto aliases used by both
            // queries below. Selecionados carries the caller's current selection.
            SelRegistro selReg = new SelRegistro
            {
                fCampoChave = "Grupo",
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fMultiplaEscolha = multiplaEscolha,
                fCampoDescricao = "Desconto",
                fSelecionados = selGrupoDesconto.Selecionados
            };
 
            // indice 0 gives a two-column list. indice 1 adds a caption, a reference column and a
            // ", " separator. Any other value sets neither columns nor command text before
            // execute().
            if (indice == 0)
            {
                selReg.Colunas = new String[] { "Grupo",
                                                "Desconto" };

                // Empresa is written directly into the query text rather than bound as a
                // parameter.
                selReg.fCommandText = $@"SELECT GRUPO_DESCONTO AS Grupo, 
                                                  PCT_DESCONTO AS Desconto 
                                FROM PEC_GRUPO_DESCONTO 
                               WHERE EMPRESA = {selGrupoDesconto.Empresa} 
                            ORDER BY GRUPO_DESCONTO";
            }

            if (indice == 1)
            {
                selReg.fCaption = "Selecione os Grupos de Descontos";

                selReg.Colunas = new String[] { "Grupo de Desconto",
                                                "Percentual de Desconto",
                                                "Referência" };

                // Overrides the "," record separator set in the initializer for this layout only.
                selReg.fSeparadorRegistro = ", ";

                selReg.fCommandText = $@"SELECT GRUPO_DESCONTO AS Grupo, 
                                                  PCT_DESCONTO AS Desconto,
                                                  REFERENCIA_GRUPO ReferenciaGrupo
                                             FROM PEC_GRUPO_DESCONTO 
                                            WHERE EMPRESA = {selGrupoDesconto.Empresa} 
                                         ORDER BY GRUPO_DESCONTO";
            }

            // Runs only after all fields and the query are set for the chosen indice.
            selReg.execute();
            return selReg;
        }

        public bool ExisteRegistro(int empresa, string grupoDesconto)
        {
            // Delegates to BaseModulo.ExisteRegistro, passing the table, the where clause and the
            // values for its named parameters.
            return ExisteRegistro("PEC_GRUPO_DESCONTO", "EMPRESA = :empresa AND GRUPO_DESCONTO = :grupoDesconto", new { empresa, grupoDesconto });
        }
    }
}
