/*
 * Builds a warehouse parts requisition or return slip as a PDF sized for a narrow receipt printer,
 * and records it in the database as part of building it. CreatePDF looks up the layout method
 * configured for the company and resale unit and calls it by reflection; when none is configured
 * it falls back to CreatePDFBematechPadrao. That method validates the selected items and the work
 * order, then inserts the slip and updates each part before drawing. It then calls the Gera*
 * methods in a fixed order, and each one appends its tables to the shared PdfDocBematech field, so
 * their call order is the top-to-bottom order on the page. The class also holds a query that reads
 * the work order category printed in the header.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Relatorios.AutoShop;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Relatorios.AutoShop.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Application.Ecommerce;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.Enums;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;

namespace MelveLin.Application.Pecas.Modulo
{
    /// <summary>
    /// Each instance serves one slip: the constructor fixes the company and resale unit, and Model
    /// is both read and changed while the slip is generated.
    /// </summary>
    public class AutoShopRomaneioReport : BaseModulo
    {
        private readonly FuncoesGeraisOficinaModulo FuncoesGeraisOficinaModulo = new();
        private readonly ConfiguraRomaneioModulo configuraRomaneioModulo = new();
        /// <summary>
        /// Printable width in points. The page is 227 wide with 13.5 side margins, so 227 - 13.5 -
        /// 13.5 = 200. Every table locks its total width to this value.
        /// </summary>
        private const float TamanhoLinhaSemMargens = 200f;
        private readonly int Empresa;
        private readonly int Revenda;

        /// <summary>
        /// Holds the caller's data. CreatePDFBematechPadrao removes the items it prints from
        /// Model.ListaRomaneio.ItensRomaneio, so the caller sees the list shrink afterwards.
        /// </summary>
        public PecConfirmaGeracaoRomaneioModel Model { get; set; }

        /// <summary>
        /// Copies Empresa and Revenda out of the attendance identification once, so every later
        /// query and insert uses the same pair.
        /// </summary>
        public AutoShopRomaneioReport(PecConfirmaGeracaoRomaneioModel dados)
        {
            Empresa = dados.IdentificacaoAtendimento.Empresa;
            Revenda = dados.IdentificacaoAtendimento.Revenda;

            Model = dados;
        }

        /// <summary>
        /// Default 8-point font for most body text. Title and total rows build their own larger
        /// fonts.
        /// </summary>
        readonly Font FontH1 = new() { Size = 8f };
        private readonly EstoqueEcommerceModulo estoqueEcommerceModulo = new();

        public byte[] CreatePDF()
        {
            // Reads the method name configured for the Romaneio document layout of this company
            // and resale unit. A blank value means no custom layout is set.
            string cModelo = new OfiParametroModulo().MetodoModeloLayout(Empresa, Revenda, DocumentosParaEscolhaDoLayoutEnum.Romaneio, true).Metodo;

            // Type.GetMethod with only a name finds a public method of this class. A name that
            // matches nothing yields null, which also leads to the default layout.
            var method = string.IsNullOrWhiteSpace(cModelo) ? null : typeof(AutoShopRomaneioReport).GetMethod(cModelo);

            byte[] result;
            if (method != null)
            {
                // Invokes the configured method on this instance with no arguments, so it must be
                // a public parameterless method returning byte[] like CreatePDFBematechPadrao.
                result = (byte[])method.Invoke(this, null);
            }
            else
            {
                result = CreatePDFBematechPadrao();
            }

            return result;
        }

        /// <summary>
        /// Shared target document. It is assigned only inside CreatePDFBematechPadrao, so every
        /// Gera* method depends on being called from there after Open.
        /// </summary>
        private Document PdfDocBematech;

        /// <summary>
        /// Validates, persists and draws a slip, returning the PDF bytes. The database changes
        /// (slip insert and part updates) happen before drawing starts. A failure while drawing
        /// therefore still leaves those records written, and this method does not undo them.
        /// </summary>
        public byte[] CreatePDFBematechPadrao()
        {
            // Cria o documento
            using MemoryStream OutputStream = new();
            using Document doc = PdfDocBematech = new(new Rectangle(227f, 850.38f), 13.5f, 13.5f, 7f, 0);
            try
            {
                // The writer is bound to the memory stream before Open, so everything added later
                // is written into OutputStream.
                PdfWriter.GetInstance(PdfDocBematech, OutputStream);

                PdfDocBematech.Open();

                // Concertar PDF
                PdfDocBematech.Add(new Chunk(""));

                // Only items with a positive quantity to print take part. FindAll returns a new
                // list, so removing from it later leaves the model's list untouched.
                List<PecItensQuantidadeRomaneioModel> itensParaImprimir = Model.ListaRomaneio.ItensRomaneio.FindAll(x => x.QuantidadeParaImprimir > 0);
                if (itensParaImprimir == null || itensParaImprimir.Count == 0)
                    throw new BeltaroException("Não existem itens pendentes de romaneio.", "", null, 412, "", null);

                // Looks up the work order number for this company, resale unit and contact. The
                // slip cannot be inserted without it, since nroOs.Value is passed to the insert.
                var nroOs = new OrdemServicoModulo().ObterNroOs(this.Empresa, this.Revenda, Model.IdentificacaoAtendimento.Contato);
                // A work order must already exist. The same "no pending items"
                // and "open the order" messages are used for each case.
                if (!nroOs.HasValue)
                    throw new BeltaroException("É necessário abrir a Ordem de Serviço para gerar o Romaneio.", "", null, 412, "", null);

                // The user's chosen printer is resolved first and then passed in to compute the
                // default printer. Both ids are stored with the slip by the insert below.
                int? idUsuarioImpressoraEscolhida = configuraRomaneioModulo.AchaImpressoraPadraoUsuario(Model.IdentificacaoAtendimento, "IMPRESSORA");
                int? idImpressoraPadrao = configuraRomaneioModulo.CalculaImpressoraPadrao(Model.IdentificacaoAtendimento, idUsuarioImpressoraEscolhida);

                // Inserts the slip header with all model items and returns the new slip number. It
                // must run before the lookups below, which read the slip back by this number.
                var nroRomaneio = configuraRomaneioModulo.InserePecRomaneio(this.Empresa, this.Revenda, Model.IdentificacaoAtendimento.Contato, nroOs.Value, Model.ListaRomaneio.ItensRomaneio, Model.ListaRomaneio.RomaneioDevolucao, Model.IdentificacaoAtendimento.Usuario, idImpressoraPadrao, idUsuarioImpressoraEscolhida, true);

                // Key used to read the slip back. It carries the new number, the origin derived
                // from the attendance, and the user.
                PecIdentificadorRomaneioModel identificacaoRomaneioModel = new()
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Romaneio = nroRomaneio,
                    Origem = SelPecaPaiOrigemModulo.TestaOrigem(Model.IdentificacaoAtendimento).RetornaOrigem(),
                    TipoOrigem = 'V',
                    Usuario = Model.IdentificacaoAtendimento.Usuario
                };

                // Header data (slip number, vehicle model and so on) is read back from the
                // database rather than taken from the model.
                PecDadosRomaneioModel cabecalhoRomaneio = new PecRomaneioModulo()
                    .ObtemDadosParaImpressao(identificacaoRomaneioModel);
                List<PecItensRomaneioModel> itensRomaneio = new PecRomaneioModulo()
                    .ObtemItensParaImpressao(identificacaoRomaneioModel);
                List<PecItensRomaneioModel> listaItensParaImprimir = new();
                // Pega os dados da peça e do romaneio, dos itens do banco apenas os que foram selecionados.
                itensRomaneio.ForEach(x =>
                {
                    var item = itensParaImprimir.FirstOrDefault(y => y.ItemEstoquePub == x.ItemEstoquePub);
                    if (item != null)
                    {
                        // The printed unit price and quantity come from the user's selection and
                        // overwrite what the database returned for this row.
                        x.ValorUnitario = item.ValUnitario;
                        x.Quantidade = item.QuantidadeParaImprimir;

                        // Persists the link between this part, the new slip, its request number
                        // and the work order before the item is removed from the selection.
                        configuraRomaneioModulo.AtualizarPeca(Empresa, Revenda, Model.IdentificacaoAtendimento.Contato, item, nroRomaneio, x.NroSolicitacao, nroOs.Value, Model.ListaRomaneio.RomaneioDevolucao);
                        listaItensParaImprimir.Add(x);
                        // Removed from both lists because they are separate List objects. Removing
                        // only from itensParaImprimir would leave the item in the caller's model.
                        Model.ListaRomaneio.ItensRomaneio.Remove(item);
                        itensParaImprimir.Remove(item);
                        // Refreshes the e-commerce date for the stock item and its kit flag, once
                        // per matched item.
                        estoqueEcommerceModulo.AtualizaDataEcommerceItensKit(Empresa, Revenda, item.CodigoItemEstoque, item.Kit);
                    }
                });

                // Checks the rows returned by the database, not the matched list, so slips whose
                // rows matched nothing still reach the drawing steps.
                if (itensRomaneio.Count == 0)
                    throw new BeltaroException("Não existem itens pendentes de romaneio.", "", null, 412, "", null);

                // Budget data for this contact supplies the company header, client, vehicle and
                // the Pecas count used by the parts section.
                AutoShopOrcamentoModel autoShopOrcamentoModel = new AutoShopOrcamentoModulo(Empresa, Revenda, Model.IdentificacaoAtendimento.Contato)
                    .ObterDados();

                // Call order fixes the layout: logo, company address, title, date and client,
                // vehicle, parts with totals, optional notes, then signatures.
                GeraCabecalhoBematech(autoShopOrcamentoModel.Header);

                GeraDadosFornecedorBematech(autoShopOrcamentoModel.Header);

                GeraDadosTituloServicoBematech(autoShopOrcamentoModel.Header, cabecalhoRomaneio, nroOs);

                GeraDadosCategoriaBematech(autoShopOrcamentoModel, nroOs.Value);

                GeraDadosVeiculoBematech(autoShopOrcamentoModel, cabecalhoRomaneio);

                GeraDadosPecasPadraoTorrinor(autoShopOrcamentoModel, listaItensParaImprimir);

                GeraObservacaoRomaneio();

                GeraAssinaturaBematech();

                // Fecha o documento PDF...
                PdfDocBematech.Close();

                return OutputStream.ToArray();
            }
            catch (Exception ex)
            {
                // Every failure, including the 412 exceptions thrown above, is rethrown as a new
                // exception with code 412 that keeps only the message.
                throw new BeltaroException(ex.Message, "", null, 412, "", null);
            }
        }

        /// <summary>
        /// Draws the company logo centred in a one-column row, scaled to 60 by 60 points. A missing
        /// logo is replaced by Images.LogoEmBranco.
        /// </summary>
        private void GeraCabecalhoBematech(AutoShopOrcamentoHeaderModel dados)
        {
            Image imgLogo = FuncoesGerais.PreparaImagemPDF(dados.LogoMarca ?? Images.LogoEmBranco);

            imgLogo.ScaleAbsolute(60f, 60f);
            imgLogo.Border = 0;

            // SetWidths values are relative and are scaled to the locked 200-point total. A single
            // column therefore always spans the full width.
            PdfPTable tblLinha1 = new(1) { HorizontalAlignment = Element.ALIGN_LEFT, LockedWidth = true, TotalWidth = TamanhoLinhaSemMargens };
            tblLinha1.LockedWidth = true;
            tblLinha1.SetWidths(new float[] { TamanhoLinhaSemMargens });

            PdfPCell c1 = new PdfPCell(imgLogo) { Colspan = 1, Border = 0, HorizontalAlignment = PdfPCell.ALIGN_CENTER };
            tblLinha1.AddCell(c1);

            PdfDocBematech.Add(tblLinha1);
        }
        /// <summary>
        /// Draws the company address block as three stacked tables: address alone, then
        /// neighbourhood and city in two halves, then state, phones and e-mail.
        /// </summary>
        private void GeraDadosFornecedorBematech(AutoShopOrcamentoHeaderModel dados)
        {
            PdfPTable tblLinha3 = new(3) { HorizontalAlignment = Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true };
            // Relative widths 40/80/80 give columns of 40, 80 and 80 points out of 200.
            tblLinha3.SetWidths(new float[] { 40f, 80f, 80f });

            PdfPTable tblLinha1 = new(1) { HorizontalAlignment = Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true };
            tblLinha1.SetWidths(new float[] { TamanhoLinhaSemMargens });

            PdfPTable tblLinha2 = new(2) { HorizontalAlignment = Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true };
            tblLinha2.SetWidths(new float[] { 100f, 100f });

            // Linha 1
            PdfPCell c1 = new(new Paragraph(string.Concat("End.: " + dados.Endereco), FontH1)) { Colspan = 3, Border = 0 };
            PdfPCell c1_1 = new(new Paragraph(string.Concat("Bairro: " + dados.Bairro), FontH1)) { Colspan = 1, Border = 0 };
            PdfPCell c1_2 = new(new Paragraph(string.Concat("Cidade.: " + dados.Cidade), FontH1)) { Colspan = 1, Border = 0 };
            PdfPCell c1_3 = new(new Paragraph(string.Concat("UF: " + dados.Uf), FontH1)) { Colspan = 1, Border = 0 };
            // The area code is shown only when positive. The number uses a custom format, so
            // 32145678 prints as "3214-5678"; when both are zero the text is "Fone:  - ".
            PdfPCell c1_5 = new(new Paragraph(string.Concat("Fone: " + (dados.DddTelefone > 0 ? dados.DddTelefone.ToString() : "") + " - " + (dados.Telefone > 0 ? dados.Telefone.ToString("####-####") : "")), FontH1)) { Colspan = 1, Border = 0 };
            // Same rule as the landline, with a five-digit prefix: 912345678 prints as
            // "91234-5678".
            PdfPCell c1_6 = new(new Paragraph(string.Concat("Celular: " + (dados.DddCelular > 0 ? dados.DddCelular.ToString() : "") + " - " + (dados.Celular > 0 ? dados.Celular.ToString("#####-####") : "")), FontH1)) { Colspan = 2, Border = 0 };
            PdfPCell c1_7 = new(new Paragraph(string.Concat("E-mail: " + dados.Email ?? string.Empty), FontH1)) { Colspan = 3, Border = 0 };

            tblLinha1.AddCell(c1);
            tblLinha2.AddCell(c1_1);
            tblLinha2.AddCell(c1_2);
            tblLinha3.AddCell(c1_3);
            tblLinha3.AddCell(c1_5);
            tblLinha3.AddCell(c1_6);
            tblLinha3.AddCell(c1_7);

            PdfDocBematech.Add(tblLinha1);
            PdfDocBematech.Add(tblLinha2);
            PdfDocBematech.Add(tblLinha3);
        }
        /// <summary>
        /// Draws the bold title with the slip number, then a reference line with the work order
        /// number, or with the contact number when no work order is passed.
        /// </summary>
        private void GeraDadosTituloServicoBematech(AutoShopOrcamentoHeaderModel dados, PecDadosRomaneioModel dadosRomaneio, long? nroOS)
        {
            PdfPTable tblLinha1 = new(1) { HorizontalAlignment = Element.ALIGN_LEFT, LockedWidth = true, TotalWidth = TamanhoLinhaSemMargens };
            tblLinha1.LockedWidth = true;
            tblLinha1.SetWidths(new float[] { TamanhoLinhaSemMargens });

            var fonteMaior = new Font(FontH1.Family, 11);
            var fonteMenor = new Font(FontH1.Family, 10);
            // Linha 1
            string tipoDocumento = Model.ListaRomaneio.RomaneioDevolucao ? "DEVOLUÇÃO" : "REQUISIÇÃO";
            // BorderWidth is set first and then each side is overridden, so only a 0.1-point rule
            // above the title is drawn.
            PdfPCell c1 = new(new Paragraph($"{tipoDocumento} DE MATERIAL Nº: {dadosRomaneio.Romaneio}", fonteMaior))
            {
                BorderWidth = TamanhoLinhaSemMargens,
                BorderWidthTop = 0.1f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = Element.ALIGN_CENTER
            };

            tblLinha1.AddCell(c1);

            // Linha 2
            if (nroOS != null)
            {
                PdfPCell c2 = new(new Paragraph("REF. O.S. Nº: " + nroOS.Value.ToString(), fonteMenor))
                {
                    Border = 0,
                    HorizontalAlignment = PdfPCell.ALIGN_CENTER
                };
                tblLinha1.AddCell(c2);
            }
            else
            {
                PdfPCell c2 = new(new Paragraph("REF. CONTATO Nº: " + dados.Contato.ToString(), fonteMenor))
                {
                    Border = 0,
                    HorizontalAlignment = PdfPCell.ALIGN_CENTER
                };

                tblLinha1.AddCell(c2);
            }

            PdfDocBematech.Add(tblLinha1);
        }
        /// <summary>
        /// Draws the date, the work order type and consultant when nroOs is positive, then the
        /// client name and the delivery city.
        /// </summary>
        private void GeraDadosCategoriaBematech(AutoShopOrcamentoModel dados, int nroOs)
        {
            PdfPTable tblLinha1 = new(1) { HorizontalAlignment = Element.ALIGN_LEFT, LockedWidth = true, TotalWidth = TamanhoLinhaSemMargens };
            tblLinha1.LockedWidth = true;
            tblLinha1.SetWidths(new float[] { TamanhoLinhaSemMargens });

            // Linha 1
            PdfPCell c1 = new(new Paragraph($"DATA: {DateTime.Now}", FontH1))
            {
                Border = 0,
                HorizontalAlignment = Element.ALIGN_LEFT
            };
            tblLinha1.AddCell(c1);

            // Linha 2
            PdfPCell c2, c3, c4;
            if (nroOs > 0)
            {
                // Runs one more query to read the work order's category code and description.
                // Those two fields are printed as "TIPO OS".
                AutoShopValorDescModel autoShopValorDescModel = ObterDadosOS(nroOs);

                c2 = new(new Paragraph($"TIPO OS: {autoShopValorDescModel.Codigo} - {autoShopValorDescModel.Descricao}", FontH1))
                {
                    BorderWidth = TamanhoLinhaSemMargens,
                    BorderWidthTop = 0.3f,
                    BorderWidthBottom = 0f,
                    BorderWidthLeft = 0f,
                    BorderWidthRight = 0f,
                    HorizontalAlignment = PdfPCell.ALIGN_LEFT
                };
                tblLinha1.AddCell(c2);

                c3 = new(new Paragraph("CONSULTOR: " + dados.Header.Atendente + " ", FontH1))
                {
                    Border = 0,
                    HorizontalAlignment = PdfPCell.ALIGN_LEFT
                };
                tblLinha1.AddCell(c3);
            }

            // Linha 3
            c2 = new(new Paragraph("CLIENTE: " + dados.Cliente.Nome, FontH1))
            {
                Border = 0,
                HorizontalAlignment = PdfPCell.ALIGN_LEFT
            };
            tblLinha1.AddCell(c2);

            //Linha 4
            c4 = new(new Paragraph("CIDADE ENTREGA: " + dados.Cliente.Cidade, FontH1))
            {
                Border = 0,
                HorizontalAlignment = PdfPCell.ALIGN_LEFT
            };
            tblLinha1.AddCell(c4);

            PdfDocBematech.Add(tblLinha1);
        }
        /// <summary>
        /// Draws a spacer, a bold "VEÍCULO" heading with a top rule, then a three-column grid of
        /// vehicle data. The model name comes from the slip header; all other fields come from the
        /// budget's vehicle.
        /// </summary>
        private void GeraDadosVeiculoBematech(AutoShopOrcamentoModel dados, PecDadosRomaneioModel dadosRomaneio)
        {
            Font FontBoldH1 = new()
            {
                Size = 8.5f
            };
            FontBoldH1.SetStyle("bold");

            PdfPTable tblLinha1Espace = new(1) { HorizontalAlignment = Element.ALIGN_LEFT, LockedWidth = true, TotalWidth = TamanhoLinhaSemMargens };
            tblLinha1Espace.LockedWidth = true;
            tblLinha1Espace.SetWidths(new float[] { TamanhoLinhaSemMargens });

            // Empty cell with a fixed 5-point height that works only as vertical spacing.
            PdfPCell c1 = new(new Paragraph("", FontBoldH1)) { Border = 0, FixedHeight = 5f };
            tblLinha1Espace.AddCell(c1);

            c1 = new(new Paragraph(" VEÍCULO", FontBoldH1))
            {
                BorderWidth = TamanhoLinhaSemMargens,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = PdfPCell.ALIGN_LEFT,
                FixedHeight = 15f
            };
            tblLinha1Espace.AddCell(c1);

            PdfDocBematech.Add(tblLinha1Espace);


            PdfPTable tblLinha4 = new(3) { HorizontalAlignment = Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true };
            // Relative widths 70/70/60 split the 200 points into 70, 70 and 60.
            tblLinha4.SetWidths(new float[] { 70f, 70f, 60f });

            // Linha 1
            PdfPCell c1_1 = new(new Paragraph("NOME: " + dadosRomaneio.ModeloVeiculo, FontH1)) { Border = 0 };
            PdfPCell c1_2 = new(new Paragraph($"ANO/MODELO: {dados.Veiculo.AnoFabricacao}/{dados.Veiculo.AnoModelo}", FontH1)) { Border = 0 };
            PdfPCell c1_3 = new(new Paragraph("MARCA: " + dados.Veiculo.Marca, FontH1)) { Border = 0 };
            tblLinha4.AddCell(c1_1);
            tblLinha4.AddCell(c1_2);
            tblLinha4.AddCell(c1_3);

            //Linha 2
            PdfPCell c2_1 = new(new Paragraph("PLACA: " + dados.Veiculo.Placa, FontH1)) { Border = 0 };
            PdfPCell c2_2 = new(new Paragraph("HODOMETRO: " + dados.Veiculo.Km.ToString("##.###.###"), FontH1)) { Border = 0 };
            PdfPCell c2_3 = new(new Paragraph("MOTOR: " + dados.Veiculo.DescricaoMotor, FontH1)) { Border = 0 };
            tblLinha4.AddCell(c2_1);
            tblLinha4.AddCell(c2_2);
            tblLinha4.AddCell(c2_3);

            //Linha 3
            PdfPCell c3_1 = new(new Paragraph("COR: " + dados.Veiculo.Cor, FontH1)) { Border = 0 };
            // Colour takes one column and fuel spans the other two, completing the third row. The
            // chassis row then spans all three.
            PdfPCell c3_2 = new(new Paragraph("COMBUSTÍVEL: " + dados.Veiculo.Combustivel, FontH1)) { Colspan = 2, Border = 0 };
            tblLinha4.AddCell(c3_1);
            tblLinha4.AddCell(c3_2);

            //Linha 4
            PdfPCell c4_1 = new(new Paragraph("CHASSIS: " + dados.Veiculo.Chassi, FontH1)) { Colspan = 3, Border = 0 };
            tblLinha4.AddCell(c4_1);

            PdfDocBematech.Add(tblLinha4);
        }
        /// <summary>
        /// Draws the parts list. Each printed item takes two rows: number, code, description and
        /// unit with unit weight, then location, quantity, unit price and line total. The value and
        /// weight totals follow at the end.
        /// </summary>
        private void GeraDadosPecasPadraoTorrinor(AutoShopOrcamentoModel dados, List<PecItensRomaneioModel> itensRomaneio)
        {
            Font fontBox = new();
            fontBox.Size = 8.5f;

            PdfPTable tblLinha1Espace = new(1) { HorizontalAlignment = Element.ALIGN_LEFT, LockedWidth = true, TotalWidth = TamanhoLinhaSemMargens };
            tblLinha1Espace.LockedWidth = true;
            tblLinha1Espace.SetWidths(new float[] { TamanhoLinhaSemMargens });

            var Celula = new PdfPCell(new Paragraph(string.Empty, fontBox));
            Celula.Border = 0;
            Celula.FixedHeight = 5f;
            tblLinha1Espace.AddCell(Celula);

            Celula = new(new Paragraph(" ", fontBox))
            {
                BorderWidth = TamanhoLinhaSemMargens,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = PdfPCell.ALIGN_LEFT,
                FixedHeight = 15f
            };
            tblLinha1Espace.AddCell(Celula);

            PdfDocBematech.Add(tblLinha1Espace);

            PdfPTable tblLinha4 = new(4) { HorizontalAlignment = Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true };
            // Relative widths 24/63/63/50 add up to 200 points exactly.
            tblLinha4.SetWidths(new float[] { 24f, 63f, 63f, 50f });

            // Cabeçalho
            PdfPCell c1 = new(new Paragraph("Item", FontH1)) { Colspan = 1, Border = 0 };
            PdfPCell c2 = new(new Paragraph("Código", FontH1)) { Colspan = 1, Border = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            PdfPCell c3 = new(new Paragraph("Descrição", FontH1)) { Colspan = 1, Border = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            PdfPCell c4 = new(new Paragraph("UN./Kg.", FontH1)) { Colspan = 1, Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT };
            tblLinha4.AddCell(c1);
            tblLinha4.AddCell(c2);
            tblLinha4.AddCell(c3);
            tblLinha4.AddCell(c4);

            PdfDocBematech.Add(tblLinha4);

            PdfPTable tblLinha5 = new(4) { HorizontalAlignment = Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true };
            // These relative widths add up to 205, so they are scaled to 200: the location column
            // gets 70/205 × 200 ≈ 68.3 points.
            tblLinha5.SetWidths(new float[] { 70f, 37f, 49f, 49f });

            // Cabeçalho
            PdfPCell c1_1 = new(new Paragraph("Localização", FontH1)) { Colspan = 1, Border = 0, PaddingLeft = 8f, HorizontalAlignment = Element.ALIGN_LEFT };
            PdfPCell c1_2 = new(new Paragraph("Qtd.", FontH1)) { Colspan = 1, Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT };
            PdfPCell c1_3 = new(new Paragraph("Vlr. Unitário", FontH1)) { Colspan = 1, Border = 0 };
            PdfPCell c1_4 = new(new Paragraph("Valor Total", FontH1)) { Colspan = 2, Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT };
            tblLinha5.AddCell(c1_1);
            tblLinha5.AddCell(c1_2);
            tblLinha5.AddCell(c1_3);
            tblLinha5.AddCell(c1_4);

            PdfDocBematech.Add(tblLinha5);

            // Running totals for the value and weight rows drawn after the loop.
            decimal decValorTotalPeca = 0;
            decimal decValortpPeso = 0;
            if (dados.Pecas.Count == 0)
            {
                tblLinha4 = new PdfPTable(4)
                {
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    TotalWidth = TamanhoLinhaSemMargens,
                    LockedWidth = true
                };
                tblLinha4.SetWidths(new float[] { 44f, 53f, 53f, 50f });
                PdfDocBematech.Add(tblLinha4);
            }

            // The counter advances only for printed rows, so item numbers run 1, 2, 3 without gaps
            // even when zero-quantity rows are skipped.
            int intContador = 1;
            foreach (PecItensRomaneioModel registro in itensRomaneio)
            {
                // Rows that did not get a positive quantity from the selection are not drawn and
                // do not count toward the totals.
                if (registro.Quantidade > 0)
                {
                    tblLinha4 = new PdfPTable(4)
                    {
                        HorizontalAlignment = Element.ALIGN_LEFT,
                        TotalWidth = TamanhoLinhaSemMargens,
                        LockedWidth = true
                    };
                    tblLinha4.SetWidths(new float[] { 24f, 63f, 63f, 50f });
                    PdfPCell c4_1 = new(new Paragraph(intContador.ToString(), FontH1)) { Border = 0, HorizontalAlignment = PdfPCell.ALIGN_LEFT, FixedHeight = 15f };
                    PdfPCell c4_2 = new(new Paragraph(registro.ItemEstoquePub, FontH1)) { Border = 0, HorizontalAlignment = PdfPCell.ALIGN_LEFT, FixedHeight = 15f };
                    PdfPCell c4_3 = new(new Paragraph(registro.DescricaoItemEstoque, FontH1)) { Border = 0, HorizontalAlignment = PdfPCell.ALIGN_LEFT };
                    // Unit weight with three decimals, for example "KG / 1.250" in an
                    // invariant-style culture. The separators follow the current culture.
                    PdfPCell c4_4 = new(new Paragraph(registro.UnidadeMedida + " / " + registro.PesoUnitario.ToString("N3"), FontH1)) { Border = 0, HorizontalAlignment = PdfPCell.ALIGN_RIGHT, FixedHeight = 15f };
                    tblLinha4.AddCell(c4_1);
                    tblLinha4.AddCell(c4_2);
                    tblLinha4.AddCell(c4_3);
                    tblLinha4.AddCell(c4_4);
                    PdfDocBematech.Add(tblLinha4);

                    PdfPTable tblLinha4_2 = new(4)
                    {
                        HorizontalAlignment = Element.ALIGN_LEFT,
                        TotalWidth = TamanhoLinhaSemMargens,
                        LockedWidth = true
                    };
                    tblLinha4_2.SetWidths(new float[] { 70f, 37f, 49f, 49f });
                    PdfPCell c4_2_1 = new(new Paragraph(registro.Locacao, FontH1)) { Border = 0, HorizontalAlignment = PdfPCell.ALIGN_LEFT };
                    PdfPCell c4_2_2 = new(new Paragraph(registro.Quantidade.ToString("N2"), FontH1)) { Border = 0, HorizontalAlignment = PdfPCell.ALIGN_RIGHT, FixedHeight = 15f };
                    PdfPCell c4_2_3 = new(new Paragraph(registro.ValorUnitario.ToString("N2"), FontH1)) { Border = 0, HorizontalAlignment = PdfPCell.ALIGN_RIGHT, FixedHeight = 15f };
                    // Quantity is cast to decimal before multiplying, for example 2.5 × 10.00 =
                    // 25.00. The same product is added to the value total below.
                    PdfPCell c4_2_4 = new(new Paragraph((registro.ValorUnitario * (decimal)registro.Quantidade).ToString("N2"), FontH1)) { Colspan = 2, Border = 0, HorizontalAlignment = PdfPCell.ALIGN_RIGHT, FixedHeight = 15f };

                    tblLinha4_2.AddCell(c4_2_1);
                    tblLinha4_2.AddCell(c4_2_2);
                    tblLinha4_2.AddCell(c4_2_3);
                    tblLinha4_2.AddCell(c4_2_4);
                    PdfDocBematech.Add(tblLinha4_2);

                    decValorTotalPeca += registro.ValorUnitario * (decimal)registro.Quantidade;
                    // Adds PesoUnitario once per printed row, so the weight total is the sum of
                    // the unit weights shown in the UN./Kg. column.
                    decValortpPeso += registro.PesoUnitario;
                    intContador++;
                }
            }

            //Total valor das peças
            PdfPTable tblLinha4_3 = new(2)
            {
                HorizontalAlignment = Element.ALIGN_LEFT,
                TotalWidth = TamanhoLinhaSemMargens,
                LockedWidth = true
            };
            // Two equal relative widths split the 200 points into two 100-point halves: label on
            // the left, amount on the right.
            tblLinha4_3.SetWidths(new float[] { 106.5f, 106.5f });

            PdfPCell c4_3_1 = new(new Paragraph("VALOR TOTAL =>", fontBox))
            {
                Colspan = 1,
                BorderWidth = TamanhoLinhaSemMargens,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                VerticalAlignment = PdfPCell.ALIGN_MIDDLE,
                FixedHeight = 18f
            };
            tblLinha4_3.AddCell(c4_3_1);

            PdfPCell c4_3_2 = new(new Paragraph(decValorTotalPeca.ToString("N2"), fontBox))
            {
                Colspan = 1,
                BorderWidth = TamanhoLinhaSemMargens,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                VerticalAlignment = PdfPCell.ALIGN_MIDDLE,
                FixedHeight = 18f
            };
            tblLinha4_3.AddCell(c4_3_2);

            PdfDocBematech.Add(tblLinha4_3);

            //Peso total
            PdfPTable tblLinha4_4 = new(2)
            {
                HorizontalAlignment = Element.ALIGN_LEFT,
                TotalWidth = TamanhoLinhaSemMargens,
                LockedWidth = true
            };
            tblLinha4_4.SetWidths(new float[] { 106.5f, 106.5f });

            PdfPCell c4_4_1 = new(new Paragraph("PESO TOTAL =>", fontBox))
            {
                Colspan = 1,
                BorderWidth = TamanhoLinhaSemMargens,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                VerticalAlignment = PdfPCell.ALIGN_MIDDLE,
                FixedHeight = 18f
            };
            tblLinha4_4.AddCell(c4_4_1);

            // Printed with three decimals and a "Kg" suffix, matching the per-item weight format.
            PdfPCell c4_4_2 = new(new Paragraph(decValortpPeso.ToString("N3") + " Kg", fontBox))
            {
                Colspan = 1,
                BorderWidth = TamanhoLinhaSemMargens,
                BorderWidthTop = 0.3f,
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
                BorderWidthRight = 0f,
                HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                VerticalAlignment = PdfPCell.ALIGN_MIDDLE,
                FixedHeight = 18f
            };
            tblLinha4_4.AddCell(c4_4_2);

            PdfDocBematech.Add(tblLinha4_4);
        }
        /// <summary>
        /// Adds an "Observação:" heading and the note text only when the slip note is not empty.
        /// Otherwise nothing is drawn and the signatures follow the totals directly.
        /// </summary>
        public void GeraObservacaoRomaneio()
        {
            Font fontBox = new()
            {
                Size = 8.5f
            };

            if (!string.IsNullOrEmpty(Model.ListaRomaneio.Observacao))
            {
                PdfPTable tblLinha4_3 = new(1)
                {
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    LockedWidth = true,
                    TotalWidth = TamanhoLinhaSemMargens
                };

                PdfPCell c4_3_1 = new(new Paragraph("Observação:", fontBox))
                {
                    Colspan = 1,
                    BorderWidth = TamanhoLinhaSemMargens,
                    BorderWidthTop = 0f,
                    BorderWidthBottom = 0f,
                    BorderWidthLeft = 0f,
                    BorderWidthRight = 0f,
                    HorizontalAlignment = PdfPCell.ALIGN_LEFT,
                    VerticalAlignment = PdfPCell.ALIGN_MIDDLE,
                    FixedHeight = 18f
                };
                tblLinha4_3.AddCell(c4_3_1);

                // Splits on line feed only, giving each line of the note its own row. Any carriage
                // return stays at the end of its line's text.
                var quebrado = Model.ListaRomaneio.Observacao.Split("\n");

                foreach (var texto in quebrado)
                {
                    PdfPCell c4_3_2 = new(new Paragraph(texto, fontBox))
                    {
                        Colspan = 1,
                        BorderWidth = TamanhoLinhaSemMargens,
                        BorderWidthTop = 0f,
                        BorderWidthBottom = 0f,
                        BorderWidthLeft = 0f,
                        BorderWidthRight = 0f,
                        HorizontalAlignment = PdfPCell.ALIGN_LEFT,
                        VerticalAlignment = PdfPCell.ALIGN_MIDDLE,
                    };
                    tblLinha4_3.AddCell(c4_3_2);
                }

                // Trailing empty cell that leaves a blank row under the note.
                PdfPCell c4_3_3 = new(new Paragraph("", fontBox))
                {
                    Colspan = 1,
                    BorderWidth = TamanhoLinhaSemMargens,
                    BorderWidthTop = 0f,
                    BorderWidthBottom = 0f,
                    BorderWidthLeft = 0f,
                    BorderWidthRight = 0f,
                    HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                    VerticalAlignment = PdfPCell.ALIGN_MIDDLE,
                };
                tblLinha4_3.AddCell(c4_3_3);

                PdfDocBematech.Add(tblLinha4_3);
            }
        }
        /// <summary>
        /// Draws two side-by-side signature blocks, warehouse and technician, each with a blank
        /// line above its label.
        /// </summary>
        private void GeraAssinaturaBematech()
        {
            PdfPTable tblLinha1 = new(2) { HorizontalAlignment = Element.ALIGN_LEFT, LockedWidth = true, TotalWidth = TamanhoLinhaSemMargens };
            tblLinha1.SetWidths(new float[] { 100f, 100f });

            // The same spacer cell spans both columns and is added twice, giving two thin blank
            // rows before the signature lines.
            PdfPCell c1 = new(new Paragraph(string.Empty, FontH1)) { Colspan = 2, Border = 0, FixedHeight = 5f };
            tblLinha1.AddCell(c1);
            tblLinha1.AddCell(c1);

            // Added twice so each of the two columns gets its own signature line in the same row.
            c1 = new PdfPCell(new Paragraph("___________________________", FontH1)) { Border = 0, HorizontalAlignment = PdfPCell.ALIGN_CENTER, FixedHeight = 15f };
            tblLinha1.AddCell(c1);
            tblLinha1.AddCell(c1);

            PdfPCell c2 = new PdfPCell(new Paragraph("ALMOXARIFADO", FontH1)) { Border = 0, HorizontalAlignment = PdfPCell.ALIGN_CENTER, FixedHeight = 15f };
            tblLinha1.AddCell(c2);

            c2 = new PdfPCell(new Paragraph("TÉCNICO", FontH1)) { Border = 0, HorizontalAlignment = PdfPCell.ALIGN_CENTER, FixedHeight = 15f };
            tblLinha1.AddCell(c2);

            PdfDocBematech.Add(tblLinha1);
        }

        /// <summary>
        /// Reads the category code and description of a work order by joining the category table
        /// with the order table on company, resale unit and category. The query is filtered by this
        /// instance's company and resale unit and the given order number. The three values are
        /// numbers placed straight into the SQL text, and DbContext.Obter maps the result columns
        /// Descricao and Codigo onto the model.
        /// </summary>
        public AutoShopValorDescModel ObterDadosOS(long nroOS)
        {
            string sql = $@"select
                              OFI.DES_CATEGORIA Descricao, OFI1.CATEGORIA_OS Codigo
                            from
                              OFI_CATEGORIA_OS OFI,
                              OFI_ORDEM_SERVICO OFI1
                            where
                              OFI.EMPRESA = {Empresa}
                              and OFI.REVENDA = {Revenda}
                              and OFI.EMPRESA = OFI1.EMPRESA
                              AND OFI.REVENDA = OFI1.REVENDA
                              and OFI1.NRO_OS = {nroOS}
                              and OFI1.CATEGORIA_OS = OFI.CATEGORIA_OS";

            return DbContext.Obter<AutoShopValorDescModel>(sql);
        }
    }
}
