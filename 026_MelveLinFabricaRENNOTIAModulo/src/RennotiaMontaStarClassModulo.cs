/*
 * Builds an export of sales invoice lines, covering parts and labor, from the billing tables, and
 * packs it as a fixed-layout text file inside a zip, optionally with a PDF report. MontaSqlFiltro
 * turns the request parameters into three SQL fragments. ObterListaStarClass splices them into a
 * parts query and a services query joined by UNION, runs it, trims the rows by Tipo and formats
 * the CPF/CGC column. ObterArquivoStarClass writes one layout line per row.
 * ObterRelatorioArquivoStarClass chains these steps and zips the results, so an empty result stops
 * everything with an exception before any file is built.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RennotiaMontaStarClassModulo : BaseModulo
    {
        /// <summary>
        /// Names both the layout record loaded with FromDb and the record looked up for each output
        /// line, so the two must stay the same text.
        /// </summary>
        private const string STARCLASS = "STARCLASS";
        /// <summary>
        /// Returns the header WHERE clause used by both query branches, then an extra filter for
        /// the parts branch only, then one for the services branch only; the last two start with "
        /// and" or are empty so they can be appended directly after the header clause.
        /// </summary>
        private (string, string, string) MontaSqlFiltro(RennotiaMontaStarClassParametrosModel parametros)
        {
            string filtroItemEstoque = string.Empty;
            string filtroServico = string.Empty;

            StringBuilder filtroCapa = new StringBuilder();
            // Values such as :Empresa stay as named placeholders; the values themselves travel
            // inside parametros to DbContext.ObterLista. Headers with STATUS or MODALIDADE equal
            // to 'C' are always excluded.
            filtroCapa.Append(" where FMC.EMPRESA = :Empresa ")
                        .Append(" and FMC.STATUS <> 'C' ")
                        .Append(" and FMC.MODALIDADE <> 'C' ");

            if (!string.IsNullOrWhiteSpace(parametros.Revendas))
            {
                filtroCapa.Append($" and FMC.REVENDA in ({CNPUtils.SQLHigenizaInParametroInt(parametros.Revendas, "Revendas", ",", ",")})");
            }

            // Only rejects the case where both dates are set and start is after end; equal dates,
            // or only one bound given, are accepted and produce a one-sided or single-day range.
            if (parametros.PeriodoEmissaoNotaFiscalInicial != null && parametros.PeriodoEmissaoNotaFiscalFinal != null
                && parametros.PeriodoEmissaoNotaFiscalInicial > parametros.PeriodoEmissaoNotaFiscalFinal)
            {
                throw new BeltaroParametrosRequestInvalidos("Data final inferior a data inicial informada.");
            }

            if (parametros.PeriodoEmissaoNotaFiscalInicial != null)
            {
                filtroCapa.Append(" and FMC.DTA_ENTRADA_SAIDA >= :PeriodoEmissaoNotaFiscalInicial");
            }
            if (parametros.PeriodoEmissaoNotaFiscalFinal != null)
            {
                filtroCapa.Append(" and FMC.DTA_ENTRADA_SAIDA <= :PeriodoEmissaoNotaFiscalFinal");
            }

            // The department filter reads FMC columns, so it goes into the header clause shared by
            // both branches.
            if (!string.IsNullOrWhiteSpace(parametros.Departamento))
                filtroCapa.Append($" and ({CNPUtils.SQLEmpresaRevendaCNPUtils(parametros.Departamento, "FMC.REVENDA", "FMC.DEPARTAMENTO", 2, false, false)})");

            // The parts-group filter reads PIE columns, which exist only in the parts branch, so
            // it is kept separate from filtroCapa.
            if (!string.IsNullOrWhiteSpace(parametros.GrupoPecas))
                filtroItemEstoque = filtroItemEstoque + " and (" + CNPUtils.SQLChaveCompostaCNPUtils(parametros.GrupoPecas, "PIE.MARCA;PIE.GRUPO", ".", ",", "S;N") + ")";

            if (!string.IsNullOrWhiteSpace(parametros.TipoServico))
            {
                // Doubles any single quote, then quotes the text after each dot. For example
                // "1.A,2.B" becomes 1.'A, then 1.'A',2.'B, and the final quote gives 1.'A',2.'B'.
                // The new value is stored back on parametros, which ObterListaStarClass later
                // tests only for being non-blank.
                parametros.TipoServico = parametros.TipoServico.Replace("'", "''").Replace(".", ".'").Replace(",", "',") + "'";
                // References the OSO alias, which exists only when ObterListaStarClass adds the
                // OFI_SERVICO_OS join under the same TipoServico condition.
                filtroServico = filtroServico + " and (" + CNPUtils.SQLEmpresaRevendaCNPUtils(parametros.TipoServico, "OSO.REVENDA", "OSO.TIPO_SERVICO", 2, false, false) + ")";
            }

            if (!string.IsNullOrWhiteSpace(parametros.TiposTransacao))
            {
                filtroCapa.Append($" and FMC.TIPO_TRANSACAO in ({CNPUtils.RetornaFiltroStringParaIn(parametros.TiposTransacao, ',')})");
            }
            // OS is left-joined, so a service with no OFI_SERVICO row has a null TIPO_REQUISICAO.
            // `<> 2` is not true for null in SQL, so that row is dropped too when this filter
            // applies.
            if (!parametros.IncluirServicosFeitosFora)
                filtroServico += " and OS.TIPO_REQUISICAO <> 2";

            return (filtroCapa.ToString(), filtroItemEstoque, filtroServico);
        }

        /// <summary>
        /// Returns parts lines (TipoLinha 'P') and service lines (TipoLinha 'S') in one list
        /// ordered by company, branch, invoice number, series and date. Throws when nothing remains
        /// after filtering.
        /// </summary>
        public List<RennotiaMontaStarClassModel> ObterListaStarClass(RennotiaMontaStarClassParametrosModel parametros)
        {
            var (filtroCapa, filtroItemEstoque, filtroServico) = MontaSqlFiltro(parametros);

            StringBuilder sqlPecas = new StringBuilder();
            // Only transactions whose FTT.TIPO is 'S' and whose subtype is not 'A' are read. The
            // seller join keeps sellers with TIPO_VENDEDOR 'N' or null, so an invoice with several
            // such sellers yields one row per seller. Condicao is the smallest condition of the
            // invoice's operation. CpfCgc takes the CPF for FISJUR 'F' and the CGC otherwise.
            // Municipio prefers the billing city when ENDERECO_MALA is 2, and the delivery city
            // otherwise. ValItem is the real total minus discount, e.g. 100 - 10 = 90.
            sqlPecas.Append(" select FMC.EMPRESA Empresa, FMC.REVENDA Revenda, FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal, FMC.SERIE_NOTA_FISCAL SerieNotaFiscal, ")
                    .Append("        FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida, FC.FISJUR Fisjur, FC.NOME Nome, FMC.DTA_DOCUMENTO DtaDocumento, FMI.ORDEM Ordem, ")
                    .Append("        case FC.FISJUR when 'F' then cast(FPF.CPF as VARCHAR(14)) else FPJ.CGC end CpfCgc, ")
                    .Append("        case FC.FISJUR when 'F' then cast(FPF.CPF as VARCHAR(20)) else FPJ.CGC end CpfCgcFormatado, ")
                    .Append(" case ")
                    .Append("   when FC.ENDERECO_MALA = 2 then coalesce(FC.MUNICIPIO_COBRANCA, MUNICIPIO_ENTREGA) ")
                    .Append("   else coalesce(MUNICIPIO_ENTREGA, FC.MUNICIPIO_COBRANCA) end Municipio, ")
                    .Append(" CAST( PIE.ITEM_EDICAO AS VARCHAR(24)) ItemEdicao, ")
                    .Append("  cast ( PIE.GRUPO AS VARCHAR(20)) Grupo, ")
                    .Append(" cast ('P' AS VARCHAR(1)) TipoLinha, ")
                    .Append(" cast (FMI.QUANTIDADE as NUMERIC(17,2)) Quantidade, ")
                    .Append(" cast (FMI.VAL_CUSTO_REPOSICAO as NUMERIC(17,2)) ValCustoReposicao, ")
                    .Append(" cast (FMI.VAL_DEVERIA as NUMERIC(17,2)) ValPublico, ")
                    .Append(" cast (FMI.VAL_DESCONTO as NUMERIC(17,2)) ValDesconto, ")
                    .Append(" cast ((FMI.VAL_TOTAL_REAL_ITEM - FMI.VAL_DESCONTO) as NUMERIC(17,2)) ValItem, ")
                    .Append(" cast (0 as NUMERIC(17,2)) ValIss, ")
                    .Append(" cast (FMI.VAL_ICMS as NUMERIC(17,2)) ValIcm, ")
                    .Append(" cast (FMI.VAL_PIS as NUMERIC(17,2)) ValPis, ")
                    .Append(" cast (FMI.VAL_COFINS as NUMERIC(17,2)) ValCofins, ")
                    .Append(" cast (FNV.VENDEDOR as NUMERIC(17,2)) Vendedor, ")
                    .Append(" cast (FMC.DEPARTAMENTO as NUMERIC(17,2)) Departamento,")
                    .Append("  (select min(CONDICAO) ")
                    .Append("   from FAT_OPERACAO_CONDICAO ")
                    .Append("   where EMPRESA  = FMC.EMPRESA")
                    .Append("     and REVENDA  = FMC.REVENDA ")
                    .Append("     and OPERACAO = FMC.FATOPERACAO) Condicao ")
                    .Append(" from FAT_MOVIMENTO_CAPA FMC ")
                    .Append(" inner join FAT_TIPO_TRANSACAO FTT on ")
                    .Append("       FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO ")
                    .Append("        and FTT.TIPO = 'S' ")
                    .Append("        and FTT.SUBTIPO_TRANSACAO <> 'A'")
                    .Append(" inner join FAT_MOVIMENTO_ITEM FMI on ")
                    .Append("     FMI.EMPRESA            = FMC.EMPRESA and ")
                    .Append("     FMI.REVENDA            = FMC.REVENDA and ")
                    .Append("     FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL and ")
                    .Append("     FMI.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL and ")
                    .Append("     FMI.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO and ")
                    .Append("     FMI.CONTADOR           = FMC.CONTADOR ")
                    .Append(" left join PEC_ITEM_ESTOQUE PIE on ")
                    .Append("     PIE.EMPRESA      = FMI.EMPRESA and ")
                    .Append("     PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE ")
                    .Append(" left join FAT_NOTAS_VENDEDOR FNV on ")
                    .Append("     FMC.EMPRESA            = FNV.EMPRESA and ")
                    .Append("     FMC.REVENDA            = FNV.REVENDA and ")
                    .Append("     FMC.NUMERO_NOTA_FISCAL = FNV.NUMERO_NOTA_FISCAL and ")
                    .Append("     FMC.SERIE_NOTA_FISCAL  = FNV.SERIE_NOTA_FISCAL and ")
                    .Append("     FMC.TIPO_TRANSACAO     = FNV.TIPO_TRANSACAO and ")
                    .Append("     FMC.CONTADOR           = FNV.CONTADOR ")
                    .Append("     and     (  (FNV.TIPO_VENDEDOR      = 'N') or ")
                    .Append("                (FNV.TIPO_VENDEDOR      is null) ")
                    .Append("             ) ")
                    .Append(" left join FAT_CLIENTE FC on ")
                    .Append("      FC.CLIENTE = FMC.CLIENTE ")
                    .Append(" left join FAT_PESSOA_FISICA FPF on ")
                    .Append("      FPF.CLIENTE = FC.CLIENTE ")
                    .Append(" left join FAT_PESSOA_JURIDICA FPJ on")
                    .Append("      FPJ.CLIENTE = FC.CLIENTE ");
            // The parts-only item filter is appended later, right after this clause and before
            // UNION, so it never reaches the services branch.
            sqlPecas.Append(filtroCapa);

            StringBuilder sqlMaoObra = new StringBuilder();
            // The columns carry no aliases because a UNION takes its column names from the first
            // select; each position must match the parts select in meaning and type. ItemEdicao
            // holds the labor code, Grupo is a blank, TipoLinha is 'S' and replacement cost is 0.
            // ValPublico multiplies VAL_DEVERIA by quantity, with a null or zero quantity counted
            // as 1: 50 with quantity 0 gives 50, and 50 with quantity 3 gives 150.
            sqlMaoObra.Append(" select FMC.EMPRESA Empresa, FMC.REVENDA Revenda, FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal, FMC.SERIE_NOTA_FISCAL SerieNotaFiscal, ")
                    .Append("        FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida, FC.FISJUR Fisjur, FC.NOME Nome, FMC.DTA_DOCUMENTO DtaDocumento, FMS.ORDEM Ordem, ")
                    .Append("        case FC.FISJUR ")
                    .Append("          when 'F' then cast(FPF.CPF as VARCHAR(14)) ")
                    .Append("          else FPJ.CGC end CpfCgc, ")
                    .Append("        case FC.FISJUR ")
                    .Append("          when 'F' then cast(FPF.CPF as VARCHAR(20)) ")
                    .Append("          else FPJ.CGC end CpfCgcFormatado, ")
                    .Append(" case ")
                    .Append("   when FC.ENDERECO_MALA = 2 then coalesce(FC.MUNICIPIO_COBRANCA, MUNICIPIO_ENTREGA) ")
                    .Append("   else coalesce(MUNICIPIO_ENTREGA, FC.MUNICIPIO_COBRANCA) end Municipio, ")
                    .Append(" CAST( OS.MAODEOBRA AS VARCHAR(24)),   ")
                    .Append(" cast (' ' AS VARCHAR(20)), ")
                    .Append(" cast ('S' AS VARCHAR(1)), ")
                    .Append(" cast (FMS.QUANTIDADE as NUMERIC(17,2)), ")
                    .Append(" cast ( 0 as NUMERIC(17,2)), ")
                    .Append(" cast ((FMS.VAL_DEVERIA * ")
                    .Append(" (case when FMS.QUANTIDADE is null then 1 ")
                    .Append("       when FMS.QUANTIDADE = 0     then 1 ")
                    .Append("       else FMS.QUANTIDADE end)           ")
                    .Append(" ) as NUMERIC(17,2)), ")
                    .Append(" cast (FMS.VAL_DESCONTO as NUMERIC(17,2)), ")
                    .Append(" cast ((FMS.VAL_REAL_TOTAL - FMS.VAL_DESCONTO) as NUMERIC(17,2)), ")
                    .Append(" cast (FMS.VAL_ISSQN as NUMERIC(17,2)), ")
                    .Append(" cast (FMS.VAL_ICMS as NUMERIC(17,2)), ")
                    .Append(" cast (FMS.VAL_PIS as NUMERIC(17,2)), ")
                    .Append(" cast (FMS.VAL_COFINS as NUMERIC(17,2)), ")
                    .Append(" cast (FNV.VENDEDOR as NUMERIC(17,2)), ")
                    .Append(" cast (FMC.DEPARTAMENTO as NUMERIC(17,2)), ")
                    .Append("  (select min(CONDICAO) ")
                    .Append("   from FAT_OPERACAO_CONDICAO ")
                    .Append("   where EMPRESA  = FMC.EMPRESA ")
                    .Append("     and REVENDA  = FMC.REVENDA ")
                    .Append("     and OPERACAO = FMC.FATOPERACAO) CONDICAO ")
                    .Append(" from FAT_MOVIMENTO_CAPA FMC ")
                    .Append(" inner join FAT_TIPO_TRANSACAO FTT on ")
                    .Append("       FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO ")
                    .Append("        and FTT.TIPO = 'S'")
                    .Append("        and FTT.SUBTIPO_TRANSACAO <> 'A'")
                    .Append(" inner join FAT_MOVIMENTO_SERVICO FMS on ")
                    .Append("     FMS.EMPRESA            = FMC.EMPRESA and ")
                    .Append("     FMS.REVENDA            = FMC.REVENDA and ")
                    .Append("     FMS.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL and ")
                    .Append("     FMS.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL and ")
                    .Append("     FMS.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO and ")
                    .Append("     FMS.CONTADOR           = FMC.CONTADOR ")
                    .Append(" left join OFI_SERVICO OS on ")
                    .Append("     OS.EMPRESA         = FMS.EMPRESA and ")
                    .Append("     OS.SERVICO         = FMS.SERVICO ")
                    .Append(" left join FAT_NOTAS_VENDEDOR FNV on ")
                    .Append("     FMC.EMPRESA            = FNV.EMPRESA and ")
                    .Append("     FMC.REVENDA            = FNV.REVENDA and ")
                    .Append("     FMC.NUMERO_NOTA_FISCAL = FNV.NUMERO_NOTA_FISCAL and ")
                    .Append("     FMC.SERIE_NOTA_FISCAL  = FNV.SERIE_NOTA_FISCAL and ")
                    .Append("     FMC.TIPO_TRANSACAO     = FNV.TIPO_TRANSACAO and ")
                    .Append("     FMC.CONTADOR           = FNV.CONTADOR ")
                    .Append("     and     (  (FNV.TIPO_VENDEDOR      = 'N') or ")
                    .Append("                (FNV.TIPO_VENDEDOR      is null)  ")
                    .Append("             )")
                    .Append(" left join FAT_CLIENTE FC on  ")
                    .Append("      FC.CLIENTE = FMC.CLIENTE ")
                    .Append(" left join FAT_PESSOA_FISICA FPF on ")
                    .Append("      FPF.CLIENTE = FC.CLIENTE ")
                    .Append(" left join FAT_PESSOA_JURIDICA FPJ on")
                    .Append("      FPJ.CLIENTE = FC.CLIENTE ");

            // The join is added only when a service-type filter exists, because filtroServico then
            // refers to OSO columns and the query would otherwise name an unknown alias.
            if (!string.IsNullOrWhiteSpace(parametros.TipoServico))
            {
                sqlMaoObra.Append(" left join OFI_SERVICO_OS OSO on ")
                        .Append("      FMC.EMPRESA = OSO.EMPRESA and ")
                        .Append("      FMC.REVENDA = OSO.REVENDA and ")
                        .Append("      FMC.CONTATO = OSO.CONTATO ");
            }

            sqlMaoObra.Append(filtroCapa).Append(filtroServico);

            // Placed after the last select, the ORDER BY sorts the whole UNION result by its first
            // five columns: company, branch, invoice number, series and entry/exit date.
            sqlMaoObra.Append(" order by 1,2,3,4,5 ");

            // Plain UNION merges rows that are identical in every selected column across both
            // branches and within each one.
            StringBuilder sql = new StringBuilder();
            sql.Append(sqlPecas)
                .Append(filtroItemEstoque)
                .Append(" UNION ")
                .Append(sqlMaoObra);

            var listaStarClass = DbContext.ObterLista<RennotiaMontaStarClassModel>(sql.ToString(), parametros);
            // The Tipo filter runs in memory after both branches have been queried. 0 keeps only
            // parts, 1 keeps only services, and any other value keeps both.
            if (parametros.Tipo == 0)
            {
                listaStarClass = listaStarClass.Where(x => x.TipoLinha == 'P').ToList();
            }
            if (parametros.Tipo == 1)
            {
                listaStarClass = listaStarClass.Where(x => x.TipoLinha == 'S').ToList();
            }

            // Only the formatted column changes; CpfCgc keeps the raw value used in the text file.
            // Rows whose Fisjur is neither 'F' nor 'J' keep the value the query returned.
            if (listaStarClass.Any())
                listaStarClass.ForEach(x =>
                {
                    if (x.Fisjur == 'F')
                    {
                        x.CpfCgcFormatado = CNPUtils.FormataCPF(x.CpfCgcFormatado ?? "");
                    }

                    if (x.Fisjur == 'J')
                    {
                        x.CpfCgcFormatado = x.CpfCgcFormatado.FormataCgcCpf();
                    }
                });

            // The check comes after the Tipo filter, so a query that found only services when Tipo
            // is 0 also ends here.
            if (!listaStarClass.Any())
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");

            return listaStarClass;
        }

        /// <summary>
        /// Loads the RENNOTIA layout, then for each row fills every field of the STARCLASS record
        /// and appends the record's Linha followed by a newline. DTA_EMISSAO takes the document
        /// date, not the entry/exit date. An empty list yields an empty array.
        /// </summary>
        public static byte[] ObterArquivoStarClass(List<RennotiaMontaStarClassModel> listaStarClass)
        {
            StringBuilder arquivoRetorno = new StringBuilder();

            var layout = new LayoutModulo();
            layout.FromDb("RENNOTIA", new string[] { STARCLASS });

            foreach (var starClass in listaStarClass)
            {
                layout.RegistroByName(STARCLASS).FieldByName<long?>("NUMERO_NOTA_FISCAL").Value = starClass.NumeroNotaFiscal;
                layout.RegistroByName(STARCLASS).FieldByName<DateTime>("DTA_EMISSAO").Value = starClass.DtaDocumento;
                layout.RegistroByName(STARCLASS).FieldByName<string>("CPF_CGC").Value = starClass.CpfCgc;
                layout.RegistroByName(STARCLASS).FieldByName<string>("CIDADE").Value = starClass.Municipio;
                layout.RegistroByName(STARCLASS).FieldByName<string>("ITEM").Value = starClass.ItemEdicao;
                layout.RegistroByName(STARCLASS).FieldByName<string>("GRUPO").Value = starClass.Grupo;
                layout.RegistroByName(STARCLASS).FieldByName<decimal?>("QUANTIDADE").Value = starClass.Quantidade;
                layout.RegistroByName(STARCLASS).FieldByName<decimal?>("VAL_CUSTO_REPOSICAO").Value = starClass.ValCustoReposicao;
                layout.RegistroByName(STARCLASS).FieldByName<decimal?>("VAL_PUBLICO").Value = starClass.ValPublico;
                layout.RegistroByName(STARCLASS).FieldByName<decimal?>("VAL_DESCONTO").Value = starClass.ValDesconto;
                layout.RegistroByName(STARCLASS).FieldByName<decimal?>("VAL_ITEM").Value = starClass.ValItem;
                layout.RegistroByName(STARCLASS).FieldByName<decimal?>("VAL_ISS").Value = starClass.ValIss;
                layout.RegistroByName(STARCLASS).FieldByName<decimal?>("VAL_ICMS").Value = starClass.ValIcm;
                layout.RegistroByName(STARCLASS).FieldByName<decimal?>("VAL_PIS").Value = starClass.ValPis;
                layout.RegistroByName(STARCLASS).FieldByName<decimal?>("VAL_COFINS").Value = starClass.ValCofins;
                layout.RegistroByName(STARCLASS).FieldByName<int?>("CONDICAO_PAGAMENTO").Value = starClass.Condicao;
                layout.RegistroByName(STARCLASS).FieldByName<decimal?>("VENDEDOR").Value = starClass.Vendedor;
                layout.RegistroByName(STARCLASS).FieldByName<decimal?>("DEPARTAMENTO").Value = starClass.Departamento;

                arquivoRetorno.AppendLine(layout.RegistroByName(STARCLASS).Linha);
            }

            using MemoryStream arquivo = new MemoryStream();
            // The text is encoded as UTF-8 through GetBytes, which writes no byte-order mark.
            arquivo.Write(Encoding.UTF8.GetBytes(arquivoRetorno.ToString()));

            return arquivo.ToArray();
        }

        /// <summary>
        /// Each step runs only after the one before it succeeds: build the list (which throws when
        /// empty), build the text file, optionally render the PDF report, then zip. The caller's
        /// usuario goes only to the report.
        /// </summary>
        public byte[] ObterRelatorioArquivoStarClass(RennotiaMontaStarClassParametrosModel parametros, int usuario, string nomeArquivo)
        {
            var listaStarClass = ObterListaStarClass(parametros);

            var arquivoStarClass = ObterArquivoStarClass(listaStarClass);

            // Stays empty when no report is requested; it is written into the zip only under the
            // same ImprimeRelatorio condition.
            byte[] arquivoRelatorio = Array.Empty<byte>(); ;
            if (parametros.ImprimeRelatorio)
            {
                RelatorioRennotiaMontaStarClassModulo relatorioModel = new RelatorioRennotiaMontaStarClassModulo(parametros, listaStarClass, usuario);
                arquivoRelatorio = relatorioModel.GeraRelatorio();
            }

            using (var memoryStream = new MemoryStream())
            {
                // leaveOpen is true, so disposing the archive writes its central directory into
                // memoryStream without closing it. ToArray therefore has to run after this block
                // ends, or the zip would be incomplete.
                using (var zipArchive = new ZipArchive(memoryStream, ZipArchiveMode.Create, true))
                {
                    // The text entry is named exactly nomeArquivo. The entry stream is closed
                    // before the next entry is created, since a ZipArchive in Create mode allows
                    // only one open entry at a time.
                    using (var entryTxt = zipArchive.CreateEntry(nomeArquivo).Open())
                    {
                        entryTxt.Write(arquivoStarClass, 0, arquivoStarClass.Length);
                    }

                    if (parametros.ImprimeRelatorio)
                    {
                        // The PDF entry reuses nomeArquivo with ".pdf" appended, so a name like
                        // "x.txt" becomes "x.txt.pdf".
                        using var entryPdf = zipArchive.CreateEntry(nomeArquivo + ".pdf").Open();
                        entryPdf.Write(arquivoRelatorio, 0, arquivoRelatorio.Length);
                    }
                }
                return memoryStream.ToArray();
            }
        }
    }
}
