/*
 * Builds a printable PDF checklist for a technical vehicle delivery, and loads the checklist that
 * it prints. A caller creates the report with Empresa, Revenda and Ficha, then calls
 * BuscarCheckListEntregaTecnica. That method returns lettered sections of numbered questions with
 * up to three answer boxes, read from database tables when a checklist id is found for the Ficha,
 * and otherwise from a built-in default. The caller then passes that checklist and a model to
 * CreatePDF, which returns the PDF bytes. CreatePDF lays each section out as five-column
 * iTextSharp tables on an A4 document, followed by refusal, signature and observation blocks. It
 * coordinates with its page-event handler through the handler's FechouPagina and Header fields
 * around each document.Add.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using iTextSharp;
using iTextSharp.text;
using iTextSharp.text.pdf;
using QRCoder;
using MelveLin.Utils;
using MelveLin.Utils.Geral;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    /// <summary>
    /// Keeps the Empresa, Revenda and Ficha keys that the SQL in BuscarCheckListEntregaTecnicaBanco
    /// filters on, and the Marca handed to the page-event handler. CreatePDF also stores its model
    /// in _model and leaves Dicas set by the last section it drew, so one instance carries state
    /// from one call into the next.
    /// </summary>
    public class CheckListEntregaTecnicaReport
    {
        /// <summary>
        /// Empresa and Revenda are interpolated into the filters of every query below, and they are
        /// also the arguments of the Marca lookup in the constructor.
        /// </summary>
        private int Empresa;
        private int Revenda;
        /// <summary>
        /// Used only by the first query, where it is matched against cf.FICHA to choose which
        /// checklist id applies.
        /// </summary>
        private Int64 Ficha;
        /// <summary>
        /// Replaced at the start of every CreatePDF call. It is passed to the page-event handler
        /// and read for the Consultor and Cliente names on the final signature row.
        /// </summary>
        public CheckListEntregaTecnicaModel _model;
        /// <summary>
        /// Is true while the current section is drawn in the full-width "N" style. After the
        /// section loop it holds the style of the last section, and the refusal-block check uses it
        /// to decide whether Header becomes "Assinatura".
        /// </summary>
        public bool Dicas;
        /// <summary>
        /// Computed once in the constructor and passed unchanged to every page-event handler that
        /// CreatePDF creates.
        /// </summary>
        private string Marca;

        public CheckListEntregaTecnicaReport(int Empresa, int Revenda, Int64 Ficha)
        {
            this.Empresa = Empresa;
            this.Revenda = Revenda;
            this.Ficha = Ficha;

            // The lookup runs only here, so each report instance reuses the same Marca for every
            // PDF it produces.
            Marca = MelveLin.Geral.Modulos.GerMarcaModulo.ObterMarca(Empresa, Revenda);
        }




        /// <summary>
        /// Renders the given checklist into a PDF and returns its bytes. CheckList.Sessoes must be
        /// non-null, and each section's Perguntas must be non-null. Each question's Respostas is
        /// read only on the first line of a boxed question. The method changes the caller's object:
        /// every section with IsCheck "N" has its SessaoId cleared. For example, passing the
        /// default six-section checklist gives six boxed sections, then the refusal, signature and
        /// observation blocks.
        /// </summary>
        public byte[] CreatePDF(CheckListEntregaTecnicaModel model, CheckListEntregaTecnica CheckList)
        {
            _model = model;
            // The document writes into this in-memory stream. Its contents are read with ToArray
            // only after the document is closed.
            using (MemoryStream ms = new MemoryStream())
            {
                // A4 is 595 points wide. Taking away the 15-point left and right margins leaves
                // 565, which is why every five-column table locks TotalWidth at 565. The top
                // margin of 177 and bottom margin of 70 keep that much space clear above and below
                // the body tables on each page.
                using (Document document = new Document(iTextSharp.text.PageSize.A4, 15, 15, 177, 70))
                {

                    // Any failure inside, from the PDF library, a null collection or a bad cell,
                    // reaches the catch at the end and is rethrown as a plain Exception carrying
                    // the same message.
                    try
                    {
                        // A single handler instance serves the whole call. The code writes its
                        // FechouPagina and Header fields between Adds, so its state is shared with
                        // this method for the length of the document.
                        CheckListEntregaTecnicaITextEvents PageEventHandler = new CheckListEntregaTecnicaITextEvents(_model, Marca);
                        PdfWriter writer = PdfWriter.GetInstance(document, ms);
                        // The handler is attached before document.Open, so it is already in place
                        // for the opening and for the first page.
                        writer.PageEvent = PageEventHandler;
                        document.Open();
                        // The relative widths 25+325+70+70+75 add up to 565, the same as
                        // TotalWidth, so each width becomes exact points: a 25-point number
                        // column, a 325-point text column, and answer columns of 70, 70 and 75.
                        // Every later five-column table repeats these widths so the columns line
                        // up from one table to the next.
                        PdfPTable tabela = new PdfPTable(5);
                        // 0 is left alignment in iTextSharp. With LockedWidth the table keeps
                        // exactly 565 points and starts at the left margin.
                        tabela.HorizontalAlignment = 0;
                        tabela.TotalWidth = 565f;
                        tabela.LockedWidth = true;
                        tabela.SetWidths(new float[] { 25f, 325f, 70f, 70f, 75f });

                        // The 7-point font is used for question lines and answer labels. The
                        // 8-point font is used for section titles, the refusal line and the
                        // signature-block texts.
                        Font fonteItens = new Font();
                        fonteItens.Size = 7;
                        var fonteTexto = new Font();
                        fonteTexto.Size = 8;

                        // These cell variables are reassigned for each row. Their names do not
                        // mark fixed columns, since the same variable holds different cells in
                        // different branches.
                        PdfPCell Celula;
                        PdfPCell CelulaBranco;
                        PdfPCell CelulaA;
                        PdfPCell CelulaB;
                        PdfPCell CelulaC;




                        // A single borderless 15-point filler cell, added wherever a column or a
                        // whole spacer row must stay blank.
                        PdfPCell cellBranco = new PdfPCell(new Paragraph());
                        cellBranco.Border = 0;
                        cellBranco.FixedHeight = 15;

                        // Light grey used for zebra shading. CorZebrada is not reset per section,
                        // so shading alternates question by question through the whole document.
                        BaseColor baseColor = new BaseColor(217, 217, 217);
                        Boolean CorZebrada = false;

                        // Counts down once per section. Reaching zero marks the last section, so
                        // the boxed answer columns can be closed after it.
                        int QuantidadeSessaoDica = CheckList.Sessoes.Count;

                        var GeralUtils = new GeralUtils();

                        // Each section is drawn in one of two styles. IsCheck "N" gives full-width
                        // rows with no answer boxes, added to the document one row at a time. Any
                        // other value gives boxed rows with three answer columns, which stay in
                        // the current table until a later Add.
                        foreach (var Sessoes in CheckList.Sessoes)
                        {

                            // The "N" style first adds a row whose three answer cells have only a
                            // top border. This draws the bottom edge of the box left open by a
                            // preceding boxed section.
                            if (Sessoes.IsCheck == "N")
                            {
                                CelulaA = new PdfPCell(new Paragraph());
                                CelulaA.BorderWidthLeft = 0f;
                                CelulaA.BorderWidthRight = 0f;
                                CelulaA.BorderWidthBottom = 0f;
                                CelulaA.FixedHeight = 15;

                                CelulaB = new PdfPCell(new Paragraph());
                                CelulaB.BorderWidthLeft = 0f;
                                CelulaB.BorderWidthRight = 0f;
                                CelulaB.BorderWidthBottom = 0f;
                                CelulaB.FixedHeight = 15;

                                CelulaC = new PdfPCell(new Paragraph());
                                CelulaC.BorderWidthLeft = 0f;
                                CelulaC.BorderWidthRight = 0f;
                                CelulaC.BorderWidthBottom = 0f;
                                CelulaC.FixedHeight = 15;

                                tabela.AddCell(cellBranco);
                                tabela.AddCell(cellBranco);
                                tabela.AddCell(CelulaA);
                                tabela.AddCell(CelulaB);
                                tabela.AddCell(CelulaC);

                                // FechouPagina is reset to "N" just before the Add and read right
                                // after it. A value of "S" can therefore only have been set by the
                                // handler during this Add, and that is when Header switches to
                                // "Dicas".
                                PageEventHandler.FechouPagina = "N";
                                // Besides the closing row, this Add also writes out any boxed rows
                                // of the previous section that were still waiting in tabela.
                                document.Add(tabela);

                                if (PageEventHandler.FechouPagina == "S")
                                {
                                    PageEventHandler.Header = "Dicas";

                                }


                                // A fresh table is needed after each Add, because rows added to
                                // the same table again would be written a second time. The same
                                // widths keep the columns aligned across the separate tables.
                                tabela = new PdfPTable(5);
                                tabela.HorizontalAlignment = 0;
                                tabela.TotalWidth = 565f;
                                tabela.LockedWidth = true;
                                tabela.SetWidths(new float[] { 25f, 325f, 70f, 70f, 75f });


                                // Clearing SessaoId changes the caller's section object, so the
                                // title row below prints no letter. A later CreatePDF with the
                                // same checklist also shows no letter for this section.
                                Sessoes.SessaoId = "";

                                Dicas = true;
                            }

                            else
                            {

                                // The boxed style opens with a spacer row. CelulaA has only a left
                                // border and CelulaC has left and right borders, with the middle
                                // answer column blank, so the vertical box lines start one row
                                // above the section title.
                                CelulaA = new PdfPCell(new Paragraph());
                                CelulaA.BorderWidthTop = 0f;
                                CelulaA.BorderWidthBottom = 0f;
                                CelulaA.BorderWidthRight = 0f;
                                CelulaA.FixedHeight = 15;

                                CelulaC = new PdfPCell(new Paragraph());
                                CelulaC.BorderWidthTop = 0f;
                                CelulaC.BorderWidthBottom = 0f;
                                CelulaC.FixedHeight = 15;

                                tabela.AddCell(cellBranco);
                                tabela.AddCell(cellBranco);
                                tabela.AddCell(CelulaA);
                                tabela.AddCell(cellBranco);
                                tabela.AddCell(CelulaC);

                                // The reset is not followed by a check here, and Header is set to
                                // "Header" below whatever happened. This Add also writes out any
                                // rows still waiting from a previous boxed section.
                                PageEventHandler.FechouPagina = "N";
                                document.Add(tabela);



                                tabela = new PdfPTable(5);
                                tabela.HorizontalAlignment = 0;
                                tabela.TotalWidth = 565f;
                                tabela.LockedWidth = true;
                                tabela.SetWidths(new float[] { 25f, 325f, 70f, 70f, 75f });


                                // Boxed sections always set Header to "Header", whether or not the
                                // Add above reported a closed page.
                                PageEventHandler.Header = "Header";
                                Dicas = false;
                            }

                            // The section title row has the letter centred (HorizontalAlignment 1)
                            // in the 25-point column and the description in the 325-point column.
                            Celula = new PdfPCell(new Paragraph(Sessoes.SessaoId, fonteTexto));
                            Celula.Border = 0;
                            Celula.HorizontalAlignment = 1;
                            Celula.FixedHeight = 15;
                            CelulaBranco = new PdfPCell(new Paragraph(Sessoes.SessaoDescricao, fonteTexto));
                            CelulaBranco.Border = 0;
                            CelulaBranco.FixedHeight = 15;

                            // The three answer-column cells of the title row get a style-specific
                            // border pattern below, so the row fits into its section's layout.
                            CelulaA = new PdfPCell(new Paragraph());
                            CelulaA.FixedHeight = 15;
                            CelulaB = new PdfPCell(new Paragraph());
                            CelulaB.Border = 0;
                            CelulaB.FixedHeight = 15;
                            CelulaC = new PdfPCell(new Paragraph());
                            CelulaC.FixedHeight = 15;

                            // In the "N" style the answer cells lose all borders. The title row is
                            // added on its own, with the same FechouPagina check that switches
                            // Header to "Dicas".
                            if (Dicas)
                            {
                                CelulaA.Border = 0;
                                CelulaC.Border = 0;

                                tabela.AddCell(Celula);
                                tabela.AddCell(CelulaBranco);
                                tabela.AddCell(CelulaA);
                                tabela.AddCell(CelulaB);
                                tabela.AddCell(CelulaC);

                                PageEventHandler.FechouPagina = "N";
                                document.Add(tabela);

                                if (PageEventHandler.FechouPagina == "S")
                                {
                                    PageEventHandler.Header = "Dicas";

                                }


                                tabela = new PdfPTable(5);
                                tabela.HorizontalAlignment = 0;
                                tabela.TotalWidth = 565f;
                                tabela.LockedWidth = true;
                                tabela.SetWidths(new float[] { 25f, 325f, 70f, 70f, 75f });
                            }
                            else
                            {
                                // In the boxed style the title row uses the same vertical-only
                                // borders as the spacer row. It stays in tabela with the question
                                // rows until the next Add.
                                CelulaA.BorderWidthTop = 0f;
                                CelulaA.BorderWidthBottom = 0f;
                                CelulaA.BorderWidthRight = 0f;

                                CelulaC.BorderWidthTop = 0f;
                                CelulaC.BorderWidthBottom = 0f;

                                tabela.AddCell(Celula);
                                tabela.AddCell(CelulaBranco);
                                tabela.AddCell(CelulaA);
                                tabela.AddCell(CelulaB);
                                tabela.AddCell(CelulaC);
                            }

                            // Each question becomes one or more 15-point rows, one for each piece
                            // of text that DividirTexto returns. If the split returns no pieces,
                            // the question adds no rows and does not flip the zebra shading.
                            foreach (CheckListEntregaTecnicaPergunta Perguntas in Sessoes.Perguntas)
                            {
                                // The "N" style allows 120 per line against 73 for boxed rows. Its
                                // text cell spans four columns (325+70+70+75 = 540 points) instead
                                // of the single 325-point column.
                                int LimitePorLinha = 73;

                                if (Dicas)
                                {
                                    LimitePorLinha = 120;
                                }
                                List<string> Pergunta;

                                // For example, a question split into three pieces produces three
                                // rows. Only the first row carries Perguntas.Numero, and only the
                                // first row of a boxed question shows its answers.
                                Pergunta = GeralUtils.DividirTexto(Perguntas.Pergunta, LimitePorLinha);
                                var QuantidadeLinha = 0;
                                int QuantidadeItens = Pergunta.Count;
                                foreach (var item in Pergunta)
                                {
                                    QuantidadeLinha++;
                                    if (Dicas)
                                    {



                                        // On continuation lines the number cell is an empty
                                        // paragraph, so the number is not repeated.
                                        if (QuantidadeLinha == 1)
                                            Celula = new PdfPCell(new Paragraph(Perguntas.Numero.ToString(), fonteItens));
                                        else
                                            Celula = new PdfPCell(new Paragraph());

                                        Celula.Border = 0;
                                        Celula.HorizontalAlignment = 1;
                                        Celula.FixedHeight = 15;

                                        CelulaBranco = new PdfPCell(new Paragraph(item, fonteItens));
                                        CelulaBranco.Border = 0;
                                        // The number cell plus this four-column cell fill all five
                                        // columns, so each of these lines is a complete row.
                                        CelulaBranco.Colspan = 4;
                                        CelulaBranco.FixedHeight = 15;

                                        if (CorZebrada)
                                        {
                                            Celula.BackgroundColor = baseColor;
                                            CelulaBranco.BackgroundColor = baseColor;
                                            if (QuantidadeItens == QuantidadeLinha)
                                                CorZebrada = false;
                                        }
                                        else
                                        {
                                            if (QuantidadeItens == QuantidadeLinha)
                                                CorZebrada = true;
                                        }

                                        tabela.AddCell(Celula);
                                        tabela.AddCell(CelulaBranco);

                                        // In the "N" style every line is added on its own. This
                                        // lets the FechouPagina check run after each row and set
                                        // Header to "Dicas" right after the row during which the
                                        // handler reported a closed page.
                                        PageEventHandler.FechouPagina = "N";
                                        document.Add(tabela);

                                        if (PageEventHandler.FechouPagina == "S")
                                        {
                                            PageEventHandler.Header = "Dicas";

                                        }


                                        tabela = new PdfPTable(5);
                                        tabela.HorizontalAlignment = 0;
                                        tabela.TotalWidth = 565f;
                                        tabela.LockedWidth = true;
                                        tabela.SetWidths(new float[] { 25f, 325f, 70f, 70f, 75f });
                                    }
                                    else
                                    {
                                        // Boxed rows build the same number and text cells, but
                                        // with the text confined to the 325-point column and three
                                        // separate answer cells.
                                        if (QuantidadeLinha == 1)
                                            Celula = new PdfPCell(new Paragraph(Perguntas.Numero.ToString(), fonteItens));
                                        else
                                            Celula = new PdfPCell(new Paragraph());

                                        Celula.Border = 0;
                                        Celula.HorizontalAlignment = 1;
                                        Celula.FixedHeight = 15;

                                        CelulaBranco = new PdfPCell(new Paragraph(item, fonteItens));
                                        CelulaBranco.Border = 0;
                                        CelulaBranco.FixedHeight = 15;




                                        // These empty bordered cells are the defaults, kept on
                                        // continuation lines and for positions that have no
                                        // answer.
                                        PdfPCell Celula1 = new PdfPCell(new Paragraph());
                                        Celula1.FixedHeight = 15;
                                        PdfPCell Celula2 = new PdfPCell(new Paragraph());
                                        Celula2.FixedHeight = 15;
                                        PdfPCell Celula3 = new PdfPCell(new Paragraph());
                                        Celula2.FixedHeight = 15;

                                        // Answers are placed only on a question's first line, by
                                        // Posicao: 1 goes to the first 70-point column, 2 to the
                                        // second, 3 to the 75-point column. Any other position is
                                        // ignored. If two answers share a position, the later one
                                        // in the list replaces the earlier one.
                                        if (QuantidadeLinha == 1)
                                        {
                                            foreach (CheckListEntregaTecnicaResposta aux in Perguntas.Respostas)
                                            {
                                                switch (aux.Posicao)
                                                {
                                                    case 1:
                                                        Celula1 = new PdfPCell(new Paragraph(aux.Texto, fonteItens));
                                                        Celula1.FixedHeight = 15;
                                                        break;
                                                    case 2:
                                                        Celula2 = new PdfPCell(new Paragraph(aux.Texto, fonteItens));
                                                        Celula2.FixedHeight = 15;
                                                        break;
                                                    case 3:
                                                        Celula3 = new PdfPCell(new Paragraph(aux.Texto, fonteItens));
                                                        Celula3.FixedHeight = 15;
                                                        break;
                                                }
                                            }
                                        }
                                        // Same shading rule as the "N" style, applied to all five
                                        // cells of the row so the grey band runs across the answer
                                        // columns too.
                                        if (CorZebrada)
                                        {
                                            Celula.BackgroundColor = baseColor;
                                            CelulaBranco.BackgroundColor = baseColor;
                                            Celula1.BackgroundColor = baseColor;
                                            Celula2.BackgroundColor = baseColor;
                                            Celula3.BackgroundColor = baseColor;

                                            if (QuantidadeItens == QuantidadeLinha)
                                                CorZebrada = false;
                                        }
                                        else
                                        {
                                            if (QuantidadeItens == QuantidadeLinha)
                                                CorZebrada = true;
                                        }
                                        // The borders are set after any replacement by answer
                                        // cells, so every row keeps the box pattern: a left line
                                        // on the first answer column, no border on the middle one,
                                        // and left and right lines on the last. Together these
                                        // draw three vertical rules down the section.
                                        Celula1.BorderWidthTop = 0f;
                                        Celula1.BorderWidthBottom = 0f;
                                        Celula1.BorderWidthRight = 0f;
                                        Celula2.Border = 0;
                                        Celula3.BorderWidthTop = 0f;
                                        Celula3.BorderWidthBottom = 0f;


                                        // These rows are not added to the document here. They
                                        // build up in tabela and are written by the next section's
                                        // opening Add or by the refusal-block Add.
                                        tabela.AddCell(Celula);
                                        tabela.AddCell(CelulaBranco);
                                        tabela.AddCell(Celula1);
                                        tabela.AddCell(Celula2);
                                        tabela.AddCell(Celula3);

                                    }
                                }
                            }
                            // Example: with six sections the counter starts at 6 and reaches 0
                            // after the sixth. If that section is boxed, a row with top-only
                            // borders is added to close its box. A final "N" section has no box,
                            // so nothing is added.
                            QuantidadeSessaoDica--;
                            if (QuantidadeSessaoDica == 0 && !Dicas)
                            {
                                CelulaA = new PdfPCell(new Paragraph());
                                CelulaA.BorderWidthLeft = 0f;
                                CelulaA.BorderWidthRight = 0f;
                                CelulaA.BorderWidthBottom = 0f;
                                CelulaA.FixedHeight = 15;

                                CelulaB = new PdfPCell(new Paragraph());
                                CelulaB.BorderWidthLeft = 0f;
                                CelulaB.BorderWidthRight = 0f;
                                CelulaB.BorderWidthBottom = 0f;
                                CelulaB.FixedHeight = 15;

                                CelulaC = new PdfPCell(new Paragraph());
                                CelulaC.BorderWidthLeft = 0f;
                                CelulaC.BorderWidthRight = 0f;
                                CelulaC.BorderWidthBottom = 0f;
                                CelulaC.FixedHeight = 15;

                                tabela.AddCell(cellBranco);
                                tabela.AddCell(cellBranco);
                                tabela.AddCell(CelulaA);
                                tabela.AddCell(CelulaB);
                                tabela.AddCell(CelulaC);
                            }
                        }



                        // The refusal line spans the number and text columns. It joins whatever
                        // boxed rows and closing row are still waiting in tabela.
                        Celula = new PdfPCell(new Paragraph("[     ] Cliente se recusou a receber as informações contidas neste formulário", fonteTexto));
                        Celula.Colspan = 2;
                        Celula.Border = 0;
                        Celula.FixedHeight = 15;


                        // The 2-column refusal cell plus 18 filler cells make 20 cells, exactly
                        // four rows of five. The first row is the refusal line followed by three
                        // blanks, and the remaining three rows are blank 15-point spacing before
                        // the signatures.
                        tabela.AddCell(Celula);
                        tabela.AddCell(cellBranco);
                        tabela.AddCell(cellBranco);
                        tabela.AddCell(cellBranco);
                        tabela.AddCell(cellBranco);
                        tabela.AddCell(cellBranco);
                        tabela.AddCell(cellBranco);
                        tabela.AddCell(cellBranco);
                        tabela.AddCell(cellBranco);
                        tabela.AddCell(cellBranco);
                        tabela.AddCell(cellBranco);
                        tabela.AddCell(cellBranco);
                        tabela.AddCell(cellBranco);
                        tabela.AddCell(cellBranco);
                        tabela.AddCell(cellBranco);
                        tabela.AddCell(cellBranco);
                        tabela.AddCell(cellBranco);
                        tabela.AddCell(cellBranco);
                        tabela.AddCell(cellBranco);

                        PageEventHandler.FechouPagina = "N";
                        // This Add writes out everything still waiting in tabela, including the
                        // last boxed section's rows when there are any.
                        document.Add(tabela);

                        // Here Header changes to "Assinatura" only when the last section used the
                        // "N" style. After a boxed last section, the handler keeps "Header".
                        if (PageEventHandler.FechouPagina == "S")
                        {
                            if (Dicas)
                                PageEventHandler.Header = "Assinatura";

                        }


                        // The signature block uses two equal 282-point columns (282+282 = 564),
                        // one column for each signer.
                        PdfPTable Table = new PdfPTable(2);
                        Table.HorizontalAlignment = 0;
                        Table.TotalWidth = 564f;
                        Table.LockedWidth = true;
                        Table.SetWidths(new float[] { 282f, 282f });


                        // The same underline cell is added twice so both columns get a signature
                        // line. A pair of blanks then leaves a spacer row.
                        Celula = new PdfPCell(new Paragraph("_________________________________________________", fonteTexto));
                        Celula.HorizontalAlignment = 1;
                        Celula.Border = 0;

                        Table.AddCell(Celula);
                        Table.AddCell(Celula);
                        Table.AddCell(cellBranco);
                        Table.AddCell(cellBranco);

                        // Filled in by hand on the printed form, once per signer column.
                        Celula = new PdfPCell(new Paragraph("Nome: ___________________________________________", fonteTexto));
                        Celula.HorizontalAlignment = 1;
                        Celula.Border = 0;

                        Table.AddCell(Celula);
                        Table.AddCell(Celula);

                        // Role captions under the two signature lines, followed by two blank
                        // spacer rows.
                        Celula = new PdfPCell(new Paragraph("Preparador/Entregador Técnico", fonteTexto));
                        Celula.HorizontalAlignment = 1;
                        Celula.Border = 0;
                        CelulaC = new PdfPCell(new Paragraph("Entregador/Consultor", fonteTexto));
                        CelulaC.HorizontalAlignment = 1;
                        CelulaC.Border = 0;

                        Table.AddCell(Celula);
                        Table.AddCell(CelulaC);
                        Table.AddCell(cellBranco);
                        Table.AddCell(cellBranco);
                        Table.AddCell(cellBranco);
                        Table.AddCell(cellBranco);

                        PageEventHandler.FechouPagina = "N";
                        // Unlike the refusal block, this check sets "Assinatura" whatever style
                        // the last section used.
                        document.Add(Table);

                        if (PageEventHandler.FechouPagina == "S")
                        {
                            PageEventHandler.Header = "Assinatura";

                        }

                        // A new two-column table, because the previous one has already been
                        // written to the document.
                        Table = new PdfPTable(2);
                        Table.HorizontalAlignment = 0;
                        Table.TotalWidth = 564f;
                        Table.LockedWidth = true;
                        Table.SetWidths(new float[] { 282f, 282f });

                        // The observations line spans both columns. The four fillers after it make
                        // two blank rows, and then a second pair of signature lines follows.
                        Celula = new PdfPCell(new Paragraph("OBSERVAÇÕES:____________________________________________________________________________________________________", fonteTexto));
                        Celula.Colspan = 2;
                        Celula.HorizontalAlignment = 1;
                        Celula.Border = 0;


                        Table.AddCell(Celula);
                        Table.AddCell(cellBranco);
                        Table.AddCell(cellBranco);
                        Table.AddCell(cellBranco);
                        Table.AddCell(cellBranco);

                        Celula = new PdfPCell(new Paragraph("_________________________________________________", fonteTexto));
                        Celula.HorizontalAlignment = 1;
                        Celula.Border = 0;

                        Table.AddCell(Celula);
                        Table.AddCell(Celula);

                        PageEventHandler.FechouPagina = "N";
                        // Same reset-and-check pattern as the first signature table, switching
                        // Header to "Assinatura" on a reported page close.
                        document.Add(Table);

                        if (PageEventHandler.FechouPagina == "S")
                        {
                            PageEventHandler.Header = "Assinatura";

                        }

                        Table = new PdfPTable(2);
                        Table.HorizontalAlignment = 0;
                        Table.TotalWidth = 564f;
                        Table.LockedWidth = true;
                        Table.SetWidths(new float[] { 282f, 282f });

                        // A null Consultor or Cliente prints as an empty cell.
                        Celula = new PdfPCell(new Paragraph(_model.Consultor ?? string.Empty, fonteTexto));
                        Celula.HorizontalAlignment = 1;
                        Celula.Border = 0;
                        CelulaC = new PdfPCell(new Paragraph(_model.Cliente ?? string.Empty, fonteTexto));
                        CelulaC.HorizontalAlignment = 1;
                        CelulaC.Border = 0;

                        Table.AddCell(Celula);
                        Table.AddCell(CelulaC);

                        // Captions under the name row that say which signer is in which column:
                        // sales consultant on the left, customer on the right.
                        Celula = new PdfPCell(new Paragraph("Consultor de Vendas", fonteTexto));
                        Celula.HorizontalAlignment = 1;
                        Celula.Border = 0;
                        CelulaC = new PdfPCell(new Paragraph("Cliente", fonteTexto));
                        CelulaC.HorizontalAlignment = 1;
                        CelulaC.Border = 0;

                        Table.AddCell(Celula);
                        Table.AddCell(CelulaC);
                        // The last Add is not wrapped in the FechouPagina reset and check, so
                        // Header is not changed for this final table.
                        document.Add(Table);

                        // The PDF is only complete once Close has run. ToArray is called after it,
                        // and MemoryStream.ToArray still returns the data even if the stream was
                        // closed along with the document.
                        document.Close();

                        return ms.ToArray();
                    }
                    catch (Exception err)
                    {
                        // Callers receive a System.Exception whose message is the original error's
                        // message.
                        throw new Exception(err.Message);
                    }

                }
            }

        }


        /// <summary>
        /// Prefers the checklist stored in the database for this Empresa, Revenda and Ficha. If
        /// that yields a null or empty section list, including when no checklist id was found, it
        /// returns the built-in default with its six sections instead.
        /// </summary>
        public CheckListEntregaTecnica BuscarCheckListEntregaTecnica()
        {
            var result = new CheckListEntregaTecnica();
            result = BuscarCheckListEntregaTecnicaBanco();
            if (result.Sessoes == null || result.Sessoes.Count == 0)
            {
                result = BuscarCheckListEntregaTecnicaPadrao();
            }
            return result;
        }
        /// <summary>
        /// Builds the checklist from the database. One query finds the checklist id and one query
        /// lists its sections. For each section a further query reads its items, and for each item
        /// marked "S" another query reads its alternatives. When no positive id is found, it
        /// returns an object with Sessoes left unassigned, which sends the public method to the
        /// default.
        /// </summary>
        private CheckListEntregaTecnica BuscarCheckListEntregaTecnicaBanco()
        {
            try
            {
                CheckListEntregaTecnica result = new CheckListEntregaTecnica();
                // Takes the most recent interest first (order by CI.INTERESSE desc, keeping one
                // row). When Conexao.BancoDados() returns "ORACLE", the single row comes from the
                // outer ROWNUM filter; otherwise it comes from "top 1" inside. The model is
                // resolved as the proposal vehicle's model, else the order's model, else the
                // interest's model. The checklist id is the model's, falling back to its family's.
                // Example: VM.CHECKLISTID null and VF.CHECKLISTID 7 gives 7. Because VEI_MODELO is
                // an inner join, a row with no matching model is dropped.
                var sql = @$"select CHECKLISTID 
                                  from (select {(Conexao.BancoDados() == "ORACLE" ? "" : "top 1")} coalesce(VM.CHECKLISTID,VF.CHECKLISTID) as CHECKLISTID
                                          from CAC_INTERESSE CI  
	                                     inner join CAC_FICHA cf on (cf.EMPRESA = ci.EMPRESA and cf.REVENDA = ci.REVENDA and cf.CONTATO_PRINCIPAL = ci.CONTATO)
		                                  left outer join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and  VP.CONTATO = CF.CONTATO_PRINCIPAL)
		                                  left outer join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
		                                  left outer join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA and VPE.PEDIDO = VP.PEDIDO)
	                                     inner join VEI_MODELO VM on (VM.EMPRESA = CI.EMPRESA and VM.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,ci.MODELO)))
	                                      left outer join VEI_FAMILIA VF on(VF.EMPRESA = CI.EMPRESA and VF.FAMILIA = VM.FAMILIA)
      							         where CI.EMPRESA = {Empresa}
									       and CI.REVENDA = {Revenda}
									       and cf.FICHA = {Ficha}
									     order by CI.INTERESSE desc)A {(Conexao.BancoDados() == "ORACLE" ? " Where ROWNUM <= 1" : "")}";

                DataSet ds = Conexao.GetInstance().GetData(sql);
                int CHECKLISTID = 0;
                // A database null becomes an empty string through ToString, so it fails this test
                // and CHECKLISTID stays 0.
                if (ds.Tables[0].Rows.Count > 0 && !string.IsNullOrEmpty(ds.Tables[0].Rows[0]["CHECKLISTID"].ToString()))
                {
                    CHECKLISTID = int.Parse(ds.Tables[0].Rows[0]["CHECKLISTID"].ToString());
                }

                // An id of zero or below skips all further queries and leaves Sessoes unassigned.
                if (CHECKLISTID > 0)
                {
                    result.Sessoes = new List<CheckListEntregaTecnicaSessao>();

                    // Sections come back ordered by LISTA_VERIFICACAO, and that order decides
                    // which letter each section receives below.
                    sql = @$"select VLV.LISTA_VERIFICACAO,
                                    VLV.DES_LISTA_VERIFICACAO           
                               from VEI_LISTA_VERIFICACAO VLV
                              where VLV.EMPRESA = {Empresa} 
                                and VLV.REVENDA = {Revenda}
                                and VLV.CHECKLISTID = {CHECKLISTID}
                              order by VLV.LISTA_VERIFICACAO";
                    ds = Conexao.GetInstance().GetData(sql);

                    CheckListEntregaTecnicaSessao Sessao;
                    CheckListEntregaTecnicaPergunta pergunta;
                    CheckListEntregaTecnicaResposta resposta;

                    // index counts sections from 1 for their letters. posicao numbers the answers
                    // of the current item.
                    var index = 1;
                    var posicao = 0;
                    var LETRA = "";

                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        // Maps the 1st to 26th section to "A" to "Z". The switch has no default
                        // case, so from the 27th section on no case matches and LETRA keeps "Z".
                        switch (index)
                        {
                            case 1:
                                LETRA = "A";
                                break;
                            case 2:
                                LETRA = "B";
                                break;
                            case 3:
                                LETRA = "C";
                                break;
                            case 4:
                                LETRA = "D";
                                break;
                            case 5:
                                LETRA = "E";
                                break;
                            case 6:
                                LETRA = "F";
                                break;
                            case 7:
                                LETRA = "G";
                                break;
                            case 8:
                                LETRA = "H";
                                break;
                            case 9:
                                LETRA = "I";
                                break;
                            case 10:
                                LETRA = "J";
                                break;
                            case 11:
                                LETRA = "K";
                                break;
                            case 12:
                                LETRA = "L";
                                break;
                            case 13:
                                LETRA = "M";
                                break;
                            case 14:
                                LETRA = "N";
                                break;
                            case 15:
                                LETRA = "O";
                                break;
                            case 16:
                                LETRA = "P";
                                break;
                            case 17:
                                LETRA = "Q";
                                break;
                            case 18:
                                LETRA = "R";
                                break;
                            case 19:
                                LETRA = "S";
                                break;
                            case 20:
                                LETRA = "T";
                                break;
                            case 21:
                                LETRA = "U";
                                break;
                            case 22:
                                LETRA = "V";
                                break;
                            case 23:
                                LETRA = "W";
                                break;
                            case 24:
                                LETRA = "X";
                                break;
                            case 25:
                                LETRA = "Y";
                                break;
                            case 26:
                                LETRA = "Z";
                                break;

                        }

                        // Each section gets its letter, its description and an empty question
                        // list, which is filled by the item query below.
                        Sessao = new CheckListEntregaTecnicaSessao();
                        Sessao.SessaoId = LETRA;
                        Sessao.SessaoDescricao = row["DES_LISTA_VERIFICACAO"].ToString();
                        Sessao.Perguntas = new List<CheckListEntregaTecnicaPergunta>();
                        index++;

                        // Items are read per section, ordered by ORDEM, and joined to
                        // VEI_CHECK_LIST for the text printed as the question.
                        sql = @$"select VLVI.CHECKLIST,
                                        VLVI.ORDEM, 
                                        VCL.DES_CHECKLIST,
                                        VLVI.DELIVERY,
                                        VLVI.ISCHECK
                                   from VEI_LISTA_VERIFICACAO_ITEM VLVI
                                  inner join VEI_CHECK_LIST VCL on (VCL.EMPRESA = VLVI.EMPRESA and VCL.REVENDA = VLVI.REVENDA and VCL.CHECKLIST = VLVI.CHECKLIST)
                                  where VLVI.EMPRESA = {Empresa}
                                    and VLVI.REVENDA = {Revenda}
                                    and VLVI.LISTA_VERIFICACAO = {row["LISTA_VERIFICACAO"].ToString()}
                                  order by ORDEM";

                        var perguntasTabela = Conexao.GetInstance().GetData(sql).Tables[0];

                        foreach (DataRow linhaPergunta in perguntasTabela.Rows)
                        {
                            pergunta = new CheckListEntregaTecnicaPergunta();
                            // ORDEM becomes the question number printed in the number column. A
                            // non-integer value throws and is wrapped by the catch below.
                            pergunta.Numero = int.Parse(linhaPergunta["ORDEM"].ToString());
                            pergunta.Pergunta = linhaPergunta["DES_CHECKLIST"].ToString();
                            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
                            // Only items with ISCHECK "S" get answers. Other items keep an empty
                            // Respostas list, and the renderer only draws answers for boxed
                            // sections.
                            if (linhaPergunta["ISCHECK"].ToString() == "S")
                            {
                                sql = @$"select VLVIA.ALTERNATIVA,
                                            VCLA.DESCRICAO
                                       from VEI_LISTA_VERIFICACAO_ITEM_ALT VLVIA
                                      inner join VEI_CHECK_LIST_ALTERNATIVAS VCLA on (VLVIA.EMPRESA = VCLA.EMPRESA and VLVIA.REVENDA = VCLA.REVENDA and VLVIA.ALTERNATIVA = VCLA.ALTERNATIVA)
                                      where VLVIA.EMPRESA = {Empresa}
                                        and VLVIA.REVENDA = {Revenda}
                                        and VLVIA.LISTA_VERIFICACAO = {row["LISTA_VERIFICACAO"].ToString()}
                                        and VLVIA.CHECKLIST = {linhaPergunta["CHECKLIST"].ToString()}
                                      order by ALTERNATIVA";

                                DataSet respostasDados = Conexao.GetInstance().GetData(sql);

                                // posicao restarts at 1 for every item, so alternatives always
                                // fill the first answer column first.
                                posicao = 1;

                                foreach (DataRow linhaResposta in respostasDados.Tables[0].Rows)
                                {
                                    resposta = new CheckListEntregaTecnicaResposta();
                                    resposta.Posicao = posicao;
                                    resposta.Texto = "[   ] " + linhaResposta["DESCRICAO"].ToString();
                                    pergunta.Respostas.Add(resposta);
                                    posicao++;
                                    // At most two alternatives are taken, at positions 1 and 2.
                                    // Example: four alternative rows give the first two by
                                    // ALTERNATIVA order, because the loop stops once posicao
                                    // reaches 3.
                                    if (posicao > 2)
                                    {
                                        break;
                                    }
                                }

                                // A non-empty DELIVERY always goes to position 3, the third answer
                                // column, whatever the number of alternatives.
                                if (!string.IsNullOrEmpty(linhaPergunta["DELIVERY"].ToString()))
                                {
                                    resposta = new CheckListEntregaTecnicaResposta();
                                    resposta.Posicao = 3;
                                    resposta.Texto = "[   ] " + linhaPergunta["DELIVERY"].ToString();
                                    pergunta.Respostas.Add(resposta);
                                }

                            }
                            // The item's ISCHECK overwrites the section's IsCheck, so the
                            // section's last item decides how the whole section is drawn. A
                            // section with no items leaves IsCheck unassigned.
                            Sessao.IsCheck = linhaPergunta["ISCHECK"].ToString();
                            Sessao.Perguntas.Add(pergunta);
                        }

                        result.Sessoes.Add(Sessao);
                    }
                }
                return result;
            }
            catch (Exception err)
            {
                // Wraps any failure in a new Exception whose message is this prefix joined
                // directly to the original message.
                throw new Exception("Falha ao carregar Check List Entrega Tecnica." + err.Message);
            }
        }

        /// <summary>
        /// Builds the fixed default checklist of six sections, A to F, with numbered questions.
        /// None of these sections assigns IsCheck, so CreatePDF draws them in the boxed style
        /// unless the model's default value is "N".
        /// </summary>
        private CheckListEntregaTecnica BuscarCheckListEntregaTecnicaPadrao()
        {
            CheckListEntregaTecnica result = new CheckListEntregaTecnica();
            // A single list, filled below with the CONFERIDO, NÃO SE APLICA and DEMONSTRADO
            // answers, that many questions in sections D, E and F point to.
            List<CheckListEntregaTecnicaResposta> respostas = new List<CheckListEntregaTecnicaResposta>();

            result.Sessoes = new List<CheckListEntregaTecnicaSessao>();

            CheckListEntregaTecnicaSessao Sessao;
            CheckListEntregaTecnicaPergunta pergunta;

            //Resposta1
            CheckListEntregaTecnicaResposta respostaConferido = new CheckListEntregaTecnicaResposta();
            // Answer objects are shared across questions and lists, so changing a Texto or Posicao
            // here changes every question that uses that object.
            respostaConferido.Posicao = 1;
            respostaConferido.Texto = "[   ] CONFERIDO";

            //Resposta2
            CheckListEntregaTecnicaResposta respostaNaoSeAplica = new CheckListEntregaTecnicaResposta();
            respostaNaoSeAplica.Posicao = 2;
            respostaNaoSeAplica.Texto = "[   ] NÃO SE APLICA";

            //Resposta3
            CheckListEntregaTecnicaResposta respostaEntregue = new CheckListEntregaTecnicaResposta();
            respostaEntregue.Posicao = 3;
            respostaEntregue.Texto = "[   ] ENTREGUE";

            // respostaEntregue, respostaOrientado and respostaDemonstrado all use position 3, the
            // third column. Each question uses only one of them.
            CheckListEntregaTecnicaResposta respostaOrientado = new CheckListEntregaTecnicaResposta();
            respostaOrientado.Posicao = 3;
            respostaOrientado.Texto = "[   ] ORIENTADO";

            CheckListEntregaTecnicaResposta respostaDemonstrado = new CheckListEntregaTecnicaResposta();
            respostaDemonstrado.Posicao = 3;
            respostaDemonstrado.Texto = "[   ] DEMONSTRADO";

            // Filled in position order 1, 2, 3, so questions that use this list show CONFERIDO,
            // NÃO SE APLICA and DEMONSTRADO across the three answer columns.
            respostas.Add(respostaConferido);
            respostas.Add(respostaNaoSeAplica);
            respostas.Add(respostaDemonstrado);


            /*****************************A - DOCUMENTAÇÃO*****************************************/
            Sessao = new CheckListEntregaTecnicaSessao();
            // Each question in section A has only the position-3 ENTREGUE answer, so its first two
            // answer columns print empty boxed cells.
            Sessao.SessaoId = "A";
            Sessao.SessaoDescricao = "DOCUMENTAÇÃO";
            Sessao.Perguntas = new List<CheckListEntregaTecnicaPergunta>();

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 1;
            pergunta.Pergunta = "ENTREGA DO MANUAL DO PROPRIETÁRIO LIVRETO DE GARANTIA PREENCHIDOS";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas.Add(respostaEntregue);
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 2;
            pergunta.Pergunta = "ENTREGA DA CHAVE RESERVA";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas.Add(respostaEntregue);
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 3;
            pergunta.Pergunta = "ENTREGA DA DOCUMENTAÇÃO / PLACA";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas.Add(respostaEntregue);
            Sessao.Perguntas.Add(pergunta);

            result.Sessoes.Add(Sessao);
            /********Fim A**/

            /********B - GARANTIA**/
            Sessao = new CheckListEntregaTecnicaSessao();
            // Section B questions each carry only ORIENTADO at position 3, which prints in the
            // third answer column.
            Sessao.SessaoId = "B";
            Sessao.SessaoDescricao = "GARANTIA";
            Sessao.Perguntas = new List<CheckListEntregaTecnicaPergunta>();

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 1;
            pergunta.Pergunta = "TEMPO DE GARANTIA E PLANO DE MANUTENÇÃO (MANUTENÇÃO A CADA 10.000km ou 12 MESES)";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas.Add(respostaOrientado);
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 2;
            pergunta.Pergunta = "SE SW4 V6 GASOLINA, OU CONDIÇÃO SEVERA, ORIENTAR AS TROCAS DE ÓLEO A CADA 5.000KM";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas.Add(respostaOrientado);
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 3;
            pergunta.Pergunta = "CONDIÇÕES DE COBERTURA E ITENS NÃO COBERTOS PELA GARANTIA (ITENS DE DESGASTE, BATERIA, USO SEVERO)";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas.Add(respostaOrientado);
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 4;
            pergunta.Pergunta = "APRESENTAÇÃO DO PÓS-VENDA E SISTEMA DE AGENDAMENTO";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas.Add(respostaOrientado);
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 5;
            pergunta.Pergunta = "ASSISTÊNCIA 24 HORAS SELROZO (NÚMERO, CONDIÇÕES GERAIS E VEÍCULO RESERVA)";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas.Add(respostaOrientado);
            Sessao.Perguntas.Add(pergunta);

            result.Sessoes.Add(Sessao);
            /********Fim B**/

            /********C - SEGURANÇA**/
            Sessao = new CheckListEntregaTecnicaSessao();
            // Section C follows the same one-answer pattern as B, with ORIENTADO in the third
            // column for all seven questions.
            Sessao.SessaoId = "C";
            Sessao.SessaoDescricao = "SEGURANÇA";
            Sessao.Perguntas = new List<CheckListEntregaTecnicaPergunta>();

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 1;
            pergunta.Pergunta = "RECOMENDAR EXPRESSAMENTE A LEITURA DO CAPÍTULO DE SEGURANÇA NO MANUAL DO PROPRIETÁRIO";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas.Add(respostaOrientado);
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 2;
            pergunta.Pergunta = "FIXAÇÃO DO TAPETE DO MOTORISTA E ENTREGA DO INFORMATIVO DE SEGURANÇA";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas.Add(respostaOrientado);
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 3;
            pergunta.Pergunta = "FUNCIONAMENTO DO SISTEMA DE FREIO ABS";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas.Add(respostaOrientado);
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 4;
            pergunta.Pergunta = "FUNCIONAMENTO DO SISTEMA DE AIRBAGS E CONDIÇÕES ESPECÍFICAS PARA DEFLAGRAÇÃO OU NÃO";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas.Add(respostaOrientado);
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 5;
            pergunta.Pergunta = "A PRESENÇA DE AIRBAGS NÃO ELIMINA A NECESSIDADE DE UTILIZAÇÃO DOS CINTOS DE SEGURANÇA";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas.Add(respostaOrientado);
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 6;
            pergunta.Pergunta = "DEMONSTRAR A CORRETA UTILIZAÇÃO DOS CINTOS DE SEGURANÇA (NÃO TORCER E NÃO DEIXAR COM FOLGA QUANDO AFIVELADO) E TRAVAMENTO DOS CINTOS DE SEGURANÇA INCLUINDO BANCOS TRASEIROS (TENSOR)";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas.Add(respostaOrientado);
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 7;
            pergunta.Pergunta = "DEMONSTRAR A FUNÇÃO \"ARL\" PARA TRAVAMENTO DE BASE DE ASSENTOS PARA CRIANÇAS";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas.Add(respostaOrientado);
            Sessao.Perguntas.Add(pergunta);


            result.Sessoes.Add(Sessao);
            /********Fim C**/

            /********D - EXTERIOR**/
            Sessao = new CheckListEntregaTecnicaSessao();
            // From here on most questions point to the same shared respostas list object. Adding
            // to or removing from one question's Respostas changes every question that shares it.
            Sessao.SessaoId = "D";
            Sessao.SessaoDescricao = "EXTERIOR";
            Sessao.Perguntas = new List<CheckListEntregaTecnicaPergunta>();

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 1;
            pergunta.Pergunta = "OPERAÇÃO DO SISTEMA DE ABERTURA E FECHAMENTO DA CAÇAMBA";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 2;
            pergunta.Pergunta = "PRESENÇA DAS CALOTAS";
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 3;
            pergunta.Pergunta = "PRESENÇA DA ANTENA (ESPECIALMENTE QUANDO FOR NO VIDRO)";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 4;
            pergunta.Pergunta = "CONDIÇÕES GERAIS DO VEÍCULO (CONSERVAÇÃO E LIMPEZA)";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);


            result.Sessoes.Add(Sessao);
            /********Fim D**/

            /***************E - ACESSORIOS*******************/

            Sessao = new CheckListEntregaTecnicaSessao();
            // Section E's three questions all use the shared three-answer list.
            Sessao.SessaoId = "E";
            Sessao.SessaoDescricao = "ACESSORIOS";
            Sessao.Perguntas = new List<CheckListEntregaTecnicaPergunta>();

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 1;
            pergunta.Pergunta = "BANCOS EM COURO (ATENÇÃO: NÃO É PERMITIDA A SUBSTITUIÇÃO DO TECIDO POR COURO EM VERSÕES COM AIRBAGS LATERAIS)";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 2;
            pergunta.Pergunta = "PROTETOR DE CAÇAMBA ( ) CAPOTA MARÍTIMA ( ) SANT'ANTONIO ( )";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 3;
            pergunta.Pergunta = "DEMAIS ITENS SOLICITADOS PELO CLIENTE (CONFORME ORDEM DE SERVIÇO)";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);
            result.Sessoes.Add(Sessao);

            /********Fim E**/

            /*****************F - INTERIOR*******************/
            Sessao = new CheckListEntregaTecnicaSessao();
            // Section F holds 25 questions. All use the shared list except number 18.
            Sessao.SessaoId = "F";
            Sessao.SessaoDescricao = "INTERIOR";
            Sessao.Perguntas = new List<CheckListEntregaTecnicaPergunta>();

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 1;
            pergunta.Pergunta = "FUNCIONAMENTO DOS INSTRUMENTOS DO PAINEL";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 2;
            pergunta.Pergunta = "OPERAÇÃO DO COMPUTADOR DE BORDO E AJUSTE DO RELÓGIO";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 3;
            pergunta.Pergunta = "FUNCIONAMENTO DO SISTEMA DE AUDIO (RÁDIO, CD PLAYER)";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 4;
            pergunta.Pergunta = "OPERAÇÃO DO BLUETOOTH, CONEXÃO USB E AUXILIAR";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 5;
            pergunta.Pergunta = "OPERAÇÃO DO SISTEMA DE NAVEGAÇÃO (GPS)";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 6;
            pergunta.Pergunta = "FUNCIONAMENTO DA CÂMERA DE RÉ";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 7;
            pergunta.Pergunta = "OPERAÇÃO DO SISTEMA DE AR-CONDICIONADO: MANUAL E/OU AUTOMÁTICO (DESEMBAÇAMENTO DOS VIDROS)";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 8;
            pergunta.Pergunta = "FUNCIONAMENTO DO ACENDEDOR DE CIGARROS (FONTE DE ALIMENTAÇÃO)";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 9;
            pergunta.Pergunta = "OPERAÇÃO DO SISTEMA DE TRANSMISSÃO (MANUAL OU AUTOMÁTICA)";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 10;
            pergunta.Pergunta = "SE TRANSMISSÃO AUTOMÁTICA RECOMENDAR USO DAS POSIÇÕES 3 OU 2 COMO FREIO MOTOR PARA ECONOMIA DE FREIOS";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 11;
            pergunta.Pergunta = "OPERAÇÃO DO SISTEMA DE TRAÇÃO (4x2/ 4x4/ 4x4 reduzida)";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 12;
            pergunta.Pergunta = "OPERAÇÃO DO SISTEMA DE FREIO DE ESTACIONAMENTO";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 13;
            pergunta.Pergunta = "FUNCIONAMENTO DOS ESPELHOS CONVEXOS, TRAVAS, VIDROS ELÉTRICOS E ALARME";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 14;
            pergunta.Pergunta = "OPERAÇÃO DO SISTEMA DE CONTROLE DA VELOCIDADE DE CRUZEIRO";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 15;
            pergunta.Pergunta = "OPERAÇÃO DA BUZINA";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 16;
            pergunta.Pergunta = "OPERAÇÃO DO LIMPADOR DE PARABRISA (OBS.: sensor de chuva se houver)";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 17;
            pergunta.Pergunta = "FUNCIONAMENTO DO ACENDIMENTO AUTOMÁTICO DOS FARÓIS";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 18;
            pergunta.Pergunta = "FUNCIONAMENTO DA LUZ DE CORTESIA";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            // Question 18 gets its own list, with ORIENTADO instead of DEMONSTRADO in the third
            // column. Its first two columns match the shared list.
            pergunta.Respostas.Add(respostaConferido);
            pergunta.Respostas.Add(respostaNaoSeAplica);
            pergunta.Respostas.Add(respostaOrientado);
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 19;
            pergunta.Pergunta = "OPERAÇÃO DOS AJUSTES E COMANDOS DOS BANCOS";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 20;
            pergunta.Pergunta = "OPERAÇÃO DO SISTEMA RETRÁTIL DA 3a.FILEIRA DE BANCOS";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 21;
            pergunta.Pergunta = "OPERAÇÃO DE ABERTURA DO PORTA-MALAS E DO BOCAL DE COMBUSTIVEL";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 22;
            pergunta.Pergunta = "FUNCIONAMENTO DO SISTEMA FLEX E RESERVATÓRIO DE COMBUSTÍVEL";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 23;
            pergunta.Pergunta = "SE MOTOR A DIESEL, RECOMENDAR O ABASTECIMENTO COM DIESEL S50 (MELHOR PERFORMANCE, ECONOMIA E NÍVEL DE RUÍDO)";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 24;
            pergunta.Pergunta = "SISTEMA DE AQUECIMENTO EM PARTIDAS A FRIO (elevação da rotação do motor até atingimento da temperatura de trabalho)";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            pergunta = new CheckListEntregaTecnicaPergunta();
            pergunta.Numero = 25;
            pergunta.Pergunta = "PRESENÇA DO ESTEPE, CHAVE DE RODAS, MACACO E TRIÂNGULO DE SEGURANÇA";
            pergunta.Respostas = new List<CheckListEntregaTecnicaResposta>();
            pergunta.Respostas = respostas;
            Sessao.Perguntas.Add(pergunta);

            // F is the last section added, so the default checklist always has exactly six
            // sections.
            result.Sessoes.Add(Sessao);
            /********Fim F**/

            return result;
        }



    }
}
