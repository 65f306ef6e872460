/*
 * Maintains contact subtypes in CAC_SUB_TIPO_CONTATO, each identified by company, contact type and
 * subtype code, and builds selection lists over them. Every query goes through the inherited
 * DbContext. SelRegistroSubTipoContatoTipoContato loads rows through ObterListaSubTipoContato and
 * hands them to a fixed-list selector. SelRegistroSubTipoContato instead gives its SQL text to a
 * SelRegistro and runs it with execute. Key values arrive either as :-prefixed parameters bound
 * from model properties or written directly into the SQL text.
 */
using System.Collections.Generic;

using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.CRM.Modulo
{
    public class CacSubTipoContatoModulo : BaseModulo
    {
        public List<CacSubTipoContatoModel> GetSubTiposContato(int empresa, int tipoContato)
        {
            // The aliases match CacSubTipoContatoModel's property names so each row maps onto the
            // model.
            string strQuery = $@"select  EMPRESA as Empresa, 
                                    TIPO_CONTATO as TipoContato, 
                                    SUB_TIPO_CONTATO as SubTipoContato, 
                                    DES_SUB_TIPO_CONTATO as DesSubTipoContato
                                    from CAC_SUB_TIPO_CONTATO where EMPRESA = {empresa} and TIPO_CONTATO = {tipoContato} order by SUB_TIPO_CONTATO";
            return DbContext.ObterLista<CacSubTipoContatoModel>(strQuery);
        }

        public void PostSubTipoContato(CacSubTipoContatoModel subTipoContato)
        {
            string strQuery = @"insert into CAC_SUB_TIPO_CONTATO  ( EMPRESA , TIPO_CONTATO , SUB_TIPO_CONTATO , DES_SUB_TIPO_CONTATO ) values
                                                            ( :Empresa , :TipoContato , :SubTipoContato , :DesSubTipoContato )";
            DbContext.Execute(strQuery, subTipoContato);

        }

        /// <summary>
        /// Company and contact type come from the model and stay fixed, while subTipoContatoAntigo
        /// selects the row. For example, subTipoContatoAntigo 2 with model SubTipoContato 9 renames
        /// subtype 2 to 9 within the same company and type.
        /// </summary>
        public void PutSubTipoContato(int subTipoContatoAntigo, CacSubTipoContatoModel subTipoContato)
        {
            string strQuery = $@"update CAC_SUB_TIPO_CONTATO set 
                                        SUB_TIPO_CONTATO  = :SubTipoContato, 
                                        DES_SUB_TIPO_CONTATO  = :DesSubTipoContato where EMPRESA = :Empresa and TIPO_CONTATO = :TipoContato and SUB_TIPO_CONTATO = {subTipoContatoAntigo}";
            DbContext.Execute(strQuery, subTipoContato);


        }

        /// <summary>
        /// Deletes a single row matched by the full three-part key.
        /// </summary>
        public void DeleteSubTipoContato(int empresa, int tipoContato, int subTipoContato)
        {
            string strQuery = $@"delete from CAC_SUB_TIPO_CONTATO where EMPRESA = {empresa} and TIPO_CONTATO = {tipoContato} and SUB_TIPO_CONTATO = {subTipoContato}";
            DbContext.Execute(strQuery);

        }

        /// <summary>
        /// tipoContato is a comma-separated list of type codes; when it is null or empty, the
        /// subtypes of every type of the company are returned.
        /// </summary>
        public List<CacSubTipoContatoBaseModel> ObterListaSubTipoContato(int empresa, string? tipoContato)
        {
            string strQuery = @"SELECT
                                    SUB_TIPO_CONTATO SubTipoContato,
                                    DES_SUB_TIPO_CONTATO DesSubTipoContato
                                FROM
                                    CAC_SUB_TIPO_CONTATO
                                WHERE
                                    EMPRESA = :Empresa";

            if (!string.IsNullOrEmpty(tipoContato))
            {
                // The list is passed through CNPUtils.SQLHigenizaInParametroInt, labelled "Tipo
                // Contato" with "," as both separators, and its result is placed inside IN (...).
                strQuery = strQuery + " AND TIPO_CONTATO IN (" + CNPUtils.SQLHigenizaInParametroInt(tipoContato, "Tipo Contato", ",", ",") + ")";
            }

            strQuery += " ORDER BY DES_SUB_TIPO_CONTATO";

            // Only Empresa is bound as a parameter, and the rows are ordered by description, not
            // by code.
            return DbContext.ObterLista<CacSubTipoContatoBaseModel>(strQuery, new { Empresa = empresa });
        }

        public SelRegistroListaFixa<CacSubTipoContatoBaseModel> SelRegistroSubTipoContatoTipoContato(CacSubTipoContatoSelRegistroTipoContato pFiltro)
        {

            // Unlike SelRegistro, this selector runs no SQL of its own; it is filled from the rows
            // loaded below.
            SelRegistroListaFixa<CacSubTipoContatoBaseModel> selTipoContato = new SelRegistroListaFixa<CacSubTipoContatoBaseModel>
            {
                fIndice = 0,
                fChaveTipoString = false,
                fCampoChave = "Sub Tipo",
                Colunas = new string[] { "Sub Tipo", "Descrição" },
                fMultiplaEscolha = pFiltro.MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            var registros = ObterListaSubTipoContato(pFiltro.Empresa, pFiltro.TipoContato);
            // These are the property names read from each model, in the same order as the Colunas
            // headings "Sub Tipo" and "Descrição".
            List<string> campos = new() { "SubTipoContato", "DesSubTipoContato" };

            return selTipoContato.SelRegistroDadosMocados(registros, campos, selTipoContato);
        }

        public SelRegistro SelRegistroSubTipoContato(CacSubTipoContaSelRegistro pFiltro, bool multiplaEscolha = true, bool mostrarTodos = true)
        {

            string filtroEmpresa = $@"select SUB_TIPO_CONTATO, DES_SUB_TIPO_CONTATO
                                from CAC_SUB_TIPO_CONTATO 
                                     where EMPRESA = {pFiltro.Empresa} ";
            // The type filter is added when a type is given or when mostrarTodos is false. With
            // TipoContato 0 and mostrarTodos true, every subtype of the company is listed; with
            // mostrarTodos false, the list is filtered on TIPO_CONTATO = 0.
            if (pFiltro.TipoContato > 0 || !mostrarTodos)
            {
                filtroEmpresa += $" and TIPO_CONTATO = {pFiltro.TipoContato} ";
            }

            SelRegistro regSelRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = filtroEmpresa,
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            regSelRegistro.execute();
            return regSelRegistro;
        }

        public bool VerificaBanco(int empresa, int tipoContato, int subTipoContato)
        {
            string strQuery = $@"select  EMPRESA as Empresa, 
                                    TIPO_CONTATO as TipoContato, 
                                    SUB_TIPO_CONTATO as SubTipoContato, 
                                    DES_SUB_TIPO_CONTATO as DesSubTipoContato
                                    from CAC_SUB_TIPO_CONTATO where EMPRESA = {empresa} and TIPO_CONTATO = {tipoContato} and SUB_TIPO_CONTATO = {subTipoContato}";
            // Only whether a row came back is used, so mapping onto CacTipoContatoModel does not
            // affect the result: true means the full key exists.
            return DbContext.Obter<CacTipoContatoModel>(strQuery) != null;
        }

    }
}
