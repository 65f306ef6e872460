/*
 * Builds two landscape A4 PDF reports and mails each one as an attachment. The mechanic checklist
 * reads the company's active steps and their recorded items for an order. CreatePDF then gathers
 * order, check-in, technician and customer data, writes the header, step columns and signature
 * footer, closes the file and sends it. The consultant checklist takes a prepared
 * DadosChecklistModel and lets Body split its stages across two side-by-side tables over a
 * seven-column signature footer. Both reports store files under a registry-configured photo root.
 * They share the parametrosAssinatura field, which only CreatePDF sets, so the consultant footer's
 * signatures depend on a mechanic report run earlier on the same instance.
 */
using iText.Kernel.Colors;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas;
using iText.Kernel.Pdf.Canvas.Draw;
using iText.Layout;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;
using MelveLin.Mobile.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.Fabrica.Zalvirio;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MimeKit;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using MelveLin.CRM;
using MelveLin.DTO.Models.Fabrica.Hyundai;
using MelveLin.DTO.Models.Fabrica.Zalvirio;
using MelveLin.DTO.Models.Mobile;
using iText.IO.Image;
using MelveLin.DTO.Models.CRM;

namespace MelveLin.Fabrica.Zalvirio.Modulo
{
  public partial class FabricaZalvirioModulo
  {
    /// <summary>
    /// Holds the Empresa, Revenda and NroCheckin used by every signature query in both footers. It
    /// stays null until CreatePDF reads at least one MOB_CHECKIN row, and it keeps its last value
    /// between calls on the same instance.
    /// </summary>
    private ObterAssinaturaCheckinModel parametrosAssinatura;
    /// <summary>
    /// The evidence module is created once per instance and shared by both checklist reports for
    /// their signature lookups.
    /// </summary>
    private readonly MobCheckinEvidenciaModulo mobCheckinEvidenciaModulo = new MobCheckinEvidenciaModulo();
    #region [Checklist Mecanico]
    /// <summary>
    /// Entry point of the mechanic checklist. It loads the active steps with their recorded items
    /// for the order, then hands them to CreatePDF, which writes and mails the file and returns its
    /// path. emails is passed unchanged to the mail step.
    /// </summary>
    public string ObterCheckList(int pEmpresa, int pRevenda, int pNroOS, string emails = "")
    {
      try
      {
        var checklistMecanicoModel = new List<CacChecklistMecPassoModel>();
        checklistMecanicoModel = ObterChecklistPasso(pEmpresa, pRevenda, pNroOS);

        // The checklist steps are read first because CreatePDF takes the footer observation from
        // the first step's first item.
        var pdf = CreatePDF(pEmpresa, pRevenda, pNroOS, checklistMecanicoModel, emails);

        return pdf;
      }
      catch (Exception ex)
      {
        // Only the message survives this rethrow. The caller receives a plain Exception without
        // the original type, inner exception or stack trace. The same pattern repeats in every try
        // block of both reports.
        throw new Exception(ex.Message);
      }
    }

    /// <summary>
    /// Returns the company's active steps, each already filled with its recorded items for this
    /// order. One item query runs per step, so a company with 6 active steps costs 7 queries. No
    /// order by is given, so step columns appear in whatever order the database returns the rows.
    /// </summary>
    private List<CacChecklistMecPassoModel> ObterChecklistPasso(int pEmpresa, int pRevenda, int pNroOS)
    {
      var stringSql = string.Empty;
      var listaChecklistMecPasso = new List<CacChecklistMecPassoModel>();
      try
      {
        stringSql = $@" select EMPRESA, PASSO, DESCRICAO, ATIVO    from MOB_CHECKLIST_MEC_PASSO   where EMPRESA = {pEmpresa.ToString()}
    and ATIVO = 'S'";

        // The DataSet is disposed when the block ends. Only its first table is read, and a table
        // with no rows yields an empty list.
        using (var dsCheckin = Conexao.GetInstance().GetData(stringSql))
        {
          foreach (DataRow row in dsCheckin.Tables[0].Rows)
          {
            var passoModel = new CacChecklistMecPassoModel();
            passoModel.Empresa = row["EMPRESA"].ToString().ToInt();
            passoModel.Passo = row["PASSO"].ToString().ToInt();
            passoModel.Descricao = row["DESCRICAO"].ToString();
            // ATIVO is filtered to 'S' above, so the first char is never taken from an empty
            // string here.
            passoModel.Ativo = row["ATIVO"].ToString()[0];
            // The step number is read again from the same row to select this step's items for the
            // requested order and REVENDA.
            passoModel.Item = ObterChecklistPassoItem(pEmpresa, pRevenda, row["PASSO"].ToString().ToInt(), pNroOS);

            listaChecklistMecPasso.Add(passoModel);
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }

      return listaChecklistMecPasso;
    }

    /// <summary>
    /// Returns the items recorded for one step of one order. A step with nothing recorded for the
    /// order yields an empty list, and its column is then drawn with headers only.
    /// </summary>
    private List<CacChecklistMecItemModel> ObterChecklistPassoItem(int pEmpresa, int pRevenda, int pPasso, int pNroOS)
    {
      var stringSql = string.Empty;
      var listaChecklistMecItem = new List<CacChecklistMecItemModel>();
      try
      {
        // The filter is on MCMO columns, so the left join behaves as an inner join. Only items
        // already recorded for this OS and step are returned.
        stringSql = $@"    select MCMI.EMPRESA,
                                            MCMI.PASSO,
                                            MCMI.ITEM,
                                            MCMI.DESCRICAO,
                                            MCMI.ACAO,
                                            MCMO.OK,
                                            MCMO.OBSERVACAO,
                                            MCMO.VALOR
                                       from MOB_CHECKLIST_MEC_ITEM MCMI
                                  left join MOB_CHECKLIST_MEC_OS MCMO on (MCMO.EMPRESA = MCMI.EMPRESA and
                                                                          MCMO.PASSO = MCMI.PASSO and
                                                                          MCMO.ITEM = MCMI.ITEM)
                                      where MCMO.EMPRESA = {pEmpresa}
                                        and MCMO.REVENDA = {pRevenda}
                                        and MCMO.NRO_OS = {pNroOS}
                                        and MCMO.PASSO = {pPasso}
                                        and MCMI.ATIVO = 'S'";

        // Each row becomes one item, in the order the query returns them, since the query has no
        // order by.
        using (var dsCheckinItem = Conexao.GetInstance().GetData(stringSql))
        {
          foreach (DataRow row in dsCheckinItem.Tables[0].Rows)
          {
            var itemModel = new CacChecklistMecItemModel();
            itemModel.Empresa = row["EMPRESA"].ToString().ToInt();
            itemModel.Passo = row["PASSO"].ToString().ToInt();
            itemModel.Item = row["ITEM"].ToString().ToInt();
            itemModel.Descricao = row["DESCRICAO"].ToString();
            itemModel.Acao = row["ACAO"].ToString();
            // The char kept here is what CreateBodyPassos compares with 'S', 'N' and 'A' to place
            // the X mark.
            itemModel.OK = row["OK"].ToString().ToChar();
            itemModel.Observacao = row["OBSERVACAO"].ToString();
            // VALOR stays as text. Whether it is empty decides which row layout CreateBodyPassos
            // uses for this item.
            itemModel.Valor = row["VALOR"].ToString();

            listaChecklistMecItem.Add(itemModel);
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }

      return listaChecklistMecItem;
    }

    /// <summary>
    /// Collects header and footer values through separate queries, writes the PDF in the check-in
    /// folder, then mails it and returns its path. Values that are not found keep their starting
    /// defaults: zero numbers, empty names and the current time for the check-in date. The steps
    /// list must hold at least one entry, because its first step is read for the observation.
    /// </summary>
    private string CreatePDF(int pEmpresa, int pRevenda, int pNroOS, List<CacChecklistMecPassoModel> model, string emails = "")
    {
      var stringSql = string.Empty;
      var pathChecklistMecanico = string.Empty;
      var pathRoot = string.Empty;
      var pathPasso = string.Empty;
      int nrocheck = 0;
      int kilometragem = 0;
      int nroCheckin = 0;
      int vendedor = 0;
      int cliente = 0;
      int contato = 0;
      // When no check-in row is found, this keeps the time the method started. That time is then
      // printed in the body and footer and used in the e-mail text.
      DateTime dtaCheckin = DateTime.Now;
      string vendedorNome = string.Empty;
      string clienteNome = string.Empty;
      // Declared outside the try so that the catch can close a half-written document.
      PdfDocument pdfDoc = null;

      try
      {
        // The registry value is tried through the helper first. If that returns null, the value is
        // read directly from the 32-bit registry view, and C:\Temp\ is the default when the key or
        // value is absent.
        pathRoot = CNPUtils.ObterValorRegedit("RaizFotos");
        if (pathRoot == null)
        {
          // The explicit String cast means a registry value of another type throws here, and the
          // exception ends in the catch below.
          pathRoot = (String)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Beltaro\WebServiceMelveLin\", "RaizFotos", @"C:\Temp\");
        }

        // Reads the order's contact and check-in number. If the order does not exist, both stay 0,
        // so the check-in is then searched by contact 0.
        stringSql = " select CONTATO, NRO_CHECKIN " +
                 "  from OFI_ORDEM_SERVICO " +
                 "  where EMPRESA = " + pEmpresa.ToString() +
                 "   and REVENDA = " + pRevenda.ToString() +
                 "   and NRO_OS  = " + pNroOS.ToString();

        using (var dsOrdemServico = Conexao.GetInstance().GetData(stringSql))
        {
          foreach (DataRow row in dsOrdemServico.Tables[0].Rows)
          {
            // With several order rows, the last one read wins. With none, both values stay 0.
            contato = row["CONTATO"].ToString().ToInt();
            nrocheck = row["NRO_CHECKIN"].ToString().ToInt();
          }
        }

        // When the OS carries a check-in number, the check-in is read by that number. Otherwise it
        // is matched by contact, and with several matches the last row read wins.
        if (nrocheck > 0)
        {
          stringSql = " select NRO_CHECKIN, DTA_CHECKIN, OBSERVACAO, KILOMETRAGEM, VENDEDOR, CLIENTE from MOB_CHECKIN " +
              "  where EMPRESA = " + pEmpresa.ToString() +
              "   and REVENDA = " + pRevenda.ToString() +
              "   and NRO_CHECKIN = " + nrocheck.ToString();
        }
        else
        {
          stringSql = " select NRO_CHECKIN, DTA_CHECKIN, OBSERVACAO, KILOMETRAGEM, VENDEDOR, CLIENTE from MOB_CHECKIN " +
                    "  where EMPRESA = " + pEmpresa.ToString() +
                    "   and REVENDA = " + pRevenda.ToString() +
                    "   and CONTATO = " + contato.ToString();
        }

        // Every column read here feeds a later step: KILOMETRAGEM and DTA_CHECKIN go to the body,
        // VENDEDOR to the technician fallback, and CLIENTE to the customer name lookup.
        using (var dsCheckin = Conexao.GetInstance().GetData(stringSql))
        {
          foreach (DataRow row in dsCheckin.Tables[0].Rows)
          {
            // nroCheckin names both the folder and the file, and it is passed to the header for
            // the PERIODICO lookup.
            nroCheckin = row["NRO_CHECKIN"].ToString().ToInt();
            dtaCheckin = row["DTA_CHECKIN"].ToString().ToDateTime();
            kilometragem = row["KILOMETRAGEM"].ToString().ToInt();
            vendedor = row["VENDEDOR"].ToString().ToInt();
            cliente = row["CLIENTE"].ToString().ToInt();
            // This is the only place the signature parameters are set. Later footer code on this
            // instance reads them. With several check-in rows, the last row wins.
            parametrosAssinatura = new ObterAssinaturaCheckinModel() { Empresa = pEmpresa, Revenda = pRevenda, NroCheckin = nroCheckin };
          }
        }

        // Reset to empty so that the fallback test below depends only on the result of the
        // mechanic query.
        vendedorNome = "";
        // Takes the mechanic of service entry 1 on the order, joined on EMPRESA, REVENDA and
        // MECANICO.
        stringSql = "  select OM.NOME " +
                    "     from OFI_SERVICO_OS OSO " +
                    "    inner join OFI_MECANICO OM on (OM.EMPRESA = OSO.EMPRESA and " +
                    "                                  OM.REVENDA = OSO.REVENDA and " +
                    "                                  OM.MECANICO = OSO.MECANICO) " +
                    "    where OSO.EMPRESA = " + pEmpresa.ToString() +
                    "     and OSO.REVENDA = " + pRevenda.ToString() +
                    "     and OSO.NRO_OS =  " + pNroOS.ToString() +
                    "     and OSO.NRO_LANCAMENTO = 1";

        // With several rows, the name from the last row read is kept.
        using (var dsVendedor = Conexao.GetInstance().GetData(stringSql))
        {
          foreach (DataRow row in dsVendedor.Tables[0].Rows)
          {
            vendedorNome = row["NOME"].ToString();
          }
        }

        // The technician name comes from the mechanic on the OS's first service entry
        // (NRO_LANCAMENTO = 1). The check-in's salesperson is used only when no such mechanic
        // exists.
        if (string.IsNullOrEmpty(vendedorNome))
        {
          // vendedor is still 0 when no check-in row was read. This lookup then asks for
          // salesperson 0 and leaves the name empty unless such a row exists.
          stringSql = " select NOME from FAT_VENDEDOR " +
                      "  where EMPRESA  = " + pEmpresa.ToString() +
                      "   and REVENDA  = " + pRevenda.ToString() +
                      "   and VENDEDOR = " + vendedor.ToString();

          using (var dsVendedor = Conexao.GetInstance().GetData(stringSql))
          {
            foreach (DataRow row in dsVendedor.Tables[0].Rows)
            {
              vendedorNome = row["NOME"].ToString();
            }
          }
        }

        var observacao = "";
        // model[0] throws when no active step exists. Only the first step's first item supplies
        // the observation printed in the footer.
        if (model[0].Item.Count > 0)
        {
          observacao = model[0].Item[0].Observacao;
        }

        // Matches on CLIENTE alone, with no company filter. A cliente of 0, left when no check-in
        // row was read, leaves the name empty unless a customer 0 exists.
        stringSql = " select NOME from FAT_CLIENTE " +
                    "  where CLIENTE  = " + cliente.ToString();

        using (var dsCliente = Conexao.GetInstance().GetData(stringSql))
        {
          foreach (DataRow row in dsCliente.Tables[0].Rows)
          {
            clienteNome = row["NOME"].ToString();
          }
        }

        // Files are grouped per check-in number under RaizFotos\CHECKINS. When no check-in row was
        // found, nroCheckin stays 0 and folder "0" is used.
        pathPasso = pathRoot + @"\CHECKINS\" + nroCheckin.ToString();
        // Directory.CreateDirectory builds every missing level, including CHECKINS itself, and
        // does nothing when the folder already exists. The Exists check only skips that call.
        if (!Directory.Exists(pathPasso))
        {
          Directory.CreateDirectory(pathPasso);
        }

        // Example: a root R and check-in 4521 give R\CHECKINS\4521\4521 - ChecklistMecanico.pdf.
        pathChecklistMecanico = pathPasso + "\\" + nroCheckin.ToString() + " - ChecklistMecanico.pdf";

        // PdfWriter creates or overwrites the file, so a second run for the same check-in replaces
        // the earlier checklist.
        pdfDoc = new PdfDocument(new PdfWriter(pathChecklistMecanico));
        // Rotate swaps width and height, which gives a landscape A4 page for the side-by-side step
        // columns.
        PageSize pagesize = PageSize.A4.Rotate();

        // The landscape page is added before Document wraps pdfDoc, so the layout starts on that
        // page.
        PdfCanvas pdfCanvas3 = new PdfCanvas(pdfDoc.AddNewPage(pagesize));
        Document document = new Document(pdfDoc);
        // Margins are in points, in the order top, right, bottom, left.
        document.SetMargins(10, 15, 10, 15);

        // Header, body and footer are appended in this order and laid out top to bottom, so
        // swapping the calls swaps their places on the page. document is passed by ref, but none
        // of these methods assigns a new Document to it.
        CreateHeadPdf(pEmpresa, pRevenda, pNroOS, nroCheckin, ref document);
        CreateBodyPassos(vendedorNome, pNroOS, kilometragem, dtaCheckin, model, ref document);
        // observacao goes into the parameter named DataEntredaMecanico. There it fills the value
        // cell above the caption for the technician's entry date.
        CreateRodapePasso(clienteNome, dtaCheckin, ref document, observacao);

        // The document is closed before e-mailing so that the attached file on disk is complete.
        pdfDoc.Close();

        // The scalar subquery returns the NOME_FANTASIA of the order's REVENDA on every row. The
        // left joins keep the row even when there is no attendance, vehicle file or model, and
        // those columns are then null.
        stringSql = $@" select VM.DES_MODELO,
                                       OFS.PLACA,
                                       (select GR.NOME_FANTASIA
                                          from GER_REVENDA GR
                                         where GR.EMPRESA = {pEmpresa}
                                           and GR.REVENDA = {pRevenda}) NOME_FANTASIA
                                  from OFI_ORDEM_SERVICO OS
                                  left join OFI_ATENDIMENTO OAT on (OAT.EMPRESA = OS.EMPRESA and
                                                                   OAT.REVENDA = OS.REVENDA and
                                                                   OAT.CONTATO = OS.CONTATO)
                                  left join OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = OAT.CHASSI)
                                  left join VEI_MODELO VM on (VM.EMPRESA = OAT.EMPRESA and
                                                             VM.MODELO = OFS.MODELO)
                                 where OS.EMPRESA = {pEmpresa}
                                   and OS.REVENDA = {pRevenda}
                                   and OS.NRO_OS = {pNroOS}";

        var dsOS = Conexao.GetInstance().GetData(stringSql);
        // Rows[0] throws when the OS does not exist. By this point the PDF has already been
        // written, so the file stays on disk without an e-mail.
        var rowOS = dsOS.Tables[0].Rows[0];
        // Null columns from the left joins become empty strings through ToString, so a missing
        // vehicle gives an empty model and plate in the mail text.
        string nomeRevenda = rowOS["NOME_FANTASIA"].ToString();
        string modelo = rowOS["DES_MODELO"].ToString();
        string placa = rowOS["PLACA"].ToString();

        // The e-mail is sent only after the PDF is written and closed. A failure in sending
        // reaches the caller even though the file exists.
        new GerRevendaModulo().EnviaEmail(
            pEmpresa,
            pRevenda,
            emails,
            "Checklist do Mecânico - Ordem de Serviço: " + pNroOS.ToString(),
            CNPUtils.MontaHtml(clienteNome, dtaCheckin.ToString("dd/MM/yyyy"), dtaCheckin.ToString("HH:mm"), nomeRevenda, modelo + " - Placa: " + placa, vendedorNome, 0), pathChecklistMecanico, true);

        return pathChecklistMecanico;
      }
      catch (Exception ex)
      {
        // Closing on failure releases the file handle, so a retry can overwrite the same path.
        if (pdfDoc != null)
          pdfDoc.Close();

        throw new Exception(ex.Message);
      }
    }

    /// <summary>
    /// Adds two tables to the page. The first is a title row with the logo on the right. The second
    /// is a blue band whose mileage cells highlight the PERIODICO stored on this check-in.
    /// </summary>
    private void CreateHeadPdf(int pEmpresa, int pRevenda, int pNroOS, int pNrocheckin, ref Document document)
    {
      // headDeviceRgbFont is white text, headDeviceRgbFontRoyallBlue is black for the highlighted
      // mileage, and backgroundColor is the band colour also used in the body.
      DeviceRgb headDeviceRgbFont = WebColors.GetRGBColor("#ffffff");
      DeviceRgb headDeviceRgbFontRoyallBlue = WebColors.GetRGBColor("#000000");
      DeviceRgb backgroundColor = WebColors.GetRGBColor("#34577b");
      var periodico = 0;

      // With the fixed-layout flag the widths are set up front. Two columns: the title, and the
      // franchise logo on the right.
      Table tableHead = new Table(2, true);

      // A check-in number of 0, left when CreatePDF found no check-in, matches no row. periodico
      // then stays 0 and no mileage is highlighted.
      string delim = " select PERIODICO " +
                "    from MOB_CHECKIN " +
                "   where EMPRESA = " + pEmpresa.ToString() +
                "    and REVENDA = " + pRevenda.ToString() +
                "    and NRO_CHECKIN = " + pNrocheckin.ToString();
      // With several rows, the last non-empty PERIODICO read stays in effect.
      using (var dsAgendada = Conexao.GetInstance().GetData(delim))
      {
        foreach (DataRow row in dsAgendada.Tables[0].Rows)
        {
          // An empty PERIODICO leaves periodico at 0, so no mileage column is highlighted.
          if (!string.IsNullOrEmpty(row["PERIODICO"].ToString()))
          {
            // ToInt is applied only to non-empty text. Its result is compared with the column
            // index 1 to 10 in the loop below.
            periodico = row["PERIODICO"].ToString().ToInt();
          }
        }
      }

      // The title cell takes one of the two columns and has 10 points of padding at the top.
      Cell htitulo = new Cell(1, 1)
       .Add(new Paragraph("Zalvirio Service Number 1"))
       .SetBackgroundColor(backgroundColor)
       .SetFontColor(headDeviceRgbFont)
       .SetFontSize(14)
       .SetPaddingTop(10)
       .SetTextAlignment(TextAlignment.LEFT)
       .SetBorder(Border.NO_BORDER);
      tableHead.AddCell(htitulo);

      Cell image = new Cell(1, 1)
                       .Add(ObterImagemFranchise())
                       .SetVerticalAlignment(VerticalAlignment.BOTTOM)
                       .SetBorder(Border.NO_BORDER);
      tableHead.AddCell(image);

      document.Add(tableHead);


      // 23 columns: the 6-wide title, the 6-wide period cell, the ten mileage cells and the "KM"
      // cell add up to 6 + 6 + 10 + 1.
      Table table6Passos = new Table(23, true);
      Cell htitulo6Passos = new Cell(1, 6)
       .Add(new Paragraph("  6 Passos de Manutenção"))
       .SetBackgroundColor(backgroundColor)
       .SetFontColor(headDeviceRgbFont)
       .SetFontSize(10)
       .SetTextAlignment(TextAlignment.LEFT)
       .SetBorder(Border.NO_BORDER);
      table6Passos.AddCell(htitulo6Passos);

      // An empty six-column spacer that keeps the mileage cells toward the right of the band.
      Cell periodo = new Cell(1, 6)
       .Add(new Paragraph(""))
       .SetBackgroundColor(backgroundColor)
       .SetFontColor(headDeviceRgbFont)
       .SetFontSize(8)
       .SetBold()
       .SetTextAlignment(TextAlignment.RIGHT)
       .SetBorder(Border.NO_BORDER);
      table6Passos.AddCell(periodo);


      // Ten mileage columns from "10.000" to "100.000", built by appending "0.000" to i. The
      // column whose index equals PERIODICO (1 to 10) is drawn bold and in black. A PERIODICO of 0
      // or outside 1 to 10 highlights none.
      for (int i = 1; i < 11; i++)
      {
        Cell km = new Cell(1, 1)
       .Add(new Paragraph(i.ToString() + "0.000"))
       .SetBackgroundColor(backgroundColor)
       .SetFontColor(headDeviceRgbFont)
       .SetFontSize(8)
       .SetTextAlignment(TextAlignment.RIGHT)
       .SetBorder(Border.NO_BORDER);
        // Example: a PERIODICO of 4 makes the "40.000" cell bold and black, while the other nine
        // cells stay white.
        if (i == periodico)
        {
          km.SetBold();
          km.SetFontColor(headDeviceRgbFontRoyallBlue);
        }
        table6Passos.AddCell(km);

      }


      Cell kmTitulo = new Cell(1, 1)
       .Add(new Paragraph("KM"))
       .SetBackgroundColor(backgroundColor)
       .SetFontColor(headDeviceRgbFont)
       .SetFontSize(8)
       .SetTextAlignment(TextAlignment.LEFT)
       .SetBorder(Border.NO_BORDER);
      table6Passos.AddCell(kmTitulo);

      document.Add(table6Passos);
    }

    /// <summary>
    /// Writes a five-column information strip, then one outer table with a column per step. Each
    /// column holds a nested six-column table with the step title, its picture, a header row and
    /// one row per recorded item. CreatePDF reads model[0] before calling this, so the outer table
    /// always has at least one column.
    /// </summary>
    private void CreateBodyPassos(string pNomeVendedor, int pNroOS, int pKilometragem, DateTime pDataCheckin, List<CacChecklistMecPassoModel> model, ref Document document)
    {
      DeviceRgb backgroundColor = WebColors.GetRGBColor("#34577b");
      DeviceRgb headDeviceRgbFont = WebColors.GetRGBColor("#ffffff");

      // Three font sizes are used: 8 for the information strip, 5.6 for the step tables, and 4.3
      // for the legend lines of steps 5 and 6.
      int widthFontSize = 8;
      float widthFontSizeMin = 5.6f;
      float widthFontSizeHelper = 4.3f;

      // Five fixed columns: the technician cell spans two, and mileage, order number and date take
      // one each.
      Table headTable = new Table(5, true);


      // The technician name is vendedorNome from CreatePDF. It is the mechanic of service entry 1,
      // or the check-in's salesperson when that mechanic is missing.
      Cell header1 = new Cell(1, 2)
       .Add(new Paragraph("Técnico: " + pNomeVendedor))
       .SetBackgroundColor(backgroundColor)
       .SetFontColor(headDeviceRgbFont)
       .SetFontSize(widthFontSize)
       .SetTextAlignment(TextAlignment.LEFT)
       .SetBorder(Border.NO_BORDER);
      headTable.AddCell(header1);

      // The number is zero-padded to six digits with a group separator. For example, 12345 becomes
      // "012,345" under a culture whose group separator is a comma; the separator follows the
      // current culture.
      Cell header2 = new Cell(1, 1)
       .Add(new Paragraph("Quilometragem: " + pKilometragem.ToString("000,000") + " KM"))
       .SetBackgroundColor(backgroundColor)
       .SetFontColor(headDeviceRgbFont)
       .SetFontSize(widthFontSize)
       .SetTextAlignment(TextAlignment.LEFT)
       .SetBorder(Border.NO_BORDER);
      headTable.AddCell(header2);

      Cell header3 = new Cell(1, 1)
       .Add(new Paragraph("nº OS: " + pNroOS.ToString()))
       .SetBackgroundColor(backgroundColor)
       .SetFontColor(headDeviceRgbFont)
       .SetFontSize(widthFontSize)
       .SetTextAlignment(TextAlignment.LEFT)
       .SetBorder(Border.NO_BORDER);
      headTable.AddCell(header3);

      // ToString without a format follows the current culture, so the date and time layout depends
      // on the server's settings.
      Cell header4 = new Cell(1, 1)
       .Add(new Paragraph("Data: " + pDataCheckin.ToString()))
       .SetBackgroundColor(backgroundColor)
       .SetFontColor(headDeviceRgbFont)
       .SetFontSize(widthFontSize)
       .SetTextAlignment(TextAlignment.LEFT)
       .SetBorder(Border.NO_BORDER);
      headTable.AddCell(header4);

      // The information strip is added before the step table, so it sits between the mileage band
      // and the steps.
      document.Add(headTable);


      /*******************BODY   *****************************/

      Table passoTable = new Table(model.Count);
      /*****************PASSOS TABLE*******************/
      foreach (var itemPasso in model)
      {
        // Six columns per step: number, action, component and the OK/NOK/N/A trio. A row with
        // Valor replaces the trio with one cell spanning 3, so each row still fills 6 columns.
        Table tableTmp = new Table(6);
        // The step description spans all six columns as the title of the step column.
        Cell celTitle = new Cell(1, 6)
                   .Add(new Paragraph(itemPasso.Descricao))
                   .SetBackgroundColor(backgroundColor)
                   .SetFontColor(headDeviceRgbFont)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetFontSize((float)widthFontSizeMin)
                   .SetBorder(Border.NO_BORDER);
        tableTmp.AddCell(celTitle);

        // The step picture also spans the six columns. ObterImagemPasso gives it the same size for
        // every step.
        Cell cellPasso = new Cell(1, 6)
                   .Add(ObterImagemPasso(itemPasso.Passo))
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetBorder(Border.NO_BORDER);
        tableTmp.AddCell(cellPasso);


        /******************HEAD DE OS ITENS DO PASSO ***********************/

        Cell cellItemNumero = new Cell(1, 1)
                   .Add(new Paragraph("nº"))
                   .SetBackgroundColor(backgroundColor)
                   .SetFontColor(headDeviceRgbFont)
                   .SetFontSize(widthFontSizeMin)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetBorder(Border.NO_BORDER);
        // The six header cells follow the same order in which each item row fills its columns:
        // number, action, component, then OK, NOK and N/A.
        tableTmp.AddCell(cellItemNumero);

        Cell cellAcao = new Cell(1, 1)
                   .Add(new Paragraph("ação"))
                   .SetBackgroundColor(backgroundColor)
                   .SetFontColor(headDeviceRgbFont)
                   .SetFontSize(widthFontSizeMin)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetBorder(Border.NO_BORDER);
        tableTmp.AddCell(cellAcao);

        Cell cellComponente = new Cell(1, 1)
                   .Add(new Paragraph("Componente"))
                   .SetBackgroundColor(backgroundColor)
                   .SetFontColor(headDeviceRgbFont)
                   .SetFontSize(widthFontSizeMin)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetBorder(Border.NO_BORDER);
        tableTmp.AddCell(cellComponente);

        Cell cellOK = new Cell(1, 1)
                   .Add(new Paragraph("OK"))
                   .SetBackgroundColor(backgroundColor)
                   .SetFontColor(headDeviceRgbFont)
                   .SetFontSize(widthFontSizeMin)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetBorder(Border.NO_BORDER);
        tableTmp.AddCell(cellOK);
        Cell cellNOK = new Cell(1, 1)
                   .Add(new Paragraph("NOK"))
                   .SetBackgroundColor(backgroundColor)
                   .SetFontColor(headDeviceRgbFont)
                   .SetFontSize(widthFontSizeMin)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetBorder(Border.NO_BORDER);
        tableTmp.AddCell(cellNOK);
        Cell cellNA = new Cell(1, 1)
                   .Add(new Paragraph("N/A"))
                   .SetBackgroundColor(backgroundColor)
                   .SetFontColor(headDeviceRgbFont)
                   .SetFontSize(widthFontSizeMin)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetBorder(Border.NO_BORDER);
        tableTmp.AddCell(cellNA);

        foreach (var itemBodyPasso in itemPasso.Item)
        {
          // Each item fills one row of six columns, starting with its number, action and
          // component.
          Cell cellItemNumeroIntern = new Cell(1, 1)
                   .Add(new Paragraph(itemBodyPasso.Item.ToString()))
                   .SetFontSize(widthFontSizeMin)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetBorder(Border.NO_BORDER);
          tableTmp.AddCell(cellItemNumeroIntern);

          Cell cellAcaoIntern = new Cell(1, 1)
                   .Add(new Paragraph(itemBodyPasso.Acao))
                   .SetFontSize(widthFontSizeMin)
                   .SetTextAlignment(TextAlignment.CENTER)
                   .SetBorder(Border.NO_BORDER);
          tableTmp.AddCell(cellAcaoIntern);

          Cell cellComponenteIntern = new Cell(1, 1)
                   .Add(new Paragraph(itemBodyPasso.Descricao))
                   .SetFontSize(widthFontSizeMin)
                   .SetTextAlignment(TextAlignment.LEFT)
                   .SetBorder(Border.NO_BORDER);
          tableTmp.AddCell(cellComponenteIntern);

          // An empty VALOR selects the three-mark layout. Any text, even a single space, selects
          // the value cell instead.
          if (string.IsNullOrEmpty(itemBodyPasso.Valor))
          {
            // OK holds 'S', 'N' or 'A', which mark OK, NOK and N/A respectively. Any other char,
            // including an empty one from the left join, leaves all three blank.
            Cell cellOKIntern = new Cell(1, 1)
                       .Add(new Paragraph(itemBodyPasso.OK == 'S' ? "X" : " "))
                       .SetFontSize(widthFontSizeMin)
                       .SetTextAlignment(TextAlignment.CENTER)
                       .SetBorder(Border.NO_BORDER);
            tableTmp.AddCell(cellOKIntern);
            Cell cellNOKIntern = new Cell(1, 1)
                       .Add(new Paragraph(itemBodyPasso.OK == 'N' ? "X" : " "))
                       .SetFontSize(widthFontSizeMin)
                       .SetTextAlignment(TextAlignment.CENTER)
                       .SetBorder(Border.NO_BORDER);
            tableTmp.AddCell(cellNOKIntern);
            Cell cellNAIntern = new Cell(1, 1)
                       .Add(new Paragraph(itemBodyPasso.OK == 'A' ? "X" : " "))
                       .SetFontSize(widthFontSizeMin)
                       .SetTextAlignment(TextAlignment.CENTER)
                       .SetBorder(Border.NO_BORDER);
            tableTmp.AddCell(cellNAIntern);
          }
          else
          {
            // Spanning three columns keeps the row six cells wide: 1 + 1 + 1 + 3.
            Cell cellValor = new Cell(1, 3)
                       .Add(new Paragraph(itemBodyPasso.Valor))
                       .SetFontSize(widthFontSizeMin)
                       .SetTextAlignment(TextAlignment.CENTER)
                       .SetBorder(Border.NO_BORDER);
            tableTmp.AddCell(cellValor);
          }
        }


        // Steps 5 and 6 get empty full-width rows, 53 and 20 of them, before their legend text.
        // This pushes the legends lower in those step columns. Changing the counts moves the
        // legends and can change the page height.
        if (itemPasso.Passo == 5)
        {

          for (int i = 0; i < 53; i++)
          {

            Cell cellInfoBody51 = new Cell(1, 6)
                       .Add(new Paragraph(""))
                       .SetFontSize(widthFontSizeMin)
                       .SetTextAlignment(TextAlignment.LEFT)
                       .SetBorder(Border.NO_BORDER);
            tableTmp.AddCell(cellInfoBody51);
          }

          // The legend lines use the 4.3 size and span all six columns of the step table.
          Cell cellInfoBody4 = new Cell(1, 6)
                     .Add(new Paragraph("Tempo padrão:    30.000 = 0,9        60.000 = 1,2    90.000 = 0,9"))
                     .SetFontSize(widthFontSizeHelper)
                     .SetTextAlignment(TextAlignment.LEFT)
                     .SetBorder(Border.NO_BORDER);
          tableTmp.AddCell(cellInfoBody4);

          Cell cellInfoBody5 = new Cell(1, 6)
                     .Add(new Paragraph("10.000 = 0,7        40.000 = 1,1        70.000 = 0,8    100.000 = 1,1"))
                     .SetFontSize(widthFontSizeHelper)
                     .SetTextAlignment(TextAlignment.LEFT)
                     .SetBorder(Border.NO_BORDER);
          tableTmp.AddCell(cellInfoBody5);

          Cell cellInfoBody6 = new Cell(1, 6)
                     .Add(new Paragraph("20.000 = 0,7        50.000 = 0,8        80.000 = 1,1"))
                     .SetFontSize(widthFontSizeHelper)
                     .SetTextAlignment(TextAlignment.LEFT)
                     .SetBorderBottom(new iText.Layout.Borders.SolidBorder(0.5f))
                     .SetBorder(Border.NO_BORDER);
          tableTmp.AddCell(cellInfoBody6);

          Cell cellInfoBody7 = new Cell(1, 6)
                     .Add(new Paragraph("*1: Ajuste se houver ruído excessivo ou vibração do motor (para verificação e ajuste o motor deve estar frio)."))
                     .SetFontSize(widthFontSizeHelper)
                     .SetTextAlignment(TextAlignment.LEFT)
                     .SetBorder(Border.NO_BORDER);
          tableTmp.AddCell(cellInfoBody7);

          Cell cellInfoBody8 = new Cell(1, 6)
                     .Add(new Paragraph("*2: Primeira substituição com 100.000 Km e as demais a cada 40.000 Km ou 24 meses."))
                     .SetFontSize(widthFontSizeHelper)
                     .SetTextAlignment(TextAlignment.LEFT)
                     .SetBorder(Border.NO_BORDER);
          tableTmp.AddCell(cellInfoBody8);

          Cell cellInfoBody9 = new Cell(1, 6)
                     .Add(new Paragraph("*3: Substitua o óleo da transmissão manual sempre que o veículo passar por áreas inundadas."))
                     .SetFontSize(widthFontSizeHelper)
                     .SetTextAlignment(TextAlignment.LEFT)
                     .SetBorder(Border.NO_BORDER);
          tableTmp.AddCell(cellInfoBody9);
        }

        if (itemPasso.Passo == 6)
        {
          // These twenty empty rows use the 4.3 size, while the spacer rows of step 5 use 5.6.
          for (int i = 0; i < 20; i++)
          {

            Cell cellInfoBody61 = new Cell(1, 6)
                       .Add(new Paragraph(""))
                       .SetFontSize(widthFontSizeHelper)
                       .SetTextAlignment(TextAlignment.LEFT)
                       .SetBorder(Border.NO_BORDER);
            tableTmp.AddCell(cellInfoBody61);
          }

          Cell cellInfoBody10 = new Cell(1, 6)
                     .Add(new Paragraph("I - Inspecionar / Ajustar"))
                     .SetFontSize(widthFontSizeHelper)
                     .SetTextAlignment(TextAlignment.LEFT)
                     .SetBorder(Border.NO_BORDER);
          tableTmp.AddCell(cellInfoBody10);

          Cell cellInfoBody12 = new Cell(1, 6)
                     .Add(new Paragraph("R - Remover"))
                     .SetFontSize(widthFontSizeHelper)
                     .SetTextAlignment(TextAlignment.LEFT)
                     .SetBorder(Border.NO_BORDER);
          tableTmp.AddCell(cellInfoBody12);

          Cell cellInfoBody13 = new Cell(1, 6)
                     .Add(new Paragraph("S - Substituir / Trocar"))
                     .SetFontSize(widthFontSizeHelper)
                     .SetTextAlignment(TextAlignment.LEFT)
                     .SetBorder(Border.NO_BORDER);
          tableTmp.AddCell(cellInfoBody13);

          Cell cellInfoBody14 = new Cell(1, 6)
                     .Add(new Paragraph("C - Completar"))
                     .SetFontSize(widthFontSizeHelper)
                     .SetTextAlignment(TextAlignment.LEFT)
                     .SetBorder(Border.NO_BORDER);
          tableTmp.AddCell(cellInfoBody14);

          Cell cellInfoBody15 = new Cell(1, 6)
                     .Add(new Paragraph("A - Apertar no torque especificado no Manual de Reparações"))
                     .SetFontSize(widthFontSizeHelper)
                     .SetTextAlignment(TextAlignment.LEFT)
                     .SetBorder(Border.NO_BORDER);
          tableTmp.AddCell(cellInfoBody15);

          Cell cellInfoBody16 = new Cell(1, 6)
                     .Add(new Paragraph("P - Preparação"))
                     .SetFontSize(widthFontSizeHelper)
                     .SetTextAlignment(TextAlignment.LEFT)
                     .SetBorder(Border.NO_BORDER);
          tableTmp.AddCell(cellInfoBody16);
        }

        // Wrapping each step table in a single cell places the steps side by side in passoTable.
        var cel = new Cell().Add(tableTmp);

        passoTable.AddCell(cel);
      }

      // Each step adds one cell, so the step row is full and this cell starts a new row, spanning
      // 3 rows and 6 columns. It prints only the label. The observation text itself goes in the
      // footer.
      Cell cellFooter = new Cell(3, 6)
                   .Add(new Paragraph("Observação:"))
                   .SetFontSize(widthFontSizeMin)
                   .SetTextAlignment(TextAlignment.LEFT)
                   .SetBorder(Border.NO_BORDER);
      passoTable.AddCell(cellFooter);

      document.Add(passoTable);
    }

    /// <summary>
    /// Adds a declaration line and a five-column signature block. The block has a value row with
    /// the customer name, customer signature, observation, technician signature and date, above a
    /// row of captions.
    /// </summary>
    private void CreateRodapePasso(string pNomeCliente, DateTime pDataCheckList, ref Document document, string DataEntredaMecanico)
    {
      document.Add(new Paragraph("Declaro que foi realizado a entrega técnica e recebi instruções sobre o veículo")
                                        .SetFontSize(6f)
                                        .SetTextAlignment(TextAlignment.CENTER));

      Table htable = new Table(5, true);

      // pNomeCliente is empty when no customer was found, which leaves this cell blank.
      Cell room1 = new Cell(1, 1)
       .Add(new Paragraph(pNomeCliente))
       .SetFontSize(6f)
       .SetTextAlignment(TextAlignment.CENTER)
       .SetVerticalAlignment(VerticalAlignment.BOTTOM)
       .SetBorder(Border.NO_BORDER);
      htable.AddCell(room1);


      // parametrosAssinatura is the field that CreatePDF fills from the last MOB_CHECKIN row it
      // read. It must run before this footer is built, or the lookup gets whatever the field held
      // before. Any failure in the lookup ends up as a null from ObterImagemAssinatura.
      AssinaturaModel cliente = ObterImagemAssinatura(mobCheckinEvidenciaModulo.ObterAssinaturaClienteSeisPassosRetirada(parametrosAssinatura));
      Cell room1b;
      // Both branches add exactly one cell, so the value row keeps five columns whether or not a
      // signature exists.
      if (cliente != null)
      {
        room1b = new Cell(1, 1)
         .Add(cliente.Assinatura)
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room1b);
      }
      else
      {
        room1b = new Cell(1, 1)
         .Add(new Paragraph(""))
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room1b);
      }

      // Both branches add one cell. The caption below uses the same test, so an empty observation
      // also leaves its caption blank.
      if (string.IsNullOrEmpty(DataEntredaMecanico))
      {
        Cell room2 = new Cell(1, 1)
         .Add(new Paragraph(""))
         .SetFontSize(6f)
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room2);
      }
      else
      {
        Cell room2 = new Cell(1, 1)
         .Add(new Paragraph(DataEntredaMecanico))
         .SetFontSize(6f)
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room2);
      }

      // A second lookup with the same parameters, for the technician's signature in the fourth
      // column.
      AssinaturaModel Mecanico = ObterImagemAssinatura(mobCheckinEvidenciaModulo.ObterAssinaturaSeisPassos(parametrosAssinatura));
      Cell room4;
      if (Mecanico != null)
      {
        room4 = new Cell(1, 1)
         .Add(Mecanico.Assinatura)
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room4);
      }
      else
      {
        room4 = new Cell(1, 1)
         .Add(new Paragraph(""))
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room4);

      }

      // Printed with culture-dependent ToString, the same as the date cell in the body.
      Cell room5 = new Cell(1, 1)
       .Add(new Paragraph(pDataCheckList.ToString()))
       .SetFontSize(6f)
       .SetTextAlignment(TextAlignment.CENTER)
       .SetVerticalAlignment(VerticalAlignment.BOTTOM)
       .SetBorder(Border.NO_BORDER);
      htable.AddCell(room5);


      // Captions draw only a 1-point top border, which serves as the signature line above each
      // label.
      Cell room6 = new Cell(1, 1)
       .Add(new Paragraph("Nome do Cliente"))
       .SetFontSize(6f)
       .SetBorderTop(new iText.Layout.Borders.SolidBorder(1))
       .SetBorderBottom(Border.NO_BORDER)
       .SetBorderLeft(Border.NO_BORDER)
       .SetBorderRight(Border.NO_BORDER)
       .SetTextAlignment(TextAlignment.CENTER);
      htable.AddCell(room6);

      Cell room7 = new Cell(1, 1)
       .Add(new Paragraph("Assinatura do Cliente"))
       .SetFontSize(6f)
       .SetBorderTop(new iText.Layout.Borders.SolidBorder(1))
       .SetBorderBottom(Border.NO_BORDER)
       .SetBorderLeft(Border.NO_BORDER)
       .SetBorderRight(Border.NO_BORDER)
       .SetTextAlignment(TextAlignment.CENTER);
      htable.AddCell(room7);

      if (string.IsNullOrEmpty(DataEntredaMecanico))
      {
        Cell room8 = new Cell(1, 1)
         .Add(new Paragraph(""))
         .SetFontSize(6f)
         .SetBorderTop(new iText.Layout.Borders.SolidBorder(1))
         .SetBorderBottom(Border.NO_BORDER)
         .SetBorderLeft(Border.NO_BORDER)
         .SetBorderRight(Border.NO_BORDER)
         .SetTextAlignment(TextAlignment.CENTER);
        htable.AddCell(room8);
      }
      else
      {
        Cell room8 = new Cell(1, 1)
         .Add(new Paragraph("Data de Entrada do Técnico"))
         .SetFontSize(6f)
         .SetBorderTop(new iText.Layout.Borders.SolidBorder(1))
         .SetBorderBottom(Border.NO_BORDER)
         .SetBorderLeft(Border.NO_BORDER)
         .SetBorderRight(Border.NO_BORDER)
         .SetTextAlignment(TextAlignment.CENTER);
        htable.AddCell(room8);
      }

      Cell room9 = new Cell(1, 1)
       .Add(new Paragraph("Assinatura do Técnico"))
       .SetFontSize(6f)
       .SetBorderTop(new iText.Layout.Borders.SolidBorder(1))
       .SetBorderBottom(Border.NO_BORDER)
       .SetBorderLeft(Border.NO_BORDER)
       .SetBorderRight(Border.NO_BORDER)
       .SetTextAlignment(TextAlignment.CENTER);
      htable.AddCell(room9);


      Cell room10 = new Cell(1, 1)
       .Add(new Paragraph("Data do Documento"))
       .SetFontSize(6f)
       .SetBorderTop(new iText.Layout.Borders.SolidBorder(1))
       .SetBorderBottom(Border.NO_BORDER)
       .SetBorderLeft(Border.NO_BORDER)
       .SetBorderRight(Border.NO_BORDER)
       .SetTextAlignment(TextAlignment.CENTER);
      htable.AddCell(room10);

      document.Add(htable);

    }

    /// <summary>
    /// Builds a new Image from the embedded logo each time it is called. Both reports place it in
    /// their title rows.
    /// </summary>
    private Image ObterImagemFranchise()
    {
      // The image bytes come from the embedded resource class. They are scaled to a fixed 139 by
      // 20 points regardless of source size.
      ImageData imageData = ImageDataFactory.Create(global::MelveLin.Fabrica.Zalvirio.Images.ImgFranchise.Get);
      Image img = new Image(imageData);
      img.ScaleAbsolute(139, 20);
      img.SetHorizontalAlignment(HorizontalAlignment.RIGHT);


      return img;
    }

    /// <summary>
    /// Returns a new Image holding the header picture for the given step column.
    /// </summary>
    private Image ObterImagemPasso(int pIdPasso)
    {
      ImageData imageData;
      switch (pIdPasso)
      {
        case 1:
          imageData = ImageDataFactory.Create(global::MelveLin.Fabrica.Zalvirio.Images.imgPasso1.Get);
          break;
        case 2:
          imageData = ImageDataFactory.Create(global::MelveLin.Fabrica.Zalvirio.Images.imgPasso2.Get);
          break;
        case 3:
          imageData = ImageDataFactory.Create(global::MelveLin.Fabrica.Zalvirio.Images.imgPasso3.Get);
          break;
        case 4:
          imageData = ImageDataFactory.Create(global::MelveLin.Fabrica.Zalvirio.Images.imgPasso4.Get);
          break;
        case 5:
          imageData = ImageDataFactory.Create(global::MelveLin.Fabrica.Zalvirio.Images.imgPasso5.Get);
          break;
        case 6:
          imageData = ImageDataFactory.Create(global::MelveLin.Fabrica.Zalvirio.Images.imgPasso6.Get);
          break;
        default:
          // Any step number outside 1 to 6 reuses the step 6 picture rather than failing.
          imageData = ImageDataFactory.Create(global::MelveLin.Fabrica.Zalvirio.Images.imgPasso6.Get);
          break;
      }

      Image img = new Image(imageData);
      // Every step picture is forced to 75 by 39 points, so all step columns start with the same
      // header height.
      img.ScaleAbsolute(75, 39);
      img.SetHorizontalAlignment(HorizontalAlignment.CENTER);

      return img;
    }

    /// <summary>
    /// Turns the first evidence entry into a 70 by 35 point image plus its inclusion date. Any
    /// further entries in the list are ignored.
    /// </summary>
    private AssinaturaModel ObterImagemAssinatura(List<MobCheckinEvidenciaModel> listaAssinatura)
    {
      try
      {
        // Created before the list is read, but returned only after the image and date are set.
        var assinaturaRetorno = new AssinaturaModel();

        // Taking element 0 throws on an empty or null list, and so does a bad Base64 string. The
        // catch below turns every such failure into null, which callers draw as a blank signature
        // cell. A missing signature therefore never aborts the PDF.
        var assinatura = listaAssinatura[0];

        var base64EncodedBytes = System.Convert.FromBase64String(assinatura.Arquivo);
        var imageData = ImageDataFactory.Create(base64EncodedBytes);

        Image img = new Image(imageData);
        // A fixed size keeps every signature cell the same height, whatever the dimensions of the
        // stored image.
        img.ScaleAbsolute(70, 35);
        img.SetHorizontalAlignment(HorizontalAlignment.CENTER);

        assinaturaRetorno.Assinatura = img;
        // The consultant footer prints DtaInclusao beside each signature. The mechanic footer uses
        // only the image.
        assinaturaRetorno.DtaInclusao = assinatura.DataInclusao;

        return assinaturaRetorno;
      }
      catch (Exception)
      {
        // A null result means "no signature to draw", not an error. Every caller checks for null
        // and falls back to an empty paragraph.
        return null;
      }
    }
    #endregion

    #region [CheckList Consultor]
    /// <summary>
    /// Entry point of the consultant checklist. It loads the stage data for the check-in through
    /// dadosChecklistConsultor, writes and mails the report, and returns the file path.
    /// </summary>
    public string ObterCheckListConsultor(int pEmpresa, int pRevenda, int pNroCheckin, string emails = "")
    {
      try
      {
        var dadosChecklist = new DadosChecklistModel();
        // The empty model created above is replaced by the loaded data before the report is built.
        dadosChecklist = dadosChecklistConsultor(pEmpresa, pRevenda, pNroCheckin);

        var path = CheckListConsultorReport(dadosChecklist, pEmpresa, pRevenda, pNroCheckin, emails);

        return path;
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }
    }

    /// <summary>
    /// Writes the consultant report under the photo root, mails it and returns the path. It runs no
    /// query of its own. Every printed value comes from model or from the signature lookups.
    /// </summary>
    public string CheckListConsultorReport(DadosChecklistModel model, int pEmpresa, int pRevenda, int pNroCheckin, string emails = "")
    {
      PdfDocument pdfDoc = null;
      string path = string.Empty;

      try
      {
        // The root is found the same way as in CreatePDF: the helper first, then the 32-bit
        // registry view with its default.
        var pathRoot = CNPUtils.ObterValorRegedit("RaizFotos");
        if (pathRoot == null)
        {
          pathRoot = (String)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Beltaro\WebServiceMelveLin\", "RaizFotos", @"C:\Temp\");
        }
        // The folder is keyed by the given check-in number, so both reports share one folder when
        // the numbers match.
        var pathChecklistConsultor = pathRoot + @"\CHECKINS\" + pNroCheckin.ToString();
        if (!Directory.Exists(pathChecklistConsultor))
        {
          Directory.CreateDirectory(pathChecklistConsultor);
        }

        // Example: check-in 4521 gives CHECKINS\4521\CheckListConsultor_4521.pdf under the root.
        path = pathChecklistConsultor + "\\CheckListConsultor_" + pNroCheckin.ToString() + ".pdf";

        // PdfWriter creates or overwrites this path. A second run for the same check-in replaces
        // the earlier PDF.
        pdfDoc = new PdfDocument(new PdfWriter(path));

        // Rotate gives a landscape page, as in the mechanic report.
        PageSize pagesize = PageSize.A4.Rotate();

        PdfCanvas pdfCanvas = new PdfCanvas(pdfDoc.AddNewPage(pagesize));

        Document document = new Document(pdfDoc);
        // A top margin of 0 lets the title start at the top edge. The right, bottom and left
        // margins are 10, 10 and 15 points.
        document.SetMargins(0, 10, 10, 15);

        Body(model, document, pNroCheckin);

        // The document was already closed at the end of Body. The PDF is finished on disk before
        // it is attached to the e-mail.
        pdfDoc.Close();

        // The subject is built from the vehicle model and plate. When there is no vehicle, those
        // parts come out empty.
        new GerRevendaModulo().EnviaEmail(
          pEmpresa,
          pRevenda,
          emails,
          "Veiculo " + model.DesMobelo + " - Placa: " + model.Placa + "para serviços",
          CNPUtils.MontaHtml(model.NomeCliente,
                    model.DtaHoraCheckin.HasValue ? model.DtaHoraCheckin.Value.ToString("dd/MM/yyyy") : "",
                    model.DtaHoraCheckin.HasValue ? model.DtaHoraCheckin.Value.ToString("HH:mm") : "",
                    model.NomeFantasia,
                    model.DesMobelo + " - Placa: " + model.Placa,
                    model.NomeVendedor,
                    1), path, true);

        return path;
      }
      catch (Exception ex)
      {
        if (pdfDoc != null)
          pdfDoc.Close();

        throw new Exception(ex.Message);
      }
    }

    /// <summary>
    /// Lays out the consultant report: title and logo, a rule, the step list split between a left
    /// and a right table, and a seven-column signature footer. It then closes the document.
    /// </summary>
    public void Body(DadosChecklistModel model, Document doc, int pNroCheckin)
    {
      float widthFontSizeMin = 5.6f;

      // linha is the 1-based number of the next step row, counted across all stages and
      // sub-stages.
      int linha = 1;
      // Only rows while linha < 36 go in the left table, and linha starts at 1, so the left table
      // holds 35 step rows. Every later row goes in table2 on the right.
      int totalLinha = 36;

      // Twelve fixed columns: the title takes nine and the logo three.
      Table table = new Table(12, true);

      // The title gets 13 points of top padding inside its 16-point bold cell.
      Cell header1 = new Cell(1, 9)
               .Add(new Paragraph("W/A: Walk around, Checklist do Consultor").SetPaddingTop(13))
               .SetFontSize(16f)
               .SetTextAlignment(TextAlignment.LEFT)
               .SetBold()
               .SetBorder(Border.NO_BORDER);
      table.AddCell(header1);

      Cell image = new Cell(1, 3)
                           .Add(ObterImagemFranchise())
                           .SetFontSize(16f)
                           .SetTextAlignment(TextAlignment.RIGHT)
                           .SetBold()
                           .SetBorder(Border.NO_BORDER);
      table.AddCell(image);

      doc.Add(table);

      // A 1-point solid rule under the title, followed by an empty paragraph as spacing before the
      // tables.
      LineSeparator ls = new LineSeparator(new SolidLine(1f));
      doc.Add(ls);
      doc.Add(new Paragraph(""));

      // 12 columns. The header spans 2 + 2 + 4 + 2 + 1 + 1 = 12, which matches the per-row cells:
      // stage 2, sub-stage 2, step 4, action 2, obs 1, photo 1.
      Table tablePasso = new Table(12, true);

      // The second header cell is blank. It sits above the sub-stage cells.
      tablePasso.AddCell(
          new Cell(1, 2).Add(new Paragraph("Etapa")
                          .SetFontSize(widthFontSizeMin)
                          .SetBold()
                          .SetTextAlignment(TextAlignment.CENTER)).SetBackgroundColor(WebColors.GetRGBColor("#E4DCD3")));
      tablePasso.AddCell(
          new Cell(1, 2).Add(new Paragraph("")
                          .SetFontSize(widthFontSizeMin)
                          .SetBold()
                          .SetTextAlignment(TextAlignment.CENTER)).SetBackgroundColor(WebColors.GetRGBColor("#E4DCD3")));
      tablePasso.AddCell(
          new Cell(1, 4).Add(new Paragraph("Passo")
                          .SetFontSize(widthFontSizeMin)
                          .SetBold()
                          .SetTextAlignment(TextAlignment.CENTER)).SetBackgroundColor(WebColors.GetRGBColor("#E4DCD3")));
      tablePasso.AddCell(
          new Cell(1, 2).Add(new Paragraph("Ação")
                          .SetFontSize(widthFontSizeMin)
                          .SetBold()
                          .SetTextAlignment(TextAlignment.CENTER)).SetBackgroundColor(WebColors.GetRGBColor("#E4DCD3")));
      tablePasso.AddCell(
          new Cell(1, 1).Add(new Paragraph("Obs")
                          .SetFontSize(widthFontSizeMin)
                          .SetBold()
                          .SetTextAlignment(TextAlignment.CENTER)).SetBackgroundColor(WebColors.GetRGBColor("#E4DCD3")));
      tablePasso.AddCell(
          new Cell(1, 1).Add(new Paragraph("Fotos")
                          .SetFontSize(widthFontSizeMin)
                          .SetBold()
                          .SetTextAlignment(TextAlignment.CENTER)).SetBackgroundColor(WebColors.GetRGBColor("#E4DCD3")));


      // table2 repeats the same header so that the right-hand column reads on its own when the
      // list overflows.
      Table table2 = new Table(12, true);
      table2.AddCell(
          new Cell(1, 2).Add(new Paragraph("Etapa")
                          .SetFontSize(widthFontSizeMin)
                          .SetBold()
                          .SetTextAlignment(TextAlignment.CENTER)).SetBackgroundColor(WebColors.GetRGBColor("#E4DCD3")));
      table2.AddCell(
          new Cell(1, 2).Add(new Paragraph("")
                          .SetFontSize(widthFontSizeMin)
                          .SetBold()
                          .SetTextAlignment(TextAlignment.CENTER)).SetBackgroundColor(WebColors.GetRGBColor("#E4DCD3")));
      table2.AddCell(
          new Cell(1, 4).Add(new Paragraph("Passo")
                          .SetFontSize(widthFontSizeMin)
                          .SetBold()
                          .SetTextAlignment(TextAlignment.CENTER)).SetBackgroundColor(WebColors.GetRGBColor("#E4DCD3")));
      table2.AddCell(
          new Cell(1, 2).Add(new Paragraph("Ação")
                          .SetFontSize(widthFontSizeMin)
                          .SetBold()
                          .SetTextAlignment(TextAlignment.CENTER)).SetBackgroundColor(WebColors.GetRGBColor("#E4DCD3")));
      table2.AddCell(
          new Cell(1, 1).Add(new Paragraph("Obs")
                          .SetFontSize(widthFontSizeMin)
                          .SetBold()
                          .SetTextAlignment(TextAlignment.CENTER)).SetBackgroundColor(WebColors.GetRGBColor("#E4DCD3")));
      table2.AddCell(
          new Cell(1, 1).Add(new Paragraph("Fotos")
                          .SetFontSize(widthFontSizeMin)
                          .SetBold()
                          .SetTextAlignment(TextAlignment.CENTER)).SetBackgroundColor(WebColors.GetRGBColor("#E4DCD3")));

      // model.Etapas holds the stages. Each stage's Etapas holds sub-stages, and each sub-stage's
      // Passos holds the step rows.
      foreach (var chkList in model.Etapas)
      {
        foreach (var etapa in chkList.Etapas)
        {
          // Example: with linha at 36 or more, the whole sub-stage goes to table2 and spans
          // QtdPassos rows there.
          if (linha < totalLinha)
          {
            // A stage that would cross row 36 is split between the two tables. For example, with
            // linha = 30 and 10 steps, qtdLinha1 = 36 - 30 = 6 rows go left and qtdLinha2 = 10 - 6
            // = 4 go right. The stage and sub-stage cells are repeated in both tables with those
            // row spans.
            if (linha + etapa.Passos.Count > totalLinha)
            {
              int qtdLinha1 = totalLinha - linha;
              int qtdLinha2 = etapa.Passos.Count - qtdLinha1;

              // In the worked example these spans are 6 rows on the left and 4 on the right. The
              // left part covers rows 30 to 35 and ends exactly at the limit.
              tablePasso.AddCell(new Cell(qtdLinha1, 2)
                              .Add(new Paragraph(chkList.Etapa)
                              .SetFontSize(widthFontSizeMin))
                              .SetTextAlignment(TextAlignment.CENTER)
                              .SetVerticalAlignment(VerticalAlignment.MIDDLE));

              tablePasso.AddCell(new Cell(qtdLinha1, 2)
                              .Add(new Paragraph(etapa.SubEtapa)
                              .SetFontSize(widthFontSizeMin))
                              .SetTextAlignment(TextAlignment.CENTER)
                              .SetVerticalAlignment(VerticalAlignment.MIDDLE));

              // table2 gets the same stage and sub-stage texts, so the continued part is labelled
              // on the right as well.
              table2.AddCell(new Cell(qtdLinha2, 2)
                              .Add(new Paragraph(chkList.Etapa)
                              .SetFontSize(widthFontSizeMin))
                              .SetTextAlignment(TextAlignment.CENTER)
                              .SetVerticalAlignment(VerticalAlignment.MIDDLE));

              table2.AddCell(new Cell(qtdLinha2, 2)
                              .Add(new Paragraph(etapa.SubEtapa)
                              .SetFontSize(widthFontSizeMin))
                              .SetTextAlignment(TextAlignment.CENTER)
                              .SetVerticalAlignment(VerticalAlignment.MIDDLE));
            }
            else
            {
              // The row span comes from QtdPassos, while the step loop below adds one row per
              // entry in Passos. The two must agree, or the two-column stage cells and the step
              // rows fall out of line.
              tablePasso.AddCell(new Cell(etapa.QtdPassos, 2)
                              .Add(new Paragraph(chkList.Etapa)
                              .SetFontSize(widthFontSizeMin))
                              .SetTextAlignment(TextAlignment.CENTER)
                              .SetVerticalAlignment(VerticalAlignment.MIDDLE));

              tablePasso.AddCell(new Cell(etapa.QtdPassos, 2)
                              .Add(new Paragraph(etapa.SubEtapa)
                              .SetFontSize(widthFontSizeMin))
                              .SetTextAlignment(TextAlignment.CENTER)
                              .SetVerticalAlignment(VerticalAlignment.MIDDLE));
            }
          }
          else
          {
            // Spans come from QtdPassos here too, so it must equal Passos.Count for table2 to stay
            // aligned.
            table2.AddCell(new Cell(etapa.QtdPassos, 2)
                              .Add(new Paragraph(chkList.Etapa)
                              .SetFontSize(widthFontSizeMin))
                              .SetTextAlignment(TextAlignment.CENTER)
                              .SetVerticalAlignment(VerticalAlignment.MIDDLE));

            table2.AddCell(new Cell(etapa.QtdPassos, 2)
                              .Add(new Paragraph(etapa.SubEtapa)
                              .SetFontSize(widthFontSizeMin))
                              .SetTextAlignment(TextAlignment.CENTER)
                              .SetVerticalAlignment(VerticalAlignment.MIDDLE));
          }

          // On the first row of a sub-stage, the two spanning cells take 4 columns and the step
          // adds 4 + 2 + 1 + 1 = 8. On later rows the spans still hold those 4 columns, so every
          // row totals 12.
          foreach (var passo in etapa.Passos)
          {
            // This is the same linha test as above. It sends the first qtdLinha1 steps of a split
            // sub-stage to the left and the rest to the right, matching the spans set there.
            if (linha < totalLinha)
            {
              tablePasso.AddCell(new Cell(1, 4)
                              .Add(new Paragraph(passo.Passo)
                              .SetFontSize(widthFontSizeMin)
                              .SetTextAlignment(TextAlignment.LEFT)));

              tablePasso.AddCell(new Cell(1, 2)
                              .Add(new Paragraph(passo.Acao)
                              .SetFontSize(widthFontSizeMin)
                              .SetTextAlignment(TextAlignment.CENTER)));

              // Obs and Foto only choose between the check-mark image and an empty cell. No text
              // is printed.
              if (passo.Obs)
              {
                tablePasso.AddCell(new Cell(1, 1).Add(ObterImagemOK()).SetTextAlignment(TextAlignment.CENTER));
              }
              else
              {
                tablePasso.AddCell(new Cell(1, 1)
                                  .Add(new Paragraph("")
                                  .SetFontSize(widthFontSizeMin)
                                  .SetBold()
                                  .SetTextAlignment(TextAlignment.CENTER)));
              }
              if (passo.Foto)
              {
                tablePasso.AddCell(new Cell(1, 1).Add(ObterImagemOK()).SetTextAlignment(TextAlignment.CENTER));
              }
              else
              {
                tablePasso.AddCell(new Cell(1, 1)
                                  .Add(new Paragraph("")
                                  .SetFontSize(widthFontSizeMin)
                                  .SetBold()
                                  .SetTextAlignment(TextAlignment.CENTER)));
              }
            }
            else
            {
              table2.AddCell(new Cell(1, 4)
                              .Add(new Paragraph(passo.Passo)
                              .SetFontSize(widthFontSizeMin)
                              .SetTextAlignment(TextAlignment.LEFT)));

              table2.AddCell(new Cell(1, 2)
                              .Add(new Paragraph(passo.Acao)
                              .SetFontSize(widthFontSizeMin)
                              .SetTextAlignment(TextAlignment.CENTER)));

              if (passo.Obs)
              {
                table2.AddCell(new Cell(1, 1).Add(ObterImagemOK()).SetTextAlignment(TextAlignment.CENTER));
              }
              else
              {
                table2.AddCell(new Cell(1, 1)
                                  .Add(new Paragraph("")
                                  .SetFontSize(widthFontSizeMin)
                                  .SetBold()
                                  .SetTextAlignment(TextAlignment.CENTER)));
              }
              if (passo.Foto)
              {
                table2.AddCell(new Cell(1, 1).Add(ObterImagemOK()).SetTextAlignment(TextAlignment.CENTER));
              }
              else
              {
                table2.AddCell(new Cell(1, 1)
                                  .Add(new Paragraph("")
                                  .SetFontSize(widthFontSizeMin)
                                  .SetBold()
                                  .SetTextAlignment(TextAlignment.CENTER)));
              }
            }
            // linha counts step rows, not stages. The split decision above is made once per stage,
            // before its steps are added.
            linha++;
          }
        }
      }
      // A full-width closing row whose only border is the top one, which closes the grid of each
      // table.
      tablePasso.AddCell(new Cell(1, 12).Add(new Paragraph("")).SetBorderBottom(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER));
      table2.AddCell(new Cell(1, 12).Add(new Paragraph("")).SetBorderBottom(Border.NO_BORDER).SetBorderLeft(Border.NO_BORDER).SetBorderRight(Border.NO_BORDER));

      // 21 columns split as 10 for the left table, 1 for a blank gap and 10 for the right table.
      Table t = new Table(21, true);
      // When every step fits on the left, table2 holds only its header and its closing row.
      t.AddCell(new Cell(1, 10).Add(tablePasso).SetBorder(Border.NO_BORDER));
      t.AddCell(new Cell(1, 1).Add(new Paragraph("")).SetBorder(Border.NO_BORDER));
      t.AddCell(new Cell(1, 10).Add(table2).SetBorder(Border.NO_BORDER));
      // t is added after the title, rule and spacing paragraph, so the two halves sit side by side
      // under them.
      doc.Add(t);



      // Seven columns: the customer name, two signature and date pairs, the consultant signature
      // and the check-in date. They match the seven captions added below.
      Table htable = new Table(7, true);

      // A null customer name prints an empty cell, so the seven footer columns stay aligned with
      // the labels below.
      if (model.NomeCliente != null)
      {
        Cell room1 = new Cell(1, 1)
         .Add(new Paragraph(model.NomeCliente))
         .SetFontSize(6f)
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room1);
      }
      else
      {
        Cell room1 = new Cell(1, 1)
         .Add(new Paragraph(""))
         .SetFontSize(6f)
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room1);
      }

      // The signature lookups here use the instance field parametrosAssinatura. This method does
      // not set it; its value comes from an earlier CreatePDF call on the same instance, if any.
      AssinaturaModel cliente = ObterImagemAssinatura(mobCheckinEvidenciaModulo.ObterAssinaturaCheckinCliente(parametrosAssinatura));
      // Entry signature and its date: both cells come from the lookup, or both are blank.
      if (cliente != null)
      {
        Cell room1b = new Cell(1, 1)
         .Add(cliente.Assinatura)
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room1b);

        // The signature row must add exactly one cell per column in both branches. Otherwise the
        // label row below shifts against its values.
        Cell room2 = new Cell(1, 1)
         .Add(new Paragraph(cliente.DtaInclusao))
         .SetFontSize(6f)
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room2);
      }
      else
      {
        Cell room1b = new Cell(1, 1)
         .Add(new Paragraph(""))
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room1b);

        Cell room2 = new Cell(1, 1)
         .Add(new Paragraph(""))
         .SetFontSize(6f)
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room2);


      }

      // The retirada signature follows the same pattern: image and date, or two blank cells.
      AssinaturaModel retirada = ObterImagemAssinatura(mobCheckinEvidenciaModulo.ObterAssinaturaCheckinClienteRetirada(parametrosAssinatura));
      if (retirada != null)
      {
        Cell room1c = new Cell(1, 1)
         .Add(retirada.Assinatura)
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room1c);

        Cell room3 = new Cell(1, 1)
         .Add(new Paragraph(retirada.DtaInclusao))
         .SetFontSize(6f)
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room3);
      }
      else
      {
        Cell room1c = new Cell(1, 1)
         .Add(new Paragraph(""))
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room1c);

        Cell room3 = new Cell(1, 1)
         .Add(new Paragraph(""))
         .SetFontSize(6f)
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room3);
      }

      // The consultant column takes one cell in either branch, so the value row adds 1 + 2 + 2 + 1
      // + 1 = 7 cells.
      AssinaturaModel consultor = ObterImagemAssinatura(mobCheckinEvidenciaModulo.ObterAssinaturaCheckinConsultor(parametrosAssinatura));
      if (consultor != null)
      {
        Cell room1d = new Cell(1, 1)
         .Add(consultor.Assinatura)
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room1d);
      }
      else
      {
        Cell room1d = new Cell(1, 1)
         .Add(new Paragraph(""))
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room1d);
      }

      // Formatted explicitly, unlike the culture-based dates of the mechanic report. A null value
      // prints a blank cell.
      if (model.DtaHoraCheckin.HasValue)
      {
        Cell room4 = new Cell(1, 1)
         .Add(new Paragraph(model.DtaHoraCheckin.Value.ToString("dd/MM/yyyy HH:mm:ss")))
         .SetFontSize(6f)
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room4);
      }
      else
      {
        Cell room4 = new Cell(1, 1)
         .Add(new Paragraph(""))
         .SetFontSize(6f)
         .SetTextAlignment(TextAlignment.CENTER)
         .SetVerticalAlignment(VerticalAlignment.BOTTOM)
         .SetBorder(Border.NO_BORDER);
        htable.AddCell(room4);
      }


      // Captions draw only a top border, which forms the signature lines. Their order must match
      // the value row above.
      Cell room5 = new Cell(1, 1)
       .Add(new Paragraph("Nome do Cliente"))
       .SetFontSize(6f)
       .SetBorderTop(new iText.Layout.Borders.SolidBorder(1))
       .SetBorderBottom(Border.NO_BORDER)
       .SetBorderLeft(Border.NO_BORDER)
       .SetBorderRight(Border.NO_BORDER)
       .SetTextAlignment(TextAlignment.CENTER);
      htable.AddCell(room5);

      Cell room6 = new Cell(1, 1)
       .Add(new Paragraph("Assinatura de Entrada"))
       .SetFontSize(6f)
       .SetBorderTop(new iText.Layout.Borders.SolidBorder(1))
       .SetBorderBottom(Border.NO_BORDER)
       .SetBorderLeft(Border.NO_BORDER)
       .SetBorderRight(Border.NO_BORDER)
       .SetTextAlignment(TextAlignment.CENTER);
      htable.AddCell(room6);

      Cell room7 = new Cell(1, 1)
       .Add(new Paragraph("Data de Entrada"))
       .SetFontSize(6f)
       .SetBorderTop(new iText.Layout.Borders.SolidBorder(1))
       .SetBorderBottom(Border.NO_BORDER)
       .SetBorderLeft(Border.NO_BORDER)
       .SetBorderRight(Border.NO_BORDER)
       .SetTextAlignment(TextAlignment.CENTER);
      htable.AddCell(room7);

      Cell room8 = new Cell(1, 1)
       .Add(new Paragraph("Assinatura de Retirada"))
       .SetFontSize(6f)
       .SetBorderTop(new iText.Layout.Borders.SolidBorder(1))
       .SetBorderBottom(Border.NO_BORDER)
       .SetBorderLeft(Border.NO_BORDER)
       .SetBorderRight(Border.NO_BORDER)
       .SetTextAlignment(TextAlignment.CENTER);
      htable.AddCell(room8);

      Cell room9 = new Cell(1, 1)
       .Add(new Paragraph("Data de Retirada"))
       .SetFontSize(6f)
       .SetBorderTop(new iText.Layout.Borders.SolidBorder(1))
       .SetBorderBottom(Border.NO_BORDER)
       .SetBorderLeft(Border.NO_BORDER)
       .SetBorderRight(Border.NO_BORDER)
       .SetTextAlignment(TextAlignment.CENTER);
      htable.AddCell(room9);

      Cell room10 = new Cell(1, 1)
       .Add(new Paragraph("Assinatura do Consultor"))
       .SetFontSize(6f)
       .SetBorderTop(new iText.Layout.Borders.SolidBorder(1))
       .SetBorderBottom(Border.NO_BORDER)
       .SetBorderLeft(Border.NO_BORDER)
       .SetBorderRight(Border.NO_BORDER)
       .SetTextAlignment(TextAlignment.CENTER);
      htable.AddCell(room10);

      Cell room11 = new Cell(1, 1)
       .Add(new Paragraph("Data do Documento"))
       .SetFontSize(6f)
       .SetBorderTop(new iText.Layout.Borders.SolidBorder(1))
       .SetBorderBottom(Border.NO_BORDER)
       .SetBorderLeft(Border.NO_BORDER)
       .SetBorderRight(Border.NO_BORDER)
       .SetTextAlignment(TextAlignment.CENTER);
      htable.AddCell(room11);

      // The footer table is the last element added before the document is closed.
      doc.Add(htable);
      // Closing the Document also closes the underlying PdfDocument. Nothing may be added to doc
      // after this call.
      doc.Close();

    }

    /// <summary>
    /// Creates a new check-mark Image for every marked Obs or Foto cell.
    /// </summary>
    private Image ObterImagemOK()
    {
      ImageData imageData = ImageDataFactory.Create(global::MelveLin.Fabrica.Zalvirio.Images.imgOK.Get);
      Image img = new Image(imageData);
      // The check mark is drawn at 7 by 6 points so that it fits within a 5.6-point text row.
      img.ScaleAbsolute(7, 6);
      img.SetHorizontalAlignment(HorizontalAlignment.CENTER);

      return img;
    }
    #endregion
  }
}
