/*
 * Maintains contact types per company in CAC_TIPO_CONTATO, provides lookup lists and pickers over
 * them, and tells the screen which brand-specific inputs to show. Writes follow one pattern: a
 * shared SELECT whose aliases match the model, the statement run through DbContext, then a
 * GravaLogAlteracao call keyed "empresa-tipo". Update and delete load the current row first, so
 * the log holds the earlier state. The input-visibility check reads HON_PARAMETRO through
 * Utils.Conexao instead of DbContext.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.CRM;
using System.Data;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Keeps the contact-type register per company, including the fields for an external service
    /// code and the MyLorneren code, and logs every change.
    /// </summary>
    public class CacTipoContatoModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        /// <summary>
        /// Column list shared by the reads, where CODIGO_MYHONDA is exposed as CodigoMyLorneren on
        /// the model. Callers append their own WHERE clause.
        /// </summary>
        private static string GetSelectString()
        {
            return $@"select EMPRESA as Empresa, 
                            TIPO_CONTATO as TipoContato, 
                            DES_TIPO_CONTATO as DesTipoContato, 
                            CODIGO_H3S as CodigoH3S, 
                            PREENCHER_QUESTIONARIO as PreencherQuestionario, 
                            EXIBIR_PERFORMACE_AGENDAMENTOS as ExibirPerformanceAgendamentos, 
                            CODIGO_MYHONDA as CodigoMyLorneren 
                       from CAC_TIPO_CONTATO ";
        }

        public List<CacTipoContatoModel> GetTiposContato(int empresa)
        {
            var sql = $@"{GetSelectString()} where EMPRESA = {empresa} order by TIPO_CONTATO";
            return DbContext.ObterLista<CacTipoContatoModel>(sql, populaCamposControlavelAlteracao: true);
        }

        public void PostTipoContato(CacTipoContatoModel tipoContato)
        {
            var sql = @"insert into CAC_TIPO_CONTATO (EMPRESA, TIPO_CONTATO, DES_TIPO_CONTATO , CODIGO_H3S, PREENCHER_QUESTIONARIO, EXIBIR_PERFORMACE_AGENDAMENTOS, CODIGO_MYHONDA) values
                                                        (:Empresa, :TipoContato, :DesTipoContato , :CodigoH3S, :PreencherQuestionario, :ExibirPerformanceAgendamentos, :CodigoMyLorneren)";
            DbContext.Execute(sql, tipoContato, populaCamposControlavelAlteracao: true);
            // An insert logs the new model as both the old and the new state.
            _funcoesGerais.GravaLogAlteracao(tipoContato.Empresa, 1,"I", "CAC_TIPO_CONTATO", $"{tipoContato.Empresa}-{tipoContato.TipoContato}", tipoContato, tipoContato);
        }

        public void PutTipoContato(CacTipoContatoModel tipoContato, int tipoContatoAntigo)
        {
            // Must be read before the update. The WHERE below matches tipoContatoAntigo, so the
            // code itself can be renumbered, and reading afterwards would lose the old row.
            var contatoAntigo = DbContext.Obter<CacTipoContatoModel>($@"{GetSelectString()} where EMPRESA = {tipoContato.Empresa} and TIPO_CONTATO = {tipoContatoAntigo}");
            var sql = $@"update CAC_TIPO_CONTATO set 
                                    TIPO_CONTATO = :TipoContato, 
                                    DES_TIPO_CONTATO = :DesTipoContato, 
                                    CODIGO_H3S = :CodigoH3S, 
                                    PREENCHER_QUESTIONARIO = :PreencherQuestionario, 
                                    EXIBIR_PERFORMACE_AGENDAMENTOS = :ExibirPerformanceAgendamentos, 
                                    CODIGO_MYHONDA = :CodigoMyLorneren 
                                    where EMPRESA = :Empresa and TIPO_CONTATO = {tipoContatoAntigo}";
            DbContext.Execute(sql, tipoContato, populaCamposControlavelAlteracao: true);
            // Logged under the new code, with the earlier row as the old state.
            _funcoesGerais.GravaLogAlteracao(tipoContato.Empresa, 1,"A", "CAC_TIPO_CONTATO", $"{tipoContato.Empresa}-{tipoContato.TipoContato}", contatoAntigo, tipoContato);
        }

        public void DeleteTipoContato(int empresa, int tipoContato)
        {
            // Read before deletion because the row is gone afterwards. It is passed to the log as
            // both states.
            var contatoAntigo = DbContext.Obter<CacTipoContatoModel>($@"{GetSelectString()} where EMPRESA = {empresa} and TIPO_CONTATO = {tipoContato}");
            var sql = $"delete from CAC_TIPO_CONTATO where EMPRESA = {empresa} and TIPO_CONTATO = {tipoContato}";
            DbContext.Execute(sql, populaCamposControlavelAlteracao: true);
            _funcoesGerais.GravaLogAlteracao(empresa, 1,"E", "CAC_TIPO_CONTATO", $"{empresa}-{tipoContato}", contatoAntigo, contatoAntigo);
        }

        public bool VerificaBanco(int empresa, int tipoContato)
        {
            // ObterScalar of "select 1" gives 1 only when the company and code pair exists.
            return DbContext.ObterScalar<int>($@"select 1 from CAC_TIPO_CONTATO where EMPRESA = {empresa} and TIPO_CONTATO = {tipoContato}") == 1;
        }

        /// <summary>
        /// Returns exactly two flags, in order. The first says whether the brand is "HOND". The
        /// second says whether HON_PARAMETRO for this company and dealer has UTILIZA_MYHONDA set to
        /// S.
        /// </summary>
        public List<bool> ObterInputVisiveis(int empresa, int revenda, string marca)
        {
            List<bool> listaBool = new List<bool>();
            // The comparison is case-sensitive. Any other brand skips the query and yields [false,
            // false].
            if (marca == "HOND")
            {
                listaBool.Add(true);
                var sql = $@"select UTILIZA_MYHONDA from HON_PARAMETRO  where EMPRESA = {empresa}  and REVENDA = {revenda}";
                DataSet ds = Utils.Conexao.GetInstance().GetData(sql);
                // Only the first row is read. If no row is found the result is [true, false].
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // ToUpper accepts both "s" and "S", so "s" gives [true, true] and "N" gives
                    // [true, false]. A DBNull value becomes an empty string and counts as false.
                    if (ds.Tables[0].Rows[0]["UTILIZA_MYHONDA"].ToString().ToUpper() == "S")
                    {
                        listaBool.Add(true);
                    }
                    else
                    {
                        listaBool.Add(false);
                    }
                }
                else
                {
                    listaBool.Add(false);
                }
            }
            else
            { 
                listaBool.Add(false);
                listaBool.Add(false);
            }
            return listaBool;
        }

        public List<string> ObterLabelCodigoMyLorneren()
        {
            // Fixed labels for the MyLorneren code field; each label starts with the code it stands
            // for.
            return new List<string>() { "1. Vendas de Novos", "2. Serviços", "3. Peças", "4. Consórcios", "5. Financiamento", "6.Seguros", "7. Agendamento de Teste Drive", "8. Acessórios", "9. Vendas Seminovos", "999. Outros"  };
        }

        public SelRegistro SelRegistroTipoContato(SelRegistroTipoRequest pFiltro, int indice = 0, bool multiplaEscolha = true)
        {
            var selRegTiposContato = new SelRegistro();
            selRegTiposContato.fChaveTipoString = true;
            selRegTiposContato.fSeparadorCampo = ".";
            selRegTiposContato.fSeparadorRegistro = ",";
            // fIndice stays 0 whatever indice is passed. The indice parameter only chooses which
            // query variant the switch builds.
            selRegTiposContato.fIndice = 0;
            selRegTiposContato.fMultiplaEscolha = multiplaEscolha;
            selRegTiposContato.fSelecionados = "";
            switch (indice)
            {
                // Variant 0 writes the company into the SQL text and sorts by description.
                case 0:
                    selRegTiposContato.fCaption = "Seleção dos Tipos de Contato";
                    selRegTiposContato.fCampoChave = "Cód.";
                    selRegTiposContato.fCampoDescricao = "Descrição";
                    selRegTiposContato.Colunas = new string[] { "Cód.", "Descrição" };
                    selRegTiposContato.fCommandText = @"select TIPO_CONTATO, DES_TIPO_CONTATO from CAC_TIPO_CONTATO 
                                                        where EMPRESA = " + pFiltro.Empresa + " ORDER BY DES_TIPO_CONTATO";
                    break;
                // Variant 1 binds the company as :Empresa through Parameters and specifies no
                // ORDER BY.
                case 1:
                    selRegTiposContato.fCaption = "Seleção dos Tipos de Contato";
                    selRegTiposContato.fCampoChave = "Cód.";
                    selRegTiposContato.fCampoDescricao = "Descrição";
                    selRegTiposContato.Colunas = new string[] { "Cód.", "Descrição" };
                    selRegTiposContato.fCommandText = @"select TIPO_CONTATO, DES_TIPO_CONTATO from CAC_TIPO_CONTATO 
                                                        where EMPRESA = :Empresa";
                    selRegTiposContato.Parameters = new { Empresa = pFiltro.Empresa };
                    break;
            }
            selRegTiposContato.execute();
            return selRegTiposContato;
        }

        /// <summary>
        /// Returns only code and description for the company, sorted by description.
        /// </summary>
        public List<CacTipoContatoBaseModel> GetTiposContatoBase(int empresa, string orderBy = "DES_TIPO_CONTATO")
        {
            var sql = $@"select  TIPO_CONTATO as TipoContato, 
                                    DES_TIPO_CONTATO as DesTipoContato 
                                    from CAC_TIPO_CONTATO where EMPRESA = {empresa} order by DES_TIPO_CONTATO";
            return DbContext.ObterLista<CacTipoContatoBaseModel>(sql, populaCamposControlavelAlteracao: true);
        }

        /// <summary>
        /// A single-choice picker with numeric keys, sorted by code rather than by description as
        /// in SelRegistroTipoContato.
        /// </summary>
        public SelRegistro SelRegistroCacTipoContato(int empresa)
        {
            var selTiposContato = new SelRegistro();            
            selTiposContato.fChaveTipoString = false;
            selTiposContato.fCampoChave = "Código";
            selTiposContato.fCampoDescricao = "Descrição";
            selTiposContato.fSeparadorCampo = ".";
            selTiposContato.fSeparadorRegistro = ",";
            selTiposContato.Colunas = new string[] { "Código", "Descrição" };
            selTiposContato.fIndice = 0;
            selTiposContato.fMultiplaEscolha = false;
            selTiposContato.fCommandText = $@" Select TIPO_CONTATO , DES_TIPO_CONTATO from CAC_TIPO_CONTATO where EMPRESA = {empresa} order by TIPO_CONTATO";
            selTiposContato.execute();
            return selTiposContato;
        }
    }
}
