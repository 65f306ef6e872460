/*
 * Builds a multi-page sales-order PDF from one PedidoDeVendaModel. The constructor stores the
 * model, sets margins of 5 on every side and runs Body at once, and Body passes each section to
 * the inherited Add in reading order. Page one holds the dealership header, title, client,
 * vehicle, a grid of payment blocks with summaries, a short accessories list and signature lines.
 * A forced page break then leads to the additional information, and the rest depends on whether
 * Pedido.Acessorio has items. With none, page two gets a continuation header and signature lines;
 * with items, page two ends with date and seller text and a third page lists the accessories with
 * a computed discount total.
 */
using iText.IO.Image;
using iText.Kernel.Colors;
using iText.Kernel.Pdf;
using iText.Layout;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Utils.CNPComponentes;
using System;
using MelveLin.Fabrica.Selrozo.Relatorios.Resources;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    /// <summary>
    /// The report is built entirely in the constructor, so the model must be fully populated before
    /// construction. Revenda, Pedido, Cliente and Veiculo must be non-null, and so must the Pedido
    /// collections that are enumerated. A null in any of them surfaces as an exception from the
    /// constructor. Pedido.Financiadora is the only nested value that is checked for null first.
    /// </summary>
    public class PedidoDeVendaReport : Report
    {
        /// <summary>
        /// Set once in the constructor and read throughout Body. Values go into the layout as
        /// supplied: those passed straight to new Paragraph must already be formatted strings, and
        /// the interpolated ones use their default text form. Amounts are never recomputed from
        /// each other; the accessory discount total is the only figure Body calculates.
        /// </summary>
        readonly PedidoDeVendaModel _model;

        /// <summary>
        /// Size 10 for the dealership name in each header copy. The order-number box uses this
        /// value minus 3, so 10 - 3 = 7, and a change here also resizes that box.
        /// </summary>
        const int fontSizeDadosRevendaDestaque = 10;
        /// <summary>
        /// Size 7 for the ten address and contact cells of the dealership block, in every copy of
        /// the header.
        /// </summary>
        const int fontSizeDadosRevendaCorpo = 7;
        /// <summary>
        /// Size 12 for the gray section bands despite its name: the page titles and the vehicle,
        /// payment, accessories, accessory-list and additional-information bands all use it.
        /// </summary>
        const int fontSizePedidoVeiculoDestaque = 12;
        /// <summary>
        /// Used only for the 'Cliente' band, on page one and on the accessory page. It currently
        /// equals fontSizePedidoVeiculoDestaque, but the two are independent, so changing one
        /// leaves the other band sizes unchanged.
        /// </summary>
        const int fontSizeDadosClienteDestaque = 12;
        /// <summary>
        /// Body text size 7, used well beyond client data: vehicle fields, all payment tables and
        /// summaries, signatures and both accessory lists read it. The VENDEDOR cell of the second
        /// signature table uses a literal 7 instead, so changing this constant would leave that one
        /// cell at 7.
        /// </summary>
        const int fontSizeDadosClienteCorpo = 7;
        /// <summary>
        /// Size 6, applied only to the justified additional-information paragraph. It is the
        /// smallest text apart from the 5.5 used for payment-summary names.
        /// </summary>
        const int fontSizeInformacoesAdicionais = 6;

        /// <summary>
        /// Order matters here: _model is assigned before Body runs because Body reads it for every
        /// cell, and the margins are set before any content is added. Body is called from here, so
        /// the PDF content exists as soon as the object is constructed.
        /// </summary>
        public PedidoDeVendaReport(PedidoDeVendaModel model, PdfDocument pdfDoc) : base(pdfDoc)
        {
            _model = model;
            SetMargins(5, 5, 5, 5);
            Body();
        }

        /// <summary>
        /// Builds the whole layout in one pass. Every region creates fresh tables and hands them to
        /// Add, so the order of the regions below is their order on paper. Three checks on
        /// Pedido.Acessorio.Count split the tail into two variants, zero items or at least one, and
        /// exactly one variant is produced. Body is public, and a further call would build and add
        /// every section again.
        /// </summary>
        public void Body()
        {

            #region Cabeçalho

            // Six-column grid that fills exactly one row: brand logo (1), dealership logo (1),
            // nested address table (3) and order-number box (1), so 1 + 1 + 3 + 1 = 6. If a span
            // here changes and the sum exceeds 6, the table wraps the remaining cells onto a new
            // row.
            Table tableRevenda = new Table(6, true).SetWidth(UnitValue.CreatePercentValue(100));
            // Brand logo choice: when Revenda.Marca.VerificaMarca("LX") returns false, the
            // LogoSelrozo.logo resource is drawn; otherwise LogoSelrozo.logoIxlaria is drawn. The
            // image is kept in imgMarca because the continuation header adds this same instance
            // again.
            var imgMarca = new Image(ImageDataFactory.Create(!_model.Revenda.Marca.VerificaMarca("LX") ? LogoSelrozo.logo : LogoSelrozo.logoIxlaria));
            // ScaleAbsolute forces 84 by 84 regardless of the source aspect ratio, so a non-square
            // logo is stretched to a square. The dealership logo below gets the same box, which
            // keeps both logo columns equal.
            imgMarca.ScaleAbsolute(84, 84);
            tableRevenda.AddCell(new Cell(1, 1).Add(imgMarca)
                                        .SetTextAlignment(TextAlignment.LEFT)
                                        .SetBorder(Border.NO_BORDER));

            // The dealership's own logo comes from Revenda.LogoMarca through
            // ImageDataFactory.Create. That data must describe an image the library can read,
            // otherwise creation fails here before the header is added. The continuation header
            // reuses this instance, and the accessory-page header leaves this logo out.
            var img = new Image(ImageDataFactory.Create(_model.Revenda.LogoMarca));
            img.ScaleAbsolute(84, 84);
            tableRevenda.AddCell(new Cell(1, 1).Add(img)
                                               .SetTextAlignment(TextAlignment.LEFT)
                                               .SetBorder(Border.NO_BORDER));

            // Two-column address block. The dealership name spans both columns, then ten single
            // cells pair up into five rows in source order: End./Compl., Bairro/CEP, Cidade/I.E.,
            // CNPJ/Fone and E-mail/Fax. Adding or removing one field shifts every later pair by
            // one column and leaves the last row half filled.
            Table tableEnderecoRevenda = new Table(2, true).SetWidth(UnitValue.CreatePercentValue(100));
            // Concessionaria is interpolated, so a null value prints as an empty line instead of
            // throwing.
            tableEnderecoRevenda.AddCell(new Cell(1, 2).Add(new Paragraph($"{_model.Revenda.Concessionaria}"))
                                                       .SetFontSize(fontSizeDadosRevendaDestaque)
                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                       .SetBorder(Border.NO_BORDER));
            tableEnderecoRevenda.AddCell(new Cell(1, 1).Add(new Paragraph($"End.: {_model.Revenda.Endereco}"))
                                                       .SetFontSize(fontSizeDadosRevendaCorpo)
                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                       .SetBorder(Border.NO_BORDER));
            tableEnderecoRevenda.AddCell(new Cell(1, 1).Add(new Paragraph($"Compl.: {_model.Revenda.Complemento}"))
                                                       .SetFontSize(fontSizeDadosRevendaCorpo)
                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                       .SetBorder(Border.NO_BORDER));
            tableEnderecoRevenda.AddCell(new Cell(1, 1).Add(new Paragraph($"Bairro: {_model.Revenda.Bairro}"))
                                                       .SetFontSize(fontSizeDadosRevendaCorpo)
                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                       .SetBorder(Border.NO_BORDER));
            tableEnderecoRevenda.AddCell(new Cell(1, 1).Add(new Paragraph($"CEP: {_model.Revenda.CEP}"))
                                                       .SetFontSize(fontSizeDadosRevendaCorpo)
                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                       .SetBorder(Border.NO_BORDER));
            tableEnderecoRevenda.AddCell(new Cell(1, 1).Add(new Paragraph($"Cidade: {_model.Revenda.Cidade}"))
                                                       .SetFontSize(fontSizeDadosRevendaCorpo)
                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                       .SetBorder(Border.NO_BORDER));
            tableEnderecoRevenda.AddCell(new Cell(1, 1).Add(new Paragraph($"I.E.: {_model.Revenda.InscricaoEstadual}"))
                                                       .SetFontSize(fontSizeDadosRevendaCorpo)
                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                       .SetBorder(Border.NO_BORDER));
            tableEnderecoRevenda.AddCell(new Cell(1, 1).Add(new Paragraph($"CNPJ: {_model.Revenda.CNPJ}"))
                                                       .SetFontSize(fontSizeDadosRevendaCorpo)
                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                       .SetBorder(Border.NO_BORDER));
            tableEnderecoRevenda.AddCell(new Cell(1, 1).Add(new Paragraph($"Fone: {_model.Revenda.Fone}"))
                                                       .SetFontSize(fontSizeDadosRevendaCorpo)
                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                       .SetBorder(Border.NO_BORDER));
            tableEnderecoRevenda.AddCell(new Cell(1, 1).Add(new Paragraph($"E-mail: {_model.Revenda.Email}"))
                                                       .SetFontSize(fontSizeDadosRevendaCorpo)
                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                       .SetBorder(Border.NO_BORDER));
            tableEnderecoRevenda.AddCell(new Cell(1, 1).Add(new Paragraph($"Fax: {_model.Revenda.Fax}"))
                                                       .SetFontSize(fontSizeDadosRevendaCorpo)
                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                       .SetBorder(Border.NO_BORDER));
            // The address block takes three of the six header columns. CENTER here applies to the
            // outer cell, while the nested cells keep their own LEFT alignment.
            tableRevenda.AddCell(new Cell(1, 3).Add(tableEnderecoRevenda)
                                               .SetTextAlignment(TextAlignment.CENTER)
                                               .SetBorder(Border.NO_BORDER));

            // One-column box stacked vertically: a black 'Número do Pedido' heading with white
            // text, the number, a black 'Data' heading, the date, and a closing empty cell. That
            // last cell loses its left, right and bottom borders, so only its top edge shows as a
            // rule under the date. Every text cell uses fontSizeDadosRevendaDestaque - 3, which is
            // 7.
            Table tableNumeroPedidoRevenda = new Table(1, true);
            tableNumeroPedidoRevenda.AddCell(new Cell(1, 1).Add(new Paragraph("Número do Pedido"))
                                                           .SetFontSize(fontSizeDadosRevendaDestaque - 3)
                                                           .SetTextAlignment(TextAlignment.CENTER)
                                                           .SetFontColor(WebColors.GetRGBColor("#ffffff"))
                                                           .SetBackgroundColor(WebColors.GetRGBColor("#000000")));
            // NumPedido is interpolated, so numeric and string order numbers both print with their
            // default text form.
            tableNumeroPedidoRevenda.AddCell(new Cell(1, 1).Add(new Paragraph($"{_model.Pedido.NumPedido}"))
                                                           .SetFontSize(fontSizeDadosRevendaDestaque - 3)
                                                           .SetTextAlignment(TextAlignment.CENTER));
            tableNumeroPedidoRevenda.AddCell(new Cell(1, 1).Add(new Paragraph($"Data")).SetFontSize(fontSizeDadosRevendaDestaque - 3)
                                                           .SetFontSize(fontSizeDadosRevendaDestaque - 3)
                                                           .SetTextAlignment(TextAlignment.CENTER)
                                                           .SetFontColor(WebColors.GetRGBColor("#ffffff"))
                                                           .SetBackgroundColor(WebColors.GetRGBColor("#000000")));
            // DataPedido is interpolated as-is. If it is not already a string, its text follows
            // the type's default formatting and the current culture.
            tableNumeroPedidoRevenda.AddCell(new Cell(1, 1).Add(new Paragraph($"{_model.Pedido.DataPedido}"))
                                                           .SetFontSize(fontSizeDadosRevendaDestaque - 3)
                                                           .SetTextAlignment(TextAlignment.CENTER));
            tableNumeroPedidoRevenda.AddCell(new Cell(1, 1).Add(new Paragraph(""))
                                                           .SetBorderLeft(Border.NO_BORDER)
                                                           .SetBorderRight(Border.NO_BORDER)
                                                           .SetBorderBottom(Border.NO_BORDER));
            // The box fills the sixth header column, aligned right.
            tableRevenda.AddCell(new Cell(1, 1).Add(tableNumeroPedidoRevenda)
                                               .SetTextAlignment(TextAlignment.RIGHT)
                                               .SetBorder(Border.NO_BORDER));
            // The header is the first element added, so it sits at the top of page one.
            Add(tableRevenda);
            #endregion Cabeçalho

            #region Título
            // Title band: Pedido.Titulo in white on a #C0C0C0 fill, followed by an empty cell
            // whose only visible border is its top edge, which adds a gap and a rule under the
            // band. The continuation and accessory titles repeat this two-cell pattern with fixed
            // text.
            var tablePedidoVeiculo = new Table(1, true);
            tablePedidoVeiculo.AddCell(new Cell(1, 1).Add(new Paragraph(_model.Pedido.Titulo))
                                                     .SetTextAlignment(TextAlignment.CENTER)
                                                     .SetFontSize(fontSizePedidoVeiculoDestaque)
                                                     .SetFontColor(WebColors.GetRGBColor("#ffffff"))
                                                     .SetBackgroundColor(WebColors.GetRGBColor("#C0C0C0")));
            tablePedidoVeiculo.AddCell(new Cell(1, 1).Add(new Paragraph(""))
                                                     .SetBorderLeft(Border.NO_BORDER)
                                                     .SetBorderRight(Border.NO_BORDER)
                                                     .SetBorderBottom(Border.NO_BORDER));
            Add(tablePedidoVeiculo);
            #endregion Título

            #region Cliente
            // Four-column client grid. After the 'Cliente' band (span 4) the cells fill five
            // complete rows: Nome(2)+Fone+Dt Nasc.; End.(2)+Cel.+CPF/CNPJ; Bairro+Compl.+Fone
            // Com.+RG/IE; Cidade(2)+Contato(2); CEP(2)+E-mail(2). Each row sums to 4, so a new
            // field needs a span change to keep later fields on their rows. The accessory page
            // repeats this block cell for cell, so both copies must change together.
            var tableCliente = new Table(4, true);
            tableCliente.AddCell(new Cell(1, 4).Add(new Paragraph("Cliente"))
                                               .SetTextAlignment(TextAlignment.LEFT)
                                               .SetFontSize(fontSizeDadosClienteDestaque)
                                               .SetFontColor(WebColors.GetRGBColor("#000000"))
                                               .SetBackgroundColor(WebColors.GetRGBColor("#C0C0C0")));
            // Cliente.Cliente holds the customer name shown after 'Nome:'. The cell spans two
            // columns because names are usually the longest value in the first row.
            tableCliente.AddCell(new Cell(1, 2).Add(new Paragraph($"Nome: {_model.Cliente.Cliente}"))
                                               .SetFontSize(fontSizeDadosClienteCorpo)
                                               .SetTextAlignment(TextAlignment.LEFT)
                                               .SetBorder(Border.NO_BORDER));
            tableCliente.AddCell(new Cell(1, 1).Add(new Paragraph($"Fone: {_model.Cliente.Fone}"))
                                               .SetFontSize(fontSizeDadosClienteCorpo)
                                               .SetTextAlignment(TextAlignment.LEFT)
                                               .SetBorder(Border.NO_BORDER));
            tableCliente.AddCell(new Cell(1, 1).Add(new Paragraph($"Dt Nasc. / Dt Fund.: {_model.Cliente.DataNascFund}"))
                                               .SetFontSize(fontSizeDadosClienteCorpo)
                                               .SetTextAlignment(TextAlignment.LEFT)
                                               .SetBorder(Border.NO_BORDER));
            tableCliente.AddCell(new Cell(1, 2).Add(new Paragraph($"End.: {_model.Cliente.Endereco}"))
                                               .SetFontSize(fontSizeDadosClienteCorpo)
                                               .SetTextAlignment(TextAlignment.LEFT)
                                               .SetBorder(Border.NO_BORDER));
            tableCliente.AddCell(new Cell(1, 1).Add(new Paragraph($"Cel.: {_model.Cliente.Cel}"))
                                               .SetFontSize(fontSizeDadosClienteCorpo)
                                               .SetTextAlignment(TextAlignment.LEFT)
                                               .SetBorder(Border.NO_BORDER));
            tableCliente.AddCell(new Cell(1, 1).Add(new Paragraph($"CPF / CNPJ: {_model.Cliente.CPFCNPJ}"))
                                               .SetFontSize(fontSizeDadosClienteCorpo)
                                               .SetTextAlignment(TextAlignment.LEFT)
                                               .SetBorder(Border.NO_BORDER));
            tableCliente.AddCell(new Cell(1, 1).Add(new Paragraph($"Bairro: {_model.Cliente.Bairro}"))
                                               .SetFontSize(fontSizeDadosClienteCorpo)
                                               .SetTextAlignment(TextAlignment.LEFT)
                                               .SetBorder(Border.NO_BORDER));
            tableCliente.AddCell(new Cell(1, 1).Add(new Paragraph($"Compl.: {_model.Cliente.Compl}"))
                                               .SetFontSize(fontSizeDadosClienteCorpo)
                                               .SetTextAlignment(TextAlignment.LEFT)
                                               .SetBorder(Border.NO_BORDER));
            tableCliente.AddCell(new Cell(1, 1).Add(new Paragraph($"Fone Com.: {_model.Cliente.FoneCom}"))
                                               .SetFontSize(fontSizeDadosClienteCorpo)
                                               .SetTextAlignment(TextAlignment.LEFT)
                                               .SetBorder(Border.NO_BORDER));
            tableCliente.AddCell(new Cell(1, 1).Add(new Paragraph($"RG / IE: {_model.Cliente.RGIE}"))
                                               .SetFontSize(fontSizeDadosClienteCorpo)
                                               .SetTextAlignment(TextAlignment.LEFT)
                                               .SetBorder(Border.NO_BORDER));
            // From here on the last two rows use only two-column cells, so city, contact, CEP and
            // e-mail each get half the width.
            tableCliente.AddCell(new Cell(1, 2).Add(new Paragraph($"Cidade: {_model.Cliente.Cidade}"))
                                               .SetFontSize(fontSizeDadosClienteCorpo)
                                               .SetTextAlignment(TextAlignment.LEFT)
                                               .SetBorder(Border.NO_BORDER));
            tableCliente.AddCell(new Cell(1, 2).Add(new Paragraph($"Contato.: {_model.Cliente.Contato}"))
                                               .SetFontSize(fontSizeDadosClienteCorpo)
                                               .SetTextAlignment(TextAlignment.LEFT)
                                               .SetBorder(Border.NO_BORDER));
            tableCliente.AddCell(new Cell(1, 2).Add(new Paragraph($"CEP: {_model.Cliente.CEP}"))
                                               .SetFontSize(fontSizeDadosClienteCorpo)
                                               .SetTextAlignment(TextAlignment.LEFT)
                                               .SetBorder(Border.NO_BORDER));
            tableCliente.AddCell(new Cell(1, 2).Add(new Paragraph($"E-mail.: {_model.Cliente.Email}"))
                                               .SetFontSize(fontSizeDadosClienteCorpo)
                                               .SetTextAlignment(TextAlignment.LEFT)
                                               .SetBorder(Border.NO_BORDER));
            // Added directly after the title, so client data always follows the title band on page
            // one.
            Add(tableCliente);
            #endregion Cliente

            #region Dados Do Veículo
            // Three-column vehicle grid. After the band, twelve single cells form four rows in
            // source order: Modelo/Marca/Placa, Chassi/Cor Externa/Ano, Comb./Cor Interna/Portas
            // and Km./Renavam/Nro Motor; then Opcion. spans the full width. The blank lines
            // between the calls do not match these rows, because placement comes only from cell
            // order and spans.
            var tableDadosVeiculo = new Table(3, true);
            // The band reads 'Veículo ' followed by NovoUsado, so an empty NovoUsado leaves only
            // the word and a trailing space.
            tableDadosVeiculo.AddCell(new Cell(1, 3).Add(new Paragraph($"Veículo {_model.Veiculo.NovoUsado}"))
                                                    .SetTextAlignment(TextAlignment.LEFT)
                                                    .SetFontSize(fontSizePedidoVeiculoDestaque)
                                                    .SetFontColor(WebColors.GetRGBColor("#000000"))
                                                    .SetBackgroundColor(WebColors.GetRGBColor("#C0C0C0")));
            tableDadosVeiculo.AddCell(new Cell(1, 1).Add(new Paragraph($"Modelo: {_model.Veiculo.Modelo}"))
                                                    .SetFontSize(fontSizeDadosClienteCorpo)
                                                    .SetTextAlignment(TextAlignment.LEFT)
                                                    .SetBorder(Border.NO_BORDER));
            tableDadosVeiculo.AddCell(new Cell(1, 1).Add(new Paragraph($"Marca: {_model.Veiculo.Marca}"))
                                                    .SetFontSize(fontSizeDadosClienteCorpo)
                                                    .SetTextAlignment(TextAlignment.LEFT)
                                                    .SetBorder(Border.NO_BORDER));

            tableDadosVeiculo.AddCell(new Cell(1, 1).Add(new Paragraph($"Placa: {_model.Veiculo.Placa}"))
                                                    .SetFontSize(fontSizeDadosClienteCorpo)
                                                    .SetTextAlignment(TextAlignment.LEFT)
                                                    .SetBorder(Border.NO_BORDER));
            tableDadosVeiculo.AddCell(new Cell(1, 1).Add(new Paragraph($"Chassi: {_model.Veiculo.Chassi}"))
                                                    .SetFontSize(fontSizeDadosClienteCorpo)
                                                    .SetTextAlignment(TextAlignment.LEFT)
                                                    .SetBorder(Border.NO_BORDER));
            tableDadosVeiculo.AddCell(new Cell(1, 1).Add(new Paragraph($"Cor Externa: {_model.Veiculo.CorExterna}"))
                                                    .SetFontSize(fontSizeDadosClienteCorpo)
                                                    .SetTextAlignment(TextAlignment.LEFT)
                                                    .SetBorder(Border.NO_BORDER));

            // Ano is printed whole here. The additional-information section later splits this same
            // string on '/' and needs a second part, so its format matters beyond this cell.
            tableDadosVeiculo.AddCell(new Cell(1, 1).Add(new Paragraph($"Ano: {_model.Veiculo.Ano}"))
                                                    .SetFontSize(fontSizeDadosClienteCorpo)
                                                    .SetTextAlignment(TextAlignment.LEFT)
                                                    .SetBorder(Border.NO_BORDER));
            tableDadosVeiculo.AddCell(new Cell(1, 1).Add(new Paragraph($"Comb.: {_model.Veiculo.Combustivel}"))
                                                    .SetFontSize(fontSizeDadosClienteCorpo)
                                                    .SetTextAlignment(TextAlignment.LEFT)
                                                    .SetBorder(Border.NO_BORDER));
            tableDadosVeiculo.AddCell(new Cell(1, 1).Add(new Paragraph($"Cor Interna: {_model.Veiculo.CorInterna}"))
                                                    .SetFontSize(fontSizeDadosClienteCorpo)
                                                    .SetTextAlignment(TextAlignment.LEFT)
                                                    .SetBorder(Border.NO_BORDER));
            tableDadosVeiculo.AddCell(new Cell(1, 1).Add(new Paragraph($"Portas: {_model.Veiculo.Portas}"))
                                                    .SetFontSize(fontSizeDadosClienteCorpo)
                                                    .SetTextAlignment(TextAlignment.LEFT)
                                                    .SetBorder(Border.NO_BORDER));

            tableDadosVeiculo.AddCell(new Cell(1, 1).Add(new Paragraph($"Km.: {_model.Veiculo.KM}"))
                                                    .SetFontSize(fontSizeDadosClienteCorpo)
                                                    .SetTextAlignment(TextAlignment.LEFT)
                                                    .SetBorder(Border.NO_BORDER));
            tableDadosVeiculo.AddCell(new Cell(1, 1).Add(new Paragraph($"Renavam: {_model.Veiculo.Renavam}"))
                                                    .SetFontSize(fontSizeDadosClienteCorpo)
                                                    .SetTextAlignment(TextAlignment.LEFT)
                                                    .SetBorder(Border.NO_BORDER));
            tableDadosVeiculo.AddCell(new Cell(1, 1).Add(new Paragraph($"Nro Motor: {_model.Veiculo.NumMotor}"))
                                                    .SetFontSize(fontSizeDadosClienteCorpo)
                                                    .SetTextAlignment(TextAlignment.LEFT)
                                                    .SetBorder(Border.NO_BORDER));
            // Opcionais spans all three columns, so a long options list wraps across the full
            // width instead of inside one third.
            tableDadosVeiculo.AddCell(new Cell(1, 3).Add(new Paragraph($"Opcion.: {_model.Veiculo.Opcionais}"))
                                                     .SetFontSize(fontSizeDadosClienteCorpo)
                                                    .SetTextAlignment(TextAlignment.LEFT)
                                                    .SetBorder(Border.NO_BORDER));
            Add(tableDadosVeiculo);
            #endregion Dados Do Veículo

            #region Formas de Pagamento
            // Three-column outer grid that pairs payment blocks with summaries. Row one holds
            // Recursos Próprios (2) beside Resumo Pagamento (1), and row two holds Financiadora
            // (2) beside Resumo Venda (1). Rows three and four hold Veículo Usado and Outros (2
            // each), each followed by an empty filler (1). The AddCell order below is what places
            // every block, so reordering those calls moves blocks between columns and rows.
            var tableFormaPagamento = new Table(3, true);
            tableFormaPagamento.AddCell(new Cell(1, 3).Add(new Paragraph("Formas de Pagamento"))
                                                      .SetTextAlignment(TextAlignment.LEFT)
                                                      .SetFontSize(fontSizePedidoVeiculoDestaque)
                                                      .SetFontColor(WebColors.GetRGBColor("#000000"))
                                                      .SetBackgroundColor(WebColors.GetRGBColor("#C0C0C0")));
            #region Recursos próprios
            // Four columns. The block label spans all four on the #FFFFE1 background, then come
            // the headings Tipo de Pagamento (2), Vencimento and Valor. Each RecursosProprios
            // entry adds one row with the same spans, so an empty list leaves only the label and
            // headings, and a null list throws at the loop.
            var tableRecursosProprios = new Table(4, true);
            tableRecursosProprios.AddCell(new Cell(1, 4).Add(new Paragraph("01 - Recursos Próprios")).SetTextAlignment(TextAlignment.LEFT).SetFontSize(fontSizeDadosClienteCorpo).SetBackgroundColor(WebColors.GetRGBColor("#FFFFE1")).SetBorder(Border.NO_BORDER));

            // Amount headings are right-aligned to match the right-aligned values in each entry
            // row.
            tableRecursosProprios.AddCell(new Cell(1, 2).Add(new Paragraph("Tipo de Pagamento")).SetTextAlignment(TextAlignment.LEFT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            tableRecursosProprios.AddCell(new Cell(1, 1).Add(new Paragraph("Vencimento")).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            tableRecursosProprios.AddCell(new Cell(1, 1).Add(new Paragraph("Valor")).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            // TipoPagamento, Vencimento and Valor go straight into Paragraph, so each must already
            // be formatted text.
            foreach (var item in _model.Pedido.RecursosProprios)
            {
                tableRecursosProprios.AddCell(new Cell(1, 2).Add(new Paragraph(item.TipoPagamento)).SetTextAlignment(TextAlignment.LEFT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
                tableRecursosProprios.AddCell(new Cell(1, 1).Add(new Paragraph(item.Vencimento)).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
                tableRecursosProprios.AddCell(new Cell(1, 1).Add(new Paragraph(item.Valor)).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            }
            // This nested table fills the first two outer columns of row one, and the summary
            // added next takes the third.
            tableFormaPagamento.AddCell(new Cell(1, 2).Add(tableRecursosProprios).SetBorder(Border.NO_BORDER));
            #endregion Recursos próprios

            #region Resumo pagamento
            // Two columns of label and amount under a bold, right-aligned title. There is one row
            // per Resumo entry, then a fixed 'Total Veículo:' row that shows ValorLiquido. That is
            // the same value printed as 'Valor Líquido' in the sales summary, and no sum of the
            // Resumo amounts is taken.
            var tableResumoPagamento = new Table(2, true);
            tableResumoPagamento.AddCell(new Cell(1, 2).Add(new Paragraph("RESUMO PAGAMENTO")).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBold().SetBorder(Border.NO_BORDER));
            foreach (var item in _model.Pedido.Resumo)
            {
                // Each name passes through Truncate(27) before a colon is appended, and is set at
                // 5.5 rather than 7, which keeps labels short in this one-third-width column. The
                // amount cell next to it stays at the regular body size.
                tableResumoPagamento.AddCell(new Cell().Add(new Paragraph(item.Nome.Truncate(27) + ":")).SetTextAlignment(TextAlignment.LEFT).SetFontSize(5.5f).SetBorder(Border.NO_BORDER));
                tableResumoPagamento.AddCell(new Cell().Add(new Paragraph(item.Valor)).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            }
            tableResumoPagamento.AddCell(new Cell().Add(new Paragraph($"Total Veículo:")).SetTextAlignment(TextAlignment.LEFT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            // ValorLiquido is passed straight to Paragraph here, so it must be a string, just as
            // in the sales summary.
            tableResumoPagamento.AddCell(new Cell().Add(new Paragraph(_model.Pedido.ValorLiquido)).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            tableFormaPagamento.AddCell(new Cell(1, 1).Add(tableResumoPagamento).SetBorder(Border.NO_BORDER));
            #endregion Resumo pagamento

            #region Financiadora
            // Same four-column layout as Recursos Próprios, but at most one financing entry is
            // shown, and it comes from the single Pedido.Financiadora object rather than a list.
            var tablePagamentoFinanciadora = new Table(4, true);
            tablePagamentoFinanciadora.AddCell(new Cell(1, 4).Add(new Paragraph("02 - Financiadora")).SetTextAlignment(TextAlignment.LEFT).SetFontSize(fontSizeDadosClienteCorpo).SetBackgroundColor(WebColors.GetRGBColor("#FFFFE1")).SetBorder(Border.NO_BORDER));
            tablePagamentoFinanciadora.AddCell(new Cell(1, 2).Add(new Paragraph("Nome")).SetTextAlignment(TextAlignment.LEFT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            tablePagamentoFinanciadora.AddCell(new Cell(1, 1).Add(new Paragraph("Vencimento")).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            tablePagamentoFinanciadora.AddCell(new Cell(1, 1).Add(new Paragraph("Valor")).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            // Data rows appear only when Financiadora exists and its Valor is non-empty. A null
            // object, or a null or empty Valor, leaves only the label and headings, even when Nome
            // or Prazo are filled. The null test comes first so that reading Valor cannot throw.
            if (_model.Pedido.Financiadora != null && !string.IsNullOrEmpty(_model.Pedido.Financiadora.Valor))
            {
                tablePagamentoFinanciadora.AddCell(new Cell(1, 2).Add(new Paragraph(_model.Pedido.Financiadora.Nome)).SetTextAlignment(TextAlignment.LEFT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
                tablePagamentoFinanciadora.AddCell(new Cell(1, 1).Add(new Paragraph(_model.Pedido.Financiadora.Vencimento)).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
                tablePagamentoFinanciadora.AddCell(new Cell(1, 1).Add(new Paragraph(_model.Pedido.Financiadora.Valor)).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
                // Monthly value and term each take a full four-column row under the
                // Nome/Vencimento/Valor line, so financing can use up to three data rows.
                tablePagamentoFinanciadora.AddCell(new Cell(1, 4).Add(new Paragraph($"Valor ao Mês: {_model.Pedido.Financiadora.ValorMes}")).SetTextAlignment(TextAlignment.LEFT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
                tablePagamentoFinanciadora.AddCell(new Cell(1, 4).Add(new Paragraph($"Prazo: {_model.Pedido.Financiadora.Prazo}")).SetTextAlignment(TextAlignment.LEFT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            }
            // Fills the first two columns of row two, beside the sales summary added next.
            tableFormaPagamento.AddCell(new Cell(1, 2).Add(tablePagamentoFinanciadora).SetBorder(Border.NO_BORDER));
            #endregion Financiadora

            #region Resumo venda
            // Six fixed label and value rows under a bold, right-aligned title: Veículo,
            // Opcionais, Frete/Seguro, Acess./Outr.Vend., Desconto and Valor Líquido. The amounts
            // are printed exactly as supplied; nothing is added or cross-checked, so Valor Líquido
            // is whatever the model holds.
            var tableResumoVenda = new Table(2, true);
            tableResumoVenda.AddCell(new Cell(1, 2).Add(new Paragraph("RESUMO VENDA")).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBold().SetBorder(Border.NO_BORDER));
            tableResumoVenda.AddCell(new Cell(1, 1).Add(new Paragraph("Veículo:")).SetTextAlignment(TextAlignment.LEFT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            tableResumoVenda.AddCell(new Cell(1, 1).Add(new Paragraph(_model.Pedido.ValorVeiculo)).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            tableResumoVenda.AddCell(new Cell(1, 1).Add(new Paragraph("Opcionais:")).SetTextAlignment(TextAlignment.LEFT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            tableResumoVenda.AddCell(new Cell(1, 1).Add(new Paragraph(_model.Pedido.ValorOpcionais)).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            tableResumoVenda.AddCell(new Cell(1, 1).Add(new Paragraph("Frete/Seguro:")).SetTextAlignment(TextAlignment.LEFT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            tableResumoVenda.AddCell(new Cell(1, 1).Add(new Paragraph(_model.Pedido.ValorFrete)).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            tableResumoVenda.AddCell(new Cell(1, 1).Add(new Paragraph("Acess./Outr.Vend.::")).SetTextAlignment(TextAlignment.LEFT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            // ValorAcessorios is also used for both totals on the accessory page, so this one
            // field feeds three cells.
            tableResumoVenda.AddCell(new Cell(1, 1).Add(new Paragraph(_model.Pedido.ValorAcessorios)).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            tableResumoVenda.AddCell(new Cell(1, 1).Add(new Paragraph("Desconto:")).SetTextAlignment(TextAlignment.LEFT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            tableResumoVenda.AddCell(new Cell(1, 1).Add(new Paragraph(_model.Pedido.ValorDesconto)).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            tableResumoVenda.AddCell(new Cell(1, 1).Add(new Paragraph("Valor Líquido:")).SetTextAlignment(TextAlignment.LEFT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            tableResumoVenda.AddCell(new Cell(1, 1).Add(new Paragraph(_model.Pedido.ValorLiquido)).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            tableFormaPagamento.AddCell(new Cell(1, 1).Add(tableResumoVenda).SetBorder(Border.NO_BORDER));
            #endregion Resumo venda

            #region Veículo usado
            // Five-column grid whose headings are repeated for every used vehicle rather than
            // printed once. Each entry draws six rows: labels then values for
            // Renavam/Modelo(3)/Valor, for Ano/Cor/Comb./Placa(2), and for Portas/Chassi/Nro
            // Motor/Km.(2). Every row sums to 5. With no used vehicles, only the block label
            // remains.
            var tableVeiculoUsado = new Table(5, true);
            tableVeiculoUsado.AddCell(new Cell(1, 5).Add(new Paragraph("03 - Veículo Usado")).SetTextAlignment(TextAlignment.LEFT).SetFontSize(fontSizeDadosClienteCorpo).SetBackgroundColor(WebColors.GetRGBColor("#FFFFE1")).SetBorder(Border.NO_BORDER));
            foreach (var item in _model.Pedido.Usados)
            {
                tableVeiculoUsado.AddCell(new Cell(1, 1).Add(new Paragraph("Renavam")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
                tableVeiculoUsado.AddCell(new Cell(1, 3).Add(new Paragraph("Modelo")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
                tableVeiculoUsado.AddCell(new Cell(1, 1).Add(new Paragraph("Valor")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.RIGHT).SetBorder(Border.NO_BORDER));
                // The amount under 'Valor' is ValPagamento, and Modelo spans three columns like
                // its heading.
                tableVeiculoUsado.AddCell(new Cell(1, 1).Add(new Paragraph(item.Renavam)).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
                tableVeiculoUsado.AddCell(new Cell(1, 3).Add(new Paragraph(item.Modelo)).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
                tableVeiculoUsado.AddCell(new Cell(1, 1).Add(new Paragraph(item.ValPagamento)).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.RIGHT).SetBorder(Border.NO_BORDER));
                tableVeiculoUsado.AddCell(new Cell(1, 1).Add(new Paragraph("Ano")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
                tableVeiculoUsado.AddCell(new Cell(1, 1).Add(new Paragraph("Cor")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
                tableVeiculoUsado.AddCell(new Cell(1, 1).Add(new Paragraph("Comb.")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
                tableVeiculoUsado.AddCell(new Cell(1, 2).Add(new Paragraph("Placa")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
                tableVeiculoUsado.AddCell(new Cell(1, 1).Add(new Paragraph(item.AnoFabricacaoModelo)).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
                tableVeiculoUsado.AddCell(new Cell(1, 1).Add(new Paragraph(item.Cor)).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
                tableVeiculoUsado.AddCell(new Cell(1, 1).Add(new Paragraph(item.Combustivel)).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
                tableVeiculoUsado.AddCell(new Cell(1, 2).Add(new Paragraph(item.Placa)).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
                tableVeiculoUsado.AddCell(new Cell(1, 1).Add(new Paragraph("Portas")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
                tableVeiculoUsado.AddCell(new Cell(1, 1).Add(new Paragraph("Chassi")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
                tableVeiculoUsado.AddCell(new Cell(1, 1).Add(new Paragraph("Nro Motor")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
                tableVeiculoUsado.AddCell(new Cell(1, 2).Add(new Paragraph("Km.")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
                tableVeiculoUsado.AddCell(new Cell(1, 1).Add(new Paragraph(item.Portas)).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
                tableVeiculoUsado.AddCell(new Cell(1, 1).Add(new Paragraph(item.Chassi)).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
                // The value cell under 'Nro Motor' is an empty paragraph. It still has to be added
                // so that Kilometragem lands in the two columns under 'Km.'; dropping it would
                // shift the value and break the five-column rhythm for the next vehicle.
                tableVeiculoUsado.AddCell(new Cell(1, 1).Add(new Paragraph("")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
                tableVeiculoUsado.AddCell(new Cell(1, 2).Add(new Paragraph(item.Kilometragem)).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBorder(Border.NO_BORDER));
            }
            // Used vehicles take the first two columns of row three, and the empty cell after them
            // fills the third so that Outros starts a new row.
            tableFormaPagamento.AddCell(new Cell(1, 2).Add(tableVeiculoUsado).SetBorder(Border.NO_BORDER));
            tableFormaPagamento.AddCell(new Cell(1, 1).Add(new Paragraph("")).SetBorder(Border.NO_BORDER));
            #endregion Veículo usado

            #region Outros
            // Six columns so the payment name can span four. The label spans all six, then come
            // the headings Tipo de Pagamento (4), Vencimento and Valor, then one row per
            // Pedido.Outros entry with the same spans.
            var tableOutros = new Table(6, true);
            tableOutros.AddCell(new Cell(1, 6).Add(new Paragraph("04 - Outros")).SetTextAlignment(TextAlignment.LEFT).SetFontSize(fontSizeDadosClienteCorpo).SetBackgroundColor(WebColors.GetRGBColor("#FFFFE1")).SetBorder(Border.NO_BORDER));
            tableOutros.AddCell(new Cell(1, 4).Add(new Paragraph("Tipo de Pagamento:")).SetTextAlignment(TextAlignment.LEFT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            tableOutros.AddCell(new Cell(1, 1).Add(new Paragraph("Vencimento")).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            tableOutros.AddCell(new Cell(1, 1).Add(new Paragraph("Valor")).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            foreach (var aux in _model.Pedido.Outros)
            {
                tableOutros.AddCell(new Cell(1, 4).Add(new Paragraph(aux.Nome)).SetTextAlignment(TextAlignment.LEFT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
                tableOutros.AddCell(new Cell(1, 1).Add(new Paragraph(aux.Vencimento)).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
                tableOutros.AddCell(new Cell(1, 1).Add(new Paragraph(aux.Valor)).SetTextAlignment(TextAlignment.RIGHT).SetFontSize(fontSizeDadosClienteCorpo).SetBorder(Border.NO_BORDER));
            }
            tableFormaPagamento.AddCell(new Cell(1, 2).Add(tableOutros).SetBorder(Border.NO_BORDER));
            // The empty filler completes row four of the outer grid, leaving the summary column
            // blank beside Outros.
            tableFormaPagamento.AddCell(new Cell(1, 1).Add(new Paragraph("")).SetBorder(Border.NO_BORDER));
            #endregion Outros
            // The payment grid is added as one element once all four blocks and both summaries are
            // in place.
            Add(tableFormaPagamento);
            #endregion Formas de Pagamento

            #region AcessoriosVenda
            // Short accessory list on page one. A three-column outer table has a band spanning 3,
            // a nested three-column list in the first two columns and an empty cell in the third.
            // With no accessories, the band and the 'Item:' and 'Valor' headings still print.
            var tableAcessoriosVendas = new Table(3, true);
            tableAcessoriosVendas.AddCell(new Cell(1, 3).Add(new Paragraph("Acessórios / Outras Vendas"))
                                                        .SetTextAlignment(TextAlignment.LEFT)
                                                        .SetFontSize(fontSizePedidoVeiculoDestaque)
                                                        .SetFontColor(WebColors.GetRGBColor("#000000"))
                                                        .SetBackgroundColor(WebColors.GetRGBColor("#C0C0C0")));
            // Item spans two of the three inner columns and the sale value takes the third. Only
            // ValorVenda is shown here; table price and discount appear only on the accessory
            // page.
            var tableAcessoriosVendasItem = new Table(3, true);
            tableAcessoriosVendasItem.AddCell(new Cell(1, 2).Add(new Paragraph("Item:"))
                                                     .SetFontSize(fontSizeDadosClienteCorpo)
                                                    .SetTextAlignment(TextAlignment.LEFT)
                                                    .SetBorder(Border.NO_BORDER));
            tableAcessoriosVendasItem.AddCell(new Cell(1, 1).Add(new Paragraph("Valor"))
                                                             .SetFontSize(fontSizeDadosClienteCorpo)
                                                             .SetTextAlignment(TextAlignment.RIGHT)
                                                             .SetBorder(Border.NO_BORDER));
            // A null Acessorio throws here. Every later Count check reads this same collection and
            // relies on it being non-null.
            foreach (var item in _model.Pedido.Acessorio)
            {
                tableAcessoriosVendasItem.AddCell(new Cell(1, 2).Add(new Paragraph(item.Item))
                                                         .SetFontSize(fontSizeDadosClienteCorpo)
                                                        .SetTextAlignment(TextAlignment.LEFT)
                                                        .SetBorder(Border.NO_BORDER));
                tableAcessoriosVendasItem.AddCell(new Cell(1, 1).Add(new Paragraph(item.ValorVenda))
                                                                 .SetFontSize(fontSizeDadosClienteCorpo)
                                                                 .SetTextAlignment(TextAlignment.RIGHT)
                                                                 .SetBorder(Border.NO_BORDER));
            }

            tableAcessoriosVendas.AddCell(new Cell(1, 2).Add(tableAcessoriosVendasItem).SetBorder(Border.NO_BORDER));
            // The filler keeps the inner list to two thirds of the width, like the payment blocks
            // above.
            tableAcessoriosVendas.AddCell(new Cell(1, 1).Add(new Paragraph("")).SetBorder(Border.NO_BORDER));
            Add(tableAcessoriosVendas);
            #endregion AcessoriosVenda

            // An empty paragraph adds vertical space before the signature block.
            Add(new Paragraph(""));

            #region Assinaturas Pedido
            // Four-column signature block. DataPropostaAssinatura runs in bold across the row,
            // then four empty full-width rows leave writing space, then four equal cells each hold
            // an underscore rule above a role name. The '\n' in each string puts the role on its
            // own line under the rule.
            var tableAssinatura = new Table(4, true);
            tableAssinatura.AddCell(new Cell(1, 4).Add(new Paragraph($"{_model.Pedido.DataPropostaAssinatura}")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBold().SetBorder(Border.NO_BORDER));
            tableAssinatura.AddCell(new Cell(1, 4).Add(new Paragraph("")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBold().SetBorder(Border.NO_BORDER));
            tableAssinatura.AddCell(new Cell(1, 4).Add(new Paragraph("")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBold().SetBorder(Border.NO_BORDER));
            tableAssinatura.AddCell(new Cell(1, 4).Add(new Paragraph("")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBold().SetBorder(Border.NO_BORDER));
            tableAssinatura.AddCell(new Cell(1, 4).Add(new Paragraph("")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBold().SetBorder(Border.NO_BORDER));

            tableAssinatura.AddCell(new Cell(1, 1).Add(new Paragraph("______________________________\n VENDEDOR")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.CENTER).SetBorder(Border.NO_BORDER));
            tableAssinatura.AddCell(new Cell(1, 1).Add(new Paragraph("______________________________\n APROVAÇÃO DE CRÉDITO")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.CENTER).SetBorder(Border.NO_BORDER));
            tableAssinatura.AddCell(new Cell(1, 1).Add(new Paragraph("______________________________\n GERENTE DE VENDAS")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.CENTER).SetBorder(Border.NO_BORDER));
            tableAssinatura.AddCell(new Cell(1, 1).Add(new Paragraph("______________________________\n CLIENTE")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.CENTER).SetBorder(Border.NO_BORDER));
            Add(tableAssinatura);
            #endregion Assinaturas Pedido

            // Unconditional page break, so the additional information always starts on page two,
            // even when page one has room left.
            Add(new AreaBreak(iText.Layout.Properties.AreaBreakType.NEXT_PAGE));

            #region Continuação
            // The continuation header is built only for orders without accessories; Count is never
            // negative, so <= 0 means exactly zero. With accessories, page two starts directly
            // with the additional-information band, and a full header appears on the accessory
            // page instead.
            if (_model.Pedido.Acessorio.Count <= 0)
            {
                // Same 1 + 1 + 3 + 1 = 6 layout as the page-one header.
                Table tableRevendaContinuacao = new Table(6, true).SetWidth(UnitValue.CreatePercentValue(100));
                // imgMarca and img, created for page one, are added again instead of being
                // rebuilt. The accessory page creates its own brand image.
                tableRevendaContinuacao.AddCell(new Cell(1, 1).Add(imgMarca)
                                                              .SetTextAlignment(TextAlignment.LEFT)
                                                              .SetBorder(Border.NO_BORDER));
                tableRevendaContinuacao.AddCell(new Cell(1, 1).Add(img)
                                                              .SetTextAlignment(TextAlignment.LEFT)
                                                              .SetBorder(Border.NO_BORDER));

                // Address block identical to page one: the name across both columns, then the same
                // five field pairs in the same order.
                Table tableEnderecoRevendaContinuacao = new Table(2, true).SetWidth(UnitValue.CreatePercentValue(100));
                tableEnderecoRevendaContinuacao.AddCell(new Cell(1, 2).Add(new Paragraph($"{_model.Revenda.Concessionaria}"))
                                                                      .SetFontSize(fontSizeDadosRevendaDestaque)
                                                                      .SetTextAlignment(TextAlignment.LEFT)
                                                                      .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaContinuacao.AddCell(new Cell(1, 1).Add(new Paragraph($"End.: {_model.Revenda.Endereco}"))
                                                                      .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                      .SetTextAlignment(TextAlignment.LEFT)
                                                                      .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaContinuacao.AddCell(new Cell(1, 1).Add(new Paragraph($"Compl.: {_model.Revenda.Complemento}"))
                                                                      .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                      .SetTextAlignment(TextAlignment.LEFT)
                                                                      .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaContinuacao.AddCell(new Cell(1, 1).Add(new Paragraph($"Bairro: {_model.Revenda.Bairro}"))
                                                                      .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                      .SetTextAlignment(TextAlignment.LEFT)
                                                                      .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaContinuacao.AddCell(new Cell(1, 1).Add(new Paragraph($"CEP: {_model.Revenda.CEP}"))
                                                                      .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                      .SetTextAlignment(TextAlignment.LEFT)
                                                                      .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaContinuacao.AddCell(new Cell(1, 1).Add(new Paragraph($"Cidade: {_model.Revenda.Cidade}"))
                                                                      .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                      .SetTextAlignment(TextAlignment.LEFT)
                                                                      .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaContinuacao.AddCell(new Cell(1, 1).Add(new Paragraph($"I.E.: {_model.Revenda.InscricaoEstadual}"))
                                                                      .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                      .SetTextAlignment(TextAlignment.LEFT)
                                                                      .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaContinuacao.AddCell(new Cell(1, 1).Add(new Paragraph($"CNPJ: {_model.Revenda.CNPJ}"))
                                                                      .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                      .SetTextAlignment(TextAlignment.LEFT)
                                                                      .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaContinuacao.AddCell(new Cell(1, 1).Add(new Paragraph($"Fone: {_model.Revenda.Fone}"))
                                                                      .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                      .SetTextAlignment(TextAlignment.LEFT)
                                                                      .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaContinuacao.AddCell(new Cell(1, 1).Add(new Paragraph($"E-mail: {_model.Revenda.Email}"))
                                                                      .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                      .SetTextAlignment(TextAlignment.LEFT)
                                                                      .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaContinuacao.AddCell(new Cell(1, 1).Add(new Paragraph($"Fax: {_model.Revenda.Fax}"))
                                                                      .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                      .SetTextAlignment(TextAlignment.LEFT)
                                                                      .SetBorder(Border.NO_BORDER));
                tableRevendaContinuacao.AddCell(new Cell(1, 3).Add(tableEnderecoRevendaContinuacao)
                                                              .SetTextAlignment(TextAlignment.CENTER)
                                                              .SetBorder(Border.NO_BORDER));

                // Same five-cell box as page one. Number and date come from the same Pedido
                // fields, so both headers always agree.
                Table tableNumeroPedidoContinuacao = new Table(1, true);
                tableNumeroPedidoContinuacao.AddCell(new Cell(1, 1).Add(new Paragraph("Número do Pedido"))
                                                                   .SetFontSize(fontSizeDadosRevendaDestaque - 3)
                                                                   .SetTextAlignment(TextAlignment.CENTER)
                                                                   .SetFontColor(WebColors.GetRGBColor("#ffffff"))
                                                                   .SetBackgroundColor(WebColors.GetRGBColor("#000000")));
                tableNumeroPedidoContinuacao.AddCell(new Cell(1, 1).Add(new Paragraph($"{_model.Pedido.NumPedido}"))
                                                                   .SetFontSize(fontSizeDadosRevendaDestaque - 3)
                                                                   .SetTextAlignment(TextAlignment.CENTER));
                tableNumeroPedidoContinuacao.AddCell(new Cell(1, 1).Add(new Paragraph("Data"))
                                                                   .SetFontSize(fontSizeDadosRevendaDestaque - 3)
                                                                   .SetTextAlignment(TextAlignment.CENTER)
                                                                   .SetFontColor(WebColors.GetRGBColor("#ffffff"))
                                                                   .SetBackgroundColor(WebColors.GetRGBColor("#000000")));
                tableNumeroPedidoContinuacao.AddCell(new Cell(1, 1).Add(new Paragraph($"{_model.Pedido.DataPedido}"))
                                                                   .SetFontSize(fontSizeDadosRevendaDestaque - 3)
                                                                   .SetTextAlignment(TextAlignment.CENTER));
                tableNumeroPedidoContinuacao.AddCell(new Cell(1, 1).Add(new Paragraph(""))
                                                                   .SetBorderLeft(Border.NO_BORDER)
                                                                   .SetBorderRight(Border.NO_BORDER)
                                                                   .SetBorderBottom(Border.NO_BORDER));
                tableRevendaContinuacao.AddCell(new Cell(1, 1).Add(tableNumeroPedidoContinuacao)
                                                              .SetTextAlignment(TextAlignment.RIGHT)
                                                              .SetBorder(Border.NO_BORDER));
                Add(tableRevendaContinuacao);

                var tablePedidoVeiculoContinuacao = new Table(1, true);
                // This title is fixed text instead of Pedido.Titulo, and it uses the same
                // white-on-gray band and top-rule spacer.
                tablePedidoVeiculoContinuacao.AddCell(new Cell(1, 1).Add(new Paragraph("Pedido de Veículos Continuação"))
                                                                    .SetTextAlignment(TextAlignment.CENTER)
                                                                    .SetFontSize(fontSizePedidoVeiculoDestaque)
                                                                    .SetFontColor(WebColors.GetRGBColor("#ffffff"))
                                                                    .SetBackgroundColor(WebColors.GetRGBColor("#C0C0C0")));
                tablePedidoVeiculoContinuacao.AddCell(new Cell(1, 1).Add(new Paragraph(""))
                                                                    .SetBorderLeft(Border.NO_BORDER)
                                                                    .SetBorderRight(Border.NO_BORDER)
                                                                    .SetBorderBottom(Border.NO_BORDER));
                Add(tablePedidoVeiculoContinuacao);
            }
            #endregion Continuação

            #region Informacoes Adiocionais 
            // Two-column block: the band across both columns, then Previsão de Entrega and
            // Vendedor side by side. A full-width cell holds the combined text built below, and a
            // closing cell shows only its top border.
            var tableInformacoesAdicionais = new Table(2, true);
            tableInformacoesAdicionais.AddCell(new Cell(1, 2).Add(new Paragraph("Informações Adicionais"))
                                                                .SetTextAlignment(TextAlignment.LEFT)
                                                                .SetFontSize(fontSizePedidoVeiculoDestaque)
                                                                .SetFontColor(WebColors.GetRGBColor("#000000"))
                                                                .SetBackgroundColor(WebColors.GetRGBColor("#C0C0C0")));
            tableInformacoesAdicionais.AddCell(new Cell(1, 1).Add(new Paragraph($"Previsão de Entrega: {_model.Pedido.PrevisaoEntrega}"))
                                                            .SetTextAlignment(TextAlignment.LEFT)
                                                            .SetFontSize(fontSizeDadosClienteCorpo)
                                                            .SetBorder(Border.NO_BORDER));
            tableInformacoesAdicionais.AddCell(new Cell(1, 1).Add(new Paragraph($"Vendedor: {_model.Pedido.Vendedor}"))
                                                            .SetTextAlignment(TextAlignment.LEFT)
                                                            .SetFontSize(fontSizeDadosClienteCorpo)
                                                            .SetBorder(Border.NO_BORDER));

            // Starts empty, so the combined text gets an extra block only when both the brand and
            // the fuel conditions below hold.
            string modeloInformacaoAdicional = "";
            // Takes the part after the first '/' of Veiculo.Ano, so '2021/2022' gives '2022'. This
            // runs for every brand, before the brand check, so an Ano with no '/' throws
            // IndexOutOfRangeException even when the year is never used. '2021/' gives an empty
            // string, which the check below treats as 0.
            string anoModelo = _model.Veiculo.Ano.Split("/")[1];

            // The && means int.Parse runs only when Marca equals "TOYO" exactly, compared
            // case-sensitively. Example: Ano '2021/2022' gives 2022 >= 2022, which passes;
            // '2020/2021' gives 2021, which fails; '2021/' becomes '0' and fails. A model year
            // like '2022A' throws FormatException when the brand matches.
            if (_model.Revenda.Marca == "TOYO" && (int.Parse(String.IsNullOrEmpty(anoModelo) ? "0" : anoModelo) >= 2022))
            {
                // Within that case, the block is added only for CodigoCombustivel "D" or "F". Any
                // other code, including null, leaves it empty.
                if (_model.Veiculo.CodigoCombustivel == "D" || _model.Veiculo.CodigoCombustivel == "F")
                {
                    // The two leading newlines put a blank line between this block and the tax
                    // line it is appended to.
                    modeloInformacaoAdicional =
                    "\n\n" +
                    "SE EQUIPADO COM SISTEMA DPF \n" +
                    "SEU VEÍCULO ESTÁ EQUIPADO COM O FILTRO DPF QUE REDUZ AO MÁXIMO A EMISSÃO DE GASES INADEQUADOS, AJUDANDO ASSIM O MEIO AMBIENTE.\n" +
                    "UTILIZE SEMPRE COMBUSTÍVEL DE BAIXO ENXOFRE(DIESEL S10) CONFORME ESPECIFICADO NO MANUAL DO PROPRIETÁRIO.\n" +
                    "A UTILIZAÇÃO DE COMBUSTÍVEL INADEQUADO PODE DANIFICAR O MOTOR E O SISTEMA DE EXAUSTÃO DO SEU VEÍCULO E NÃO ESTARÃO COBERTOS PELA GARANTIA.";
                }
            }
            // Final text: sale type, a fixed declaration line, then 'IMPOSTOS:' followed by
            // Pedido.Observacoes, then the optional block. The '\n' breaks split lines inside this
            // single paragraph, so all of it shares one cell, one size and one alignment.
            var informacoesAdicionais = $"TIPO DE VENDA: {_model.Pedido.TipoVenda}\n DECLARO HAVER RECEBIDO INFORMACOES EM CUMPRIMENTO À LEI NR.13.111/15.\n IMPOSTOS: {_model.Pedido.Observacoes}" + modeloInformacaoAdicional;
            // Size 6 and justified across both columns, which lets long text fill the width
            // evenly.
            tableInformacoesAdicionais.AddCell(new Cell(1, 2).Add(new Paragraph(informacoesAdicionais))
                                                                .SetFontSize(fontSizeInformacoesAdicionais)
                                                                .SetTextAlignment(TextAlignment.JUSTIFIED));
            tableInformacoesAdicionais.AddCell(new Cell(1, 2).Add(new Paragraph("")).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER).SetBorderBottom(Border.NO_BORDER));
            Add(tableInformacoesAdicionais);
            #endregion Informacoes Adiocionais 

            #region Assinaturas
            // With accessories, page two ends with the proposal date in bold and delivery forecast
            // plus seller in a plain line, with no signature rules. The accessory page adds none
            // either, so in this variant signature lines appear only on page one.
            if (_model.Pedido.Acessorio.Count > 0)
            {
                Add(new Paragraph(""));
                Add(new Paragraph($"{_model.Pedido.DataPropostaAssinatura}").SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBold());
                // The gap between the two fields is literal spaces inside one string, so both
                // values share a single line.
                Add(new Paragraph($"Previsão de Entrega: {_model.Pedido.PrevisaoEntrega}        Vendedor: {_model.Pedido.Vendedor}").SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT));
            }

            // This is the exact complement of the previous check, so exactly one of the two
            // closing variants is added.
            if (_model.Pedido.Acessorio.Count <= 0)
            {
                Add(new Paragraph(""));
                // Same layout as the page-one signature block, so an order without accessories has
                // signature lines on both pages.
                var tablePedidoNormalAssinatura = new Table(4, true);
                tablePedidoNormalAssinatura.AddCell(new Cell(1, 4).Add(new Paragraph($"{_model.Pedido.DataPropostaAssinatura}")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBold().SetBorder(Border.NO_BORDER));
                tablePedidoNormalAssinatura.AddCell(new Cell(1, 4).Add(new Paragraph("")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBold().SetBorder(Border.NO_BORDER));
                tablePedidoNormalAssinatura.AddCell(new Cell(1, 4).Add(new Paragraph("")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBold().SetBorder(Border.NO_BORDER));
                tablePedidoNormalAssinatura.AddCell(new Cell(1, 4).Add(new Paragraph("")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBold().SetBorder(Border.NO_BORDER));
                tablePedidoNormalAssinatura.AddCell(new Cell(1, 4).Add(new Paragraph("")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.LEFT).SetBold().SetBorder(Border.NO_BORDER));

                tablePedidoNormalAssinatura.AddCell(new Cell(1, 1).Add(new Paragraph("______________________________\n VENDEDOR")).SetFontSize(7).SetTextAlignment(TextAlignment.CENTER).SetBorder(Border.NO_BORDER));
                tablePedidoNormalAssinatura.AddCell(new Cell(1, 1).Add(new Paragraph("______________________________\n APROVAÇÃO DE CRÉDITO")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.CENTER).SetBorder(Border.NO_BORDER));
                tablePedidoNormalAssinatura.AddCell(new Cell(1, 1).Add(new Paragraph("______________________________\n GERENTE DE VENDAS")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.CENTER).SetBorder(Border.NO_BORDER));
                tablePedidoNormalAssinatura.AddCell(new Cell(1, 1).Add(new Paragraph("______________________________\n CLIENTE")).SetFontSize(fontSizeDadosClienteCorpo).SetTextAlignment(TextAlignment.CENTER).SetBorder(Border.NO_BORDER));
                Add(tablePedidoNormalAssinatura);
            }
            #endregion Assinaturas

            #region Acessorios
            // Accessory page, built only when there is at least one accessory. The page break
            // places it after page two, on a page of its own.
            if (_model.Pedido.Acessorio.Count > 0)
            {
                Add(new AreaBreak(iText.Layout.Properties.AreaBreakType.NEXT_PAGE));

                // Header variant without the dealership logo: brand logo (1), address block (4)
                // and order-number box (1) still total 6.
                Table tableRevendaPedidoAcessorio = new Table(6, true).SetWidth(UnitValue.CreatePercentValue(100));
                // A new Image is created with the same VerificaMarca rule as page one instead of
                // reusing imgMarca, and it is scaled to the same 84 by 84.
                var imgMarcaPedidoAcessorio = new Image(ImageDataFactory.Create(!_model.Revenda.Marca.VerificaMarca("LX") ? LogoSelrozo.logo : LogoSelrozo.logoIxlaria));
                imgMarcaPedidoAcessorio.ScaleAbsolute(84, 84);
                tableRevendaPedidoAcessorio.AddCell(new Cell(1, 1).Add(imgMarcaPedidoAcessorio)
                                                            .SetTextAlignment(TextAlignment.LEFT)
                                                            .SetBorder(Border.NO_BORDER));

                Table tableEnderecoRevendaPedidoAcessorio = new Table(2, true).SetWidth(UnitValue.CreatePercentValue(100));
                tableEnderecoRevendaPedidoAcessorio.AddCell(new Cell(1, 2).Add(new Paragraph($"{_model.Revenda.Concessionaria}"))
                                                                          .SetFontSize(fontSizeDadosRevendaDestaque)
                                                                          .SetTextAlignment(TextAlignment.LEFT)
                                                                          .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"End.: {_model.Revenda.Endereco}"))
                                                                          .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                          .SetTextAlignment(TextAlignment.LEFT)
                                                                          .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Compl.: {_model.Revenda.Complemento}"))
                                                                          .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                          .SetTextAlignment(TextAlignment.LEFT)
                                                                          .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Bairro: {_model.Revenda.Bairro}"))
                                                                          .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                          .SetTextAlignment(TextAlignment.LEFT)
                                                                          .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"CEP: {_model.Revenda.CEP}"))
                                                                          .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                          .SetTextAlignment(TextAlignment.LEFT)
                                                                          .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Cidade: {_model.Revenda.Cidade}"))
                                                                          .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                          .SetTextAlignment(TextAlignment.LEFT)
                                                                          .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"I.E.: {_model.Revenda.InscricaoEstadual}"))
                                                                          .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                          .SetTextAlignment(TextAlignment.LEFT)
                                                                          .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"CNPJ: {_model.Revenda.CNPJ}"))
                                                                          .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                          .SetTextAlignment(TextAlignment.LEFT)
                                                                          .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Fone: {_model.Revenda.Fone}"))
                                                                          .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                          .SetTextAlignment(TextAlignment.LEFT)
                                                                          .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"E-mail: {_model.Revenda.Email}"))
                                                                          .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                          .SetTextAlignment(TextAlignment.LEFT)
                                                                          .SetBorder(Border.NO_BORDER));
                tableEnderecoRevendaPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Fax: {_model.Revenda.Fax}"))
                                                                          .SetFontSize(fontSizeDadosRevendaCorpo)
                                                                          .SetTextAlignment(TextAlignment.LEFT)
                                                                          .SetBorder(Border.NO_BORDER));
                // A span of 4 instead of 3 takes the column left free by the missing dealership
                // logo, so the box still lands in the sixth column.
                tableRevendaPedidoAcessorio.AddCell(new Cell(1, 4).Add(tableEnderecoRevendaPedidoAcessorio)
                                                                  .SetTextAlignment(TextAlignment.CENTER)
                                                                  .SetBorder(Border.NO_BORDER));

                // Same order-number box as the other headers, fed from the same NumPedido and
                // DataPedido.
                Table tableNumeroPedidoRevendaPedidoAcessorio = new Table(1, true);
                tableNumeroPedidoRevendaPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph("Número do Pedido"))
                                                                              .SetFontSize(fontSizeDadosRevendaDestaque - 3)
                                                                              .SetTextAlignment(TextAlignment.CENTER)
                                                                              .SetFontColor(WebColors.GetRGBColor("#ffffff"))
                                                                              .SetBackgroundColor(WebColors.GetRGBColor("#000000")));
                tableNumeroPedidoRevendaPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"{_model.Pedido.NumPedido}"))
                                                                              .SetFontSize(fontSizeDadosRevendaDestaque - 3)
                                                                              .SetTextAlignment(TextAlignment.CENTER));
                tableNumeroPedidoRevendaPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Data")).SetFontSize(fontSizeDadosRevendaDestaque - 3)
                                                                              .SetFontSize(fontSizeDadosRevendaDestaque - 3)
                                                                              .SetTextAlignment(TextAlignment.CENTER)
                                                                              .SetFontColor(WebColors.GetRGBColor("#ffffff"))
                                                                              .SetBackgroundColor(WebColors.GetRGBColor("#000000")));
                tableNumeroPedidoRevendaPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"{_model.Pedido.DataPedido}"))
                                                                              .SetFontSize(fontSizeDadosRevendaDestaque - 3)
                                                                              .SetTextAlignment(TextAlignment.CENTER));
                tableNumeroPedidoRevendaPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph(""))
                                                                              .SetBorderLeft(Border.NO_BORDER)
                                                                              .SetBorderRight(Border.NO_BORDER)
                                                                              .SetBorderBottom(Border.NO_BORDER));
                tableRevendaPedidoAcessorio.AddCell(new Cell(1, 1).Add(tableNumeroPedidoRevendaPedidoAcessorio)
                                                                  .SetTextAlignment(TextAlignment.RIGHT)
                                                                  .SetBorder(Border.NO_BORDER));
                Add(tableRevendaPedidoAcessorio);

                #region Titulo
                // Fixed title for the accessory page, using the same band-plus-rule pattern as the
                // other titles.
                var tablePedidoVeiculoPedidoAcessorio = new Table(1, true);
                tablePedidoVeiculoPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph("Pedido de Venda de Acessorios"))
                                                                        .SetTextAlignment(TextAlignment.CENTER)
                                                                        .SetFontSize(fontSizePedidoVeiculoDestaque)
                                                                        .SetFontColor(WebColors.GetRGBColor("#ffffff"))
                                                                        .SetBackgroundColor(WebColors.GetRGBColor("#C0C0C0")));
                tablePedidoVeiculoPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph(""))
                                                                        .SetBorderLeft(Border.NO_BORDER)
                                                                        .SetBorderRight(Border.NO_BORDER)
                                                                        .SetBorderBottom(Border.NO_BORDER));
                Add(tablePedidoVeiculoPedidoAcessorio);
                #endregion Titulo


                #region Cliente
                // Client block identical to page one, with the same five full rows. Both copies
                // must be edited together to keep the pages consistent.
                var tableClientePedidoAcessorio = new Table(4, true);
                tableClientePedidoAcessorio.AddCell(new Cell(1, 4).Add(new Paragraph("Cliente"))
                                                                  .SetTextAlignment(TextAlignment.LEFT)
                                                                  .SetFontSize(fontSizeDadosClienteDestaque)
                                                                  .SetFontColor(WebColors.GetRGBColor("#000000"))
                                                                  .SetBackgroundColor(WebColors.GetRGBColor("#C0C0C0")));
                tableClientePedidoAcessorio.AddCell(new Cell(1, 2).Add(new Paragraph($"Nome: {_model.Cliente.Cliente}"))
                                                                  .SetFontSize(fontSizeDadosClienteCorpo)
                                                                  .SetTextAlignment(TextAlignment.LEFT)
                                                                  .SetBorder(Border.NO_BORDER));
                tableClientePedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Fone: {_model.Cliente.Fone}"))
                                                                  .SetFontSize(fontSizeDadosClienteCorpo)
                                                                  .SetTextAlignment(TextAlignment.LEFT)
                                                                  .SetBorder(Border.NO_BORDER));
                tableClientePedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Dt Nasc. / Dt Fund.: {_model.Cliente.DataNascFund}"))
                                                                  .SetFontSize(fontSizeDadosClienteCorpo)
                                                                  .SetTextAlignment(TextAlignment.LEFT)
                                                                  .SetBorder(Border.NO_BORDER));
                tableClientePedidoAcessorio.AddCell(new Cell(1, 2).Add(new Paragraph($"End.: {_model.Cliente.Endereco}"))
                                                                  .SetFontSize(fontSizeDadosClienteCorpo)
                                                                  .SetTextAlignment(TextAlignment.LEFT)
                                                                  .SetBorder(Border.NO_BORDER));
                tableClientePedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Cel.: {_model.Cliente.Cel}"))
                                                                  .SetFontSize(fontSizeDadosClienteCorpo)
                                                                  .SetTextAlignment(TextAlignment.LEFT)
                                                                  .SetBorder(Border.NO_BORDER));
                tableClientePedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"CPF / CNPJ: {_model.Cliente.CPFCNPJ}"))
                                                                  .SetFontSize(fontSizeDadosClienteCorpo)
                                                                  .SetTextAlignment(TextAlignment.LEFT)
                                                                  .SetBorder(Border.NO_BORDER));
                tableClientePedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Bairro: {_model.Cliente.Bairro}"))
                                                                  .SetFontSize(fontSizeDadosClienteCorpo)
                                                                  .SetTextAlignment(TextAlignment.LEFT)
                                                                  .SetBorder(Border.NO_BORDER));
                tableClientePedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Compl.: {_model.Cliente.Compl}"))
                                                                  .SetFontSize(fontSizeDadosClienteCorpo)
                                                                  .SetTextAlignment(TextAlignment.LEFT)
                                                                  .SetBorder(Border.NO_BORDER));
                tableClientePedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Fone Com.: {_model.Cliente.FoneCom}"))
                                                                  .SetFontSize(fontSizeDadosClienteCorpo)
                                                                  .SetTextAlignment(TextAlignment.LEFT)
                                                                  .SetBorder(Border.NO_BORDER));
                tableClientePedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"RG / IE: {_model.Cliente.RGIE}"))
                                                                  .SetFontSize(fontSizeDadosClienteCorpo)
                                                                  .SetTextAlignment(TextAlignment.LEFT)
                                                                  .SetBorder(Border.NO_BORDER));
                tableClientePedidoAcessorio.AddCell(new Cell(1, 2).Add(new Paragraph($"Cidade: {_model.Cliente.Cidade}"))
                                                                  .SetFontSize(fontSizeDadosClienteCorpo)
                                                                  .SetTextAlignment(TextAlignment.LEFT)
                                                                  .SetBorder(Border.NO_BORDER));
                tableClientePedidoAcessorio.AddCell(new Cell(1, 2).Add(new Paragraph($"Contato.: {_model.Cliente.Contato}"))
                                                                  .SetFontSize(fontSizeDadosClienteCorpo)
                                                                  .SetTextAlignment(TextAlignment.LEFT)
                                                                  .SetBorder(Border.NO_BORDER));
                tableClientePedidoAcessorio.AddCell(new Cell(1, 2).Add(new Paragraph($"CEP: {_model.Cliente.CEP}"))
                                                                  .SetFontSize(fontSizeDadosClienteCorpo)
                                                                  .SetTextAlignment(TextAlignment.LEFT)
                                                                  .SetBorder(Border.NO_BORDER));
                tableClientePedidoAcessorio.AddCell(new Cell(1, 2).Add(new Paragraph($"E-mail.: {_model.Cliente.Email}"))
                                                                  .SetFontSize(fontSizeDadosClienteCorpo)
                                                                  .SetTextAlignment(TextAlignment.LEFT)
                                                                  .SetBorder(Border.NO_BORDER));
                Add(tableClientePedidoAcessorio);
                #endregion Cliente

                #region Dados Do Veículo
                // Vehicle block identical to page one: the same four three-field rows plus the
                // full-width Opcion. row.
                var tableDadosVeiculoPedidoAcessorio = new Table(3, true);
                tableDadosVeiculoPedidoAcessorio.AddCell(new Cell(1, 3).Add(new Paragraph($"Veículo {_model.Veiculo.NovoUsado}"))
                                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                                       .SetFontSize(fontSizePedidoVeiculoDestaque)
                                                                       .SetFontColor(WebColors.GetRGBColor("#000000"))
                                                                       .SetBackgroundColor(WebColors.GetRGBColor("#C0C0C0")));
                tableDadosVeiculoPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Modelo: {_model.Veiculo.Modelo}"))
                                                                       .SetFontSize(fontSizeDadosClienteCorpo)
                                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                                       .SetBorder(Border.NO_BORDER));
                tableDadosVeiculoPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Marca: {_model.Veiculo.Marca}"))
                                                                       .SetFontSize(fontSizeDadosClienteCorpo)
                                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                                       .SetBorder(Border.NO_BORDER));

                tableDadosVeiculoPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Placa: {_model.Veiculo.Placa}"))
                                                                       .SetFontSize(fontSizeDadosClienteCorpo)
                                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                                       .SetBorder(Border.NO_BORDER));
                tableDadosVeiculoPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Chassi: {_model.Veiculo.Chassi}"))
                                                                       .SetFontSize(fontSizeDadosClienteCorpo)
                                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                                       .SetBorder(Border.NO_BORDER));
                tableDadosVeiculoPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Cor Externa: {_model.Veiculo.CorExterna}"))
                                                                       .SetFontSize(fontSizeDadosClienteCorpo)
                                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                                       .SetBorder(Border.NO_BORDER));

                tableDadosVeiculoPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Ano: {_model.Veiculo.Ano}"))
                                                                       .SetFontSize(fontSizeDadosClienteCorpo)
                                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                                       .SetBorder(Border.NO_BORDER));
                tableDadosVeiculoPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Comb.: {_model.Veiculo.Combustivel}"))
                                                                       .SetFontSize(fontSizeDadosClienteCorpo)
                                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                                       .SetBorder(Border.NO_BORDER));
                tableDadosVeiculoPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Cor Interna: {_model.Veiculo.CorInterna}"))
                                                                       .SetFontSize(fontSizeDadosClienteCorpo)
                                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                                       .SetBorder(Border.NO_BORDER));
                tableDadosVeiculoPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Portas: {_model.Veiculo.Portas}"))
                                                                       .SetFontSize(fontSizeDadosClienteCorpo)
                                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                                       .SetBorder(Border.NO_BORDER));

                tableDadosVeiculoPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Km.: {_model.Veiculo.KM}"))
                                                                       .SetFontSize(fontSizeDadosClienteCorpo)
                                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                                       .SetBorder(Border.NO_BORDER));
                tableDadosVeiculoPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Renavam: {_model.Veiculo.Renavam}"))
                                                                       .SetFontSize(fontSizeDadosClienteCorpo)
                                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                                       .SetBorder(Border.NO_BORDER));
                tableDadosVeiculoPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph($"Nro Motor: {_model.Veiculo.NumMotor}"))
                                                                       .SetFontSize(fontSizeDadosClienteCorpo)
                                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                                       .SetBorder(Border.NO_BORDER));
                tableDadosVeiculoPedidoAcessorio.AddCell(new Cell(1, 3).Add(new Paragraph($"Opcion.: {_model.Veiculo.Opcionais}"))
                                                                         .SetFontSize(fontSizeDadosClienteCorpo)
                                                                       .SetTextAlignment(TextAlignment.LEFT)
                                                                       .SetBorder(Border.NO_BORDER));
                Add(tableDadosVeiculoPedidoAcessorio);
                #endregion Dados Do Veículo

                #region Lista dos acessórios 
                // Nine columns so that Item can span six while the three amount columns stay
                // narrow. The band spans 9, the headings are Item (6), Valor Tabela, Valor
                // Desconto and Valor Venda, then come one row per accessory and a total row, each
                // summing to 9.
                var tableAcessoriosPedidoAcessorio = new Table(9, true);
                tableAcessoriosPedidoAcessorio.AddCell(new Cell(1, 9).Add(new Paragraph("Acessórios do Pedido de Venda"))
                                                     .SetTextAlignment(TextAlignment.LEFT)
                                                     .SetFontSize(fontSizePedidoVeiculoDestaque)
                                                     .SetFontColor(WebColors.GetRGBColor("#000000"))
                                                     .SetBackgroundColor(WebColors.GetRGBColor("#C0C0C0")));
                tableAcessoriosPedidoAcessorio.AddCell(new Cell(1, 6).Add(new Paragraph("Item:"))
                                                            .SetTextAlignment(TextAlignment.LEFT)
                                                            .SetFontSize(fontSizeDadosClienteCorpo)
                                                            .SetBorder(Border.NO_BORDER));
                tableAcessoriosPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph("Valor Tabela"))
                                                                     .SetTextAlignment(TextAlignment.RIGHT)
                                                                     .SetFontSize(fontSizeDadosClienteCorpo)
                                                                     .SetBorder(Border.NO_BORDER));
                tableAcessoriosPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph("Valor Desconto"))
                                                                     .SetTextAlignment(TextAlignment.RIGHT)
                                                                     .SetFontSize(fontSizeDadosClienteCorpo)
                                                                     .SetBorder(Border.NO_BORDER));
                tableAcessoriosPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph("Valor Venda"))
                                                                     .SetTextAlignment(TextAlignment.RIGHT)
                                                                     .SetFontSize(fontSizeDadosClienteCorpo)
                                                                     .SetBorder(Border.NO_BORDER));
                // Running sum of the per-item discounts, the only figure in the report that Body
                // computes. It starts at 0 and is only printed in this branch, which runs with at
                // least one accessory.
                float totalValorDesconto = 0;
                foreach (var item in _model.Pedido.Acessorio)
                {
                    // Each accessory fills one row: the name across six columns and its three
                    // amounts as printed strings.
                    tableAcessoriosPedidoAcessorio.AddCell(new Cell(1, 6).Add(new Paragraph(item.Item))
                                                                 .SetTextAlignment(TextAlignment.LEFT)
                                                                 .SetFontSize(fontSizeDadosClienteCorpo)
                                                                 .SetBorder(Border.NO_BORDER));
                    tableAcessoriosPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph(item.ValorTabela))
                                                                     .SetTextAlignment(TextAlignment.RIGHT)
                                                                     .SetFontSize(fontSizeDadosClienteCorpo)
                                                                     .SetBorder(Border.NO_BORDER));
                    tableAcessoriosPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph(item.ValorDesconto))
                                                     .SetTextAlignment(TextAlignment.RIGHT)
                                                     .SetFontSize(fontSizeDadosClienteCorpo)
                                                     .SetBorder(Border.NO_BORDER));
                    // Each ValorDesconto string is converted with ToFloat and cast to float before
                    // it is added. If ToFloat returns 10 and 5.5 for two items, the sum is 15.5.
                    // The displayed discount strings are printed separately, so the total depends
                    // on ToFloat reading them the same way.
                    totalValorDesconto += (float)item.ValorDesconto.ToFloat();
                    tableAcessoriosPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph(item.ValorVenda))
                                                                     .SetTextAlignment(TextAlignment.RIGHT)
                                                                     .SetFontSize(fontSizeDadosClienteCorpo)
                                                                     .SetBorder(Border.NO_BORDER));
                }

                // Total row: 'Total:' right-aligned across the six Item columns, then one cell
                // under each amount heading.
                tableAcessoriosPedidoAcessorio.AddCell(new Cell(1, 6).Add(new Paragraph("Total:"))
                                                     .SetTextAlignment(TextAlignment.RIGHT)
                                                     .SetFontSize(fontSizeDadosClienteCorpo)
                                                     .SetBorder(Border.NO_BORDER));
                // Under Valor Tabela the total shows Pedido.ValorAcessorios, not a sum of the
                // items' ValorTabela values.
                tableAcessoriosPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph(_model.Pedido.ValorAcessorios))
                                                                     .SetTextAlignment(TextAlignment.RIGHT)
                                                                     .SetFontSize(fontSizeDadosClienteCorpo)
                                                                     .SetBorder(Border.NO_BORDER));
                // Formatted with "C", the current thread culture's currency pattern, so its
                // symbol, separators and decimal places follow that culture rather than the
                // strings supplied in the model. The sum of 15.5 above prints as a currency amount
                // rounded to the culture's currency digits.
                tableAcessoriosPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph(totalValorDesconto.ToString("C")))
                                                                     .SetTextAlignment(TextAlignment.RIGHT)
                                                                     .SetFontSize(fontSizeDadosClienteCorpo)
                                                                     .SetBorder(Border.NO_BORDER));
                // Under Valor Venda the same ValorAcessorios is printed again. No sum of
                // ValorVenda is taken, so this total matches the rows only if the model's figures
                // are consistent.
                tableAcessoriosPedidoAcessorio.AddCell(new Cell(1, 1).Add(new Paragraph(_model.Pedido.ValorAcessorios))
                                                                     .SetTextAlignment(TextAlignment.RIGHT)
                                                                     .SetFontSize(fontSizeDadosClienteCorpo)
                                                                     .SetBorder(Border.NO_BORDER));
                // The accessory list is the last element added, ending the accessory page and the
                // report.
                Add(tableAcessoriosPedidoAcessorio);
                #endregion Lista dos acessórios 
            }
            #endregion
        }
    }
}
