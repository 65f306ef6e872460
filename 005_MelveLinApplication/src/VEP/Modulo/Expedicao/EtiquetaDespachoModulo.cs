/*
 * Builds shipping labels for a counter-sale contact and can finalize its dispatch. ImprimeEtiqueta
 * loads the client and delivery data, loads the additional billing record for the same contact,
 * renders a PDF with one boxed label per volume, and then optionally hands off to ExpedicaoModulo
 * to close the dispatch. Both label generators read the client and billing data from the public
 * fields rather than from parameters, so those fields must be filled before either generator runs.
 * A separate private method renders the same label as Zebra printer commands and returns them
 * Base64-encoded.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using MelveLin.Application.VEP.Modulo.Expedicao;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.VEP;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas;
using MelveLin.Pecas.Modulos;
using System;
using System.IO;
using System.Text;
using Font = iTextSharp.text.Font;

namespace MelveLin.Application.VEP.Modulo.Expedicao
{
    /// <summary>
    /// Holds per-request state in public fields, so one instance should serve one label request at
    /// a time; a second ImprimeEtiqueta call overwrites the data the first one set.
    /// </summary>
    public class EtiquetaDespachoModulo : BaseModulo
    {
        /// <summary>
        /// Additional billing record for the contact with origin 'P'; set by ImprimeEtiqueta and
        /// may be null, which both generators check before use.
        /// </summary>
        public FatDadoAdicionalModel fatDadoAdicional = new FatDadoAdicionalModel();
        /// <summary>
        /// Client, address and dispatch data for the contact; set by ImprimeEtiqueta and
        /// dereferenced without null checks by both label generators.
        /// </summary>
        public DadosClienteEtiquetaModel dadosCliente = new DadosClienteEtiquetaModel();

        /// <summary>
        /// Used only when the caller asks to finalize the dispatch after the labels are built.
        /// </summary>
        public ExpedicaoModulo expedicaoModulo = new ExpedicaoModulo();

        /// <summary>
        /// The PDF is built before any finalization, so if ValidaFinalizacaoExpedicao throws, the
        /// caller gets the exception and no PDF. romaneio is only passed through to that
        /// finalization step.
        /// </summary>
        public byte[] ImprimeEtiqueta(DadosIdentificacaoAtendimentoModel identificador, int quantidadeVolume, long romaneio, bool finalizaExpedicao)
        {
            // Must run first because the PDF generator reads dadosCliente, including
            // dadosCliente.Cliente for the phone lookup.
            this.dadosCliente = ObterDadosCliente(identificador);

            // ObterDadosCliente filters out contacts that already have an origin 'P' row in
            // FAT_FRENTE_CAIXA, so a null result here is reported with status 412 as a finished
            // dispatch.
            if (dadosCliente == null)
            {
                throw new BeltaroException("Este contato está com a expedição finalizada.", null, 412);
            }

            // Origem 'P' matches the FDA.ORIGEM = 'P' join in the client query, so both sources
            // describe the same counter-sale record.
            fatDadoAdicional = new FatDadoAdicionalModulo().ObterRegistroFatDadoAdicional(new FatDadoAdicionalBaseModel
            {
                Empresa = identificador.Empresa,
                Revenda = identificador.Revenda,
                Contato = identificador.Contato,
                Origem = 'P'
            });

            // Takes company and branch only for the company name lookup; every other value comes
            // from the fields set above.
            var relatorio = GeraPDFEtiquetaDespacho(identificador.Empresa, identificador.Revenda, quantidadeVolume);

            if (finalizaExpedicao)
            {
                // The false argument is passed unchanged; its meaning is defined by
                // ExpedicaoModulo.
                expedicaoModulo.ValidaFinalizacaoExpedicao(identificador, romaneio, false);
            }

            return relatorio;
        }

        /// <summary>
        /// Reads dadosCliente and fatDadoAdicional like the PDF path. It fills a ZPL template by
        /// plain text replacement and returns the command text as Base64 of its UTF-8 bytes.
        /// </summary>
        private string EmiteEtiquetaZebra(DadosIdentificacaoAtendimentoModel identificador, int quantidadeVolume, string corte)
        {
            string TipoFrete = "POR CONTA DO EMITENTE";
            // A null address result leaves both phone strings empty, so those label lines print
            // blank.
            var dadosCli = AtendimentoBalcaoModulo.BuscaDadosEnderecoCliente(dadosCliente.Cliente);

            string telefoneCliente = "";
            string celularCliente = "";

            if (dadosCli != null)
            {
                // Turns a missing phone part into an empty string; with DDD 11 and no number the
                // line becomes "FONE: 11 ".
                static string str(long? valor) => valor.HasValue ? valor.Value.ToString() : "";

                telefoneCliente = "FONE: " + str(dadosCli.DddTelefone) + " " + str(dadosCli.Telefone);

                celularCliente = "CA: " + str(dadosCli.DddCelular) + " " + str(dadosCli.Celular);
            }

            // The company name printed on the label comes from the branch, not from the client
            // record.
            var nomeEmpresa = new GerRevendaModulo().RetornaRazaoSocial(identificador.Empresa, identificador.Revenda);

            if (fatDadoAdicional != null)
            {
                // Only 'D' changes the freight text; any other value, or a null record, keeps the
                // sender-pays default.
                if (fatDadoAdicional.FretePorConta == 'D')
                {
                    TipoFrete = "POR CONTA DO DESTINARIO";
                }

                if (string.IsNullOrEmpty(fatDadoAdicional.EspecieVolume))
                {
                    // This writes into the shared field, so the "CAIXA" default also appears in
                    // anything that reads fatDadoAdicional later in this request.
                    fatDadoAdicional.EspecieVolume = "CAIXA";
                }
            }
            // Each template line ends with this newline; the verbatim string's own line breaks and
            // indentation stay in the output as well.
            var nl = '\n'.ToString();
            // Printer setup block sent ahead of the label. The two variants differ only in the ^MM
            // setting, and corte selects between them below.
            var zebraClean = "^XA~TA0~JSN^LT0^MMT^MNW^MTT^PON^PMN^LH0,0^JMA^PR4,4^MD0^JUS^LRN^CI0^XZ" + nl;

            var zebraClean2 = "^XA~TA0~JSN^LT0^MMC^MNW^MTT^PON^PMN^LH0,0^JMA^PR4,4^MD0^JUS^LRN^CI0^XZ" + nl;

            // Label template in ZPL, from ^XA to ^XZ. Each (NAME) token is a placeholder replaced
            // below; the bar code field encodes the contact number.
            var zebraCode = $@"^XA^LL0406 {nl}
                                  ^PW831 {nl}
                                  ^FO,48^FS {nl}
                                  ^FT48,55^A0N,39,38^FH\^FD(NOME_CLI)^FS {nl}
                                  ^FO,38^FS {nl}
                                  ^FT48,85^A0N,31,31^FH\^FD(ENDERECO_CLI)^FS {nl}
                                  ^FO,38^FS {nl}
                                  ^FT48,115^A0N,31,31^FH\^FD(BAIRRO_CLI)^FS {nl}
                                  ^FO,38^FS {nl}
                                  ^FT48,216^A0N,31,31^FH\^FD(TRANS_CLI)^FS {nl}
                                  ^FO,38^FS {nl}
                                  ^FT48,175^A0N,31,31^FH\^FD(CEP_CLI)^FS {nl}
                                  ^FO,38^FS {nl}
                                  ^FT48,145^A0N,31,31^FH\^FD(CIDADE_CLI)^FS {nl}
                                  ^FO,38^FS {nl}
                                  ^FT368,145^A0N,31,31^FH\^FD(UF_CLI)^FS {nl}
                                  ^BY3,3,75^FT465,366^BCN,,Y,N {nl}
                                  ^FD>:(CONTATO_BAR)^FS {nl}
                                  ^FO,31^FS {nl}
                                  ^FT48,365^A0N,25,24^FH\^FD(TEL2_EMPRESA)^FS {nl}
                                  ^FO,24^FS {nl}
                                  ^FT51,245^A0N,20,19^FH\^FDTipo Frete: (TIPO_FRETE)^FS {nl}
                                  ^FO,31^FS {nl}
                                  ^FT48,341^A0N,25,24^FH\^FD(TEL1_EMPRESA)^FS {nl}
                                  ^FO,31^FS {nl}
                                  ^FT48,317^A0N,25,24^FH\^FD(NOME_EMPRESA)^FS {nl}
                                  ^FO,34^FS {nl}
                                  ^FT600,210^A0N,28,28^FH\^FDPeso: (PESO)^FS {nl}
                                  ^FO,34^FS {nl}
                                  ^FT600,178^A0N,28,28^FH\^FDEsp\82cie: (ESPECIE)^FS {nl}
                                  ^FO,34^FS {nl}
                                  ^FT600,145^A0N,28,28^FH\^FDVolume: (NRO_VOLUME)/(QTD_VOLUME)^FS {nl}
                                  ^PQ1,0,1,Y^XZ";

            // Replace is applied to each token in turn, so a client value that itself contains a
            // later token such as "(UF_CLI)" would also be replaced.
            zebraCode = zebraCode.Replace("(NOME_CLI)", this.dadosCliente.NomeCliente);
            zebraCode = zebraCode.Replace("(ENDERECO_CLI)", this.dadosCliente.Endereco);
            zebraCode = zebraCode.Replace("(BAIRRO_CLI)", this.dadosCliente.Bairro);
            // A transporter code of 0 blanks the whole line instead of printing "Transp.:" with no
            // name.
            zebraCode = zebraCode.Replace("(TRANS_CLI)", this.dadosCliente.Transportador == 0 ? "" : "Transp.: " + dadosCliente.NomeTransportador);
            zebraCode = zebraCode.Replace("(CEP_CLI)", this.dadosCliente.CEP?.ToString());
            zebraCode = zebraCode.Replace("(CIDADE_CLI)", this.dadosCliente.Municipio);
            zebraCode = zebraCode.Replace("(UF_CLI)", this.dadosCliente.UF);
            zebraCode = zebraCode.Replace("(CONTATO_BAR)", this.dadosCliente.Contato.ToString());
            // The cell phone goes into the TEL2 slot and the landline into TEL1, so the cell line
            // prints lower on the label (y 365 against 341).
            zebraCode = zebraCode.Replace("(TEL2_EMPRESA)", celularCliente);
            zebraCode = zebraCode.Replace("(TIPO_FRETE)", TipoFrete);
            zebraCode = zebraCode.Replace("(TEL1_EMPRESA)", telefoneCliente);
            zebraCode = zebraCode.Replace("(NOME_EMPRESA)", nomeEmpresa);
            // The species is already defaulted to "CAIXA" above when the record exists, so this is
            // blank only when the record is null.
            zebraCode = zebraCode.Replace("(ESPECIE)", this.fatDadoAdicional == null ? "" : this.fatDadoAdicional.EspecieVolume);
            // Unlike the PDF, which shows "0,00" here, a missing weight leaves the Zebra field
            // empty.
            zebraCode = zebraCode.Replace("(PESO)", this.fatDadoAdicional == null || !this.fatDadoAdicional.PesoBruto.HasValue ? "" : this.fatDadoAdicional.PesoBruto.Value.ToString());
            zebraCode = zebraCode.Replace("(NRO_VOLUME)", (this.fatDadoAdicional != null ? this.fatDadoAdicional.QtdVolumes.ToString() : ""));

            // The total count comes from the caller, not from the billing record.
            zebraCode = zebraCode.Replace("(QTD_VOLUME)", quantidadeVolume.ToString());

            if (this.dadosCliente.Contato.ToString().Length > 6)
            {
                zebraCode = zebraCode.Replace("^BY3,3,75^FT590,366^BCN,,Y,N", "^BY3,3,75^FT500,360^BCN,,Y,N ");
            }

            // Only the exact string "S" picks the ^MMC setup; null, "s" or any other value uses
            // the ^MMT one.
            if (corte == "S")
            {
                zebraCode = zebraClean2 + zebraCode;
            }
            else
            {
                zebraCode = zebraClean + zebraCode;
            }

            return Convert.ToBase64String(Encoding.UTF8.GetBytes(zebraCode));
        }

        /// <summary>
        /// Relies on dadosCliente and fatDadoAdicional already having been set by ImprimeEtiqueta.
        /// Package type and weight cells read fatDadoAdicional; a null record leaves the package
        /// type blank and prints the default weight.
        /// </summary>
        private byte[] GeraPDFEtiquetaDespacho(int empresa, int revenda, int quantidadeVolume)
        {
            string TipoFrete = "POR CONTA DO EMITENTE";
            var dadosCli = AtendimentoBalcaoModulo.BuscaDadosEnderecoCliente(dadosCliente.Cliente);

            string telefoneCliente = "";

            if (dadosCli != null)
            {
                static string str(long? valor) => valor.HasValue ? valor.Value.ToString() : "";

                telefoneCliente = "Fone: " + str(dadosCli.DddTelefone) + " " + str(dadosCli.Telefone);
            }

            var nomeEmpresa = new GerRevendaModulo().RetornaRazaoSocial(empresa, revenda);

            if (fatDadoAdicional != null)
            {
                if (fatDadoAdicional.FretePorConta == 'D')
                {
                    TipoFrete = "POR CONTA DO DESTINARIO";
                }

                if (string.IsNullOrEmpty(fatDadoAdicional.EspecieVolume))
                {
                    fatDadoAdicional.EspecieVolume = "CAIXA";
                }
            }

            // The document writes into this memory stream, and the bytes are copied out after the
            // document is closed.
            using (var outStream = new MemoryStream())
            {
                using (var document = new Document(PageSize.A4, 0, 0, 0, 0))
                {
                    try
                    {
                        // With A4 at 595 by 842 points this gives 492 and 792 for the upper box,
                        // and 92 and 392 for the lower one; each box is 300 points tall. The names
                        // are used as they stand in the Rectangle calls below.
                        var linhaDeBaixo = document.PageSize.Height - 350;
                        var linhaDeCima2 = document.PageSize.Height - 750;
                        var linhaDeCima = document.PageSize.Height - 50;
                        var linhaDeBaixo2 = document.PageSize.Height - 450;
                        // Both boxes span x from 60 to 530, a width of 470 points.
                        var tamanhoEsquerda = 60.0f;
                        var tamanhoDireita = 530.0f;

                        var OriginalFile = PdfWriter.GetInstance(document, outStream);

                        document.Open();

                        // Two labels share each page, with odd volumes in the upper box and even
                        // volumes in the lower box. For 3 volumes, 1 and 2 go on page one and 3
                        // starts page two. With 0 volumes the loop never runs, and the stream is
                        // returned as it stands before the document is closed.
                        for (int i = 1; i <= quantidadeVolume; i++)
                        {
                            // The first volume uses the page opened by document.Open, so only
                            // volumes 3, 5, 7 and so on start a new page.
                            if (i % 2 != 0 && i != 1)
                            {
                                document.NewPage();
                            }
                            PdfPCell col01;

                            // Fonts are recreated for each volume and differ only in size and bold
                            // style: 14 for body text, 16 bold for the client name, 14 bold for
                            // contact and volume, 10 bold for the freight line.
                            Font normalFont = new Font
                            {
                                Size = 14
                            };

                            Font BoldFont = new Font
                            {
                                Size = 16
                            };
                            BoldFont.SetStyle("bold");

                            Font ContatoFont = new Font
                            {
                                Size = 14
                            };
                            ContatoFont.SetStyle("bold");

                            Font BoldFont2 = new Font
                            {
                                Size = 10
                            };
                            BoldFont2.SetStyle("bold");

                            // A one-cell table holding the client name in a fixed 65-point row
                            // above the detail table.
                            PdfPTable col01Table = new(1)
                            {
                                HorizontalAlignment = 0,
                                TotalWidth = 570f
                            };
                            col01Table.LockedWidth = true;
                            col01Table.SetWidths(new float[] { 570 });

                            // Boxes are drawn on the writer's direct content layer, outside the
                            // normal document flow, so their position does not depend on earlier
                            // content.
                            var cb = OriginalFile.DirectContent;

                            cb.SetLineWidth(5f);

                            Rectangle rect;
                            // Odd i uses the upper coordinates (y 492 to 792) and even i the lower
                            // ones (y 92 to 392).
                            if (i % 2 != 0)
                            {
                                rect = new Rectangle(tamanhoEsquerda, linhaDeBaixo, tamanhoDireita, linhaDeCima);

                            }
                            else
                            {
                                rect = new Rectangle(tamanhoEsquerda, linhaDeCima2, tamanhoDireita, linhaDeBaixo2);
                            }
                            rect.Border = Rectangle.BOX;
                            rect.BorderWidth = 1;
                            rect.BorderColor = iTextSharp.text.BaseColor.BLACK;

                            cb.Rectangle(rect);

                            // The column is bound to the same rectangle, so the tables added to it
                            // are laid out inside the box drawn for this volume.
                            ColumnText column = new(cb);
                            column.SetSimpleColumn(rect);

                            col01 = new PdfPCell(new Paragraph(dadosCliente.NomeCliente, BoldFont))
                            {
                                BorderWidthTop = 20f,
                                Border = 0,
                                PaddingBottom = 1f,
                                PaddingLeft = 30f,
                                PaddingTop = 10f,
                                HorizontalAlignment = 0,
                                FixedHeight = 65f
                            };

                            // Empty filler cell that takes the left slot of the weight row so that
                            // weight lands in the right column.
                            PdfPCell col01b = new(new Paragraph("", normalFont))
                            {
                                Border = 0,
                                Colspan = 1
                            };

                            col01Table.AddCell(col01);

                            // Two-column detail table; cells fill left to right, and a colspan of
                            // 2 takes a whole row.
                            PdfPTable observationTable = new(2)
                            {
                                SpacingBefore = 10f,
                                HorizontalAlignment = 0,
                                LockedWidth = true,
                                TotalWidth = 570f
                            };
                            observationTable.LockedWidth = true;
                            // Equal relative widths, so each column is 285 of the locked 570
                            // points.
                            observationTable.SetWidths(new float[] { 748, 748 });

                            column.AddElement(col01Table);

                            PdfPCell col011c = new(new Paragraph(dadosCliente.Bairro, normalFont))
                            {
                                Border = 0,
                                Colspan = 2,
                                PaddingLeft = 30f,
                                FixedHeight = 25f
                            };

                            PdfPCell col022c = new(new Paragraph(dadosCliente.Municipio, normalFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 25f,
                                PaddingLeft = 30f
                            };

                            PdfPCell col033c = new(new Paragraph(dadosCliente.UF, normalFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 25f
                            };

                            // An empty or null postal code prints as "CEP: 00000-000" rather than
                            // a bare label.
                            PdfPCell col044c = new(new Paragraph("CEP: " + (string.IsNullOrEmpty(dadosCliente.CEP) ? "00000-000" : dadosCliente.CEP), normalFont))
                            {
                                Border = 0,
                                Colspan = 2,
                                FixedHeight = 30f,
                                PaddingLeft = 30f
                            };

                            PdfPCell col055c = new(new Paragraph("Tipo frete: " + TipoFrete, BoldFont2))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 35f,
                                PaddingLeft = 30f
                            };
                            PdfPCell col066c = new(new Paragraph($"Contato: {dadosCliente.Contato}", ContatoFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 35f
                            };
                            PdfPCell col088c = new(new Paragraph(nomeEmpresa, normalFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 25f,
                                PaddingLeft = 30f
                            };

                            PdfPCell col0777c = new(new Paragraph(telefoneCliente, normalFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 20f,
                                PaddingLeft = 30f
                            };

                            // Both numbers are padded to at least two digits: volume 3 of 12
                            // prints "Volume: 03/12", and volume 7 of 120 prints "Volume: 07/120".
                            PdfPCell col8177c = new(new Paragraph("Volume: " + i.ToString().PadLeft(2, '0') + "/" + quantidadeVolume.ToString().PadLeft(2, '0'), ContatoFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 20f
                            };
                            PdfPCell col8279c = new(new Paragraph("Especie: " + fatDadoAdicional?.EspecieVolume, normalFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 20f
                            };
                            PdfPCell col9879c = new(new Paragraph("Peso: " + (fatDadoAdicional != null && fatDadoAdicional.PesoBruto.HasValue ? fatDadoAdicional.PesoBruto.Value.ToString() : "0,00"), normalFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 20f
                            };
                            // The add order sets the grid: district on a full row, then city and
                            // state, the postal code on a full row, then freight and contact,
                            // company and volume, phone and species, filler and weight.
                            observationTable.AddCell(col011c);
                            observationTable.AddCell(col022c);
                            observationTable.AddCell(col033c);
                            observationTable.AddCell(col044c);
                            observationTable.AddCell(col055c);
                            observationTable.AddCell(col066c);

                            observationTable.AddCell(col088c);

                            observationTable.AddCell(col8177c);
                            observationTable.AddCell(col0777c);

                            observationTable.AddCell(col8279c);
                            observationTable.AddCell(col01b);
                            observationTable.AddCell(col9879c);

                            PdfPCell col0808 = new(new Paragraph(" ", normalFont))
                            {
                                Border = 0,
                                Colspan = 2,
                                FixedHeight = 120f
                            };

                            // A 120-point blank row closes the table below the weight row.
                            observationTable.AddCell(col0808);

                            column.AddElement(observationTable);

                            // The box outline is stroked before the column text is written, and
                            // the text fills the box through column.Go.
                            cb.Stroke();
                            column.Go();

                            // Closing the document here finishes the PDF before the stream is
                            // copied out, so the copy holds a complete file once the last volume
                            // is drawn.
                            if (i == quantidadeVolume)
                            {
                                document.Close();
                                return outStream.ToArray();
                            }
                        }
                        return outStream.ToArray();
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the delivery and dispatch summary for one counter-sale contact. identificador is
        /// passed as the source for the :Empresa, :Revenda and :Contato parameters.
        /// </summary>
        public DadosClienteEtiquetaModel ObterDadosCliente(DadosIdentificacaoAtendimentoModel identificador)
        {
            // The address columns use the billing fields when ENDERECO_MALA is 2 and the delivery
            // fields otherwise. The street CASE branches are spliced in from
            // ExpedicaoEstoquistaModulo.SqlEndereco, so that text must supply complete WHEN
            // clauses. The romaneio sums are wrapped in coalesce, so a contact with no romaneio
            // rows gets 0 rather than null. LiberadoExpedicao is 'S' when any fat_expedicao row
            // exists. The inner join keeps only contacts whose department has EXPEDICAO = 'S'. The
            // left join on FAT_DADO_ADICIONAL leaves transporter and volume columns null when no
            // origin 'P' record exists. The final not exists drops contacts already present in
            // FAT_FRENTE_CAIXA with origin 'P'.
            var sql = @"select
	                    CAC.CONTATO Contato,
	                    CAC.DTA_CONTATO DataContato,
	                    CLI.NOME NomeCliente,
	                    CLI.CLIENTE Cliente,
	                    CLI.FISJUR CliFisJur,
	                    CASE
                        " + new ExpedicaoEstoquistaModulo().SqlEndereco() + @"
	                    END Endereco,
	                    CASE
		                    WHEN CLI.ENDERECO_MALA = 2 THEN CLI.BAIRRO_COBRANCA
		                    ELSE CLI.BAIRRO_ENTREGA
	                    END Bairro,
	                    CASE
		                    WHEN CLI.ENDERECO_MALA = 2 THEN CLI.CEP_COBRANCA
		                    ELSE CLI.CEP_ENTREGA
	                    END CEP,
	                    CASE
		                    WHEN CLI.ENDERECO_MALA = 2 THEN CLI.MUNICIPIO_COBRANCA
		                    ELSE CLI.MUNICIPIO_ENTREGA
	                    END Municipio,
	                    CASE
		                    WHEN CLI.ENDERECO_MALA = 2 THEN CLI.UF_COBRANCA
		                    ELSE CLI.UF_ENTREGA
	                    END UF,
	                    (
	                    select
		                    NOME
	                    from
		                    FAT_VENDEDOR
	                    where
		                    EMPRESA = PPB.EMPRESA
		                    and REVENDA = PPB.REVENDA
		                    and USUARIO = PPB.USUARIO) VendedorNome,
	                    FDA.TRANSPORTADOR Transportador,
	                    FDA.PLACA_TRANSPORTADOR PlacaTransportador,
	                    FDA.NUMERO Volume,
	                    FDA.QTD_VOLUMES QuantidadeVolumes,
	                    (
	                    select
		                    NOME
	                    from
		                    FAT_CLIENTE
	                    where
		                    CLIENTE = FDA.TRANSPORTADOR) NomeTransportador,
	                    coalesce((
	                    select
		                    SUM(quantidade)
	                    from
		                    pec_romaneio
	                    where
		                    empresa = ppb.empresa
		                    and revenda = ppb.revenda
		                    and contato = ppb.atende_balcao
		                    and direcao = 'R' ),
	                    0) QuantidadeRequerida,
	                    coalesce((
	                    select
		                    SUM(qtd_conferida)
	                    from
		                    pec_romaneio
	                    where
		                    empresa = ppb.empresa
		                    and revenda = ppb.revenda
		                    and contato = ppb.atende_balcao
		                    and direcao = 'R'),
	                    0) ConferidoRequerido,
	                    coalesce((
	                    select
		                    SUM(quantidade)
	                    from
		                    pec_romaneio
	                    where
		                    empresa = ppb.empresa
		                    and revenda = ppb.revenda
		                    and contato = ppb.atende_balcao
		                    and direcao = 'D' ),
	                    0) QuantidadeDevolvida,
	                    coalesce((
	                    select
		                    SUM(qtd_conferida)
	                    from
		                    pec_romaneio
	                    where
		                    empresa = ppb.empresa
		                    and revenda = ppb.revenda
		                    and contato = ppb.atende_balcao
		                    and direcao = 'D'),
	                    0) ConferidoDevolvido,
	                    (case
		                    when (
		                    select
			                    count(EMPRESA)
		                    from
			                    fat_expedicao
		                    where
			                    empresa = ppb.empresa
			                    and revenda = ppb.revenda
			                    and contato = ppb.atende_balcao) > 0 then 'S'
		                    else 'N'
	                    end) LiberadoExpedicao
                    from
	                    CAC_CONTATO CAC
                    inner join GER_DEPARTAMENTO GDD on
	                    (CAC.EMPRESA = GDD.EMPRESA)
	                    and (CAC.REVENDA = GDD.REVENDA)
	                    and (CAC.DEPARTAMENTO = GDD.DEPARTAMENTO)
	                    and (GDD.EXPEDICAO = 'S'),
	                    FAT_CLIENTE CLI,
	                    PEC_PECA_BALCAO PPB
                    left outer join FAT_DADO_ADICIONAL FDA on
	                    (FDA.EMPRESA = PPB.EMPRESA)
	                    and (FDA.REVENDA = PPB.REVENDA)
	                    and (FDA.CONTATO = PPB.ATENDE_BALCAO)
	                    and (FDA.ORIGEM = 'P')
                    where
	                    PPB.EMPRESA = CAC.EMPRESA
	                    and PPB.REVENDA = CAC.REVENDA
	                    and PPB.ATENDE_BALCAO = CAC.CONTATO
	                    and CAC.CLIENTE = CLI.CLIENTE
	                    and PPB.EMPRESA = :Empresa
	                    and PPB.REVENDA = :Revenda
	                    and PPB.ATENDE_BALCAO = :Contato
	                    and not exists (
	                    select
		                    CONTATO
	                    from
		                    FAT_FRENTE_CAIXA
	                    where
		                    EMPRESA = CAC.EMPRESA
		                    and REVENDA = CAC.REVENDA
		                    and CONTATO = CAC.CONTATO
		                    and ORIGEM = 'P')";

            return DbContext.Obter<DadosClienteEtiquetaModel>(sql, identificador);
        }
    }
}
