/*
 * Builds a PDF summary of a vehicle sale negotiation with iText 7 layout. The constructor stores
 * the print model, turns null discount, freight, insurance and bonus amounts into zero, sets
 * 5-point margins and then calls Body, so the whole document is laid out during construction. Body
 * reads the model into tables in this order: a header with company and issue date, then client,
 * seller, vehicle, optional items, a three-column negotiation block and observations, and adds
 * them to the inherited document. The seller's name is kept out of the flow and drawn at the
 * bottom of pages by a nested END_PAGE handler. The model must be complete when passed in, because
 * it is both normalized and rendered before the constructor returns.
 */
using iText.IO.Image;
using iText.Kernel.Colors;
using iText.Kernel.Events;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Layout;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.Fabrica.Selrozo.Relatorios;
using MelveLin.Geral.Modulos;

namespace MelveLin.CRM.Compartilhado
{
    /// <summary>
    /// Derives from Report and uses its inherited SetMargins, Add and pdfDocument, so all output
    /// goes to the PdfDocument handed to the base constructor.
    /// </summary>
    public class NegociacaoVeiculoReport : Report
    {
        /// <summary>
        /// Shared by the constructor, which normalizes some amounts, and by Body, which reads
        /// everything printed.
        /// </summary>
        private readonly ImprimirNegociacaoModel _model;
        private const int fontSizeDadosRevendaDestaque = 10;
        private const int fontSizePedidoVeiculoDestaque = 12;
        private const int fontSizeDadosClienteCorpo = 10;
        private const int fontSizeOpcionais = 10;
        /// <summary>
        /// Construtor do relatório de negociação de veículo.
        /// </summary>
        /// <param name="pdfDoc"></param>
        /// <param name="model"></param>
        public NegociacaoVeiculoReport(ImprimirNegociacaoModel model, PdfDocument pdfDoc)
            : base(pdfDoc)
        {
            _model = model;

            //Setando valores nulos de decimais para zero
            _model.DadosSimulacao.Parametros.ValDesconto = _model.DadosSimulacao.Parametros.ValDesconto == null ? (decimal?)0 : _model.DadosSimulacao.Parametros.ValDesconto;
            // PerDesconto is a double that is only printed through ToString, so a zero default
            // makes a missing percentage read "Desconto: 0%" instead of "Desconto: %".
            _model.DadosSimulacao.Parametros.PerDesconto = _model.DadosSimulacao.Parametros.PerDesconto == null ? (double?)0 : _model.DadosSimulacao.Parametros.PerDesconto;
            // Frete, Seguro and Bonus need a value because Body reads .Value on each of them when
            // it builds its cell. ValDesconto is also read with .Value in the Total line.
            _model.DadosSimulacao.Parametros.ValFrete = _model.DadosSimulacao.Parametros.ValFrete == null ? (decimal?)0 : _model.DadosSimulacao.Parametros.ValFrete;
            _model.DadosSimulacao.Parametros.ValSeguro = _model.DadosSimulacao.Parametros.ValSeguro == null ? (decimal?)0 : _model.DadosSimulacao.Parametros.ValSeguro;
            _model.DadosSimulacao.Parametros.ValBonus = _model.DadosSimulacao.Parametros.ValBonus == null ? (decimal?)0 : _model.DadosSimulacao.Parametros.ValBonus;

            // The margins are set before Body runs so they govern the layout of every table it
            // adds.
            SetMargins(5, 5, 5, 5);
            // Other nullable amounts are not defaulted: ValEntrada, TotalEntrada, SaldoFinanciar,
            // ValBase, Prazo, ValParcelas and each condition's ValorPagamento. Body reads .Value
            // on all of them, so they must carry values.
            Body();
        }

        /// <summary>
        /// Every table is built first and added only at the end. The order of the Add calls decides
        /// the order on the page, and table3 goes to the footer handler instead of the flow.
        /// </summary>
        public void Body()
        {
            GerRevendaModulo gerDadosRevendaModulo = new GerRevendaModulo();
            // The corporate name is looked up by the simulation's Empresa and Revenda pair through
            // GerRevendaModulo.
            string empresa = gerDadosRevendaModulo.RetornaRazaoSocial(_model.DadosSimulacao.Empresa, _model.DadosSimulacao.Revenda);
            string revenda = gerDadosRevendaModulo.RetornaRazaoSocial(_model.DadosSimulacao.Empresa, _model.DadosSimulacao.Revenda);

            // The header is a borderless two-column table: names on the left, and the page label
            // and issue date on the right. The Cell constructor takes the row span first and the
            // column span second.
            Table cabecalho1 = new Table(2, true);
            cabecalho1.SetWidth(new UnitValue(UnitValue.PERCENT, 100));

            cabecalho1.AddCell(new Cell(1, 1).Add(new Paragraph(empresa))
                .SetFontSize(fontSizeDadosRevendaDestaque)
                .SetTextAlignment(TextAlignment.LEFT)
                .SetBorder(Border.NO_BORDER));

            cabecalho1.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
            cabecalho1.AddCell(new Cell(1, 2).Add(new Paragraph($"Página: 1"))
                .SetFontSize(fontSizeDadosRevendaDestaque)
                .SetTextAlignment(TextAlignment.RIGHT)
                .SetBorder(Border.NO_BORDER));



            cabecalho1.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
            cabecalho1.AddCell(new Cell(1, 1).Add(new Paragraph(revenda))
                 .SetFontSize(fontSizeDadosRevendaDestaque)
                 .SetTextAlignment(TextAlignment.LEFT)
                 .SetBorder(Border.NO_BORDER));

            cabecalho1.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
            // The dd/MM/yyyy pattern gives a zero-padded day and month followed by the four-digit
            // year.
            cabecalho1.AddCell(new Cell(1, 2).Add(new Paragraph("Emissão: " + _model.Data.ToString("dd/MM/yyyy")))
                .SetFontSize(fontSizeDadosRevendaDestaque)
                .SetTextAlignment(TextAlignment.RIGHT)
                .SetBorder(Border.NO_BORDER));


            // Section banners are one-column tables holding centered 12pt white text on a grey
            // band. The same pattern repeats for VENDEDOR, VEÍCULO and Observações.
            Table pessoa = new Table(1, true);
            pessoa.AddCell(new Cell(1, 1).Add(new Paragraph("CLIENTE")).SetTextAlignment(TextAlignment.CENTER).SetFontSize(12)
                .SetFontColor(WebColors.GetRGBColor("#ffffff")).SetBackgroundColor((WebColors.GetRGBColor("#C0C0C0"))));

            Table tableDadosComprador = new Table(2, true);
            tableDadosComprador.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
            // The client code and name share one cell that spans both columns, separated by a run
            // of fixed spaces.
            tableDadosComprador.AddCell(new Cell(1, 2).Add(new Paragraph("Cliente: " + _model.DadosSimulacao.Parametros.Cliente.ToString() + "              " + _model.DadosSimulacao.Parametros.NomeCliente))
                .SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));


            Table teWd = new Table(1, true);
            teWd.AddCell(new Cell(1, 1).Add(new Paragraph("VENDEDOR")).SetTextAlignment(TextAlignment.CENTER).SetFontSize(12)
                .SetFontColor(WebColors.GetRGBColor("#ffffff")).SetBackgroundColor((WebColors.GetRGBColor("#C0C0C0"))));

            Table vendedor = new Table(2, true);
            vendedor.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
            // The seller line pairs the UsuarioAplicacao code with NomeGerUsuario. NomeGerUsuario
            // also appears in the footer strip.
            vendedor.AddCell(new Cell(1, 2).Add(new Paragraph("Vendedor: " + _model.DadosSimulacao.UsuarioAplicacao.ToString() + "              " + _model.NomeGerUsuario))
                .SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));

            Table veiculo = new Table(1, true);
            veiculo.AddCell(new Cell(1, 1).Add(new Paragraph("VEÍCULO")).SetTextAlignment(TextAlignment.CENTER).SetFontSize(12).SetFontColor(WebColors.GetRGBColor("#ffffff")).SetBackgroundColor((WebColors.GetRGBColor("#C0C0C0"))));

            // The vehicle table has three columns. Its first row holds vehicle, model and model
            // description. Pacote spans the full second row, and Chassi, the year pair and Cor
            // fill the last row.
            Table tableDadosPessoa = new Table(3, true);
            tableDadosPessoa.SetWidth(new UnitValue(UnitValue.PERCENT, 100));
            tableDadosPessoa.AddCell(new Cell(1, 1).Add(new Paragraph("Veículo: " + _model.DadosSimulacao.Parametros.Veiculo)).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
            tableDadosPessoa.AddCell(new Cell(1, 1).Add(new Paragraph("Modelo: " + _model.DadosSimulacao.Parametros.Modelo)).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
            tableDadosPessoa.AddCell(new Cell(1, 1).Add(new Paragraph(_model.DadosSimulacao.Parametros.DesModelo)).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
            tableDadosPessoa.AddCell(new Cell(1, 3).Add(new Paragraph("Pacote: " + _model.DadosSimulacao.Parametros.Pacote)).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
            tableDadosPessoa.AddCell(new Cell(1, 1).Add(new Paragraph("Chassi: " + _model.Chassi)).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
            // The label reads "Fab/Mod" and prints AnoFabricacao first, then AnoModelo.
            tableDadosPessoa.AddCell(new Cell(1, 1).Add(new Paragraph("Ano Fab/Mod: " + _model.AnoFabricacao.ToString() + " / " + _model.AnoModelo.ToString())).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
            tableDadosPessoa.AddCell(new Cell(1, 1).Add(new Paragraph("Cor: " + _model.DesCor)).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));


            //Opcionais
            Table opcionais = new Table(3, true);
            // The title spans all three columns and is followed by underlined captions. Each
            // optional item then adds exactly three cells, one full row. An empty
            // ParametrosOpcionais list leaves only the title and captions.
            opcionais.AddCell(new Cell(1, 3).Add(new Paragraph("Opcionais")).SetFontSize(fontSizeDadosClienteCorpo).SetBold().SetTextAlignment(TextAlignment.CENTER).SetBorder(Border.NO_BORDER));
            opcionais.AddCell(new Cell(1, 1).Add(new Paragraph("Cod.Fab")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.CENTER).SetUnderline().SetBorder(Border.NO_BORDER));
            opcionais.AddCell(new Cell(1, 1).Add(new Paragraph("Descrição")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.CENTER).SetUnderline().SetBorder(Border.NO_BORDER));
            opcionais.AddCell(new Cell(1, 1).Add(new Paragraph("Valor")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.CENTER).SetUnderline().SetBorder(Border.NO_BORDER));
            foreach (var opcional in _model.ParametrosOpcionais)
            {
                opcionais.AddCell(new Cell(1, 1).Add(new Paragraph(opcional.CodigoOpcional)).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.CENTER).SetBorder(Border.NO_BORDER));
                opcionais.AddCell(new Cell(1, 1).Add(new Paragraph(opcional.DesOpcional)).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.CENTER).SetBorder(Border.NO_BORDER));
                // ValorOpcional is printed with its type's default ToString rather than N2, so its
                // digits and separators can differ from the negotiation amounts below.
                opcionais.AddCell(new Cell(1, 1).Add(new Paragraph("R$ " + opcional.ValorOpcional.ToString())).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.CENTER).SetBorder(Border.NO_BORDER));
            }

            //Negocio
            Table negocio = new Table(1, true);
            // The banner is a single cell whose spaced titles sit roughly over the three columns
            // of negocio2.
            negocio.AddCell(new Cell(1, 1).Add(new Paragraph("VALOR NEGOCIADO                  CONDIÇÕES DE PAGAMENTO                  FINANCIAMENTO"))
                .SetTextAlignment(TextAlignment.CENTER)
                .SetFontSize(fontSizePedidoVeiculoDestaque)
                .SetFontColor(WebColors.GetRGBColor("#ffffff"))
                .SetBackgroundColor((WebColors.GetRGBColor("#C0C0C0"))));

            // negocio2 takes its three fixed 250-point columns in the order cells are added: the
            // values table negocio4, the payment table negocio3 and the financing table celula5.
            // This matches the banner's left-to-right titles.
            Table negocio2 = new Table(new float[] { 250, 250, 250 });
            // negocio3 holds label/amount pairs. Its rows are the entry percentage with the entry
            // value, one row per payment condition, an empty spacer row, Total Entrada and Saldo
            // Financiar.
            Table negocio3 = new Table(new float[] { 150, 150 });

            Cell celula7 = new Cell();
            celula7.Add(new Paragraph("Entrada: " + _model.DadosSimulacao.Parametros.PerEntrada.ToString() + "%"))
                .SetBorder(Border.NO_BORDER);
            negocio3.AddCell(celula7);

            // The text comes from ToString("N2"): two decimals with group separators from the
            // current culture. For example, 12345.6 becomes "12,345.60" under en-US or "12.345,60"
            // under pt-BR. That string is the Format argument, so the 0.## pattern does not
            // reshape it, and "R$ " is prefixed afterwards.
            var teste1 = string.Format("{0:0.##}", _model.DadosSimulacao.Parametros.ValEntrada.Value.ToString("N2"));
            Cell celula8 = new Cell();
            celula8.Add(new Paragraph("R$ " + teste1)).SetBorder(Border.NO_BORDER).SetTextAlignment(TextAlignment.RIGHT);
            negocio3.AddCell(celula8);

            // Each condition adds a description cell and a value cell, which keeps negocio3
            // filling whole two-column rows.
            foreach (var CondicaoPagamento in _model.DadosSimulacao.Parametros.CondicoesPagamentos)
            {
                Cell celula9 = new Cell();
                celula9.Add(new Paragraph(CondicaoPagamento.DesCondicao)).SetBorder(Border.NO_BORDER).SetTextAlignment(TextAlignment.RIGHT);
                negocio3.AddCell(celula9);
                
                
                Cell celula10 = new Cell();
                var valor1 = string.Format("{0:0.##}", CondicaoPagamento.ValorPagamento.Value.ToString("N2"));
                celula10.Add(new Paragraph("R$ " + valor1)).SetBorder(Border.NO_BORDER).SetTextAlignment(TextAlignment.RIGHT);
                negocio3.AddCell(celula10);
            }

            // Two single-space cells make a blank row that separates the conditions from the
            // totals.
            Cell celula11 = new Cell();
            celula11.Add(new Paragraph(" ")).SetBorder(Border.NO_BORDER);
            negocio3.AddCell(celula11);

            Cell celula12 = new Cell();
            celula12.Add(new Paragraph(" ")).SetBorder(Border.NO_BORDER);
            negocio3.AddCell(celula12);

            Cell celula13 = new Cell();
            celula13.Add(new Paragraph("Total Entrada: ")).SetBorder(Border.NO_BORDER);
            negocio3.AddCell(celula13);

            Cell celula14 = new Cell();
            var teste2 = string.Format("{0:0.##}", _model.DadosSimulacao.Parametros.TotalEntrada.Value.ToString("N2"));
            celula14.Add(new Paragraph("R$ " + teste2)).SetBorder(Border.NO_BORDER).SetTextAlignment(TextAlignment.RIGHT);
            negocio3.AddCell(celula14);

            Cell celula15 = new Cell();
            celula15.Add(new Paragraph("Saldo Financiar: ")).SetBorder(Border.NO_BORDER);
            negocio3.AddCell(celula15);

            Cell celula16 = new Cell();
            var teste3 = string.Format("{0:0.##}", _model.DadosSimulacao.Parametros.SaldoFinanciar.Value.ToString("N2"));
            celula16.Add(new Paragraph("R$ " + teste3)).SetBorder(Border.NO_BORDER).SetTextAlignment(TextAlignment.RIGHT);
            negocio3.AddCell(celula16);


            // negocio4 is the values column: Valor Base, SubTotal, Desconto (percentage in the
            // label, amount beside it), Frete, Seguro, Bônus and Total.
            Table negocio4 = new Table(new float[] { 150, 150 });

            Cell negc1 = new Cell();
            negc1.Add(new Paragraph("Valor Base:")).SetBorder(Border.NO_BORDER);
            negocio4.AddCell(negc1);

            Cell negc2 = new Cell();
            var teste4 = string.Format("{0:0.##}", _model.DadosSimulacao.Parametros.ValBase.Value.ToString("N2"));
            negc2.Add(new Paragraph("R$ " + teste4)).SetBorder(Border.NO_BORDER).SetTextAlignment(TextAlignment.RIGHT);
            negocio4.AddCell(negc2);

            Cell negc3 = new Cell();
            negc3.Add(new Paragraph("SubTotal:")).SetBorder(Border.NO_BORDER);
            negocio4.AddCell(negc3);

            Cell negc4 = new Cell();
            // SubTotal is read without .Value, unlike the Parametros amounts, so the model holds
            // it directly as a number.
            var teste5 = string.Format("{0:0.##}", _model.SubTotal.ToString("N2"));
            negc4.Add(new Paragraph("R$ " + teste5)).SetBorder(Border.NO_BORDER).SetTextAlignment(TextAlignment.RIGHT);
            negocio4.AddCell(negc4);

            Cell negc5 = new Cell();
            // The percentage uses default double formatting. For example, 2.5 prints as "2.5" or
            // "2,5" depending on culture, then "%".
            negc5.Add(new Paragraph("Desconto: " + _model.DadosSimulacao.Parametros.PerDesconto.ToString() + "%")).SetBorder(Border.NO_BORDER);
            negocio4.AddCell(negc5);

            Cell negc6 = new Cell();
            var teste6 = string.Format("{0:0.##}", _model.DadosSimulacao.Parametros.ValDesconto.Value.ToString("N2"));
            negc6.Add(new Paragraph("R$ " + teste6)).SetBorder(Border.NO_BORDER).SetTextAlignment(TextAlignment.RIGHT);
            negocio4.AddCell(negc6);

            Cell negc7 = new Cell();
            negc7.Add(new Paragraph("Frete:")).SetBorder(Border.NO_BORDER);
            negocio4.AddCell(negc7);

            Cell negc8 = new Cell();
            var teste7 = string.Format("{0:0.##}", _model.DadosSimulacao.Parametros.ValFrete.Value.ToString("N2"));
            negc8.Add(new Paragraph("R$ " + teste7)).SetBorder(Border.NO_BORDER).SetTextAlignment(TextAlignment.RIGHT);
            negocio4.AddCell(negc8);

            Cell negc9 = new Cell();
            negc9.Add(new Paragraph("Seguro:")).SetBorder(Border.NO_BORDER);
            negocio4.AddCell(negc9);

            Cell negc10 = new Cell();
            var teste8 = string.Format("{0:0.##}", _model.DadosSimulacao.Parametros.ValSeguro.Value.ToString("N2"));
            negc10.Add(new Paragraph("R$ " + teste8)).SetBorder(Border.NO_BORDER).SetTextAlignment(TextAlignment.RIGHT);
            negocio4.AddCell(negc10);

            Cell negc11 = new Cell();
            negc11.Add(new Paragraph("Bônus:")).SetBorder(Border.NO_BORDER);
            negocio4.AddCell(negc11);

            Cell negc12 = new Cell();
            var teste9 = string.Format("{0:0.##}", _model.DadosSimulacao.Parametros.ValBonus.Value.ToString("N2"));
            negc12.Add(new Paragraph("R$ " + teste9)).SetBorder(Border.NO_BORDER).SetTextAlignment(TextAlignment.RIGHT);
            negocio4.AddCell(negc12);
            Cell negc13 = new Cell();
            negc13.Add(new Paragraph("Total:")).SetBorder(Border.NO_BORDER);
            negocio4.AddCell(negc13);

            Cell negc14 = new Cell();
            // Total is SubTotal minus ValDesconto only. Subtracting a nullable decimal yields a
            // nullable result, hence .Value. For example, 50000 minus 1500 prints "R$ 48,500.00"
            // under en-US. Frete, Seguro and Bônus are listed above but are not part of this
            // figure.
            var teste10 = string.Format("{0:0.##}", (_model.SubTotal - _model.DadosSimulacao.Parametros.ValDesconto).Value.ToString("N2"));
            negc14.Add(new Paragraph("R$ " + teste10)).SetBorder(Border.NO_BORDER).SetTextAlignment(TextAlignment.RIGHT);
            negocio4.AddCell(negc14);

            // Each inner table is wrapped in a Cell so it becomes one column of negocio2.
            Cell celula25 = new Cell();
            celula25.Add(negocio4);
            negocio2.AddCell(celula25);

            Cell celula24 = new Cell();
            celula24.Add(negocio3);
            negocio2.AddCell(celula24);

            //DadosSimulacao
            Table celula5 = new Table(new float[] { 150, 150 });

            Cell ngc1 = new Cell();
            ngc1.Add(new Paragraph("Prazo:")).SetBorder(Border.NO_BORDER);
            celula5.AddCell(ngc1);

            Cell ngc2 = new Cell();
            // Prazo is printed as a plain number, with no currency prefix and no N2 formatting.
            ngc2.Add(new Paragraph(_model.DadosSimulacao.Parametros.Prazo.Value.ToString())).SetBorder(Border.NO_BORDER).SetTextAlignment(TextAlignment.RIGHT);
            celula5.AddCell(ngc2);

            Cell ngc3 = new Cell();
            ngc3.Add(new Paragraph("Parcelas:")).SetBorder(Border.NO_BORDER);
            celula5.AddCell(ngc3);

            Cell ngc4 = new Cell();
            var teste11 = string.Format("{0:0.##}", _model.DadosSimulacao.Parametros.ValParcelas.Value.ToString("N2"));
            ngc4.Add(new Paragraph("R$ " + teste11)).SetBorder(Border.NO_BORDER).SetTextAlignment(TextAlignment.RIGHT);
            celula5.AddCell(ngc4);

            Cell ngc5 = new Cell();
            ngc5.Add(new Paragraph("Valor Entrada:")).SetBorder(Border.NO_BORDER);
            celula5.AddCell(ngc5);

            Cell ngc6 = new Cell();
            var teste12 = string.Format("{0:0.##}", _model.DadosSimulacao.Parametros.ValEntrada.Value.ToString("N2"));
            ngc6.Add(new Paragraph("R$ " + teste12)).SetBorder(Border.NO_BORDER).SetTextAlignment(TextAlignment.RIGHT);
            celula5.AddCell(ngc6);

            // The financing institution row appears only when Financeira is not null. Its Cell(4,
            // 2) spans four rows and both columns, and it joins the code and NomeFinanceira with "
            // - ".
            if (_model.DadosSimulacao.Parametros.Financeira != null)
            {
                Cell ngc7 = new Cell(4, 2);
                ngc7.Add(new Paragraph(_model.DadosSimulacao.Parametros.Financeira + " - " + _model.DadosSimulacao.Parametros.NomeFinanceira)).SetBorder(Border.NO_BORDER);
                celula5.AddCell(ngc7);
            }

            Cell celula4 = new Cell();
            celula4.Add(celula5);
            negocio2.AddCell(celula4);

            Table observacoes = new Table(1, true);
            observacoes.AddCell(new Cell(1, 1).Add(new Paragraph("Observações")).SetTextAlignment(TextAlignment.CENTER).SetFontSize(12).SetFontColor(WebColors.GetRGBColor("#ffffff")).SetBackgroundColor((WebColors.GetRGBColor("#C0C0C0"))));
            //Vendedor
            Table table3 = new Table(1, true);
            // This single right-aligned cell with the seller name on a grey band is never added to
            // the flow. It is drawn by the footer handler.
            table3.AddCell(new Cell(1, 1).Add(new Paragraph(_model.NomeGerUsuario)).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(12)
                .SetFontColor(WebColors.GetRGBColor("#ffffff")).SetBackgroundColor((WebColors.GetRGBColor("#C0C0C0"))));

            Table table4 = new Table(1, true);
            table4.SetWidth(new UnitValue(UnitValue.PERCENT, 100));

            // A cell is added only when Observacao is not null. Otherwise table4 stays empty
            // beneath the Observações banner.
            if (_model.Observacao != null)
            {
                table4.AddCell(new Cell(1, 1).Add(new Paragraph(_model.Observacao))
               .SetTextAlignment(TextAlignment.CENTER).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            }

           
            // These Add calls fix the printed sequence: header, client, seller, vehicle, optional
            // items, negotiation banner and columns, observations.
            Add(cabecalho1);
            Add(pessoa);
            Add(tableDadosComprador);
            Add(teWd);
            Add(vendedor);
            Add(veiculo);
            Add(tableDadosPessoa);
            Add(opcionais);
            Add(negocio);
            Add(negocio2);
            Add(observacoes);
            Add(table4);

            //Assinatura
            pdfDocument.AddEventHandler(PdfDocumentEvent.END_PAGE, new TableFooterEventHandler(table3));
        }
        /// <summary>
        /// Holds the one footer table and draws it onto the page of every END_PAGE event it
        /// receives.
        /// </summary>
        private class TableFooterEventHandler : IEventHandler
        {

            private Table table;

            public TableFooterEventHandler(Table table)
            {
                this.table = table;
            }

            public void HandleEvent(Event currentEvent)
            {
                // The cast relies on the handler being registered for a PdfDocumentEvent type,
                // which END_PAGE is.
                PdfDocumentEvent docEvent = (PdfDocumentEvent)currentEvent;
                PdfDocument pdfDoc = docEvent.GetDocument();
                PdfPage page = docEvent.GetPage();
                Rectangle pageSize = page.GetPageSize();
                // PDF coordinates start at the bottom-left corner. The strip starts 5 points from
                // the left and bottom edges and is 25 points tall. Its width is the page width
                // minus 10, which leaves 5 points each side; an A4 page 595 wide gives a 585-point
                // strip.
                float tableHeight = 25;
                float coordX = 5;
                float coordY = 5;
                float width = pageSize.GetWidth() - 10;
                Rectangle rect = new Rectangle(coordX, coordY, width, tableHeight);

                // A new Canvas is bound to each page's rectangle and closed right after drawing.
                // The same Table instance is rendered again for every page that fires the event.
                new Canvas(page, rect).Add(table).Close();
            }
        }
    }
}
