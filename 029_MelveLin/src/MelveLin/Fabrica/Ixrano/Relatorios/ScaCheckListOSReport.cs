/*
 * Builds a vehicle service-order checklist as a PDF and returns it Base64-encoded with a generated
 * file name. GeraRelatorioCheckListOS validates the request, then GeraRelatorioPdf runs two
 * queries. One returns a single header record (vehicle, client, driver, technician, dates); the
 * other returns the checklist lines. The lines go into a seven-column item table that flows
 * through the document body. The nested page-event class receives the header record and redraws
 * the logo, the vehicle/client boxes, a rule, the item column headings and a page number on every
 * page. The header record is the only state shared between the two classes, and it is fixed when
 * the event object is built.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Document = iTextSharp.text.Document;
using static MelveLin.Geral.FuncoesGerais;

namespace MelveLin.Fabrica.Ixrano.Relatorios
{
    /// <summary>
    /// Report module for one service order, identified by Empresa, Revenda and NroOS; DbContext
    /// comes from the BaseModulo base class.
    /// </summary>
    public class ScaCheckListOSReport : BaseModulo
    {
        public ScaCheckListOSReport() { }

        /// <summary>
        /// Entry point. Validation runs before any query, so a request with a zero key field never
        /// reaches the database.
        /// </summary>
        public ScaCheckListOSResult GeraRelatorioCheckListOS(ScaCheckListOSRequest filtro)
        {
            ValidaFiltros(filtro);

            var pdf = GeraRelatorioPdf(filtro);

            return new ScaCheckListOSResult()
            {
                NomeArquivo = RetornaNomeArquivo(filtro),
                Arquivo = Convert.ToBase64String(pdf),
            };

        }

        /// <summary>
        /// Collects every problem before raising, so a request missing both Empresa/Revenda and
        /// NroOS reports both messages at once.
        /// </summary>
        private void ValidaFiltros(ScaCheckListOSRequest filtro)
        {
            var exceptionList = new ExceptionList();

            // Zero counts as not provided; either key field being zero produces the single
            // combined Empresa/Revenda message.
            if (filtro.Empresa == 0 ||
                filtro.Revenda == 0)
            {
                exceptionList.AddMessage("Empresa/Revenda deve ser informada");
            }
            if (filtro.NroOS == 0)
            {
                exceptionList.AddMessage("NroOs deve ser informada");
            }

            // The collected messages are handed over with HTTP 412 (PreconditionFailed) as the
            // status.
            exceptionList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }
        /// <summary>
        /// Example: Empresa 1 and Revenda 2 give "CheckListOS_1_2_" followed by the current date
        /// and time as ddMMyy_HHmmss and ".pdf"; NroOS is not part of the name, so only the
        /// timestamp separates files for the same Empresa/Revenda.
        /// </summary>
        private string RetornaNomeArquivo(ScaCheckListOSRequest filtro) => $"CheckListOS_{filtro.Empresa}_{filtro.Revenda}_{DateTime.Now:ddMMyy_HHmmss}.pdf";
        /// <summary>
        /// Loads the single header record that the page event prints at the top of every page.
        /// </summary>
        private ScaCheckListOSCabecalhoResult RetornaCheckListOSCabecalho(ScaCheckListOSRequest filtro)
        {
            // The service order is the anchor. Client and contact are inner joins, so the order
            // must have both. Service attendance, technician, driver, checklist base and model are
            // left joins and may come back null. RevisaoXSML is the constant 'X' and DataEntrega
            // is always selected as null. The :Empresa, :Revenda and :NroOS parameters are taken
            // from the matching properties of filtro.
            var sql = $@"select VM.DES_MODELO as Modelo,
                                   OA.CHASSI as Chassi,
                                   OA.PLACA as Placa,
                                   'X' as RevisaoXSML,
                                   OOS.KILOMETRAGEM as Km,
                                   SCB.DTA_CHECKLIST as DataExecucao,
                                   FC.NOME as Cliente,
                                   FCM.NOME as Motorista,
                                   null as DataEntrega,
                                   FV.NOME as Tecnico,
                                   OOS.NRO_OS as NroOs
                              from OFI_ORDEM_SERVICO OOS
                             inner join CAC_CONTATO CC on (CC.EMPRESA = OOS.EMPRESA
                                                       and CC.REVENDA = OOS.REVENDA
                                                       and CC.CONTATO = OOS.CONTATO)
                             inner join FAT_CLIENTE FC on (CC.CLIENTE = FC.CLIENTE)
                              left join OFI_ATENDIMENTO OA on (OA.EMPRESA = CC.EMPRESA
                                                           and OA.REVENDA = CC.REVENDA
                                                           and OA.CONTATO = CC.CONTATO)
                              left join FAT_VENDEDOR FV on (FV.EMPRESA = OA.EMPRESA
                                                        and FV.REVENDA = OA.REVENDA
                                                        and FV.VENDEDOR = OA.VENDEDOR)
                              left join SCA_ORDEM_SERVICO_MOTORISTA SOSM on (OOS.EMPRESA = SOSM.EMPRESA
                                                                         and OOS.REVENDA = SOSM.REVENDA
                                                                         and OOS.CONTATO = SOSM.CONTATO)
                              left join FAT_CLIENTE FCM on (FCM.CLIENTE = SOSM.MOTORISTA)
                              left join SCA_CHECKLIST_BASE SCB on (OOS.EMPRESA = SCB.EMPRESA
                                                               and OOS.REVENDA = SCB.REVENDA
                                                               and OOS.NRO_OS = SCB.NRO_OS)
                              left join VEI_MODELO vm on (VM.EMPRESA = OA.EMPRESA
                                                      and VM.MODELO = OA.MODELO)
                             where OOS.EMPRESA = :Empresa
                               and OOS.REVENDA = :Revenda
                               and OOS.NRO_OS = :NroOS";

            // DbContext.Obter maps the header query into a single ScaCheckListOSCabecalhoResult
            // using filtro as the parameter source.
            var result = DbContext.Obter<ScaCheckListOSCabecalhoResult>(sql, filtro);
            // A blank form keeps the vehicle and client data but clears both dates, so the page
            // event prints a space in the Entrega and Execução boxes.
            if (filtro.GerarEmBranco)
            {
                result.DataEntrega = null;
                result.DataExecucao = null;
            }

            return result;
        }

        /// <summary>
        /// Returns the checklist lines printed in the body table; the status and observation
        /// columns come back empty on purpose so they can be filled in by hand on paper.
        /// </summary>
        private List<ScaCheckListOSItensResult> RetornaCheckListOSItens(ScaCheckListOSRequest filtro)
        {
            // The verification list is picked from the vehicle's family through CC.CHASSI, the
            // tracking record, the model and the family. A VEI_LISTA_VERIFICACAO row matches when
            // its TIPO_FAMILIA contains the family type anywhere: for a family type 'AB', the
            // pattern is '%AB%'. When no list matches, COALESCE falls back to
            // OFI_PARAMETRO.LISTA_PADRAO_RECEBIMENTO. The order, contact, tracking, model, family
            // and parameter joins are all inner, so a missing link on that chain returns no rows
            // and the body table stays empty.
            var sql = $@"SELECT  LVI.ORDEM as NroLinha, 
                                    VCL.DES_CHECKLIST as Descricao,
                                    null as Ok,
                                    null as MaisOuMenos,
                                    null as NaoOk,
                                    null as NaoSeAplica,
                                    ' ' as Observacao    
                            FROM OFI_ORDEM_SERVICO OOS
                            INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = OOS.EMPRESA
                                                      AND CC.REVENDA = OOS.REVENDA
                                                      AND CC.CONTATO = OOS.CONTATO)
                            INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.EMPRESA = CC.EMPRESA
                                                                AND OFS.REVENDA = CC.REVENDA
                                                                AND OFS.CHASSI = CC.CHASSI)
                            INNER JOIN VEI_MODELO VM ON (VM.EMPRESA = OFS.EMPRESA
                                                     AND VM.MODELO = OFS.MODELO)
                            INNER JOIN VEI_FAMILIA VF ON (VF.EMPRESA = VM.EMPRESA
                                                      AND VF.FAMILIA = VM.FAMILIA)
                            INNER JOIN OFI_PARAMETRO OP ON (OP.EMPRESA = OOS.EMPRESA
                                                        AND OP.REVENDA = OOS.REVENDA)
                            LEFT JOIN VEI_LISTA_VERIFICACAO VLV ON (VLV.EMPRESA = OOS.EMPRESA
                                                                AND VLV.REVENDA = OOS.REVENDA                         
                                                                AND VLV.TIPO_FAMILIA LIKE CONCAT(CONCAT('%',VF.TIPO_FAMILIA),'%'))
                            LEFT JOIN VEI_LISTA_VERIFICACAO_ITEM LVI ON (LVI.EMPRESA = OOS.EMPRESA
                                                                     AND LVI.REVENDA = OOS.REVENDA                         
                                                                     AND LVI.LISTA_VERIFICACAO = COALESCE(VLV.LISTA_VERIFICACAO,OP.LISTA_PADRAO_RECEBIMENTO))
                            LEFT JOIN VEI_CHECK_LIST VCL ON (VCL.EMPRESA = LVI.EMPRESA
                                                         AND VCL.REVENDA = LVI.REVENDA
                                                         AND VCL.CHECKLIST = LVI.CHECKLIST)
                            WHERE OOS.EMPRESA = :Empresa
                              AND OOS.REVENDA = :Revenda
                              AND OOS.NRO_OS = :NroOS";

            var lstItens = DbContext.ObterLista<ScaCheckListOSItensResult>(sql, filtro);
            return lstItens;
        }
        /// <summary>
        /// Both queries run before the document is opened. The header record goes to the page
        /// event, and the items become rows of the body table.
        /// </summary>
        private byte[] GeraRelatorioPdf(ScaCheckListOSRequest filtro)
        {
            var dadosCabecalho = RetornaCheckListOSCabecalho(filtro);
            var lstItens = RetornaCheckListOSItens(filtro);

            using (var stream = new MemoryStream())
            {
                // A4 with 10-point side margins, a 140-point top margin and a 40-point bottom
                // margin. The top margin reserves the band that OnEndPage fills: on an
                // 842-point-high A4 page the item headings start at 842 − 120 = 722 and end 15
                // points lower at 707, just above the body start at 842 − 140 = 702. The bottom
                // margin leaves room for the page number drawn at y = 30.
                using (Document doc = new Document(PageSize.A4, 10, 10, 140, 40))
                {
                    try
                    {
                        // The event object captures the header record now, so every page shows the
                        // same header values.
                        var eventos = new ScaCheckListOSITextEvents(dadosCabecalho);
                        // The page event must be attached before Open, because opening the
                        // document is what triggers OnOpenDocument, and that call creates the
                        // font, content byte and template OnEndPage relies on.
                        PdfWriter.GetInstance(doc, stream).PageEvent = eventos;
                        doc.Open();

                        // Seven columns with relative widths 5:50:10:10:10:10:50, a total of 145.
                        // Description and observation each get 50/145, about 34% of the width, and
                        // each of the four status boxes gets about 7%. These widths must stay
                        // equal to tblDescricao's in the page event, or the repeated column
                        // headings will not line up with the rows.
                        PdfPTable table = new PdfPTable(7) { HorizontalAlignment = 0, TotalWidth = 565, LockedWidth = true };
                        table.SetWidths(new float[] { 5f, 50f, 10f, 10f, 10f, 10f, 50f });

                        var fontItens = new Font()
                        {
                            Size = 7
                        };
                        var fontHeader = new Font()
                        {
                            Size = 8
                        };

                        // Borderless, empty 15-point filler cell used to pad rows after the
                        // general observation label.
                        var celLinha = new PdfPCell(new Phrase(new Paragraph()))
                        {
                            Border = 0,
                            FixedHeight = 15,                      
                        };

                        // This is the same cell instance as celLinha, not a copy, so each AddCell
                        // below adds that one borderless blank cell.
                        var celLinhaHorizontal = celLinha;

                        // Border 1 is the top edge only in iText's bit flags (TOP=1, BOTTOM=2,
                        // LEFT=4, RIGHT=8). With Colspan 7, this cell fills a whole row, and the
                        // line separator inside it draws a rule closing the item list.
                        var celLinhaHorizontalDestaque = new PdfPCell(new Phrase(new Paragraph(new Chunk(new LineSeparator(0.0F, 100.0F, BaseColor.BLACK, Element.ALIGN_CENTER, 6)))))
                        {
                            Border = 1,
                            Colspan = 7,
                            FixedHeight = 5
                        };

                        // One table row per item; each row is exactly seven single-column cells,
                        // so rows never spill into each other.
                        foreach (var item in lstItens)
                        {
                            // Border 2 is the bottom edge only, so every item is underlined rather
                            // than boxed; the fixed 15-point height keeps long descriptions from
                            // growing a row.
                            var celNroLinha = new PdfPCell(new Phrase(new Paragraph(item.NroLinha.ToString(), fontItens)))
                            {
                                Border = 2,
                                Colspan = 1,
                                FixedHeight = 15
                            };

                            var celDescricao = new PdfPCell(new Phrase(new Paragraph(item.Descricao, fontItens)))
                            {
                                Border = 2,
                                Colspan = 1,
                                FixedHeight = 15
                            };
                            // The status fields are nullable characters. A null becomes a space,
                            // so an unfilled item prints as an empty bracket box, and a filled one
                            // shows its character between the brackets.
                            var celOk = new PdfPCell(new Phrase(new Paragraph($"[  {item.Ok.GetValueOrDefault(' ')}  ]", fontItens)))
                            {
                                Border = 2,
                                Colspan = 1,
                                FixedHeight = 15
                            };

                            var celMaisMenos = new PdfPCell(new Phrase(new Paragraph($"[  {item.MaisOuMenos.GetValueOrDefault(' ')}  ]", fontItens)))
                            {
                                Border = 2,
                                Colspan = 1,
                                FixedHeight = 15
                            };
                            var celNaoOk = new PdfPCell(new Phrase(new Paragraph($"[  {item.NaoOk.GetValueOrDefault(' ')}  ]", fontItens)))
                            {
                                Border = 2,
                                Colspan = 1,
                                FixedHeight = 15
                            };
                            var celAplica = new PdfPCell(new Phrase(new Paragraph($"[  {item.NaoSeAplica.GetValueOrDefault(' ')}  ]", fontItens)))
                            {
                                Border = 2,
                                Colspan = 1,
                                FixedHeight = 15
                            };

                            // The query selects a single space for Observacao, so this column
                            // prints blank for space to write by hand.
                            var celObservacao = new PdfPCell(new Phrase(new Paragraph(item.Observacao.ToString(), fontItens)))
                            {
                                Border = 2,
                                Colspan = 1,
                                FixedHeight = 15
                            };

                            // Cells must be added in column order, because the table fills left to
                            // right and wraps after the seventh column.
                            table.AddCell(celNroLinha);
                            table.AddCell(celDescricao);
                            table.AddCell(celOk);
                            table.AddCell(celMaisMenos);
                            table.AddCell(celNaoOk);
                            table.AddCell(celAplica);
                            table.AddCell(celObservacao);
                        }

                        // Added after the loop, so the closing rule follows the last item even
                        // when the list is empty.
                        table.AddCell(celLinhaHorizontalDestaque);

                        // Spans 5 of the 7 columns; the first two filler cells that follow
                        // complete its row.
                        var celObsGeral = new PdfPCell(new Phrase(new Paragraph("OBSERVAÇÃO GERAL:", fontHeader)))
                        {
                            Border = 0,
                            Colspan = 5,
                            FixedHeight = 15
                        };

                        table.AddCell(celObsGeral);

                        // The remaining filler cells after the first two begin a further row of
                        // blank space under the label.
                        table.AddCell(celLinhaHorizontal);
                        table.AddCell(celLinhaHorizontal);
                        table.AddCell(celLinhaHorizontal);
                        table.AddCell(celLinhaHorizontal);
                        table.AddCell(celLinhaHorizontal);

                        // On A4 (595 points wide) this gives 575. With LockedWidth set, this
                        // absolute width is what sizes the table, so the 565 given at construction
                        // is replaced before layout.
                        table.TotalWidth = doc.PageSize.Width - 20f;
                        table.WidthPercentage = 100;
                        doc.Add(table);
                        // Close writes the end of the PDF into the stream. ToArray must come after
                        // it, and MemoryStream.ToArray still works once the writer has closed the
                        // stream.
                        doc.Close();

                        return stream.ToArray();
                    }
                    catch (Exception ex)
                    {
                        // Any failure during layout is rethrown as a plain Exception that keeps
                        // only the original message.
                        throw new Exception(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Page event that draws the fixed page frame. Everything is built and written directly in
        /// OnEndPage, so each page gets its own copy of the header, vehicle boxes, column headings
        /// and page number.
        /// </summary>
        private class ScaCheckListOSITextEvents : PdfPageEventHelper
        {
            /// <summary>
            /// Direct content of the writer, captured in OnOpenDocument; OnEndPage uses it for the
            /// horizontal rule, the page-number text and the template.
            /// </summary>
            PdfContentByte cb;
            /// <summary>
            /// 50×50 template created once at open and placed beside the page number on each page.
            /// </summary>
            PdfTemplate footerTemplate;
            /// <summary>
            /// Helvetica with the CP1252 encoding, set in OnOpenDocument and used for the page
            /// number and its width measurement.
            /// </summary>
            BaseFont bf = null;
            /// <summary>
            /// Header values printed on every page; Km, NroOs and the two dates are formatted
            /// through ToString, and the dates print a space when empty.
            /// </summary>
            public ScaCheckListOSCabecalhoResult dadosCabecalho;

            public ScaCheckListOSITextEvents(ScaCheckListOSCabecalhoResult dadosCabecalho)
            {
                this.dadosCabecalho = dadosCabecalho;
            }
            /// <summary>
            /// Runs once when doc.Open is called and prepares the fields that OnEndPage needs on
            /// every page.
            /// </summary>
            public override void OnOpenDocument(PdfWriter writer, Document document)
            {
                try
                {
                    // The false argument means the font is not embedded; Helvetica is one of the
                    // standard PDF fonts.
                    bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
                    cb = writer.DirectContent;
                    footerTemplate = cb.CreateTemplate(50, 50);

                }
                catch (DocumentException) { }
                catch (System.IO.IOException) { }
            }

            /// <summary>
            /// Called by the writer each time a page is finished, including the last one when
            /// doc.Close runs. The tables are rebuilt each time and placed at absolute positions in
            /// the top band that the document's 140-point top margin keeps free.
            /// </summary>
            public override void OnEndPage(PdfWriter writer, Document document)
            {
                base.OnEndPage(writer, document);
                // The logo/title table and the vehicle/client box table both have ten equal
                // columns; each row below is built so its colspans add up to 10.
                PdfPTable tblHeader = new PdfPTable(10) { HorizontalAlignment = 0, TotalWidth = 565, LockedWidth = true };
                PdfPTable tblInformacoes = new PdfPTable(10) { HorizontalAlignment = 0, TotalWidth = 565, LockedWidth = true };
                // Column-heading row for the body items. Its widths repeat the body table's
                // 5:50:10:10:10:10:50, so each heading sits over its column.
                PdfPTable tblDescricao = new PdfPTable(7) { HorizontalAlignment = 0, TotalWidth = 565, LockedWidth = true };
                tblDescricao.SetWidths(new float[] { 5f, 50f, 10f, 10f, 10f, 10f, 50f });

                var fontObs = new Font()
                {
                    Size = 6,
                };

                var fontDescHeader = new Font()
                {
                    Size = 8
                };

                var fontLogo = new Font()
                {
                    Size = 10,
                };

                var fontTitle = new Font()
                {
                    Size = 14,
                };

                // The logo image is prepared again on every page and forced to 410×90 points.
                Image logo = PreparaImagemPDF(LogoIxrano.logoIxrano);
                logo.ScaleAbsolute(410, 90);
                logo.Border = 0;
                // Spans 4 of the 10 columns and 6 rows, so the title cells to its right share the
                // remaining 6 columns.
                PdfPCell celImagem = new PdfPCell(logo)
                {
                    Rowspan = 6,
                    Colspan = 4,
                    Border = 0
                };

                var celVazia = new PdfPCell(new Phrase(new Paragraph()))
                {
                    Border = 0,
                    FixedHeight = 15
                };

                // The title takes the other 6 columns of the first row; Border 2 underlines it.
                PdfPCell celHeader1 = new PdfPCell(new Phrase(new Paragraph("Checklist de Serviços Ixrano", fontTitle)))
                {
                    Rowspan = 1,
                    Colspan = 6,
                    Border = 2
                };
                // HorizontalAlignment 0 is left-aligned. With Colspan 4 and Rowspan 2, this leaves
                // 2 columns for the right-aligned (alignment 2) edition and document-type labels
                // stacked beside it.
                PdfPCell celHeader2 = new PdfPCell(new Phrase(new Paragraph("Caminhões", fontLogo)))
                {
                    Rowspan = 2,
                    Colspan = 4,
                    Border = 0,
                    HorizontalAlignment = 0
                };
                // Row 2 is 4 logo + 4 subtitle + 2 edition = 10 columns. Row 3 is 4 logo + 4
                // subtitle (still spanning) + 2 document label = 10 columns.
                PdfPCell celHeader3 = new PdfPCell(new Phrase(new Paragraph("Edição: 2022.09", fontObs)))
                {
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 0,
                    HorizontalAlignment = 2
                };
                PdfPCell celHeader4 = new PdfPCell(new Phrase(new Paragraph("Documento Interno", fontObs)))
                {
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 0,
                    HorizontalAlignment = 2
                };
                tblHeader.AddCell(celImagem);
                tblHeader.AddCell(celHeader1);
                tblHeader.AddCell(celHeader2);
                tblHeader.AddCell(celHeader3);
                tblHeader.AddCell(celHeader4);


                // Label row: colspans 3+2+1+2+1+1 = 10. Border 5 is top+left, so neighbouring
                // labels form a row of open boxes.
                PdfPCell celInformacoesHeader1 = new PdfPCell(new Phrase(new Paragraph("Modelo do Caminhão", fontObs)))
                {
                    Rowspan = 1,
                    Colspan = 3,
                    Border = 5,
                    FixedHeight = 10
                };
                PdfPCell celInformacoesHeader2 = new PdfPCell(new Phrase(new Paragraph("Chassi", fontObs)))
                {
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 5,
                    FixedHeight = 10
                };
                PdfPCell celInformacoesHeader3 = new PdfPCell(new Phrase(new Paragraph("Placa/Nº Frota", fontObs)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 5,
                    FixedHeight = 10
                };
                PdfPCell celInformacoesHeader4 = new PdfPCell(new Phrase(new Paragraph("Revisao X,S,M,L ou imprevista", fontObs)))
                {
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 5,
                    FixedHeight = 10
                };
                PdfPCell celInformacoesHeader5 = new PdfPCell(new Phrase(new Paragraph("Km Atual", fontObs)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 5,
                    FixedHeight = 10
                };

                // Border 13 is top+left+right (1+4+8), which closes the last box on the right.
                PdfPCell celInformacoesHeader6 = new PdfPCell(new Phrase(new Paragraph("Execução", fontObs)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 13,
                    FixedHeight = 10
                };
                tblInformacoes.AddCell(celInformacoesHeader1);
                tblInformacoes.AddCell(celInformacoesHeader2);
                tblInformacoes.AddCell(celInformacoesHeader3);
                tblInformacoes.AddCell(celInformacoesHeader4);
                tblInformacoes.AddCell(celInformacoesHeader5);
                tblInformacoes.AddCell(celInformacoesHeader6);

                // The value row uses the same colspans as its labels. Border 4 (left) and, in the
                // last cell, 12 (left+right) continue the box sides down from the labels.
                PdfPCell celInformacoes1 = new PdfPCell(new Phrase(new Paragraph(dadosCabecalho.Modelo, fontDescHeader)))
                {
                    Rowspan = 1,
                    Colspan = 3,
                    Border = 4,
                    FixedHeight = 15
                };
                PdfPCell celInformacoes2 = new PdfPCell(new Phrase(new Paragraph(dadosCabecalho.Chassi, fontDescHeader)))
                {
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 4,
                    FixedHeight = 15
                };
                PdfPCell celInformacoes3 = new PdfPCell(new Phrase(new Paragraph(dadosCabecalho.Placa, fontDescHeader)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 4,
                    FixedHeight = 15
                };
                PdfPCell celInformacoes4 = new PdfPCell(new Phrase(new Paragraph(dadosCabecalho.RevisaoXSML, fontDescHeader)))
                {
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 4,
                    FixedHeight = 15
                };
                PdfPCell celInformacoes5 = new PdfPCell(new Phrase(new Paragraph(dadosCabecalho.Km.ToString(), fontDescHeader)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 4,
                    FixedHeight = 15
                };

                // A null date prints a space, so the box keeps its 15-point height with nothing in
                // it; this is how the cleared dates of a blank form show up.
                PdfPCell celInformacoes6 = new PdfPCell(new Phrase(new Paragraph(!dadosCabecalho.DataExecucao.HasValue ? " " : dadosCabecalho.DataExecucao.ToString(), fontDescHeader)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 12,
                    FixedHeight = 15
                };
                tblInformacoes.AddCell(celInformacoes1);
                tblInformacoes.AddCell(celInformacoes2);
                tblInformacoes.AddCell(celInformacoes3);
                tblInformacoes.AddCell(celInformacoes4);
                tblInformacoes.AddCell(celInformacoes5);
                tblInformacoes.AddCell(celInformacoes6);

                // Second label row: colspans 4+2+1+2+1 = 10, with the same top+left /
                // top+left+right box edges as the first.
                PdfPCell celHeaderInfo1 = new PdfPCell(new Phrase(new Paragraph("Cliente", fontObs)))
                {
                    Rowspan = 1,
                    Colspan = 4,
                    Border = 5,
                    FixedHeight = 10
                };
                PdfPCell celHeaderInfo2 = new PdfPCell(new Phrase(new Paragraph("Motorista", fontObs)))
                {
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 5,
                    FixedHeight = 10
                };
                PdfPCell celHeaderInfo3 = new PdfPCell(new Phrase(new Paragraph("Entrega", fontObs)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 5,
                    FixedHeight = 10
                };
                PdfPCell celHeaderInfo4 = new PdfPCell(new Phrase(new Paragraph("Técnico", fontObs)))
                {
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 5,
                    FixedHeight = 10
                };
                PdfPCell celHeaderInfo5 = new PdfPCell(new Phrase(new Paragraph("Nº da OS", fontObs)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 13,
                    FixedHeight = 10
                };
                tblInformacoes.AddCell(celHeaderInfo1);
                tblInformacoes.AddCell(celHeaderInfo2);
                tblInformacoes.AddCell(celHeaderInfo3);
                tblInformacoes.AddCell(celHeaderInfo4);
                tblInformacoes.AddCell(celHeaderInfo5);

                // Border 6 is bottom+left and 14 is bottom+left+right, so this row closes the
                // bottom of the second set of boxes.
                PdfPCell celInformacoesInfo1 = new PdfPCell(new Phrase(new Paragraph(dadosCabecalho.Cliente, fontDescHeader)))
                {
                    Rowspan = 1,
                    Colspan = 4,
                    Border = 6,
                    FixedHeight = 15
                };
                PdfPCell celInformacoesInfo2 = new PdfPCell(new Phrase(new Paragraph(dadosCabecalho.Motorista, fontDescHeader)))
                {
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 6,
                    FixedHeight = 15
                };
                // DataEntrega is always null from the header query, so this box prints a space.
                PdfPCell celInformacoesInfo3 = new PdfPCell(new Phrase(new Paragraph(!dadosCabecalho.DataEntrega.HasValue ? " " : dadosCabecalho.DataEntrega.ToString(), fontDescHeader)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 6,
                    FixedHeight = 15
                };
                PdfPCell celInformacoesInfo4 = new PdfPCell(new Phrase(new Paragraph(dadosCabecalho.Tecnico, fontDescHeader)))
                {
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 6,
                    FixedHeight = 15
                };
                PdfPCell celInformacoesInfo5 = new PdfPCell(new Phrase(new Paragraph(dadosCabecalho.NroOs.ToString(), fontDescHeader)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 14,
                    FixedHeight = 15
                };
                tblInformacoes.AddCell(celInformacoesInfo1);
                tblInformacoes.AddCell(celInformacoesInfo2);
                tblInformacoes.AddCell(celInformacoesInfo3);
                tblInformacoes.AddCell(celInformacoesInfo4);
                tblInformacoes.AddCell(celInformacoesInfo5);

                // Draws a full-width rule 110 points below the top edge, between 10 points from
                // each side; on A4 that is y = 732 from x = 10 to x = 585.
                cb.MoveTo(10, document.PageSize.Height - 110);
                cb.LineTo(document.PageSize.Width - 10, document.PageSize.Height - 110);
                cb.Stroke();

                // Ten single-column blank cells fill exactly one ten-column row, adding 15 points
                // of spacing at the end of the box table.
                tblInformacoes.AddCell(celVazia);
                tblInformacoes.AddCell(celVazia);
                tblInformacoes.AddCell(celVazia);
                tblInformacoes.AddCell(celVazia);
                tblInformacoes.AddCell(celVazia);
                tblInformacoes.AddCell(celVazia);
                tblInformacoes.AddCell(celVazia);
                tblInformacoes.AddCell(celVazia);
                tblInformacoes.AddCell(celVazia);
                tblInformacoes.AddCell(celVazia);

                // Headings for the body columns: Nro., description, the four status boxes and
                // observation. The order must match the cell order of the item rows in
                // GeraRelatorioPdf.
                var celNroHeader = new PdfPCell(new Phrase(new Paragraph("Nro.", fontDescHeader)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 2,
                    FixedHeight = 15
                };
                PdfPCell celDescricaoHeader = new PdfPCell(new Phrase(new Paragraph("Descrição", fontDescHeader)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 2,
                    FixedHeight = 15
                };
                PdfPCell celOKHeader = new PdfPCell(new Phrase(new Paragraph("OK", fontDescHeader)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 2,
                    FixedHeight = 15
                };
                PdfPCell celMaisMenosHeader = new PdfPCell(new Phrase(new Paragraph("+/-", fontDescHeader)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 2,
                    FixedHeight = 15
                };
                PdfPCell celNaoOkHeader = new PdfPCell(new Phrase(new Paragraph("Não OK", fontDescHeader)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 2,
                    FixedHeight = 15
                };
                PdfPCell celNaOkHeader = new PdfPCell(new Phrase(new Paragraph("NA", fontDescHeader)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 2,
                    FixedHeight = 15
                };
                PdfPCell celObservacaoHeader = new PdfPCell(new Phrase(new Paragraph("Observação", fontDescHeader)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 2,
                    FixedHeight = 15
                };

                // One full row of seven cells, matching the seven columns of tblDescricao.
                tblDescricao.AddCell(celNroHeader);
                tblDescricao.AddCell(celDescricaoHeader);
                tblDescricao.AddCell(celOKHeader);
                tblDescricao.AddCell(celMaisMenosHeader);
                tblDescricao.AddCell(celNaoOkHeader);
                tblDescricao.AddCell(celNaOkHeader);
                tblDescricao.AddCell(celObservacaoHeader);

                //Page number
                string textoPagina = "Página " + writer.PageNumber;
                // Text is written straight onto the page in 8-point Helvetica and not through the
                // layout tables, so the page number never affects the body flow.
                cb.BeginText();
                cb.SetFontAndSize(bf, 8);
                // The text starts 50 points left of the right edge and 30 points above the bottom;
                // on A4 that is x = 545, y = 30, inside the 40-point bottom margin.
                cb.SetTextMatrix(document.PageSize.GetRight(50), document.PageSize.GetBottom(30));
                cb.ShowText(textoPagina);
                cb.EndText();
                // The width of the label in points at size 8 places the template immediately after
                // the printed page number.
                float len = bf.GetWidthPoint(textoPagina, 8);
                {
                    cb.AddTemplate(footerTemplate, document.PageSize.GetRight(50) + len, document.PageSize.GetBottom(30));

                    // Each table gets the page width minus the 10-point margins (575 on A4) before
                    // writing, because WriteSelectedRows needs a total width to lay out the rows.
                    tblHeader.TotalWidth = document.PageSize.Width - 20f;
                    tblHeader.WidthPercentage = 100;
                    // Rows 0 to −1 mean all rows. The table is anchored at x = 10 with its top 10
                    // points below the page top.
                    tblHeader.WriteSelectedRows(0, -1, 10, document.PageSize.Height - 10, writer.DirectContent);

                    tblInformacoes.TotalWidth = document.PageSize.Width - 20f;
                    tblInformacoes.WidthPercentage = 100;
                    // The box table starts 50 points below the top, under the logo band; the rule
                    // drawn earlier at 110 falls inside this area.
                    tblInformacoes.WriteSelectedRows(0, -1, 10, document.PageSize.Height - 50, writer.DirectContent);

                    tblDescricao.TotalWidth = document.PageSize.Width - 20f;
                    tblDescricao.WidthPercentage = 100;
                    // The headings start 120 points below the top and end at 135, just above the
                    // 140-point top margin where the item rows begin.
                    tblDescricao.WriteSelectedRows(0, -1, 10, document.PageSize.Height - 120, writer.DirectContent);


                }

            }
        }
    }
}
