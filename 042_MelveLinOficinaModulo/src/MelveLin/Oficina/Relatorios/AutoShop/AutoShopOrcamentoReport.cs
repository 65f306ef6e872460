/*
 * Builds a vehicle service estimate as PDF bytes, in either a full A4 layout or a 200-point-wide
 * Bematech strip layout, and can also send the estimate through a WhatsApp module. The constructor
 * loads one AutoShopOrcamentoModel, and every later method reads that same model. CreatePDF reads
 * a configured layout method name and chooses the strip layout when the name contains BEMATECH.
 * Both layouts append iTextSharp tables row by row through a page-event object, and after many
 * additions they reset its FechouPagina flag from "S" to "N" while setting its Header flag to "S".
 * The strip layout keeps its document in a field that every Bematech helper writes to between Open
 * and Close.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using MelveLin.Geral;
using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Relatorios.AutoShop;
using MelveLin.DTO.Models.Televendas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Oficina.Model;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Relatorios.AutoShop.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Veiculo.Modulo;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace MelveLin.Oficina.Relatorios.AutoShop
{

    /// <summary>
    /// One instance serves one estimate. The model is fetched once, in the constructor, and is
    /// never refreshed. Changes made to the stored estimate after construction therefore do not
    /// appear in PDFs or WhatsApp messages built by the same instance. A new instance is needed to
    /// pick them up.
    /// </summary>
    public class AutoShopOrcamentoReport
    {
        /// <summary>
        /// Shared 8-point body font for every Bematech helper. It is mutable: the unlinked parts
        /// and services loops switch it to strikethrough for rejected rows and back with
        /// SetStyle(-1). Any text drawn with it between those two calls inherits the struck style,
        /// so a new loop that changes its style has to reset it before the next row or helper uses
        /// it.
        /// </summary>
        private readonly Font FontH1 = new Font()
        {
            Size = 8
        };

        /// <summary>
        /// Used only as a relative column width in the A4 payments table. There, SetWidths scales
        /// {27, 200, 80, 27, 200, 80}, which sums to 614, to the locked 570 points. Each 200
        /// becomes about 185.7 points and each 27 about 25.1.
        /// </summary>
        private const float TamanhoLinhaSemMargens = 200f;

        /// <summary>
        /// Document for the strip layout. It is stored as a field rather than a local variable so
        /// that all Bematech helpers can append to it. It is valid only between Open and Close
        /// inside GeraPDFPadraoBematech. Calling a helper at any other time targets a document that
        /// is null, not yet opened, or already closed.
        /// </summary>
        private iTextSharp.text.Document PdfDocBematech;

        /// <summary>
        /// Estimate data loaded once by the constructor: header, customer, vehicle, unlinked parts
        /// and services, solicitations with linked parts and services, plain solicitations,
        /// payments and additional info. Both layouts and both WhatsApp methods read it. None of
        /// the shown methods assigns to it after the constructor.
        /// </summary>
        private AutoShopOrcamentoModel Model;
        /// <summary>
        /// Company code, passed to the data loader, the layout lookup and the WhatsApp module.
        /// Setting it after construction does not reload Model.
        /// </summary>
        public int Empresa { get; set; }
        /// <summary>
        /// Branch code, used together with Empresa in the same three places. Like Empresa, changing
        /// it later affects only later layout lookups and WhatsApp sends, not the data already
        /// loaded.
        /// </summary>
        public int Revenda { get; set; }
        /// <summary>
        /// Identifies the contact whose estimate is loaded. It is also the identifier sent in the
        /// atendimento and televendas WhatsApp messages, and it is the fallback number shown in the
        /// strip title when NroOrcamento is not greater than 0.
        /// </summary>
        public long Contato { get; set; }


        /// <summary>
        /// Stores the three keys and loads the model immediately, so any failure in the data module
        /// surfaces when the report object is constructed rather than when a PDF is requested. The
        /// fourth argument given to the loader is always 0 in this constructor.
        /// </summary>
        public AutoShopOrcamentoReport(int empresa, int revenda, long contato)
        {
            Empresa = empresa;
            Revenda = revenda;
            Contato = contato;
            Model = new AutoShopOrcamentoModulo(Empresa, Revenda, Contato, 0).ObterDados();
        }

        /// <summary>
        /// Returns the finished PDF bytes in the layout configured for this company and branch. The
        /// layout is looked up for the AutoShopOrcamento document type, and only the Metodo text of
        /// the result is used. The method then calls one of the two generators directly; it does
        /// not invoke the configured method by name.
        /// </summary>
        public byte[] CreatePDF()
        {
            var metodo = new OfiParametroModulo().MetodoModeloLayout(Empresa, Revenda, DocumentosParaEscolhaDoLayoutEnum.AutoShopOrcamento, true).Metodo;
            if (!string.IsNullOrWhiteSpace(metodo))
            {
                var Myinfo = typeof(AutoShopOrcamentoReport).GetMethod(metodo);
            }


            byte[] bytes;
            // The check upper-cases the name and looks for BEMATECH anywhere in it. For example, a
            // configured name such as "GeraBematech58" selects the strip layout. A null, empty,
            // whitespace or any other name falls back to the A4 layout.
            if (metodo != null && metodo.ToUpper().Contains("BEMATECH"))
                bytes = GeraPDFPadraoBematech();
            else
                bytes = CreatePDFPadraoA4();

            return bytes;
        }

        /// <summary>
        /// Writes the A4 estimate in a fixed section order. The sections are: disclaimer and
        /// customer, vehicle, solicitations with their linked services and parts, unlinked
        /// services, unlinked parts, a combined totalizer when anything is linked, plain
        /// solicitations, payments, additional info, and the signature block. Every table is locked
        /// at 570 points and left-aligned. Most rows are separate tables, so the page-event flag
        /// can be checked after each row is added. The stream and the document are disposed by the
        /// using declarations when the method exits, on success or on failure.
        /// </summary>
        public byte[] CreatePDFPadraoA4()
        {
            using MemoryStream st = new MemoryStream();
            using iTextSharp.text.Document document = new iTextSharp.text.Document(
                PageSize.A4,
                15, 15, 126, 70);

            // The document was created on A4 with margins of 15 points left, 15 right, 126 top and
            // 70 bottom. The page-event object receives the header data and a true flag here,
            // whereas the strip layout passes false.
            try
            {

                // One event object serves the whole run. Its FechouPagina and Header string flags
                // are read and written by this method after many Add calls. Sharing the same
                // instance is what lets those flags carry across sections.
                var itext = new AutoShopOrcamentoITextEvents(Model.Header, true);

                PdfWriter pdfWriter = PdfWriter.GetInstance(document, st);

                // The handler is assigned before document.Open, so it is already attached when the
                // document opens and its first page begins.
                pdfWriter.PageEvent = itext;



                // From here on, content flows onto pages in the order of the Add calls. This
                // method positions nothing absolutely; page breaks happen wherever the tables run
                // out of room.
                document.Open();

                //criando as tabelas...
                PdfPCell PdfCell;

                //criando as fontes que serão usadas...
                Font Font = new Font();
                // Body font for data cells. For rejected unlinked rows it is toggled to
                // strikethrough, so every cell created from it after the toggle and before
                // SetStyle(-1) is struck through. This includes cells of the same row built later
                // in the loop.
                Font.Size = 8;

                Font FontFooter = new Font();
                FontFooter.Size = 7;

                Font Fonte_Negrito_Tamanho_Normal = new Font();
                // 8.5-point font for section headings and the 5-point spacer cells. Only its size
                // is set, so it uses the library's default family and style.
                Fonte_Negrito_Tamanho_Normal.Size = 8.5f;


                //primeira tabela que será Cliente...
                PdfPTable TableCliente = new PdfPTable(1);
                // HorizontalAlignment 0 left-aligns the table. LockedWidth with TotalWidth 570
                // fixes the width in points instead of as a page percentage. The single relative
                // width then gives the only column all 570 points.
                TableCliente.HorizontalAlignment = 0;
                TableCliente.LockedWidth = true;
                TableCliente.TotalWidth = 570F;
                TableCliente.LockedWidth = true;
                TableCliente.SetWidths(new int[] { 570 });


                //aqui a primeira linha da tabela cliente...
                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph("NÃO É DOCUMENTO FISCAL - NÃO É VÁLIDO COMO RECIBO E COMO GARANTIA DE MERCADORIA - NÃO COMPROVA PAGAMENTO", Fonte_Negrito_Tamanho_Normal))));

                //configurando as bordas...
                PdfCell.BorderWidthTop = 1;
                PdfCell.BorderWidthLeft = 1;
                PdfCell.BorderWidthRight = 1;
                PdfCell.BorderWidthBottom = 1;

                PdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                // A fixed height of 15 keeps the disclaimer row at one 15-point line, whatever
                // length the text has.
                PdfCell.FixedHeight = 15;

                //adicionando a celula na tabela...
                TableCliente.AddCell(PdfCell);

                // Running totals for the final totalizer. TotalVitem collects services and
                // TotalPgeral collects parts. They first receive each solicitation's linked sums,
                // which count every row, and later the approved unlinked rows. Example: linked
                // services of 100.00 and 50.00 plus an approved unlinked service of 200.00 give
                // TotalVitem 350.00.
                decimal TotalVitem = 0, TotalPgeral = 0;
                //criando uma celula em branco e colocando na tabela para dar um espaçamento...
                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(string.Empty, Fonte_Negrito_Tamanho_Normal))));

                // Border 0 with height 5 produces an empty 5-point gap with no lines. The same
                // spacer pattern opens each heading block below.
                PdfCell.Border = 0;
                PdfCell.FixedHeight = 5;

                TableCliente.AddCell(PdfCell);


                // The section heading is a fully boxed 15-point row. The rows beneath it have no
                // top border, so the heading's bottom line serves as their top edge.
                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(" CLIENTE", Fonte_Negrito_Tamanho_Normal))));

                PdfCell.BorderWidthTop = 1;
                PdfCell.BorderWidthBottom = 1;
                PdfCell.BorderWidthRight = 1;
                PdfCell.BorderWidthLeft = 1;

                PdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                PdfCell.FixedHeight = 15;

                //colocando a celula na tabela...
                TableCliente.AddCell(PdfCell);

                //aqui adiciono essa primeira tabela no documento...
                document.Add(TableCliente);

                //aqui a segunda tabela que contem os dados do cliente...
                PdfPTable TableCliente2 = new PdfPTable(4);
                TableCliente2.HorizontalAlignment = 0;
                TableCliente2.TotalWidth = 570F;
                TableCliente2.LockedWidth = true;

                // The relative widths 143, 143, 103 and 181 sum to 570, so they map one to one
                // onto points. The name cell spans the first two columns (286 points), the home
                // phone takes 103 and the e-mail 181, which fills the first row exactly.
                TableCliente2.SetWidths(new int[] { 143, 143, 103, 181 });

                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph("Nome.: " + Model.Cliente.Nome, Font))));

                PdfCell.Colspan = 2;
                PdfCell.Rowspan = 1;
                PdfCell.Border = 0;

                // A zero part is left blank, but the " - " separator is always printed. DDD 11
                // with number 32345678 gives "Tel. Res.: 11 - 3234-5678", while no data gives
                // "Tel. Res.:  - ". The # placeholders drop leading zeros, so a seven-digit
                // 1234567 prints as "123-4567".
                PdfPCell registro_complemento_email = new PdfPCell(new Phrase(new Phrase(new Paragraph("Tel. Res.: " + ((Model.Cliente.DddTelefone > 0) ? Model.Cliente.DddTelefone.ToString() : "")
                                                    + " - " + ((Model.Cliente.Telefone > 0) ? Model.Cliente.Telefone.ToString("####-####") : ""), Font))));
                registro_complemento_email.Border = 0;


                PdfPCell PdfCellEmail = new PdfPCell((new Phrase(new Paragraph("E-Mail: " + Model.Cliente.EmailCasa, Font))));
                PdfCellEmail.Border = 0;


                TableCliente2.AddCell(PdfCell);
                TableCliente2.AddCell(registro_complemento_email);
                TableCliente2.AddCell(PdfCellEmail);


                //Aqui segunda linha..
                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph("End.: " + Model.Cliente.Endereco, Font))));
                PdfCell.Colspan = 2;
                PdfCell.Border = 0;


                // Filled from DddFax and Fax under the label Tel. Com. It follows the same rule as
                // the home phone: zero parts are blank and the dash always appears.
                PdfPCell bairro_faturamento = new PdfPCell(new Phrase(new Phrase(new Paragraph("Tel. Com.: " + ((Model.Cliente.DddFax > 0) ? Model.Cliente.DddFax.ToString() : "")
                                                                                   + " - " + ((Model.Cliente.Fax > 0) ? Model.Cliente.Fax.ToString("####-####") : ""), Font))));
                bairro_faturamento.Border = 0;

                // FisJur "J" selects the CNPJ mask; any other value, including null, selects the
                // CPF mask. The CNPJ text goes through ToLong before formatting, so 12345678000195
                // prints as "12.345.678/0001-95", and a CPF of 12345678909 prints as
                // "123.456.789-09". Every digit is a 0 placeholder, so leading zeros are kept.
                PdfPCell cliente_fisjur = new PdfPCell(new Phrase(new Phrase(new Paragraph("CPF/CNPJ: " + (((Model.Cliente.FisJur == "J")) ?
                                                                                                         Model.Cliente.Cnpj.ToLong().ToString(@"00\.000\.000\/0000\-00") : Model.Cliente.Cpf.ToString(@"000\.000\.000\-00")), Font))));
                cliente_fisjur.Border = 0;


                // Second row: the address spans two columns (286 points), and the commercial phone
                // (103) and CPF/CNPJ (181) fill the rest.
                TableCliente2.AddCell(PdfCell);
                TableCliente2.AddCell(bairro_faturamento);
                TableCliente2.AddCell(cliente_fisjur);


                //Aqui terceira linha...
                PdfPCell bairro_lugacliente = new PdfPCell(new Phrase(new Phrase(new Paragraph("Bairro: " + Model.Cliente.Bairro, Font))));
                bairro_lugacliente.Border = 0;

                PdfPCell complemento_lugacliente = new PdfPCell(new Phrase(new Phrase(new Paragraph("Compl.: " + Model.Cliente.Complemento, Font))));
                complemento_lugacliente.Border = 0;

                // The mobile mask has one more digit before the dash: 912345678 prints as
                // "91234-5678". The DDD and the dash follow the same blank-on-zero rule as the
                // other phones.
                PdfPCell cidade_faturamento = new PdfPCell(new Phrase(new Phrase(new Paragraph("Tel. Cel.: " + ((Model.Cliente.DddCelular > 0) ? Model.Cliente.DddCelular.ToString() : "")
                                                                                 + " - " + ((Model.Cliente.Celular > 0) ? Model.Cliente.Celular.ToString("#####-####") : ""), Font))));
                cidade_faturamento.Border = 0;

                PdfPCell rg_ie = new PdfPCell(new Phrase(new Phrase(new Paragraph("RG/IE: " + Model.Cliente.RgIe, Font))));
                rg_ie.Border = 0;


                TableCliente2.AddCell(bairro_lugacliente);
                TableCliente2.AddCell(complemento_lugacliente);
                TableCliente2.AddCell(cidade_faturamento);
                TableCliente2.AddCell(rg_ie);


                //aqui quarta linha...
                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph("Cidade.: " + Model.Cliente.Cidade, Font))));
                PdfCell.Colspan = 2;
                PdfCell.Border = 0;

                PdfPCell cidade_prop = new PdfPCell(new Phrase(new Phrase(new Paragraph("UF: " + Model.Cliente.Uf, Font))));
                cidade_prop.Border = 0;

                // Every digit is forced, so a leading zero in the CEP is printed. A value of
                // 1310100 gives "01310-100".
                PdfPCell tefone_comercial = new PdfPCell(new Phrase(new Phrase(new Paragraph("CEP: " + Model.Cliente.Cep.ToString("00000-000"), Font))));
                tefone_comercial.Border = 0;

                TableCliente2.AddCell(PdfCell);
                TableCliente2.AddCell(cidade_prop);
                TableCliente2.AddCell(tefone_comercial);

                document.Add(TableCliente2);

                //veiculo...

                TableCliente = new PdfPTable(1);
                TableCliente.HorizontalAlignment = 0;
                TableCliente.LockedWidth = true;
                TableCliente.TotalWidth = 570F;
                TableCliente.LockedWidth = true;
                TableCliente.SetWidths(new int[] { 570 });

                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(string.Empty, Fonte_Negrito_Tamanho_Normal))));
                PdfCell.Border = 0;
                PdfCell.FixedHeight = 5;

                TableCliente.AddCell(PdfCell);

                // The leading space in " Veículo", as in the other headings, keeps the text off
                // the left border.
                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(" Veículo", Fonte_Negrito_Tamanho_Normal))));

                PdfCell.BorderWidthTop = 1;
                PdfCell.BorderWidthBottom = 1;
                PdfCell.BorderWidthRight = 1;
                PdfCell.BorderWidthLeft = 1;

                PdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                PdfCell.FixedHeight = 15;
                TableCliente.AddCell(PdfCell);

                document.Add(TableCliente);

                //veiculos_2...
                PdfPTable TableCliente3 = new PdfPTable(4);
                TableCliente3.HorizontalAlignment = 0;
                TableCliente3.TotalWidth = 570F;
                TableCliente3.LockedWidth = true;
                // The vehicle grid uses relative widths 143, 181, 103 and 143, which again sum to
                // 570 points.
                TableCliente3.SetWidths(new int[] { 143, 181, 103, 143 });


                PdfPCell chassi = new PdfPCell(new Phrase(new Phrase(new Paragraph("Chassi: " + Model.Veiculo.Chassi, Font))));
                chassi.Border = 0;

                // The model cell joins the model code and its description with " - ". If the
                // description is empty, the text ends with the dash.
                PdfPCell modelo = new PdfPCell(new Phrase(new Phrase(new Paragraph("Modelo: " + Model.Veiculo.Modelo + " - " + Model.Veiculo.DesModelo, Font))));
                modelo.Border = 0;

                PdfPCell marca = new PdfPCell(new Phrase(new Phrase(new Paragraph("Marca: " + Model.Veiculo.Marca, Font))));
                marca.Border = 0;

                PdfPCell placa = new PdfPCell(new Phrase(new Phrase(new Paragraph("Placa: " + Model.Veiculo.Placa, Font))));
                placa.Border = 0;

                PdfPCell cor = new PdfPCell(new Phrase(new Phrase(new Paragraph("Cor: " + Model.Veiculo.Cor, Font))));
                cor.Border = 0;

                //aqui eu adiciono na tabela 4 colunas..
                TableCliente3.AddCell(chassi);
                TableCliente3.AddCell(modelo);
                TableCliente3.AddCell(marca);
                TableCliente3.AddCell(placa);
                TableCliente3.AddCell(cor);

                // The fabrication year and model year are joined by a slash, for example
                // "Ano/Modelo: 2019/2020".
                PdfPCell vei_anofabri = new PdfPCell(new Phrase(new Phrase(new Paragraph($"Ano/Modelo: {Model.Veiculo.AnoFabricacao}/{Model.Veiculo.AnoModelo}", Font))));
                vei_anofabri.Border = 0;

                PdfPCell vei_anomodelo = new PdfPCell(new Phrase(new Phrase(new Paragraph("KM: " + Model.Veiculo.Km.ToString("##.###.###") + "   Comb.: " + Model.Veiculo.Combustivel, Font))));
                vei_anomodelo.Colspan = 3;
                vei_anomodelo.Border = 0;

                TableCliente3.AddCell(vei_anofabri);
                TableCliente3.AddCell(vei_anomodelo);

                document.Add(TableCliente3);

                // The linked section appears only when the model has at least one
                // solicitation-with-items entry. Entries whose service and part lists are both
                // empty print nothing, but still pass through the totals step at the end of the
                // loop, adding zero.
                if (Model.SolicitacoesPecasServicos.Any())
                {
                    TableCliente = new PdfPTable(1);
                    TableCliente.HorizontalAlignment = 0;
                    TableCliente.LockedWidth = true;
                    TableCliente.TotalWidth = 570F;
                    TableCliente.LockedWidth = true;
                    TableCliente.SetWidths(new int[] { 570 });

                    PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(string.Empty, Fonte_Negrito_Tamanho_Normal))));
                    PdfCell.Border = 0;
                    PdfCell.FixedHeight = 5;

                    TableCliente.AddCell(PdfCell);

                    // Heading for the linked section. It is printed once, before the loop, only
                    // when the list has entries.
                    PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph("Solicitações", Fonte_Negrito_Tamanho_Normal))));

                    PdfCell.BorderWidthTop = 1;
                    PdfCell.BorderWidthBottom = 1;
                    PdfCell.BorderWidthRight = 1;
                    PdfCell.BorderWidthLeft = 1;

                    PdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    PdfCell.FixedHeight = 15;
                    TableCliente.AddCell(PdfCell);

                    document.Add(TableCliente);

                    foreach (var item in Model.SolicitacoesPecasServicos)
                    {
                        // Per-solicitation sums, reset for every entry. TotalSItem adds each
                        // linked service's ValTotal and TotalPItem each linked part's ValTotal,
                        // without looking at Aprovado, so rejected linked items still count here.
                        decimal TotalSItem = 0, TotalPItem = 0;

                        if (item.ServicosSolicitacao.Count > 0 || item.PecasSolicitacao.Count > 0)
                        {
                            TableCliente = new PdfPTable(1);
                            TableCliente.HorizontalAlignment = 0;
                            TableCliente.TotalWidth = 570F;
                            TableCliente.LockedWidth = true;
                            TableCliente.SetWidths(new int[] { 570 });

                            document.Add(TableCliente);

                            PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph("", Font))));

                            PdfCell.BorderWidthTop = 0;
                            PdfCell.BorderWidthBottom = 0;
                            PdfCell.BorderWidthRight = 0;
                            PdfCell.BorderWidthLeft = 0;
                            PdfCell.FixedHeight = 5;

                            PdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                            TableCliente.AddCell(PdfCell);

                            document.Add(TableCliente);

                            TableCliente = new PdfPTable(1);
                            TableCliente.HorizontalAlignment = 0;
                            TableCliente.TotalWidth = 570F;
                            TableCliente.LockedWidth = true;
                            TableCliente.SetWidths(new int[] { 570 });

                            //primeira celula...
                            PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(item.DesSolicitacao, Font))));

                            // The description box has top, left and right borders but no bottom
                            // line. It therefore opens straight into the Serviços or Peças heading
                            // that is added next.
                            PdfCell.BorderWidthTop = 1;
                            PdfCell.BorderWidthBottom = 0;
                            PdfCell.BorderWidthRight = 1;
                            PdfCell.BorderWidthLeft = 1;
                            PdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                            PdfCell.FixedHeight = 15;

                            TableCliente.AddCell(PdfCell);

                            document.Add(TableCliente);

                            // Handshake with the page-event object. If FechouPagina reads "S", it
                            // is cleared to "N" and Header is set to "S". The same three lines
                            // follow most Add calls below, so an "S" left by the event object is
                            // consumed at the first check after it appears.
                            if (itext.FechouPagina == "S")
                            {
                                itext.FechouPagina = "N";
                                itext.Header = "S";
                            }

                            if (item.ServicosSolicitacao.Count > 0)
                            {
                                TableCliente = new PdfPTable(1);
                                TableCliente.HorizontalAlignment = 0;
                                TableCliente.LockedWidth = true;
                                TableCliente.TotalWidth = 570F;
                                TableCliente.LockedWidth = true;
                                TableCliente.SetWidths(new int[] { 570 });

                                // Services heading for one solicitation. It is boxed on all four
                                // sides and is followed by the seven-column header row.
                                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(" Serviços", Fonte_Negrito_Tamanho_Normal))));

                                PdfCell.BorderWidthTop = 1;
                                PdfCell.BorderWidthBottom = 1;
                                PdfCell.BorderWidthRight = 1;
                                PdfCell.BorderWidthLeft = 1;

                                PdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                                PdfCell.FixedHeight = 15;
                                TableCliente.AddCell(PdfCell);

                                document.Add(TableCliente);

                                // Seven columns of 25, 80, 215, 60, 60, 60 and 70, summing to 570:
                                // item, service code, description, standard time, unit value,
                                // discount and total. The heading row, every service row and the
                                // row tables all reuse these widths, so the columns line up across
                                // separately added tables.
                                PdfPTable SolicitacaoServ = new PdfPTable(7);
                                SolicitacaoServ.HorizontalAlignment = 0;
                                SolicitacaoServ.TotalWidth = 570F;
                                SolicitacaoServ.LockedWidth = true;
                                SolicitacaoServ.SetWidths(new int[] { 25, 80, 215, 60, 60, 60, 70 });

                                // Only the first heading cell has a left border. Every cell draws
                                // a right and a bottom border, so side by side they form a grid
                                // with single vertical lines rather than doubled ones.
                                PdfPCell cabecalhoItem = new PdfPCell(new Phrase(new Phrase(new Paragraph("Item", Font))));
                                cabecalhoItem.BorderWidthTop = 0;
                                cabecalhoItem.BorderWidthBottom = 1;
                                cabecalhoItem.BorderWidthLeft = 1;
                                cabecalhoItem.BorderWidthRight = 1;

                                cabecalhoItem.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                                PdfPCell cabecalhoCodigo = new PdfPCell(new Phrase(new Phrase(new Paragraph("Código do Serviço", Font))));
                                cabecalhoCodigo.BorderWidthTop = 0;
                                cabecalhoCodigo.BorderWidthBottom = 1;
                                cabecalhoCodigo.BorderWidthLeft = 0;
                                cabecalhoCodigo.BorderWidthRight = 1;

                                cabecalhoCodigo.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                                PdfPCell cabecalhoDescricao = new PdfPCell(new Phrase(new Phrase(new Paragraph("Descrição do Serviço", Font))));
                                cabecalhoDescricao.BorderWidthTop = 0;
                                cabecalhoDescricao.BorderWidthBottom = 1;
                                cabecalhoDescricao.BorderWidthLeft = 0;
                                cabecalhoDescricao.BorderWidthRight = 1;

                                cabecalhoDescricao.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                                PdfPCell tempo_padrao = new PdfPCell(new Phrase(new Phrase(new Paragraph("Tempo Padrão", Font))));
                                tempo_padrao.BorderWidthTop = 0;
                                tempo_padrao.BorderWidthBottom = 1;
                                tempo_padrao.BorderWidthLeft = 0;
                                tempo_padrao.BorderWidthRight = 1;

                                tempo_padrao.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                                PdfPCell valor_unit = new PdfPCell(new Phrase(new Phrase(new Paragraph("Vlr. Unitário", Font))));
                                valor_unit.BorderWidthTop = 0;
                                valor_unit.BorderWidthBottom = 1;
                                valor_unit.BorderWidthLeft = 0;
                                valor_unit.BorderWidthRight = 1;

                                valor_unit.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                                PdfPCell valor_desc = new PdfPCell(new Phrase(new Phrase(new Paragraph("Vlr. Desconto", Font))));
                                valor_desc.BorderWidthTop = 0;
                                valor_desc.BorderWidthBottom = 1;
                                valor_desc.BorderWidthLeft = 0;
                                valor_desc.BorderWidthRight = 1;

                                valor_desc.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                                PdfPCell vtot_padrao = new PdfPCell(new Phrase(new Phrase(new Paragraph("Valor Total", Font))));
                                vtot_padrao.BorderWidthTop = 0;
                                vtot_padrao.BorderWidthBottom = 1;
                                vtot_padrao.BorderWidthLeft = 0;
                                vtot_padrao.BorderWidthRight = 1;

                                vtot_padrao.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                                //Aqui eu adiciono na tabela as celulas especificadas acima...
                                SolicitacaoServ.AddCell(cabecalhoItem);
                                SolicitacaoServ.AddCell(cabecalhoCodigo);
                                SolicitacaoServ.AddCell(cabecalhoDescricao);
                                SolicitacaoServ.AddCell(tempo_padrao);
                                SolicitacaoServ.AddCell(valor_unit);
                                SolicitacaoServ.AddCell(valor_desc);
                                SolicitacaoServ.AddCell(vtot_padrao);

                                //aqui adiciono a tabela..
                                document.Add(SolicitacaoServ);

                                // Each service becomes its own seven-column table, added on its
                                // own, so the flag check can run after every row. Numeric cells
                                // use "N2" with the current culture's separators: 1.5 hours prints
                                // as 1.50, and 1234.5 prints as 1,234.50 or 1.234,50 depending on
                                // the culture.
                                foreach (var servicoSolicitacao in item.ServicosSolicitacao)
                                {
                                    PdfPTable linhaServico = new PdfPTable(7);
                                    linhaServico.HorizontalAlignment = 0;
                                    linhaServico.TotalWidth = 570F;
                                    linhaServico.LockedWidth = true;
                                    linhaServico.SetWidths(new int[] { 25, 80, 215, 60, 60, 60, 70 });

                                    // The item number is printed with plain ToString, without
                                    // padding or grouping.
                                    var numeroItem = servicoSolicitacao.Item;
                                    PdfPCell item_ = new PdfPCell(new Phrase(new Phrase(new Paragraph(numeroItem.ToString(), Font))));
                                    item_.BorderWidthTop = 0;
                                    item_.BorderWidthBottom = 1;
                                    item_.BorderWidthLeft = 1;
                                    item_.BorderWidthRight = 1;
                                    item_.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                                    item_.FixedHeight = 15;

                                    PdfPCell codigo_ = new PdfPCell(new Phrase(new Phrase(new Paragraph(servicoSolicitacao.CodServico, Font))));
                                    codigo_.BorderWidthTop = 0;
                                    codigo_.BorderWidthBottom = 1;
                                    codigo_.BorderWidthLeft = 0;
                                    codigo_.BorderWidthRight = 1;
                                    codigo_.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                                    codigo_.FixedHeight = 15;

                                    PdfPCell descricao_ = new PdfPCell(new Phrase(new Phrase(new Paragraph(servicoSolicitacao.DesServico, Font))));
                                    descricao_.BorderWidthTop = 0;
                                    descricao_.BorderWidthBottom = 1;
                                    descricao_.BorderWidthLeft = 0;
                                    descricao_.BorderWidthRight = 1;
                                    descricao_.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                                    descricao_.FixedHeight = 15;

                                    // The type of valorCelula is inferred from Tempo and then
                                    // reused for the unit, discount and total values. Those
                                    // properties must therefore be assignable to that same type,
                                    // or the code does not compile.
                                    var valorCelula = servicoSolicitacao.Tempo;
                                    PdfPCell tempopadrao = new PdfPCell(new Phrase(new Phrase(new Paragraph(valorCelula.ToString("N2"), Font))));
                                    tempopadrao.BorderWidthTop = 0;
                                    tempopadrao.BorderWidthBottom = 1;
                                    tempopadrao.BorderWidthLeft = 0;
                                    tempopadrao.BorderWidthRight = 1;
                                    tempopadrao.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                                    tempopadrao.FixedHeight = 15;

                                    valorCelula = servicoSolicitacao.ValUnitario;
                                    PdfPCell valorunit = new PdfPCell(new Phrase(new Phrase(new Paragraph(valorCelula.ToString("N2"), Font))));
                                    valorunit.BorderWidthTop = 0;
                                    valorunit.BorderWidthBottom = 1;
                                    valorunit.BorderWidthLeft = 0;
                                    valorunit.BorderWidthRight = 1;
                                    valorunit.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                                    valorunit.FixedHeight = 15;

                                    valorCelula = servicoSolicitacao.ValDesconto;
                                    PdfPCell valordesc = new PdfPCell(new Phrase(new Phrase(new Paragraph(valorCelula.ToString("N2"), Font))));
                                    valordesc.BorderWidthTop = 0;
                                    valordesc.BorderWidthBottom = 1;
                                    valordesc.BorderWidthLeft = 0;
                                    valordesc.BorderWidthRight = 1;
                                    valordesc.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                                    valordesc.FixedHeight = 15;

                                    valorCelula = servicoSolicitacao.ValTotal;
                                    PdfPCell valorTotal = new PdfPCell(new Phrase(new Phrase(new Paragraph(valorCelula.ToString("N2"), Font))));
                                    valorTotal.BorderWidthTop = 0;
                                    valorTotal.BorderWidthBottom = 1;
                                    valorTotal.BorderWidthLeft = 0;
                                    valorTotal.BorderWidthRight = 1;
                                    valorTotal.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                                    valorTotal.FixedHeight = 15;

                                    linhaServico.AddCell(item_);
                                    linhaServico.AddCell(codigo_);
                                    linhaServico.AddCell(descricao_);
                                    linhaServico.AddCell(tempopadrao);
                                    linhaServico.AddCell(valorunit);
                                    linhaServico.AddCell(valordesc);
                                    linhaServico.AddCell(valorTotal);

                                    document.Add(linhaServico);

                                    if (itext.FechouPagina == "S")
                                    {
                                        itext.FechouPagina = "N";
                                        itext.Header = "S";
                                    }

                                    // ValTotal is converted to decimal before it is added. Every
                                    // linked service row counts toward TotalSItem, whatever its
                                    // Aprovado value.
                                    TotalSItem = TotalSItem + (decimal)servicoSolicitacao.ValTotal;
                                }

                                //Aqui depois de imprimir todos os itens eu meio que faço um cabeçalho finalizando o relatorio..
                                //Então eu estou criando uma tabela que só serão cabeçalhos...
                                PdfPTable tabelaTotalServicos = new PdfPTable(7);
                                // The services total row reuses the seven widths. The label spans
                                // the first five columns (25+80+215+60+60 = 440 points) and the
                                // value sits in the sixth, 60-point column.
                                tabelaTotalServicos.HorizontalAlignment = 0;
                                tabelaTotalServicos.TotalWidth = 570F;
                                tabelaTotalServicos.LockedWidth = true;
                                tabelaTotalServicos.SetWidths(new int[] { 25, 80, 215, 60, 60, 60, 70 });

                                PdfPCell rotuloTotalSolicitacao = new PdfPCell(new Phrase(new Phrase(new Paragraph("Total Estimado de Serviços:", Font))));
                                rotuloTotalSolicitacao.Colspan = 5;
                                rotuloTotalSolicitacao.BorderWidthTop = 0;
                                rotuloTotalSolicitacao.BorderWidthBottom = 1;
                                rotuloTotalSolicitacao.BorderWidthLeft = 1;
                                rotuloTotalSolicitacao.BorderWidthRight = 1;
                                rotuloTotalSolicitacao.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                                rotuloTotalSolicitacao.VerticalAlignment = PdfPCell.ALIGN_CENTER;
                                rotuloTotalSolicitacao.FixedHeight = 18;

                                // The sum is formatted with "N2" in the same way as the row
                                // values. Example: rows of 80.00 and 45.50 print 125.50.
                                PdfPCell celulaTotalSolicitacao = new PdfPCell(new Phrase(new Phrase(new Paragraph(TotalSItem.ToString("N2"), Font))));
                                celulaTotalSolicitacao.BorderWidthTop = 0;
                                celulaTotalSolicitacao.BorderWidthBottom = 1;
                                celulaTotalSolicitacao.BorderWidthLeft = 0;
                                celulaTotalSolicitacao.BorderWidthRight = 1;
                                celulaTotalSolicitacao.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                                celulaTotalSolicitacao.VerticalAlignment = PdfPCell.ALIGN_CENTER;
                                celulaTotalSolicitacao.FixedHeight = 18;

                                tabelaTotalServicos.AddCell(rotuloTotalSolicitacao);
                                tabelaTotalServicos.AddCell(celulaTotalSolicitacao);
                                document.Add(tabelaTotalServicos);
                            }

                            //os dados das peças são parecidas com os dos serviços.....
                            if (item.PecasSolicitacao.Count > 0)
                            {
                                // The linked parts block is built only when this solicitation has
                                // parts. Its heading, column titles, rows and totals are
                                // independent of the services block above.
                                TableCliente = new PdfPTable(1);
                                TableCliente.HorizontalAlignment = 0;
                                TableCliente.LockedWidth = true;
                                TableCliente.TotalWidth = 570F;
                                TableCliente.LockedWidth = true;
                                TableCliente.SetWidths(new int[] { 570 });

                                //essa é a linha...
                                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(" Peças", Fonte_Negrito_Tamanho_Normal))));

                                // The Peças heading drops its top border when a services block was
                                // drawn just above it, so the two boxes share one line instead of
                                // doubling it. With no services, it needs its own top border.
                                PdfCell.BorderWidthTop = (item.ServicosSolicitacao.Count > 0) ? 0 : 1;
                                PdfCell.BorderWidthBottom = 1;
                                PdfCell.BorderWidthRight = 1;
                                PdfCell.BorderWidthLeft = 1;

                                PdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                                PdfCell.FixedHeight = 15;
                                TableCliente.AddCell(PdfCell);

                                document.Add(TableCliente);

                                if (itext.FechouPagina == "S")
                                {
                                    itext.FechouPagina = "N";
                                    itext.Header = "S";
                                }

                                //logo abaixo é a parte onde irei colocar os dados dos itens...
                                PdfPTable SolicitacaoPecas = new PdfPTable(7);
                                // Part rows use the same seven widths as services. The fourth
                                // column holds Quantidade instead of standard time.
                                SolicitacaoPecas.HorizontalAlignment = 0;
                                SolicitacaoPecas.TotalWidth = 570F;
                                SolicitacaoPecas.LockedWidth = true;
                                SolicitacaoPecas.SetWidths(new int[] { 25, 80, 215, 60, 60, 60, 70 });

                                //celulas de cabeçalho...
                                PdfPCell item_Peca = new PdfPCell(new Phrase(new Phrase(new Paragraph("Item", Font))));
                                item_Peca.BorderWidthTop = 0;
                                item_Peca.BorderWidthBottom = 1;
                                item_Peca.BorderWidthLeft = 1;
                                item_Peca.BorderWidthRight = 1;
                                item_Peca.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                                PdfPCell codigo_Peca = new PdfPCell(new Phrase(new Phrase(new Paragraph("Código da Peça", Font))));
                                codigo_Peca.BorderWidthTop = 0;
                                codigo_Peca.BorderWidthBottom = 1;
                                codigo_Peca.BorderWidthLeft = 0;
                                codigo_Peca.BorderWidthRight = 1;
                                codigo_Peca.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                                PdfPCell descricao_Peca = new PdfPCell(new Phrase(new Phrase(new Paragraph("Descrição da Peça", Font))));
                                descricao_Peca.BorderWidthTop = 0;
                                descricao_Peca.BorderWidthBottom = 1;
                                descricao_Peca.BorderWidthLeft = 0;
                                descricao_Peca.BorderWidthRight = 1;
                                descricao_Peca.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                                PdfPCell quantidade_Peca = new PdfPCell(new Phrase(new Phrase(new Paragraph("Quantidade", Font))));
                                quantidade_Peca.BorderWidthTop = 0;
                                quantidade_Peca.BorderWidthBottom = 1;
                                quantidade_Peca.BorderWidthLeft = 0;
                                quantidade_Peca.BorderWidthRight = 1;
                                quantidade_Peca.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                                PdfPCell valor_unitario_Peca = new PdfPCell(new Phrase(new Phrase(new Paragraph("Vlr. Unitário", Font))));
                                valor_unitario_Peca.BorderWidthTop = 0;
                                valor_unitario_Peca.BorderWidthBottom = 1;
                                valor_unitario_Peca.BorderWidthLeft = 0;
                                valor_unitario_Peca.BorderWidthRight = 1;
                                valor_unitario_Peca.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                                PdfPCell valor_desconto_peca = new PdfPCell(new Phrase(new Phrase(new Paragraph("Vlr. Desconto", Font))));
                                valor_desconto_peca.BorderWidthTop = 0;
                                valor_desconto_peca.BorderWidthBottom = 1;
                                valor_desconto_peca.BorderWidthLeft = 0;
                                valor_desconto_peca.BorderWidthRight = 1;
                                valor_desconto_peca.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                                PdfPCell valor_total_peca = new PdfPCell(new Phrase(new Phrase(new Paragraph("Valor Total", Font))));
                                valor_total_peca.BorderWidthTop = 0;
                                valor_total_peca.BorderWidthBottom = 1;
                                valor_total_peca.BorderWidthLeft = 0;
                                valor_total_peca.BorderWidthRight = 1;
                                valor_total_peca.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                                SolicitacaoPecas.AddCell(item_Peca);
                                SolicitacaoPecas.AddCell(codigo_Peca);
                                SolicitacaoPecas.AddCell(descricao_Peca);
                                SolicitacaoPecas.AddCell(quantidade_Peca);
                                SolicitacaoPecas.AddCell(valor_unitario_Peca);
                                SolicitacaoPecas.AddCell(valor_desconto_peca);
                                SolicitacaoPecas.AddCell(valor_total_peca);

                                document.Add(SolicitacaoPecas);

                                if (itext.FechouPagina == "S")
                                {
                                    itext.FechouPagina = "N";
                                    itext.Header = "S";
                                }

                                // One table per part, added individually, with the flag check
                                // after each row. The totals accumulate in TotalPItem.
                                foreach (var pecaSolicitacao in item.PecasSolicitacao)
                                {
                                    PdfPTable linhaPeca = new PdfPTable(7);
                                    linhaPeca.HorizontalAlignment = 0;
                                    linhaPeca.TotalWidth = 570F;
                                    linhaPeca.LockedWidth = true;
                                    linhaPeca.SetWidths(new int[] { 25, 80, 215, 60, 60, 60, 70 });

                                    var numeroItem = pecaSolicitacao.Item;
                                    PdfPCell item_ = new PdfPCell(new Phrase(new Phrase(new Paragraph(numeroItem.ToString(), Font))));
                                    item_.BorderWidthTop = 0;
                                    item_.BorderWidthBottom = 1;
                                    item_.BorderWidthLeft = 1;
                                    item_.BorderWidthRight = 1;
                                    item_.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                                    item_.FixedHeight = 15;

                                    PdfPCell codigo_ = new PdfPCell(new Phrase(new Phrase(new Paragraph(pecaSolicitacao.CodPeca, Font))));
                                    codigo_.BorderWidthTop = 0;
                                    codigo_.BorderWidthBottom = 1;
                                    codigo_.BorderWidthLeft = 0;
                                    codigo_.BorderWidthRight = 1;
                                    codigo_.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                                    codigo_.FixedHeight = 15;

                                    PdfPCell descricao_ = new PdfPCell(new Phrase(new Phrase(new Paragraph(pecaSolicitacao.DesPeca, Font))));
                                    descricao_.BorderWidthTop = 0;
                                    descricao_.BorderWidthBottom = 1;
                                    descricao_.BorderWidthLeft = 0;
                                    descricao_.BorderWidthRight = 1;
                                    descricao_.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                                    descricao_.FixedHeight = 15;

                                    // valorCelula takes the type of Quantidade. For parts,
                                    // ValDesconto is nullable, and GetValueOrDefault prints 0.00
                                    // when no discount is set.
                                    var valorCelula = pecaSolicitacao.Quantidade;
                                    PdfPCell quantidadep = new PdfPCell(new Phrase(new Phrase(new Paragraph(valorCelula.ToString("N2"), Font))));
                                    quantidadep.BorderWidthTop = 0;
                                    quantidadep.BorderWidthBottom = 1;
                                    quantidadep.BorderWidthLeft = 0;
                                    quantidadep.BorderWidthRight = 1;
                                    quantidadep.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                                    quantidadep.FixedHeight = 15;

                                    valorCelula = pecaSolicitacao.ValUnitario;
                                    PdfPCell valorunitv = new PdfPCell(new Phrase(new Phrase(new Paragraph(valorCelula.ToString("N2"), Font))));
                                    valorunitv.BorderWidthTop = 0;
                                    valorunitv.BorderWidthBottom = 1;
                                    valorunitv.BorderWidthLeft = 0;
                                    valorunitv.BorderWidthRight = 1;
                                    valorunitv.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                                    valorunitv.FixedHeight = 15;

                                    valorCelula = pecaSolicitacao.ValDesconto.GetValueOrDefault();
                                    PdfPCell valordescv = new PdfPCell(new Phrase(new Phrase(new Paragraph(valorCelula.ToString("N2"), Font))));
                                    valordescv.BorderWidthTop = 0;
                                    valordescv.BorderWidthBottom = 1;
                                    valordescv.BorderWidthLeft = 0;
                                    valordescv.BorderWidthRight = 1;
                                    valordescv.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                                    valordescv.FixedHeight = 15;

                                    valorCelula = pecaSolicitacao.ValTotal;
                                    PdfPCell valorTotalv = new PdfPCell(new Phrase(new Phrase(new Paragraph(valorCelula.ToString("N2"), Font))));
                                    valorTotalv.BorderWidthTop = 0;
                                    valorTotalv.BorderWidthBottom = 1;
                                    valorTotalv.BorderWidthLeft = 0;
                                    valorTotalv.BorderWidthRight = 1;
                                    valorTotalv.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                                    valorTotalv.FixedHeight = 15;

                                    linhaPeca.AddCell(item_);
                                    linhaPeca.AddCell(codigo_);
                                    linhaPeca.AddCell(descricao_);
                                    linhaPeca.AddCell(quantidadep);
                                    linhaPeca.AddCell(valorunitv);
                                    linhaPeca.AddCell(valordescv);
                                    linhaPeca.AddCell(valorTotalv);

                                    document.Add(linhaPeca);

                                    if (itext.FechouPagina == "S")
                                    {
                                        itext.FechouPagina = "N";
                                        itext.Header = "S";
                                    }

                                    // As with services, every linked part counts toward TotalPItem
                                    // regardless of Aprovado.
                                    TotalPItem = TotalPItem + (decimal)pecaSolicitacao.ValTotal;
                                }

                                //Aqui depois de imprimir todos os itens eu meio que faço um cabeçalho finalizando o relatorio..
                                //Então eu estou criando uma tabela que só serão cabeçalhos...
                                PdfPTable tabelaTotaisPecasGeral = new PdfPTable(6);
                                // The parts totals table uses six columns of 25, 80, 215, 70, 110
                                // and 70, summing to 570. Each label spans the first five columns
                                // (500 points) and its value takes the last 70, so every two cells
                                // close a row. It holds two rows: the parts total and this
                                // solicitation's overall total.
                                tabelaTotaisPecasGeral.HorizontalAlignment = 0;
                                tabelaTotaisPecasGeral.TotalWidth = 570F;
                                tabelaTotaisPecasGeral.LockedWidth = true;
                                tabelaTotaisPecasGeral.SetWidths(new int[] { 25, 80, 215, 70, 110, 70 });

                                PdfPCell rotuloTotalSolicitacao = new PdfPCell(new Phrase(new Phrase(new Paragraph("Total Estimado de Peças:", Font))));
                                rotuloTotalSolicitacao.Colspan = 5;
                                rotuloTotalSolicitacao.BorderWidthTop = 0;
                                rotuloTotalSolicitacao.BorderWidthBottom = 1;
                                rotuloTotalSolicitacao.BorderWidthLeft = 1;
                                rotuloTotalSolicitacao.BorderWidthRight = 1;
                                rotuloTotalSolicitacao.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                                rotuloTotalSolicitacao.FixedHeight = 18;
                                tabelaTotaisPecasGeral.AddCell(rotuloTotalSolicitacao);

                                PdfPCell celulaTotalSolicitacao = new PdfPCell(new Phrase(new Phrase(new Paragraph(TotalPItem.ToString("N2"), Font))));
                                celulaTotalSolicitacao.BorderWidthTop = 0;
                                celulaTotalSolicitacao.BorderWidthBottom = 1;
                                celulaTotalSolicitacao.BorderWidthLeft = 0;
                                celulaTotalSolicitacao.BorderWidthRight = 1;
                                celulaTotalSolicitacao.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                                celulaTotalSolicitacao.FixedHeight = 18;
                                tabelaTotaisPecasGeral.AddCell(celulaTotalSolicitacao);

                                rotuloTotalSolicitacao = new PdfPCell(new Phrase(new Phrase(new Paragraph("Total Geral Estimado:", Font))));
                                rotuloTotalSolicitacao.Colspan = 5;
                                rotuloTotalSolicitacao.BorderWidthTop = 0;
                                rotuloTotalSolicitacao.BorderWidthBottom = 1;
                                rotuloTotalSolicitacao.BorderWidthLeft = 1;
                                rotuloTotalSolicitacao.BorderWidthRight = 1;
                                rotuloTotalSolicitacao.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                                rotuloTotalSolicitacao.FixedHeight = 18;
                                tabelaTotaisPecasGeral.AddCell(rotuloTotalSolicitacao);

                                // Overall total for this solicitation. TipoServicoOs 'I' leaves
                                // services out. Example: services 300.00 and parts 150.00 print
                                // 450.00, or 150.00 when the type is 'I'. The row exists only
                                // inside the parts block, so a solicitation with services but no
                                // parts shows no overall line.
                                var textoTotalGeral = ((Model.Header.TipoServicoOs == 'I' ? 0 : TotalSItem) + TotalPItem).ToString("N2");
                                celulaTotalSolicitacao = new PdfPCell(new Phrase(new Phrase(new Paragraph(textoTotalGeral, Font))));
                                celulaTotalSolicitacao.BorderWidthTop = 0;
                                celulaTotalSolicitacao.BorderWidthBottom = 1;
                                celulaTotalSolicitacao.BorderWidthLeft = 0;
                                celulaTotalSolicitacao.BorderWidthRight = 1;
                                celulaTotalSolicitacao.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                                celulaTotalSolicitacao.FixedHeight = 18;
                                tabelaTotaisPecasGeral.AddCell(celulaTotalSolicitacao);

                                document.Add(tabelaTotaisPecasGeral);
                            }
                        }

                        //Aqui eu estou somando todos os itens e jogando no meu total..
                        TotalVitem += TotalSItem;
                        // Adds this solicitation's sums, which are zero if it had no items, to the
                        // running totals used by the final totalizer.
                        TotalPgeral += TotalPItem;
                    }
                }

                //Aqui eu meio que faço um cabeçalho finalizando ficando separado dos itens já imprimidos..
                TableCliente = new PdfPTable(1);
                // The unlinked services section always prints its heading, column titles and total
                // row. When Model.Servicos is empty, it shows only the titles and a 0.00 total.
                TableCliente.HorizontalAlignment = 0;
                TableCliente.LockedWidth = true;
                TableCliente.TotalWidth = 570F;
                TableCliente.LockedWidth = true;
                TableCliente.SetWidths(new int[] { 570 });

                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(string.Empty, Fonte_Negrito_Tamanho_Normal))));

                PdfCell.Border = 0;
                PdfCell.FixedHeight = 5;

                TableCliente.AddCell(PdfCell);

                // The heading gains " Não Vinculados" when any solicitation has linked services or
                // parts, which separates this list from the linked ones printed above.
                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(" Serviços" + ((Model.SolicitacoesPecasServicos.Any(x => x.ServicosSolicitacao.Count > 0 || x.PecasSolicitacao.Count > 0)) ? " Não Vinculados" : ""), Fonte_Negrito_Tamanho_Normal))));

                PdfCell.BorderWidthTop = 1;
                PdfCell.BorderWidthBottom = 1;
                PdfCell.BorderWidthRight = 1;
                PdfCell.BorderWidthLeft = 1;

                PdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                PdfCell.FixedHeight = 15;
                TableCliente.AddCell(PdfCell);

                document.Add(TableCliente);

                //Aqui onde tem os itens de serviço....
                //Vai fazer a mesma coisa dos itens que eu declarei acima....
                PdfPTable Table_Servicos = new PdfPTable(7);
                // Column titles reuse the seven widths and the bordered-grid pattern of the linked
                // blocks.
                Table_Servicos.HorizontalAlignment = 0;
                Table_Servicos.TotalWidth = 570F;
                Table_Servicos.LockedWidth = true;
                Table_Servicos.SetWidths(new int[] { 25, 80, 215, 60, 60, 60, 70 });

                PdfPCell itemS = new PdfPCell(new Phrase(new Phrase(new Paragraph("Item", Font))));
                itemS.BorderWidthTop = 0;
                itemS.BorderWidthBottom = 1;
                itemS.BorderWidthLeft = 1;
                itemS.BorderWidthRight = 1;
                itemS.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                PdfPCell codigo_servicos = new PdfPCell(new Phrase(new Phrase(new Paragraph("Código do Serviço", Font))));
                codigo_servicos.BorderWidthTop = 0;
                codigo_servicos.BorderWidthBottom = 1;
                codigo_servicos.BorderWidthLeft = 0;
                codigo_servicos.BorderWidthRight = 1;
                codigo_servicos.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                PdfPCell descricao_servicos = new PdfPCell(new Phrase(new Phrase(new Paragraph("Descrição do Serviço", Font))));
                descricao_servicos.BorderWidthTop = 0;
                descricao_servicos.BorderWidthBottom = 1;
                descricao_servicos.BorderWidthLeft = 0;
                descricao_servicos.BorderWidthRight = 1;
                descricao_servicos.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                PdfPCell tempo_p = new PdfPCell(new Phrase(new Phrase(new Paragraph("Tempo Padrão", Font))));
                tempo_p.BorderWidthTop = 0;
                tempo_p.BorderWidthBottom = 1;
                tempo_p.BorderWidthLeft = 0;
                tempo_p.BorderWidthRight = 1;
                tempo_p.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                PdfPCell val_un = new PdfPCell(new Phrase(new Phrase(new Paragraph("Vlr. Unitário", Font))));
                val_un.BorderWidthTop = 0;
                val_un.BorderWidthBottom = 1;
                val_un.BorderWidthLeft = 0;
                val_un.BorderWidthRight = 1;
                val_un.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                PdfPCell val_desc = new PdfPCell(new Phrase(new Phrase(new Paragraph("Vlr. Desconto", Font))));
                val_desc.BorderWidthTop = 0;
                val_desc.BorderWidthBottom = 1;
                val_desc.BorderWidthLeft = 0;
                val_desc.BorderWidthRight = 1;
                val_desc.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                PdfPCell val_total = new PdfPCell(new Phrase(new Phrase(new Paragraph("Valor Total", Font))));
                val_total.BorderWidthTop = 0;
                val_total.BorderWidthBottom = 1;
                val_total.BorderWidthLeft = 0;
                val_total.BorderWidthRight = 1;
                val_total.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                Table_Servicos.AddCell(itemS);
                Table_Servicos.AddCell(codigo_servicos);
                Table_Servicos.AddCell(descricao_servicos);
                Table_Servicos.AddCell(tempo_p);
                Table_Servicos.AddCell(val_un);
                Table_Servicos.AddCell(val_desc);
                Table_Servicos.AddCell(val_total);

                document.Add(Table_Servicos);

                // Total of approved unlinked services only. It is printed in this section's total
                // row and then added to TotalVitem.
                decimal totalServicos = 0;

                //Inserindo os itens ...
                foreach (var item in Model.Servicos)
                {
                    // A fresh table per service row, so each row can be followed by the page-flag
                    // check.
                    Table_Servicos = new PdfPTable(7);
                    Table_Servicos.HorizontalAlignment = 0;
                    Table_Servicos.TotalWidth = 570F;
                    Table_Servicos.LockedWidth = true;
                    Table_Servicos.SetWidths(new int[] { 25, 80, 215, 60, 60, 60, 70 });

                    // A service with Aprovado 'N' switches the shared body font to strikethrough
                    // before its cells are created, so the whole row is struck through.
                    // SetStyle(-1) at the end of the iteration clears the style, so the next row
                    // starts plain.
                    if (item.Aprovado.Equals('N'))
                    {
                        Font.SetStyle(iTextSharp.text.Font.STRIKETHRU);
                    }

                    //Primeira celula..
                    //Número do item...
                    var numeroItem = item.Item;
                    var celulaItem = new PdfPCell(new Phrase(new Phrase(new Paragraph(numeroItem.ToString(), Font))));
                    celulaItem.BorderWidthTop = 0;
                    celulaItem.BorderWidthBottom = 1;
                    celulaItem.BorderWidthLeft = 1;
                    celulaItem.BorderWidthRight = 1;
                    celulaItem.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    celulaItem.FixedHeight = 15;

                    var codigo_S = new PdfPCell(new Phrase(new Phrase(new Paragraph(item.CodServico, Font))));
                    codigo_S.BorderWidthTop = 0;
                    codigo_S.BorderWidthBottom = 1;
                    codigo_S.BorderWidthLeft = 0;
                    codigo_S.BorderWidthRight = 1;
                    codigo_S.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    codigo_S.FixedHeight = 15;

                    var descricao_S = new PdfPCell(new Phrase(new Phrase(new Paragraph(item.DesServico, Font))));
                    descricao_S.BorderWidthTop = 0;
                    descricao_S.BorderWidthBottom = 1;
                    descricao_S.BorderWidthLeft = 0;
                    descricao_S.BorderWidthRight = 1;
                    descricao_S.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    descricao_S.FixedHeight = 15;

                    // The standard time uses "N2", so 2 prints as 2.00. The unit, discount and
                    // total cells that follow reuse the same variable and format.
                    var valorCelula = item.Tempo;
                    var celulaTempo = new PdfPCell(new Phrase(new Phrase(new Paragraph(valorCelula.ToString("N2"), Font))));
                    celulaTempo.BorderWidthTop = 0;
                    celulaTempo.BorderWidthBottom = 1;
                    celulaTempo.BorderWidthLeft = 0;
                    celulaTempo.BorderWidthRight = 1;
                    celulaTempo.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                    celulaTempo.FixedHeight = 15;

                    valorCelula = item.ValUnitario;
                    var celulaValorUnitario = new PdfPCell(new Phrase(new Phrase(new Paragraph(valorCelula.ToString("N2"), Font))));
                    celulaValorUnitario.BorderWidthTop = 0;
                    celulaValorUnitario.BorderWidthBottom = 1;
                    celulaValorUnitario.BorderWidthLeft = 0;
                    celulaValorUnitario.BorderWidthRight = 1;
                    celulaValorUnitario.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                    celulaValorUnitario.FixedHeight = 15;

                    valorCelula = item.ValDesconto;
                    var celulaValorDesconto = new PdfPCell(new Phrase(new Phrase(new Paragraph(valorCelula.ToString("N2"), Font))));
                    celulaValorDesconto.BorderWidthTop = 0;
                    celulaValorDesconto.BorderWidthBottom = 1;
                    celulaValorDesconto.BorderWidthLeft = 0;
                    celulaValorDesconto.BorderWidthRight = 1;
                    celulaValorDesconto.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                    celulaValorDesconto.FixedHeight = 15;

                    valorCelula = item.ValTotal;
                    var celulaValorTotal = new PdfPCell(new Phrase(new Phrase(new Paragraph(valorCelula.ToString("N2"), Font))));
                    celulaValorTotal.BorderWidthTop = 0;
                    celulaValorTotal.BorderWidthBottom = 1;
                    celulaValorTotal.BorderWidthLeft = 0;
                    celulaValorTotal.BorderWidthRight = 1;
                    celulaValorTotal.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                    celulaValorTotal.FixedHeight = 15;

                    Table_Servicos.AddCell(celulaItem);
                    Table_Servicos.AddCell(codigo_S);
                    Table_Servicos.AddCell(descricao_S);
                    Table_Servicos.AddCell(celulaTempo);
                    Table_Servicos.AddCell(celulaValorUnitario);
                    Table_Servicos.AddCell(celulaValorDesconto);
                    Table_Servicos.AddCell(celulaValorTotal);

                    document.Add(Table_Servicos);

                    if (itext.FechouPagina == "S")
                    {
                        itext.FechouPagina = "N";
                        itext.Header = "S";
                    }

                    //Aqui caso eu achar apenas os itens que
                    //foram aprovados eu soma no valor total..
                    totalServicos += (item.Aprovado.Equals('S')) ? (decimal)item.ValTotal : 0;
                    // The reset runs after the total update. It must stay after the last cell of
                    // the row has been created, or part of a rejected row would print unstruck.
                    Font.SetStyle(-1);
                }

                // Approved unlinked services join the linked service sums already collected in
                // TotalVitem.
                TotalVitem = TotalVitem + totalServicos;

                //Inserindo o valor no cabeçalho para mostrar o total do item..
                //Cabeçalho mostrando os totais estimados de serviços..
                Table_Servicos = new PdfPTable(6);
                // The total row switches to the six-column layout of 25, 80, 215, 70, 110 and 70,
                // so the label spans 500 points and the value gets a 70-point column. The body
                // font is plain again here because the loop reset it.
                Table_Servicos.HorizontalAlignment = 0;
                Table_Servicos.TotalWidth = 570F;
                Table_Servicos.LockedWidth = true;
                Table_Servicos.SetWidths(new int[] { 25, 80, 215, 70, 110, 70 });

                //primeira celula..
                PdfPCell rotuloTotalServicos = new PdfPCell(new Phrase(new Phrase(new Paragraph("Total Estimado de Serviços:", Font))));
                rotuloTotalServicos.Colspan = 5;
                rotuloTotalServicos.BorderWidthTop = 0;
                rotuloTotalServicos.BorderWidthBottom = 1;
                rotuloTotalServicos.BorderWidthLeft = 1;
                rotuloTotalServicos.BorderWidthRight = 1;
                rotuloTotalServicos.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                rotuloTotalServicos.VerticalAlignment = PdfPCell.ALIGN_CENTER;
                rotuloTotalServicos.FixedHeight = 18;

                //segunda celula...
                var textoTotalServicos = totalServicos.ToString("N2");
                // Only approved rows contribute. Example: an approved 120.00 and a rejected 80.00
                // give "120.00".
                PdfPCell celulaTotalServicos = new PdfPCell(new Phrase(new Phrase(new Paragraph(textoTotalServicos, Font))));
                celulaTotalServicos.BorderWidthTop = 0;
                celulaTotalServicos.BorderWidthBottom = 1;
                celulaTotalServicos.BorderWidthLeft = 0;
                celulaTotalServicos.BorderWidthRight = 1;
                celulaTotalServicos.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                celulaTotalServicos.VerticalAlignment = PdfPCell.ALIGN_CENTER;
                celulaTotalServicos.FixedHeight = 18;

                Table_Servicos.AddCell(rotuloTotalServicos);
                Table_Servicos.AddCell(celulaTotalServicos);
                document.Add(Table_Servicos);

                ///***Aqui abaixo está as PEÇAS...***/

                TableCliente = new PdfPTable(1);
                TableCliente.HorizontalAlignment = 0;
                TableCliente.LockedWidth = true;
                TableCliente.TotalWidth = 570F;
                TableCliente.LockedWidth = true;
                TableCliente.SetWidths(new int[] { 570 });

                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(string.Empty, Fonte_Negrito_Tamanho_Normal))));
                PdfCell.Border = 0;
                PdfCell.FixedHeight = 5;

                TableCliente.AddCell(PdfCell);

                // The parts heading uses the same linked-items test as the services heading, with
                // the feminine ending " Não Vinculadas".
                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(" Peças" + ((Model.SolicitacoesPecasServicos.Any(x => x.PecasSolicitacao.Count > 0 || x.ServicosSolicitacao.Count > 0)) ? " Não Vinculadas" : ""), Fonte_Negrito_Tamanho_Normal))));

                PdfCell.BorderWidthTop = 1;
                PdfCell.BorderWidthBottom = 1;
                PdfCell.BorderWidthRight = 1;
                PdfCell.BorderWidthLeft = 1;

                PdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                PdfCell.FixedHeight = 15;
                TableCliente.AddCell(PdfCell);

                document.Add(TableCliente);

                // From this heading on, the flag check follows every added table until the end of
                // the payments section.
                if (itext.FechouPagina == "S")
                {
                    itext.FechouPagina = "N";
                    itext.Header = "S";
                }

                //Tabela para adicionar produtos...
                PdfPTable Table_Produtos = new PdfPTable(7);
                // Part column titles, identical in layout to the linked parts titles.
                Table_Produtos.HorizontalAlignment = 0;
                Table_Produtos.TotalWidth = 570F;
                Table_Produtos.LockedWidth = true;
                Table_Produtos.SetWidths(new int[] { 25, 80, 215, 60, 60, 60, 70 });

                //Cabeçalho..
                PdfPCell Item_Produtos = new PdfPCell(new Phrase(new Phrase(new Paragraph("Item", Font))));
                Item_Produtos.BorderWidthTop = 0;
                Item_Produtos.BorderWidthBottom = 1;
                Item_Produtos.BorderWidthLeft = 1;
                Item_Produtos.BorderWidthRight = 1;
                Item_Produtos.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                PdfPCell codigo_Produtos = new PdfPCell(new Phrase(new Phrase(new Paragraph("Código da Peça", Font))));
                codigo_Produtos.BorderWidthTop = 0;
                codigo_Produtos.BorderWidthBottom = 1;
                codigo_Produtos.BorderWidthLeft = 0;
                codigo_Produtos.BorderWidthRight = 1;
                codigo_Produtos.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                PdfPCell descricao_Produtos = new PdfPCell(new Phrase(new Phrase(new Paragraph("Descrição da Peça", Font))));
                descricao_Produtos.BorderWidthTop = 0;
                descricao_Produtos.BorderWidthBottom = 1;
                descricao_Produtos.BorderWidthLeft = 0;
                descricao_Produtos.BorderWidthRight = 1;
                descricao_Produtos.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                PdfPCell Qtd_Produtos = new PdfPCell(new Phrase(new Phrase(new Paragraph("Quantidade", Font))));
                Qtd_Produtos.BorderWidthTop = 0;
                Qtd_Produtos.BorderWidthBottom = 1;
                Qtd_Produtos.BorderWidthLeft = 0;
                Qtd_Produtos.BorderWidthRight = 1;
                Qtd_Produtos.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                PdfPCell val_unit = new PdfPCell(new Phrase(new Phrase(new Paragraph("Vlr. Unitário", Font))));
                val_unit.BorderWidthTop = 0;
                val_unit.BorderWidthBottom = 1;
                val_unit.BorderWidthLeft = 0;
                val_unit.BorderWidthRight = 1;
                val_unit.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                val_desc = new PdfPCell(new Phrase(new Phrase(new Paragraph("Vlr. Desconto", Font))));
                val_desc.BorderWidthTop = 0;
                val_desc.BorderWidthBottom = 1;
                val_desc.BorderWidthLeft = 0;
                val_desc.BorderWidthRight = 1;
                val_desc.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                val_total = new PdfPCell(new Phrase(new Phrase(new Paragraph("Valor Total", Font))));
                val_total.BorderWidthTop = 0;
                val_total.BorderWidthBottom = 1;
                val_total.BorderWidthLeft = 0;
                val_total.BorderWidthRight = 1;
                val_total.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                Table_Produtos.AddCell(Item_Produtos);
                Table_Produtos.AddCell(codigo_Produtos);
                Table_Produtos.AddCell(descricao_Produtos);
                Table_Produtos.AddCell(Qtd_Produtos);
                Table_Produtos.AddCell(val_unit);
                Table_Produtos.AddCell(val_desc);
                Table_Produtos.AddCell(val_total);

                document.Add(Table_Produtos);

                if (itext.FechouPagina == "S")
                {
                    itext.FechouPagina = "N";
                    itext.Header = "S";
                }

                // Total of approved unlinked parts only. It goes into this section's total row and
                // into TotalPgeral.
                decimal totalPecas = 0;

                //Inserindo os itens...
                foreach (var item in Model.Pecas)
                {
                    Table_Produtos = new PdfPTable(7);
                    Table_Produtos.HorizontalAlignment = 0;
                    Table_Produtos.TotalWidth = 570F;
                    Table_Produtos.LockedWidth = true;
                    Table_Produtos.SetWidths(new int[] { 25, 80, 215, 60, 60, 60, 70 });

                    // Same strikethrough rule as services: the row is struck when Aprovado is 'N',
                    // and the font is reset at the end of the iteration.
                    if (item.Aprovado.Equals('N'))
                    {
                        Font.SetStyle(iTextSharp.text.Font.STRIKETHRU);
                    }

                    //campo item...
                    var numeroItem = item.Item;
                    var celulaItem = new PdfPCell(new Phrase(new Phrase(new Paragraph(numeroItem.ToString(), Font))));
                    celulaItem.BorderWidthTop = 0;
                    celulaItem.BorderWidthBottom = 1;
                    celulaItem.BorderWidthLeft = 1;
                    celulaItem.BorderWidthRight = 1;
                    celulaItem.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    celulaItem.FixedHeight = 15;

                    var codigo_P = new PdfPCell(new Phrase(new Phrase(new Paragraph(item.CodPeca, Font))));
                    codigo_P.BorderWidthTop = 0;
                    codigo_P.BorderWidthBottom = 1;
                    codigo_P.BorderWidthLeft = 0;
                    codigo_P.BorderWidthRight = 1;
                    codigo_P.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    codigo_P.FixedHeight = 15;

                    var descricao_P = new PdfPCell(new Phrase(new Phrase(new Paragraph(item.DesPeca, Font))));
                    descricao_P.BorderWidthTop = 0;
                    descricao_P.BorderWidthBottom = 1;
                    descricao_P.BorderWidthLeft = 0;
                    descricao_P.BorderWidthRight = 1;
                    descricao_P.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    descricao_P.FixedHeight = 15;

                    var valorCelula = item.Quantidade;
                    var celulaQuantidade = new PdfPCell(new Phrase(new Phrase(new Paragraph(valorCelula.ToString("N2"), Font))));
                    celulaQuantidade.BorderWidthTop = 0;
                    celulaQuantidade.BorderWidthBottom = 1;
                    celulaQuantidade.BorderWidthLeft = 0;
                    celulaQuantidade.BorderWidthRight = 1;
                    celulaQuantidade.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                    celulaQuantidade.FixedHeight = 15;

                    valorCelula = item.ValUnitario;
                    var celulaValorUnitario = new PdfPCell(new Phrase(new Phrase(new Paragraph(valorCelula.ToString("N2"), Font))));
                    celulaValorUnitario.BorderWidthTop = 0;
                    celulaValorUnitario.BorderWidthBottom = 1;
                    celulaValorUnitario.BorderWidthLeft = 0;
                    celulaValorUnitario.BorderWidthRight = 1;
                    celulaValorUnitario.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                    celulaValorUnitario.FixedHeight = 15;

                    // A missing discount prints as 0.00.
                    valorCelula = item.ValDesconto.GetValueOrDefault();
                    var celulaValorDesconto = new PdfPCell(new Phrase(new Phrase(new Paragraph(valorCelula.ToString("N2"), Font))));
                    celulaValorDesconto.BorderWidthTop = 0;
                    celulaValorDesconto.BorderWidthBottom = 1;
                    celulaValorDesconto.BorderWidthLeft = 0;
                    celulaValorDesconto.BorderWidthRight = 1;
                    celulaValorDesconto.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                    celulaValorDesconto.FixedHeight = 15;

                    valorCelula = item.ValTotal;
                    var celulaValorTotal = new PdfPCell(new Phrase(new Phrase(new Paragraph(valorCelula.ToString("N2"), Font))));
                    celulaValorTotal.BorderWidthTop = 0;
                    celulaValorTotal.BorderWidthBottom = 1;
                    celulaValorTotal.BorderWidthLeft = 0;
                    celulaValorTotal.BorderWidthRight = 1;
                    celulaValorTotal.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                    celulaValorTotal.FixedHeight = 15;

                    Table_Produtos.AddCell(celulaItem);
                    Table_Produtos.AddCell(codigo_P);
                    Table_Produtos.AddCell(descricao_P);
                    Table_Produtos.AddCell(celulaQuantidade);
                    Table_Produtos.AddCell(celulaValorUnitario);
                    Table_Produtos.AddCell(celulaValorDesconto);
                    Table_Produtos.AddCell(celulaValorTotal);

                    document.Add(Table_Produtos);

                    if (itext.FechouPagina == "S")
                    {
                        itext.FechouPagina = "N";
                        itext.Header = "S";
                    }

                    // Only 'S' counts. A struck 'N' row, or any other value, prints but adds
                    // nothing. Example: approved 40.00 and 60.00 with a rejected 25.00 give
                    // 100.00.
                    totalPecas = totalPecas + ((item.Aprovado.Equals('S')) ? (decimal)item.ValTotal : 0);
                    Font.SetStyle(-1);
                }

                // Approved unlinked parts join the linked part sums in TotalPgeral.
                TotalPgeral = TotalPgeral + totalPecas;

                //aqui a tabela de finalização...
                Table_Produtos = new PdfPTable(6);
                // Two rows follow in the same table: the unlinked parts total, then the overall
                // total for the unlinked items.
                Table_Produtos.HorizontalAlignment = 0;
                Table_Produtos.TotalWidth = 570F;
                Table_Produtos.LockedWidth = true;
                Table_Produtos.SetWidths(new int[] { 25, 80, 215, 70, 110, 70 });

                //primeira celula..
                PdfPCell rotuloTotal = new PdfPCell(new Phrase(new Phrase(new Paragraph("Total Estimado de Peças:", Font))));
                rotuloTotal.Colspan = 5;
                rotuloTotal.BorderWidthTop = 0;
                rotuloTotal.BorderWidthBottom = 1;
                rotuloTotal.BorderWidthLeft = 1;
                rotuloTotal.BorderWidthRight = 1;
                rotuloTotal.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                rotuloTotal.FixedHeight = 18;

                Table_Produtos.AddCell(rotuloTotal);

                //segunda celula...
                PdfPCell celulaTotal = new PdfPCell(new Phrase(new Phrase(new Paragraph(totalPecas.ToString("N2"), Font))));
                celulaTotal.BorderWidthTop = 0;
                celulaTotal.BorderWidthBottom = 1;
                celulaTotal.BorderWidthLeft = 0;
                celulaTotal.BorderWidthRight = 1;
                celulaTotal.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                celulaTotal.FixedHeight = 18;

                Table_Produtos.AddCell(celulaTotal);

                //cabeçalho do TOTAL GERAL...
                //primeira celula..
                rotuloTotal = new PdfPCell(new Phrase(new Phrase(new Paragraph("Total Geral Estimado:", Font))));
                rotuloTotal.Colspan = 5;
                rotuloTotal.BorderWidthTop = 0;
                rotuloTotal.BorderWidthBottom = 1;
                rotuloTotal.BorderWidthLeft = 1;
                rotuloTotal.BorderWidthRight = 1;
                rotuloTotal.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                rotuloTotal.FixedHeight = 18;

                Table_Produtos.AddCell(rotuloTotal);

                //segunda celula...
                var somaServicosPecas = ((Model.Header.TipoServicoOs == 'I') ? 0 : totalServicos) + totalPecas;

                // Same rule as the per-solicitation total: type 'I' drops services. Example:
                // services 200.00 and parts 90.00 print 290.00, or 90.00 with 'I'. Only unlinked
                // amounts are included here; linked ones are combined in the totalizer below.
                celulaTotal = new PdfPCell(new Phrase(new Phrase(new Paragraph(somaServicosPecas.ToString("N2"), Font))));
                celulaTotal.BorderWidthTop = 0;
                celulaTotal.BorderWidthBottom = 1;
                celulaTotal.BorderWidthLeft = 0;
                celulaTotal.BorderWidthRight = 1;
                celulaTotal.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                celulaTotal.FixedHeight = 18;

                Table_Produtos.AddCell(celulaTotal);

                document.Add(Table_Produtos);

                //totalizador de itens vinculados e não vinculados...
                if (Model.SolicitacoesPecasServicos.Any(x => x.PecasSolicitacao.Count > 0 || x.ServicosSolicitacao.Count > 0))
                {
                    // Printed only when a solicitation has linked items. Otherwise the linked sums
                    // are all zero, and the unlinked totals above already equal TotalVitem and
                    // TotalPgeral.
                    TableCliente = new PdfPTable(1);
                    TableCliente.HorizontalAlignment = 0;
                    TableCliente.LockedWidth = true;
                    TableCliente.TotalWidth = 570F;
                    TableCliente.LockedWidth = true;
                    TableCliente.SetWidths(new int[] { 570 });

                    PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(string.Empty, Fonte_Negrito_Tamanho_Normal))));
                    PdfCell.Border = 0;
                    PdfCell.FixedHeight = 5;

                    TableCliente.AddCell(PdfCell);

                    PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(" Totalizador de Peças e Serviços (Vinculados e Não Vinculados)", Fonte_Negrito_Tamanho_Normal))));

                    PdfCell.BorderWidthTop = 1;
                    PdfCell.BorderWidthBottom = 1;
                    PdfCell.BorderWidthRight = 1;
                    PdfCell.BorderWidthLeft = 1;

                    PdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    PdfCell.FixedHeight = 15;
                    TableCliente.AddCell(PdfCell);

                    document.Add(TableCliente);

                    if (itext.FechouPagina == "S")
                    {
                        itext.FechouPagina = "N";
                        itext.Header = "S";
                    }

                    // Table_Produtos receives the parts total row now but is added last. The
                    // services table below goes to the document first, then the overall row is
                    // appended to Table_Produtos. The printed order is therefore services total,
                    // parts total, overall total.
                    Table_Produtos = new PdfPTable(6);
                    Table_Produtos.HorizontalAlignment = 0;
                    Table_Produtos.TotalWidth = 570F;
                    Table_Produtos.LockedWidth = true;
                    Table_Produtos.SetWidths(new int[] { 25, 80, 215, 70, 110, 70 });

                    rotuloTotal = new PdfPCell(new Phrase(new Phrase(new Paragraph("Total Estimado de Peças:", Font))));
                    rotuloTotal.Colspan = 5;
                    rotuloTotal.BorderWidthTop = 0;
                    rotuloTotal.BorderWidthBottom = 1;
                    rotuloTotal.BorderWidthLeft = 1;
                    rotuloTotal.BorderWidthRight = 1;
                    rotuloTotal.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                    rotuloTotal.FixedHeight = 18;

                    Table_Produtos.AddCell(rotuloTotal);

                    // TotalPgeral holds the linked part sums plus the approved unlinked parts.
                    celulaTotal = new PdfPCell(new Phrase(new Phrase(new Paragraph(TotalPgeral.ToString("N2"), Font))));
                    celulaTotal.BorderWidthTop = 0;
                    celulaTotal.BorderWidthBottom = 1;
                    celulaTotal.BorderWidthLeft = 0;
                    celulaTotal.BorderWidthRight = 1;
                    celulaTotal.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                    celulaTotal.FixedHeight = 18;

                    Table_Produtos.AddCell(celulaTotal);

                    Table_Servicos = new PdfPTable(6);
                    Table_Servicos.HorizontalAlignment = 0;
                    Table_Servicos.TotalWidth = 570F;
                    Table_Servicos.LockedWidth = true;
                    Table_Servicos.SetWidths(new int[] { 25, 80, 215, 70, 110, 70 });

                    rotuloTotalServicos = new PdfPCell(new Phrase(new Phrase(new Paragraph("Total Estimado de Serviços:", Font))));
                    rotuloTotalServicos.Colspan = 5;
                    rotuloTotalServicos.BorderWidthTop = 0;
                    rotuloTotalServicos.BorderWidthBottom = 1;
                    rotuloTotalServicos.BorderWidthLeft = 1;
                    rotuloTotalServicos.BorderWidthRight = 1;
                    rotuloTotalServicos.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                    rotuloTotalServicos.VerticalAlignment = PdfPCell.ALIGN_CENTER;
                    rotuloTotalServicos.FixedHeight = 18;

                    // TotalVitem holds the linked service sums plus the approved unlinked
                    // services.
                    celulaTotalServicos = new PdfPCell(new Phrase(new Phrase(new Paragraph(TotalVitem.ToString("N2"), Font))));
                    celulaTotalServicos.BorderWidthTop = 0;
                    celulaTotalServicos.BorderWidthBottom = 1;
                    celulaTotalServicos.BorderWidthLeft = 0;
                    celulaTotalServicos.BorderWidthRight = 1;
                    celulaTotalServicos.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                    celulaTotalServicos.VerticalAlignment = PdfPCell.ALIGN_CENTER;
                    celulaTotalServicos.FixedHeight = 18;

                    Table_Servicos.AddCell(rotuloTotalServicos);
                    Table_Servicos.AddCell(celulaTotalServicos);
                    document.Add(Table_Servicos);

                    rotuloTotal = new PdfPCell(new Phrase(new Phrase(new Paragraph("Total Geral Estimado:", Font))));
                    rotuloTotal.Colspan = 5;
                    rotuloTotal.BorderWidthTop = 0;
                    rotuloTotal.BorderWidthBottom = 1;
                    rotuloTotal.BorderWidthLeft = 1;
                    rotuloTotal.BorderWidthRight = 1;
                    rotuloTotal.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                    rotuloTotal.FixedHeight = 18;

                    Table_Produtos.AddCell(rotuloTotal);

                    // The grand figure follows the same 'I' rule. Example: TotalVitem 350.00 and
                    // TotalPgeral 190.00 give 540.00, or 190.00 for type 'I'.
                    var TotalGeralEstimado = ((Model.Header.TipoServicoOs == 'I') ? 0 : TotalVitem) + TotalPgeral;

                    celulaTotal = new PdfPCell(new Phrase(new Phrase(new Paragraph(TotalGeralEstimado.ToString("N2"), Font))));
                    celulaTotal.BorderWidthTop = 0;
                    celulaTotal.BorderWidthBottom = 1;
                    celulaTotal.BorderWidthLeft = 0;
                    celulaTotal.BorderWidthRight = 1;
                    celulaTotal.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                    celulaTotal.FixedHeight = 18;

                    Table_Produtos.AddCell(celulaTotal);

                    document.Add(Table_Produtos);
                }

                // Model.Solicitacoes is checked for null before use. The heading adds " Não
                // Vinculadas" whenever the linked list has any entries at all, even entries with
                // no items.
                if (Model.Solicitacoes != null && Model.Solicitacoes.Any())
                {
                    TableCliente = new PdfPTable(1);
                    TableCliente.HorizontalAlignment = 0;
                    TableCliente.LockedWidth = true;
                    TableCliente.TotalWidth = 570F;
                    TableCliente.LockedWidth = true;
                    TableCliente.SetWidths(new int[] { 570 });

                    PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(string.Empty, Fonte_Negrito_Tamanho_Normal))));

                    PdfCell.Border = 0;
                    PdfCell.FixedHeight = 5;

                    TableCliente.AddCell(PdfCell);

                    PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph("Solicitações" + ((Model.SolicitacoesPecasServicos.Count > 0) ? " Não Vinculadas" : ""), Fonte_Negrito_Tamanho_Normal))));

                    PdfCell.BorderWidthTop = 1;
                    PdfCell.BorderWidthBottom = 1;
                    PdfCell.BorderWidthRight = 1;
                    PdfCell.BorderWidthLeft = 1;

                    PdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    PdfCell.FixedHeight = 15;
                    TableCliente.AddCell(PdfCell);

                    document.Add(TableCliente);

                    TableCliente = new PdfPTable(1);
                    TableCliente.HorizontalAlignment = 0;
                    TableCliente.TotalWidth = 570F;
                    TableCliente.LockedWidth = true;
                    TableCliente.SetWidths(new int[] { 570 });

                    // An empty cell with side and bottom borders and no fixed height sits between
                    // the heading and the first description.
                    PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph("", Font))));

                    PdfCell.BorderWidthTop = 0;
                    PdfCell.BorderWidthBottom = 1;
                    PdfCell.BorderWidthRight = 1;
                    PdfCell.BorderWidthLeft = 1;
                    PdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                    TableCliente.AddCell(PdfCell);

                    document.Add(TableCliente);

                    // Each plain solicitation is a bordered row of its own. These rows have no
                    // fixed height, so a long description wraps and the row grows.
                    foreach (var item in Model.Solicitacoes)
                    {
                        TableCliente = new PdfPTable(1);
                        TableCliente.HorizontalAlignment = 0;
                        TableCliente.TotalWidth = 570F;
                        TableCliente.LockedWidth = true;
                        TableCliente.SetWidths(new int[] { 570 });

                        PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(item.DesSolicitacao, Font))));

                        PdfCell.BorderWidthTop = 0;
                        PdfCell.BorderWidthBottom = 1;
                        PdfCell.BorderWidthRight = 1;
                        PdfCell.BorderWidthLeft = 1;
                        PdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                        TableCliente.AddCell(PdfCell);

                        document.Add(TableCliente);

                        if (itext.FechouPagina == "S")
                        {
                            itext.FechouPagina = "N";
                            itext.Header = "S";
                        }
                    }
                }

                //PAGAMENTOS

                if (Model.Pagamentos != null && Model.Pagamentos.Count > 0)
                {
                    // Payments print only when the list exists and is non-empty. They are laid out
                    // two per row, and each pair of payments shares one six-column table.
                    TableCliente = new PdfPTable(1);
                    TableCliente.HorizontalAlignment = 0;
                    TableCliente.LockedWidth = true;
                    TableCliente.TotalWidth = 570F;
                    TableCliente.LockedWidth = true;
                    TableCliente.SetWidths(new int[] { 570 });

                    PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(string.Empty, Fonte_Negrito_Tamanho_Normal))));
                    PdfCell.Border = 0;
                    PdfCell.FixedHeight = 5;

                    TableCliente.AddCell(PdfCell);

                    PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(" Formas de Pagamento", Fonte_Negrito_Tamanho_Normal))));
                    PdfCell.BorderWidthTop = 1;
                    PdfCell.BorderWidthBottom = 1;
                    PdfCell.BorderWidthRight = 1;
                    PdfCell.BorderWidthLeft = 1;

                    PdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    PdfCell.FixedHeight = 15;
                    TableCliente.AddCell(PdfCell);
                    document.Add(TableCliente);

                    if (itext.FechouPagina == "S")
                    {
                        itext.FechouPagina = "N";
                        itext.Header = "S";
                    }

                    PdfPTable PAGAMENTOS = new PdfPTable(6);
                    PAGAMENTOS.HorizontalAlignment = 0;
                    PAGAMENTOS.TotalWidth = 570F;
                    PAGAMENTOS.LockedWidth = true;
                    // Each half of a row holds item, condition and value. The relative widths 27,
                    // 200 and 80 repeat for the second payment of the pair.
                    PAGAMENTOS.SetWidths(new float[] { 27, TamanhoLinhaSemMargens, 80, 27, TamanhoLinhaSemMargens, 80 });

                    //Primeiro Cabeçalho...
                    PdfPCell Formas_i = new PdfPCell(new Phrase(new Phrase(new Paragraph("Item", Font))));
                    Formas_i.BorderWidthTop = 0;
                    Formas_i.BorderWidthBottom = 1;
                    Formas_i.BorderWidthLeft = 1;
                    Formas_i.BorderWidthRight = 1;
                    Formas_i.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    PAGAMENTOS.AddCell(Formas_i);

                    PdfPCell Formas_c = new PdfPCell(new Phrase(new Phrase(new Paragraph("Cond. Pagamento", Font))));
                    Formas_c.BorderWidthTop = 0;
                    Formas_c.BorderWidthBottom = 1;
                    Formas_c.BorderWidthLeft = 0;
                    Formas_c.BorderWidthRight = 1;
                    Formas_c.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    PAGAMENTOS.AddCell(Formas_c);

                    PdfPCell Formas_v = new PdfPCell(new Phrase(new Phrase(new Paragraph("Valor", Font))));
                    Formas_v.BorderWidthTop = 0;
                    Formas_v.BorderWidthBottom = 1;
                    Formas_v.BorderWidthLeft = 0;
                    Formas_v.BorderWidthRight = 1;
                    Formas_v.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    PAGAMENTOS.AddCell(Formas_v);

                    //Segundo Cabeçalho...
                    Formas_i.BorderWidthLeft = 0;
                    // The second copy of the headings starts with the item heading's left border
                    // set to 0. The first half's value cell already draws that dividing line with
                    // its right border.
                    PAGAMENTOS.AddCell(Formas_i);

                    PAGAMENTOS.AddCell(Formas_c);

                    PAGAMENTOS.AddCell(Formas_v);


                    document.Add(PAGAMENTOS);

                    if (itext.FechouPagina == "S")
                    {
                        itext.FechouPagina = "N";
                        itext.Header = "S";
                    }

                    //Aqui eu estou verificando se foi no meu primeiro laço(cabeçalho)
                    //que eu fecho as margens...
                    //se eu fecho no cabeçalho (contador = 0)
                    //os próximos laços fecha no contador = 2(item,descrição e valor)
                    int contador = 0;
                    // Example with payments A, B and C. A sets contador to 1 and starts a fresh
                    // table. B makes it 2, so the row is added and contador returns to 0. C starts
                    // a new table at 1, and the padding block after the loop fills the empty right
                    // half of that row.
                    foreach (var item in Model.Pagamentos)
                    {
                        contador += 1;

                        //Aqui dessa forma estou criando novamente a estrutura da tabela
                        //e adicionando os dados(campos, descrições e valores)
                        if (contador == 1)
                        {
                            PAGAMENTOS = new PdfPTable(6);
                            PAGAMENTOS.HorizontalAlignment = 0;
                            PAGAMENTOS.TotalWidth = 570F;
                            PAGAMENTOS.LockedWidth = true;
                            PAGAMENTOS.SetWidths(new float[] { 27, TamanhoLinhaSemMargens, 80, 27, TamanhoLinhaSemMargens, 80 });
                        }

                        //pagamentos...
                        var ordemPagamento = item.Ordem;
                        Formas_i = new PdfPCell(new Phrase(new Phrase(new Paragraph(ordemPagamento.ToString(), Font))));
                        Formas_i.BorderWidthTop = 0;
                        Formas_i.BorderWidthBottom = 1;
                        // Only the first payment in a row draws a left border. The second relies
                        // on the first payment's right border.
                        Formas_i.BorderWidthLeft = (contador == 1) ? 1 : 0;
                        Formas_i.BorderWidthRight = 1;
                        Formas_i.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                        Formas_i.FixedHeight = 15;

                        Formas_c = new PdfPCell(new Phrase(new Phrase(new Paragraph(item.Condicao, Font))));
                        Formas_c.BorderWidthTop = 0;
                        Formas_c.BorderWidthBottom = 1;
                        Formas_c.BorderWidthLeft = 0;
                        Formas_c.BorderWidthRight = 1;
                        Formas_c.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                        Formas_c.FixedHeight = 15;

                        // The value is formatted with "N2" and right-aligned, matching the totals
                        // elsewhere.
                        Formas_v = new PdfPCell(new Phrase(new Phrase(new Paragraph(item.Valor.ToString("N2"), Font))));
                        Formas_v.BorderWidthTop = 0;
                        Formas_v.BorderWidthBottom = 1;
                        Formas_v.BorderWidthLeft = 0;
                        Formas_v.BorderWidthRight = 1;
                        Formas_v.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                        Formas_v.FixedHeight = 15;

                        PAGAMENTOS.AddCell(Formas_i);
                        PAGAMENTOS.AddCell(Formas_c);
                        PAGAMENTOS.AddCell(Formas_v);

                        // A row is added to the document only when both halves are filled. A lone
                        // last payment waits for the padding below.
                        if (contador == 2)
                        {
                            contador = 0;
                            document.Add(PAGAMENTOS);

                            if (itext.FechouPagina == "S")
                            {
                                itext.FechouPagina = "N";
                                itext.Header = "S";
                            }
                        }
                    }

                    //Esse if verifica se eu quebrei o laço e não acabou de compor a minha base mínima...
                    //Para colocar algo em branco e finalizar o bloco em branco...
                    if (contador == 1)
                    {
                        // A contador of 1 after the loop means an odd count. Three empty bordered
                        // cells complete the six-cell row before it is added. An even count leaves
                        // contador at 0, and nothing more is needed.
                        Formas_i = new PdfPCell(new Phrase(new Phrase(new Paragraph("", Font))));
                        Formas_i.BorderWidthTop = 0;
                        Formas_i.BorderWidthBottom = 1;
                        Formas_i.BorderWidthLeft = 0;
                        Formas_i.BorderWidthRight = 1;
                        Formas_i.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                        Formas_i.FixedHeight = 15;

                        Formas_c = new PdfPCell(new Phrase(new Phrase(new Paragraph("", Font))));
                        Formas_c.BorderWidthTop = 0;
                        Formas_c.BorderWidthBottom = 1;
                        Formas_c.BorderWidthLeft = 0;
                        Formas_c.BorderWidthRight = 1;
                        Formas_c.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                        Formas_c.FixedHeight = 15;

                        Formas_v = new PdfPCell(new Phrase(new Phrase(new Paragraph("", Font))));
                        Formas_v.BorderWidthTop = 0;
                        Formas_v.BorderWidthBottom = 1;
                        Formas_v.BorderWidthLeft = 0;
                        Formas_v.BorderWidthRight = 1;
                        Formas_v.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                        Formas_v.FixedHeight = 15;

                        PAGAMENTOS.AddCell(Formas_i);
                        PAGAMENTOS.AddCell(Formas_c);
                        PAGAMENTOS.AddCell(Formas_v);

                        document.Add(PAGAMENTOS);
                        if (itext.FechouPagina == "S")
                        {
                            itext.FechouPagina = "N";
                            itext.Header = "S";
                        }
                    }
                }

                // The additional-info box is printed only for Orcamento or Venda reports that have
                // InfAdicional, and then only when there is footer text or at least one rejected
                // unlinked item.
                if (Model.Header.TipoRelatorio == TipoRelatorioEnum.Orcamento || Model.Header.TipoRelatorio == TipoRelatorioEnum.Venda)
                {
                    if (Model.InfAdicional != null)
                    {
                        if (!string.IsNullOrEmpty(Model.InfAdicional.TextoRodapeOs) || ExisteItemRejeitado())
                        {
                            TableCliente = new PdfPTable(1);
                            TableCliente.HorizontalAlignment = 0;
                            TableCliente.LockedWidth = true;
                            TableCliente.TotalWidth = 570F;
                            TableCliente.LockedWidth = true;
                            TableCliente.SetWidths(new int[] { 570 });

                            PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(string.Empty, Fonte_Negrito_Tamanho_Normal))));
                            PdfCell.Border = 0;
                            PdfCell.FixedHeight = 5;

                            TableCliente.AddCell(PdfCell);

                            PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(" Informações Adicionais", Fonte_Negrito_Tamanho_Normal))));

                            PdfCell.BorderWidthTop = 1;
                            PdfCell.BorderWidthBottom = 0;
                            PdfCell.BorderWidthRight = 1;
                            PdfCell.BorderWidthLeft = 1;

                            PdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                            PdfCell.FixedHeight = 15;
                            TableCliente.AddCell(PdfCell);

                            // The ?? operator keeps a null text out of the Paragraph. When only
                            // rejected items triggered the box, it still prints, but empty.
                            PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(Model.InfAdicional.TextoRodapeOs ?? string.Empty, Font))));
                            PdfCell.BorderWidthTop = 1;
                            // When the rejected notice follows, the text cell leaves off its
                            // bottom border, so the notice cell closes the box.
                            PdfCell.BorderWidthBottom = (ExisteItemRejeitado()) ? 0 : 1;
                            PdfCell.BorderWidthRight = 1;
                            PdfCell.BorderWidthLeft = 1;
                            PdfCell.HorizontalAlignment = Element.ALIGN_JUSTIFIED;
                            TableCliente.AddCell(PdfCell);

                            if (ExisteItemRejeitado())
                            {
                                // The notice refers to the struck-through rows in the unlinked
                                // lists, the only rows this layout strikes.
                                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph("Existem itens rejeitados pelo cliente (itens riscados)", Font))));
                                PdfCell.BorderWidthTop = 1;
                                PdfCell.BorderWidthBottom = 1;
                                PdfCell.BorderWidthRight = 1;
                                PdfCell.BorderWidthLeft = 1;
                                PdfCell.HorizontalAlignment = Element.ALIGN_JUSTIFIED;
                                TableCliente.AddCell(PdfCell);
                            }

                            document.Add(TableCliente);
                        }
                    }
                }

                // The closing block always prints: a 5-point gap, the attendant's name
                // right-aligned under a top rule, then place and date, a signature line and a
                // caption.
                TableCliente = new PdfPTable(1);
                TableCliente.HorizontalAlignment = 0;
                TableCliente.LockedWidth = true;
                TableCliente.TotalWidth = 570F;
                TableCliente.LockedWidth = true;
                TableCliente.SetWidths(new int[] { 570 });

                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(string.Empty, Font))));
                PdfCell.Border = 0;
                PdfCell.FixedHeight = 5;

                TableCliente.AddCell(PdfCell);

                // A null attendant prints as an empty cell, but the top rule is still drawn.
                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph(Model.Header.Atendente ?? string.Empty, Font))));

                PdfCell.BorderWidthTop = 1;
                PdfCell.BorderWidthBottom = 0;
                PdfCell.BorderWidthRight = 0;
                PdfCell.BorderWidthLeft = 0;

                PdfCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                PdfCell.FixedHeight = 20;
                TableCliente.AddCell(PdfCell);

                // Cidade is upper-cased, so a null value would throw here. The day and year are
                // numbers taken from DateTime.Now when the report is generated, and the month name
                // comes from NomeMes. The run of leading spaces pushes this left-aligned text
                // toward the right side of the cell.
                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph($"                                                                                                                           {Model.Header.Cidade.ToUpper()}, {DateTime.Now.Day} de {DateTime.Now.NomeMes()} de {DateTime.Now.Year} ", Font))));

                PdfCell.Border = 0;

                PdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                PdfCell.FixedHeight = 15;
                TableCliente.AddCell(PdfCell);

                // The underscores form the signature line. The leading spaces place it under the
                // date line.
                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph("                                                                                                                           _________________________________________________            ", Font))));

                PdfCell.Border = 0;

                PdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                PdfCell.FixedHeight = 15;
                TableCliente.AddCell(PdfCell);

                PdfCell = new PdfPCell(new Phrase(new Phrase(new Paragraph("                                                                                                                                                        Assinatura do Cliente                          ", Font))));

                PdfCell.Border = 0;

                PdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                PdfCell.FixedHeight = 15;
                TableCliente.AddCell(PdfCell);

                document.Add(TableCliente);

                // Close completes the PDF in the memory stream. The bytes are read only after it,
                // because an iTextSharp document is fully written only when closed.
                document.Close();

                return st.ToArray();
            }
            catch (Exception ExCreatePDF)
            {
                // Any failure while building reaches the caller as a plain Exception carrying the
                // original message.
                throw new Exception(ExCreatePDF.Message);
            }
        }

        /// <summary>
        /// True when any unlinked part or service has Aprovado 'N'; linked items are not checked.
        /// Both layouts use it to show the info box and the notice about struck-through items. It
        /// calls List.Exists, so Pecas and Servicos must be non-null lists.
        /// </summary>
        private bool ExisteItemRejeitado()
        {
            if (Model.Pecas.Exists(x => x.Aprovado.Equals('N')) || Model.Servicos.Exists(x => x.Aprovado.Equals('N')))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the atendimento message. The module builds part, service and payment lists from
        /// the loaded model, and both the unlinked and linked lists are passed for parts and
        /// services. The greeting is set with no televendas parameters, and Contato is passed as
        /// the message's identifier and again as the contact.
        /// </summary>
        public RetornoWhatsAppModel EnvioAtendimentoPorWhatsApp()
        {
            WhatsappAutoshopModulo whatsappModulo = new();
            var listPecas = whatsappModulo.GetPecas(Model.Pecas, Model.SolicitacoesPecasServicos);
            var listServicos = whatsappModulo.GetServicos(Model.Servicos, Model.SolicitacoesPecasServicos);
            var listPagamento = whatsappModulo.GetPagamentos(Model.Pagamentos);

            whatsappModulo.SetSaudacao(Empresa, Revenda, Model.Cliente.Cliente, null);

            // TipoEnvioWhatsappAutoshop.Atendimento selects the message kind. The returned model
            // is whatever the module reports for the send.
            return whatsappModulo.EnvioPorWhatsApp(TipoEnvioWhatsappAutoshop.Atendimento, Contato, Model.Cliente.Cliente, listPecas, listServicos, listPagamento, Empresa, Revenda, Contato);
        }

        /// <summary>
        /// Sends the estimate message. It builds the same three lists, and the greeting may use the
        /// optional televendas parameters. The message kind depends on whether a closing message is
        /// configured.
        /// </summary>
        public RetornoWhatsAppModel EnvioOrcamentoPorWhatsApp(TelParametroModel parametroTelevendas = null)
        {
            WhatsappAutoshopModulo whatsappModulo = new();
            var listPecas = whatsappModulo.GetPecas(Model.Pecas, Model.SolicitacoesPecasServicos);
            var listServicos = whatsappModulo.GetServicos(Model.Servicos, Model.SolicitacoesPecasServicos);
            var listPagamento = whatsappModulo.GetPagamentos(Model.Pagamentos);

            whatsappModulo.SetSaudacao(Empresa, Revenda, Model.Cliente.Cliente, parametroTelevendas);

            // The null-conditional covers both a missing parameter and a blank closing message. In
            // that case the estimate is sent as Orcamento, identified by NroOrcamento. Only a
            // non-blank WhatsappMsgFechamento switches to Televendas, which is identified by
            // Contato.
            if (string.IsNullOrWhiteSpace(parametroTelevendas?.WhatsappMsgFechamento))
                return whatsappModulo.EnvioPorWhatsApp(TipoEnvioWhatsappAutoshop.Orcamento, Model.Header.NroOrcamento, Model.Cliente.Cliente, listPecas, listServicos, listPagamento, Empresa, Revenda, Contato);
            else
                return whatsappModulo.EnvioPorWhatsApp(TipoEnvioWhatsappAutoshop.Televendas, Contato, Model.Cliente.Cliente, listPecas, listServicos, listPagamento, Empresa, Revenda, Contato);
        }

        #region BEMATECH

        /// <summary>
        /// Writes the strip layout in a fixed order. The order is: logo, company address block,
        /// title, order data, vehicle, linked solicitations, unlinked parts, unlinked services,
        /// then a TOTAL row that adds the three returned sums. After that come the plain
        /// solicitations, payments (Orcamento only), additional info and the signature. All helpers
        /// append to PdfDocBematech, so they must run between Open and Close.
        /// </summary>
        public byte[] GeraPDFPadraoBematech()
        {
            using (MemoryStream st = new())
            {
                // The page is 227 points wide and 850.38 tall, with 13.5-point side margins, 7 at
                // the top and none at the bottom. The usable width is 227 − 13.5 − 13.5 = 200,
                // which is why every strip table is locked at 200 points.
                PdfDocBematech = new iTextSharp.text.Document(new Rectangle(227, 850.38f), 13.5f, 13.5f, 7, 0);

                try
                {
                    // A single event object with a false flag, against true in the A4 layout. The
                    // payments helper shares it for the FechouPagina and Header handshake.
                    AutoShopOrcamentoITextEvents ITextEvents = new(Model.Header, false);
                    // The writer is created and receives the event handler before Open, in the
                    // same order as the A4 layout.
                    PdfWriter.GetInstance(PdfDocBematech, st).PageEvent = ITextEvents;
                    PdfDocBematech.Open();
                    // An empty chunk is added right after Open, before any helper adds a table.
                    PdfDocBematech.Add(new Chunk(""));

                    //Dados Cabeçalho                
                    GeraCabecalhoBematech(ITextEvents);

                    //Dados Fornecedor
                    GeraDadosFornecedorBematech(ITextEvents);

                    //Titulo Serviso
                    GeraDadosTituloServicoBematech(ITextEvents);

                    //Dados Categoria
                    GeraDadosCategoriaBematech(ITextEvents);

                    //Dados do Veiculo
                    GeraDadosVeiculoBematech(ITextEvents);

                    //Dados das Solicitações de Peças e Serviços
                    decimal SolicitacoesTotalGeral = GeraDadosSolicitacoesPecasServicosBematech();

                    //Dados da Peça e Desconto
                    decimal PecasTotalGeral = GeraDadosPecasPadraoTorrinor(ITextEvents);

                    //Dados do Serviços e Desconto
                    decimal servicoTotalGeral = GeraDadosServicosBematech(ITextEvents);

                    // Logo abaixo do desconto fica o total da nota...
                    GeraDadosValorTotalDaNota(servicoTotalGeral, PecasTotalGeral, SolicitacoesTotalGeral);

                    //Dados das Solicitações
                    GeraDadosSolicitacoesBematech();

                    //Dados de formas de pagamento
                    GeraDadosFormaPagamentoBematech(ITextEvents);

                    //Dados Informações Adicionais
                    GeraDadosInfoAdicionaisBematech();

                    //Dados de Assinatura
                    GeraAssinaturaBematech();

                    // Close runs only after every helper has written. The TOTAL row added before
                    // it combines the linked, unlinked-parts and unlinked-services sums returned
                    // by the three helpers.
                    PdfDocBematech.Close();

                    // The bytes are read after Close, which completes the PDF in the stream.
                    return st.ToArray();
                }
                catch (Exception e)
                {
                    // As in the A4 layout, the caller receives a plain Exception carrying the
                    // original message.
                    throw new Exception(e.Message);
                }
                finally
                {
                    // The finally block disposes the shared document field on both the success and
                    // the failure paths.
                    if (PdfDocBematech != null)
                        PdfDocBematech.Dispose();
                }
            }
        }

        /// <summary>
        /// Prints the payments only when the report type is Orcamento; Venda and other types get no
        /// payment block in this layout. Unlike A4, it lays out one payment per row.
        /// </summary>
        private void GeraDadosFormaPagamentoBematech(AutoShopOrcamentoITextEvents ITextEvents)
        {
            if (Model.Header.TipoRelatorio == TipoRelatorioEnum.Orcamento)
            {
                Font Fonte_Negrito_Tamanho_Normal = new()
                {
                    Size = 8.5f
                };

                // A null or empty payment list skips the block entirely, including its heading.
                if (Model.Pagamentos != null && Model.Pagamentos.Count > 0)
                {
                    PdfPTable TableServico = new(1)
                    {
                        HorizontalAlignment = 0,
                        LockedWidth = true,
                        TotalWidth = 200f
                    };
                    TableServico.LockedWidth = true;
                    TableServico.SetWidths(new int[] { 200 });

                    // A borderless 5-point spacer, followed by an unboxed heading. The strip
                    // layout uses thin top rules instead of boxes.
                    PdfPCell PdfCell = new(new Phrase(new Paragraph(string.Empty, Fonte_Negrito_Tamanho_Normal)))
                    {
                        Border = 0,
                        FixedHeight = 5
                    };

                    TableServico.AddCell(PdfCell);

                    PdfCell = new PdfPCell(new Phrase(new Paragraph(" Formas de Pagamento", Fonte_Negrito_Tamanho_Normal)))
                    {
                        Border = 0,
                        HorizontalAlignment = 0,
                        FixedHeight = 15
                    };

                    TableServico.AddCell(PdfCell);
                    PdfDocBematech.Add(TableServico);

                    // The same flag handshake as the A4 layout, run after the heading and again
                    // after the column titles.
                    if (ITextEvents.FechouPagina == "S")
                    {
                        ITextEvents.FechouPagina = "N";
                        ITextEvents.Header = "S";
                    }

                    PdfPTable TableFormaPagamento = new(3)
                    {
                        HorizontalAlignment = 0,
                        TotalWidth = 200f,
                        LockedWidth = true
                    };
                    // Relative widths 49.5, 100 and 49.5 sum to 199 and are scaled to 200 points.
                    // That gives about 49.7, 100.5 and 49.7, with the value column right-aligned
                    // (HorizontalAlignment 2).
                    TableFormaPagamento.SetWidths(new float[] { 49.5f, 100f, 49.5f });

                    PdfPCell CellItem = new(new Phrase(new Paragraph("Item", FontH1)))
                    {
                        Colspan = 1,
                        Border = 0,
                        HorizontalAlignment = 0
                    };

                    PdfPCell CellCondicao = new(new Phrase(new Paragraph("Cond. Pagamento", FontH1)))
                    {
                        Colspan = 1,
                        Border = 0,
                        HorizontalAlignment = 0
                    };

                    PdfPCell CellValor = new(new Phrase(new Paragraph("Valor", FontH1)))
                    {
                        Colspan = 1,
                        Border = 0,
                        HorizontalAlignment = 2
                    };

                    TableFormaPagamento.AddCell(CellItem);
                    TableFormaPagamento.AddCell(CellCondicao);
                    TableFormaPagamento.AddCell(CellValor);

                    CellItem.BorderWidthLeft = 0;

                    PdfDocBematech.Add(TableFormaPagamento);

                    if (ITextEvents.FechouPagina == "S")
                    {
                        ITextEvents.FechouPagina = "N";
                        ITextEvents.Header = "S";
                    }

                    // Each payment is a fresh three-column table of fixed 15-point cells: order,
                    // condition and value. No flag check runs inside this loop.
                    foreach (AutoShopOrcamentoPagamentoModel item in Model.Pagamentos)
                    {
                        TableFormaPagamento = new PdfPTable(3)
                        {
                            HorizontalAlignment = 0,
                            TotalWidth = 200f,
                            LockedWidth = true
                        };
                        TableFormaPagamento.SetWidths(new float[] { 49.5f, 100f, 49.5f });

                        CellItem = new PdfPCell(new Phrase(new Paragraph(item.Ordem.ToString(), FontH1)))
                        {
                            Border = 0,
                            HorizontalAlignment = 0,
                            FixedHeight = 15
                        };

                        CellCondicao = new PdfPCell(new Phrase(new Paragraph(item.Condicao, FontH1)))
                        {
                            Border = 0,
                            HorizontalAlignment = 0,
                            FixedHeight = 15
                        };

                        // The value uses "N2": 150 prints as 150.00, with the current culture's
                        // separators.
                        CellValor = new PdfPCell(new Phrase(new Paragraph(item.Valor.ToString("N2"), FontH1)))
                        {
                            Border = 0,
                            HorizontalAlignment = 2,
                            FixedHeight = 15
                        };

                        TableFormaPagamento.AddCell(CellItem);
                        TableFormaPagamento.AddCell(CellCondicao);
                        TableFormaPagamento.AddCell(CellValor);

                        PdfDocBematech.Add(TableFormaPagamento);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the logo centred in a one-cell table. It uses the LogoMarca held by the event
        /// object's data when present, otherwise the blank logo image, and scales the image to 60
        /// by 60 points whatever its original proportions. It returns the table's height at the
        /// locked width.
        /// </summary>
        private float GeraCabecalhoBematech(AutoShopOrcamentoITextEvents dados)
        {
            Image Logo = dados.Model.LogoMarca == null ? FuncoesGerais.PreparaImagemPDF(Images.LogoEmBranco) : FuncoesGerais.PreparaImagemPDF(dados.Model.LogoMarca);
            Logo.ScaleAbsolute(60f, 60f);
            Logo.Border = 0;

            PdfPCell CellCabecalho = new(Logo)
            {
                Colspan = 1,
                Border = 0,
                HorizontalAlignment = 1
            };

            PdfPTable PDFTable = new(1)
            {
                HorizontalAlignment = 0,
                TotalWidth = 200f,
                LockedWidth = true
            };
            PDFTable.LockedWidth = true;
            PDFTable.SetWidths(new int[] { 200 });
            PDFTable.AddCell(CellCabecalho);
            PdfDocBematech.Add(PDFTable);

            return PDFTable.TotalHeight;
        }

        /// <summary>
        /// Writes the company address block from the data held by the event object: a one-column
        /// address table, a two-column neighbourhood and city table, then a three-column table for
        /// UF, phones and e-mail. The three tables are added in that order.
        /// </summary>
        private void GeraDadosFornecedorBematech(AutoShopOrcamentoITextEvents dados)
        {
            PdfPTable PDFFornecedorTable = new(3)
            {
                HorizontalAlignment = 0,
                TotalWidth = 200f,
                LockedWidth = true
            };

            // Relative widths 34, 84 and 82 sum to 200, so they are exact point widths on the
            // strip.
            PDFFornecedorTable.SetWidths(new int[] { 34, 84, 82 });

            PdfPTable endereco = new(1)
            {
                HorizontalAlignment = 0,
                TotalWidth = 200f,
                LockedWidth = true
            };

            endereco.SetWidths(new int[] { 200 });

            PdfPTable bairro_cidadeuf = new(2)
            {
                HorizontalAlignment = 0,
                TotalWidth = 200f,
                LockedWidth = true
            };

            bairro_cidadeuf.SetWidths(new int[] { 100, 100 });

            PdfPCell CelllEndereco = new(new Phrase(new Paragraph("End.: " + dados.Model.Endereco, FontH1)))
            {
                Colspan = 3,
                Border = 0
            };

            PdfPCell CellBairroCidadeUF = new(new Phrase(new Paragraph("Bairro: " + dados.Model.Bairro, FontH1)))
            {
                Colspan = 1,
                Border = 0
            };

            PdfPCell CellCidade = new(new Phrase(new Paragraph("Cidade.: " + dados.Model.Cidade, FontH1)))
            {
                Colspan = 1,
                Border = 0
            };

            PdfPCell CellUF = new(new Phrase(new Paragraph("UF: " + dados.Model.Uf, FontH1)))
            {
                Colspan = 1,
                Border = 0
            };

            // Same phone rule as the customer block: zero parts are blank, the dash always
            // appears, and "####-####" turns 32345678 into "3234-5678".
            PdfPCell CellFone = new(new Phrase(new Paragraph("Fone: " + ((dados.Model.DddTelefone > 0)
                                       ? dados.Model.DddTelefone.ToString() : "")
                                       + " - " + ((dados.Model.Telefone > 0) ? dados.Model.Telefone.ToString("####-####") : ""), FontH1)))
            {
                Colspan = 1,
                Border = 0
            };

            PdfPCell CellCelular = new(new Phrase(new Paragraph("Celular: " + ((dados.Model.DddCelular > 0)
                                         ? dados.Model.DddCelular.ToString() : "") + " - " + ((dados.Model.Celular > 0) ? dados.Model.Celular.ToString("#####-####") : ""), FontH1)))
            {
                Colspan = 2,
                Border = 0
            };

            // A null e-mail prints as "E-mail: " with nothing after it.
            PdfPCell CellEmail = new(new Phrase(new Paragraph("E-mail: " + (dados.Model.Email ?? string.Empty), FontH1)))
            {
                Colspan = 3,
                Border = 0
            };

            endereco.AddCell(CelllEndereco);
            bairro_cidadeuf.AddCell(CellBairroCidadeUF);
            bairro_cidadeuf.AddCell(CellCidade);

            PDFFornecedorTable.AddCell(CellUF);
            PDFFornecedorTable.AddCell(CellFone);
            PDFFornecedorTable.AddCell(CellCelular);
            PDFFornecedorTable.AddCell(CellEmail);

            PdfDocBematech.Add(endereco);
            PdfDocBematech.Add(bairro_cidadeuf);
            PdfDocBematech.Add(PDFFornecedorTable);
        }

        /// <summary>
        /// Writes the centred title with the report type and number, followed by the generation
        /// time.
        /// </summary>
        private void GeraDadosTituloServicoBematech(AutoShopOrcamentoITextEvents dados)
        {
            PdfPTable BordaTabela = new(1)
            {
                HorizontalAlignment = 0,
                LockedWidth = true,
                TotalWidth = 200f
            };

            BordaTabela.LockedWidth = true;
            BordaTabela.SetWidths(new int[] { 200 });

            // New fonts are created from FontH1's family at 11 and 10 points. Being separate
            // objects, they are unaffected by the strikethrough toggling applied to FontH1.
            Font fonteTitulo = new(FontH1.Family, 11f);

            Font fonteData = new(FontH1.Family, 10f);

            // The number is NroOrcamento when it is greater than 0, otherwise Contato. For
            // example, an estimate number of 0 with contact 5821 prints "Nº: 5821". The general
            // border width of 200 is set first, and the per-side values that follow leave only a
            // 0.1-point rule on top.
            PdfPCell OS = new(new Paragraph($"{Model.Header.DescricaoTipoRelatorio.ToUpper()} Nº: {(dados.Model.NroOrcamento > 0 ? dados.Model.NroOrcamento : dados.Model.Contato)}", fonteTitulo))
            {
                BorderWidth = 200f,
                BorderWidthTop = 0.1f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = 1
            };

            // The date line shows the moment of generation in "dd/MM/yyyy HH:mm:ss", not the date
            // the order was issued.
            PdfPCell DataOs = new(new Phrase("DATA: " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), fonteData))
            {
                BorderWidth = 200f,
                BorderWidthTop = 0f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = 1
            };

            BordaTabela.AddCell(OS);
            BordaTabela.AddCell(DataOs);
            PdfDocBematech.Add(BordaTabela);
        }

        /// <summary>
        /// Writes the order data rows: order date, operation, customer, CPF/CNPJ and seller. Each
        /// row is a single borderless column except the first, which carries a 0.3-point top rule.
        /// </summary>
        private void GeraDadosCategoriaBematech(AutoShopOrcamentoITextEvents dados)
        {
            PdfPTable CategoriaTable = new(1)
            {
                HorizontalAlignment = 0,
                LockedWidth = true,
                TotalWidth = 200f
            };

            CategoriaTable.LockedWidth = true;

            CategoriaTable.SetWidths(new int[] { 200 });

            PdfPCell CellSituacao = new(new Paragraph($"SITUAÇÃO: {Model.Header.DtaOrcamento} ", FontH1));

            CellSituacao.BorderWidth = 200f;
            CellSituacao.BorderWidthTop = 0.3f;
            CellSituacao.BorderWidthBottom = 0f;
            CellSituacao.BorderWidthLeft = 0f;
            CellSituacao.BorderWidthRight = 0f;
            CellSituacao.HorizontalAlignment = 0;

            // DataEmissao uses the same "dd/MM/yyyy HH:mm:ss" format as the title's generation
            // time.
            PdfPCell CellDataPedido = new(new Phrase("DATA PEDIDO: " + Model.Header.DataEmissao.ToString("dd/MM/yyyy HH:mm:ss") + " ", FontH1))
            {
                BorderWidth = 200f,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = 0
            };

            PdfPCell CellOperacao = new(new Paragraph($"OPERAÇÃO: {Model.Header.Departamento} - {Model.Header.NomeDepartamento}", FontH1))
            {
                Border = 0,
                HorizontalAlignment = 0
            };

            // The seller line joins the vehicle's Vendedor value and the header's Atendente with "
            // - ".
            PdfPCell CellVendedor = new(new Paragraph($"VENDEDOR: {Model.Veiculo.Vendedor} - {Model.Header.Atendente}", FontH1))
            {
                Border = 0,
                HorizontalAlignment = 0
            };

            PdfPCell CellCliente = new(new Phrase("CLIENTE: " + Model.Cliente.Nome, FontH1))
            {
                Border = 0,
                HorizontalAlignment = 0
            };

            // Same CPF/CNPJ rule as the A4 layout: FisJur "J" uses the CNPJ mask after ToLong, and
            // anything else uses the CPF mask.
            PdfPCell CellCpfCnpj = new(new Phrase("CPF/CNPJ: " + ((Model.Cliente.FisJur == "J")
                                                ? Model.Cliente.Cnpj.ToLong().ToString(@"00\.000\.000\/0000\-00") : Model.Cliente.Cpf.ToString(@"000\.000\.000\-00")), FontH1))
            {
                Border = 0,
                HorizontalAlignment = 0
            };

            // The rows are added in this order, so the seller prints last even though its cell is
            // built before the customer's.
            CategoriaTable.AddCell(CellDataPedido);
            CategoriaTable.AddCell(CellOperacao);
            CategoriaTable.AddCell(CellCliente);
            CategoriaTable.AddCell(CellCpfCnpj);
            CategoriaTable.AddCell(CellVendedor);

            PdfDocBematech.Add(CategoriaTable);
        }

        /// <summary>
        /// Writes the vehicle block: a spaced, underlined heading, then a three-column grid of
        /// name, year, brand, plate, odometer, engine, colour, fuel and chassis.
        /// </summary>
        private void GeraDadosVeiculoBematech(AutoShopOrcamentoITextEvents dados)
        {
            Font Fonte_Negrito_Tamanho_Normal = new()
            {
                Size = 8.5f
            };
            // Unlike the other 8.5-point heading fonts in this class, this one is explicitly set
            // to bold.
            Fonte_Negrito_Tamanho_Normal.SetStyle("bold");

            PdfPTable TableVeiculo = new(1)
            {
                HorizontalAlignment = 0,
                LockedWidth = true,
                TotalWidth = 200f
            };
            TableVeiculo.LockedWidth = true;
            TableVeiculo.SetWidths(new int[] { 200 });

            PdfPCell PdfCell = new(new Phrase(new Paragraph(string.Empty, Fonte_Negrito_Tamanho_Normal)))
            {
                Border = 0,
                FixedHeight = 5
            };

            TableVeiculo.AddCell(PdfCell);

            // The general width of 200 is set first, and the per-side values leave a 0.3-point
            // rule on top only. Every strip section heading repeats this pattern.
            PdfCell = new PdfPCell(new Phrase(new Paragraph(" VEÍCULO", Fonte_Negrito_Tamanho_Normal)))
            {
                BorderWidth = 200f,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = 0,
                FixedHeight = 15
            };

            TableVeiculo.AddCell(PdfCell);
            PdfDocBematech.Add(TableVeiculo);

            TableVeiculo = new PdfPTable(3)
            {
                HorizontalAlignment = 0,
                TotalWidth = 200f,
                LockedWidth = true
            };

            // Relative widths 70, 70 and 60 sum to 200 points.
            TableVeiculo.SetWidths(new int[] { 70, 70, 60 });

            PdfPCell CellModelo = new(new Phrase("NOME: " + Model.Veiculo.Modelo, FontH1))
            {
                Border = 0
            };
            PdfPCell CellAnoModelo = new(new Phrase("ANO/MODELO: " + Model.Veiculo.AnoFabricacao + "/" + Model.Veiculo.AnoModelo, FontH1))
            {
                Border = 0
            };
            PdfPCell CellMarca = new(new Phrase("MARCA: " + Model.Veiculo.Marca, FontH1))
            {
                Border = 0
            };

            TableVeiculo.AddCell(CellModelo);
            TableVeiculo.AddCell(CellAnoModelo);
            TableVeiculo.AddCell(CellMarca);

            PdfPCell CellPlaca = new(new Phrase("PLACA: " + Model.Veiculo.Placa, FontH1))
            {
                Border = 0
            };
            PdfPCell CellHodometro = new(new Phrase("HODOMETRO: " + Model.Veiculo.Km.ToString("##.###.###"), FontH1))
            {
                Border = 0
            };
            PdfPCell CellMotor = new(new Phrase("MOTOR: " + $"{Model.Veiculo.DescricaoMotor}", FontH1))
            {
                Border = 0
            };

            TableVeiculo.AddCell(CellPlaca);
            TableVeiculo.AddCell(CellHodometro);
            TableVeiculo.AddCell(CellMotor);

            PdfPCell CellCor = new(new Phrase("COR: " + Model.Veiculo.Cor, FontH1))
            {
                Border = 0
            };
            // Fuel spans two columns so that it completes the row with colour, and the chassis
            // below spans all three.
            PdfPCell CellCombustivel = new(new Phrase("COMBUSTÍVEL: " + Model.Veiculo.Combustivel, FontH1))
            {
                Colspan = 2,
                Border = 0
            };

            TableVeiculo.AddCell(CellCor);
            TableVeiculo.AddCell(CellCombustivel);

            PdfPCell CellChassi = new(new Phrase("CHASSIS: " + Model.Veiculo.Chassi, FontH1))
            {
                Colspan = 3,
                Border = 0
            };
            TableVeiculo.AddCell(CellChassi);

            PdfDocBematech.Add(TableVeiculo);
        }

        /// <summary>
        /// Writes one solicitation's linked parts and returns their sum. Each part takes two rows:
        /// item, code, description and unit, then quantity, unit value, discount and total. The
        /// total is computed here from unit value, quantity and discount rather than read from
        /// ValTotal, and Aprovado is not checked.
        /// </summary>
        private decimal GeraDadosPecasVinculadasPadraoTorrinor(List<AutoShopOrcamentoPecaModel> dados)
        {
            Font Fonte_Negrito_Tamanho_Normal = new()
            {
                Size = 8.5f
            };

            PdfPTable TableCliente = new(1)
            {
                HorizontalAlignment = 0,
                LockedWidth = true,
                TotalWidth = 200f
            };
            TableCliente.LockedWidth = true;
            TableCliente.SetWidths(new int[] { 200 });

            PdfPCell PdfCell = new(new Phrase(new Paragraph(" DESCRIÇÃO DOS PRODUTOS", Fonte_Negrito_Tamanho_Normal)))
            {
                BorderWidth = 200f,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = 0,
                FixedHeight = 15
            };

            TableCliente.AddCell(PdfCell);
            PdfDocBematech.Add(TableCliente);

            PdfPTable Pecas = new(4)
            {
                HorizontalAlignment = 0,
                TotalWidth = 200f,
                LockedWidth = true
            };

            // Relative widths 24, 63, 63 and 50 sum to 200 points. The column titles and the value
            // titles are two separate tables with the same widths.
            Pecas.SetWidths(new int[] { 24, 63, 63, 50 });

            PdfPCell CabecalhoItem = new(new Phrase("Item", FontH1))
            {
                Colspan = 1,
                Border = 0
            };
            PdfPCell CabecalhoCodigo = new(new Phrase("Código", FontH1))
            {
                Colspan = 1,
                Border = 0,
                HorizontalAlignment = 0
            };
            PdfPCell CabecalhoDescricao = new(new Phrase("Descrição", FontH1))
            {
                Colspan = 1,
                Border = 0,
                HorizontalAlignment = 0
            };
            PdfPCell CabecalhoUnidade = new(new Phrase("UN.", FontH1))
            {
                Colspan = 1,
                Border = 0,
                HorizontalAlignment = 2
            };

            Pecas.AddCell(CabecalhoItem);
            Pecas.AddCell(CabecalhoCodigo);
            Pecas.AddCell(CabecalhoDescricao);
            Pecas.AddCell(CabecalhoUnidade);
            PdfDocBematech.Add(Pecas);

            PdfPTable PecasCabecalhoValores = new(4)
            {
                HorizontalAlignment = 0,
                TotalWidth = 200f,
                LockedWidth = true
            };

            PecasCabecalhoValores.SetWidths(new int[] { 24, 63, 63, 50 });

            PdfPCell CabecalhoQuantidade = new(new Phrase("Qtd.", FontH1))
            {
                Colspan = 1,
                Border = 0,
                HorizontalAlignment = 2
            };
            PdfPCell CabecalhoValorUnitario = new(new Phrase("Vlr. Unitário", FontH1))
            {
                Colspan = 1,
                Border = 0,
                HorizontalAlignment = 2
            };
            PdfPCell CabecalhoValorDesconto = new(new Phrase("Vlr. Desconto", FontH1))
            {
                Colspan = 1,
                Border = 0,
                HorizontalAlignment = 2
            };
            PdfPCell CabecalhoValorTotal = new(new Phrase("Valor Total", FontH1))
            {
                Colspan = 1,
                Border = 0,
                HorizontalAlignment = 2
            };

            PecasCabecalhoValores.AddCell(CabecalhoQuantidade);
            PecasCabecalhoValores.AddCell(CabecalhoValorUnitario);
            PecasCabecalhoValores.AddCell(CabecalhoValorDesconto);
            PecasCabecalhoValores.AddCell(CabecalhoValorTotal);
            PdfDocBematech.Add(PecasCabecalhoValores);

            decimal TotalPGeral = 0;

            // Dados Vazios..
            if (dados.Count == 0)
            {
                // An empty list adds a four-column table with no cells in place of the part rows,
                // then goes straight to the total row, which shows 0.00.
                Pecas = new PdfPTable(4)
                {
                    HorizontalAlignment = 0,
                    TotalWidth = 200f,
                    LockedWidth = true
                };
                Pecas.SetWidths(new int[] { 24, 63, 63, 50 });
                PdfDocBematech.Add(Pecas);
            }

            //Desenvolvimento dos dados..
            foreach (AutoShopOrcamentoPecaModel item in dados)
            {
                // Two tables per part. The first row carries the identifying text; the second
                // carries the numbers aligned right.
                Pecas = new PdfPTable(4)
                {
                    HorizontalAlignment = 0,
                    TotalWidth = 200f,
                    LockedWidth = true
                };

                Pecas.SetWidths(new int[] { 24, 63, 63, 50 });

                PdfPCell CellItem = new(new Phrase(item.Item.ToString(), FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 0,
                    FixedHeight = 15
                };
                PdfPCell CellCodigo = new(new Phrase(item.CodPeca, FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 0
                };
                PdfPCell CellDescricao = new(new Phrase(item.DesPeca, FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 0
                };
                PdfPCell CellUnidade = new(new Phrase(item.UnidadeMedida, FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 2,
                    FixedHeight = 15
                };

                Pecas.AddCell(CellItem);
                Pecas.AddCell(CellCodigo);
                Pecas.AddCell(CellDescricao);
                Pecas.AddCell(CellUnidade);
                PdfDocBematech.Add(Pecas);

                PdfPTable PecasValores = new(4)
                {
                    HorizontalAlignment = 0,
                    TotalWidth = 200f,
                    LockedWidth = true
                };

                PecasValores.SetWidths(new int[] { 24, 63, 63, 50 });

                PdfPCell CellQuantidade = new(new Phrase(item.Quantidade.ToString("N2"), FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 2,
                    FixedHeight = 15
                };
                PdfPCell CellValorUnitario = new(new Phrase(item.ValUnitario.ToString("N2"), FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 2,
                    FixedHeight = 15
                };
                PdfPCell CellValorDesconto = new(new Phrase(item.ValDesconto.GetValueOrDefault().ToString("N2"), FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 2,
                    FixedHeight = 15
                };
                // Row total = unit value × quantity − discount, with a missing discount treated as
                // 0. Example: 2 × 15.00 − 5.00 = 25.00. The result is cast to decimal before it is
                // printed and summed.
                var TotalPItem = (decimal)((item.ValUnitario * item.Quantidade) - item.ValDesconto.GetValueOrDefault(0));
                PdfPCell CellValorTotal = new(new Phrase(TotalPItem.ToString("N2"), FontH1))
                {
                    Colspan = 1,
                    Border = 0,
                    HorizontalAlignment = 2,
                    FixedHeight = 15
                };

                PecasValores.AddCell(CellQuantidade);
                PecasValores.AddCell(CellValorUnitario);
                PecasValores.AddCell(CellValorDesconto);
                PecasValores.AddCell(CellValorTotal);
                PdfDocBematech.Add(PecasValores);

                // The row total is added as printed, so the section total equals the sum of the
                // visible row totals.
                TotalPGeral += TotalPItem;
            }

            PdfPTable ativosFinalizadoV = new(2)
            {
                HorizontalAlignment = 0,
                TotalWidth = 200f,
                LockedWidth = true
            };

            ativosFinalizadoV.SetWidths(new int[] { 100, 100 });

            // The total row is two 100-point halves: a right-aligned label and the sum, both under
            // a 0.3-point top rule with a fixed height of 18.
            PdfPCell CellDescFinalizaV = new(new Phrase("TOTAL DE PRODUTOS", Fonte_Negrito_Tamanho_Normal))
            {
                Colspan = 1,
                BorderWidth = 200f,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = 2,
                VerticalAlignment = 1,
                FixedHeight = 18
            };

            ativosFinalizadoV.AddCell(CellDescFinalizaV);

            PdfPCell CellTotalV = new(new Phrase(TotalPGeral.ToString("N2"), Fonte_Negrito_Tamanho_Normal))
            {
                Colspan = 1,
                BorderWidth = 200f,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = 2,
                VerticalAlignment = 1,
                FixedHeight = 18
            };

            ativosFinalizadoV.AddCell(CellTotalV);
            PdfDocBematech.Add(ativosFinalizadoV);

            // The caller adds this value to the solicitation's total and to the linked grand sum.
            return TotalPGeral;
        }
        /// <summary>
        /// Writes the unlinked parts and returns the sum of approved rows. It has the same two-row
        /// layout as the linked parts, but rejected rows are struck through and shown with a 0.00
        /// total.
        /// </summary>
        private decimal GeraDadosPecasPadraoTorrinor(AutoShopOrcamentoITextEvents dados)
        {
            Font Fonte_Negrito_Tamanho_Normal = new()
            {
                Size = 8.5f
            };

            PdfPTable TableCliente = new(1)
            {
                HorizontalAlignment = 0,
                LockedWidth = true,
                TotalWidth = 200f
            };
            TableCliente.LockedWidth = true;
            TableCliente.SetWidths(new int[] { 200 });

            // The heading reads "DESC. PRODUTOS NÃO VINCULADOS" when any solicitation has linked
            // parts or services, and "DESCRIÇÃO DE PRODUTOS" otherwise.
            PdfPCell PdfCell = new(new Phrase(new Paragraph(Model.SolicitacoesPecasServicos.Any(x => x.PecasSolicitacao.Count > 0 || x.ServicosSolicitacao.Count > 0) ? "DESC. PRODUTOS NÃO VINCULADOS" : "DESCRIÇÃO DE PRODUTOS", Fonte_Negrito_Tamanho_Normal)))
            {
                BorderWidth = 200f,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = 0,
                FixedHeight = 15
            };

            TableCliente.AddCell(PdfCell);
            PdfDocBematech.Add(TableCliente);

            PdfPTable Pecas = new(4)
            {
                HorizontalAlignment = 0,
                TotalWidth = 200f,
                LockedWidth = true
            };

            Pecas.SetWidths(new int[] { 24, 63, 63, 50 });

            PdfPCell CabecalhoItem = new(new Phrase("Item", FontH1))
            {
                Colspan = 1,
                Border = 0,
                HorizontalAlignment = 0
            };
            PdfPCell CabecalhoCodigo = new(new Phrase("Código", FontH1))
            {
                Colspan = 1,
                Border = 0,
                HorizontalAlignment = 0
            };
            PdfPCell CabecalhoDescricao = new(new Phrase("Descrição", FontH1))
            {
                Colspan = 1,
                Border = 0,
                HorizontalAlignment = 0
            };
            PdfPCell CabecalhoUnidade = new(new Phrase("UN.", FontH1))
            {
                Colspan = 1,
                Border = 0,
                HorizontalAlignment = 2
            };

            Pecas.AddCell(CabecalhoItem);
            Pecas.AddCell(CabecalhoCodigo);
            Pecas.AddCell(CabecalhoDescricao);
            Pecas.AddCell(CabecalhoUnidade);
            PdfDocBematech.Add(Pecas);

            PdfPTable PecasCabecalhoValores = new(4)
            {
                HorizontalAlignment = 0,
                TotalWidth = 200f,
                LockedWidth = true
            };

            PecasCabecalhoValores.SetWidths(new int[] { 24, 63, 63, 50 });

            PdfPCell CabecalhoQuantidade = new(new Phrase("Qtd.", FontH1))
            {
                Colspan = 1,
                Border = 0,
                HorizontalAlignment = 2
            };
            PdfPCell CabecalhoValorUnitario = new(new Phrase("Vlr. Unitário", FontH1))
            {
                Colspan = 1,
                Border = 0,
                HorizontalAlignment = 2
            };
            PdfPCell CabecalhoValorDesconto = new(new Phrase("Vlr. Desconto", FontH1))
            {
                Colspan = 1,
                Border = 0,
                HorizontalAlignment = 2
            };
            PdfPCell CabecalhoValorTotal = new(new Phrase("Valor Total", FontH1))
            {
                Colspan = 1,
                Border = 0,
                HorizontalAlignment = 2
            };

            PecasCabecalhoValores.AddCell(CabecalhoQuantidade);
            PecasCabecalhoValores.AddCell(CabecalhoValorUnitario);
            PecasCabecalhoValores.AddCell(CabecalhoValorDesconto);
            PecasCabecalhoValores.AddCell(CabecalhoValorTotal);
            PdfDocBematech.Add(PecasCabecalhoValores);

            decimal TotalPGeral = 0;

            //Dados Vazios..
            if (Model.Pecas.Count == 0)
            {
                // An empty Model.Pecas adds a four-column table with no cells, so the titles are
                // followed directly by a TOTAL of 0.00.
                Pecas = new PdfPTable(4)
                {
                    HorizontalAlignment = 0,
                    TotalWidth = 200f,
                    LockedWidth = true
                };
                Pecas.SetWidths(new int[] { 24, 63, 63, 50 });
                PdfDocBematech.Add(Pecas);
            }

            //Desenvolvimento dos dados..
            foreach (AutoShopOrcamentoPecaModel item in Model.Pecas)
            {
                Pecas = new PdfPTable(4)
                {
                    HorizontalAlignment = 0,
                    TotalWidth = 200f,
                    LockedWidth = true
                };

                Pecas.SetWidths(new int[] { 24, 63, 63, 50 });

                // A part with Aprovado 'N' switches the shared FontH1 to strikethrough. Both of
                // its rows are built with that font until the reset at the end of the iteration.
                if (item.Aprovado.Equals('N'))
                {
                    FontH1.SetStyle(iTextSharp.text.Font.STRIKETHRU);
                }

                PdfPCell CellItem = new(new Phrase(item.Item.ToString(), FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 0,
                    FixedHeight = 15
                };
                PdfPCell CellCodigo = new(new Phrase(item.CodPeca, FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 0
                };
                PdfPCell CellDescricao = new(new Phrase(item.DesPeca, FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 0
                };
                PdfPCell CellUnidade = new(new Phrase(item.UnidadeMedida, FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 2,
                    FixedHeight = 15
                };

                Pecas.AddCell(CellItem);
                Pecas.AddCell(CellCodigo);
                Pecas.AddCell(CellDescricao);
                Pecas.AddCell(CellUnidade);
                PdfDocBematech.Add(Pecas);

                PdfPTable PecasValores = new(4)
                {
                    HorizontalAlignment = 0,
                    TotalWidth = 200f,
                    LockedWidth = true
                };

                PecasValores.SetWidths(new int[] { 24, 63, 63, 50 });

                PdfPCell CellQuantidade = new(new Phrase(item.Quantidade.ToString("N2"), FontH1))
                {
                    Colspan = 1,
                    Border = 0,
                    HorizontalAlignment = 2,
                    FixedHeight = 15
                };
                PdfPCell CellValorUnitario = new(new Phrase(item.ValUnitario.ToString("N2"), FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 2,
                    FixedHeight = 15
                };
                PdfPCell CellValorDesconto = new(new Phrase(item.ValDesconto.GetValueOrDefault().ToString("N2"), FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 2,
                    FixedHeight = 15
                };
                // Only an approved part ('S') gets a computed total. For example, 3 × 10.00 − 0
                // gives 30.00, while a rejected part prints 0.00 and adds nothing. Any value other
                // than 'S' also yields 0.
                decimal TotalPItem = (item.Aprovado.Equals('S')) ? (decimal)((item.ValUnitario * item.Quantidade) - item.ValDesconto.GetValueOrDefault(0)) : 0;
                PdfPCell CellValorTotal = new(new Phrase(TotalPItem.ToString("N2"), FontH1))
                {
                    Colspan = 1,
                    Border = 0,
                    HorizontalAlignment = 2,
                    FixedHeight = 15
                };

                PecasValores.AddCell(CellQuantidade);
                PecasValores.AddCell(CellValorUnitario);
                PecasValores.AddCell(CellValorDesconto);
                PecasValores.AddCell(CellValorTotal);
                PdfDocBematech.Add(PecasValores);

                TotalPGeral += TotalPItem;

                // The reset runs after both rows of the part are added. Without it, every later
                // FontH1 text, including the following helpers, would stay struck through.
                FontH1.SetStyle(-1);
            }

            // The closing TOTAL row has the same two-half layout as the linked total row.
            PdfPTable ativo = new(2)
            {
                HorizontalAlignment = 0,
                TotalWidth = 200f,
                LockedWidth = true
            };

            ativo.SetWidths(new int[] { 100, 100 });

            PdfPCell CellDesc = new(new Phrase("TOTAL", Fonte_Negrito_Tamanho_Normal))
            {
                Colspan = 1,
                BorderWidth = 200f,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = 2,
                VerticalAlignment = 1,
                FixedHeight = 18
            };

            ativo.AddCell(CellDesc);
            PdfPCell CellTotal = new(new Phrase(TotalPGeral.ToString("N2"), Fonte_Negrito_Tamanho_Normal))
            {
                Colspan = 1,
                BorderWidth = 200f,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = 2,
                VerticalAlignment = 1,
                FixedHeight = 18
            };

            ativo.AddCell(CellTotal);
            PdfDocBematech.Add(ativo);

            // The returned sum covers approved unlinked parts only. It goes into the strip's final
            // TOTAL row.
            return TotalPGeral;
        }

        /// <summary>
        /// Writes one solicitation's linked services and returns the sum of their ValTotal, without
        /// checking Aprovado. Each service takes two rows: item, code, description and time, then
        /// unit value, discount and total.
        /// </summary>
        private decimal GeraDadosServicosVinculadosBematech(List<AutoShopOrcamentoServicoModel> dados)
        {
            Font Fonte_Negrito_Tamanho_Normal = new()
            {
                Size = 8.5f
            };

            PdfPTable TableServico = new(1)
            {
                HorizontalAlignment = 0,
                LockedWidth = true,
                TotalWidth = 200f
            };
            TableServico.LockedWidth = true;
            TableServico.SetWidths(new int[] { 200 });

            PdfPCell PdfCell = new(new Phrase(new Paragraph(" DESCRIÇÃO DOS SERVIÇOS", Fonte_Negrito_Tamanho_Normal)))
            {
                BorderWidth = 200f,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = 0,
                FixedHeight = 15
            };

            TableServico.AddCell(PdfCell);
            PdfDocBematech.Add(TableServico);

            PdfPTable Table = new(4)
            {
                HorizontalAlignment = 0,
                TotalWidth = 200f,
                LockedWidth = true
            };

            // Relative widths 22, 62, 92 and 37 sum to 213 and are scaled to the locked 200
            // points. For example, the description gets 92 × 200 / 213 ≈ 86.4 points.
            Table.SetWidths(new int[] { 22, 62, 92, 37 });

            PdfPCell servicos = new(new Phrase("Item", FontH1))
            {
                Border = 0,
                HorizontalAlignment = 0
            };

            PdfPCell CabecalhoCodigo = new(new Phrase("Código", FontH1))
            {
                Border = 0,
                HorizontalAlignment = 0
            };

            PdfPCell CabecalhoDescricao = new(new Phrase("Descrição", FontH1))
            {
                Border = 0,
                HorizontalAlignment = 0
            };

            PdfPCell CabecalhoUnidade = new(new Phrase("UN.", FontH1))
            {
                Colspan = 2,
                Border = 0,
                HorizontalAlignment = 2
            };

            PdfPTable TableCabecalhoValores = new(3)
            {
                HorizontalAlignment = 0,
                TotalWidth = 200f,
                LockedWidth = true
            };

            // Relative widths 53, 75 and 82 sum to 210 and are scaled to 200, giving about 50.5,
            // 71.4 and 78.1 points for unit value, discount and total.
            TableCabecalhoValores.SetWidths(new int[] { 53, 75, 82 });

            PdfPCell CabecalhoValorUnitario = new(new Phrase("Vlr. Unitário", FontH1))
            {
                Border = 0,
                HorizontalAlignment = 2
            };

            PdfPCell CabecalhoValorDesconto = new(new Phrase("Vlr. Desconto", FontH1))
            {
                Border = 0,
                HorizontalAlignment = 2
            };

            PdfPCell CabecalhoValorTotal = new(new Phrase("Valor Total", FontH1))
            {
                Border = 0,
                HorizontalAlignment = 2
            };

            Table.AddCell(servicos);
            Table.AddCell(CabecalhoCodigo);
            Table.AddCell(CabecalhoDescricao);
            Table.AddCell(CabecalhoUnidade);

            TableCabecalhoValores.AddCell(CabecalhoValorUnitario);
            TableCabecalhoValores.AddCell(CabecalhoValorDesconto);
            TableCabecalhoValores.AddCell(CabecalhoValorTotal);

            PdfDocBematech.Add(Table);
            PdfDocBematech.Add(TableCabecalhoValores);

            decimal TotalGeral = 0;

            // Two tables per service, added in pairs. The value row prints ValTotal as stored
            // rather than a computed product.
            foreach (AutoShopOrcamentoServicoModel servico in dados)
            {
                Table = new PdfPTable(4)
                {
                    HorizontalAlignment = 0,
                    TotalWidth = 200f,
                    LockedWidth = true
                };

                Table.SetWidths(new int[] { 22, 62, 92, 37 });

                PdfPCell CellItem = new(new Phrase(servico.Item.ToString(), FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 0
                };
                PdfPCell CellCodigo = new(new Phrase(servico.CodServico, FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 0
                };
                PdfPCell CellDescricao = new(new Phrase(servico.DesServico, FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 0
                };
                PdfPCell CellTempo = new(new Phrase(servico.Tempo.ToString("N2"), FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 2
                };

                PdfPCell CellValorUnitario = new(new Phrase(servico.ValUnitario.ToString("N2"), FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 2
                };
                PdfPCell CellValorDesconto = new(new Phrase(servico.ValDesconto.ToString("N2"), FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 2
                };
                PdfPCell CellValorTotal = new(new Phrase(servico.ValTotal.ToString("N2"), FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 2
                };

                PdfPTable TableValores = new(3)
                {
                    HorizontalAlignment = 0,
                    TotalWidth = 200f,
                    LockedWidth = true
                };

                TableValores.SetWidths(new int[] { 53, 75, 82 });

                Table.AddCell(CellItem);
                Table.AddCell(CellCodigo);
                Table.AddCell(CellDescricao);
                Table.AddCell(CellTempo);

                TableValores.AddCell(CellValorUnitario);
                TableValores.AddCell(CellValorDesconto);
                TableValores.AddCell(CellValorTotal);

                PdfDocBematech.Add(Table);
                PdfDocBematech.Add(TableValores);

                // Every linked service counts. Example: 80.00 and 45.00 give a section total of
                // 125.00.
                TotalGeral += (decimal)servico.ValTotal;
            }

            PdfPTable ativosFinalizado = new(2)
            {
                HorizontalAlignment = 0,
                TotalWidth = 200f,
                LockedWidth = true
            };

            ativosFinalizado.SetWidths(new int[] { 100, 100 });

            PdfPCell CellDescFinaliza = new(new Phrase("TOTAL DE SERVIÇOS", Fonte_Negrito_Tamanho_Normal))
            {
                Colspan = 1,
                BorderWidth = 200f,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = 2,
                VerticalAlignment = 1,
                FixedHeight = 18
            };

            PdfPCell CellTotal = new(new Phrase(TotalGeral.ToString("N2"), Fonte_Negrito_Tamanho_Normal))
            {
                Colspan = 1,
                BorderWidth = 200f,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = 2,
                VerticalAlignment = 1,
                FixedHeight = 18
            };

            ativosFinalizado.AddCell(CellDescFinaliza);
            ativosFinalizado.AddCell(CellTotal);

            PdfDocBematech.Add(ativosFinalizado);

            // The caller adds this value to the solicitation's total and to the linked grand sum.
            return TotalGeral;
        }

        /// <summary>
        /// Writes the unlinked services and returns the sum of approved ValTotal values. Rejected
        /// rows are struck through but still show their stored total.
        /// </summary>
        private decimal GeraDadosServicosBematech(AutoShopOrcamentoITextEvents dados)
        {
            Font Fonte_Negrito_Tamanho_Normal = new()
            {
                Size = 8.5f
            };

            PdfPTable TableServico = new(1)
            {
                HorizontalAlignment = 0,
                LockedWidth = true,
                TotalWidth = 200f
            };
            TableServico.LockedWidth = true;
            TableServico.SetWidths(new int[] { 200 });

            // The heading becomes "DESC. SERVIÇOS NÃO VINCULADOS" when any solicitation has linked
            // items, and "DESCRIÇÃO DE SERVIÇOS" otherwise.
            PdfPCell PdfCell = new(new Phrase(new Paragraph(Model.SolicitacoesPecasServicos.Any(x => x.ServicosSolicitacao.Count > 0 || x.PecasSolicitacao.Count > 0) ? "DESC. SERVIÇOS NÃO VINCULADOS" : "DESCRIÇÃO DE SERVIÇOS", Fonte_Negrito_Tamanho_Normal)))
            {
                BorderWidth = 200f,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = 0,
                FixedHeight = 15
            };

            TableServico.AddCell(PdfCell);
            PdfDocBematech.Add(TableServico);

            PdfPTable Table = new(4)
            {
                HorizontalAlignment = 0,
                TotalWidth = 200f,
                LockedWidth = true
            };

            // Unlike the linked services table, these relative widths (24, 63, 75 and 38) sum to
            // exactly 200 points.
            Table.SetWidths(new int[] { 24, 63, 75, 38 });

            PdfPCell servicos = new(new Phrase("Item", FontH1))
            {
                Border = 0,
                HorizontalAlignment = 0
            };

            PdfPCell CabecalhoCodigo = new(new Phrase("Código", FontH1))
            {
                Border = 0,
                HorizontalAlignment = 0
            };

            PdfPCell CabecalhoDescricao = new(new Phrase("Descrição", FontH1))
            {
                Border = 0,
                HorizontalAlignment = 0
            };

            PdfPCell CabecalhoUnidade = new(new Phrase("UN.", FontH1))
            {
                Colspan = 2,
                Border = 0,
                HorizontalAlignment = 2
            };

            PdfPTable TableCabecalhoValores = new(3)
            {
                HorizontalAlignment = 0,
                TotalWidth = 200f,
                LockedWidth = true
            };

            TableCabecalhoValores.SetWidths(new int[] { 53, 75, 82 });

            PdfPCell CabecalhoValorUnitario = new(new Phrase("Vlr. Unitário", FontH1))
            {
                Border = 0,
                HorizontalAlignment = 2
            };

            PdfPCell CabecalhoValorDesconto = new(new Phrase("Vlr. Desconto", FontH1))
            {
                Border = 0,
                HorizontalAlignment = 2
            };

            PdfPCell CabecalhoValorTotal = new(new Phrase("Valor Total", FontH1))
            {
                Border = 0,
                HorizontalAlignment = 2
            };

            Table.AddCell(servicos);
            Table.AddCell(CabecalhoCodigo);
            Table.AddCell(CabecalhoDescricao);
            Table.AddCell(CabecalhoUnidade);

            TableCabecalhoValores.AddCell(CabecalhoValorUnitario);
            TableCabecalhoValores.AddCell(CabecalhoValorDesconto);
            TableCabecalhoValores.AddCell(CabecalhoValorTotal);

            PdfDocBematech.Add(Table);
            PdfDocBematech.Add(TableCabecalhoValores);

            decimal TotalGeral = 0;

            foreach (AutoShopOrcamentoServicoModel servico in Model.Servicos)
            {
                Table = new PdfPTable(4)
                {
                    HorizontalAlignment = 0,
                    TotalWidth = 200f,
                    LockedWidth = true
                };

                Table.SetWidths(new int[] { 24, 63, 75, 38 });

                // A rejected service strikes through both of its rows through the shared FontH1,
                // until the reset below.
                if (servico.Aprovado.Equals('N'))
                {
                    FontH1.SetStyle(iTextSharp.text.Font.STRIKETHRU);
                }

                PdfPCell CellItem = new(new Phrase(servico.Item.ToString(), FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 0
                };
                PdfPCell CellCodigo = new(new Phrase(servico.CodServico, FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 0
                };
                PdfPCell CellDescricao = new(new Phrase(servico.DesServico, FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 0
                };
                PdfPCell CellTempo = new(new Phrase(servico.Tempo.ToString("N2"), FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 2
                };

                PdfPCell CellValorUnitario = new(new Phrase(servico.ValUnitario.ToString("N2"), FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 2
                };
                PdfPCell CellValorDesconto = new(new Phrase(servico.ValDesconto.ToString("N2"), FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 2
                };
                PdfPCell CellValorTotal = new(new Phrase(servico.ValTotal.ToString("N2"), FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 2
                };

                PdfPTable TableValores = new(3)
                {
                    HorizontalAlignment = 0,
                    TotalWidth = 200f,
                    LockedWidth = true
                };

                TableValores.SetWidths(new int[] { 53, 75, 82 });

                Table.AddCell(CellItem);
                Table.AddCell(CellCodigo);
                Table.AddCell(CellDescricao);
                Table.AddCell(CellTempo);

                TableValores.AddCell(CellValorUnitario);
                TableValores.AddCell(CellValorDesconto);
                TableValores.AddCell(CellValorTotal);

                PdfDocBematech.Add(Table);
                PdfDocBematech.Add(TableValores);

                // Only 'S' rows add to the total. Example: approved 100.00 and rejected 60.00 give
                // 100.00, even though the rejected row still shows 60.00.
                TotalGeral += (servico.Aprovado.Equals('S')) ? (decimal)servico.ValTotal : 0;

                // Clears the strikethrough before the next service, and before the TOTAL row built
                // after the loop.
                FontH1.SetStyle(-1);
            }

            PdfPTable ativosFinalizado = new(2)
            {
                HorizontalAlignment = 0,
                TotalWidth = 200f,
                LockedWidth = true
            };

            ativosFinalizado.SetWidths(new int[] { 100, 100 });

            PdfPCell CellDescFinaliza = new(new Phrase("TOTAL DE SERVIÇOS", Fonte_Negrito_Tamanho_Normal))
            {
                Colspan = 1,
                BorderWidth = 200f,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = 2,
                VerticalAlignment = 1,
                FixedHeight = 18
            };

            PdfPCell CellTotal = new(new Phrase(TotalGeral.ToString("N2"), Fonte_Negrito_Tamanho_Normal))
            {
                Colspan = 1,
                BorderWidth = 200f,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = 2,
                VerticalAlignment = 1,
                FixedHeight = 18
            };

            ativosFinalizado.AddCell(CellDescFinaliza);
            ativosFinalizado.AddCell(CellTotal);

            PdfDocBematech.Add(ativosFinalizado);

            // The caller adds this sum to the final TOTAL without applying the A4 layout's 'I'
            // service-type rule.
            return TotalGeral;
        }

        /// <summary>
        /// Writes every solicitation with its linked parts, linked services and its own TOTAL row,
        /// then returns the sum over all of them. When the list is empty, it writes nothing and
        /// returns 0.
        /// </summary>
        private decimal GeraDadosSolicitacoesPecasServicosBematech()
        {
            if (Model.SolicitacoesPecasServicos.Any())
            {
                Font Fonte_Negrito_Tamanho_Normal = new()
                {
                    Size = 8.5f
                };

                PdfPTable TableCliente = new(1)
                {
                    HorizontalAlignment = 0,
                    LockedWidth = true,
                    TotalWidth = 200f
                };
                TableCliente.LockedWidth = true;
                TableCliente.SetWidths(new int[] { 200 });

                // The section heading prints once, before the loop, with the usual 0.3-point top
                // rule.
                PdfPCell PdfCell = new(new Phrase(new Paragraph("Solicitações", Fonte_Negrito_Tamanho_Normal)))
                {
                    BorderWidth = 200f,
                    BorderWidthTop = 0.3f,
                    BorderWidthBottom = 0f,
                    BorderWidthLeft = 0f,
                    BorderWidthRight = 0f,
                    HorizontalAlignment = 0,
                    FixedHeight = 15
                };

                TableCliente.AddCell(PdfCell);
                PdfDocBematech.Add(TableCliente);

                PdfPTable TableClienteV = new(1)
                {
                    HorizontalAlignment = 0,
                    TotalWidth = 200f,
                    LockedWidth = true
                };

                // A single relative width gives the only column the whole 200 points, whatever its
                // value. This table holds one empty borderless cell as a separator.
                TableClienteV.SetWidths(new int[] { 24 });

                PdfPCell PdfvCell = new(new Phrase("", FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 0
                };

                TableClienteV.AddCell(PdfvCell);
                PdfDocBematech.Add(TableClienteV);

                decimal TotalPGeral = 0;
                decimal TotalSGeral = 0;

                // For each solicitation, its description line is followed by the parts block, then
                // the services block, then a TOTAL row.
                foreach (AutoShopOrcamentoSolicitacaoPecasServicosModel item in Model.SolicitacoesPecasServicos)
                {
                    PdfPTable TableSol = new(1)
                    {
                        HorizontalAlignment = 0,
                        TotalWidth = 200f,
                        LockedWidth = true
                    };

                    TableSol.SetWidths(new int[] { 24 });

                    PdfPCell PdfSol = new(new Phrase(item.DesSolicitacao, FontH1))
                    {
                        Border = 0,
                        HorizontalAlignment = 0
                    };

                    TableSol.AddCell(PdfSol);
                    PdfDocBematech.Add(TableSol);

                    // The parts helper is called even when the list is empty. It then prints its
                    // heading, titles and a 0.00 total.
                    decimal TotalPSItem = GeraDadosPecasVinculadasPadraoTorrinor(item.PecasSolicitacao);
                    decimal TotalSSItem = GeraDadosServicosVinculadosBematech(item.ServicosSolicitacao);
                    // The per-solicitation TOTAL row is the sum of the two values plus zero.
                    // Example: parts 25.00 and services 125.00 print TOTAL 150.00.
                    GeraDadosValorTotalDaNota(TotalPSItem, TotalSSItem, 0);

                    TotalPGeral += TotalPSItem;
                    TotalSGeral += TotalSSItem;
                }

                // Linked parts and services together. Example: two solicitations of 150.00 and
                // 80.00 return 230.00.
                return TotalPGeral + TotalSGeral;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Lists the plain solicitations as one line each under a heading. It writes nothing when
        /// the list is null or empty.
        /// </summary>
        private void GeraDadosSolicitacoesBematech()
        {
            if (Model.Solicitacoes != null && Model.Solicitacoes.Any())
            {
                Font Fonte_Negrito_Tamanho_Normal = new()
                {
                    Size = 8.5f
                };

                PdfPTable TableCliente = new(1)
                {
                    HorizontalAlignment = 0,
                    LockedWidth = true,
                    TotalWidth = 200f
                };
                TableCliente.LockedWidth = true;
                TableCliente.SetWidths(new int[] { 200 });

                // The heading adds " Não Vinculadas" whenever the linked list has any entries, the
                // same test as in the A4 layout.
                PdfPCell PdfCell = new(new Phrase(new Paragraph("Solicitações" + ((Model.SolicitacoesPecasServicos.Count > 0) ? " Não Vinculadas" : ""), Fonte_Negrito_Tamanho_Normal)))
                {
                    BorderWidth = 200f,
                    BorderWidthTop = 0.3f,
                    BorderWidthBottom = 0f,
                    BorderWidthLeft = 0f,
                    BorderWidthRight = 0f,
                    HorizontalAlignment = 0,
                    FixedHeight = 15
                };

                TableCliente.AddCell(PdfCell);
                PdfDocBematech.Add(TableCliente);

                PdfPTable TableClienteV = new(1)
                {
                    HorizontalAlignment = 0,
                    TotalWidth = 200f,
                    LockedWidth = true
                };

                TableClienteV.SetWidths(new int[] { 24 });

                PdfPCell PdfvCell = new(new Phrase("", FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = 0
                };

                TableClienteV.AddCell(PdfvCell);
                PdfDocBematech.Add(TableClienteV);

                // Each description gets its own borderless single-column table. The rows have no
                // fixed height, so long text wraps.
                foreach (AutoShopOrcamentoSolicitacaoModel item in Model.Solicitacoes)
                {
                    PdfPTable TableSol = new(1)
                    {
                        HorizontalAlignment = 0,
                        TotalWidth = 200f,
                        LockedWidth = true
                    };

                    TableSol.SetWidths(new int[] { 24 });

                    PdfPCell PdfSol = new(new Phrase(item.DesSolicitacao, FontH1))
                    {
                        Border = 0,
                        HorizontalAlignment = 0
                    };

                    TableSol.AddCell(PdfSol);
                    PdfDocBematech.Add(TableSol);
                }
            }
        }

        /// <summary>
        /// Prints one TOTAL row with the plain sum of the three amounts. It is used both per
        /// solicitation, with the third amount 0, and for the whole estimate. It applies no
        /// service-type check of its own.
        /// </summary>
        private void GeraDadosValorTotalDaNota(decimal servicoTotalGeral, decimal pecasTotalGeral, decimal solicitacaoTotalGeral)
        {
            PdfPTable PDFValorTotalNota = new(2)
            {
                HorizontalAlignment = 0,
                TotalWidth = 200f,
                LockedWidth = true
            };

            PDFValorTotalNota.SetWidths(new float[] { 99.5f, 99.5f });

            // Two halves of 99.5 points each under top and bottom 0.3-point rules, with the label
            // right-aligned next to the value.
            PdfPCell CellRotuloTotal = new(new Phrase("TOTAL", FontH1))
            {
                Colspan = 1,
                BorderWidth = 200f,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0.3f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = 2,
                VerticalAlignment = 1,
                FixedHeight = 18
            };

            // Example: services 300.00, parts 150.00 and linked items 230.00 print 680.00.
            PdfPCell Valor = new(new Phrase((servicoTotalGeral + pecasTotalGeral + solicitacaoTotalGeral).ToString("N2"), FontH1))
            {
                BorderWidth = 200f,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0.3f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = 2,
                FixedHeight = 18
            };

            PDFValorTotalNota.AddCell(CellRotuloTotal);
            PDFValorTotalNota.AddCell(Valor);
            PdfDocBematech.Add(PDFValorTotalNota);
        }

        /// <summary>
        /// Writes the additional-info block under the same conditions as the A4 layout. Unlike A4,
        /// it adds the footer text only when it is non-empty, and the rejected notice only when
        /// needed.
        /// </summary>
        private void GeraDadosInfoAdicionaisBematech()
        {
            Font Fonte_Negrito_Tamanho_Normal = new()
            {
                Size = 8.5f
            };

            if (Model.Header.TipoRelatorio == TipoRelatorioEnum.Orcamento || Model.Header.TipoRelatorio == TipoRelatorioEnum.Venda)
            {
                if (Model.InfAdicional != null)
                {
                    // The block appears when there is footer text or when any unlinked item is
                    // rejected. InfAdicional itself must be non-null.
                    if (!string.IsNullOrEmpty(Model.InfAdicional.TextoRodapeOs) || ExisteItemRejeitado())
                    {
                        PdfPTable TableCliente = new(1)
                        {
                            HorizontalAlignment = 0,
                            LockedWidth = true,
                            TotalWidth = 200f
                        };
                        TableCliente.LockedWidth = true;
                        TableCliente.SetWidths(new int[] { 200 });

                        PdfPCell PdfCell = new(new Phrase(new Paragraph(" Informações Adicionais", Fonte_Negrito_Tamanho_Normal)))
                        {
                            BorderWidth = 200f,
                            BorderWidthTop = 0.3f,
                            BorderWidthBottom = 0f,
                            BorderWidthLeft = 0f,
                            BorderWidthRight = 0f,
                            HorizontalAlignment = 0,
                            FixedHeight = 15
                        };

                        TableCliente.AddCell(PdfCell);

                        if (!string.IsNullOrEmpty(Model.InfAdicional.TextoRodapeOs))
                        {
                            PdfCell = new PdfPCell(new Phrase(new Paragraph(Model.InfAdicional.TextoRodapeOs ?? string.Empty, FontH1)))
                            {
                                Border = 0,
                                HorizontalAlignment = 0
                            };

                            TableCliente.AddCell(PdfCell);
                        }
                        // This uses the same rejected test as the A4 layout, so only unlinked
                        // parts and services are considered.
                        if (ExisteItemRejeitado())
                        {
                            PdfCell = new PdfPCell(new Phrase(new Paragraph("Existem itens rejeitados pelo cliente (itens riscados)", FontH1)))
                            {
                                Border = 0,
                                HorizontalAlignment = 0
                            };
                            TableCliente.AddCell(PdfCell);
                        }

                        PdfDocBematech.Add(TableCliente);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the customer's agreement line: two 5-point gaps, a centred underscore line and
        /// the caption "DE ACORDO - CLIENTE". It is the last content added before Close.
        /// </summary>
        private void GeraAssinaturaBematech()
        {
            PdfPTable AssinaturaTabela = new(1)
            {
                HorizontalAlignment = 0,
                LockedWidth = true,
                TotalWidth = 200f
            };

            PdfPCell CellLinha = new(new Phrase(string.Empty, FontH1))
            {
                Colspan = 2,
                Border = 0,
                FixedHeight = 5
            };

            // The same spacer cell is added twice, which gives 10 points of space above the
            // signature line.
            AssinaturaTabela.AddCell(CellLinha);
            AssinaturaTabela.AddCell(CellLinha);

            CellLinha = new PdfPCell(new Phrase("__________________________________", FontH1))
            {
                Border = 0,
                HorizontalAlignment = 1,
                FixedHeight = 15
            };
            AssinaturaTabela.AddCell(CellLinha);

            // HorizontalAlignment 1 centres the caption under the line, matching the line cell
            // above.
            PdfPCell CellDeAcordo = new(new Phrase("DE ACORDO - CLIENTE", FontH1))
            {
                Border = 0,
                HorizontalAlignment = 1,
                FixedHeight = 15
            };

            AssinaturaTabela.AddCell(CellDeAcordo);
            PdfDocBematech.Add(AssinaturaTabela);
        }

        #endregion
    }
}
