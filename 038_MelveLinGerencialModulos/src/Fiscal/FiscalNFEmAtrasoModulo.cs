/*
 * Lists finished fiscal notes whose entry/exit date falls after their document date, within a date
 * range and the selected companies and branches. The user's saved filter defaults for this route
 * are loaded, or an empty group is used if none exist. Each non-empty list filter passes through
 * SanitizaLista into an IN clause. These clauses are joined with dialect-specific date expressions
 * into one SELECT, which runs through DbContext. Rows come back ordered by company, branch,
 * entry/exit date and document date.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.Utils;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Gerencial.Fiscal;
using MelveLin.Geral;
using MelveLin.Utils.Geral;
using System.Globalization;

namespace MelveLin.Gerencial.Modulos.Fiscal
{
    public class FiscalNFEmAtrasoModulo : BaseModulo
    {
        /// <summary>
        /// This value is the route and also the key under which the user's filter defaults are
        /// looked up in ConsultaFiscalNFAtraso.
        /// </summary>
        private const string rota = "ConsultaGerencial/Fiscal/NFEmAtraso";
        public static string GetRota() => rota;

        public List<FiscalNFAtrasoModel> ConsultaFiscalNFAtraso(GerencialConsultaModel consultaGerencial)
        {
            string bancoDados = Conexao.BancoDados();
            GeralUtils utils = new GeralUtils();
            utils.DesmontaEmpRev(consultaGerencial.codigoFilial, out int empresa, out int revenda);

            DateTime dataInicio = consultaGerencial.dataInicio;
            DateTime dataFim = consultaGerencial.dataFim;
            string empresaRevenda = consultaGerencial.empresaRevenda;

            // Defaults are looked up per branch, route and user; when none are stored, a fresh
            // group is used, so each filter below keeps that group's initial value.
            FiltrosFiscalNFEmAtrasoGrupo filtros = new GerDefault().ObterDefault<FiltrosFiscalNFEmAtrasoGrupo>(consultaGerencial.codigoFilial, GetRota(), consultaGerencial.codigoUsuario);
            if (filtros == null)
            {
                filtros = new FiltrosFiscalNFEmAtrasoGrupo();
            }

            string usuariosFilter = filtros.usuarios;
            string departamentosFilter = filtros.departamentos;
            string transacoesFilter = filtros.transacoes;
            string diasAtrasoFilter = filtros.diasAtraso;
            bool transacoesCheckBoxFilter = filtros.transacoesCheckBox;

            // The month expressions are used only by the transacoesCheckBox condition. SQL Server
            // gets MONTH() and every other database gets the EXTRACT form.
            string mesEntradaSaida, mesDtaEntregue, select;
            if (bancoDados == "SQLSERVER")
            {
                mesEntradaSaida = "MONTH(FMC.DTA_ENTRADA_SAIDA)";
                mesDtaEntregue = "MONTH(FMC.DTA_DOCUMENTO)";
            }
            else
            {
                mesEntradaSaida = "EXTRACT(MONTH FROM FMC.DTA_ENTRADA_SAIDA)";
                mesDtaEntregue = "EXTRACT(MONTH FROM FMC.DTA_DOCUMENTO)";
            }

            string wherePrincipal;
            string dateDiffText;
            // ATRASO is the number of days from document date to entry/exit date: a note entered
            // three days after its document date gives 3. The same text feeds both the SELECT list
            // and the where clause, so both stay in one dialect.
            if (bancoDados.ToUpper() == "SQLSERVER")
            {
                dateDiffText = "DATEDIFF(DAY, FMC.DTA_DOCUMENTO, FMC.DTA_ENTRADA_SAIDA)";
            }
            else
            {
                dateDiffText = "(TO_DATE(FMC.DTA_ENTRADA_SAIDA, 'YYYY-MM-DD') - TO_DATE(FMC.DTA_DOCUMENTO, 'YYYY-MM-DD'))";
            }
            // Both date bounds are inclusive. Only notes with STATUS 'F' and a positive delay are
            // kept, so a note entered on or before its document date never appears.
            wherePrincipal = @$" where FMC.DTA_ENTRADA_SAIDA >= {CNPUtils.DataPSql(dataInicio, bancoDados)}
                    and FMC.DTA_ENTRADA_SAIDA <= {CNPUtils.DataPSql(dataFim, bancoDados)}
                    and {GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA", "FMC.REVENDA", 2)} 
                    and FMC.STATUS = 'F'
                    and {dateDiffText} > 0";

            // Each non-empty filter is a comma-separated list that SanitizaLista rewrites before
            // it is placed inside an IN clause.
            if (usuariosFilter != "")
            {
                wherePrincipal = wherePrincipal + " and USU.USUARIO IN (" + SanitizaLista(usuariosFilter) + ")";
            }

            if (departamentosFilter != "")
            {
                wherePrincipal = wherePrincipal + " and FMC.DEPARTAMENTO in (" + SanitizaLista(departamentosFilter) + ")";
            }

            if (transacoesFilter != "")
            {
                wherePrincipal = wherePrincipal + " and FMC.TIPO_TRANSACAO in (" + SanitizaLista(transacoesFilter) + ")";
            }

            string andDiasAtraso;

            andDiasAtraso = "";

            // A value that does not parse as an integer adds no condition; "5" keeps only notes at
            // least five days late.
            if (diasAtrasoFilter != "" && int.TryParse(diasAtrasoFilter, out int diasAtraso))
            {
                andDiasAtraso = andDiasAtraso +
                        " and (FMC.DTA_ENTRADA_SAIDA-FMC.DTA_DOCUMENTO) >= " + diasAtraso;
            }

            if (transacoesCheckBoxFilter)
            {
                // Keeps notes entered in the month right after the document month, including the
                // December-to-January wrap. Document month 3 with entry month 4 passes; entry
                // month 5 fails.
                andDiasAtraso += @$" and ({mesEntradaSaida} = {mesDtaEntregue} + 1 or {mesEntradaSaida} = 1 and {mesDtaEntregue} = 12)";
            }

            // totalNF is the note total minus both discount fields, each treated as 0 when null.
            // The inner joins drop notes whose user or client has no matching row.
            select = $@"select FMC.EMPRESA, FMC.REVENDA, FMC.NUMERO_NOTA_FISCAL nf, 
                                FMC.SERIE_NOTA_FISCAL serieNotaFiscal, FMC.TIPO_TRANSACAO tipoTranscao,
                                FMC.DTA_ENTRADA_SAIDA dtaEntradaSaida, FMC.DTA_DOCUMENTO dtaDocumento,
                                {dateDiffText} ATRASO,
                                USU.LOGIN, 
                                (coalesce(FMC.TOT_NOTA_FISCAL, 0) - coalesce(FMC.VALDESCONTO, 0) - coalesce(FMC.VALDESCONTO_MO, 0)) totalNF, 
                                CLI.NOME 
                                from FAT_MOVIMENTO_CAPA FMC 
                                inner join (select USUARIO, LOGIN from GER_USUARIO) USU 
                                on (USU.USUARIO = FMC.USUARIO) 
                                inner join (select CLIENTE, NOME from FAT_CLIENTE) CLI 
                                on (CLI.CLIENTE = FMC.CLIENTE) 
                                {wherePrincipal} {andDiasAtraso}
                                order by FMC.EMPRESA, FMC.REVENDA, FMC.DTA_ENTRADA_SAIDA, FMC.DTA_DOCUMENTO";

            var listaRetorno = new List<FiscalNFAtrasoModel>();
            listaRetorno = DbContext.ObterLista<FiscalNFAtrasoModel>(select);

            return listaRetorno;
        }

        /// <summary>
        /// Each item is trimmed first. Integers are written back in invariant form, so " 42"
        /// becomes 42. Anything else is wrapped in single quotes with inner quotes doubled. An item
        /// that is already quoted, such as 'AB', is unwrapped first so it is not quoted twice. A
        /// null or empty list yields a single empty quoted item.
        /// </summary>
        private static string SanitizaLista(string lista)
        {
            var itens = new List<string>();
            foreach (string parte in (lista ?? "").Split(','))
            {
                string item = parte.Trim();
                if (long.TryParse(item, out long numero))
                {
                    itens.Add(numero.ToString(CultureInfo.InvariantCulture));
                    continue;
                }
                if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                {
                    item = item.Substring(1, item.Length - 2).Replace("''", "'");
                }
                itens.Add("'" + item.Replace("'", "''") + "'");
            }
            return string.Join(",", itens);
        }
    }
}
