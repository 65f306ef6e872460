/*
 * Builds and runs one reporting query that returns a row for each part line and each labour line
 * of the service orders of one company and one branch whose opening or closing date falls in the
 * requested range. Each row carries dealer, customer, consultant, mechanic, checklist, vehicle,
 * brand and billing columns. The SQL is assembled as a single string in a fixed order: the outer
 * projection, which has dialect branches for SQL Server and Oracle date formatting, then a parts
 * branch and a labour branch joined by `union`, each followed by the same date filter. The text is
 * handed to `DbContext.ObterLista` together with the filter object, and the resulting
 * `ScaRelBiCheckListResult` list is returned unchanged.
 */
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Data;
using System.Text;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Holds no fields of its own and relies on `BaseModulo` for `DbContext`, so each call builds
    /// its SQL from scratch and shares no state with other calls.
    /// </summary>
    public class ScaRelBiCheckListModulo : BaseModulo
    {
        /// <summary>
        /// Only the two dates of `filtro` are read directly here; the whole `filtro` object also
        /// goes to `ObterLista`, and the only named placeholders in the text are `:Empresa` and
        /// `:Revenda`. The optional `transaction` is passed through as is, so a null value runs the
        /// query without one.
        /// </summary>
        public List<ScaRelBiCheckListResult> ObterDadosRelBiCheckList(ScaRelBiRequest filtro, IDbTransaction transaction = null)
        {
            // This label is used only by `CNPUtils.DataHoraPSql` when it writes the date literals
            // in both `where` clauses. Any connection that `IsSqlServer` does not report as SQL
            // Server gets the ORACLE label.
            string tipoBanco = (DbContext.IsSqlServer()) ? "SQLSERVER" : "ORACLE";
            // The start and end dates are not used as given. Each is passed through
            // `PrimeiroDia()` or `UltimoDia()` before it is written into the SQL, and this happens
            // four times, once per bound.
            DateTime dtaInicio = filtro.DtaInicio;
            DateTime dtaFim = filtro.DtaFim;

            // The outer `select distinct` reads from the derived table `t` that is opened further
            // down. Duplicate rows produced by the fan-out of the joins are collapsed here. The
            // tabs and `\r\n` sequences only lay out the text and have no effect on the SQL.
            StringBuilder sql = new("select distinct\r\n" +
                                    "\t\t\t\t\t\t\tDealerID,");
            // `DateBase` becomes text in day/month/year form on both databases, so anything
            // consuming the result receives a string, not a date value.
            if (DbContext.IsSqlServer())
            {
                // In SQL Server, style 103 renders a date as dd/mm/yyyy, and `varchar(10)` holds
                // exactly those ten characters.
                sql.Append("\tconvert(varchar(10), DateBase, 103) DateBase, ");
            }
            else if (DbContext.IsOracle())
            {
                // This is the Oracle form of the same dd/mm/yyyy text, so both dialects return the
                // same shape for `DateBase`.
                sql.Append("\tto_char(DateBase, 'DD/MM/YYYY') DateBase, ");
            }

            // The `case` expressions turn raw codes into labels. `Agrupamento` GR, CT and GF map
            // to named origins, `Situacao` S and N map to approval labels, and `StatusOs` 0 and 9
            // map to open and closed. Any other value falls into the catch-all label. The leading
            // and trailing commas have to line up with the dialect fragments appended before and
            // after this one.
            sql.Append("\t\tOs,\r\n" +
                        "\t\t\t\t\t\t\tOsAgendamento,\r\n" +
                        "\t\t\t\t\t\t\tOrcamento,\r\n" +
                        "\t\t\t\t\t\t\tCliente,\r\n" +
                        "\t\t\t\t\t\t\tResponsavelAbertura,\r\n" +
                        "\t\t\t\t\t\t\tResponsavelAprovacao,\r\n" +
                        "\t\t\t\t\t\t\tProduto,\r\n" +
                        "\t\t\t\t\t\t\tLinha,\r\n" +
                        "\t\t\t\t\t\t\tAgrupamento,\r\n" +
                        "\t\t\t\t\t\t\tDescricao,\r\n" +
                        "\t\t\t\t\t\t\tQuantidade,\r\n" +
                        "\t\t\t\t\t\t\tFaturamento,\r\n" +
                        "\t\t\t\t\t\t\tMecanico,\r\n" +
                        "\t\t\t\t\t\t\tcase\r\n" +
                        "\t\t\t\t\t\t\t\twhen Agrupamento = 'GR' then 'Cliente'\r\n" +
                        "\t\t\t\t\t\t\t\twhen Agrupamento = 'CT' then 'Cliente SO'\r\n" +
                        "\t\t\t\t\t\t\t\twhen Agrupamento = 'GF' then 'Checklits'\r\n" +
                        "\t\t\t\t\t\t\t\telse 'Outros'\r\n" +
                        "\t\t\t\t\t\t\tend\tOrigem,\r\n" +
                        "\t\t\t\t\t\t\tTipoOS,\r\n" +
                        "\t\t\t\t\t\t\tcase\r\n" +
                        "\t\t\t\t\t\t\t\twhen Situacao = 'S' then 'Aprovado'\r\n" +
                        "\t\t\t\t\t\t\t\twhen Situacao = 'N' then 'Não Aprovado'\r\n" +
                        "\t\t\t\t\t\t\t\telse 'OUTROS'\r\n" +
                        "\t\t\t\t\t\t\tend Situacao,\r\n" +
                        "\t\t\t\t\t\t\tcase\r\n" +
                        "\t\t\t\t\t\t\t\twhen StatusOs = '0' then 'Aberta'\r\n" +
                        "\t\t\t\t\t\t\t\twhen StatusOs = '9' then 'Fechada e Faturada'\r\n" +
                        "\t\t\t\t\t\t\t\telse 'Outros'\r\n" +
                        "\t\t\t\t\t\t\tend StatusOs, ");
            // The open and close timestamps of the order are returned as "dd/mm/yyyy hh:mi" text
            // in both dialects. This block and the Oracle block have to emit the same two column
            // names in the same position.
            if (DbContext.IsSqlServer())
            {
                // Style 108 gives hh:mi:ss, and `varchar(5)` cuts it to hh:mi. For example,
                // 14:37:52 on 3 March 2024 becomes "03/03/2024 14:37". `concat` inserts the single
                // space between the date and the time.
                sql.Append("\tconcat(convert(varchar(10), DataAberturaOS, 103), ' ', convert(varchar(5), DataAberturaOS, 108)) DataAberturaOS,\r\n" +
                            "\t\t\t\t\t\t\tconcat(convert(varchar(10), DataFechamentoOS, 103), ' ', convert(varchar(5), DataFechamentoOS, 108)) DataFechamentoOS,");
            }
            else if (DbContext.IsOracle())
            {
                // `HH24:MI` yields the same 24-hour hh:mi text as the SQL Server branch, so rows
                // from either database look alike.
                sql.Append("\tto_char(DataAberturaOS, 'DD/MM/YYYY HH24:MI') DataAberturaOS,\r\n" +
                       "\t\t\t\t\t\t\tto_char(DataFechamentoOS, 'DD/MM/YYYY HH24:MI') DataFechamentoOS, ");
            }

            sql.Append("       case\r\n" +
                        "\t\t\t\t\t\t\t\twhen AplicacaoChecklist = 'S' then 1\r\n" +
                        "\t\t\t\t\t\t\t\twhen AplicacaoChecklist = 'N' then 0\t\t\r\n" +
                        "\t\t\t\t\t\t\tend AplicacaoChecklist,\r\n" +
                        "\t\t\t\t\t\t\tExecucaoChecklistEletronico,\r\n" +
                        "\t\t\t\t\t\t\t0 ExecucaoCLEOrc,\r\n" +
                        "\t\t\t\t\t\t\tResponsavelChecklist,\r\n" +
                        "\t\t\t\t\t\t\tMecanicoChecklist,\r\n" +
                        "\t\t\t\t\t\t\tIdentificacaoVeiculo,\r\n" +
                        "\t\t\t\t\t\t\tMarca,\r\n" +
                        "\t\t\t\t\t\t\tcase\r\n" +
                        "\t\t\t\t\t\t\t\twhen (TipoDoCliente is not null) and (EmpresaVenda = Empresa) and (RevendaVenda = Revenda) then 'Local'\r\n" +
                        "\t\t\t\t\t\t\t\twhen (TipoDoCliente is not null) and (EmpresaVenda = Empresa) and (RevendaVenda <> Revenda) then 'Local-Grupo'\r\n" +
                        "\t\t\t\t\t\t\t\telse 'Passagem'\r\n" +
                        "\t\t\t\t\t\t\tend TipoDoCliente\t\t\r\n" +
                        "\t\t\t\t\t\tfrom\r\n" +
                        "\t\t\t\t\t\t(select\r\n" +
                        "\t\t\t\t\t\t\tspa.NUMERO_DN DealerID,\r\n" +
                        "\t\t\t\t\t\t\tcase \r\n" +
                        "\t\t\t\t\t\t\t\twhen oos.SITUACAO_OS = 0 then oos.DTA_EMISSAO\r\n" +
                        "\t\t\t\t\t\t\t\telse oos.DTA_ENCERRAMENTO\r\n" +
                        "\t\t\t\t\t\t\tend DateBase,\t\r\n" +
                        "\t\t\t\t\t\t\toos.NRO_OS Os,\r\n" +
                        "\t\t\t\t\t\t\tcase\r\n" +
                        "\t\t\t\t\t\t\t\twhen (oos.SITUACAO_OS = 0) and (prog.NRO_OS is null) then 0\r\n" +
                        "\t\t\t\t\t\t\t\telse 1\r\n" +
                        "\t\t\t\t\t\t\tend\tOsAgendamento,\r\n" +
                        "\t\t\t\t\t\t\tcoalesce(oor.NRO_ORCAMENTO, 0) Orcamento,\r\n" +
                        "\t\t\t\t\t\t\tfcl.NOME Cliente,\r\n" +
                        "\t\t\t\t\t\t\tfve.SIGLA_CONSULTOR ResponsavelAbertura,\r\n" +
                        "\t\t\t\t\t\t\tfve.SIGLA_CONSULTOR ResponsavelAprovacao,\r\n" +
                        "\t\t\t\t\t\t\tpie.ITEM_ESTOQUE_PUB Produto,\r\n" +
                        "\t\t\t\t\t\t\tpie.CATEGORIA Linha,\r\n" +
                        "\t\t\t\t\t\t\toso.TIPO_SERVICO Agrupamento,\r\n" +
                        "\t\t\t\t\t\t\tpie.DES_ITEM_ESTOQUE Descricao,\r\n" +
                        "\t\t\t\t\t\t\topo.QUANTIDADE Quantidade,\r\n" +
                        "\t\t\t\t\t\t\topo.QUANTIDADE * (opo.VAL_UNITARIO - opo.VAL_DESCONTO) Faturamento,\r\n" +
                        "\t\t\t\t\t\t\tome.SIGLA_MEC Mecanico,\r\n" +
                        "\t\t\t\t\t\t\tsctos.COD_TIPO_ORDEM_SERVICO TipoOs,\r\n" +
                        "\t\t\t\t\t\t\tcoalesce(oor.APROVADO, 'N') Situacao,\r\n" +
                        "\t\t\t\t\t\t\toos.SITUACAO_OS StatusOs,\r\n" +
                        "\t\t\t\t\t\t\toos.DTA_EMISSAO DataAberturaOS,\r\n" +
                        "\t\t\t\t\t\t\toos.DTA_HORA_ENCERRAMENTO DataFechamentoOS,\r\n" +
                        "\t\t\t\t\t\t\tcoalesce(sosd.ALOCAR_CHECKLIST, 'N') AplicacaoChecklist,\r\n" +
                        "\t\t\t\t\t\t\tcase\r\n" +
                        "\t\t\t\t\t\t\t\twhen (scb.NRO_OS is null) then 0\r\n" +
                        "\t\t\t\t\t\t\t\telse 1\r\n" +
                        "\t\t\t\t\t\t\tend\tExecucaoChecklistEletronico,\r\n" +
                        "\t\t\t\t\t\t\tomec.SIGLA_MEC ResponsavelChecklist,\r\n" +
                        "\t\t\t\t\t\t\tomec.SIGLA_MEC MecanicoChecklist,\r\n" +
                        "\t\t\t\t\t\t\toat.CHASSI IdentificacaoVeiculo,\r\n" +
                        "\t\t\t\t\t\t\tmar.NOME_MARCA Marca,\r\n" +
                        "\t\t\t\t\t\t\toos.EMPRESA Empresa,\r\n" +
                        "\t\t\t\t\t\t\toos.REVENDA Revenda,\t\r\n" +
                        "\t\t\t\t\t\t\tfmv.VEICULO TipoDoCliente,\r\n" +
                        "\t\t\t\t\t\t\tfmv.EMPRESA EmpresaVenda,\r\n" +
                        "\t\t\t\t\t\t\tfmv.REVENDA RevendaVenda\t\r\n" +
                        "\t\t\t\t\t\tfrom\r\n" +
                        "\t\t\t\t\t\t\tOFI_ORDEM_SERVICO oos\r\n" +
                        "\t\t\t\t\t\tinner join OFI_SOLICITACAO sol on\r\n" +
                        "\t\t\t\t\t\t\t(sol.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand sol.REVENDA = oos.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand sol.CONTATO = oos.CONTATO\r\n" +
                        "\t\t\t\t\t\t\tand sol.SITUACAO <> 8)\r\n" +
                        "\t\t\t\t\t\tleft join OFI_ORCAMENTO oor on\r\n" +
                        "\t\t\t\t\t\t\t(oor.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand oor.REVENDA = oos.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand oor.CONTATO = oos.CONTATO)\r\n" +
                        "\t\t\t\t\t\tleft join OFI_SERVICO_OS oso on\r\n" +
                        "\t\t\t\t\t\t\t(oso.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand oso.REVENDA = oos.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand oso.NRO_OS = oos.NRO_OS)\r\n" +
                        "\t\t\t\t\t\tinner join OFI_PECA_OS opo on\r\n" +
                        "\t\t\t\t\t\t\t(opo.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand opo.REVENDA = oos.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand opo.NRO_OS = oos.NRO_OS)\r\n" +
                        "\t\t\t\t\t\tinner join PEC_ITEM_ESTOQUE pie on\r\n" +
                        "\t\t\t\t\t\t\t(pie.EMPRESA = opo.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand pie.ITEM_ESTOQUE = opo.ITEM_ESTOQUE)\t\t\t\r\n" +
                        "\t\t\t\t\t\tinner join CAC_CONTATO cco on\r\n" +
                        "\t\t\t\t\t\t\t(cco.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand cco.REVENDA = oos.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand cco.CONTATO = oos.CONTATO)\r\n" +
                        "\t\t\t\t\t\tinner join FAT_CLIENTE fcl on\r\n" +
                        "\t\t\t\t\t\t\t(fcl.CLIENTE = cco.CLIENTE)\r\n" +
                        "\t\t\t\t\t\tinner join SCA_PARAMETRO spa on\r\n" +
                        "\t\t\t\t\t\t\t(spa.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand spa.REVENDA = oos.REVENDA)\r\n" +
                        "\t\t\t\t\t\tinner join OFI_ATENDIMENTO oat on\r\n" +
                        "\t\t\t\t\t\t\t(oat.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand oat.REVENDA = oos.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand oat.CONTATO = oos.CONTATO)\r\n" +
                        "\t\t\t\t\t\tleft join FAT_VENDEDOR fve on\r\n" +
                        "\t\t\t\t\t\t\t(fve.EMPRESA = oat.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand fve.REVENDA = oat.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand fve.VENDEDOR = oat.VENDEDOR)\r\n" +
                        "\t\t\t\t\t\tinner join OFI_MECANICO ome on\r\n" +
                        "\t\t\t\t\t\t\t(ome.EMPRESA = opo.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand ome.REVENDA = opo.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand ome.MECANICO = opo.MECANICO)\r\n" +
                        "\t\t\t\t\t\tleft join SCA_ORDEM_SERVICO_DETALHE sosd on\r\n" +
                        "\t\t\t\t\t\t\t(sosd.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand sosd.REVENDA = oos.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand sosd.NRO_OS = oos.NRO_OS)\r\n" +
                        "\t\t\t\t\t\tleft join SCA_CAD_TIPO_ORDEM_SERVICO sctos on\r\n" +
                        "\t\t\t\t\t\t\t(sctos.ID_TIPO_ORDEM_SERVICO = sosd.ID_TIPO_ORDEM_SERVICO)\r\n" +
                        "\t\t\t\t\t\tleft join SCA_CHECKLIST_BASE scb on\r\n" +
                        "\t\t\t\t\t\t\t(scb.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand scb.REVENDA = oos.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand scb.NRO_OS = oos.NRO_OS)\r\n" +
                        "\t\t\t\t\t\tleft join OFI_MECANICO omec on\r\n" +
                        "\t\t\t\t\t\t\t(omec.EMPRESA = scb.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand omec.REVENDA = scb.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand omec.MECANICO = scb.TECNICO_RESP)\r\n" +
                        "\t\t\t\t\t\tleft join OFI_FICHA_SEGUIMENTO ofs on\r\n" +
                        "\t\t\t\t\t\t\t(ofs.CHASSI = oat.CHASSI)\r\n" +
                        "\t\t\t\t\t\tleft join VEI_MODELO vmo on\r\n" +
                        "\t\t\t\t\t\t\t(vmo.EMPRESA = ofs.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand vmo.MODELO = ofs.MODELO)\r\n" +
                        "\t\t\t\t\t\tleft join VEI_FAMILIA vfa on\r\n" +
                        "\t\t\t\t\t\t\t(vfa.EMPRESA = vmo.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand vfa.FAMILIA = vmo.FAMILIA)\r\n" +
                        "\t\t\t\t\t\tinner join GER_MARCA mar on\r\n" +
                        "\t\t\t\t\t\t\t(mar.MARCA = vfa.MARCA)\r\n" +
                        "\t\t\t\t\t\tleft join FAT_MOVIMENTO_CAPA fmc on\r\n" +
                        "\t\t\t\t\t\t\t(fmc.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand fmc.REVENDA = oos.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand fmc.CONTATO = oos.CONTATO)\t\r\n" +
                        "\t\t\t\t\t\tleft join FAT_MOVIMENTO_ITEM fmi on\r\n" +
                        "\t\t\t\t\t\t\t(fmi.EMPRESA = fmc.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand fmi.REVENDA = fmc.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand fmi.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL\r\n" +
                        "\t\t\t\t\t\t\tand fmi.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL\r\n" +
                        "\t\t\t\t\t\t\tand fmi.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO\r\n" +
                        "\t\t\t\t\t\t\tand fmi.CONTADOR = fmc.CONTADOR\r\n" +
                        "\t\t\t\t\t\t\tand fmi.ITEM_ESTOQUE = pie.ITEM_ESTOQUE)\r\n" +
                        "\t\t\t\t\t\tleft join FAT_MOVIMENTO_VEICULO fmv on\r\n" +
                        "\t\t\t\t\t\t\t(fmv.EMPRESA = fmc.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand fmv.REVENDA = fmc.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand fmv.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL\r\n" +
                        "\t\t\t\t\t\t\tand fmv.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL\r\n" +
                        "\t\t\t\t\t\t\tand fmv.CONTADOR = fmc.CONTADOR\r\n" +
                        "\t\t\t\t\t\t\tand fmv.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO)\r\n" +
                        "\t\t\t\t\t\tleft join OFI_PROGRAMACAO_OFICINA prog on\r\n" +
                        "\t\t\t\t\t\t\t(prog.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand prog.REVENDA = oos.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand prog.NRO_OS = oos.NRO_OS)\r\n" +
                        "\t\t\t\t\t\twhere\r\n" +
                        "\t\t\t\t\t\t\toos.EMPRESA = :Empresa\r\n" +
                        "\t\t\t\t\t\t\tand oos.REVENDA = :Revenda\r\n" +
                        "\t\t\t\t\t\t\tand oos.SITUACAO_OS in (0, 9) ");
            // The first half of the date filter keeps an order when its emission date lies within
            // the adjusted range. `BETWEEN` includes both bounds. The literals are produced by
            // `DataHoraPSql` and written straight into the text, not bound as parameters.
            sql.Append($"     and (( oos.DTA_EMISSAO BETWEEN  {CNPUtils.DataHoraPSql(dtaInicio.PrimeiroDia(), tipoBanco)}  \r\n" +
                        $"                              and {CNPUtils.DataHoraPSql(dtaFim.UltimoDia(), tipoBanco)} ) ");
            // The `or` also admits orders that were opened before the range but closed inside it,
            // for example opened in January and closed in March when the range is March. The
            // closing `))` ends this `or` group, and the parts branch ends here.
            sql.Append($"        or ( oos.DTA_ENCERRAMENTO BETWEEN  {CNPUtils.DataHoraPSql(dtaInicio.PrimeiroDia(), tipoBanco)} \r\n" +
                        $"                              and {CNPUtils.DataHoraPSql(dtaFim.UltimoDia(), tipoBanco)} ))");
            // `union` requires this labour branch to return the same number of columns, in the
            // same order and with compatible types, as the parts branch. Any column added to or
            // removed from one branch must be changed in the other as well. `union` also removes
            // rows that are identical across the two branches. Here `Produto`, `Descricao` and
            // `Linha` come from the labour and service tables. `Faturamento` uses the service
            // value minus the discount, times the quantity, so 1.5 × (200 − 0) gives 300. The
            // mechanic is taken from the service line rather than from a part line. Inner joins to
            // `OFI_SERVICO_OS`, `OFI_SERVICO` and `OFI_MAODEOBRA` keep only orders that have
            // labour lines. The remaining joins, including the brand and `OFI_SOLICITACAO`
            // filters, repeat those of the parts branch.
            sql.Append("\r\n" +
                        "\t\t\t\t\t\tunion\t\t\r\n" +
                        "\t\t\t\t\t\tselect\r\n" +
                        "\t\t\t\t\t\t\tspa.NUMERO_DN DealerID,\r\n" +
                        "\t\t\t\t\t\t\tcase \r\n" +
                        "\t\t\t\t\t\t\t\twhen oos.SITUACAO_OS = 0 then oos.DTA_EMISSAO\r\n" +
                        "\t\t\t\t\t\t\t\telse oos.DTA_ENCERRAMENTO\r\n" +
                        "\t\t\t\t\t\t\tend DateBase,\r\n" +
                        "\t\t\t\t\t\t\toos.NRO_OS Os,\r\n" +
                        "\t\t\t\t\t\t\tcase\r\n" +
                        "\t\t\t\t\t\t\t\twhen (oos.SITUACAO_OS = 0) and (prog.NRO_OS is null) then 0\r\n" +
                        "\t\t\t\t\t\t\t\telse 1\r\n" +
                        "\t\t\t\t\t\t\tend\tOsAgendamento,\r\n" +
                        "\t\t\t\t\t\t\tcoalesce(oor.NRO_ORCAMENTO, 0) Orcamento,\r\n" +
                        "\t\t\t\t\t\t\tfcl.NOME Cliente,\r\n" +
                        "\t\t\t\t\t\t\tfve.SIGLA_CONSULTOR ResponsavelAbertura,\r\n" +
                        "\t\t\t\t\t\t\tfve.SIGLA_CONSULTOR ResponsavelAprovacao,\t\r\n" +
                        "\t\t\t\t\t\t\tomo.MAODEOBRA Produto,\r\n" +
                        "\t\t\t\t\t\t\tose.CATEGORIA_SERVICO Linha,\r\n" +
                        "\t\t\t\t\t\t    oso.TIPO_SERVICO Agrupamento,\r\n" +
                        "\t\t\t\t\t\t\tomo.DES_MAODEOBRA Descricao,\r\n" +
                        "\t\t\t\t\t\t\toso.QUANTIDADE Quantidade,\r\n" +
                        "\t\t\t\t\t\t\toso.QUANTIDADE * (oso.VAL_SERVICO - oso.VAL_DESCONTO) Faturamento,\r\n" +
                        "\t\t\t\t\t\t\tome.SIGLA_MEC Mecanico,\t\r\n" +
                        "\t\t\t\t\t\t\tsctos.COD_TIPO_ORDEM_SERVICO TipoOs,\r\n" +
                        "\t\t\t\t\t\t\tcoalesce(oor.APROVADO, 'N') Situacao,\r\n" +
                        "\t\t\t\t\t\t\toos.SITUACAO_OS StatusOs,\r\n" +
                        "\t\t\t\t\t\t\toos.DTA_EMISSAO DataAberturaOS,\r\n" +
                        "\t\t\t\t\t\t\toos.DTA_HORA_ENCERRAMENTO DataFechamentoOS,\r\n" +
                        "\t\t\t\t\t\t\tcoalesce(sosd.ALOCAR_CHECKLIST, 'N') AplicacaoChecklist,\r\n" +
                        "\t\t\t\t\t\t\tcase\r\n" +
                        "\t\t\t\t\t\t\t\twhen (scb.NRO_OS is null) then 0\r\n" +
                        "\t\t\t\t\t\t\t\telse 1\r\n" +
                        "\t\t\t\t\t\t\tend\tExecucaoChecklistEletronico,\r\n" +
                        "\t\t\t\t\t\t\tomec.SIGLA_MEC ResponsavelChecklist,\r\n" +
                        "\t\t\t\t\t\t\tomec.SIGLA_MEC MecanicoChecklist,\r\n" +
                        "\t\t\t\t\t\t\toat.CHASSI IdentificacaoVeiculo,\r\n" +
                        "\t\t\t\t\t\t\tmar.NOME_MARCA Marca,\r\n" +
                        "\t\t\t\t\t\t\toos.EMPRESA Empresa,\r\n" +
                        "\t\t\t\t\t\t\toos.REVENDA Revenda,\t\r\n" +
                        "\t\t\t\t\t\t\tfmv.VEICULO TipoDoCliente,\r\n" +
                        "\t\t\t\t\t\t\tfmv.EMPRESA EmpresaVenda,\r\n" +
                        "\t\t\t\t\t\t\tfmv.REVENDA RevendaVenda\t\r\n" +
                        "\t\t\t\t\t\tfrom\r\n" +
                        "\t\t\t\t\t\t\tOFI_ORDEM_SERVICO oos\r\n" +
                        "\t\t\t\t\t\tinner join OFI_SOLICITACAO sol on\r\n" +
                        "\t\t\t\t\t\t\t(sol.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand sol.REVENDA = oos.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand sol.CONTATO = oos.CONTATO\r\n" +
                        "\t\t\t\t\t\t\tand sol.SITUACAO <> 8)\r\n" +
                        "\t\t\t\t\t\tleft join OFI_ORCAMENTO oor on\r\n" +
                        "\t\t\t\t\t\t\t(oor.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand oor.REVENDA = oos.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand oor.CONTATO = oos.CONTATO)\r\n" +
                        "\t\t\t\t\t\tinner join OFI_SERVICO_OS oso on\r\n" +
                        "\t\t\t\t\t\t\t(oso.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand oso.REVENDA = oos.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand oso.NRO_OS = oos.NRO_OS)\r\n" +
                        "\t\t\t\t\t\tinner join OFI_SERVICO ose on\r\n" +
                        "\t\t\t\t\t\t\t(ose.EMPRESA = oso.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand ose.SERVICO = oso.SERVICO)\r\n" +
                        "\t\t\t\t\t\tinner join OFI_MAODEOBRA omo on\r\n" +
                        "\t\t\t\t\t\t\t(omo.EMPRESA = ose.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand omo.MAODEOBRA = ose.MAODEOBRA)\t\t\r\n" +
                        "\t\t\t\t\t\tinner join CAC_CONTATO cco on\r\n" +
                        "\t\t\t\t\t\t\t(cco.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand cco.REVENDA = oos.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand cco.CONTATO = oos.CONTATO)\r\n" +
                        "\t\t\t\t\t\tinner join FAT_CLIENTE fcl on\r\n" +
                        "\t\t\t\t\t\t\t(fcl.CLIENTE = cco.CLIENTE)\r\n" +
                        "\t\t\t\t\t\tinner join SCA_PARAMETRO spa on\r\n" +
                        "\t\t\t\t\t\t\t(spa.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand spa.REVENDA = oos.REVENDA)\r\n" +
                        "\t\t\t\t\t\tinner join OFI_ATENDIMENTO oat on\r\n" +
                        "\t\t\t\t\t\t\t(oat.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand oat.REVENDA = oos.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand oat.CONTATO = oos.CONTATO)\r\n" +
                        "\t\t\t\t\t\tleft join FAT_VENDEDOR fve on\r\n" +
                        "\t\t\t\t\t\t\t(fve.EMPRESA = oat.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand fve.REVENDA = oat.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand fve.VENDEDOR = oat.VENDEDOR)\r\n" +
                        "\t\t\t\t\t\tinner join OFI_MECANICO ome on\r\n" +
                        "\t\t\t\t\t\t\t(ome.EMPRESA = oso.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand ome.REVENDA = oso.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand ome.MECANICO = oso.MECANICO)\r\n" +
                        "\t\t\t\t\t\tleft join SCA_ORDEM_SERVICO_DETALHE sosd on\r\n" +
                        "\t\t\t\t\t\t\t(sosd.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand sosd.REVENDA = oos.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand sosd.NRO_OS = oos.NRO_OS)\r\n" +
                        "\t\t\t\t\t\tleft join SCA_CAD_TIPO_ORDEM_SERVICO sctos on\r\n" +
                        "\t\t\t\t\t\t\t(sctos.ID_TIPO_ORDEM_SERVICO = sosd.ID_TIPO_ORDEM_SERVICO)\r\n" +
                        "\t\t\t\t\t\tleft join SCA_CHECKLIST_BASE scb on\r\n" +
                        "\t\t\t\t\t\t\t(scb.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand scb.REVENDA = oos.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand scb.NRO_OS = oos.NRO_OS)\r\n" +
                        "\t\t\t\t\t\tleft join OFI_MECANICO omec on\r\n" +
                        "\t\t\t\t\t\t\t(omec.EMPRESA = scb.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand omec.REVENDA = scb.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand omec.MECANICO = scb.TECNICO_RESP)\t\r\n" +
                        "\t\t\t\t\t\tleft join OFI_FICHA_SEGUIMENTO ofs on\r\n" +
                        "\t\t\t\t\t\t\t(ofs.CHASSI = oat.CHASSI)\r\n" +
                        "\t\t\t\t\t\tleft join VEI_MODELO vmo on\r\n" +
                        "\t\t\t\t\t\t\t(vmo.EMPRESA = ofs.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand vmo.MODELO = ofs.MODELO)\r\n" +
                        "\t\t\t\t\t\tleft join VEI_FAMILIA vfa on\r\n" +
                        "\t\t\t\t\t\t\t(vfa.EMPRESA = vmo.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand vfa.FAMILIA = vmo.FAMILIA)\r\n" +
                        "\t\t\t\t\t\tinner join GER_MARCA mar on\r\n" +
                        "\t\t\t\t\t\t\t(mar.MARCA = vfa.MARCA)\r\n" +
                        "\t\t\t\t\t\tleft join FAT_MOVIMENTO_CAPA fmc on\r\n" +
                        "\t\t\t\t\t\t\t(fmc.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand fmc.REVENDA = oos.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand fmc.CONTATO = oos.CONTATO)\t\r\n" +
                        "\t\t\t\t\t\tleft join FAT_MOVIMENTO_SERVICO fms on\r\n" +
                        "\t\t\t\t\t\t\t(fms.EMPRESA = fmc.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand fms.REVENDA = fmc.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand fms.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL\r\n" +
                        "\t\t\t\t\t\t\tand fms.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL\r\n" +
                        "\t\t\t\t\t\t\tand fms.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO\r\n" +
                        "\t\t\t\t\t\t\tand fms.CONTADOR = fmc.CONTADOR\r\n" +
                        "\t\t\t\t\t\t\tand fms.SERVICO = ose.SERVICO)\r\n" +
                        "\t\t\t\t\t\tleft join FAT_MOVIMENTO_VEICULO fmv on\r\n" +
                        "\t\t\t\t\t\t\t(fmv.EMPRESA = fmc.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand fmv.REVENDA = fmc.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand fmv.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL\r\n" +
                        "\t\t\t\t\t\t\tand fmv.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL\r\n" +
                        "\t\t\t\t\t\t\tand fmv.CONTADOR = fmc.CONTADOR\r\n" +
                        "\t\t\t\t\t\t\tand fmv.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO)\t\r\n" +
                        "\t\t\t\t\t\tleft join OFI_PROGRAMACAO_OFICINA prog on\r\n" +
                        "\t\t\t\t\t\t\t(prog.EMPRESA = oos.EMPRESA\r\n" +
                        "\t\t\t\t\t\t\tand prog.REVENDA = oos.REVENDA\r\n" +
                        "\t\t\t\t\t\t\tand prog.NRO_OS = oos.NRO_OS)\r\n" +
                        "\t\t\t\t\t\twhere\r\n" +
                        "\t\t\t\t\t\t\toos.EMPRESA = :Empresa\r\n" +
                        "\t\t\t\t\t\t\tand oos.REVENDA = :Revenda\r\n" +
                        "\t\t\t\t\t\t\tand oos.SITUACAO_OS in (0, 9) ");
            // This is the same emission-date test as in the parts branch. The two copies must stay
            // identical, or parts and labour of the same order could be filtered by different
            // ranges.
            sql.Append($"     and (( oos.DTA_EMISSAO BETWEEN  {CNPUtils.DataHoraPSql(dtaInicio.PrimeiroDia(), tipoBanco)}  \r\n" +
                        $"                              and {CNPUtils.DataHoraPSql(dtaFim.UltimoDia(), tipoBanco)} ) ");
            // The extra `)` after the date group closes the derived table opened after the first
            // `from`. `t` is its required alias, and the result is ordered only by `Os`, so the
            // order of the rows within one service order is not fixed.
            sql.Append($"        or ( oos.DTA_ENCERRAMENTO BETWEEN  {CNPUtils.DataHoraPSql(dtaInicio.PrimeiroDia(), tipoBanco)} \r\n" +
                        $"                              and {CNPUtils.DataHoraPSql(dtaFim.UltimoDia(), tipoBanco)} ))) t order by Os");

            // The finished text and `filtro` go to `ObterLista` together, which maps each row to a
            // `ScaRelBiCheckListResult`. Column aliases such as `DateBase` and `TipoDoCliente` are
            // the names the rows are read under.
            return DbContext.ObterLista<ScaRelBiCheckListResult>(sql.ToString(), filtro, transaction);
        }
    }
}
