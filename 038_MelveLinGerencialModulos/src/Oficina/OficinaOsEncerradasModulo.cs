/*
 * Lists closed workshop service orders issued within a date range, with the customer's name, the
 * department's name and the whole days from issue to closing. ConsultaOficinaOsEncerradas loads
 * the user's saved workshop parameters for the branch, has MontaSQL3 build the query text for the
 * dialect reported by Conexao.BancoDados(), runs it, and maps the rows to models. MontaSQL3 only
 * builds a string and touches no database.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Oficina;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Gerencial.Modulos.Oficina
{
    public class OficinaOsEncerradasModulo
    {
        public const string rota = "ConsultaGerencial/Oficina/OsEncerradas";

        public List<OficinaOsEncerradasModel> ConsultaOficinaOsEncerradas(GerencialConsultaModel filtro)
        {
            // When the user has no saved parameters for this branch, a fresh parameter object is
            // used instead.
            var _p = new GerDefault().ObterDefault<FiltrosOficinaParametros>(filtro.codigoFilial, "ConsultaGerencial/Oficina/Parametros", filtro.codigoUsuario);
            if (_p == null)
            {
                _p = new FiltrosOficinaParametros();
            }

            // An empty empresaRevenda is passed as the all-companies flag, so MontaSQL3 adds no
            // company or dealer condition.
            var _sql = this.MontaSQL3(filtro.dataInicio, filtro.dataFim, _p.departamentos, filtro.empresaRevenda, filtro.empresaRevenda == "", Conexao.BancoDados());

            // Only the first result table is mapped.
            var _data = Conexao.GetInstance().GetData(_sql).Tables[0];

            return new DataTableMapper<OficinaOsEncerradasModel>().DataTableToClass(_data);
        }

        public string MontaSQL3(DateTime DataIni,
                                DateTime DataFim,
                                string DepartamentosOficina,
                                string sPbFiltroRevenda,
                                bool bPbTodasEmpRev,
                                string BancoDados)
        {
            string sSQL = "Select OS.NRO_OS, OS.DTA_ENCERRAMENTO, OS.CONTATO, ATE.PLACA,      " +
                           "(SELECT DP.NOME FROM GER_DEPARTAMENTO DP         " +
                            "WHERE DP.EMPRESA = ATE.EMPRESA           " +
                            "AND DP.REVENDA = ATE.REVENDA           " +
                            "AND DP.DEPARTAMENTO = ATE.DEPARTAMENTO) DES_DEPARTAMENTO,       " +
                           "(SELECT CL.NOME FROM CAC_CONTATO CC, FAT_CLIENTE CL         " +
                            "WHERE CC.EMPRESA = OS.EMPRESA           " +
                              "AND CC.REVENDA = OS.REVENDA           " +
                              "AND CC.CONTATO = OS.CONTATO           " +
                              "AND CC.CLIENTE = CL.CLIENTE) NOME, ";

            // Each branch reduces issue and closing times to calendar dates before subtracting
            // them, so DIAS counts date changes, not elapsed hours. For example, an order issued
            // at 17:00 on the 10th and closed at 08:00 on the 11th gives 1. SQL Server does this
            // with a style-103 text round trip and integer day numbers.
            if (BancoDados == "ORACLE" || BancoDados == "OR")
                sSQL += "       TRUNC(OS.DTA_EMISSAO) DTA_EMISSAO,      " +
                           "(TRUNC(OS.DTA_ENCERRAMENTO)-TRUNC(OS.DTA_EMISSAO)) DIAS,        " +
                           "CASE TRUNC(OS.DTA_ENCERRAMENTO)-TRUNC(OS.DTA_EMISSAO) ";

            else if (BancoDados == "SQLSERVER")
                sSQL += "       convert(datetime, convert(char, OS.DTA_EMISSAO, 103), 103) DTA_EMISSAO,       " +
                          "convert(integer, convert(datetime, convert(char, OS.DTA_ENCERRAMENTO, 103), 103))-convert(integer, convert(datetime, convert(char, OS.DTA_EMISSAO, 103), 103)) DIAS,        " +
                          "CASE convert(integer, convert(datetime, convert(char, OS.DTA_ENCERRAMENTO, 103), 103))-convert(integer, convert(datetime, convert(char, OS.DTA_EMISSAO, 103), 103)) ";

            else
                sSQL += "       CAST(OS.DTA_EMISSAO AS DATE) DTA_EMISSAO,      " +
                           "(CAST(OS.DTA_ENCERRAMENTO AS DATE)-CAST(OS.DTA_EMISSAO AS DATE)) DIAS,        " +
                           "CASE CAST(OS.DTA_ENCERRAMENTO AS DATE)-CAST(OS.DTA_EMISSAO AS DATE) ";

            // The day count is bucketed as 0 → 'D + 0' and 1 → 'D + 1'. Every other value becomes
            // 'D + N'.
            sSQL += "          WHEN 0 THEN 'D + 0' " +
                       "          WHEN 1 THEN 'D + 1' " +
                       "          ELSE " +
                       "        'D + N'" +
                       "        END SITUACAO " +
            "  from OFI_ORDEM_SERVICO OS, OFI_ATENDIMENTO ATE " +
                  "where OS.DTA_EMISSAO between " + CNPUtils.DataHoraPSql(DataIni.AddMinutes(1), BancoDados) + " and " +
                  CNPUtils.DataHoraPSql(DataFim.AddHours(23).AddMinutes(59), BancoDados) +
                  "   and OS.SITUACAO_OS = 9" +
                  "   and ATE.EMPRESA = OS.EMPRESA" +
                  "   and ATE.REVENDA = OS.REVENDA" +
                  "   and ATE.CONTATO = OS.CONTATO";

            // The company/dealer condition is added only when a filter is given and not every
            // company was selected.
            if (sPbFiltroRevenda != "" && !bPbTodasEmpRev)
            {
                sSQL += " and (" + GeralUtils.SQLEmpresaRevenda(sPbFiltroRevenda, "OS.EMPRESA", "OS.REVENDA", 2) + ")";
            }

            // The departments text is pasted into the IN list as it is, so it must already be a
            // comma-separated SQL list.
            if (DepartamentosOficina != "")
                sSQL += " and ATE.DEPARTAMENTO in (" + DepartamentosOficina + ")";

            // Keeps only orders whose category has no TIPO_INDUSTRIALIZACAO.
            sSQL += "   and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS" +
                     "                where EMPRESA = OS.EMPRESA" +
                     "                   and REVENDA = OS.REVENDA" +
                     "                   and CATEGORIA_OS = OS.CATEGORIA_OS" +
                     "                  and TIPO_INDUSTRIALIZACAO is null)";
            sSQL += " order by OS.DTA_EMISSAO";

            return sSQL;
        }
    }
}
