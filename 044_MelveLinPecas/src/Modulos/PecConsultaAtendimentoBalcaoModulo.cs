/*
 * Builds and runs the SQL behind the parts counter service screens: listing counter service
 * contacts, showing one contact's details, approving or rejecting requested items and discounts,
 * changing the validity date, and working out totals and profitability. Listing and detail calls
 * both go through MontaSQLConsultaAtendimentoBalcao, which writes different SQL for "ORACLE" and
 * for other databases and adds extra filters and a UNION when the company and branch use the RIM,
 * PLR or AutoBusca integrations. Details then add items, payment conditions and totals from the
 * other builders. Approval runs EditaAprovacaoAtendimento (permission and limit checks, then the
 * UPDATE), records a GerAprovacaoModel and finally VerificaAtendimento. The only instance state is
 * renParametroModulo.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.DTO.Models.Seguranca;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Module that holds the counter service queries; every method builds its own SQL text and runs
    /// it through this.DbContext or Conexao.GetInstance().
    /// </summary>
    public class PecConsultaAtendimentoBalcaoModulo : BaseModulo
    {
        /// <summary>
        /// Created once per instance and shared by MontaSQLConsultaAtendimentoBalcao and
        /// VerificaConfiguracao, which both use it to ask whether the company and branch use the
        /// PLR API.
        /// </summary>
        private readonly RenParametroModulo renParametroModulo = new RenParametroModulo();

        /// <summary>
        /// Rounds half away from zero to steps of 1/precision by scaling, adding ±0.5 and
        /// truncating with the int cast. With precision 100, 12.345 becomes 1234.5 + 0.5 = 1235 and
        /// then 12.35, and -12.345 becomes -1235 and then -12.35. A zero value gets -0.5, which
        /// truncates to 0.
        /// </summary>
        public double Arredonda(double valor, double precision)
        {
            double ajusteMeio = valor > 0 ? 0.5 : -0.5;
            return (int)(valor * precision + ajusteMeio) / precision;
        }

        /// <summary>
        /// Drops every character except digits, commas and whitespace, so "12, 34a;5" becomes "12,
        /// 345". The result is written straight into IN lists and equality tests in the listing
        /// SQL.
        /// </summary>
        private static string SomenteNumerosSeparados(string valor)
        {
            return Regex.Replace(valor, @"[^0-9,\s]", "");
        }

        /// <summary>
        /// Checks each of the five function codes for the user in the order shown and returns one
        /// RespostaFuncao per code, in that same order, with no filtering.
        /// </summary>
        public List<RespostaFuncao> VerificaFuncoes(int codigoUsuario)
        {
            int[] funcoes = { 2, 4, 176, 230, 284 };
            var lista = new List<RespostaFuncao>();
            foreach (int funcao in funcoes)
            {
                var resposta = UsuariosModulo.VerificaFuncao(codigoUsuario, funcao);
                lista.Add(resposta);
            }
            return lista;
        }

        /// <summary>
        /// Builds the department picker for the company and branch with the given codes preselected
        /// and runs execute() before returning it, so the caller receives a loaded selection.
        /// </summary>
        public SelRegistro SelecionaDepartamentos(int empresa, int revenda, string selecionados = null)
        {
            SelRegistro selRegistro = GerDepartamento.SelRegistroGerDepartamento(new GerDepartamento(empresa, revenda) { Selecionados = selecionados }, 0, true);
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Same pattern as SelecionaDepartamentos, for active users: the selection is executed
        /// before it is returned.
        /// </summary>
        public SelRegistro SelecionaUsuariosAtivos(bool permiteSelecaoMultipla, bool usaChaveComposta, string selecionados = null)
        {
            SelRegistro selRegistro = UsuariosModulo.SelRegistroBuscaUsuariosAtivos(permiteSelecaoMultipla, usaChaveComposta, selecionados);
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Returns one SQL statement that lists counter service contacts from PEC_PECA_BALCAO, with
        /// the day counts worked out against dataProcessamento or the current date. The caller must
        /// bind :Empresa and :Revenda, or :splitEmpresasRevendas when empresasRevendas is given. A
        /// non-null contato restricts the result to that contact. When the branch uses AutoBusca, a
        /// second SELECT over FAT_MOVIMENTO_CAPA is joined with UNION and the method returns from
        /// inside that block.
        /// </summary>
        public string MontaSQLConsultaAtendimentoBalcao(
            FiltroConsultaAtendimentoBalcaoModel filtro,
            string tipoBancoDados,
            DateTime? dataProcessamento,
            long? contato,
            string empresasRevendas = null)
        {
            // Integration flags are read once here, per company and branch. The PLR flag gates the
            // transfer date filters further down, and the RIM flag gates both the RIM column and
            // the RIM filters.
            bool revendaUsaIntegracaoPLRRenault = renParametroModulo.UtilizaPlrApi(filtro.Empresa, filtro.Revenda);
            PecRimDrabetixModulo modRim = new PecRimDrabetixModulo();
            bool UsaIntegracaoRim = modRim.UsaIntegracaoRim(filtro.Empresa, filtro.Revenda);
            // Without RIM the column is still selected, as an empty literal, so the result has the
            // same columns and aliases in both cases.
            var codigoPedidoRIMField = UsaIntegracaoRim ? "CCO.CD_PEDIDO_RIM NumeroPedidoRim" : "'' NumeroPedidoRim";

            // The aliases match the property names of PecConsultaAtendimentoBalcaoModel, which the
            // rows are read into. The trailing comma is there because the two day-count columns
            // are appended next.
            string query = "SELECT" +
            "                        DISTINCT CCO.EMPRESA Empresa," +
            "                        CCO.REVENDA Revenda," +
            "                        CCO.CONTATO Contato," +
            "                        CCO.USUARIO_ABRIU Usuario," +
            "                        CCO.DEPARTAMENTO Departamento," +
            "                        ATE.VENDEDOR Vendedor," +
            "                        ATE.DTA_VALIDADE DataValidade," +
            "                        USU.NOME NomeUsuario," +
            "                        CCO.DTA_CONTATO DataContato," +
            "                        CCO.SITUACAO Situacao," +
            "                        CCO.ORDER_ID_AUTO_BUSCA OrderIdAutoBusca, " +
            $"                        {codigoPedidoRIMField}," +
            "                        CLI.CLIENTE Cliente," +
            "                        CLI.NOME NomeCliente," +
            "                        ATE.OBS_PECAS Status," +
            "                        TPT.DES_TIPO_TRANSACAO DescricaoTipoTransacao,";

            // NumeroDiasVencimento and NumeroDiasAberto are reference date minus stored date, so a
            // positive value means the date has passed. Oracle first cuts the stored value to its
            // day with to_char/to_date and then subtracts dates, while other databases use
            // DATEDIFF(day, ...). For example, validity on the 10th with reference on the 15th
            // gives 5.
            if (tipoBancoDados == "ORACLE")
            {
                if (dataProcessamento != null)
                {
                    // The first column ends with a comma and the second does not, because
                    // NumeroDiasAberto is the last column before FROM.
                    query = $"{query} ({CNPUtils.DataPSql((DateTime)dataProcessamento, tipoBancoDados)} - to_date(to_char(ATE.DTA_VALIDADE,'DD/MM/YYYY'),'DD/MM/YYYY')) NumeroDiasVencimento, ";
                    query = $"{query} ({CNPUtils.DataPSql((DateTime)dataProcessamento, tipoBancoDados)} - to_date(to_char(CCO.DTA_CONTATO,'DD/MM/YYYY'),'DD/MM/YYYY')) NumeroDiasAberto ";
                }
                else
                {
                    // Without dataProcessamento, Oracle receives the application's DateTime.Now
                    // formatted by CNPUtils, while the other databases use the server's GETDATE()
                    // below.
                    query = $"{query} (({CNPUtils.DataPSql(DateTime.Now, tipoBancoDados)}) - to_date(to_char(ATE.DTA_VALIDADE,'DD/MM/YYYY'),'DD/MM/YYYY')) NumeroDiasVencimento, ";
                    query = $"{query} (({CNPUtils.DataPSql(DateTime.Now, tipoBancoDados)}) - to_date(to_char(CCO.DTA_CONTATO,'DD/MM/YYYY'),'DD/MM/YYYY')) NumeroDiasAberto ";
                }
            }
            else if (dataProcessamento != null)
            {
                query = $"{query} DATEDIFF(day, ATE.DTA_VALIDADE, {CNPUtils.DataPSql((DateTime)dataProcessamento, tipoBancoDados)}) NumeroDiasVencimento, ";
                query = $"{query} DATEDIFF(day, CCO.DTA_CONTATO, {CNPUtils.DataPSql((DateTime)dataProcessamento, tipoBancoDados)}) NumeroDiasAberto ";
            }
            else
            {
                query += " DATEDIFF(day, ATE.DTA_VALIDADE, GETDATE()) NumeroDiasVencimento, ";
                query += " DATEDIFF(day, CCO.DTA_CONTATO, GETDATE()) NumeroDiasAberto ";
            }

            // PEC_PECA_BALCAO drives the query and everything else is LEFT OUTER JOIN, so item
            // rows are kept even when the contact, client, transaction type or service row is
            // missing. REV is needed by the ABC class and negotiation filters, and FAP adds no
            // selected column.
            query += " FROM" +
                    "                    PEC_PECA_BALCAO PPB" +
                    "                    LEFT OUTER JOIN CAC_CONTATO CCO ON" +
                    "                    (PPB.EMPRESA = CCO.EMPRESA)" +
                    "                    AND (PPB.REVENDA = CCO.REVENDA)" +
                    "                    AND (PPB.ATENDE_BALCAO = CCO.CONTATO)" +
                    "                    LEFT OUTER JOIN GER_USUARIO USU ON" +
                    "                    (CCO.USUARIO_ABRIU = USU.USUARIO)" +
                    "                    LEFT OUTER JOIN FAT_CLIENTE CLI ON" +
                    "                    (CCO.CLIENTE = CLI.CLIENTE)" +
                    "                    LEFT OUTER JOIN FAT_TIPO_TRANSACAO TPT ON" +
                    "                    (PPB.TIPO_TRANSACAO = TPT.TIPO_TRANSACAO)" +
                    "                    LEFT OUTER JOIN OFI_ATENDIMENTO ATE ON" +
                    "                    (PPB.EMPRESA = ATE.EMPRESA)" +
                    "                    AND (PPB.REVENDA = ATE.REVENDA)" +
                    "                    AND (PPB.ATENDE_BALCAO = ATE.CONTATO)" +
                    "                    LEFT OUTER JOIN PEC_ITEM_REVENDA REV ON" +
                    "\t\t\t\t\t   REV.EMPRESA = PPB.EMPRESA" +
                    "\t\t\t\t\t   AND REV.REVENDA = PPB.REVENDA" +
                    "\t\t\t\t\t   AND REV.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE" +
                    "                    LEFT JOIN FOR_AUTO_BUSCA_PEDIDO FAP ON" +
                    "                    (CCO.EMPRESA = FAP.EMPRESA" +
                    "                    AND CCO.REVENDA = FAP.REVENDA" +
                    "                    AND CCO.ORDER_ID_AUTO_BUSCA = FAP.ORDER_ID) ";

            // There are three WHERE forms. A single company and branch are bound as :Empresa and
            // :Revenda. For several, each row's "company.branch" text is matched against the
            // :splitEmpresasRevendas list, built with || on Oracle and with CONCAT and IsNull
            // (null becomes 0) elsewhere. For example, company 1 and branch 3 give '1.3', which
            // must appear in the list.
            if (string.IsNullOrEmpty(empresasRevendas))
            {
                query += " WHERE PPB.EMPRESA = :Empresa AND PPB.REVENDA = :Revenda ";
            }
            else if (tipoBancoDados == "ORACLE")
            {
                query += " WHERE PPB.EMPRESA || '.' || PPB.REVENDA IN :splitEmpresasRevendas ";
            }
            else
            {
                query += @" WHERE CONCAT(IsNull(PPB.EMPRESA, 0),'.',
                                               IsNull(PPB.REVENDA, 0), '') IN :splitEmpresasRevendas ";
            }

            // This condition is repeated by the filtro.Contato test below when both are set, as in
            // GetConsultaDetalhesAtendimentoBalcao. The repeated condition does not change the
            // result.
            if (contato != null)
                query += $" and CCO.CONTATO = {contato.Value} ";

            // Situation 'F' is excluded when either the open-contacts filter or the negotiation
            // filter is chosen.
            if (filtro.TodosAtendimentosAbertos || filtro.SomenteItensEmNegociacao)
            {
                query += " AND CCO.SITUACAO <> 'F' ";
            }

            // Pending authorization means a request was made (SOLICITACAO filled) but AUTORIZADO
            // is still null.
            if (filtro.TodosAtendimentosParaAutorizar)
            {
                query += " AND PPB.AUTORIZADO IS NULL AND PPB.SOLICITACAO IS NOT NULL ";
            }

            // The validity range applies only when both ends are given; a single end is ignored.
            // BETWEEN includes both ends.
            if ((filtro.DataValidadeInicial != null) && (filtro.DataValidadeFinal != null))
            {
                query += $" AND ATE.DTA_VALIDADE between {CNPUtils.DataPSql((DateTime)filtro.DataValidadeInicial, tipoBancoDados)} AND {CNPUtils.DataPSql((DateTime)filtro.DataValidadeFinal, tipoBancoDados)} ";
            }

            // A blank or whitespace-only string adds no condition. Otherwise the cleaned text goes
            // inside IN ( ), so "3, 7" gives IN ( 3, 7 ).
            if ((filtro.UsuariosAberturaChamado != null) && (filtro.UsuariosAberturaChamado.Trim().Length > 0))
            {
                query = query + " AND CCO.USUARIO_ABRIU in ( " + SomenteNumerosSeparados(filtro.UsuariosAberturaChamado) + " )";
            }
            if ((filtro.UsuarioRequisicaoPeca != null) && (filtro.UsuarioRequisicaoPeca.Trim().Length > 0))
            {
                query = query + " AND PPB.USUARIO = " + SomenteNumerosSeparados(filtro.UsuarioRequisicaoPeca) + " ";
            }

            if ((filtro.Cliente != null) && (filtro.Cliente.Trim().Length > 0))
            {
                query = query + " AND CLI.CLIENTE = " + SomenteNumerosSeparados(filtro.Cliente) + " ";
            }

            if (filtro.Contato != null)
            {
                query += $" AND CCO.CONTATO = {filtro.Contato.Value} ";
            }

            if ((filtro.Departamentos != null) && (filtro.Departamentos.Trim().Length > 0))
            {
                query = query + " AND CCO.DEPARTAMENTO in ( " + SomenteNumerosSeparados(filtro.Departamentos) + " )";
            }

            // Each unchecked class adds its own exclusion. Since NULL <> 'A' is not true in SQL,
            // rows with no PEC_ITEM_REVENDA match or a null CLASS_ABC drop out as soon as any
            // class is unchecked. They are kept only when all five classes are checked.
            if ((filtro.ClasseA == false))
            {
                query += " AND REV.CLASS_ABC <> 'A' ";
            }

            if ((filtro.ClasseB == false))
            {
                query += " AND REV.CLASS_ABC <> 'B' ";
            }

            if ((filtro.ClasseC == false))
            {
                query += " AND REV.CLASS_ABC <> 'C' ";
            }

            if ((filtro.ClasseD == false))
            {
                query += " AND REV.CLASS_ABC <> 'D' ";
            }

            if ((filtro.ClasseN == false))
            {
                query += " AND REV.CLASS_ABC <> 'N' ";
            }

            // Negotiation means both the branch item's negotiation quantity and the row's
            // committed quantity are above zero.
            if ((filtro.SomenteItensEmNegociacao == true))
            {
                query += " AND REV.QTD_NEGOCIACAO > 0 AND PPB.QTDE_COMPROMETIDA > 0 ";
            }

            // Overdue means situation 'A' and a validity date on or before the reference day. The
            // " AND " is appended first and the database-specific comparison completes it. Without
            // dataProcessamento, Oracle compares with SYSDATE and the other databases with
            // GETDATE().
            if ((filtro.TodosAtendimentosVencidos == true))
            {
                query += " AND CCO.SITUACAO = 'A' AND ";
                if (tipoBancoDados == "ORACLE")
                {
                    if (dataProcessamento != null)
                    {
                        query = $"{query} (to_date(to_char(ATE.DTA_VALIDADE, 'DD/MM/YYYY'), 'DD/MM/YYYY') <= {CNPUtils.DataPSql((DateTime)dataProcessamento, tipoBancoDados)})";
                    }
                    else
                    {
                        query += " (to_date(to_char(ATE.DTA_VALIDADE, 'DD/MM/YYYY'), 'DD/MM/YYYY') <= SYSDATE)";
                    }
                }
                else if (dataProcessamento != null)
                {
                    query = $"{query} (DATEDIFF(day, ATE.DTA_VALIDADE, {CNPUtils.DataPSql((DateTime)dataProcessamento, tipoBancoDados)}) >= 0)";
                }
                else
                {
                    query += " (DATEDIFF(day, ATE.DTA_VALIDADE, GETDATE()) >= 0)";
                }
            }

            // RIM filters are honoured only when the branch uses RIM; otherwise they are ignored
            // even if filled. A null ListarTodos flag counts as false, and single quotes in the
            // order number are doubled so they stay inside the literal.
            if (UsaIntegracaoRim)
            {
                if (filtro.ListarTodosPedidosTransferenciaRimDrabetix ?? false)
                {
                    query += " AND CCO.CD_PEDIDO_RIM IS NOT NULL";
                }
                if (!string.IsNullOrEmpty(filtro.NumeroPedidoRim))
                {
                    query += $" AND CCO.CD_PEDIDO_RIM = '{filtro.NumeroPedidoRim.Replace("'", "''")}'";
                }
                if (filtro.DataPesquisaInicioGeracaoPedidoRim != null)
                {
                    // Both generation date bounds use DataHoraPSql, so date and time are compared,
                    // and each bound includes its own value.
                    query += $" AND CCO.DTA_CONTATO >= {CNPUtils.DataHoraPSql(filtro.DataPesquisaInicioGeracaoPedidoRim, tipoBancoDados)}";
                }
                if (filtro.DataPesquisaFinalGeracaoPedidoRim != null)
                {
                    query += $" AND CCO.DTA_CONTATO <= {CNPUtils.DataHoraPSql(filtro.DataPesquisaFinalGeracaoPedidoRim, tipoBancoDados)}";
                }
            }

            // When all PLR transfer contacts are requested, only the presence of DTA_PEDIDO_TRANSF
            // is required and the date bounds are skipped. Otherwise each bound that is given is
            // applied.
            if (revendaUsaIntegracaoPLRRenault)
            {
                if ((bool)filtro.ListarTodosAtendimentosDeTransferenciaPlrRenault)
                {
                    query += " AND CCO.DTA_PEDIDO_TRANSF IS NOT NULL";
                }
                else
                {
                    if (filtro.DataPesquisaInicioGeracaoTransferenciaPlrRenault != null)
                    {
                        query += $" AND CCO.DTA_PEDIDO_TRANSF >= {CNPUtils.DataHoraPSql(filtro.DataPesquisaInicioGeracaoTransferenciaPlrRenault, tipoBancoDados)}";
                    }
                    if (filtro.DataPesquisaFinalGeracaoTransferenciaPlrRenault != null)
                    {
                        // The final bound is passed through UltimaHora() before formatting, while
                        // the start bound is used as given.
                        query += $" AND CCO.DTA_PEDIDO_TRANSF <= {CNPUtils.DataHoraPSql(filtro.DataPesquisaFinalGeracaoTransferenciaPlrRenault.Value.UltimaHora(), tipoBancoDados)}";
                    }
                }
            }

            // The AutoBusca check uses the company and branch from the filter with user 0. When it
            // is true, the method finishes inside this block with ORDER BY 1, so the ORDER BY
            // CCO.CONTATO at the end is reached only by branches without AutoBusca.
            bool revendaUsaAutoBusca = new PecAutoBuscaModulo().RevendaIntegraAutoBusca(new IdentificadorBaseAtendimentoModel { CodigoOrigem = 6 /*AUTOBUSCA*/, Empresa = filtro.Empresa, Revenda = filtro.Revenda, Usuario = 0 });
            if (revendaUsaAutoBusca == true)
            {
                // Listing all AutoBusca contacts takes precedence over a single order id. These
                // conditions still belong to the first SELECT.
                if (filtro.ListarTodosAtendimentosAutoBusca ?? false)
                {
                    query += " AND CCO.ORDER_ID_AUTO_BUSCA IS NOT NULL ";
                }
                else if (filtro.OrderIdAutoBusca != null)
                {
                    query += $" AND CCO.ORDER_ID_AUTO_BUSCA = {filtro.OrderIdAutoBusca.Value} ";
                }

                // The second SELECT must keep the same column count, order and types as the first,
                // so it reuses codigoPedidoRIMField and the same day-count expressions. UNION
                // without ALL also drops rows that are duplicated across the two SELECTs.
                query = query + "  UNION" +
                            "                            SELECT" +
                            "                            DISTINCT CCO.EMPRESA Empresa," +
                            "                            CCO.REVENDA Revenda," +
                            "                            CCO.CONTATO Contato," +
                            "                            CCO.USUARIO_ABRIU Usuario," +
                            "                            CCO.DEPARTAMENTO Departamento," +
                            "                            ATE.VENDEDOR Vendedor," +
                            "                            ATE.DTA_VALIDADE DataValidade," +
                            "                            USU.NOME NomeUsuario," +
                            "                            CCO.DTA_CONTATO DataContato," +
                            "                            CCO.SITUACAO Situacao," +
                            "                            CCO.ORDER_ID_AUTO_BUSCA OrderIdAutoBusca, " +
                            $"                            {codigoPedidoRIMField}," +
                            "                            CLI.CLIENTE Cliente," +
                            "                            CLI.NOME NomeCliente," +
                            "                            ATE.OBS_PECAS Status," +
                            "                            TPT.DES_TIPO_TRANSACAO DescricaoTipoTransacao,";

                if (tipoBancoDados == "ORACLE")
                {
                    if (dataProcessamento != null)
                    {
                        query = $"{query} ({CNPUtils.DataPSql((DateTime)dataProcessamento, tipoBancoDados)} - to_date(to_char(ATE.DTA_VALIDADE,'DD/MM/YYYY'),'DD/MM/YYYY')) NumeroDiasVencimento, ";
                        query = $"{query} ({CNPUtils.DataPSql((DateTime)dataProcessamento, tipoBancoDados)} - to_date(to_char(CCO.DTA_CONTATO,'DD/MM/YYYY'),'DD/MM/YYYY')) NumeroDiasAberto ";
                    }
                    else
                    {
                        query = $"{query} (({CNPUtils.DataPSql(DateTime.Now, tipoBancoDados)}) - to_date(to_char(ATE.DTA_VALIDADE,'DD/MM/YYYY'),'DD/MM/YYYY')) NumeroDiasVencimento, ";
                        query = $"{query} (({CNPUtils.DataPSql(DateTime.Now, tipoBancoDados)}) - to_date(to_char(CCO.DTA_CONTATO,'DD/MM/YYYY'),'DD/MM/YYYY')) NumeroDiasAberto ";
                    }
                }
                else if (dataProcessamento != null)
                {
                    query = $"{query} DATEDIFF(day, ATE.DTA_VALIDADE, {CNPUtils.DataPSql((DateTime)dataProcessamento, tipoBancoDados)}) NumeroDiasVencimento, ";
                    query = $"{query} DATEDIFF(day, CCO.DTA_CONTATO, {CNPUtils.DataPSql((DateTime)dataProcessamento, tipoBancoDados)}) NumeroDiasAberto ";
                }
                else
                {
                    query += " DATEDIFF(day, ATE.DTA_VALIDADE, GETDATE()) NumeroDiasVencimento, ";
                    query += " DATEDIFF(day, CCO.DTA_CONTATO, GETDATE()) NumeroDiasAberto ";
                }

                // This branch starts from FAT_MOVIMENTO_CAPA, and the INNER JOIN to
                // FOR_AUTO_BUSCA_PEDIDO keeps only contacts that are linked to an AutoBusca order.
                query += "  FROM" +
                            "                            FAT_MOVIMENTO_CAPA FMC" +
                            "                            LEFT OUTER JOIN CAC_CONTATO CCO ON" +
                            "                            (FMC.EMPRESA = CCO.EMPRESA)" +
                            "                            AND (FMC.REVENDA = CCO.REVENDA)" +
                            "                            AND (FMC.CONTATO = CCO.CONTATO)" +
                            "                            LEFT OUTER JOIN GER_USUARIO USU ON" +
                            "                            (CCO.USUARIO_ABRIU = USU.USUARIO)" +
                            "                            LEFT OUTER JOIN FAT_CLIENTE CLI ON" +
                            "                            (CCO.CLIENTE = CLI.CLIENTE)" +
                            "                            LEFT OUTER JOIN FAT_TIPO_TRANSACAO TPT ON" +
                            "                            (FMC.TIPO_TRANSACAO = TPT.TIPO_TRANSACAO)" +
                            "                            LEFT OUTER JOIN OFI_ATENDIMENTO ATE ON" +
                            "                            (FMC.EMPRESA = ATE.EMPRESA)" +
                            "                            AND (FMC.REVENDA = ATE.REVENDA)" +
                            "                            AND (FMC.CONTATO = ATE.CONTATO)" +
                            "                            INNER JOIN FOR_AUTO_BUSCA_PEDIDO FAP ON" +
                            "                            (CCO.EMPRESA = FAP.EMPRESA" +
                            "                            AND CCO.REVENDA = FAP.REVENDA" +
                            "                            AND CCO.ORDER_ID_AUTO_BUSCA = FAP.ORDER_ID)";

                // Same three WHERE forms as in the first SELECT, applied to FMC, so the caller's
                // parameters serve both halves of the UNION.
                if (string.IsNullOrEmpty(empresasRevendas))
                {
                    query += " WHERE FMC.EMPRESA = :Empresa AND FMC.REVENDA = :Revenda ";
                }
                else if (tipoBancoDados == "ORACLE")
                {
                    query += " WHERE FMC.EMPRESA || '.' || FMC.REVENDA IN :splitEmpresasRevendas ";
                }
                else
                {
                    query += @" WHERE CONCAT(IsNull(FMC.EMPRESA, 0),'.',
                                                IsNull(FMC.REVENDA, 0), '') IN :splitEmpresasRevendas ";
                }
                // Keeps only movements with STATUS 'F' whose AutoBusca status, compared in upper
                // case, is not ENTREGUE_FINALIZADO. A null STATUS_AUTO_BUSCA fails the <> test and
                // is excluded too.
                query += "AND FMC.STATUS = 'F'" +
                        "                        AND upper(CCO.STATUS_AUTO_BUSCA) <> 'ENTREGUE_FINALIZADO'";

                if (filtro.ListarTodosAtendimentosAutoBusca == true)
                {
                    query += " AND CCO.ORDER_ID_AUTO_BUSCA IS NOT NULL ";
                }
                else if (filtro.OrderIdAutoBusca != null)
                {
                    query += $" AND CCO.ORDER_ID_AUTO_BUSCA = {filtro.OrderIdAutoBusca.Value} ";
                }

                // The contato argument wins over filtro.Contato here. The user, client,
                // department, class and date filters are not repeated in this half of the UNION.
                if (contato != null)
                    query = $"{query} AND CCO.CONTATO = {contato.Value} ";
                else
                if (filtro.Contato != null)
                {
                    query += $" AND CCO.CONTATO = {filtro.Contato.Value} ";
                }

                // In a UNION the ordering applies to the combined result, and 1 refers to the
                // first column, Empresa.
                query += " ORDER BY 1";

                // Strips any CR-LF pairs so that the returned SQL is a single line; every SQL
                // builder in this class ends with the same step.
                query = query.Replace("\r\n", "");

                return query;
            }

            query += " ORDER BY CCO.CONTATO ";

            query = query.Replace("\r\n", "");

            return query;
        }

        /// <summary>
        /// Collects the per-branch switches the screen needs. The WMS flag is true only when
        /// ObtemIntegracaoWMS returns 'S'.
        /// </summary>
        public PecConfiguracaoAtendimentoBalcaoModel VerificaConfiguracao(IdentificadorBaseAtendimentoModel filtro)
        {
            return new PecConfiguracaoAtendimentoBalcaoModel
            {
                VerificaFuncoes = VerificaFuncoes(filtro.Usuario),
                RevendaUsaAutoBusca = new PecAutoBuscaModulo().RevendaIntegraAutoBusca(filtro),
                RevendaUsaRim = new PecRimDrabetixModulo().UsaIntegracaoRim(filtro.Empresa, filtro.Revenda),
                RevendaUsaIntegracaoWMS = new GerRevendaModulo().ObtemIntegracaoWMS(filtro.Empresa, filtro.Revenda) == 'S',
                RevendaUsaPlr = renParametroModulo.UtilizaPlrApi(filtro.Empresa, filtro.Revenda)
            };
        }

        /// <summary>
        /// Loads one contact's header through the listing SQL and adds totals, profitability,
        /// payment conditions, items and, when the branch uses AutoBusca, AutoBusca details. The
        /// passed filtro is changed in place: Contato is set and the pending-authorization filter
        /// is turned off so it cannot hide the contact. The other filter fields still apply, so a
        /// contact they exclude raises the 412 error.
        /// </summary>
        public PecDetalhesAtendimentoBalcaoModel GetConsultaDetalhesAtendimentoBalcao(
            FiltroConsultaAtendimentoBalcaoModel filtro,
            long contato,
            DateTime? dataProcessamento)
        {
            filtro.Contato = contato;
            filtro.TodosAtendimentosParaAutorizar = false;

            var querySQLCabecalho = MontaSQLConsultaAtendimentoBalcao(filtro, Conexao.BancoDados(),
                dataProcessamento, contato);
            var cabecalho = this.DbContext.Obter<PecConsultaAtendimentoBalcaoModel>(querySQLCabecalho, new { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            if (cabecalho == null)
            {
                throw new BeltaroException($"Não foi possível localizar os dados do atendimento {contato}. Revise as configurações de filtro especificadas.", 412);
            }

            // Totals come from the in-memory calculation in
            // GetValoresTotaisParaCalculoRentabilidade and not from a SQL SUM.
            var valores = GetValoresTotaisParaCalculoRentabilidade(filtro.Empresa, filtro.Revenda, contato);

            // A null NOVOCALC_RENTABILIDADE reads as 'N'. Any result other than "S" selects the
            // older percentage formula below.
            var sqlCalcRent = @" select coalesce(NOVOCALC_RENTABILIDADE, 'N') NovoCalcRentabilidade
                            from PEC_PARAMETRO
                           where EMPRESA = :empresa
                             and REVENDA = :revenda";

            var novoCalcRentabilidade = this.DbContext.ExecuteScalar<string>(sqlCalcRent, new { empresa = filtro.Empresa, revenda = filtro.Revenda });

            // Example: Valor 1000, Custo 600 and Despesa 100 give a profitability of 300 before
            // RoundToCNP.
            double rentabilidade = CNPUtils.RoundToCNP(valores.Valor - valores.Custo - valores.Despesa, -2);
            // With the same numbers, the new formula gives (1 - 600 / (1000 - 100)) * 100 = 33.33,
            // and the older one gives 300 / 1000 * 100 = 30.
            double rentabilidadePercentual = novoCalcRentabilidade == "S" ? CNPUtils.RoundToCNP((1 - (valores.Custo / (valores.Valor - valores.Despesa))) * 100, -2) : CNPUtils.RoundToCNP(rentabilidade / valores.Valor * 100, -2);

            // Valor and Rentabilidade are rounded to cents by Arredonda. The percentage is
            // replaced by 0 when Valor is 0.001 or less, which also covers a zero total.
            var detalhes = new PecDetalhesAtendimentoBalcaoModel
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                Cliente = cabecalho.Cliente,
                Valor = Arredonda(valores.Valor, 100),
                Rentabilidade = Arredonda(rentabilidade, 100),
                RentabilidadePercentual = valores.Valor > 0.001 ? rentabilidadePercentual : 0,
                CondicoesPagamento = GetCondicoesDePagamentoAtendimentoBalcao(filtro.Empresa, filtro.Revenda, contato),
                Contato = cabecalho.Contato,
                DataContato = cabecalho.DataContato,
                DataValidade = cabecalho.DataValidade,
                Departamento = cabecalho.Departamento,
                DescricaoTipoTransacao = cabecalho.DescricaoTipoTransacao,
                ItensDoAtendimento = GetItensAtendimentoBalcao(filtro.Empresa, filtro.Revenda, contato),
                NomeCliente = cabecalho.NomeCliente,
                NomeUsuario = cabecalho.NomeUsuario,
                NumeroDiasAberto = cabecalho.NumeroDiasAberto,
                NumeroDiasVencimento = cabecalho.NumeroDiasVencimento,
                Situacao = cabecalho.Situacao,
                Usuario = cabecalho.Usuario,
                Vendedor = cabecalho.Vendedor,
                OrderIdAutoBusca = cabecalho.OrderIdAutoBusca,
            };

            // The same identification model, which includes the contact, is passed both to the
            // AutoBusca check and to the detail lookup.
            var autoBusca = new PecAutoBuscaModulo();
            var autoBuscaIdentificadorModel = new DadosIdentificacaoAtendimentoModel
            {
                CodigoOrigem = 6 /*AUTOBUSCA*/,
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                Usuario = 0,
                Contato = contato
            };

            if (autoBusca.RevendaIntegraAutoBusca(autoBuscaIdentificadorModel))
            {
                detalhes.InformacoesAutoBusca = autoBusca.GetDetalhesAutoBusca(autoBuscaIdentificadorModel);
            }

            return detalhes;
        }

        /// <summary>
        /// Builds an UPDATE of AUTORIZADO on PEC_PECA_BALCAO. statusAprovacao must not be null,
        /// because its Length is read. An empty status writes NULL; any other status is written as
        /// a literal with its quotes doubled. Without itemEstoque, every row of the contact is
        /// updated.
        /// </summary>
        public string MontaSqlUpdateAtendimento(int empresa, int revenda, long codigoAtendimentoBalcao,
            int? itemEstoque, int? ordem, string statusAprovacao)
        {
            string query = "UPDATE PEC_PECA_BALCAO ";

            if (statusAprovacao.Length > 0)
                query += " SET AUTORIZADO = '" + statusAprovacao.Replace("'", "''") + "' ";
            else
                query += " SET AUTORIZADO = NULL ";

            query += $" WHERE EMPRESA = {empresa} AND REVENDA = {revenda} AND ATENDE_BALCAO = {codigoAtendimentoBalcao} ";

            if (itemEstoque != null)
                query += $" AND ITEM_ESTOQUE = {itemEstoque.Value} ";

            // ORDEM narrows the update only when the status is not "N". With item 10, order 2 and
            // "S", only that row changes; with "N", every order of item 10 in the contact is
            // rejected.
            if (ordem != null && statusAprovacao != "N")
                query += $" AND ORDEM = {ordem.Value} ";

            query = query.Replace("\r\n", "");

            return query;
        }

        /// <summary>
        /// Reads the user's PCTDESC_PERMITIDO through the doubleAux alias. Any exception during the
        /// read or mapping returns 0, and the callers then treat every positive discount as above
        /// the limit.
        /// </summary>
        public double getPercentualDescontoPermitido(int Usuario)
        {
            String query =
            " " +
            $" Select PCTDESC_PERMITIDO doubleAux from GER_USUARIO where USUARIO = {Usuario}";

            try
            {
                return Conexao.GetInstance().Obter<PecConsultaAtendimentoBalcaoDoubleModel>(query).doubleAux;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Runs the permission checks and the UPDATE first, so a refused approval throws before
        /// anything is recorded. Afterwards it records an approval entry and calls
        /// VerificaAtendimento. Aprovado is written as 'S' whatever statusAprovacao was. Returns
        /// the value from the UPDATE.
        /// </summary>
        public int AprovaAtendimento(int empresa, int revenda, long codigoAtendimentoBalcao, int codigoUsuario, string statusAprovacao)
        {
            var linhasAtualizadas = EditaAprovacaoAtendimento(empresa, revenda, codigoAtendimentoBalcao, codigoUsuario, statusAprovacao);

            // All five ABC classes are set to true so the class filter cannot exclude the header;
            // the contact is selected through filtro.Contato.
            var filtro = new FiltroConsultaAtendimentoBalcaoModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = codigoAtendimentoBalcao,
                ClasseA = true,
                ClasseB = true,
                ClasseC = true,
                ClasseD = true,
                ClasseN = true
            };
            var query = MontaSQLConsultaAtendimentoBalcao(filtro, Conexao.BancoDados(), null, null);
            var cabecalho = this.DbContext.Obter<PecConsultaAtendimentoBalcaoModel>(query, new { Empresa = filtro.Empresa, Revenda = filtro.Revenda });

            var querySolicitacao = "SELECT SOLICITACAO FROM PEC_PECA_BALCAO " +
                                    "WHERE EMPRESA = :empresa AND REVENDA = :revenda " +
                                    "AND SOLICITACAO IS NOT NULL " +
                                    "AND ATENDE_BALCAO = :codigoAtendimentoBalcao";

            // ExecuteScalar takes one SOLICITACAO value even when the contact has several
            // requested rows. The function is 4 when that value is 4 and 2 in every other case,
            // including null.
            var solicitacao = this.DbContext.ExecuteScalar<int?>(querySolicitacao,
                new { empresa, revenda, codigoAtendimentoBalcao });

            var solicitaAprovacao = new GerAprovacaoModel
            {
                Empresa = empresa,
                Revenda = revenda,
                NumeroSolicitacaoAprovacao = -1,
                Contato = codigoAtendimentoBalcao,
                Funcao = solicitacao == 4 ? 4 : 2,
                TipoOperacao = 'P',
                UsuarioSolicitante = cabecalho.Usuario,
                UsuarioAprovador = codigoUsuario,
                Aprovado = 'S',
                PercentualSolicitadoMo = 0,
                PercentualAprovadoMo = 0,
                ValorSolicitadoMo = 0.0M,
                ValorAprovadoMo = 0.0M,
                ObservacaoIda = "Atendimento Autorizado",
                ObservacaoVolta = ""
            };

            GerAprovacaoModulo.GravaSolicitacaoAprovacao(solicitaAprovacao);
            VerificaAtendimento(solicitaAprovacao);

            return linhasAtualizadas;
        }

        /// <summary>
        /// Counts the contact's rows that were requested but are still unauthorized. The :Empresa,
        /// :Revenda and :Contato parameters come from the properties of the passed model. Only when
        /// the count is 0 does it send an internal message from the approver to the requester; a
        /// null count sends nothing.
        /// </summary>
        public void VerificaAtendimento(GerAprovacaoModel solicitaAprovacao)
        {
            string sql = @"select count(EMPRESA) P_AUTORIZAR 
                      from PEC_PECA_BALCAO            
                     where EMPRESA = :Empresa
                       and REVENDA = :Revenda
                       and ATENDE_BALCAO = :Contato
                       and SOLICITACAO is not NULL 
                       and AUTORIZADO is NULL ";

            int? itensPendentes = this.DbContext.ExecuteScalar<int?>(sql, solicitaAprovacao);

            if (itensPendentes is not null && itensPendentes < 1)
            {
                GerMensagemCorreioInterno.GravaMensagem((int)solicitaAprovacao.UsuarioAprovador, solicitaAprovacao.UsuarioSolicitante, $"Solicitacao Atendimento {solicitaAprovacao.Contato}", "Solicitação Avaliada.");
            }
        }

        /// <summary>
        /// Checks one item before updating it, and the first matching branch throws. Requests "2"
        /// and "4" need the user to hold that function. Request "5" is decided by
        /// PecPagtoDescGrpdptoModulo.AprovaItemAtendimento. Because this is an else-if chain, an
        /// approval ("S") of any request other than "5" also reaches the discount-limit check. For
        /// example, 12.5% against a limit of 10 throws.
        /// </summary>
        public int EditaAprovacaoItem(PecConsultaItensAtendimentoBalcaoModel itemParaAprovacao, int codigoUsuario, string statusAprovacao)
        {
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            if (itemParaAprovacao.Solicitacao == "2" && !funcoesGerais.PermissaoFuncao(codigoUsuario, 2))
            {
                throw new BeltaroException("Você não possui a função 2 para aprovar a solicitação desse item.", 412);
            }
            else if (itemParaAprovacao.Solicitacao == "4" && !funcoesGerais.PermissaoFuncao(codigoUsuario, 4))
            {
                throw new BeltaroException("Você não possui a função 4 para aprovar a solicitação desse item.", 412);
            }
            else if (itemParaAprovacao.Solicitacao == "5" &&
                     !new PecPagtoDescGrpdptoModulo().AprovaItemAtendimento(itemParaAprovacao.Empresa, itemParaAprovacao.Revenda, itemParaAprovacao.CodigoAtendimentoBalcao, codigoUsuario, itemParaAprovacao.CodigoItem, itemParaAprovacao.Ordem))
            {
                throw new BeltaroException("Revenda utiliza controle de % de desconto máximo a partir das condições de pagamento. Você não possui permissão para aprovar/reprovar o desconto desse item. Um correio foi encaminhado ao seu Gerente/Diretor solicitando verificação.", 412);
            }
            else if (statusAprovacao == "S" && itemParaAprovacao.Solicitacao != "5")
            {
                double percDescontoPermitido = getPercentualDescontoPermitido(codigoUsuario);

                if (itemParaAprovacao.DescontoPercentual > percDescontoPermitido)
                {
                    throw new BeltaroException($"Desconto solicitado ({Arredonda(itemParaAprovacao.DescontoPercentual, 100)}) é maior do que o seu limite para aprovação ({Arredonda(percDescontoPermitido, 100)}).", 412);
                }
            }

            // Only the item's own rows are updated: company, branch, contact, item code and,
            // unless the status is "N", its order.
            return Conexao.GetInstance().ManipulasiData(MontaSqlUpdateAtendimento(itemParaAprovacao.Empresa,
                itemParaAprovacao.Revenda, itemParaAprovacao.CodigoAtendimentoBalcao, itemParaAprovacao.CodigoItem,
                itemParaAprovacao.Ordem, statusAprovacao));
        }

        /// <summary>
        /// Same checks as EditaAprovacaoItem, applied to the whole contact. Each distinct request
        /// type present is checked, and type "5" is checked with item and order 0. The UPDATE then
        /// covers every row of the contact.
        /// </summary>
        public int EditaAprovacaoAtendimento(int empresa, int revenda, long codigoAtendimentoBalcao, int codigoUsuario, string statusAprovacao)
        {
            string queryTiposSolicitacao = $@"SELECT DISTINCT SOLICITACAO strAux FROM PEC_PECA_BALCAO WHERE 
                         EMPRESA = {empresa} AND REVENDA = {revenda} AND SOLICITACAO IS NOT NULL AND ATENDE_BALCAO = {codigoAtendimentoBalcao}";

            List<PecConsultaAtendimentoBalcaoStringModel> tiposSolicitacao = Conexao.GetInstance().ObterLista<PecConsultaAtendimentoBalcaoStringModel>(queryTiposSolicitacao);

            if (tiposSolicitacao.Count > 0)
            {
                FuncoesGerais funcoesGerais = new FuncoesGerais();

                foreach (PecConsultaAtendimentoBalcaoStringModel tipo in tiposSolicitacao)
                {
                    if (tipo.strAux == "2" && !funcoesGerais.PermissaoFuncao(codigoUsuario, 2))
                    {
                        throw new BeltaroException("Você não possui a função 2 para aprovar a solicitação dos itens desse atendimento.", 412);
                    }
                    else if (tipo.strAux == "4" && !funcoesGerais.PermissaoFuncao(codigoUsuario, 4))
                    {
                        throw new BeltaroException("Você não possui a função 4 para aprovar a solicitação dos itens desse atendimento.", 412);
                    }
                    else if (tipo.strAux == "5" && !new PecPagtoDescGrpdptoModulo().AprovaItemAtendimento(empresa, revenda, codigoAtendimentoBalcao, codigoUsuario, 0, 0))
                    {
                        throw new BeltaroException("Revenda utiliza controle de % de desconto máximo a partir das condições de pagamento. Você não possui permissão para aprovar/reprovar os descontos desse atendimento. Um correio foi encaminhado ao seu Gerente/Diretor solicitando verificação.", 412);
                    }
                }
            }

            if(statusAprovacao == "S")
            {
                // SOLICITACAO <> 5 leaves out type-5 rows and also rows with a null SOLICITACAO,
                // so only discounts on requested rows of other types are compared with the user's
                // limit.
                string queryMaiorDesconto = @$"SELECT MAX(PER_DESCONTO) doubleAux FROM PEC_PECA_BALCAO WHERE 
                         EMPRESA = {empresa} AND REVENDA = {revenda} AND ATENDE_BALCAO = {codigoAtendimentoBalcao} AND SOLICITACAO <> 5";
                PecConsultaAtendimentoBalcaoDoubleModel maiorDesconto = Conexao.GetInstance().Obter<PecConsultaAtendimentoBalcaoDoubleModel>(queryMaiorDesconto);
                double percDescontoPermitido = getPercentualDescontoPermitido(codigoUsuario);

                if (maiorDesconto.doubleAux > percDescontoPermitido)
                {
                    throw new BeltaroException($"Desconto solicitado ({Arredonda(maiorDesconto.doubleAux, 100)}) é maior do que o seu limite para aprovação ({Arredonda(percDescontoPermitido, 100)}).", 412);
                }
            }

            return Conexao.GetInstance().ManipulasiData(MontaSqlUpdateAtendimento(empresa,
                revenda, codigoAtendimentoBalcao, null, null, statusAprovacao));
        }

        /// <summary>
        /// Requires function 176 with UsuarioPossuiFuncao "S". It then writes the new validity
        /// date, passed through PrimeiraHora(), to OFI_ATENDIMENTO. No updated row raises the 412
        /// error instead of returning the success text.
        /// </summary>
        public string EditaValidade(int empresa, int revenda, long codigoAtendimentoBalcao, int codigoUsuario, DateTime novaDataValidade)
        {
            var verificaPermissao = UsuariosModulo.VerificaFuncao(codigoUsuario, 176);
            if (verificaPermissao.UsuarioPossuiFuncao != "S")
            {
                throw new BeltaroException("Você não tem a função 176-" + verificaPermissao.DescricaoFuncao + " para aprovar a solicitação de mudança de data.", 412);
            }

            var query = @"UPDATE OFI_ATENDIMENTO 
                         SET DTA_VALIDADE = :Data
                         WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :codigoAtendimentoBalcao ";
            var alterou = this.DbContext.Execute(query, new
            {
                empresa = empresa,
                revenda = revenda,
                codigoAtendimentoBalcao = codigoAtendimentoBalcao,
                Data = novaDataValidade.PrimeiraHora(),
            });

            if (alterou == 0)
            {
                throw new BeltaroException("Falha na atualização da data", 412);
            }

            return string.Format("{0} alterado com sucesso!", "Atendimento balcão");
        }

        /// <summary>
        /// Builds the payment-condition SQL for the contact, which first checks whether the client
        /// has special conditions, and returns the mapped rows.
        /// </summary>
        public List<PecConsultaCondicoesPagamentoAtendimentoBalcaoModel> GetCondicoesDePagamentoAtendimentoBalcao(int empresa, int revenda, long contato)
        {
            var query = MontaSqlConsultaCondicoesPagamento(empresa, revenda, contato);
            return Conexao.GetInstance().ObterLista<PecConsultaCondicoesPagamentoAtendimentoBalcaoModel>(query);
        }

        /// <summary>
        /// A MovimentaItemModulo can be passed in; otherwise a new one is created. The department
        /// is read once before the loop and used for every promotion lookup. QuantidadeDisponivel
        /// from the SQL is replaced by the value from MovimentaItem before the rules are applied.
        /// </summary>
        public List<PecConsultaItensAtendimentoBalcaoModel> GetItensAtendimentoBalcao(int empresa, int revenda, long contato, MovimentaItemModulo movimentaItem = null)
        {
            if (movimentaItem == null)
            {
                movimentaItem = new MovimentaItemModulo();
            }

            var query = MontaSqlConsultaItens(empresa, revenda, contato);
            var itens = Conexao.GetInstance().ObterLista<PecConsultaItensAtendimentoBalcaoModel>(query, usarNoLock: true);
            var departamento = AtendimentoBalcaoModulo.GetDepartamentoSelecionado(empresa, revenda, contato).Departamento;

            foreach (var item in itens)
            {
                item.QuantidadeDisponivel = movimentaItem.MovimentaItem(empresa, revenda, item.CodigoItem, "DISPONIVEL", "BALCAO", 0, null);
                // Colour codes follow the first rule that matches, in this order: finished 6,
                // requested but not authorized 1, authorized "N" 7, committed "S" 2, available
                // below quantity 3, promotion 5, otherwise 4. Example: requested and authorized
                // "S", not committed, quantity 5 with 3 available gives 3, "Item sem quantidade".
                if (item.SituacaoItem == "F")
                {
                    item.CorAtendimento = 6;
                    item.LegendaAtendimento = "Contato finalizado";
                    continue;
                }

                if (item.Solicitacao != null && item.Solicitacao.Trim().Length > 0)
                {
                    // A null or blank AUTORIZADO on a requested row counts as not yet approved.
                    if (item.Autorizado == null || (item.Autorizado != null && item.Autorizado.Trim().Length == 0))
                    {
                        item.CorAtendimento = 1;
                        item.LegendaAtendimento = "Item não aprovado";
                        continue;
                    }
                }
                if (item.Autorizado == "N")
                {
                    item.CorAtendimento = 7;
                    item.LegendaAtendimento = "Item não autorizado";
                    continue;
                }
                if (item.Comprometido == "S")
                {
                    item.CorAtendimento = 2;
                    item.LegendaAtendimento = "Item aprovado";
                    continue;
                }
                if (item.QuantidadeDisponivel < item.Quantidade)
                {
                    item.CorAtendimento = 3;
                    item.LegendaAtendimento = "Item sem quantidade";
                    continue;
                }
                /*
                 * Verifica se esta em promocao
                 */
                var itemPromocao = ConsultaPromocao.VerificaItemPromocao(empresa, revenda, item.CodigoItem, null, departamento);
                if (itemPromocao != null)
                {
                    item.CorAtendimento = 5;
                    item.LegendaAtendimento = "Item em promoção";
                    continue;
                }
                item.CorAtendimento = 4;
                item.LegendaAtendimento = "Item normal";
            }
            return itens;

        }

        /// <summary>
        /// Lists the contact's item rows. PPB.ITEM_ESTOQUE is matched to PIR.ITEM_PUBLICO, PIR
        /// leads to PIE, and PIE's ITEM_ESTOQUE_PUB is returned as ItemEstoque, while
        /// PPB.ITEM_ESTOQUE stays as CodigoItem. The RIM join refers to PIE, so it must come after
        /// the PIE join. Without RIM, the placeholder columns '' and 0 keep the row shape the same.
        /// </summary>
        public string MontaSqlConsultaItens(int empresa, int revenda, long contato)
        {
            PecRimDrabetixModulo modRim = new PecRimDrabetixModulo();
            bool UsaIntegracaoRim = modRim.UsaIntegracaoRim(empresa, revenda);
            string fieldsRIM = UsaIntegracaoRim ? "RIM.CD_PEDIDO NumeroPedidoRim, RIM.CD_PEDIDO_ITEM NumeroPedidoItemRim, " : "'' NumeroPedidoRim, 0 NumeroPedidoItemRim, ";
            string joinRIM = UsaIntegracaoRim ? @"LEFT OUTER JOIN NIS_RIM_TRANSFERENCIA RIM ON ((PPB.EMPRESA = RIM.EMPRESA) AND (PPB.REVENDA = RIM.REVENDA) 
                                            AND (PPB.ATENDE_BALCAO = RIM.CONTATO_APOLLO) AND (RIM.CD_ITEM = PIE.ITEM_ESTOQUE_PUB))" : "";

            // DescontoPercentual uses PER_DESCONTO when it is positive. Otherwise it is
            // VAL_DESCONTO over unit price times quantity, rounded to a whole number: unit price
            // 50, quantity 2 and discount 12.4 give 12. Rows with no positive unit price get 0.0.
            string query = $" SELECT \r\n" +
            $"                        PPB.EMPRESA Empresa,\r\n" +
            $"                        PPB.REVENDA Revenda,\r\n" +
            $"                        PPB.ATENDE_BALCAO CodigoAtendimentoBalcao,\r\n" +
            $"                        PPB.ORDEM Ordem,\r\n" +
            $"                        PIE.ITEM_ESTOQUE_PUB ItemEstoque,\r\n" +
            $"                        PIE.DES_ITEM_ESTOQUE DescricaoItem,\r\n" +
            $"                        PIE.GRUPO_DESCONTO GrupoDesconto,\r\n" +
            $"                        PIE.LOTE_ECONOMICO LoteEconomico,\r\n" +
            $"                        PPB.VAL_UNITARIO ValorUnitario,\r\n" +
            $"                        PPB.QUANTIDADE Quantidade,\r\n" +
            $"                        PPB.QTDE_COMPROMETIDA QuantidadeComprometida,\r\n" +
            $"                        PPB.VAL_DESCONTO ValorDesconto, {fieldsRIM}\r\n" +
            $"                        CASE WHEN PPB.VAL_UNITARIO > 0 \r\n" +
            $"                            THEN\r\n" +
            $"                                CASE WHEN PPB.PER_DESCONTO > 0 \r\n" +
            $"                                    THEN\r\n" +
            $"                                        PPB.PER_DESCONTO\r\n" +
            $"                                    ELSE\r\n" +
            $"                                        CAST(ROUND((PPB.VAL_DESCONTO / (PPB.VAL_UNITARIO * PPB.QUANTIDADE)) * 100, 0) AS NUMERIC(17, 2))\r\n" +
            $"                                END\r\n" +
            $"                            ELSE\r\n" +
            $"                                0.0\r\n" +
            $"                        END DescontoPercentual,\r\n" +
            $"                        PPB.VAL_CUSTO ValorCusto,\r\n" +
            $"                        PPB.VAL_DESPESAS ValorDespesas,\r\n" +
            $"                        PPB.VAL_TOTAL ValorTotal,\r\n" +
            $"                        PPB.RENTABILIDADE RentabilidadePercentual,\r\n" +
            $"                        PPB.AUTORIZADO Autorizado,\r\n" +
            $"                        PPB.SOLICITACAO Solicitacao,\r\n" +
            $"                        PPB.SITUACAO SituacaoItem,\r\n" +
            $"                        PPB.COMPROMETIDO Comprometido,\r\n" +
            $"                        PPB.QTDE_DISPONIVEL QuantidadeDisponivel,\r\n" +
            $"                        PPB.ITEM_ESTOQUE CodigoItem,\r\n" +
            $"                        REV.CLASS_ABC ClasseABC\r\n" +
            $"                    FROM PEC_PECA_BALCAO PPB\r\n" +
            $"                        LEFT OUTER JOIN PEC_ITEM_RELACAO PIR ON (PPB.EMPRESA = PIR.EMPRESA) AND (PPB.ITEM_ESTOQUE = PIR.ITEM_PUBLICO)\r\n" +
            $"                        LEFT OUTER JOIN PEC_ITEM_ESTOQUE PIE ON (PIR.EMPRESA = PIE.EMPRESA) AND (PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)\r\n" +
            $"                        LEFT OUTER JOIN PEC_ITEM_REVENDA REV ON (PPB.EMPRESA = REV.EMPRESA) AND (PPB.REVENDA = REV.REVENDA) AND (PPB.ITEM_ESTOQUE = REV.ITEM_ESTOQUE)\r\n" +
            $"                        {joinRIM}\r\n" +
            $"                        WHERE PPB.EMPRESA = {empresa} AND PPB.REVENDA = {revenda}\r\n" +
            $"                        AND PPB.ATENDE_BALCAO = {contato} ";

            query = query.Replace("\r\n", "");

            return query;
        }

        /// <summary>
        /// Returns the contact's client only when that client has rows in
        /// FAT_CLIENTE_PAGTO_ESPECIAL for the same company. The caller binds :Empresa, :Revenda and
        /// :Contato.
        /// </summary>
        public string sqlClienteEspecial()
        {
            var query = "SELECT DISTINCT cc.CLIENTE " +
                      "FROM CAC_CONTATO cc " +
                      "INNER JOIN FAT_CLIENTE_PAGTO_ESPECIAL fcp ON" +
                     "(fcp.EMPRESA = cc.EMPRESA " +
                  "AND fcp.CLIENTE = cc.CLIENTE) " +
                      "WHERE cc.EMPRESA = :Empresa  " +
                        "AND cc.REVENDA = :Revenda " +
                        "AND cc.CONTATO = :Contato ";
            return query;
        }

        /// <summary>
        /// A client code above zero from sqlClienteEspecial switches to the special form: for
        /// client 1234, only conditions listed for 1234 and marked CONDICAO_ESPECIAL 'S'. Otherwise
        /// only conditions not marked 'S' are returned. OFI_FORMA_PAGAMENTO and
        /// FAT_CONDICAO_PAGAMENTO are joined in the WHERE clause, and only rows with ORIGEM 'P' are
        /// kept.
        /// </summary>
        public string MontaSqlConsultaCondicoesPagamento(int empresa, int revenda, long contato)
        {
            var clienteEspecial = this.DbContext.ExecuteScalar<int>(sqlClienteEspecial(), new { Empresa = empresa, Revenda = revenda, Contato = contato });
            var query = $" SELECT \r\n" +
            $"                        OFP.CONDICAO Condicao,\r\n" +
            $"                        OFP.TITULO Titulo,\r\n" +
            $"                        OFP.REVENDA_TITULO RevendaTitulo,\r\n" +
            $"                        OFP.DUPLICATA Duplicata,\r\n" +
            $"                        OFP.ORDEM Ordem,\r\n" +
            $"                        FCD.DES_CONDICAO DescricaoPagamento,\r\n" +
            $"                        OFP.CONTADOR Contador,\r\n" +
            $"                        OFP.NRO_DIAS NumeroDeDias,\r\n" +
            $"                        OFP.VALOR Valor,\r\n" +
            $"                        OFP.EMPRESA Empresa,\r\n" +
            $"                        OFP.REVENDA Revenda,\r\n" +
            $"                        OFP.CONTATO Contato,\r\n" +
            $"                        FCD.TIPO_PAGTO TipoPagamento,\r\n" +
            $"                        FCD.BLOQUEIA_CREDITO BloqueiaCredito,\r\n" +
            $"                        FCD.VERIFICA_CREDITO_DEPS VerificaCreditoDeps \r\n" +
            $"                    FROM OFI_FORMA_PAGAMENTO OFP, FAT_CONDICAO_PAGAMENTO FCD ";

            if (clienteEspecial > 0)
            {
                query += $" INNER JOIN FAT_CLIENTE_PAGTO_ESPECIAL FCPE ON\r\n" +
                        $"                    (FCPE.EMPRESA = FCD.EMPRESA\r\n" +
                    $"                    AND FCPE.CONDICAO = FCD.CONDICAO\r\n" +
                    $"                    AND FCPE.CLIENTE = {clienteEspecial}\r\n" +
                    $"                    ) ";
            }
            query += $"  WHERE FCD.EMPRESA = OFP.EMPRESA AND FCD.CONDICAO = OFP.CONDICAO AND OFP.ORIGEM = 'P'\r\n" +
                    $"                        AND OFP.EMPRESA = {empresa} AND OFP.REVENDA = {revenda}\r\n" +
                    $"                        AND OFP.CONTATO = {contato} ";

            if (clienteEspecial > 0)
            {
                query += " AND FCD.CONDICAO_ESPECIAL = 'S'";
            }
            else
            {
                query += " AND FCD.CONDICAO_ESPECIAL <> 'S'";
            }

            query = query.Replace("\r\n", "");

            return query;
        }

        /// <summary>
        /// Builds the listing SQL and reads it without locks. The comma list of company.branch
        /// pairs is split into the array bound as :splitEmpresasRevendas; an empty array is passed
        /// when there is none, and the SQL then uses :Empresa and :Revenda. Afterwards it clears
        /// numeric statuses, drops rows by DiasParaVencer and, on request, fills in values per row.
        /// </summary>
        public List<PecConsultaAtendimentoBalcaoModel> GetConsultaAtendimentoBalcao(
            FiltroConsultaAtendimentoBalcaoModel filtro,
            DateTime? dataProcessamento,
            bool consultarDetalhes,
            bool somenteValorTotal = false,
            string empresasRevendas = null)
        {
            var query = MontaSQLConsultaAtendimentoBalcao(filtro, Conexao.BancoDados(),
                dataProcessamento, null, empresasRevendas);

            string[] splitEmpresasRevendas = new string[0];
            if (!string.IsNullOrEmpty(empresasRevendas))
            {
                splitEmpresasRevendas = empresasRevendas.Split(',');
            }

            var atendimentos = this.DbContext.ObterLista<PecConsultaAtendimentoBalcaoModel>(query,
                new { filtro.Empresa, filtro.Revenda, splitEmpresasRevendas }, asNoLock: true);

            // FindAll returns a new list that holds the same objects, so clearing Status here also
            // changes the entries in atendimentos.
            List<PecConsultaAtendimentoBalcaoModel> listaAtendimentosCorrigidos = atendimentos.FindAll(x => !string.IsNullOrEmpty(x.Status));

            foreach (PecConsultaAtendimentoBalcaoModel atendimento in listaAtendimentosCorrigidos)
            {
                // A status whose first character is a digit is set to null, and any other text is
                // kept.
                if (atendimento.Status[0] >= '0' && atendimento.Status[0] <= '9')
                {
                    atendimento.Status = null;
                }
            }
            
            if (filtro.DiasParaVencer != null)
            {
                // NumeroDiasVencimento is reference minus validity, so with DiasParaVencer -3,
                // rows with -4 or below are removed. That keeps contacts due within three days and
                // those already overdue.
                atendimentos.RemoveAll(item => item.NumeroDiasVencimento < filtro.DiasParaVencer.Value);
            }

            if (consultarDetalhes)
            {
                if (somenteValorTotal)
                {
                    foreach (var item in atendimentos)
                    {
                        // Runs one SUM query per row and gives the raw VAL_TOTAL sum, without the
                        // profitability totals.
                        var selectValorTotal = $@"select sum(VAL_TOTAL) from PEC_PECA_BALCAO where empresa = {item.Empresa} and revenda = {item.Revenda} and atende_balcao = {item.Contato}";
                        item.Valor = Conexao.GetInstance().GetScalar<double>(selectValorTotal);
                    }
                }
                else
                {
                    foreach (var item in atendimentos)
                    {
                        // Uses the in-memory totals. The percentage is always profitability over
                        // value, for example 300 / 1000 gives 30, and it does not read
                        // NOVOCALC_RENTABILIDADE as the detail method does. It is 0 when Valor is
                        // 0.001 or less.
                        var valores = GetValoresTotaisParaCalculoRentabilidade(item.Empresa, item.Revenda, item.Contato);
                        item.Valor = Arredonda(valores.Valor, 100);
                        double rentabilidade = valores.Valor - valores.Custo - valores.Despesa;
                        item.Rentabilidade = Arredonda(rentabilidade, 100);
                        item.RentabilidadePercentual = valores.Valor > 0.001 ? Arredonda(rentabilidade * 100 / valores.Valor, 100) : 0;
                    }
                }
            }

            return atendimentos;
        }


        /// <summary>
        /// Sums the contact's values in SQL. Cost and expenses are multiplied by quantity, and
        /// Valor counts VAL_TOTAL only where INDTOT is 1 or null. COALESCE turns nulls into 0, so
        /// null rows add nothing.
        /// </summary>
        public PecConsultaValorAtendimentoBalcaoModel GetValorRentabilidadeETotal(int empresa, int revenda, long contato)
        {
            var query = $" SELECT\r\n" +
                                   $"   SUM(COALESCE(VAL_CUSTO*QUANTIDADE, 0)) Custo,\r\n" +
                                   $"   SUM(COALESCE(VAL_DESPESAS*QUANTIDADE, 0)) Despesa,\r\n" +
                                   $"   SUM(CASE WHEN (INDTOT = 1) or (INDTOT IS NULL) THEN COALESCE(VAL_TOTAL,0) ELSE 0 END) Valor,\r\n" +
                                   $"   SUM(COALESCE(VAL_IPI, 0)) ValorIPI,\r\n" +
                                   $"   SUM(COALESCE(VALOR_ICMS_RETIDO, 0)) ValorICMSRetido,\r\n" +
                                   $"   SUM(COALESCE(CUSTO_FIN, 0)) CustoFinanceiro,\r\n" +
                                   $"   SUM(COALESCE(VAL_FRETE, 0)) ValorFrete,\r\n" +
                                   $"   SUM(COALESCE(VAL_TAXA, 0)) ValorTaxa\r\n" +
                                $"FROM\r\n" +
                                   $"   PEC_PECA_BALCAO \r\n" +
                                $"WHERE \r\n" +
                                   $"   EMPRESA = {empresa} AND\r\n" +
                                   $"   REVENDA = {revenda} AND\r\n" +
                                   $"   ATENDE_BALCAO =  {contato} ";

            query = query.Replace("\r\n", "");

            return Conexao.GetInstance().Obter<PecConsultaValorAtendimentoBalcaoModel>(query);
        }

        /// <summary>
        /// Works out the contact's totals in memory from the selected parts, the selected payment
        /// conditions and the saved additional data. Custo, CustoFinanceiro, Despesa, Valor,
        /// ValorFrete and ValorTaxa start at 0 and are only added to.
        /// </summary>
        public PecConsultaValorAtendimentoBalcaoModel GetValoresTotaisParaCalculoRentabilidade(int empresa, int revenda, long contato)
        {
            PecConsultaValorAtendimentoBalcaoModel modeloRetorno = new PecConsultaValorAtendimentoBalcaoModel { Custo = 0, CustoFinanceiro = 0, Despesa = 0, Valor = 0, ValorFrete = 0, ValorTaxa = 0 };
            List<PecPecaBalcaoModel> pecasSelecionadas = AtendimentoBalcaoModulo.GetPecasSelecionadas(empresa, revenda, contato);
            DadosIdentificacaoAtendimentoModel dadosIdentificacao = new DadosIdentificacaoAtendimentoModel { CodigoOrigem = 32, Contato = contato, Empresa = empresa, Revenda = revenda, Usuario = 0 };
            AtendimentoBalcaoModulo atendimentoBalcaoModulo = new AtendimentoBalcaoModulo();
            var selPecaPaiSelectionModulo = new SelPecaPaiSelectionModulo();

            var pagamentos = atendimentoBalcaoModulo.ObterValoresFinanceirosCondicoesSelecionadas(dadosIdentificacao);
            foreach (var pagamento in pagamentos)
            {
                // Each payment adds value times index divided by 100, with nulls counted as 0. For
                // example, 500 at index 2 adds 10.
                decimal valorCustoFinanceiro = (pagamento.ValorPagamento ?? 0) * (decimal)(pagamento.IndiceCustoFinanceiro ?? 0) / 100;
                modeloRetorno.CustoFinanceiro += (double)valorCustoFinanceiro;
            }

            foreach (PecPecaBalcaoModel modelo in pecasSelecionadas)
            {
                // A null ValCusto counts as 0 and is multiplied by the quantity.
                modeloRetorno.Custo += (double)((modelo.ValCusto ?? 0) * modelo.Quantidade);
               
                // Expense per part comes from CalculaValorDespesa with the same identification
                // data used for the payments.
                decimal valorDespesa = selPecaPaiSelectionModulo.CalculaValorDespesa(modelo, dadosIdentificacao, true);
                modeloRetorno.Despesa += (double)valorDespesa;
                // A part whose Gratuidade is 0 adds nothing to Valor but still adds its cost,
                // expense and fee.
                modeloRetorno.Valor += modelo.Gratuidade == 0 ? 0 : (double)modelo.ValTotal;
                modeloRetorno.ValorTaxa += (double)(modelo.ValorTaxa ?? 0);
            }

            // Freight is taken from the saved additional data of type "P" and stays 0 when there
            // is none or its value is null.
            var valoresSalvos = atendimentoBalcaoModulo.GetFatDadoAdicional(empresa, revenda, contato, "P");

            if (valoresSalvos != null)
            {
                modeloRetorno.ValorFrete = (double)(valoresSalvos.ValorFrete ?? 0);
            }

            return modeloRetorno;
        }
    }
}
