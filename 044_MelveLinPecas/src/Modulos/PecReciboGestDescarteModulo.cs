/*
 * Stores and reads discard-management receipts in PEC_RECIBO_GEST_DESCARTE. It lists them, filters
 * them for screens, pages them, exports them to a spreadsheet, creates client and supplier
 * receipts, and updates and deletes them. The three filtered listings share one base query and
 * each appends the same optional filters, so a filter change must be repeated in
 * ObterListaPecReciboGestDescarteCompleto, FiltrarPecReciboGestDescartePaginado and GerarPlanilha.
 * A supplier receipt spreads a requested quantity over pending sale items fetched through
 * PecMovGestDescarteModulo and writes several rows that share one NRO_RECIBO. A client receipt
 * writes a single row with its own number. ID and NRO_RECIBO values come from FuncoesGerais, and
 * most methods accept an optional transaction so callers can group writes.
 */
namespace MelveLin.Pecas.Modulos;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Model;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Excel;
using MelveLin.Utils.Model;

/// <summary>
/// Regras específicas da entidade PEC_RECIBO_GEST_DESCARTE
/// </summary>
public class PecReciboGestDescarteModulo : BaseModulo
{
    /// <summary>
    /// Built on this module's DbContext and used only to fetch the next ID and NRO_RECIBO values
    /// before each insert.
    /// </summary>
    private readonly FuncoesGerais funcoesGerais;
    /// <summary>
    /// Created with its parameterless constructor, so it does not receive the context passed to
    /// this module. Its pending-item query in CriaReciboFornecedorPecReciboGestDescarte is also
    /// called without the caller's transaction.
    /// </summary>
    private readonly PecMovGestDescarteModulo pecMovGestDescarte;
    /// <summary>
    /// Chains to the context constructor with null, leaving the choice of context to BaseModulo.
    /// </summary>
    public PecReciboGestDescarteModulo()
        : this(null)
    {
    }

    public PecReciboGestDescarteModulo(Infra.Interfaces.IMelveLinDbContext dbContext)
        : base(dbContext)
    {
        // Runs after the base constructor, so it gets the DbContext that the base has already set.
        funcoesGerais = new FuncoesGerais(DbContext);
        pecMovGestDescarte = new PecMovGestDescarteModulo();
    }

    #region ObterListaPecReciboGestDescarte

    /// <summary>
    /// Obtém uma lista de registros da tabela 'PEC_RECIBO_GEST_DESCARTE'
    /// </summary>
    /// <param name="transaction"></param>
    /// <returns>Lista de PecReciboGestDescarteModel</returns>
    public List<PecReciboGestDescarteModel> ObterListaPecReciboGestDescarte(System.Data.IDbTransaction transaction = null)
    {
        // Returns every row of the table with no filter. Columns are aliased to the model's
        // property names so the mapper can fill PecReciboGestDescarteModel directly.
        string sql = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						ORDEM Ordem,
						CLIENTE Cliente,
						FORNECEDOR Fornecedor,
						QUANTIDADE_RECIBO QuantidadeRecibo,
						DTA_RECIBO DtaRecibo
					FROM PEC_RECIBO_GEST_DESCARTE";

        // The transaction is optional; when it is null the query runs outside any open
        // transaction.
        return DbContext.ObterLista<PecReciboGestDescarteModel>(sql, transaction: transaction);
    }

    /// <summary>
    /// Builds the shared base query. An inner union yields one row per client receipt line plus one
    /// aggregated row per supplier receipt. The outer select re-applies :Empresa and :Revenda so
    /// that callers can append plain AND clauses against the aliased columns.
    /// </summary>
    private string MontaSqlObterListaPecReciboGestDescarteCompleto()
    {
        // The first branch takes rows with FORNECEDOR null and shows the client name and note
        // details. The second takes rows with FORNECEDOR set, groups them by receipt, supplier,
        // user, group, brand and unit, sums QUANTIDADE_RECIBO, and fills note columns with 0 or
        // empty text and Id with 0. Grupo is absent from the outer column list but stays visible
        // to the appended WHERE clauses. Because supplier rows carry Contato 0, a Contato filter
        // of 5 drops every supplier row.
        StringBuilder sb = new StringBuilder(@"SELECT	Id,
																	NroRecibo,
																	Empresa,
																	Revenda,
																	NumeroNotaFiscal,
																	SerieNotaFiscal,
																	TipoTransacao,
																	Contador,
																Ordem,
																Cliente,
																Fornecedor,
																FornecedorNome,
																QuantidadeRecibo,
																DtaRecibo,
																Usuario,
																UsuarioNome,	
																ClienteNome,
																DesGrupo,
																Marca,
																DesItemEstoque,
																UnidadeMedida,
																Contato
															FROM (
															SELECT
																prgd.ID Id,
																prgd.NRO_RECIBO NroRecibo,
																prgd.EMPRESA Empresa,
																prgd.REVENDA Revenda,
																fmc.CONTATO Contato,
																prgd.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
																prgd.SERIE_NOTA_FISCAL SerieNotaFiscal,
																prgd.TIPO_TRANSACAO TipoTransacao,
																prgd.CONTADOR Contador,
																prgd.ORDEM Ordem,
																prgd.CLIENTE Cliente,
																prgd.FORNECEDOR Fornecedor,
																'' FornecedorNome,
																prgd.QUANTIDADE_RECIBO QuantidadeRecibo,
																prgd.DTA_RECIBO DtaRecibo,
																prgd.Usuario Usuario,
																gu.NOME UsuarioNome,	
																fc.NOME ClienteNome,
															    pg.GRUPO Grupo,
															    pg.DES_GRUPO DesGrupo,
															    pg.MARCA Marca,
																pie.DES_ITEM_ESTOQUE DesItemEstoque,
																pie.UNIDADE_MEDIDA UnidadeMedida
															FROM PEC_RECIBO_GEST_DESCARTE prgd
															INNER JOIN GER_USUARIO gu ON
																gu.USUARIO = prgd.USUARIO
															INNER JOIN FAT_MOVIMENTO_CAPA fmc ON
																					fmc.EMPRESA = prgd.EMPRESA
																AND fmc.REVENDA = prgd.REVENDA
																AND fmc.NUMERO_NOTA_FISCAL = prgd.NUMERO_NOTA_FISCAL
																AND fmc.SERIE_NOTA_FISCAL = prgd.SERIE_NOTA_FISCAL
																AND fmc.CONTADOR = prgd.CONTADOR
															INNER JOIN FAT_MOVIMENTO_ITEM fmi ON
																								fmi.EMPRESA = prgd.EMPRESA
																AND fmi.REVENDA = prgd.REVENDA
																AND fmi.NUMERO_NOTA_FISCAL = prgd.NUMERO_NOTA_FISCAL
																AND fmi.SERIE_NOTA_FISCAL = prgd.SERIE_NOTA_FISCAL
																AND fmi.CONTADOR = prgd.CONTADOR
																AND fmi.ORDEM = prgd.ORDEM
															INNER JOIN PEC_ITEM_ESTOQUE pie ON
																								pie.EMPRESA = fmi.EMPRESA
																AND pie.ITEM_ESTOQUE = fmi.ITEM_ESTOQUE
															INNER JOIN FAT_CLIENTE fc on
																fc.CLIENTE = prgd.CLIENTE
															INNER JOIN PEC_GRUPO pg on pg.GRUPO = pie.GRUPO and pg.EMPRESA = pie.EMPRESA and pg.MARCA = pie.MARCA
															WHERE
																prgd.EMPRESA = :Empresa
																AND prgd.REVENDA = :Revenda
																AND prgd.FORNECEDOR is null
															union all
															 SELECT
																0 Id,
																prgd.NRO_RECIBO NroRecibo,
																prgd.EMPRESA Empresa,
																prgd.REVENDA Revenda,
																0 Contato,
																0 NumeroNotaFiscal,
																'' SerieNotaFiscal,
																'' TipoTransacao,
																0 Contador,
																0 Ordem,
																0 Cliente,
																prgd.FORNECEDOR Fornecedor,
																fc.NOME FornecedorNome,
																SUM(prgd.QUANTIDADE_RECIBO) QuantidadeRecibo,
																prgd.DTA_RECIBO DtaRecibo,
																prgd.Usuario Usuario,
																gu.NOME UsuarioNome,	
																'' ClienteNome,
															    pg.GRUPO Grupo,
															    pg.DES_GRUPO DesGrupo,
															    pg.MARCA Marca,
																'' DesItemEstoque,
																pie.UNIDADE_MEDIDA UnidadeMedida
															FROM PEC_RECIBO_GEST_DESCARTE prgd
															INNER JOIN GER_USUARIO gu ON gu.USUARIO = prgd.USUARIO
															INNER JOIN FAT_MOVIMENTO_CAPA fmc ON fmc.EMPRESA = prgd.EMPRESA
																												 AND fmc.REVENDA = prgd.REVENDA
																												 AND fmc.NUMERO_NOTA_FISCAL = prgd.NUMERO_NOTA_FISCAL
																												 AND fmc.SERIE_NOTA_FISCAL = prgd.SERIE_NOTA_FISCAL
																												 AND fmc.CONTADOR = prgd.CONTADOR
															INNER JOIN FAT_MOVIMENTO_ITEM fmi ON fmi.EMPRESA = prgd.EMPRESA
																									 AND fmi.REVENDA = prgd.REVENDA
																									 AND fmi.NUMERO_NOTA_FISCAL = prgd.NUMERO_NOTA_FISCAL
																									 AND fmi.SERIE_NOTA_FISCAL = prgd.SERIE_NOTA_FISCAL
																									 AND fmi.CONTADOR = prgd.CONTADOR
																									 AND fmi.ORDEM = prgd.ORDEM
															INNER JOIN PEC_ITEM_ESTOQUE pie ON pie.EMPRESA = fmi.EMPRESA
																							   AND pie.ITEM_ESTOQUE = fmi.ITEM_ESTOQUE
															INNER JOIN FAT_CLIENTE fc on fc.CLIENTE = prgd.FORNECEDOR
															INNER JOIN PEC_GRUPO pg on pg.GRUPO = pie.GRUPO and pg.EMPRESA = pie.EMPRESA and pg.MARCA = pie.MARCA
															WHERE prgd.EMPRESA = :Empresa
															  AND prgd.REVENDA = :Revenda	
															  AND prgd.FORNECEDOR is not null
															GROUP BY
																prgd.NRO_RECIBO,
																prgd.EMPRESA,
																prgd.REVENDA,
																prgd.FORNECEDOR,
																prgd.DTA_RECIBO,
																prgd.USUARIO,
																gu.NOME,
																pg.MARCA,
																pg.GRUPO,
																pg.DES_GRUPO,
																pie.UNIDADE_MEDIDA,
																fc.NOME
															) SELECT_RECIBOS
														WHERE Empresa = :Empresa AND Revenda = :Revenda ");
        return sb.ToString();
    }


    /// <summary>
    /// Obtém uma lista de registros da tabela 'PEC_RECIBO_GEST_DESCARTE' para visão dos adicionais.
    /// </summary>
    /// <param name="filtro"> filtro </param>
    /// <returns>Lista de <see cref="PecReciboGestDescarteCompletoModel" /></returns>
    public List<PecReciboGestDescarteCompletoModel> ObterListaPecReciboGestDescarteCompleto(PecReciboGestDescarteFiltroDadosAdicionaisModel filtro, System.Data.IDbTransaction transaction = null)
    {
        // The filters below are appended to the outer WHERE, so they test the aliased columns
        // DtaRecibo, Contato, Grupo, Marca and NroRecibo. Contato, Grupo, Marca and NroRecibo are
        // bound by name from filtro's properties.
        string sql = MontaSqlObterListaPecReciboGestDescarteCompleto();

        // The date range is applied only when both ends are given; with one end missing, no date
        // condition is added at all.
        if (filtro.DtaInicial is not null && filtro.DtaFinal is not null)
        {
            // Both values are non-null inside this block, so the null branches never run. Each
            // date is cut to midnight, and this changes the caller's filter object: a time of
            // 15:30 becomes 00:00.
            filtro.DtaInicial = filtro.DtaInicial is null ? null : filtro.DtaInicial.Value.Date;
            filtro.DtaFinal = filtro.DtaFinal is null ? null : filtro.DtaFinal.Value.Date;
            // The dates are spliced into the text through CNPUtils.PreparaSqlGravaData rather than
            // bound as parameters. Since DtaFinal is now midnight, the BETWEEN matches rows dated
            // that day only when their DtaRecibo is also midnight. Supplier rows written by
            // CriaReciboFornecedorPecReciboGestDescarte use DateTime.Now.Date, so they do.
            sql += @" AND DtaRecibo BETWEEN " + CNPUtils.PreparaSqlGravaData(filtro.DtaInicial) + " AND " + CNPUtils.PreparaSqlGravaData(filtro.DtaFinal);
        }

        if (filtro.Contato.HasValue)
        {
            sql += @" AND Contato = :Contato";
        }

        if (filtro.GrupoPecas.HasValue)
        {
            sql += @" AND Grupo = :GrupoPecas";
        }

        // The Marca condition is guarded by GrupoPecas, so it is added only together with the
        // Grupo condition and binds :MarcaPecas from filtro.
        if (filtro.GrupoPecas.HasValue)
        {
            sql += @" AND Marca = :MarcaPecas";
        }

        if (filtro.NroRecibo.HasValue)
        {
            sql += @" AND NroRecibo = :NroRecibo";
        }
        // filtro is the parameter source for every named placeholder, including :Empresa and
        // :Revenda in the base query.
        return DbContext.ObterLista<PecReciboGestDescarteCompletoModel>(sql, parameters: filtro, transaction: transaction);
    }

    /// <summary>
    /// Filtrar com paginação 'PEC_RECIBO_GEST_DESCARTE'.
    /// </summary>
    /// <param name="request"> filtro paginado</param>
    /// <returns> lista dos dados </returns>
    public SQLPaginacaoResultado<PecReciboGestDescarteCompletoModel> FiltrarPecReciboGestDescartePaginado(SQLPaginacaoRequest<PecReciboGestDescarteFiltroModel, PecReciboGestDescarteFiltroDadosAdicionaisModel> request)
    {
        // Same base query and filters as ObterListaPecReciboGestDescarteCompleto. Here they come
        // from request.DadosAdicionais, and when that is null no optional filter is added.
        string sql = MontaSqlObterListaPecReciboGestDescarteCompleto();

        if (request.DadosAdicionais is not null)
        {
            if (request.DadosAdicionais.DtaInicial is not null && request.DadosAdicionais.DtaFinal is not null)
            {
                // As in the unpaged listing, both dates are truncated to midnight in place on the
                // request before being spliced into the text.
                request.DadosAdicionais.DtaInicial = request.DadosAdicionais.DtaInicial is null ? null : request.DadosAdicionais.DtaInicial.Value.Date;
                request.DadosAdicionais.DtaFinal = request.DadosAdicionais.DtaFinal is null ? null : request.DadosAdicionais.DtaFinal.Value.Date;
                sql += @" AND DtaRecibo BETWEEN " + CNPUtils.PreparaSqlGravaData(request.DadosAdicionais.DtaInicial) + " AND " + CNPUtils.PreparaSqlGravaData(request.DadosAdicionais.DtaFinal);
            }

            if (request.DadosAdicionais.Contato.HasValue)
            {
                sql += @" AND Contato = :Contato";
            }

            if (request.DadosAdicionais.GrupoPecas.HasValue)
            {
                sql += @" AND Grupo = :GrupoPecas";
            }

            if (request.DadosAdicionais.GrupoPecas.HasValue)
            {
                sql += @" AND Marca = :MarcaPecas";
            }

            if (request.DadosAdicionais.NroRecibo.HasValue)
            {
                sql += @" AND NroRecibo = :NroRecibo";
            }
        }
        // Paging is done by SQLPaginacao over the built text, with rows ordered by DtaRecibo,
        // NumeroNotaFiscal and Ordem. Supplier rows have NumeroNotaFiscal and Ordem 0, so on the
        // same date they sort ahead of client rows.
        return new SQLPaginacao().SQLPaginationExecute<PecReciboGestDescarteFiltroModel, PecReciboGestDescarteFiltroDadosAdicionaisModel, PecReciboGestDescarteCompletoModel>(request, sql.ToString(), true, "DtaRecibo, NumeroNotaFiscal, Ordem ");
    }

    /// <summary>
    /// Obtém uma lista de registros da tabela 'PEC_RECIBO_GEST_DESCARTE' para visão dos adicionais, exportada para GerarExcel.
    /// </summary>
    /// <param name="filtro"> filtro </param>
    /// <returns> array de bytes </returns>
    public byte[] ListaPecReciboGestDescarteCompletoGerarExcel(PecReciboGestDescarteFiltroDadosAdicionaisModel filtro)
    {
        // Builds the worksheet description through GerarPlanilha, then hands it to
        // CarregaPlanilhaExcel to produce the file bytes that are returned.
        CarregaPlanilhaExcel planilha = new();

        byte[] retorno = planilha.GerarArquivo(this.GerarPlanilha(filtro), true);

        return retorno;
    }

    /// <summary>
    /// Lays out the sheet: row 1 holds the title, row 2 the period, row 3 the column headers, data
    /// from row 4, and a total two rows below the last data row.
    /// </summary>
    private PlanilhaExcel GerarPlanilha(PecReciboGestDescarteFiltroDadosAdicionaisModel filtro)
    {
        // The filtering repeats ObterListaPecReciboGestDescarteCompleto so that the export shows
        // the same rows as the screen. Like there, the date bounds are cut to midnight in the
        // caller's filter object.
        string sql = MontaSqlObterListaPecReciboGestDescarteCompleto();

        if (filtro.DtaInicial is not null && filtro.DtaFinal is not null)
        {
            filtro.DtaInicial = filtro.DtaInicial is null ? null : filtro.DtaInicial.Value.Date;
            filtro.DtaFinal = filtro.DtaFinal is null ? null : filtro.DtaFinal.Value.Date;
            sql += @" AND DtaRecibo BETWEEN " + CNPUtils.PreparaSqlGravaData(filtro.DtaInicial) + " AND " + CNPUtils.PreparaSqlGravaData(filtro.DtaFinal);
        }

        if (filtro.Contato.HasValue)
        {
            sql += @" AND Contato = :Contato";
        }

        if (filtro.GrupoPecas.HasValue)
        {
            sql += @" AND Grupo = :GrupoPecas";
        }

        if (filtro.GrupoPecas.HasValue)
        {
            sql += @" AND Marca = :MarcaPecas";
        }

        if (filtro.NroRecibo.HasValue)
        {
            sql += @" AND NroRecibo = :NroRecibo";
        }

        // The query runs with no transaction and buffered, so all rows are loaded into the list
        // before the sheet is built.
        List<PecReciboGestDescarteCompletoModel> registros = DbContext.ObterLista<PecReciboGestDescarteCompletoModel>(sql, parameters: filtro, transaction: null, buffered: true);

        List<InformacaoPlanilha> Celulas = new List<InformacaoPlanilha>();
        int linha = 1;

        // The period shown comes from the earliest and latest DtaRecibo among the returned rows,
        // not from the filter dates. With no rows, both dates are null.
        PecReciboGestDescarteCompletoModel firstMenorData = registros?.OrderBy(item => item.DtaRecibo).FirstOrDefault();
        PecReciboGestDescarteCompletoModel firstMaiorData = registros?.OrderByDescending(item => item.DtaRecibo).FirstOrDefault();

        // A null date formats as empty text in the interpolation below, so an empty result prints
        // "Período:  - ".
        DateTime? FirstMenorData = firstMenorData?.DtaRecibo;
        DateTime? FirstMaiorData = firstMaiorData?.DtaRecibo;
        // The title sits in row 1, starting at column 4 and merged across columns 4 to 6.
        Celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.CabecalhoCentro, "Histórico Gestão de Descarte", true,
            new ExcelMergeCellClass() { FirstCol = 4, FirstRow = linha, LastCol = 6, LastRow = linha }));

        // ++linha is evaluated as the row argument before the merge object's initializer reads
        // linha. The row and the merge therefore both use row 2, merged across columns 1 to 4.
        Celulas.Add(new InformacaoPlanilha(++linha, 1, ExcelStyle.Normal, $"Período: {FirstMenorData:dd/MM/yyyy} - {FirstMaiorData:dd/MM/yyyy}", true,
            new ExcelMergeCellClass() { FirstCol = 1, FirstRow = linha, LastCol = 4, LastRow = linha }));

        // Headers go on row 3. The following ++linha starts the data at row 4.
        this.CabecalhoColunas(ref Celulas, ++linha);
        // When registros is null, no data rows and no total row are written, leaving only the
        // title, period and headers.
        if (registros != null)
        {
            this.Linhas(ref Celulas, registros, ++linha);
        }

        PlanilhaModel planilhaModel = new PlanilhaModel("HISTORICO_GESTAO_DESCARTE" + DateTime.Now.ToString("ddMMyyyy"), Celulas);
        return new PlanilhaExcel(ExcelFileExtension.xlsx, planilhaModel);
    }

    /// <summary>
    /// Writes the ten header labels on the given row, one per column. Their order must match the
    /// column numbers used in Linhas.
    /// </summary>
    private void CabecalhoColunas(ref List<InformacaoPlanilha> Celulas, int linha = 1)
    {
        Celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.Cabecalho, "Cliente"));
        Celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.Cabecalho, "Carcaceiro"));
        Celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.Cabecalho, "NumeroNotaFiscal"));
        Celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.Cabecalho, "CodigoRecibo"));
        Celulas.Add(new InformacaoPlanilha(linha, 5, ExcelStyle.Cabecalho, "Grupo"));
        Celulas.Add(new InformacaoPlanilha(linha, 6, ExcelStyle.Cabecalho, "Marca"));
        Celulas.Add(new InformacaoPlanilha(linha, 7, ExcelStyle.Cabecalho, "UN"));
        Celulas.Add(new InformacaoPlanilha(linha, 8, ExcelStyle.Cabecalho, "Quantidade"));
        Celulas.Add(new InformacaoPlanilha(linha, 9, ExcelStyle.Cabecalho, "Usuário"));
        Celulas.Add(new InformacaoPlanilha(linha, 10, ExcelStyle.Cabecalho, "Data Recibo"));
    }

    /// <summary>
    /// Writes one sheet row per record, starting at linhaInicial. Columns 1 to 10 follow the same
    /// order as CabecalhoColunas.
    /// </summary>
    private void Linhas(ref List<InformacaoPlanilha> Celulas, List<PecReciboGestDescarteCompletoModel> linhas, int linhaInicial = 2)
    {
        foreach (PecReciboGestDescarteCompletoModel item in linhas)
        {
            Celulas.Add(new InformacaoPlanilha(linhaInicial, 1, ExcelStyle.Texto, item.ClienteNome, false));
            // Client rows carry an empty FornecedorNome and supplier rows an empty ClienteNome, so
            // exactly one of columns 1 and 2 is filled per line.
            Celulas.Add(new InformacaoPlanilha(linhaInicial, 2, ExcelStyle.Texto, item.FornecedorNome, false));
            Celulas.Add(new InformacaoPlanilha(linhaInicial, 3, ExcelStyle.Texto, item.NumeroNotaFiscal, false));
            Celulas.Add(new InformacaoPlanilha(linhaInicial, 4, ExcelStyle.Texto, item.NroRecibo, false));
            Celulas.Add(new InformacaoPlanilha(linhaInicial, 5, ExcelStyle.Texto, item.DesGrupo, true));
            Celulas.Add(new InformacaoPlanilha(linhaInicial, 6, ExcelStyle.Texto, item.Marca, true));
            Celulas.Add(new InformacaoPlanilha(linhaInicial, 7, ExcelStyle.Texto, item.UnidadeMedida, true));
            Celulas.Add(new InformacaoPlanilha(linhaInicial, 8, ExcelStyle.Texto, item.QuantidadeRecibo, true));
            Celulas.Add(new InformacaoPlanilha(linhaInicial, 9, ExcelStyle.Texto, item.UsuarioNome, true));
            // The receipt date is written with the dd/MM/yyyy pattern instead of a merge or flag
            // argument.
            Celulas.Add(new InformacaoPlanilha(linhaInicial, 10, ExcelStyle.Texto, item.DtaRecibo, "dd/MM/yyyy"));

            // After the loop, linhaInicial points one past the last data row.
            linhaInicial++;
        }

        // The total is placed one row below that, leaving a blank row, and merged over columns 9
        // and 10. With three records on rows 4 to 6, linhaInicial ends at 7 and the total lands on
        // row 8. An empty list still writes a total of 0 on row 5.
        Celulas.Add(new InformacaoPlanilha(linhaInicial + 1, 9, ExcelStyle.Cabecalho, "Quantidade total: " + linhas.Sum(x => x.QuantidadeRecibo), true,
    new ExcelMergeCellClass() { FirstCol = 9, FirstRow = linhaInicial + 1, LastCol = 10, LastRow = linhaInicial + 1 }));
    }
    #endregion

    #region -- ObterRegistroPecReciboGestDescarte
    /// <summary>
    /// Reads a single row by ID, binding :Id from identificadorRegistro's Id property.
    /// </summary>
    public PecReciboGestDescarteModel ObterRegistroPecReciboGestDescarte(PecReciboGestDescarteModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
    {
        string sql = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						ORDEM Ordem,
						CLIENTE Cliente,
						FORNECEDOR Fornecedor,
						QUANTIDADE_RECIBO QuantidadeRecibo,
						DTA_RECIBO DtaRecibo
					FROM PEC_RECIBO_GEST_DESCARTE 
					WHERE 
						ID = :Id";

        return DbContext.Obter<PecReciboGestDescarteModel>(sql, identificadorRegistro, transaction);
    }
    #endregion

    #region CriaRegistroPecReciboGestDescarte

    /// <summary>
    /// Shared by both create methods. The caller must fill Id and NroRecibo, and for supplier rows
    /// DtaInicial and DtaFinal, on the model before executing.
    /// </summary>
    private string MontaSqlCriaRegistroPecReciboGestDescarte()
    {
        StringBuilder sb = new StringBuilder(
        @"INSERT INTO PEC_RECIBO_GEST_DESCARTE (
					ID,
					EMPRESA,
					REVENDA,
					NUMERO_NOTA_FISCAL,
					SERIE_NOTA_FISCAL,
					TIPO_TRANSACAO,
					CONTADOR,
					ORDEM,
					CLIENTE,
					FORNECEDOR,
					DTA_RECIBO,
					QUANTIDADE_RECIBO,
					USUARIO,
					NRO_RECIBO,
					DTA_INICIAL,
					DTA_FINAL)
					VALUES (
					:Id,
					:Empresa,
					:Revenda,
					:NumeroNotaFiscal,
					:SerieNotaFiscal,
					:TipoTransacao,
					:Contador,
					:Ordem,
					:Cliente,
					:Fornecedor,
					:DtaRecibo,
					:QuantidadeRecibo,
					:Usuario,
					:NroRecibo,
					:DtaInicial,
					:DtaFinal)");
        return sb.ToString();
    }

    /// <summary>
    /// Cria registro cliente na tabela 'PEC_RECIBO_GEST_DESCARTE'
    /// </summary>
    /// <param name="registro">Registro a ser criado</param>
    /// <returns>Número cliente do recibo</returns>
    public long CriaReciboClientePecReciboGestDescarte(PecReciboGestDescarteModel registro, System.Data.IDbTransaction transaction = null)
    {
        // ID and NRO_RECIBO are fetched separately, so a client receipt always gets a receipt
        // number of its own rather than sharing one.
        registro.Id = (long)funcoesGerais.BuscaProximoNumero("PEC_RECIBO_GEST_DESCARTE", "ID", PIncremento: 1);
        registro.NroRecibo = (long)funcoesGerais.BuscaProximoNumero("PEC_RECIBO_GEST_DESCARTE", "NRO_RECIBO", PIncremento: 1);

        string sql = MontaSqlCriaRegistroPecReciboGestDescarte();

        // Only when at least one row was inserted is the number read back. Otherwise 0 is returned
        // as the "not created" value.
        if (DbContext.Execute(sql, registro, transaction, true) > 0)
        {
            // registro.Id is a long, so this resolves to the long overload, which reads the
            // receipt through the joined client query and returns its NroRecibo.
            return this.ObterRegistroPecReciboGestDescarte(registro.Id, transaction).NroRecibo;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Cria registro fornecedor na tabela 'PEC_RECIBO_GEST_DESCARTE'
    /// </summary>
    /// <param name="registro">Registro a ser criado</param>
    /// <returns>Número do recibo</returns>
    public long CriaReciboFornecedorPecReciboGestDescarte(PecReciboGestDescarteFornecedorRequestModel registro, System.Data.IDbTransaction transaction = null)
    {
        // Turns a requested supplier quantity into receipt rows. Pending items are consumed oldest
        // first, and each row takes the item's quantity or whatever remains, whichever is smaller.
        string sql = MontaSqlCriaRegistroPecReciboGestDescarte();
        // Running balance still to be assigned. It is decreased after each inserted row.
        double quantidade = registro.QuantidadeRecibo;

        PecReciboGestDescarteModel recibo = new PecReciboGestDescarteModel();
        // The pending-item query takes the receipt's DataInicial and DataFinal as DataEmissao and
        // DataVencimento, plus the group and brand.
        FiltroPecGestDescarteDespachoModel filtro = new FiltroPecGestDescarteDespachoModel()
        {
            Empresa = registro.Empresa,
            Revenda = registro.Revenda,
            DataEmissao = registro.DataInicial,
            DataVencimento = registro.DataFinal,
            GrupoPecas = registro.GrupoPecas,
            MarcaPecas = registro.MarcaPecas
        };

        List<PecGestDescarteDespachoModel> PendentesAtendimento = this.pecMovGestDescarte.ObterListaPecMovGestDescarteCompleto(filtro);
        // Sorts by note date so that the oldest pending items are used first. List.Sort is not
        // stable, so items sharing a date may come in any order.
        PendentesAtendimento.Sort((x, y) => DateTime.Compare(x.DtaDocumentoNF, y.DtaDocumentoNF));

        if (PendentesAtendimento.Any())
        {
            // One receipt number is taken before the loop and stamped on every row written for
            // this supplier receipt. The delete and supplier-receipt queries later rely on that
            // number to treat the rows as one receipt.
            long nroRecibo = funcoesGerais.BuscaProximoNumero("PEC_RECIBO_GEST_DESCARTE", "NRO_RECIBO", PIncremento: 1);

            foreach (PecGestDescarteDespachoModel item in PendentesAtendimento)
            {
                recibo = new PecReciboGestDescarteModel
                {
                    Empresa = item.Empresa,
                    Revenda = item.Revenda,
                    NumeroNotaFiscal = item.NumeroNotaFiscal,
                    SerieNotaFiscal = item.SerieNotaFiscal,
                    TipoTransacao = item.TipoTransacao,
                    Contador = item.Contador,
                    Ordem = item.OrdemItemNf,
                    Cliente = item.Cliente,
                    Fornecedor = registro.Fornecedor,
                    DtaRecibo = DateTime.Now.Date,
                    Usuario = registro.Usuario,
                    NroRecibo = nroRecibo,
                    QuantidadeRecibo = item.Quantidade,
                    DtaInicial = registro.DataInicial,
                    DtaFinal = registro.DataFinal,
                };

                // Each row still needs its own ID, fetched per iteration.
                recibo.Id = (long)funcoesGerais.BuscaProximoNumero("PEC_RECIBO_GEST_DESCARTE", "ID", PIncremento: 1);
                // Caps the last row at the remaining balance. Example: a request of 10 over
                // pending items of 4, 3 and 5 writes 4 (leaving 6), then 3 (leaving 3), then 3
                // instead of 5 (leaving 0).
                if (quantidade < item.Quantidade)
                {
                    recibo.QuantidadeRecibo = quantidade;
                }

                // The affected-row count is not checked here. The balance is reduced by the
                // quantity placed on this row either way.
                DbContext.Execute(sql, recibo, transaction, true);
                quantidade -= recibo.QuantidadeRecibo;

                // The loop ends once less than one unit remains, so a leftover of 0.4 also stops
                // it. If the pending items run out first, the unassigned rest is not written to
                // any row.
                if (quantidade < 1)
                {
                    break;
                }
            }

            // Returns the shared receipt number even when fewer units were placed than requested.
            // It returns 0 only when there were no pending items.
            return nroRecibo;
        }
        else
        {
            return 0;
        }
    }


    #endregion

    #region AlteraRegistroPecReciboGestDescarte
    public string AlteraRegistroPecReciboGestDescarte(PecReciboGestDescarteModel registro, PecReciboGestDescarteBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
    {

        // Overwrites ID and all main columns of the row found by :OriginalId, which allows
        // changing the key itself. NRO_RECIBO, DTA_INICIAL and DTA_FINAL are not in the SET list
        // and keep their stored values.
        string sql = @"UPDATE PEC_RECIBO_GEST_DESCARTE SET 
						ID = :Id,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NUMERO_NOTA_FISCAL = :NumeroNotaFiscal,
						SERIE_NOTA_FISCAL = :SerieNotaFiscal,
						TIPO_TRANSACAO = :TipoTransacao,
						CONTADOR = :Contador,
						ORDEM = :Ordem,
						CLIENTE = :Cliente,
						FORNECEDOR = :Fornecedor,
						QUANTIDADE_RECIBO = :QuantidadeRecibo,
						DTA_RECIBO = :DtaRecibo,
						USUARIO =: Usuario
					WHERE
						ID = :OriginalId";

        try
        {
            // PecReciboGestDescarteUpdateModel is built from both the new values in registro and
            // the identifying record, and serves as the source of all named parameters.
            int rows = DbContext.Execute(sql, new PecReciboGestDescarteUpdateModel(registro, identificadorRegistro), transaction, true);

            if (rows > 0)
            {
                return "Registro atualizado com sucesso";
            }
            else
            {
                return "Nenhum registro foi atualizado";
            }
        }
        catch (Exception ex)
        {
            // Any database error is wrapped in a BeltaroException with status 412, and the full
            // original exception text is appended to the message.
            throw new ExceptionManager.BeltaroException(
            $"Erro ao atualizar registro na tabela 'PEC_RECIBO_GEST_DESCARTE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
        }
    }
    #endregion

    #region ExcluiRegistroPecReciboGestDescarte
    public string ExcluiRegistroPecReciboGestDescarte(long nroRecibo, System.Data.IDbTransaction transaction = null)
    {
        // Deletes by receipt number rather than by ID, so every row of a supplier receipt is
        // removed together.
        string sql = "DELETE FROM PEC_RECIBO_GEST_DESCARTE WHERE NRO_RECIBO = :NroRecibo";

        try
        {
            int rows = DbContext.Execute(sql, new PecReciboGestDescarteModel { NroRecibo = nroRecibo }, transaction, true);
            if (rows > 0)
            {
                // The message reports the affected count: a supplier receipt spread over three
                // notes gives "3 registro(s) excluído(s) com sucesso".
                return rows.ToString() + " registro(s) excluído(s) com sucesso";
            }
            else
            {
                return "Nenhum registro foi excluído.";
            }
        }
        catch (Exception ex)
        {
            // Database errors are rethrown as a BeltaroException carrying status 412 and the
            // original exception text.
            throw new ExceptionManager.BeltaroException(
            "Erro ao excluir registro na tabela 'PEC_RECIBO_GEST_DESCARTE'." + ex.ToString(), null, 412);
        }
    }
    #endregion

    #region --Recibo Cliente
    /// <summary>
    /// Reads one client receipt for printing by its receipt number. It combines the receipt row
    /// with the store's name, address and phone, the client's name and document number, the item,
    /// the group, and the receipt title and text from PEC_PAR_GEST_DESCARTE.
    /// </summary>
    public PecReciboGestDescarteClienteModel ObterRegistroPecReciboGestDescarteCliente(long nroRecibo, System.Data.IDbTransaction transaction = null)
    {
        // The CASE returns CGC when FISJUR is 'J' and otherwise CPF cast to VARCHAR(11). Both
        // person tables are left-joined, so a client with no matching person row yields a null
        // document rather than dropping the receipt. Every other join is inner, so a missing
        // parameter, store or group row returns nothing. The item line is matched by ORDEM in the
        // WHERE clause, which for these inner joins filters the same way as the ON clause.
        string sql = @" SELECT prgd.EMPRESA Empresa,
								prgd.REVENDA Revenda,
								gr.NOME_FANTASIA NomeFantasiaRevenda,
								gr.ENDERECO EnderecoRevenda,
								gr.NRO_ENDERECO NroEnderecoRevenda,
								gr.CIDADE CidadeRevenda,
								revenda.DDD_TELEFONE DDDRevenda,
								revenda.TELEFONE TelefoneRevenda,
								fc.NOME NomeCliente,
                                CASE WHEN FC.FISJUR = 'J' 
                                        THEN FPJ.CGC
		                                ELSE CAST(FPF.CPF AS VARCHAR(11))
	                                END CPFCliente,
								prgd.QUANTIDADE_RECIBO QuantidadeRecibo,
								prgd.NUMERO_NOTA_FISCAL NotaFiscal,
								pie.ITEM_ESTOQUE ItemEstoque,
								pie.DES_ITEM_ESTOQUE DescricaoItem,
								ppgd.RECIBO_CLI_TITULO TituloRecibo,
								ppgd.RECIBO_CLI_TEXTO TextoRecibo,
								pg.DES_GRUPO GrupoPeca,
								prgd.NRO_RECIBO NroRecibo
							FROM
								PEC_RECIBO_GEST_DESCARTE prgd
							INNER JOIN PEC_PAR_GEST_DESCARTE ppgd on
								ppgd.EMPRESA = prgd.EMPRESA
								and ppgd.REVENDA = prgd.REVENDA
							INNER JOIN FAT_MOVIMENTO_ITEM fmi ON
								fmi.EMPRESA = prgd.EMPRESA
								AND fmi.REVENDA = prgd.REVENDA
								AND fmi.NUMERO_NOTA_FISCAL = prgd.NUMERO_NOTA_FISCAL
								AND fmi.SERIE_NOTA_FISCAL = prgd.SERIE_NOTA_FISCAL
								AND fmi.CONTADOR = prgd.CONTADOR
							INNER JOIN PEC_ITEM_ESTOQUE pie on
								pie.EMPRESA = fmi.EMPRESA
								and pie.ITEM_ESTOQUE = fmi.ITEM_ESTOQUE
							INNER JOIN PEC_GRUPO pg on
								pg.EMPRESA = prgd.EMPRESA
								and pg.GRUPO = pie.GRUPO
								and pg.MARCA = pie.MARCA
							INNER JOIN GER_REVENDA gr on
								gr.EMPRESA = prgd.EMPRESA
								and gr.REVENDA = prgd.REVENDA
							INNER JOIN FAT_CLIENTE revenda on
								revenda.CLIENTE = gr.CLIENTE
							INNER JOIN FAT_CLIENTE fc on
								fc.CLIENTE = prgd.CLIENTE
                            LEFT JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE)
					        LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FPJ.CLIENTE = FC.CLIENTE)
							WHERE prgd.NRO_RECIBO = :nroRecibo
								AND fmi.ORDEM = prgd.ORDEM ";

        // The anonymous object's property nroRecibo supplies the :nroRecibo placeholder, so the
        // name must match it.
        return DbContext.Obter<PecReciboGestDescarteClienteModel>(sql, new { nroRecibo }, transaction);

    }

    /// <summary>
    /// Same query as ObterRegistroPecReciboGestDescarteCliente but keyed by row ID.
    /// CriaReciboClientePecReciboGestDescarte uses it to read back the new receipt number, so a new
    /// receipt whose joins find no match cannot be read back here.
    /// </summary>
    public PecReciboGestDescarteClienteModel ObterRegistroPecReciboGestDescarte(long id, System.Data.IDbTransaction transaction = null)
    {
        string sql = @" SELECT prgd.EMPRESA Empresa,
								prgd.REVENDA Revenda,
								gr.NOME_FANTASIA NomeFantasiaRevenda,
								gr.ENDERECO EnderecoRevenda,
								gr.NRO_ENDERECO NroEnderecoRevenda,
								gr.CIDADE CidadeRevenda,
								revenda.DDD_TELEFONE DDDRevenda,
								revenda.TELEFONE TelefoneRevenda,
								fc.NOME NomeCliente,
                                CASE WHEN FC.FISJUR = 'J' 
                                        THEN FPJ.CGC
		                                ELSE CAST(FPF.CPF AS VARCHAR(11))
	                                END CPFCliente,
								prgd.QUANTIDADE_RECIBO QuantidadeRecibo,
								prgd.NUMERO_NOTA_FISCAL NotaFiscal,
								pie.ITEM_ESTOQUE ItemEstoque,
								pie.DES_ITEM_ESTOQUE DescricaoItem,
								ppgd.RECIBO_CLI_TITULO TituloRecibo,
								ppgd.RECIBO_CLI_TEXTO TextoRecibo,
								pg.DES_GRUPO GrupoPeca,
								prgd.NRO_RECIBO NroRecibo
							FROM
								PEC_RECIBO_GEST_DESCARTE prgd
							INNER JOIN PEC_PAR_GEST_DESCARTE ppgd on
								ppgd.EMPRESA = prgd.EMPRESA
								and ppgd.REVENDA = prgd.REVENDA
							INNER JOIN FAT_MOVIMENTO_ITEM fmi ON
								fmi.EMPRESA = prgd.EMPRESA
								AND fmi.REVENDA = prgd.REVENDA
								AND fmi.NUMERO_NOTA_FISCAL = prgd.NUMERO_NOTA_FISCAL
								AND fmi.SERIE_NOTA_FISCAL = prgd.SERIE_NOTA_FISCAL
								AND fmi.CONTADOR = prgd.CONTADOR
							INNER JOIN PEC_ITEM_ESTOQUE pie on
								pie.EMPRESA = fmi.EMPRESA
								and pie.ITEM_ESTOQUE = fmi.ITEM_ESTOQUE
							INNER JOIN PEC_GRUPO pg on
								pg.EMPRESA = prgd.EMPRESA
								and pg.GRUPO = pie.GRUPO
								and pg.MARCA = pie.MARCA
							INNER JOIN GER_REVENDA gr on
								gr.EMPRESA = prgd.EMPRESA
								and gr.REVENDA = prgd.REVENDA
							INNER JOIN FAT_CLIENTE revenda on
								revenda.CLIENTE = gr.CLIENTE
							INNER JOIN FAT_CLIENTE fc on
								fc.CLIENTE = prgd.CLIENTE
                            LEFT JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE)
                            LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FPJ.CLIENTE = FC.CLIENTE)
							WHERE prgd.ID = :id
								AND fmi.ORDEM = prgd.ORDEM";

        return DbContext.Obter<PecReciboGestDescarteClienteModel>(sql, new { id }, transaction);

    }
    #endregion

    #region --Recibo Fornecedor
    /// <summary>
    /// Reads a supplier receipt for printing. Quantities of all rows sharing the receipt number are
    /// summed into one figure, together with the store data, the supplier name, the supplier title
    /// and text, and the period recorded when the receipt was created.
    /// </summary>
    public PecReciboGestDescarteFornecedorModel ObterRegistroPecReciboGestDescarteFornecedor(long nroRecibo, System.Data.IDbTransaction transaction = null)
    {
        // Rows of one receipt fall into one group only while their grouped columns agree. Items
        // from two groups with different DES_GRUPO produce two result rows with separate sums.
        string sql = @" SELECT prgd.EMPRESA Empresa,
							prgd.REVENDA Revenda,
							gr.NOME_FANTASIA NomeFantasiaRevenda,
							gr.ENDERECO EnderecoRevenda,
							gr.NRO_ENDERECO NroEnderecoRevenda,
							gr.CIDADE CidadeRevenda,
							revenda.DDD_TELEFONE DDDRevenda,
							revenda.TELEFONE TelefoneRevenda,							
							SUM(prgd.QUANTIDADE_RECIBO) QuantidadeRecibo,
							ppgd.RECIBO_FORNECEDOR_TITULO TituloRecibo,
							ppgd.RECIBO_FORNECEDOR_TEXTO TextoRecibo,
							pg.DES_GRUPO GrupoPeca,
							prgd.NRO_RECIBO NroRecibo,
							fc.Nome NomeFornecedor,
							prgd.DTA_INICIAL DataInicial,
							prgd.DTA_FINAL DataFinal
						FROM
							PEC_RECIBO_GEST_DESCARTE prgd
						INNER JOIN PEC_PAR_GEST_DESCARTE ppgd on
															ppgd.EMPRESA = prgd.EMPRESA
							and ppgd.REVENDA = prgd.REVENDA
						INNER JOIN FAT_MOVIMENTO_ITEM fmi ON
															fmi.EMPRESA = prgd.EMPRESA
							AND fmi.REVENDA = prgd.REVENDA
							AND fmi.NUMERO_NOTA_FISCAL = prgd.NUMERO_NOTA_FISCAL
							AND fmi.SERIE_NOTA_FISCAL = prgd.SERIE_NOTA_FISCAL
							AND fmi.CONTADOR = prgd.CONTADOR
							AND fmi.ORDEM = prgd.ORDEM
						INNER JOIN PEC_ITEM_ESTOQUE pie on
															pie.EMPRESA = fmi.EMPRESA
							and pie.ITEM_ESTOQUE = fmi.ITEM_ESTOQUE
						INNER JOIN PEC_GRUPO pg on
															pg.EMPRESA = prgd.EMPRESA
							and pg.GRUPO = pie.GRUPO
							and pg.MARCA = pie.MARCA
						INNER JOIN GER_REVENDA gr on
															gr.EMPRESA = prgd.EMPRESA
							and gr.REVENDA = prgd.REVENDA
						INNER JOIN FAT_CLIENTE revenda on
															revenda.CLIENTE = gr.CLIENTE
						INNER JOIN FAT_CLIENTE fc on
															fc.CLIENTE = prgd.FORNECEDOR
						WHERE
							prgd.NRO_RECIBO = :NroRecibo
						GROUP BY
							prgd.EMPRESA,
							prgd.REVENDA,
							gr.NOME_FANTASIA,
							gr.ENDERECO,
							gr.NRO_ENDERECO,
							gr.CIDADE,
							revenda.DDD_TELEFONE,
							revenda.TELEFONE,							
							ppgd.RECIBO_FORNECEDOR_TITULO,
							ppgd.RECIBO_FORNECEDOR_TEXTO,
							pg.DES_GRUPO,
							prgd.NRO_RECIBO,
							fc.Nome,
							prgd.DTA_INICIAL,
							prgd.DTA_FINAL";

        // Binds :NroRecibo from the anonymous object's nroRecibo property.
        return DbContext.Obter<PecReciboGestDescarteFornecedorModel>(sql, new { nroRecibo }, transaction);
    }
    #endregion
}
