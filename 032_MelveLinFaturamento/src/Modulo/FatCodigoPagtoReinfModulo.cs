/*
 * Builds SelRegistro pickers over the FAT_CODIGO_PAGTO_REINF payment codes. One picker narrows the
 * list to the IR or PCC codes stored on the client of an attendance. One lists every code. One
 * keeps only codes whose validity range covers today, optionally limited to a code list supplied
 * by the caller. Code lists go into IN clauses only after SanitizarCodigos has removed every
 * character except digits and commas.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System;
using System.Text.RegularExpressions;

namespace MelveLin.Faturamento.Modulo
{
    public class FatCodigoPagtoReinfModulo : BaseModulo
    {
        public FatCodigoPagtoReinfModulo()
        {
            // The database kind is fixed when the object is built; the date-validity picker uses
            // it to format today's date for that dialect.
            TipoBancoDados = DbContext.IsOracle() ? Infra.Enum.TipoBanco.Oracle : Infra.Enum.TipoBanco.SqlServer;
        }

        private Infra.Enum.TipoBanco TipoBancoDados { get; }

        /// <summary>
        /// Null or empty input is returned unchanged. Otherwise every character other than a digit
        /// or a comma is removed, so "101, 102;x" becomes "101,102".
        /// </summary>
        private static string SanitizarCodigos(string codigos)
        {
            return string.IsNullOrEmpty(codigos) ? codigos : Regex.Replace(codigos, @"[^0-9,]", "");
        }

        public SelRegistro SelRegistroCodigosPagtoReinf(SelRegistroCodigoPagtoReinf filtro)
        {
            // All missing-field messages are collected first and raised together in one exception.
            ExceptionList exceptionList = new ExceptionList();
            if (filtro.Empresa <= 0) exceptionList.AddMessage("Empresa não informada.");
            if (filtro.Revenda <= 0) exceptionList.AddMessage("Revenda não informada.");
            if (filtro.Contato <= 0) exceptionList.AddMessage("Contato não informado.");
            exceptionList.RaiseBeltaroException();

            // A Tipo of "IR" reads the IR code list; any other value reads the PCC list. The
            // client comes from CLIENTE_EMISSAO_NF when it is not null, otherwise from the
            // contact's CLIENTE.
            var cmd = @"select " + ((filtro.Tipo == "IR") ? "FC.CODIGOS_PAGTO_IR_REINF" : "FC.CODIGOS_PAGTO_PCC_REINF") + @"
                              from OFI_ATENDIMENTO OA
                             inner join CAC_CONTATO CC on (OA.EMPRESA = CC.EMPRESA and OA.REVENDA = CC.REVENDA and OA.CONTATO = CC.CONTATO)
                             inner join FAT_CLIENTE FC on (FC.CLIENTE = COALESCE(OA.CLIENTE_EMISSAO_NF, CC.CLIENTE))
                             where OA.EMPRESA = :Empresa
                               and OA.REVENDA = :Revenda
                               and OA.CONTATO = :Contato ";

            var codigosPagtoIrFonteReinf = SanitizarCodigos(DbContext.ExecuteScalar<string>(cmd, filtro));

            #region Busca os Códigos de Pagto

            // When the client has no stored codes, or sanitizing leaves an empty string, no where
            // clause is added and every payment code is listed.
            cmd = @"select COD_RENDIMENTO,
                            DESC_CODIGO,
                            CLASSIF_REND,
                            BENEFICIARIO_PJ,
                            BENEFICIARIO_PF
                       FROM FAT_CODIGO_PAGTO_REINF " + (!string.IsNullOrEmpty(codigosPagtoIrFonteReinf) ? " where COD_RENDIMENTO in (" + codigosPagtoIrFonteReinf + ") " : "") + @"
                      ORDER BY COD_RENDIMENTO ";
            // The key and description names match entries in Colunas, spelling included.
            var selRegistro = new SelRegistro
            {
                fCampoChave = "Cód.Rendimeto",
                fCaption = filtro.Tipo == "IR" ? "Selecione o código de pagamentos IR" : "Selecione o código de pagamentos PCC",
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = cmd,
                Colunas = new[] { "Cód.Rendimeto", "Descrição", "Classif. Rendimento", "Benefiiciário PJ", "Benefiiciário PF" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = filtro.Selecionados,
                fCampoDescricao = "Descrição"
            };
            selRegistro.execute();

            return selRegistro;

            #endregion
        }

        /// <summary>
        /// Lists every code without filtering. Its field separator is ";", where
        /// SelRegistroCodigosPagtoReinf uses ".".
        /// </summary>
        public SelRegistro SelRegistroCodigoPagtoReinf(SelRegistroFatRegiaoModel pFiltro, bool multiplaEscolha = false)
        {
            var selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Cód.Rendimeto",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = @"select COD_RENDIMENTO, BENEFICIARIO_PJ, BENEFICIARIO_PF, DESC_CODIGO, CLASSIF_REND
                                    FROM FAT_CODIGO_PAGTO_REINF
                                   ORDER BY COD_RENDIMENTO ",
                Colunas = new[] { "Cód.Rendimeto", "Benefiiciário PJ", "Benefiiciário PF", "Descrição", "Classif. Rendimento" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            selRegistro.execute();
            return selRegistro;
        }

        public SelRegistro SelRegistroCodigoPagtoReinfIRPCC(SelRegistroCodigoPagtoReinfIRPCCRequestModel pFiltro, bool multiplaEscolha = false)
        {
            var datNow = DateTime.Now;
            // Only the date part of the current time is used, so the validity comparisons work at
            // day granularity.
            var sqlDataHoje = CNPUtils.DataHoraPSql(datNow.Date, TipoBancoDados);

            // A code is kept when it started on or before today and either has no end date or ends
            // on or after today.
            var cmd = $@"select
                             COD_RENDIMENTO,
                             BENEFICIARIO_PJ,
                             BENEFICIARIO_PF,
                             DESC_CODIGO,
                             CLASSIF_REND
                        FROM FAT_CODIGO_PAGTO_REINF
                       WHERE ((DTA_VALIDADE_INI <= {sqlDataHoje} AND DTA_VALIDADE_FIM IS NULL)
                          OR (DTA_VALIDADE_INI <= {sqlDataHoje} AND DTA_VALIDADE_FIM >= {sqlDataHoje}))";

            // The IR or PCC code list narrows the result only for its own Tipo, compared
            // case-insensitively. An empty list leaves only the date filter.
            if (pFiltro.Tipo.ToUpper().Equals("IR") && !string.IsNullOrEmpty(pFiltro.CodigosPagtoIRReinf))
            {
                cmd += @" and COD_RENDIMENTO in (" + SanitizarCodigos(pFiltro.CodigosPagtoIRReinf) + @") ";
            }

            if (pFiltro.Tipo.ToUpper().Equals("PCC") && !string.IsNullOrEmpty(pFiltro.CodigosPagtoPCCReinf))
            {
                cmd += @" and COD_RENDIMENTO in (" + SanitizarCodigos(pFiltro.CodigosPagtoPCCReinf) + @") ";
            }

            cmd += @" ORDER BY COD_RENDIMENTO";

            var selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCaption = pFiltro.Tipo == "IR" ? "Selecione o código de pagamentos IR" : "Selecione o código de pagamentos PCC",
                fCampoChave = "Cód.Rendimeto",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = cmd,
                Colunas = new[] { "Cód.Rendimeto", "Benefiiciário PJ", "Benefiiciário PF", "Descrição", "Classif. Rendimento" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            selRegistro.execute();
            return selRegistro;
        }
    }
}
