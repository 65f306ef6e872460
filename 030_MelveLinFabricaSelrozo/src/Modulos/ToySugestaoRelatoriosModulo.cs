/*
 * Produces a report of one stored suggestion of item quantities and prices for a single supplier,
 * either as an Excel file filled into a stored template or as landscape A4 PDF bytes. Both
 * GeraPlanilhaExcel and GeraRelatorioPdf first store the week period and then call CarregaDados.
 * CarregaDados reads the suggestion header and loads each item with its classification, demand for
 * the suggestion month and the six months before it, and pending quantities. It then sorts the
 * items and, when the summary flag is set, totals values over the branch's items. Reading a header
 * whose status is "G" saves it back as "I", so either report writes to the database. The PDF path
 * passes header data through DadosCabecalho to a nested page-event class that draws the title
 * block, column headings and page number on each page.
 */
using System.Globalization;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.Excel;
using MelveLin.Utils.CNPComponentes;
using System.Data;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.Fabrica.Selrozo.Modulos;

/// <summary>
/// Each instance is tied to the company, branch and suggestion given to the constructor.
/// PeriodoSemanas is the only field changed after construction, once per report call, so two
/// overlapping calls on one instance would share it.
/// </summary>
public class ToySugestaoRelatoriosModulo
{
    /// <summary>
    /// Empresa and Revenda are interpolated into the WHERE clause of every query below, and
    /// Sugestao into those that read one suggestion; all three are ints, so the SQL text only ever
    /// receives numbers from them.
    /// </summary>
    private int Empresa { get; set; }
    private int Revenda { get; set; }
    private int Sugestao { get; set; }
    /// <summary>
    /// When false, CarregaResumo runs no query, and both report writers skip the summary block:
    /// sheet rows 10 to 12 and the PDF RESUMO table.
    /// </summary>
    private bool Resumo { get; set; }
    /// <summary>
    /// Written by GeraPlanilhaExcel and GeraRelatorioPdf before loading. CarregaToyItemSugestao
    /// reads it for the item classification and for the semanaIni to semanaFim window, so it must
    /// be set before that method runs, including when the public CarregaToySugestao is called
    /// directly.
    /// </summary>
    private PeriodoSemanas PeriodoSemanas { get; set; }
    /// <summary>
    /// Database kind, read once in the constructor. In CarregaResumo, "ORACLE" drops the dbo.
    /// prefix and "DB2" selects DOUBLE as the cast type; it is also passed to DataPSql when month
    /// bounds are written into SQL.
    /// </summary>
    private string BancoDados { get; set; }

    /// <summary>
    /// Only stores the keys and flag and reads the database kind; nothing is loaded until one of
    /// the Gera methods is called.
    /// </summary>
    public ToySugestaoRelatoriosModulo(int empresa, int revenda, int sugestao, bool resumo)
    {
        this.Empresa    = empresa;
        this.Revenda    = revenda;
        this.Sugestao   = sugestao;
        this.Resumo     = resumo;

        // Conexao.obj is cleared before Conexao.BancoDados() is read, and the result is kept for
        // the life of the instance rather than read again for each query.
        Conexao.obj = null;
        BancoDados = Conexao.BancoDados();
    }

    /// <summary>
    /// Collects InformacaoPlanilha entries and hands them, with the SugestaoCompra template, to
    /// CarregaPlanilhaExcel.GerarArquivo. The first argument is the sheet row (linha advances per
    /// item) and the second the column. Text cells pass the string with 0, and numeric cells pass
    /// an empty string with the number. Header fields go in rows 2 and 3, month names in row 5, one
    /// row per item from row 6 in columns 1 to 28, and counts, totals and summary in column 31
    /// onward.
    /// </summary>
    public RetornaPlanilhaExcel GeraPlanilhaExcel(PeriodoSemanas periodoSemanas)
    {
        // Must come before CarregaDados, because item classification and lost-popularity counts
        // read this field.
        this.PeriodoSemanas = periodoSemanas;

        var _carregaPlanilhaExcel = new CarregaPlanilhaExcel();
        var _informacoesPlanilha = new List<InformacaoPlanilha>();

        // Items arrive already sorted by the class fields and item code, so sheet rows follow that
        // order.
        ToySugestaoRelatoriosModel _ToySugestaoRelatoriosModel = CarregaDados();

        var _retornaPlanilhaExcel = new RetornaPlanilhaExcel();
        var toyArquivoTemplateModulo = new ToyArquivoTemplateModulo();

        // The suggestion number is an int turned into text and parsed as a double, because numeric
        // cells take a double. The date in column 4 and the generation time in column 28 are both
        // formatted with the current culture.
        _informacoesPlanilha.Add(new InformacaoPlanilha(2, 2, "", double.Parse(_ToySugestaoRelatoriosModel.sugestao.sugestao.ToString())));
        _informacoesPlanilha.Add(new InformacaoPlanilha(2, 4, _ToySugestaoRelatoriosModel.sugestao.dataSugestao.ToShortDateString(), 0));
        _informacoesPlanilha.Add(new InformacaoPlanilha(2, 28, DateTime.Now.ToString(), 0));
        _informacoesPlanilha.Add(new InformacaoPlanilha(3, 2, _ToySugestaoRelatoriosModel.sugestao.nomeFornecedor, 0));
        // Column 31 holds the item count in row 6 and the sum of valorTotal in row 7. AsParallel
        // only changes how the sum is run; with doubles, a different addition order can change the
        // last digits.
        _informacoesPlanilha.Add(new InformacaoPlanilha(6, 31, "", double.Parse(_ToySugestaoRelatoriosModel.itensSugestao.Count.ToString())));
        _informacoesPlanilha.Add(new InformacaoPlanilha(7, 31, "", _ToySugestaoRelatoriosModel.itensSugestao.AsParallel().Sum(x => x.valorTotal)));

        // Rows 10, 11 and 12 hold pendentes, estoque and their sum, with columns 31, 32 and 33 for
        // valorReposicao, valorMedio and valorVenda. For example, pendentes 100 and estoque 250 in
        // valorReposicao give 350 in row 12, column 31.
        if (this.Resumo)
        {
            _informacoesPlanilha.Add(new InformacaoPlanilha(10, 31, "", _ToySugestaoRelatoriosModel.resumo.pendentes.valorReposicao));
            _informacoesPlanilha.Add(new InformacaoPlanilha(10, 32, "", _ToySugestaoRelatoriosModel.resumo.pendentes.valorMedio));
            _informacoesPlanilha.Add(new InformacaoPlanilha(10, 33, "", _ToySugestaoRelatoriosModel.resumo.pendentes.valorVenda));

            _informacoesPlanilha.Add(new InformacaoPlanilha(11, 31, "", _ToySugestaoRelatoriosModel.resumo.estoque.valorReposicao));
            _informacoesPlanilha.Add(new InformacaoPlanilha(11, 32, "", _ToySugestaoRelatoriosModel.resumo.estoque.valorMedio));
            _informacoesPlanilha.Add(new InformacaoPlanilha(11, 33, "", _ToySugestaoRelatoriosModel.resumo.estoque.valorVenda));

            _informacoesPlanilha.Add(new InformacaoPlanilha(12, 31, "", _ToySugestaoRelatoriosModel.resumo.pendentes.valorReposicao + _ToySugestaoRelatoriosModel.resumo.estoque.valorReposicao));
            _informacoesPlanilha.Add(new InformacaoPlanilha(12, 32, "", _ToySugestaoRelatoriosModel.resumo.pendentes.valorMedio + _ToySugestaoRelatoriosModel.resumo.estoque.valorMedio));
            _informacoesPlanilha.Add(new InformacaoPlanilha(12, 33, "", _ToySugestaoRelatoriosModel.resumo.pendentes.valorVenda + _ToySugestaoRelatoriosModel.resumo.estoque.valorVenda));
        }

        // linha is both the sheet row and the first-item marker: the first item lands on row 6,
        // the second on 7, and so on.
        var linha = 6;
        foreach (var item in _ToySugestaoRelatoriosModel.itensSugestao)
        {
            // True only for the first item. Month names are the same for every item because all
            // are computed from the same dataSugestao, so they are written once; with no items,
            // row 5 keeps whatever the template has.
            if (linha.Equals(6))
            {
                // Columns 5 to 10 run oldest to newest: demandas[5] is six months before the
                // suggestion month and demandas[0] is one month before. Column 15 gets the
                // suggestion month itself from VendaMes.
                _informacoesPlanilha.Add(new InformacaoPlanilha(5, 5, item.demandas[5].mes, 0));
                _informacoesPlanilha.Add(new InformacaoPlanilha(5, 6, item.demandas[4].mes, 0));
                _informacoesPlanilha.Add(new InformacaoPlanilha(5, 7, item.demandas[3].mes, 0));
                _informacoesPlanilha.Add(new InformacaoPlanilha(5, 8, item.demandas[2].mes, 0));
                _informacoesPlanilha.Add(new InformacaoPlanilha(5, 9, item.demandas[1].mes, 0));
                _informacoesPlanilha.Add(new InformacaoPlanilha(5, 10, item.demandas[0].mes, 0));
                _informacoesPlanilha.Add(new InformacaoPlanilha(5, 15, item.VendaMes.mes, 0));
            }

            // One sheet row per item. The column order matches the PDF table, except that the
            // sheet keeps classeSubClasse and classeEspecial in separate columns 17 and 18, and
            // puts popularidadePerdida in column 27 ahead of valorTotal in 28.
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 1, item.itemEstoquePub, 0));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 2, item.desItemEstoque, 0));
            // This overload also passes ExcelStyle.TextCenter; it is used for the discount group
            // here and for the special class in column 18.
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.TextCenter, item.grupoDesconto.ToString(), false, null));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 4, "", item.qtdEmbalagem));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 5, "", item.demandas[5].quantidade));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 6, "", item.demandas[4].quantidade));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 7, "", item.demandas[3].quantidade));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 8, "", item.demandas[2].quantidade));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 9, "", item.demandas[1].quantidade));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 10, "", item.demandas[0].quantidade));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 11, "", item.mediaMensal));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 12, "", item.indice));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 13, "", item.estoqueIdeal));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 14, "", item.quantidadePendenteBO));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 15, "", item.VendaMes.quantidade));
            // DateTime.ToString() uses the current culture and includes the time part, so the cell
            // receives text rather than a numeric date.
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 16, item.dtaUltEntrada.ToString(), 0));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 17, item.classeSubClasse, 0));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 18, ExcelStyle.TextCenter, item.classeEspecial, false, null));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 19, "", item.quantidadeDisponivel));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 20, "", item.quantidadePendente));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 21, "", item.quantidadePendenteVOR));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 22, "", item.quantidadePendenteURG));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 23, "", item.quantidadePendenteESP));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 24, "", item.quantidadePendenteBAL));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 25, "", item.quantidade));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 26, "", item.precoUnitario));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 27, "", item.popularidadePerdida));
            _informacoesPlanilha.Add(new InformacaoPlanilha(linha, 28, "", item.valorTotal));
            linha++;
        }

        // The download name and the template lookup both derive from ToyTemplate.SugestaoCompra,
        // so renaming that enum member changes both.
        _retornaPlanilhaExcel.nomeArquivo = ToyTemplate.SugestaoCompra + ".xls";
        // The template is fetched by the enum member's name and the collected entries are applied
        // to it by GerarArquivo; that result becomes arquivoExcel.
        _retornaPlanilhaExcel.arquivoExcel = _carregaPlanilhaExcel.GerarArquivo(toyArquivoTemplateModulo.GetToyArquivoTemplate(ToyTemplate.SugestaoCompra.ToString()), _informacoesPlanilha);

        return _retornaPlanilhaExcel;
    }

    /// <summary>
    /// Shared loader for both report formats: header and items from CarregaToySugestao, then a
    /// fixed sort, then the summary.
    /// </summary>
    private ToySugestaoRelatoriosModel CarregaDados()
    {
        ToySugestaoRelatoriosModel _ToySugestaoRelatoriosModel = CarregaToySugestao();

        if (_ToySugestaoRelatoriosModel.itensSugestao.Count > 0)
        {
            // Six-level sort starting with the class fields, so items of the same class print
            // together. OrderBy and ThenBy are stable, so items tied on every key keep the order
            // the query returned.
            _ToySugestaoRelatoriosModel.itensSugestao = _ToySugestaoRelatoriosModel.itensSugestao.OrderBy(m => m.classeSubClasse).ThenBy(m => m.classeEspecial).ThenBy(m => m.itemEstoquePub).ThenBy(m => m.grupo).ThenBy(m => m.categoria).ThenBy(m => m.codigoInvertido).ToList();
        }

        // Runs whatever the item count; with Resumo false it returns empty pendentes and estoque
        // objects without querying.
        _ToySugestaoRelatoriosModel.resumo = CarregaResumo();

        return _ToySugestaoRelatoriosModel;
    }

    /// <summary>
    /// Reads the suggestion header joined with the supplier name, the supplier's CGC, the user name
    /// and the branch RAZAO_SOCIAL, then loads its items. Only the first result row is used. If no
    /// row matches, sugestao and itensSugestao stay as the new model holds them.
    /// </summary>
    public ToySugestaoRelatoriosModel CarregaToySugestao()
    {
        ToySugestaoRelatoriosModel _ToySugestaoRelatoriosModel = new ToySugestaoRelatoriosModel();

        // These are implicit inner joins. A suggestion whose supplier has no FAT_PESSOA_JURIDICA
        // row, or whose user or branch row is missing, returns no row and is treated as not found.
        DataSet _dataSet = Conexao.GetInstance().GetData($@"select TS.*,FC.NOME as NOME_FORNECEDOR, FPJ.CGC as CGC_FORNECEDOR, GU.NOME as NOME_USUARIO, GR.RAZAO_SOCIAL
                                                                 from TOY_SUGESTAO TS, FAT_CLIENTE FC, FAT_PESSOA_JURIDICA FPJ, GER_USUARIO GU, GER_REVENDA GR
                                                                where TS.EMPRESA = {this.Empresa} and TS.REVENDA = {this.Revenda} and TS.SUGESTAO = {this.Sugestao}
                                                                  and TS.FORNECEDOR = FC.CLIENTE
                                                                  and FPJ.CLIENTE = FC.CLIENTE
                                                                  and TS.USUARIO = GU.USUARIO
                                                                  and TS.EMPRESA = GR.EMPRESA
                                                                  AND TS.REVENDA = GR.REVENDA", null, false);


        if (_dataSet.Tables[0].Rows.Count > 0)
        {
            _ToySugestaoRelatoriosModel.sugestao = new();
            // Every column is read through ToString and parsed back. A NULL gives an empty string,
            // which int.Parse and DateTime.Parse reject with FormatException, so these columns
            // must be filled.
            _ToySugestaoRelatoriosModel.sugestao.empresa = int.Parse(_dataSet.Tables[0].Rows[0]["EMPRESA"].ToString());
            _ToySugestaoRelatoriosModel.sugestao.revenda = int.Parse(_dataSet.Tables[0].Rows[0]["REVENDA"].ToString());
            _ToySugestaoRelatoriosModel.sugestao.sugestao = int.Parse(_dataSet.Tables[0].Rows[0]["SUGESTAO"].ToString());
            _ToySugestaoRelatoriosModel.sugestao.fornecedor = int.Parse(_dataSet.Tables[0].Rows[0]["FORNECEDOR"].ToString());
            _ToySugestaoRelatoriosModel.sugestao.usuario = int.Parse(_dataSet.Tables[0].Rows[0]["USUARIO"].ToString());
            _ToySugestaoRelatoriosModel.sugestao.dataSugestao = DateTime.Parse(_dataSet.Tables[0].Rows[0]["DATA_SUGESTAO"].ToString());
            _ToySugestaoRelatoriosModel.sugestao.status = _dataSet.Tables[0].Rows[0]["STATUS"].ToString();
            _ToySugestaoRelatoriosModel.sugestao.pedido = _dataSet.Tables[0].Rows[0]["PEDIDO"].ToString();
            _ToySugestaoRelatoriosModel.sugestao.nomeFornecedor = _dataSet.Tables[0].Rows[0]["NOME_FORNECEDOR"].ToString();
            _ToySugestaoRelatoriosModel.sugestao.cgcFornecedor = _dataSet.Tables[0].Rows[0]["CGC_FORNECEDOR"].ToString();
            _ToySugestaoRelatoriosModel.sugestao.nomeUsuario = _dataSet.Tables[0].Rows[0]["NOME_USUARIO"].ToString();
            _ToySugestaoRelatoriosModel.sugestao.razaoSocial = _dataSet.Tables[0].Rows[0]["RAZAO_SOCIAL"].ToString();

            // A header in status "G" is switched to "I" both in memory and, through
            // AtualizaToySugestao, in the database, before the items are loaded. Any other status
            // is left alone, so a second report run does not write again.
            if (_ToySugestaoRelatoriosModel.sugestao.status == "G")
            {
                ToySugestaoModulo _toySugestaoModulo = new ToySugestaoModulo(this.Empresa, this.Revenda, this.Sugestao);

                _ToySugestaoRelatoriosModel.sugestao.status = "I";

                _toySugestaoModulo.AtualizaToySugestao(_ToySugestaoRelatoriosModel.sugestao);
            }

            // Items are loaded only when the header exists. dataSugestao anchors the monthly
            // demand window, and fornecedor is passed to the classification calls.
            _ToySugestaoRelatoriosModel.itensSugestao = CarregaToyItemSugestao(_ToySugestaoRelatoriosModel.sugestao.dataSugestao, _ToySugestaoRelatoriosModel.sugestao.fornecedor);
        }

        return _ToySugestaoRelatoriosModel;
    }

    /// <summary>
    /// Builds one ToySugestaoRelatoriosItens per suggestion line. Each line makes three
    /// ToyDemandaSemanaModulo calls, seven monthly demand queries and one pending-parts lookup, so
    /// a suggestion with 50 lines makes 1 + 50 × 7 = 351 GetData calls here, plus the module calls.
    /// </summary>
    public List<ToySugestaoRelatoriosItens> CarregaToyItemSugestao(DateTime dataSugestao, int fornecedor)
    {
        // The inner joins drop lines whose item has no PEC_ITEM_ESTOQUE or PEC_ITEM_REVENDA row.
        // LOTE_COMPRA and the VOR, URG, ESP and BAL quantities are coalesced to 0 so their parses
        // always get a number; the other numeric and date columns must be non-null.
        var _strQuery = $@"select TIS.ITEM_ESTOQUE,
                                   TIS.PRECO_UNITARIO,
                                   TIS.QUANTIDADE,
                                   TIS.QUANTIDADE_SUGERIDA,
                                   TIS.QUANTIDADE_DISPONIVEL,
                                   TIS.QUANTIDADE_PENDENTE,
                                   TIS.QUANTIDADE_PENDENTE_BO,
                                   PIE.ITEM_ESTOQUE_PUB,
                                   PIE.DES_ITEM_ESTOQUE,
                                   coalesce(PIE.LOTE_COMPRA, 0) as LOTE_COMPRA,
                                   PIE.ITEM_DE_FABRICA,
                                   PIE.QTD_EMBALAGEM,
                                   PIE.GRUPO,
                                   PIE.GRUPO_DESCONTO,
                                   PIE.CODIGO_INVERTIDO,
                                   PIE.CATEGORIA,
                                   PIR.DTA_ULT_ENTRADA,
                                   coalesce(TIS.QUANTIDADE_PENDENTE_VOR, 0) QUANTIDADE_PENDENTE_VOR,
                                   coalesce(TIS.QUANTIDADE_PENDENTE_URG, 0) QUANTIDADE_PENDENTE_URG,
                                   coalesce(TIS.QUANTIDADE_PENDENTE_ESP, 0) QUANTIDADE_PENDENTE_ESP,
                                   coalesce(TIS.QUANTIDADE_PENDENTE_BAL, 0) QUANTIDADE_PENDENTE_BAL
                              from TOY_ITEM_SUGESTAO TIS
                              join PEC_ITEM_ESTOQUE PIE on (TIS.EMPRESA = PIE.EMPRESA and TIS.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                              join PEC_ITEM_REVENDA PIR on (TIS.EMPRESA = PIR.EMPRESA and TIS.REVENDA = PIR.REVENDA and TIS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                             where TIS.EMPRESA = {this.Empresa}
                               and TIS.REVENDA = {this.Revenda}
                               and TIS.SUGESTAO = {this.Sugestao}";

        var _dataSet = Conexao.GetInstance().GetData(_strQuery, null, false);

        var listaRetorno = new List<ToySugestaoRelatoriosItens>();

        // Created once and reused for every line. The monthly loop below runs its own queries
        // instead of going through this module.
        var _ToyDemandaSemanaModulo = new ToyDemandaSemanaModulo(this.Empresa, this.Revenda, "", 0, false);
        var _OfiPecaPendenteModulo = new OfiPecaPendenteModulo();

        // There is no ORDER BY, so lines arrive in database order and CarregaDados sorts them
        // afterwards.
        foreach (DataRow item in _dataSet.Tables[0].Rows)
        {
            ToySugestaoRelatoriosItens _ToySugestaoItens = new ();
            // Integer columns go through int.Parse of their text, so a fractional value such as
            // 2.5 would throw. The pending quantities use double.Parse and accept fractions.
            _ToySugestaoItens.itemEstoque = int.Parse(item["ITEM_ESTOQUE"].ToString());
            _ToySugestaoItens.precoUnitario = double.Parse(item["PRECO_UNITARIO"].ToString());
            _ToySugestaoItens.quantidade = int.Parse(item["QUANTIDADE"].ToString());
            _ToySugestaoItens.quantidadeSugerida = int.Parse(item["QUANTIDADE_SUGERIDA"].ToString());
            _ToySugestaoItens.quantidadeDisponivel = int.Parse(item["QUANTIDADE_DISPONIVEL"].ToString());
            _ToySugestaoItens.quantidadePendente = double.Parse(item["QUANTIDADE_PENDENTE"].ToString());
            _ToySugestaoItens.quantidadePendenteVOR = double.Parse(item["QUANTIDADE_PENDENTE_VOR"].ToString());
            _ToySugestaoItens.quantidadePendenteURG = double.Parse(item["QUANTIDADE_PENDENTE_URG"].ToString());
            _ToySugestaoItens.quantidadePendenteESP = double.Parse(item["QUANTIDADE_PENDENTE_ESP"].ToString());
            _ToySugestaoItens.quantidadePendenteBAL = double.Parse(item["QUANTIDADE_PENDENTE_BAL"].ToString());
            _ToySugestaoItens.quantidadePendenteBO = int.Parse(item["QUANTIDADE_PENDENTE_BO"].ToString());
            _ToySugestaoItens.itemEstoquePub = item["ITEM_ESTOQUE_PUB"].ToString();
            _ToySugestaoItens.grupoDesconto = item["GRUPO_DESCONTO"].ToString();
            _ToySugestaoItens.desItemEstoque = item["DES_ITEM_ESTOQUE"].ToString();
            // A package size that is unset, zero or less is shown as 1, so a row never reports an
            // empty package.
            _ToySugestaoItens.qtdEmbalagem = double.TryParse(item["QTD_EMBALAGEM"].ToString(), out var qtdEmbalagem) && qtdEmbalagem > 0 ? qtdEmbalagem : 1;
            _ToySugestaoItens.grupo = int.Parse(item["GRUPO"].ToString());
            _ToySugestaoItens.codigoInvertido = item["CODIGO_INVERTIDO"].ToString();
            _ToySugestaoItens.categoria = int.Parse(item["CATEGORIA"].ToString());
            _ToySugestaoItens.dtaUltEntrada = DateTime.Parse(item["DTA_ULT_ENTRADA"].ToString());
            // A purchase lot of 0 or less becomes 1 only when the trimmed ITEM_DE_FABRICA is "S";
            // other rows keep their value. The coalesce in the query has already turned NULL into
            // 0, so a missing lot on such a row also ends as 1.
            _ToySugestaoItens.loteCompra = int.Parse(item["LOTE_COMPRA"].ToString());
            if (_ToySugestaoItens.loteCompra <= 0 && item["ITEM_DE_FABRICA"].ToString().Trim() == "S")
            {
                _ToySugestaoItens.loteCompra = 1;
            }

            // Classification is computed now for the stored PeriodoSemanas rather than read from
            // the suggestion line, so the class, monthly average and ideal stock reflect the data
            // at report time.
            var itemClasseEstoqueIdealMediaMensal = _ToyDemandaSemanaModulo.RetornaClassificacaoItem((int)_ToySugestaoItens.itemEstoque, PeriodoSemanas, fornecedor, false);

            _ToySugestaoItens.classeEspecial = itemClasseEstoqueIdealMediaMensal.classeEspecial;
            _ToySugestaoItens.classeSubClasse = itemClasseEstoqueIdealMediaMensal.classeSubClasse;
            _ToySugestaoItens.mediaMensal = itemClasseEstoqueIdealMediaMensal.mediaMensal;
            _ToySugestaoItens.estoqueIdeal = itemClasseEstoqueIdealMediaMensal.estoqueIdeal;

            // Only the fourth out value, the lost-popularity count, is kept; the other three are
            // discarded. The window is semanaIni to semanaFim of the same stored period.
            _ToyDemandaSemanaModulo.RetornaQtdesDemanda(this.PeriodoSemanas.semanaIni, this.PeriodoSemanas.semanaFim, int.Parse(item["ITEM_ESTOQUE"].ToString()), out _, out _, out _, out int popularidadePerdida);

            _ToySugestaoItens.popularidadePerdida = popularidadePerdida;

            // Math.Round with two digits uses banker's rounding: 0.125 becomes 0.12 and 0.375
            // becomes 0.38.
            _ToySugestaoItens.indice = Math.Round(_ToyDemandaSemanaModulo.RetornaIndiceEstoqueIdeal(_ToySugestaoItens.itemEstoque, fornecedor, itemClasseEstoqueIdealMediaMensal.classeSubClasse, itemClasseEstoqueIdealMediaMensal.classeEspecial), 2);

            // There are six slots for the months before the suggestion month. The loop runs seven
            // times because pass 0 fills VendaMes instead, so every slot ends up set.
            var mes = 0;
            ToySugestaoRelatoriosDemanda[] demandas = new ToySugestaoRelatoriosDemanda[6];
            // Seven passes, i = 0 to 6, each running one database query for this item.
            for (int i = 0; i < 7; i++)
            {
                // Month i counts back from dataSugestao.PrimeiroDia(), and fimMes is UltimoDia()
                // of that month. For i = 3, inicioMes is three months earlier and the result lands
                // in demandas[2].
                DateTime inicioMes = dataSugestao.PrimeiroDia().AddMonths(-i);
                DateTime fimMes = inicioMes.UltimoDia();

                // Sums, for one item in one month, the 'V' rows of TOY_NOTAS_SISDIA and the fiscal
                // movement lines that pass the status and transaction-type filters. Each branch
                // coalesces to 0, so the outer sum is never NULL. UNION ALL keeps both branch rows
                // even when they are equal: 5 and 5 give 10, whereas UNION would collapse them
                // into one row and give 5.
                _strQuery = $@"select sum(qtdeDemanda) as qtdeDemanda
                             from (select coalesce(SUM(TNS.QTDE), 0) as qtdeDemanda
                                     from TOY_NOTAS_SISDIA TNS
                                    where TNS.EMPRESA = {this.Empresa}
                                      and TNS.REVENDA = {this.Revenda}
                                      and TNS.Data_Hora between {inicioMes.DataPSql(BancoDados)}
                                                            and {fimMes.DataPSql(BancoDados)}
                                      and TNS.VENDA_COMPRA = 'V'
                                      and TNS.ITEM_ESTOQUE = {int.Parse(item["ITEM_ESTOQUE"].ToString())}
                                   union all
                                   select coalesce(SUM(FMI.QUANTIDADE), 0) as qtdeDemanda
                                     from FAT_MOVIMENTO_CAPA FMC 
                                     inner join FAT_MOVIMENTO_ITEM FMI on (FMI.EMPRESA = FMC.EMPRESA
                                                                      and FMI.REVENDA = FMC.REVENDA
                                                                      and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                                      and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                                      and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                                      and FMI.CONTADOR = FMC.CONTADOR)
                                     inner join FAT_TIPO_TRANSACAO FTT on(FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                                     where FMC.EMPRESA = {this.Empresa}
                                       and FMC.REVENDA = {this.Revenda}
                                       and FMC.DTA_ENTRADA_SAIDA between {inicioMes.DataPSql(BancoDados)}
                                                                     and {fimMes.DataPSql(BancoDados)}
                                       and FMC.STATUS = 'F'
                                       and FTT.TIPO = 'S'
                                       and FTT.SUBTIPO_TRANSACAO in ('N', 'I')
                                       and FTT.ATUALIZA_DEMANDA = 'S'
                                       and FMI.ITEM_ESTOQUE = {int.Parse(item["ITEM_ESTOQUE"].ToString())}) A";
                var _dataSetAux = Conexao.GetInstance().GetData(_strQuery, null, false);

                // Pass 0 is the suggestion month and goes to VendaMes; passes 1 to 6 go to
                // demandas[i - 1].
                if (i == 0)
                {
                    _ToySugestaoItens.VendaMes = new();
                    _ToySugestaoItens.VendaMes.ano = inicioMes.Year.ToString();
                    // Month labels are pt-BR abbreviations in upper case, whatever the server
                    // culture; ano keeps the year as text.
                    _ToySugestaoItens.VendaMes.mes = new CultureInfo("pt-BR").DateTimeFormat.GetAbbreviatedMonthName(inicioMes.Month).ToUpper();
                    _ToySugestaoItens.VendaMes.quantidade = double.Parse(_dataSetAux.Tables[0].Rows[0]["qtdeDemanda"].ToString());
                }
                else
                {
                    mes = i - 1;
                    demandas[mes] = new();
                    demandas[mes].ano = inicioMes.Year.ToString();
                    demandas[mes].mes = new CultureInfo("pt-BR").DateTimeFormat.GetAbbreviatedMonthName(inicioMes.Month).ToUpper();
                    demandas[mes].quantidade = double.Parse(_dataSetAux.Tables[0].Rows[0]["qtdeDemanda"].ToString());
                }
            }

            _ToySugestaoItens.demandas = demandas;
            // The line value is the ordered quantity times the unit price, e.g. 3 × 12.50 = 37.50.
            // It feeds both the sheet total and the PDF total.
            _ToySugestaoItens.valorTotal = _ToySugestaoItens.quantidade * _ToySugestaoItens.precoUnitario;

            // Looks up this item's pending-part records with no PEDIDO and no demand created, in
            // either of the two STATUS_PROVIDENCIA, PROVIDENCIA and TIPO_PROVIDENCIA combinations.
            // The conditions are passed to RetornaOfiPecaPendente as separate strings.
            var _ofiPecaPendenteModel = _OfiPecaPendenteModulo.RetornaOfiPecaPendente
            (
                new[]
                {
                   $"EMPRESA = {this.Empresa}",
                   $"REVENDA = {this.Revenda}",
                   $"ITEM_ESTOQUE = {int.Parse(item["ITEM_ESTOQUE"].ToString())}",
                   "((STATUS_PROVIDENCIA = '0' and PROVIDENCIA = 'V' and TIPO_PROVIDENCIA = '1') or (STATUS_PROVIDENCIA = '3' and PROVIDENCIA = 'E' and TIPO_PROVIDENCIA = '5'))",
                   "PEDIDO is null",
                   "coalesce(DEMANDA_CRIADA, 'N') = 'N'"
                }
            ,null);
            // When records exist, their quantities replace the stored QUANTIDADE_PENDENTE_BO; for
            // example, records of 2 and 3 give 5. With none, the value from the suggestion line
            // stays.
            if (_ofiPecaPendenteModel.Length > 0)
            {
                _ToySugestaoItens.quantidadePendenteBO = _ofiPecaPendenteModel.AsParallel().Sum(x => x.quantidade);
            }

            listaRetorno.Add(_ToySugestaoItens);
        }

        return listaRetorno;
    }

    /// <summary>
    /// Totals valorReposicao, valorMedio and valorVenda for pendentes (rows with QTD_PEDIDA &gt; 0)
    /// and estoque (rows with QTD_CONTABIL &gt; 0). Neither query filters by suggestion, so the
    /// figures cover every item of Empresa and Revenda, not only this suggestion's lines.
    /// </summary>
    private ToySugestaoRelatoriosResumo CarregaResumo()
    {
        ToySugestaoRelatoriosResumo _ToySugestaoRelatoriosResumo = new();
        // Both parts are created even when Resumo is false, so readers get objects with default
        // values instead of null.
        _ToySugestaoRelatoriosResumo.pendentes = new();
        _ToySugestaoRelatoriosResumo.estoque = new();

        if (this.Resumo)
        {
            // The per-unit average is VAL_ESTOQUE / QTD_CONTABIL when both are positive, and the
            // CUSTO_REPOS function otherwise: 100 / 4 = 25 per unit × 2 in QTD_PEDIDA = 50. The
            // function is called as dbo.CUSTO_REPOS except on ORACLE, and the CASE result is cast
            // to DOUBLE on DB2 and to NUMERIC(17,2) elsewhere.
            string _strQuery = $@"select SUM(CAST(CASE WHEN (COALESCE(PIR.VAL_ESTOQUE,0)  > 0)
                                                      AND (COALESCE(PIR.QTD_CONTABIL,0) > 0)
                                                     THEN (PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL) * PIR.QTD_PEDIDA
                                                     ELSE coalesce({(BancoDados == "ORACLE" ? "" : "dbo.")}CUSTO_REPOS(PIR.EMPRESA,PIR.REVENDA,PIR.ITEM_ESTOQUE),0) * PIR.QTD_PEDIDA
                                                END AS {(BancoDados == "DB2" ? "DOUBLE" : "NUMERIC(17,2)")})) TOTAL_CUSTO_MEDIO,
                                           SUM(coalesce({(BancoDados == "ORACLE" ? "" : "dbo.")}CUSTO_REPOS(PIR.EMPRESA,PIR.REVENDA,PIR.ITEM_ESTOQUE) * PIR.QTD_PEDIDA,0)) TOTAL_CUSTO_REPOS,
                                           SUM((PIE.PRECO_PUBLICO_ATUAL * PIR.QTD_PEDIDA)) TOTAL_PRECO_PUBLICO_ATUAL
                                      from PEC_ITEM_ESTOQUE PIE 
                                      join PEC_ITEM_REVENDA PIR on (PIE.EMPRESA = PIR.EMPRESA and PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                                     where PIR.EMPRESA = {this.Empresa}
                                       and PIR.REVENDA = {this.Revenda}
                                       and PIR.QTD_PEDIDA > 0";
            // An aggregate with no GROUP BY returns exactly one row, so Rows[0] exists for this
            // query and for the one below.
            DataSet _dataSetPendente = Conexao.GetInstance().GetData(_strQuery, null, false);
            // SUM over no rows gives NULL in SQL. ToString of DBNull is an empty string, which
            // double.Parse does not accept, so a NULL sum is read as 0.
            _ToySugestaoRelatoriosResumo.pendentes.valorReposicao = _dataSetPendente.Tables[0].Rows[0].IsNull("TOTAL_CUSTO_REPOS") ? 0 : double.Parse(_dataSetPendente.Tables[0].Rows[0]["TOTAL_CUSTO_REPOS"].ToString());
            _ToySugestaoRelatoriosResumo.pendentes.valorMedio = _dataSetPendente.Tables[0].Rows[0].IsNull("TOTAL_CUSTO_MEDIO") ? 0 : double.Parse(_dataSetPendente.Tables[0].Rows[0]["TOTAL_CUSTO_MEDIO"].ToString());
            _ToySugestaoRelatoriosResumo.pendentes.valorVenda = _dataSetPendente.Tables[0].Rows[0].IsNull("TOTAL_PRECO_PUBLICO_ATUAL") ? 0 : double.Parse(_dataSetPendente.Tables[0].Rows[0]["TOTAL_PRECO_PUBLICO_ATUAL"].ToString());

            // Computes the same three totals weighted by QTD_CONTABIL. The average uses
            // VAL_ESTOQUE directly, without multiplying by a quantity, and falls back to
            // CUSTO_REPOS × QTD_CONTABIL: with VAL_ESTOQUE 0, CUSTO_REPOS 8 and QTD_CONTABIL 5,
            // the row adds 40.
            _strQuery = $@"select SUM(CAST(CASE WHEN (COALESCE(PIR.VAL_ESTOQUE,0)  > 0)
                                              THEN PIR.VAL_ESTOQUE
                                              ELSE coalesce({(BancoDados == "ORACLE" ? "" : "dbo.")}CUSTO_REPOS(PIR.EMPRESA,PIR.REVENDA,PIR.ITEM_ESTOQUE),0) * PIR.QTD_CONTABIL
                                    END AS {(BancoDados == "DB2" ? "DOUBLE" : "NUMERIC(17,2)")})) TOTAL_CUSTO_MEDIO,
                                SUM(coalesce({(BancoDados == "ORACLE" ? "" : "dbo.")}CUSTO_REPOS(PIR.EMPRESA,PIR.REVENDA,PIR.ITEM_ESTOQUE) * PIR.QTD_CONTABIL,0)) TOTAL_CUSTO_REPOS,
                                SUM((PIE.PRECO_PUBLICO_ATUAL * PIR.QTD_CONTABIL)) TOTAL_PRECO_PUBLICO_ATUAL
                           from PEC_ITEM_ESTOQUE PIE 
                           join PEC_ITEM_REVENDA PIR on (PIE.EMPRESA = PIR.EMPRESA and PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                          where PIR.EMPRESA = {this.Empresa}
                            and PIR.REVENDA = {this.Revenda}
                            and PIR.QTD_CONTABIL > 0";
            DataSet _dataSetEstoque = Conexao.GetInstance().GetData(_strQuery, null, false);
            _ToySugestaoRelatoriosResumo.estoque.valorReposicao = double.Parse(_dataSetEstoque.Tables[0].Rows[0]["TOTAL_CUSTO_REPOS"].ToString());
            _ToySugestaoRelatoriosResumo.estoque.valorMedio = double.Parse(_dataSetEstoque.Tables[0].Rows[0]["TOTAL_CUSTO_MEDIO"].ToString());
            _ToySugestaoRelatoriosResumo.estoque.valorVenda = double.Parse(_dataSetEstoque.Tables[0].Rows[0]["TOTAL_PRECO_PUBLICO_ATUAL"].ToString());
        }

        return _ToySugestaoRelatoriosResumo;
    }

    /// <summary>
    /// Builds the PDF in memory and returns its bytes. This method writes the body rows.
    /// ToySugestaoRelatoriosITextEvents draws the header block, column headings and page number at
    /// the end of each page, using the DadosCabecalho built here.
    /// </summary>
    public byte[] GeraRelatorioPdf(PeriodoSemanas periodoSemanas)
    {
        // Used only to get the Concessionaria name for the page header.
        DadosRevendaModulo dadosRevendaModulo = new DadosRevendaModulo();

        // Same precondition as the Excel path: the period must be stored before CarregaDados runs.
        this.PeriodoSemanas = periodoSemanas;

        ToySugestaoRelatoriosModel _ToySugestaoRelatoriosModel = CarregaDados();

        // The month headers come from the first item; with no items they are empty.
        var primeiroItem = _ToySugestaoRelatoriosModel.itensSugestao.FirstOrDefault();

        // Fornecedor turns the supplier CGC into a number and formats it as 00.000.000/0000-00,
        // restoring leading zeros: a value of 1 prints as 00.000.000/0000-01. The CGC text must
        // hold digits only, or Convert.ToUInt64 throws. Mes1 to Mes6 take demandas[5] down to
        // demandas[0], oldest first, like sheet columns 5 to 10.
        DadosCabecalho dadosCabecalho = new()
        {
            Concessionaria = dadosRevendaModulo.Get(_ToySugestaoRelatoriosModel.sugestao.empresa, _ToySugestaoRelatoriosModel.sugestao.revenda).Concessionaria,
            RazaoSocial = _ToySugestaoRelatoriosModel.sugestao.razaoSocial,
            Fornecedor = Convert.ToUInt64(_ToySugestaoRelatoriosModel.sugestao.cgcFornecedor).ToString(@"00\.000\.000\/0000\-00") + " - " + _ToySugestaoRelatoriosModel.sugestao.nomeFornecedor,
            NumeroSugestao = _ToySugestaoRelatoriosModel.sugestao.sugestao,
            Mes1 = primeiroItem?.demandas[5].mes ?? string.Empty,
            Mes2 = primeiroItem?.demandas[4].mes ?? string.Empty,
            Mes3 = primeiroItem?.demandas[3].mes ?? string.Empty,
            Mes4 = primeiroItem?.demandas[2].mes ?? string.Empty,
            Mes5 = primeiroItem?.demandas[1].mes ?? string.Empty,
            Mes6 = primeiroItem?.demandas[0].mes ?? string.Empty,
            MesAnterior = primeiroItem?.VendaMes.mes ?? string.Empty,
        };

        // Landscape A4 with 10 pt side margins, a 130 pt top margin and a 40 pt bottom margin. The
        // top margin reserves the area where the page event draws the header and headings, so body
        // rows start below them.
        using (var ms = new MemoryStream())
        using (var doc = new Document(PageSize.A4.Rotate(), 10, 10, 130, 40))
        {
            try
            {
                var evt = new ToySugestaoRelatoriosITextEvents(dadosCabecalho);

                PdfWriter writer = PdfWriter.GetInstance(doc, ms);
                // Assigned before doc.Open, because opening fires OnOpenDocument, which creates
                // the font, canvas and template that OnEndPage relies on.
                writer.PageEvent = evt;

                doc.Open();

                // One column per item field. Landscape A4 is 842 pt wide, and 842 − 10 − 10 = 822
                // pt gives the locked total width.
                var tabelaItens = new PdfPTable(26);
                tabelaItens.HorizontalAlignment = Element.ALIGN_LEFT;
                tabelaItens.TotalWidth = 822f;
                tabelaItens.LockedWidth = true;

                // Summary table, added only when Resumo is set. With no SetWidths call, its 12
                // columns share 822 pt equally, 68.5 pt each.
                var tabelaSomatorioValores = new PdfPTable(12);
                tabelaSomatorioValores.HorizontalAlignment = Element.ALIGN_LEFT;
                tabelaSomatorioValores.TotalWidth = 822f;
                tabelaSomatorioValores.LockedWidth = true;

                // Relative widths summing to 520, scaled to 822 pt: the 40 for the item code
                // becomes about 63.2 pt and each 15 about 23.7 pt. OnEndPage uses an identical
                // array so that headings sit over their values; change both together.
                float[] widthsItens = new float[] { 40f, 50f, 15f, 15f, 15f, 15f, 15f, 15f, 15f, 15f,20f, 20f, 20f, 20f, 15f, 20f, 15f, 20f, 15f, 15f, 15f, 15f, 15f, 25f, 30f, 30f };

                tabelaItens.SetWidths(widthsItens);

                // 7 pt for item rows, 8 pt for summary labels and values, and 10 pt for the RESUMO
                // title.
                iTextSharp.text.Font bodyFont = new iTextSharp.text.Font();
                bodyFont.Size = 7;

                iTextSharp.text.Font bodyFontHeader = new iTextSharp.text.Font();
                bodyFontHeader.Size = 8;

                iTextSharp.text.Font bodyFontFooter = new iTextSharp.text.Font();
                bodyFontFooter.Size = 10;

                // One-column blank cell used to fill unused columns. A PdfPTable row is only
                // rendered once all its columns are filled, so each row below adds fillers until
                // the column spans add up to the table's column count.
                var pularLinha = new PdfPCell(new Phrase(new Paragraph())) { Border = 0, FixedHeight = 15f };
                // 5 pt filler placed around the separator rules in the summary.
                var pularLinhaReduzido = new PdfPCell(new Phrase(new Paragraph())) { Border = 0, FixedHeight = 5f };
                // Full-width row whose content is a horizontal line. Border = 1 is the top edge,
                // so the cell outline adds a line above it as well.
                var pularLinhaComLinha = new PdfPCell(new Phrase(new Paragraph(new iTextSharp.text.Chunk(new iTextSharp.text.pdf.draw.LineSeparator(0.0F, 100.0F, BaseColor.BLACK, 1, 6)))))
                {
                    Border = 1,
                    Colspan = 26,
                    FixedHeight = 5f
                };
                // Same rule spanning 8 columns, for the 12-column summary, with two 5 pt fillers
                // on each side: 2 + 8 + 2 = 12.
                var pularLinhaComLinha2 = new PdfPCell(new Phrase(new Paragraph(new iTextSharp.text.Chunk(new iTextSharp.text.pdf.draw.LineSeparator(0.0F, 100.0F, BaseColor.BLACK, 1, 6)))))
                {
                    Border = 1,
                    Colspan = 8,
                    FixedHeight = 5f
                };
                // Blank full-width row; two of them are added after the total line.
                var finalRelatorio = new PdfPCell(new Phrase(new Paragraph())) { Border = 0, Colspan = 26, FixedHeight = 15f };

                // Each item adds 26 cells, exactly one row, plus a second full row when it has
                // lost popularity.
                foreach (var item in _ToySugestaoRelatoriosModel.itensSugestao)
                {
                    // The item code is cut to at most 22 characters and the description to 14. A
                    // 20-character description shows its first 14 characters; a code of exactly 22
                    // is kept whole.
                    var itemEstoque = new PdfPCell(new Phrase(item.itemEstoquePub.Length < 22 ? item.itemEstoquePub : item.itemEstoquePub.Substring(0, 22), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f };
                    var desItemEstoque = new PdfPCell(new Phrase(item.desItemEstoque.Length < 14 ? item.desItemEstoque : item.desItemEstoque.Substring(0, 14), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f };
                    var grupoDesconto = new PdfPCell(new Phrase(item.grupoDesconto.ToString(), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f };
                    // Quantities use plain ToString in the current culture; only indice, the unit
                    // price and the total use the "N" format.
                    var embalagem = new PdfPCell(new Phrase(item.qtdEmbalagem.ToString(), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var qtde1 = new PdfPCell(new Phrase(item.demandas[5].quantidade.ToString(), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var qtde2 = new PdfPCell(new Phrase(item.demandas[4].quantidade.ToString(), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var qtde3 = new PdfPCell(new Phrase(item.demandas[3].quantidade.ToString(), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var qtde4 = new PdfPCell(new Phrase(item.demandas[2].quantidade.ToString(), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var qtde5 = new PdfPCell(new Phrase(item.demandas[1].quantidade.ToString(), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var qtde6 = new PdfPCell(new Phrase(item.demandas[0].quantidade.ToString(), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var icc = new PdfPCell(new Phrase(item.mediaMensal.ToString(), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    // "N" adds group separators and the culture's default decimal places: 1234.5
                    // becomes 1,234.50 in an English culture and 1.234,50 in pt-BR.
                    var indice = new PdfPCell(new Phrase(item.indice.ToString("N"), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var estoqueIdeal = new PdfPCell(new Phrase(item.estoqueIdeal.ToString(), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var pedPendBO = new PdfPCell(new Phrase(item.quantidadePendenteBO.ToString(), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var qtdeVenda = new PdfPCell(new Phrase(item.VendaMes.quantidade.ToString(), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    // Last entry date, shown as the unpadded month, a slash and the last two
                    // digits of the year; Substring(2, 2) needs a year of at least four digits.
                    var ultimaCompra = new PdfPCell(new Phrase($"{item.dtaUltEntrada.Month}/{item.dtaUltEntrada.Year.ToString().Substring(2, 2)}", bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f };
                    // Subclass, then "/" and the special class only when the trimmed special class
                    // is non-empty: "A" with "" gives "A", and "A" with "X" gives "A/X".
                    var iccSubclasse = new PdfPCell(new Phrase(item.classeSubClasse.Trim() + (item.classeEspecial.Trim().Length > 0 ? "/" + item.classeEspecial.Trim() : ""), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f };
                    var qtdeDisp = new PdfPCell(new Phrase(item.quantidadeDisponivel.ToString(), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var qtdePend = new PdfPCell(new Phrase(item.quantidadePendente.ToString(), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var qtdePendVOR = new PdfPCell(new Phrase(item.quantidadePendenteVOR.ToString(), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var qtdePendURG = new PdfPCell(new Phrase(item.quantidadePendenteURG.ToString(), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var qtdePendESP = new PdfPCell(new Phrase(item.quantidadePendenteESP.ToString(), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var qtdePendBAL = new PdfPCell(new Phrase(item.quantidadePendenteBAL.ToString(), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var qtds = new PdfPCell(new Phrase(item.quantidade.ToString(), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var precoUnitario = new PdfPCell(new Phrase(item.precoUnitario.ToString("N"), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var valorTotal = new PdfPCell(new Phrase(item.valorTotal.ToString("N"), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };

                    // The order of these calls fixes the columns and must match the second heading
                    // row in OnEndPage: code, description, discount group, package, six months
                    // oldest first, then the computed and pending figures, quantity, unit price
                    // and total.
                    tabelaItens.AddCell(itemEstoque);
                    tabelaItens.AddCell(desItemEstoque);
                    tabelaItens.AddCell(grupoDesconto);
                    tabelaItens.AddCell(embalagem);
                    tabelaItens.AddCell(qtde1);
                    tabelaItens.AddCell(qtde2);
                    tabelaItens.AddCell(qtde3);
                    tabelaItens.AddCell(qtde4);
                    tabelaItens.AddCell(qtde5);
                    tabelaItens.AddCell(qtde6);
                    tabelaItens.AddCell(icc);
                    tabelaItens.AddCell(indice);
                    tabelaItens.AddCell(estoqueIdeal);
                    tabelaItens.AddCell(pedPendBO);
                    tabelaItens.AddCell(qtdeVenda);
                    tabelaItens.AddCell(ultimaCompra);
                    tabelaItens.AddCell(iccSubclasse);
                    tabelaItens.AddCell(qtdeDisp);
                    tabelaItens.AddCell(qtdePend);
                    tabelaItens.AddCell(qtdePendVOR);
                    tabelaItens.AddCell(qtdePendURG);
                    tabelaItens.AddCell(qtdePendESP);
                    tabelaItens.AddCell(qtdePendBAL);
                    tabelaItens.AddCell(qtds);
                    tabelaItens.AddCell(precoUnitario);
                    tabelaItens.AddCell(valorTotal);

                    // The PDF shows lost popularity on an extra row under the item, where the
                    // sheet uses column 27.
                    if (item.popularidadePerdida > 0)
                    {
                        var totalVendasPerdidas = new PdfPCell(new Phrase("Total de Vendas Perdidas 24 Semanas:   " + item.popularidadePerdida.ToString(), bodyFont)) { Border = 0, Colspan = 10, FixedHeight = 15f };

                        // 4 fillers + the 10-column text + 12 fillers = 26, so the text sits under
                        // columns 5 to 14 and the row is complete.
                        tabelaItens.AddCell(pularLinha);
                        tabelaItens.AddCell(pularLinha);
                        tabelaItens.AddCell(pularLinha);
                        tabelaItens.AddCell(pularLinha);
                        tabelaItens.AddCell(totalVendasPerdidas);
                        tabelaItens.AddCell(pularLinha);
                        tabelaItens.AddCell(pularLinha);
                        tabelaItens.AddCell(pularLinha);
                        tabelaItens.AddCell(pularLinha);
                        tabelaItens.AddCell(pularLinha);
                        tabelaItens.AddCell(pularLinha);
                        tabelaItens.AddCell(pularLinha);
                        tabelaItens.AddCell(pularLinha);
                        tabelaItens.AddCell(pularLinha);
                        tabelaItens.AddCell(pularLinha);
                        tabelaItens.AddCell(pularLinha);
                        tabelaItens.AddCell(pularLinha);
                    }
                }

                // Separator rule across the full width after the last item row.
                tabelaItens.AddCell(pularLinhaComLinha);

                // Item count, e.g. "3  Itens selecionados"; with no items it reads 0.
                var quantidadeTotal = new PdfPCell(new Phrase($"{_ToySugestaoRelatoriosModel.itensSugestao.Count}  Itens selecionados", bodyFont)) { Border = 0, Colspan = 2, FixedHeight = 15f };
                var totalGeral = new PdfPCell(new Phrase($"TOTAL GERAL ==>", bodyFont)) { Border = 0, Colspan = 3, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                // Sum of every valorTotal, formatted like the per-item totals.
                var TotalValor = new PdfPCell(new Phrase(_ToySugestaoRelatoriosModel.itensSugestao.AsParallel().Sum(x => x.valorTotal).ToString("N"), bodyFont)) { Border = 0, Colspan = 1, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };

                // 2 + 20 fillers + 3 + 1 = 26: the TOTAL GERAL label takes columns 23 to 25 and
                // the amount takes column 26, under the line totals.
                tabelaItens.AddCell(quantidadeTotal);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(pularLinha);
                tabelaItens.AddCell(totalGeral);
                tabelaItens.AddCell(TotalValor);
                tabelaItens.AddCell(finalRelatorio);
                tabelaItens.AddCell(finalRelatorio);

                // Added once. iText splits the table across pages as needed, and each finished
                // page fires OnEndPage, which draws the header on it.
                doc.Add(tabelaItens);

                // Optional summary from CarregaResumo, laid out in 12 equal columns with labels in
                // columns 3–4 and values in 5–6, 7–8 and 9–10.
                if (this.Resumo)
                {
                    //Adiciona Conteúdo
                    var resumo = new PdfPCell(new Phrase($"R E S U M O", bodyFontFooter)) { Border = 0, Colspan = 8, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_CENTER };

                    // Title row: 2 fillers + the 8-column RESUMO + 2 fillers = 12, centred over
                    // columns 3 to 10. The next five cells form the rule row.
                    tabelaSomatorioValores.AddCell(pularLinha);
                    tabelaSomatorioValores.AddCell(pularLinha);
                    tabelaSomatorioValores.AddCell(resumo);
                    tabelaSomatorioValores.AddCell(pularLinha);
                    tabelaSomatorioValores.AddCell(pularLinha);
                    tabelaSomatorioValores.AddCell(pularLinhaReduzido);
                    tabelaSomatorioValores.AddCell(pularLinhaReduzido);
                    tabelaSomatorioValores.AddCell(pularLinhaComLinha2);
                    tabelaSomatorioValores.AddCell(pularLinhaReduzido);
                    tabelaSomatorioValores.AddCell(pularLinhaReduzido);

                    var valorReposicao = new PdfPCell(new Phrase("Valor Reposição", bodyFontHeader)) { Border = 0, Colspan = 2, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var valorMedio = new PdfPCell(new Phrase("Valor Médio", bodyFontHeader)) { Border = 0, Colspan = 2, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var valorVenda = new PdfPCell(new Phrase("Valor Venda", bodyFontHeader)) { Border = 0, Colspan = 2, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };

                    // Heading row: 4 fillers push the three 2-column headings to columns 5 to 10.
                    // This matches the value cells below, which start after 2 fillers and the
                    // 2-column label.
                    tabelaSomatorioValores.AddCell(pularLinha);
                    tabelaSomatorioValores.AddCell(pularLinha);
                    tabelaSomatorioValores.AddCell(pularLinha);
                    tabelaSomatorioValores.AddCell(pularLinha);
                    tabelaSomatorioValores.AddCell(valorReposicao);
                    tabelaSomatorioValores.AddCell(valorMedio);
                    tabelaSomatorioValores.AddCell(valorVenda);
                    tabelaSomatorioValores.AddCell(pularLinha);
                    tabelaSomatorioValores.AddCell(pularLinha);

                    // Values for resumo.pendentes, the QTD_PEDIDA > 0 totals.
                    var totalPendentes = new PdfPCell(new Phrase("Total Pendentes:", bodyFontHeader)) { Border = 0, Colspan = 2, FixedHeight = 15f };
                    var Reposicaopendente = new PdfPCell(new Phrase(_ToySugestaoRelatoriosModel.resumo.pendentes.valorReposicao.ToString("N"), bodyFontHeader)) { Border = 0, Colspan = 2, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var MedioPendente = new PdfPCell(new Phrase(_ToySugestaoRelatoriosModel.resumo.pendentes.valorMedio.ToString("N"), bodyFontHeader)) { Border = 0, Colspan = 2, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var VendaPendente = new PdfPCell(new Phrase(_ToySugestaoRelatoriosModel.resumo.pendentes.valorVenda.ToString("N"), bodyFontHeader)) { Border = 0, Colspan = 2, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };

                    // 2 fillers + the 2-column label + three 2-column values + 2 fillers = 12.
                    tabelaSomatorioValores.AddCell(pularLinha);
                    tabelaSomatorioValores.AddCell(pularLinha);
                    tabelaSomatorioValores.AddCell(totalPendentes);
                    tabelaSomatorioValores.AddCell(Reposicaopendente);
                    tabelaSomatorioValores.AddCell(MedioPendente);
                    tabelaSomatorioValores.AddCell(VendaPendente);
                    tabelaSomatorioValores.AddCell(pularLinha);
                    tabelaSomatorioValores.AddCell(pularLinha);

                    // Values for resumo.estoque, the QTD_CONTABIL > 0 totals.
                    var totalEstoque = new PdfPCell(new Phrase("Total Estoque:", bodyFontHeader)) { Border = 0, Colspan = 2, FixedHeight = 15f };
                    var Reposicaoestoque = new PdfPCell(new Phrase(_ToySugestaoRelatoriosModel.resumo.estoque.valorReposicao.ToString("N"), bodyFontHeader)) { Border = 0, Colspan = 2, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var Medioestoque = new PdfPCell(new Phrase(_ToySugestaoRelatoriosModel.resumo.estoque.valorMedio.ToString("N"), bodyFontHeader)) { Border = 0, Colspan = 2, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var VendaEstoque = new PdfPCell(new Phrase(_ToySugestaoRelatoriosModel.resumo.estoque.valorVenda.ToString("N"), bodyFontHeader)) { Border = 0, Colspan = 2, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };

                    tabelaSomatorioValores.AddCell(pularLinha);
                    tabelaSomatorioValores.AddCell(pularLinha);
                    tabelaSomatorioValores.AddCell(totalEstoque);
                    tabelaSomatorioValores.AddCell(Reposicaoestoque);
                    tabelaSomatorioValores.AddCell(Medioestoque);
                    tabelaSomatorioValores.AddCell(VendaEstoque);
                    tabelaSomatorioValores.AddCell(pularLinha);
                    tabelaSomatorioValores.AddCell(pularLinha);
                    tabelaSomatorioValores.AddCell(pularLinhaReduzido);
                    tabelaSomatorioValores.AddCell(pularLinhaReduzido);
                    tabelaSomatorioValores.AddCell(pularLinhaComLinha2);
                    tabelaSomatorioValores.AddCell(pularLinhaReduzido);
                    tabelaSomatorioValores.AddCell(pularLinhaReduzido);

                    // Grand totals add pendentes and estoque per column, e.g. 100.00 + 250.00 =
                    // 350.00, the same sums as sheet row 12.
                    var totalGeralSomatorioValores = new PdfPCell(new Phrase("Total Geral:", bodyFontHeader)) { Border = 0, Colspan = 2, FixedHeight = 15f };
                    var Reposicaogeral = new PdfPCell(new Phrase((_ToySugestaoRelatoriosModel.resumo.pendentes.valorReposicao + _ToySugestaoRelatoriosModel.resumo.estoque.valorReposicao).ToString("N"), bodyFontHeader)) { Border = 0, Colspan = 2, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var Medioequeral = new PdfPCell(new Phrase((_ToySugestaoRelatoriosModel.resumo.pendentes.valorMedio + _ToySugestaoRelatoriosModel.resumo.estoque.valorMedio).ToString("N"), bodyFontHeader)) { Border = 0, Colspan = 2, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };
                    var VendaEstoqueGeral = new PdfPCell(new Phrase((_ToySugestaoRelatoriosModel.resumo.pendentes.valorVenda + _ToySugestaoRelatoriosModel.resumo.estoque.valorVenda).ToString("N"), bodyFontHeader)) { Border = 0, Colspan = 2, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT };

                    tabelaSomatorioValores.AddCell(pularLinha);
                    tabelaSomatorioValores.AddCell(pularLinha);
                    tabelaSomatorioValores.AddCell(totalGeralSomatorioValores);
                    tabelaSomatorioValores.AddCell(Reposicaogeral);
                    tabelaSomatorioValores.AddCell(Medioequeral);
                    tabelaSomatorioValores.AddCell(VendaEstoqueGeral);
                    tabelaSomatorioValores.AddCell(pularLinha);
                    tabelaSomatorioValores.AddCell(pularLinha);

                    // Added after the item table, so the summary starts below the totals.
                    doc.Add(tabelaSomatorioValores);
                }

                // Close finishes the last page, which fires OnEndPage once more, and flushes the
                // PDF into ms; it must come before ms.ToArray.
                doc.Close();

                // MemoryStream.ToArray still returns the content after the writer has closed the
                // stream.
                return ms.ToArray();
            }
            catch (Exception ex)
            {
                // Any failure reaches the caller as a plain Exception carrying only the original
                // message.
                throw new Exception(ex.Message);
            }
        }
    }

    /// <summary>
    /// Page event that holds the header data for the whole document. It adds only fixed-position
    /// content on each page and never touches the body flow.
    /// </summary>
    private class ToySugestaoRelatoriosITextEvents : PdfPageEventHelper
    {
        // This is the contentbyte object of the writer
        PdfContentByte cb;
        /// <summary>
        /// 50 × 50 template created in OnOpenDocument and placed right after the page number on
        /// each page.
        /// </summary>
        PdfTemplate footerTemplate;

        // this is the BaseFont we are going to use for the header / footer
        BaseFont bf;

        /// <summary>
        /// Set once by the constructor and read on every page, so all pages show the same supplier,
        /// suggestion number and month labels.
        /// </summary>
        public ToySugestaoRelatoriosModulo.DadosCabecalho dadosCabecalho;

        public ToySugestaoRelatoriosITextEvents(ToySugestaoRelatoriosModulo.DadosCabecalho dadosCabecalho)
        {
            this.dadosCabecalho = dadosCabecalho;
        }

        /// <summary>
        /// Called by iText from doc.Open, before any page ends. The bf, cb and footerTemplate set
        /// here are used by every OnEndPage call.
        /// </summary>
        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            try
            {
                // Helvetica with the CP1252 encoding, not embedded; CP1252 includes the "á" in
                // "Página".
                bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
                // The writer's direct content sits above the body content, and the rules and page
                // number are drawn on it.
                cb = writer.DirectContent;
                footerTemplate = cb.CreateTemplate(50, 50);
            }
            catch (DocumentException)
            {

            }
            catch (System.IO.IOException)
            {

            }
        }

        /// <summary>
        /// Runs as each page is finished, including the last one on doc.Close. Each time, it
        /// rebuilds the header tables from scratch, writes them at absolute positions inside the
        /// top margin, and draws three rules and the page number.
        /// </summary>
        public override void OnEndPage(PdfWriter writer, Document document)
        {
            base.OnEndPage(writer, document);

            // One-column filler for both header tables, and a 10-column blank row for the title
            // block.
            var pularLinha = new PdfPCell(new Phrase(new Paragraph())) { Border = 0, FixedHeight = 15f };
            var pularLinhaCab = new PdfPCell(new Phrase(new Paragraph())) { Border = 0, Colspan = 10, FixedHeight = 15f };
            // Title block of 10 columns in five rows: dealership 4 + 4 fillers + time 2; company
            // name 4 + 6 fillers; title 10; blank 10; supplier 4 + suggestion 2 + two percentage
            // cells of 2 each.
            var cabecalhoGeral = new PdfPTable(10);
            cabecalhoGeral.HorizontalAlignment = Element.ALIGN_LEFT;
            cabecalhoGeral.TotalWidth = 822f;
            cabecalhoGeral.LockedWidth = true;

            var tabelaItens = new PdfPTable(26);
            tabelaItens.HorizontalAlignment = Element.ALIGN_LEFT;
            tabelaItens.TotalWidth = 822f;
            tabelaItens.LockedWidth = true;
            // Copy of widthsItens in GeraRelatorioPdf, so each heading sits over its body column;
            // both arrays must change together.
            float[] widthsItens = new float[] { 40f, 50f, 15f, 15f, 15f, 15f, 15f, 15f, 15f, 15f, 20f, 20f, 20f, 20f, 15f, 20f, 15f, 20f, 15f, 15f, 15f, 15f, 15f, 25f, 30f, 30f };

            tabelaItens.SetWidths(widthsItens);

            iTextSharp.text.Font bodyFont = new iTextSharp.text.Font();
            bodyFont.Size = 7;

            iTextSharp.text.Font bodyFontHeader = new iTextSharp.text.Font();
            bodyFontHeader.Size = 8;

            iTextSharp.text.Font bodyFontHeader2 = new iTextSharp.text.Font();
            bodyFontHeader2.Size = 10;

            iTextSharp.text.Font bodyFontHeader3 = new iTextSharp.text.Font();
            bodyFontHeader3.Size = 14;

            var concessionaria = new PdfPCell(new Phrase(dadosCabecalho.Concessionaria ?? string.Empty, bodyFontHeader2)) { Rowspan = 1, Colspan = 4, Border = 0 };
            // The current time is read per page, so pages of a long document can show different
            // seconds.
            var dataRelatorio = new PdfPCell(new Phrase(DateTime.Now.ToString(), bodyFontHeader2)) { Rowspan = 1, Colspan = 2, Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT };
            cabecalhoGeral.AddCell(concessionaria);
            cabecalhoGeral.AddCell(pularLinha);
            cabecalhoGeral.AddCell(pularLinha);
            cabecalhoGeral.AddCell(pularLinha);
            cabecalhoGeral.AddCell(pularLinha);
            cabecalhoGeral.AddCell(dataRelatorio);

            // A null Concessionaria or RazaoSocial prints as empty text.
            var razaoSocial = new PdfPCell(new Phrase(dadosCabecalho.RazaoSocial ?? string.Empty, bodyFontHeader2)) { Rowspan = 1, Colspan = 4, Border = 0 };

            cabecalhoGeral.AddCell(razaoSocial);
            cabecalhoGeral.AddCell(pularLinha);
            cabecalhoGeral.AddCell(pularLinha);
            cabecalhoGeral.AddCell(pularLinha);
            cabecalhoGeral.AddCell(pularLinha);
            cabecalhoGeral.AddCell(pularLinha);
            cabecalhoGeral.AddCell(pularLinha);
            // Title row spanning all 10 columns at 14 pt, followed by a blank 10-column row.
            var manutencao = new PdfPCell(new Phrase("Manutenção da Sugestão de Compra", bodyFontHeader3)) { Rowspan = 1, Colspan = 10, Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
            cabecalhoGeral.AddCell(manutencao);
            cabecalhoGeral.AddCell(pularLinhaCab);

            // Rules are drawn at fixed distances from the top. On landscape A4 (595 pt high) they
            // fall at y = 523, 505 and, further down, 470, each spanning x = 10 to 832.
            cb.MoveTo(10, document.PageSize.Height - 72);
            cb.LineTo(document.PageSize.Width - 10, document.PageSize.Height - 72);
            cb.Stroke();

            // The supplier text is the formatted CGC and name built in GeraRelatorioPdf.
            var fornecedor = new PdfPCell(new Phrase($"Fornecedor: " + dadosCabecalho.Fornecedor, bodyFontHeader)) { Rowspan = 1, Colspan = 4, Border = 0, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_LEFT, VerticalAlignment = Element.ALIGN_MIDDLE };
            var NSugestao = new PdfPCell(new Phrase($"Numero Sugestão: {dadosCabecalho.NumeroSugestao}", bodyFontHeader)) { Rowspan = 1, Colspan = 2, Border = 0, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_LEFT, VerticalAlignment = Element.ALIGN_MIDDLE };
            var pecentualEMbalagem = new PdfPCell(new Phrase($"Percentual Embalagem: 0,00" , bodyFontHeader)) { Rowspan = 1, Colspan = 2, Border = 0, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_LEFT, VerticalAlignment = Element.ALIGN_MIDDLE };
            var percentualDesconto = new PdfPCell(new Phrase($"Percentual Desconto: 0,00", bodyFontHeader)) { Rowspan = 1, Colspan = 2, Border = 0, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_LEFT, VerticalAlignment = Element.ALIGN_MIDDLE };

            cb.MoveTo(10, document.PageSize.Height - 90);
            cb.LineTo(document.PageSize.Width - 10, document.PageSize.Height - 90);
            cb.Stroke();

            cabecalhoGeral.AddCell(fornecedor);
            cabecalhoGeral.AddCell(NSugestao);
            cabecalhoGeral.AddCell(pecentualEMbalagem);
            cabecalhoGeral.AddCell(percentualDesconto);

            // First heading row. Columns 3 and 4 carry upper labels, 5 to 10 share one underlined
            // caption, 15 to 18 carry upper labels, 19 to 23 share another underlined caption, and
            // 24 and 25 carry upper labels; fillers occupy 1–2, 11–14 and 26.
            var grupo = new PdfPCell(new Phrase("Grupo", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE };
            var qtd = new PdfPCell(new Phrase("Qtde", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE };
            // Border = 2 is the bottom edge, which underlines the caption across its six month
            // columns.
            var ultVendas6Meses = new PdfPCell(new Phrase("Vendas dos últimos 6 meses", bodyFont)) { Rowspan = 1, Colspan = 6, Border = 2, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_CENTER };
            var venda = new PdfPCell(new Phrase($"Venda", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE };
            var ultimoMes = new PdfPCell(new Phrase("Última", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE };
            var iccSubclasse = new PdfPCell(new Phrase("ICC/", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE };
            var qtdDisponivel = new PdfPCell(new Phrase("Disp.", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var qtdPendente = new PdfPCell(new Phrase("Quantidades Pendentes", bodyFont)) { Rowspan = 1, Colspan = 5, Border = 2, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_CENTER };
            var qtdSugestao = new PdfPCell(new Phrase("Sugestão", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var valor = new PdfPCell(new Phrase("Valor Unit.", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };

            // 2 + 1 + 1 + 6 + 4 + 1 + 1 + 1 + 1 + 5 + 1 + 1 + 1 = 26 cells, one complete row.
            tabelaItens.AddCell(pularLinha);
            tabelaItens.AddCell(pularLinha);
            tabelaItens.AddCell(grupo);
            tabelaItens.AddCell(qtd);
            tabelaItens.AddCell(ultVendas6Meses);
            tabelaItens.AddCell(pularLinha);
            tabelaItens.AddCell(pularLinha);
            tabelaItens.AddCell(pularLinha);
            tabelaItens.AddCell(pularLinha);
            tabelaItens.AddCell(venda);
            tabelaItens.AddCell(ultimoMes);
            tabelaItens.AddCell(iccSubclasse);
            tabelaItens.AddCell(qtdDisponivel);
            tabelaItens.AddCell(qtdPendente);
            tabelaItens.AddCell(qtdSugestao);
            tabelaItens.AddCell(valor);
            tabelaItens.AddCell(pularLinha);

            // Second heading row, one cell per body column. The month headings come from
            // DadosCabecalho, so they are blank when there are no items.
            var codigoProduto = new PdfPCell(new Phrase("Código Produto", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE };
            var descricao = new PdfPCell(new Phrase("Descrição", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE };
            var desc = new PdfPCell(new Phrase("Desc.", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE };
            var embalagem = new PdfPCell(new Phrase("Embal.", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE };
            var Mes1 = new PdfPCell(new Phrase(dadosCabecalho.Mes1, bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var Mes2 = new PdfPCell(new Phrase(dadosCabecalho.Mes2, bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var Mes3 = new PdfPCell(new Phrase(dadosCabecalho.Mes3, bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var Mes4 = new PdfPCell(new Phrase(dadosCabecalho.Mes4, bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var Mes5 = new PdfPCell(new Phrase(dadosCabecalho.Mes5, bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var Mes6 = new PdfPCell(new Phrase(dadosCabecalho.Mes6, bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var Mad = new PdfPCell(new Phrase("MAD", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var Indice = new PdfPCell(new Phrase("Indice", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var MIP = new PdfPCell(new Phrase("MIP", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var BO = new PdfPCell(new Phrase("BO", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var Venda = new PdfPCell(new Phrase(dadosCabecalho.MesAnterior, bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var Compra = new PdfPCell(new Phrase("Compra", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE };
            var SCC = new PdfPCell(new Phrase("SCC", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE };
            var Estoque = new PdfPCell(new Phrase("Estoque", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var STK = new PdfPCell(new Phrase("STK", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var VOR = new PdfPCell(new Phrase("VOR", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var URG = new PdfPCell(new Phrase("URG", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var ESP = new PdfPCell(new Phrase("ESP", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var BAL = new PdfPCell(new Phrase("BAL", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var Pedido = new PdfPCell(new Phrase("Pedido", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var Reposicao = new PdfPCell(new Phrase("Reposição", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };
            var PrecoTotal = new PdfPCell(new Phrase("Preço Total", bodyFont)) { Rowspan = 1, Colspan = 1, Border = 0, FixedHeight = 15f, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT };

            // This order must match the body cell order in GeraRelatorioPdf, column for column.
            tabelaItens.AddCell(codigoProduto);
            tabelaItens.AddCell(descricao);
            tabelaItens.AddCell(desc);
            tabelaItens.AddCell(embalagem);
            tabelaItens.AddCell(Mes1);
            tabelaItens.AddCell(Mes2);
            tabelaItens.AddCell(Mes3);
            tabelaItens.AddCell(Mes4);
            tabelaItens.AddCell(Mes5);
            tabelaItens.AddCell(Mes6);
            tabelaItens.AddCell(Mad);
            tabelaItens.AddCell(Indice);
            tabelaItens.AddCell(MIP);
            tabelaItens.AddCell(BO);
            tabelaItens.AddCell(Venda);
            tabelaItens.AddCell(Compra);
            tabelaItens.AddCell(SCC);
            tabelaItens.AddCell(Estoque);
            tabelaItens.AddCell(STK);
            tabelaItens.AddCell(VOR);
            tabelaItens.AddCell(URG);
            tabelaItens.AddCell(ESP);
            tabelaItens.AddCell(BAL);
            tabelaItens.AddCell(Pedido);
            tabelaItens.AddCell(Reposicao);
            tabelaItens.AddCell(PrecoTotal);

            // Lowest rule, 125 pt from the top (y = 470 on landscape A4). The 130 pt top margin
            // starts body rows at y = 465, just below it.
            cb.MoveTo(10, document.PageSize.Height - 125);
            cb.LineTo(document.PageSize.Width - 10, document.PageSize.Height - 125);
            cb.Stroke();

            // write the page number
            string textoPagina = "Página " + writer.PageNumber.ToString();

            // Page number drawn as raw text with bf at 8 pt; writer.PageNumber is the page being
            // finished, counting from 1.
            cb.BeginText();
            cb.SetFontAndSize(bf, 8);
            // GetRight(50) and GetBottom(30) give x = 842 − 50 = 792 and y = 30 on landscape A4.
            cb.SetTextMatrix(document.PageSize.GetRight(50), document.PageSize.GetBottom(30));
            cb.ShowText(textoPagina);
            cb.EndText();

            // measure the width of the text
            float len = bf.GetWidthPoint(textoPagina, 8);
            // The template goes right after the text, at x = 792 plus the measured width of
            // "Página N" at 8 pt.
            cb.AddTemplate(footerTemplate, document.PageSize.GetRight(50) + len, document.PageSize.GetBottom(30));

            // WriteSelectedRows places the table at absolute coordinates and needs a total width;
            // 842 − 20 = 822 pt matches the body table.
            cabecalhoGeral.TotalWidth = document.PageSize.Width - 20;
            cabecalhoGeral.WidthPercentage = 100;

            // Rows 0 to -1 means every row. The block's top-left corner is x = 10, y = Height − 10
            // (585 on landscape A4), and it grows downward.
            cabecalhoGeral.WriteSelectedRows(0, -1, 10, document.PageSize.Height - 10, writer.DirectContent);

            tabelaItens.TotalWidth = document.PageSize.Width - 20;
            tabelaItens.WidthPercentage = 100;

            // The headings start at y = Height − 95 (500 on landscape A4), below the rule at 505.
            // Their two 15 pt rows end at y = 470, where the third rule is drawn.
            tabelaItens.WriteSelectedRows(0, -1, 10, document.PageSize.Height - 95, writer.DirectContent);
        }
    }

    /// <summary>
    /// Holder for the values the page event prints on every page; it is filled once in
    /// GeraRelatorioPdf.
    /// </summary>
    public class DadosCabecalho
    {
        public string? Concessionaria { get; set; }

        public string? RazaoSocial { get; set; }

        public string? Fornecedor { get; set; }

        public int NumeroSugestao { get; set; }
        /// <summary>
        /// Mes1 is the oldest month (demandas[5]) and Mes6 the latest before the suggestion month
        /// (demandas[0]). MesAnterior holds VendaMes, the suggestion month itself. All of them are
        /// empty strings when there are no items.
        /// </summary>
        public string? Mes1 { get; set; }
        public string? Mes2 { get; set; }
        public string? Mes3 { get; set; }
        public string? Mes4 { get; set; }
        public string? Mes5 { get; set; }
        public string? Mes6 { get; set; }
        public string? MesAnterior { get; set; }
    }
}
