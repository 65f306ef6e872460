/*
 * Reads, creates, changes and deletes business-line rows in CAC_RAMO_ATIVIDADE and builds fixed
 * option lists and a lookup component for them. Every read of full rows goes through one shared
 * SELECT, so mapped column aliases stay in one place. Writes send the model to DbContext with
 * named parameters, then record the change through FuncoesGerais.GravaLogAlteracao. Update and
 * delete read the current row first so the log gets the prior state, and delete removes the
 * sub-business-line rows before the parent row.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

using MelveLin.DTO.Interfaces.Fabrica.Lorneren;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

namespace MelveLin.CRM.Modulo
{
    public class CacRamoAtividadeModulo : BaseModulo
    {
        public CacRamoAtividadeModulo() : this(null) { }

        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        /// <summary>
        /// Set only by the constructor that receives it. Through the other constructors it stays
        /// null, so GetUtilizaMyLorneren would throw.
        /// </summary>
        private readonly IHonParametroModulo honParametroModulo;

        public CacRamoAtividadeModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public CacRamoAtividadeModulo(IHonParametroModulo honParametroModulo, IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            this.honParametroModulo = honParametroModulo;
        }

        /// <summary>
        /// Returns every row through the shared projection, ordered by code. An empty table gives
        /// whatever DbContext.ObterLista returns for no rows.
        /// </summary>
        public List<CacRamoAtividadeModel> GetRamoAtividade()
        {
            var sql = $@"{GetSelectString()} ORDER BY RAMO_ATIVIDADE";

            return DbContext.ObterLista<CacRamoAtividadeModel>(sql);
        }

        /// <summary>
        /// Code and description only, aliased to Codigo and Descricao so the rows map onto
        /// AtividadeProfissaoModel. The empty anonymous object passes no parameters.
        /// </summary>
        public List<AtividadeProfissaoModel> GetAtividadeResumida()
        {
            var sql = $@"SELECT RAMO_ATIVIDADE as Codigo,
                            DES_RAMO_ATIVIDADE as Descricao
                        FROM CAC_RAMO_ATIVIDADE 
                        ORDER BY RAMO_ATIVIDADE ";

            return DbContext.ObterLista<AtividadeProfissaoModel>(sql, new { });
        }

        /// <summary>
        /// True only when the parameter lookup returns exactly "S". Any other value, including
        /// lowercase "s" or null, gives false.
        /// </summary>
        public bool GetUtilizaMyLorneren(int empresa, int revenda)
        {
            return honParametroModulo.EnableUtiliza_MyLorneren(empresa, revenda) == "S";
        }

        /// <summary>
        /// Builds the fixed option list in memory, with no database access. The first entry has an
        /// empty label and value, so a selector built from it starts with a blank choice. The other
        /// 17 entries carry the values "1" to "17" in display order.
        /// </summary>
        public List<ListaRamos> GetListaRamosCodigoMyLorneren()
        {
            var myLorneren = new List<ListaRamos>();
            myLorneren.Add(ReturnListaCodiogoMyLorneren("", ""));
            myLorneren.Add(ReturnListaCodiogoMyLorneren("1. Engenheiro (PF) / Indústria (PJ)", "1"));
            myLorneren.Add(ReturnListaCodiogoMyLorneren("2. Arquiteto (PF) / Comércio (PJ)", "2"));
            myLorneren.Add(ReturnListaCodiogoMyLorneren("3. Agrônomo (PF) / Serviços (PJ)", "3"));
            myLorneren.Add(ReturnListaCodiogoMyLorneren("4. Medico (PF) / Agronegócios (PJ)", "4"));
            myLorneren.Add(ReturnListaCodiogoMyLorneren("5. Odontólogo (PF) / Servidor Público (PJ)", "5"));
            myLorneren.Add(ReturnListaCodiogoMyLorneren("6. Economista (PF) / Instituição Sem Fins Lucrativos (PJ)", "6"));
            myLorneren.Add(ReturnListaCodiogoMyLorneren("7. Administrador (PF)", "7"));
            myLorneren.Add(ReturnListaCodiogoMyLorneren("8. Advogado (PF)", "8"));
            myLorneren.Add(ReturnListaCodiogoMyLorneren("9. Jornalista (PF)", "9"));
            myLorneren.Add(ReturnListaCodiogoMyLorneren("10. Publicitário (PF)", "10"));
            myLorneren.Add(ReturnListaCodiogoMyLorneren("11. Diplomata (PF)", "11"));
            myLorneren.Add(ReturnListaCodiogoMyLorneren("12. Militar em Geral (PF)", "12"));
            myLorneren.Add(ReturnListaCodiogoMyLorneren("13. Servidor Público - Federal/Estadual/Municipal (PF)", "13"));
            myLorneren.Add(ReturnListaCodiogoMyLorneren("14. Proprietário de Estabelecimento (PF)", "14"));
            myLorneren.Add(ReturnListaCodiogoMyLorneren("15. Aposentado (PF)", "15"));
            myLorneren.Add(ReturnListaCodiogoMyLorneren("16. Estudante (PF)", "16"));
            myLorneren.Add(ReturnListaCodiogoMyLorneren("999. Outros não especificados (PF)", "17"));

            return myLorneren;
        }

        /// <summary>
        /// Pairs a display label (Items) with the stored value (Valores).
        /// </summary>
        static ListaRamos ReturnListaCodiogoMyLorneren(string items, string valores)
        {
            return new ListaRamos
            {
                Items = items,
                Valores = valores
            };
        }
        /// <summary>
        /// The match ignores case because marca is upper-cased first, so "hond" also matches. A
        /// null marca throws NullReferenceException.
        /// </summary>
        public bool LiberarCodigoH3S(string marca)
        {
            return marca.ToUpper() == "HOND";
        }
        /// <summary>
        /// Same rule as LiberarCodigoH3S, with a different brand text. A null marca throws here
        /// too.
        /// </summary>
        public bool LiberarCodigoDCL(string marca)
        {
            return marca.ToUpper() == "NISS";
        }

        /// <summary>
        /// The insert is executed before the log entry is written. The model is passed as both the
        /// old and the new state, since no prior row exists.
        /// </summary>
        public void PostRamoAtividade(CacRamoAtividadeModel model)
        {
            var sqlInsert = $@"INSERT INTO CAC_RAMO_ATIVIDADE ( RAMO_ATIVIDADE, DES_RAMO_ATIVIDADE, CODIGO_H3S, CODIGO_MYHONDA, CODIGO_DCL )
                                 VALUES ( :ramoAtividade, :desRamoAtividade, :codigoH3s, :codigoMyhonda, :codigoDcl )";

            DbContext.Execute(sqlInsert, model);

            _funcoesGerais.GravaLogAlteracao(1, 1, "I", "CAC_RAMO_ATIVIDADE", model.ramoAtividade.ToString(), model, model, null);
        }

        public void UpdateRamoAtividade(CacRamoAtividadeModel model, int ramoAtividadeUpdate)
        {
            // The current row is read before the update runs, so the log can record the values as
            // they were.
            var sqlObterAntigoCacRamoAtividadeModel = $"{GetSelectString()} where RAMO_ATIVIDADE = {ramoAtividadeUpdate}";
            CacRamoAtividadeModel antigo = DbContext.Obter<CacRamoAtividadeModel>(sqlObterAntigoCacRamoAtividadeModel);

            // The WHERE clause uses ramoAtividadeUpdate, not model.ramoAtividade. This lets the
            // update change the code itself, for example moving row 5 to code 8 when
            // ramoAtividadeUpdate is 5 and model.ramoAtividade is 8.
            var sqlUpdate = $@"UPDATE CAC_RAMO_ATIVIDADE SET RAMO_ATIVIDADE = :ramoAtividade,
                                                                DES_RAMO_ATIVIDADE = :desRamoAtividade,
                                                                CODIGO_H3S = :codigoH3s,
                                                                CODIGO_MYHONDA = :codigoMyhonda,
                                                                CODIGO_DCL = :codigoDcl
                                                                WHERE RAMO_ATIVIDADE = {ramoAtividadeUpdate}";

            DbContext.Execute(sqlUpdate, model);

            // The log key is the new code from the model, while antigo holds the row under the old
            // code.
            _funcoesGerais.GravaLogAlteracao(1, 1, "A", "CAC_RAMO_ATIVIDADE", model.ramoAtividade.ToString(), antigo, model, null);
        }

        public void DeleteRamoAtividade(int ramoAtividade)
        {
            // The row is captured before anything is deleted, because afterwards the log could no
            // longer read it.
            var sqlObterAntigoCacRamoAtividadeModel = $"{GetSelectString()} where RAMO_ATIVIDADE = {ramoAtividade}";
            CacRamoAtividadeModel antigo = DbContext.Obter<CacRamoAtividadeModel>(sqlObterAntigoCacRamoAtividadeModel);
            var cacSubRamoAtividade = new CacSubRamoAtividadeModulo();

            // The child sub-business-line rows are removed first, then the parent row is deleted.
            cacSubRamoAtividade.DeleteSubRamoAtividade(ramoAtividade, null);

            var sqlDelete = $@"DELETE FROM CAC_RAMO_ATIVIDADE WHERE RAMO_ATIVIDADE = {ramoAtividade}";

            DbContext.Execute(sqlDelete);

            // antigo is passed as both the old and the new state, so the log entry holds the
            // deleted values.
            _funcoesGerais.GravaLogAlteracao(1, 1, "E", "CAC_RAMO_ATIVIDADE", ramoAtividade.ToString(), antigo, antigo, null);
        }

        /// <summary>
        /// True when the code exists. A null result from Obter is taken to mean no row.
        /// </summary>
        public bool VerificaBanco(int ramoAtiviadde)
        {
            var sqlObterCacRamoAtividadeModel = $"{GetSelectString()} WHERE RAMO_ATIVIDADE = {ramoAtiviadde}";

            var retorno = DbContext.Obter<CacRamoAtividadeModel>(sqlObterCacRamoAtividadeModel);

            return retorno != null;
        }

        /// <summary>
        /// The aliases match CacRamoAtividadeModel property names, so every method that reads full
        /// rows maps the same way.
        /// </summary>
        private static string GetSelectString()
        {
            string sql = $@"SELECT RAMO_ATIVIDADE AS ramoAtividade,
                            DES_RAMO_ATIVIDADE AS desRamoAtividade,
                            CODIGO_H3S AS codigoH3s,
                            CODIGO_MYHONDA AS codigoMyLorneren,
                            CODIGO_DCL AS codigoDcl
                            FROM CAC_RAMO_ATIVIDADE";
            return sql;
        }
        /// <summary>
        /// Sets up the lookup component over code and description. Its key is numeric
        /// (fChaveTipoString is false), fields are split by ";" and records by ",". Previously
        /// chosen keys come from pFiltro.Selecionados, so a null pFiltro throws. execute() runs the
        /// query before the configured object is returned.
        /// </summary>
        public SelRegistro SelRegistroCacRamoAtividade(SelRegistroCacRamoAtividadeModel pFiltro, Boolean multiplaEscolha = false)
        {
            SelRegistro selRegistro = new SelRegistro();

            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Código";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.fSeparadorCampo = ";";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCommandText = @"select RAMO_ATIVIDADE,
                                        DES_RAMO_ATIVIDADE 
                                   from CAC_RAMO_ATIVIDADE
                               order by RAMO_ATIVIDADE";
            selRegistro.Colunas = new string[] { "Código", "Descrição" };

            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fSelecionados = pFiltro.Selecionados;

            selRegistro.execute();

            return selRegistro;
        }
    }
}
