/*
 * Maintains the TOY_CLASSE_ESPECIAL rows of one empresa/revenda pair and prints them as a PDF
 * report. Reads go through GetToyClasseEspecial, which first runs CargaInicial, so a pair lacking
 * the code N1 is reset to a fixed set of nine default rows. Insert, update and delete each pass
 * the model through ValidarDados. It uppercases the code and description, checks the keys, and
 * queries for duplicates or for references in TOY_CLASSE_SUBCLASSE_SSD before the write runs. Both
 * report methods validate the filters, read the rows, build the PDF in memory with iTextSharp and
 * attach a timestamped file name, while a page event class draws the header and page number on
 * each page.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Holds no fields of its own; every method works through DbContext, and state between calls
    /// lives only in the database.
    /// </summary>
    public class ToyClasseEspecialModulo : BaseModulo
    {
        /// <summary>
        /// Because CargaInicial runs first, a plain read can rewrite the table: if N1 is missing,
        /// the pair's existing rows are deleted and the nine defaults inserted before this select
        /// runs.
        /// </summary>
        public List<ToyClasseEspecialModel> GetToyClasseEspecial(int empresa, int revenda)
        {
            CargaInicial(empresa, revenda);

            // Results are ordered by code, which also sets the row order of the PDF report, since
            // both report methods read through here.
            var sql = $@"select  EMPRESA as empresa, 
                                    REVENDA as revenda, 
                                    CLASSE_ESPECIAL as classeEspecial,
                                    DES_CLASSE_ESPECIAL as desClasseEspecial, 
                                    FAZ_SUGESTAO as fazSugestao
                               from TOY_CLASSE_ESPECIAL
                              where EMPRESA = {empresa} and REVENDA = {revenda}
                              order by CLASSE_ESPECIAL";
            return DbContext.ObterLista<ToyClasseEspecialModel>(sql);
        }

        /// <summary>
        /// Validates with INS, which rejects non-positive keys, a blank code and a code already
        /// present, then inserts the returned uppercased model, whose property names fill the
        /// colon-prefixed parameters.
        /// </summary>
        public void PostToyClasseEspecial(ToyClasseEspecialModel classeEspecial)
        {
            classeEspecial = ValidarDados(classeEspecial, "INS");
            var sql = @"insert into TOY_CLASSE_ESPECIAL 
                            (EMPRESA, REVENDA, CLASSE_ESPECIAL, DES_CLASSE_ESPECIAL, FAZ_SUGESTAO) values
                            (:empresa, :revenda, :classeEspecial, :desClasseEspecial, :fazSugestao)";
            DbContext.Execute(sql, classeEspecial);
        }

        /// <summary>
        /// The old code is uppercased for ValidarDados so a case-only difference is not treated as
        /// a rename: old 'pr' with new 'PR' both become 'PR', compare equal, and skip the duplicate
        /// and reference checks.
        /// </summary>
        public void PutToyClasseEspecial(ToyClasseEspecialModel classeEspecial, string classeEspecialAntigo)
        {
            classeEspecial = ValidarDados(classeEspecial, "UPD", classeEspecialAntigo.ToUpper());
            var sql = @"update TOY_CLASSE_ESPECIAL set CLASSE_ESPECIAL = :classeEspecial,
                                                           DES_CLASSE_ESPECIAL = :desClasseEspecial, 
                                                           FAZ_SUGESTAO = :fazSugestao
                             where EMPRESA = :empresa and REVENDA = :revenda and CLASSE_ESPECIAL = :classeEspecialAntigo";
            // An anonymous object is needed because the model has no property for the old code,
            // and the WHERE clause needs it alongside the new values.
            DbContext.Execute(sql, new
            {
                classeEspecial.empresa,
                classeEspecial.revenda,
                classeEspecial.classeEspecial,
                classeEspecial.desClasseEspecial,
                classeEspecial.fazSugestao,
                classeEspecialAntigo
            });
        }

        /// <summary>
        /// The model is built only so ValidarDados can run its DEL reference check.
        /// desClasseEspecial is set to an empty string because ValidarDados calls ToUpper on it and
        /// would throw on null. The code is uppercased there, so 'pr' deletes row 'PR'.
        /// </summary>
        public void DeleteToyClasseEspecial(int empresa, int revenda, string classeEspecial)
        {
            ToyClasseEspecialModel classeespecial = new ToyClasseEspecialModel
            {
                empresa = empresa,
                revenda = revenda,
                classeEspecial = classeEspecial,
                desClasseEspecial = ""
            };

            classeespecial = ValidarDados(classeespecial, "DEL");

            var sql = @"delete from TOY_CLASSE_ESPECIAL 
                             where EMPRESA = :empresa and REVENDA = :revenda and CLASSE_ESPECIAL = :classeEspecial";
            DbContext.Execute(sql, classeespecial);
        }

        /// <summary>
        /// Fetches the full row and tests it for null, comparing the code exactly as given without
        /// uppercasing, unlike ExisteClasseEspecial; CargaInicial uses it to detect the N1 marker
        /// row.
        /// </summary>
        public bool VerificaBanco(int empresa, int revenda, string classeEspecial)
        {
            var sql = @"select EMPRESA as empresa, 
                                   REVENDA as revenda, 
                                   CLASSE_ESPECIAL as classeEspecial,
                                   DES_CLASSE_ESPECIAL as desClasseEspecial, 
                                   FAZ_SUGESTAO as fazSugestao
                              from TOY_CLASSE_ESPECIAL
                             where EMPRESA = :empresa and REVENDA = :revenda and CLASSE_ESPECIAL = :classeEspecial";
            return DbContext.Obter<ToyClasseEspecialModel>(sql, new { empresa, revenda, classeEspecial })==null? false : true;

        }

        /// <summary>
        /// Normalizes and checks a model before a write and returns the same instance. Tipo selects
        /// the extra database checks. INS rejects an existing code. UPD, only when the code
        /// actually changes, rejects a rename while the old code is referenced in
        /// TOY_CLASSE_SUBCLASSE_SSD, and rejects a new code that already exists. DEL rejects a code
        /// still referenced. Any other Tipo runs only the common checks. Failures are thrown as
        /// plain Exception with a Portuguese message.
        /// </summary>
        private ToyClasseEspecialModel ValidarDados(ToyClasseEspecialModel ToyClasseEspecial, string Tipo, string classeEspecialAntigo = "")
        {
            // Uppercasing comes before the checks so the duplicate queries compare the stored
            // form; a null code or description throws here, before any message check.
            ToyClasseEspecial.classeEspecial = ToyClasseEspecial.classeEspecial.ToUpper();
            ToyClasseEspecial.desClasseEspecial = ToyClasseEspecial.desClasseEspecial.ToUpper();
            var sql = "";
            decimal totalRegistro = 0;
            if (ToyClasseEspecial.empresa <= 0)
                throw new Exception("Empresa não informada.");
            if (ToyClasseEspecial.revenda <= 0)
                throw new Exception("Revenda não informada.");
            // Trim is used only for this test; the stored code keeps any surrounding spaces.
            if (string.IsNullOrEmpty(ToyClasseEspecial.classeEspecial.Trim()))
                throw new Exception("Classe especial não informada.");

            switch (Tipo)
            {
                case "INS":
                    sql = @"SELECT count(0) as Qtd FROM TOY_CLASSE_ESPECIAL Where EMPRESA = :empresa and REVENDA = :revenda and CLASSE_ESPECIAL = :classeEspecial";
                    if (DbContext.ObterScalar<int>(sql, ToyClasseEspecial) > 0)
                        throw new Exception("Classe Especial [" + ToyClasseEspecial.classeEspecial + "] já existe.");
                    break;
                case "UPD":
                    // A blank old code, or one equal to the new code, means no rename, so only
                    // description and flag change and no query runs.
                    if (!string.IsNullOrEmpty(classeEspecialAntigo) && (ToyClasseEspecial.classeEspecial != classeEspecialAntigo))
                    {
                        // An old code made only of spaces skips the reference count but still
                        // reaches the duplicate check below.
                        if (!string.IsNullOrEmpty(classeEspecialAntigo.Trim()))
                        {
                            sql = @"SELECT count(0) as Qtd FROM TOY_CLASSE_SUBCLASSE_SSD Where EMPRESA = :empresa and REVENDA = :revenda and CLASSE_ESPECIAL = :classeEspecial";
                            // The reference count uses the old code, because existing references
                            // point at the value being renamed away from; the int result is
                            // widened into decimal totalRegistro.
                            totalRegistro = DbContext.ObterScalar<int>(sql, new { ToyClasseEspecial.empresa, ToyClasseEspecial.revenda, classeEspecial = classeEspecialAntigo });
                            if (totalRegistro > 0)
                                throw new Exception($"Não pode alterar a Classe Especial de [{ToyClasseEspecial.classeEspecial}] para [{classeEspecialAntigo}] Classe Especial referênciada à [{totalRegistro}] Classe SubClasse SCC SSD.");
                        }

                        // Runs only on a real rename, so updating a row in place is never rejected
                        // as a duplicate of itself.
                        sql = @"SELECT count(0) as Qtd FROM TOY_CLASSE_ESPECIAL Where EMPRESA = :empresa and REVENDA = :revenda and CLASSE_ESPECIAL = :classeEspecial";
                        if (DbContext.ObterScalar<int>(sql, ToyClasseEspecial) > 0)
                            throw new Exception("Classe Especial [" + ToyClasseEspecial.classeEspecial + "] já existe.");
                    }

                    break;
                case "DEL":
                    // Example: if three TOY_CLASSE_SUBCLASSE_SSD rows use code PM for the pair,
                    // totalRegistro is 3 and the delete is refused with that count in the message.
                    sql = @"SELECT count(0) as Qtd FROM TOY_CLASSE_SUBCLASSE_SSD Where EMPRESA = :empresa and REVENDA = :revenda and CLASSE_ESPECIAL = :classeEspecial";
                    totalRegistro = DbContext.ObterScalar<int>(sql, ToyClasseEspecial);
                    if (totalRegistro > 0)
                        throw new Exception($"Não pode excluir a Classe Especial [{ToyClasseEspecial.classeEspecial}], Classe Especial referênciada à [{totalRegistro}] Classe SubClasse SCC SSD.");

                    break;
                default:
                    break;
            }

            return ToyClasseEspecial;
        }

        /// <summary>
        /// The argument is uppercased before counting, so 'ac' finds a stored 'AC'; a null
        /// ClasseEspecial throws on ToUpper.
        /// </summary>
        public bool ExisteClasseEspecial(int Empresa, int Revenda, string ClasseEspecial)
        {
            var sql = @"SELECT count(0) as Qtd FROM TOY_CLASSE_ESPECIAL Where EMPRESA = :empresa and REVENDA = :revenda and CLASSE_ESPECIAL = :classeEspecial";
            return DbContext.ObterScalar<int>(sql, new { empresa = Empresa, revenda = Revenda, classeEspecial = ClasseEspecial.ToUpper() }) > 0;
        }

        /// <summary>
        /// Uses the presence of code N1 as the marker that defaults exist. When N1 is absent, every
        /// row of the pair is deleted and the nine codes AC, N1, N2, N3, PA, PC, PL, PM and PR are
        /// inserted. Deleting or renaming N1 therefore makes the next GetToyClasseEspecial call
        /// discard all other rows of the pair.
        /// </summary>
        public void CargaInicial(int empresa, int revenda)
        {
            if (!VerificaBanco(empresa, revenda, "N1"))
            {
                // The delete runs before the inserts so leftover rows of the pair cannot collide
                // with the default codes.
                var sql = $@"delete from TOY_CLASSE_ESPECIAL 
                          where EMPRESA = {empresa} and REVENDA = {revenda}";
                DbContext.Execute(sql);

                // FAZ_SUGESTAO takes 'S' or 'N' here; the report prints Sim only for 'S'.
                sql = $@"insert into TOY_CLASSE_ESPECIAL (EMPRESA,REVENDA,CLASSE_ESPECIAL,DES_CLASSE_ESPECIAL,FAZ_SUGESTAO)
                         values ({empresa},{revenda},'AC','ACESSORIOS','N')";
                DbContext.Execute(sql);

                sql = $@"insert into TOY_CLASSE_ESPECIAL (EMPRESA,REVENDA,CLASSE_ESPECIAL,DES_CLASSE_ESPECIAL,FAZ_SUGESTAO)
                         values ({empresa},{revenda},'N1','ITENS NOVOS DE 0 A 84 dias','S')";
                DbContext.Execute(sql);

                sql = $@"insert into TOY_CLASSE_ESPECIAL (EMPRESA,REVENDA,CLASSE_ESPECIAL,DES_CLASSE_ESPECIAL,FAZ_SUGESTAO)
                         values ({empresa},{revenda},'N2','ITENS NOVOS DE 85 A 168 dias','S')";
                DbContext.Execute(sql);

                sql = $@"insert into TOY_CLASSE_ESPECIAL (EMPRESA,REVENDA,CLASSE_ESPECIAL,DES_CLASSE_ESPECIAL,FAZ_SUGESTAO)
                         values ({empresa},{revenda},'N3','ITENS NOVOS DE 169 A 336 dias','S')";
                DbContext.Execute(sql);

                sql = $@"insert into TOY_CLASSE_ESPECIAL (EMPRESA,REVENDA,CLASSE_ESPECIAL,DES_CLASSE_ESPECIAL,FAZ_SUGESTAO)
                         values ({empresa},{revenda},'PA','PECAS DE APOIO PARA REPAROS E MANUTENCAO','S')";
                DbContext.Execute(sql);

                sql = $@"insert into TOY_CLASSE_ESPECIAL (EMPRESA,REVENDA,CLASSE_ESPECIAL,DES_CLASSE_ESPECIAL,FAZ_SUGESTAO)
                         values ({empresa},{revenda},'PC','PECAS GRANDES','N')";
                DbContext.Execute(sql);

                sql = $@"insert into TOY_CLASSE_ESPECIAL (EMPRESA,REVENDA,CLASSE_ESPECIAL,DES_CLASSE_ESPECIAL,FAZ_SUGESTAO)
                         values ({empresa},{revenda},'PL','GRANDES REPAROS','N')";
                DbContext.Execute(sql);

                sql = $@"insert into TOY_CLASSE_ESPECIAL (EMPRESA,REVENDA,CLASSE_ESPECIAL,DES_CLASSE_ESPECIAL,FAZ_SUGESTAO)
                         values ({empresa},{revenda},'PM','PECAS DE MANUTENCAO','S')";
                DbContext.Execute(sql);

                sql = $@"insert into TOY_CLASSE_ESPECIAL (EMPRESA,REVENDA,CLASSE_ESPECIAL,DES_CLASSE_ESPECIAL,FAZ_SUGESTAO)
                         values ({empresa},{revenda},'PR','PEQUENOS REPAROS','S')";
                DbContext.Execute(sql);
            }
        }

        /// <summary>
        /// Follows the same pipeline as GeraRelatorioClasseEspecialByte but returns the PDF as a
        /// Base64 string in Arquivo. Because it reads through GetToyClasseEspecial, generating a
        /// report can also seed the defaults.
        /// </summary>
        public ToyClasseEspecialRelatorioArquivo GeraRelatorioClasseEspecialBase64(int empresa, int revenda)
        {
            ValidaFiltros(empresa, revenda);
            var dadosRelatorio = GetToyClasseEspecial(empresa, revenda);
            byte[] arquivo = GeraRelatorioPdf(empresa, revenda, dadosRelatorio);

            return new ToyClasseEspecialRelatorioArquivo
            {
                NomeArquivo = RetornaNomeArquivo(empresa, revenda),
                Arquivo = Convert.ToBase64String(arquivo),
            };
        }

        /// <summary>
        /// Returns the raw PDF bytes in Arquivo; the file name is built after the PDF, so its
        /// timestamp is taken once the content is finished.
        /// </summary>
        public ToyClasseEspecialRelatorioArquivo GeraRelatorioClasseEspecialByte(int empresa, int revenda)
        {
            ValidaFiltros(empresa, revenda);
            var dadosRelatorio = GetToyClasseEspecial(empresa, revenda);
            byte[] arquivo = GeraRelatorioPdf(empresa, revenda, dadosRelatorio);

            return new ToyClasseEspecialRelatorioArquivo
            {
                NomeArquivo = RetornaNomeArquivo(empresa, revenda),
                Arquivo = arquivo,
            };
        }

        /// <summary>
        /// Rejects only zero; negative values pass this check. The list goes to
        /// RaiseBeltaroException with HTTP 412 whether or not a message was added.
        /// </summary>
        private void ValidaFiltros(int empresa, int revenda)
        {
            var exceptions = new ExceptionList();
            if (empresa == 0 || revenda == 0)
                exceptions.AddMessage("Empresa/Revenda deve ser informada");
            exceptions.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Uses local time. Example: empresa 1 and revenda 2 at 14:05:09 give
        /// RelatorioClasseEspecial_CADA0610_1_2_, then the ddMMyy day, then _140509.pdf; two calls
        /// in the same second produce the same name.
        /// </summary>
        private string RetornaNomeArquivo(int empresa, int revenda)
        {
            return $"RelatorioClasseEspecial_CADA0610_{empresa}_{revenda}_{DateTime.Now:ddMMyy_HHmmss}.pdf";
        }
        /// <summary>
        /// Copies the two header strings from the revenda data into a DadosCabecalho, which the
        /// page event reads on every page.
        /// </summary>
        private DadosCabecalho CarregaCabecalho(int empresa, int revenda)
        {
            DadosRevendaModel dadosRevenda = new DadosRevendaModulo().Get(empresa, revenda);
            var dadosCabecalho = new DadosCabecalho()
            {
                Concessionaria = dadosRevenda.Concessionaria,
                RazaoSocial = dadosRevenda.RazaoSocial
            };
            return dadosCabecalho;
        }

        /// <summary>
        /// Builds the whole PDF in a MemoryStream. The 80-point top margin keeps the body below the
        /// header the page event draws in that band. All rows go into one ten-column table, so each
        /// row's colspans must add up to ten, or iText holds the row back as incomplete.
        /// </summary>
        private byte[] GeraRelatorioPdf(int empresa, int revenda, List<ToyClasseEspecialModel> dadosRelatorio)
        {
            var dadosCabecalho = CarregaCabecalho(empresa, revenda);

            using (var memoryStream = new MemoryStream())
            {
                // A4 is 595 by 842 points; with 15-point side margins the usable width is 595 - 15
                // - 15 = 565, which is the table's locked width.
                using (var document = new Document(PageSize.A4, 15, 15, 80, 40))
                {
                    try
                    {
                        var events = new ToyClasseEspecialRelatorioITextEvents(dadosCabecalho);
                        // The writer and its page event must be attached before Open, because
                        // OnOpenDocument creates the font and template that OnEndPage relies on.
                        PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                        writer.PageEvent = events;

                        document.Open();

                        PdfPTable table = new PdfPTable(10)
                        {
                            HorizontalAlignment = Element.ALIGN_LEFT,
                            TotalWidth = 565,
                            LockedWidth = true
                        };

                        // The names do not match the sizes: fonte10 is 7 points and fonte12 is 8
                        // points.
                        var fonte10 = new Font
                        {
                            Size = 7,
                        };

                        var fonte12 = new Font
                        {
                            Size = 8,
                        };

                        var EspacoVazio = new PdfPCell(new Paragraph())
                        {
                            Border = 0,
                            FixedHeight = 15
                        };

                        // Border 1 is the top border in iText; the LineSeparator draws a
                        // full-width black rule offset 6 points, spanning all ten columns.
                        var EspacoVazioLinha = new PdfPCell(new Paragraph(new Chunk(new iTextSharp.text.pdf.draw.LineSeparator(0.0f, 100.0f, BaseColor.BLACK, Element.ALIGN_CENTER, 6))))
                        {
                            Border = 1,
                            Colspan = 10,
                            FixedHeight = 5
                        };

                        // Each item fills exactly one row: 2 + 5 + 1 data columns plus two
                        // one-column blanks make 10. An empty list yields only the rule and a
                        // total of 0.
                        foreach (var itemDados in dadosRelatorio)
                        {
                            // linha 1
                            var desSCCSSD = new PdfPCell(new Paragraph(itemDados.classeEspecial, fonte10))
                            {
                                Border = 0,
                                Colspan = 2,
                                FixedHeight = 15
                            };

                            var desClasseEspecial = new PdfPCell(new Paragraph(itemDados.desClasseEspecial, fonte10))
                            {
                                Border = 0,
                                Colspan = 5,
                                FixedHeight = 15
                            };

                            // fazSugestao is compared with the char 'S'; any other value,
                            // including a lowercase 's', prints Não.
                            var fazSugestao = new PdfPCell(new Paragraph($"{(itemDados.fazSugestao == 'S' ? "Sim" : "Não")}", fonte10))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15
                            };

                            table.AddCell(desSCCSSD);
                            table.AddCell(desClasseEspecial);
                            table.AddCell(fazSugestao);
                            table.AddCell(EspacoVazio);
                            table.AddCell(EspacoVazio);
                        }

                        table.AddCell(EspacoVazioLinha);

                        var qtdTotal = new PdfPCell(new Paragraph($"Quantidade de Classes Especiais:", fonte12))
                        {
                            Border = 0,
                            Colspan = 5,
                            FixedHeight = 15,
                            HorizontalAlignment = Element.ALIGN_RIGHT
                        };
                        var total = new PdfPCell(new Paragraph($"{dadosRelatorio.Count}", fonte12))
                        {
                            Border = 0,
                            Colspan = 2,
                            FixedHeight = 15,
                            HorizontalAlignment = Element.ALIGN_LEFT
                        };
                        // The summary row is blank, blank, a 5-column label, a 2-column count and
                        // a blank: 1 + 1 + 5 + 2 + 1 = 10.
                        table.AddCell(EspacoVazio);
                        table.AddCell(EspacoVazio);
                        table.AddCell(qtdTotal);
                        table.AddCell(total);
                        table.AddCell(EspacoVazio);

                        document.Add(table);

                        // Close must come before ToArray so the writer flushes the final PDF
                        // structures; ToArray still works on a MemoryStream after it is closed.
                        document.Close();
                        return memoryStream.ToArray();
                    }
                    catch (Exception ex)
                    {
                        // Callers receive a new Exception carrying only the original message.
                        throw new Exception(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the header block, two horizontal rules and the page number as each page ends,
        /// using absolute coordinates on the writer's direct content rather than the document flow.
        /// </summary>
        private class ToyClasseEspecialRelatorioITextEvents : PdfPageEventHelper
        {
            public DadosCabecalho dadosCabecalho;

            PdfContentByte cb;
            PdfTemplate footerTemplate;
            BaseFont bf = null;

            public ToyClasseEspecialRelatorioITextEvents(DadosCabecalho dadosCabecalho)
            {
                this.dadosCabecalho = dadosCabecalho;
            }

            /// <summary>
            /// Runs once when the document opens. Helvetica with CP1252 is a standard PDF font, so
            /// it is not embedded; cb and footerTemplate are kept for every later page.
            /// </summary>
            public override void OnOpenDocument(PdfWriter writer, Document document)
            {
                try
                {
                    bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
                    cb = writer.DirectContent;
                    footerTemplate = cb.CreateTemplate(50, 50);
                }
                catch (DocumentException) { }
                catch (IOException) { }
            }

            /// <summary>
            /// Rebuilds both header tables for each page; the date cell shows DateTime.Now at the
            /// moment each page ends, so pages can differ.
            /// </summary>
            public override void OnEndPage(PdfWriter writer, Document document)
            {
                base.OnEndPage(writer, document);

                PdfPTable tabHeader1 = new PdfPTable(10)
                {
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    TotalWidth = 565,
                    LockedWidth = true
                };
                PdfPTable tabHeader2 = new PdfPTable(10)
                {
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    TotalWidth = 565,
                    LockedWidth = true
                };

                var fonte10 = new Font
                {
                    Size = 8,
                };

                var fonte12 = new Font
                {
                    Size = 10,
                };

                var fonte16 = new Font
                {
                    Size = 14,
                };

                var Linha1 = new PdfPCell(new Paragraph())
                {
                    Border = 0,
                    FixedHeight = 15
                };

                // Row widths in the first table: concessionaria 8 + data 2, razão social 8 + two
                // blanks, then the title across all 10.
                var concessionaria = new PdfPCell(new Paragraph($"{dadosCabecalho.Concessionaria}", fonte12))
                {
                    Border = 0,
                    Rowspan = 1,
                    Colspan = 8,
                };
                var data = new PdfPCell(new Paragraph($"{DateTime.Now}", fonte12))
                {
                    Border = 0,
                    Rowspan = 1,
                    Colspan = 2,
                    HorizontalAlignment = Element.ALIGN_RIGHT,
                };
                tabHeader1.AddCell(concessionaria);
                tabHeader1.AddCell(data);

                var concessionariaCodigo = new PdfPCell(new Paragraph($"{dadosCabecalho.RazaoSocial}", fonte12))
                {
                    Border = 0,
                    Rowspan = 1,
                    Colspan = 8
                };
                tabHeader1.AddCell(concessionariaCodigo);
                tabHeader1.AddCell(Linha1);
                tabHeader1.AddCell(Linha1);

                var tituloRelatorio = new PdfPCell(new Paragraph("Relatório de Classe Especial - CADA0610", fonte16))
                {
                    Border = 0,
                    Rowspan = 1,
                    Colspan = 10,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    VerticalAlignment = Element.ALIGN_CENTER
                };
                tabHeader1.AddCell(tituloRelatorio);

                // On A4, height 842, this rule sits at y 783, one point above the column-heading
                // table written at 782. The second rule at 767 lies 15 points lower, matching the
                // headings' fixed height, and the body starts at 842 - 80 = 762.
                cb.MoveTo(13, document.PageSize.Height - 59);
                cb.LineTo(document.PageSize.Width - 13, document.PageSize.Height - 59);
                cb.Stroke();

                var idClasseEspecial = new PdfPCell(new Paragraph("SCC", fonte10))
                {
                    Border = 0,
                    Rowspan = 1,
                    Colspan = 2,
                    FixedHeight = 15
                };
                var descricao = new PdfPCell(new Paragraph("Descrição", fonte10))
                {
                    Border = 0,
                    Rowspan = 1,
                    Colspan = 5,
                    FixedHeight = 15
                };
                var fazSuggestao = new PdfPCell(new Paragraph("Faz Sugestão", fonte10))
                {
                    Border = 0,
                    Rowspan = 1,
                    Colspan = 1,
                    FixedHeight = 15
                };

                tabHeader2.AddCell(idClasseEspecial);
                tabHeader2.AddCell(descricao);
                tabHeader2.AddCell(fazSuggestao);
                tabHeader2.AddCell(Linha1);
                tabHeader2.AddCell(Linha1);

                cb.MoveTo(13, document.PageSize.Height - 75);
                cb.LineTo(document.PageSize.Width - 13, document.PageSize.Height - 75);
                cb.Stroke();

                // The text starts 50 points left of the right edge and 30 above the bottom. len is
                // its width in Helvetica 8, so footerTemplate is placed right after the last
                // character.
                String text = "Página " + writer.PageNumber.ToString();
                cb.BeginText();
                cb.SetFontAndSize(bf, 8);
                cb.SetTextMatrix(document.PageSize.GetRight(50), document.PageSize.GetBottom(30));
                cb.ShowText(text);
                cb.EndText();
                float len = bf.GetWidthPoint(text, 8);

                cb.AddTemplate(footerTemplate, document.PageSize.GetRight(50) + len, document.PageSize.GetBottom(30));

                // TotalWidth is reset from the page width before writing: 575 for the first table
                // at x 10 and 565 for the second at x 15 on A4. WriteSelectedRows with 0 and -1
                // writes every row, with its top-left at the given point.
                tabHeader1.TotalWidth = document.PageSize.Width - 20;
                tabHeader1.WidthPercentage = 100;
                tabHeader1.WriteSelectedRows(0, -1, 10, document.PageSize.Height - 10, writer.DirectContent);

                tabHeader2.TotalWidth = document.PageSize.Width - 30;
                tabHeader2.WidthPercentage = 100;
                tabHeader2.WriteSelectedRows(0, -1, 15, document.PageSize.Height - 60, writer.DirectContent);
            }
        }
        
        /// <summary>
        /// Carries only the two header strings from CarregaCabecalho to the page event.
        /// </summary>
        private class DadosCabecalho
        {
            public string Concessionaria { get; set; }
            public string RazaoSocial { get; set; }
        }
    }
}
