/*
 * Prints a shelf label for each entry of ItensEtiqueta in an EtiquetaPrateleiraPecasRequest, three
 * labels per row across then down on an A4 page. The page has 38 left, 40 right and 100 bottom
 * margins, and each label uses 8-point bold text in a 226.7 by 78.8 table. InitializeComponent
 * binds the detail report to the object data source and each cell to a field of the current entry.
 */
using System.ComponentModel;
using System.Drawing;

using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

using Beltaro.Automotivo.Relatorios.DTO.Requests;

namespace Beltaro.Automotivo.Relatorios.Data.Reports.Pecas.EtiquetaPrateleiraPecas;

public partial class PimacoA4256_A4356_Report : XtraReport
{
    public PimacoA4256_A4356_Report()
    {
        InitializeComponent();
    }

    #region Designer generated code

    private IContainer components = null;
    private DetailBand Detail;
    private TopMarginBand TopMargin;
    private BottomMarginBand BottomMargin;
    private TopMarginBand topMarginBand1;
    private BottomMarginBand bottomMarginBand1;
    private DetailBand detailBand1;
    private PageHeaderBand PageHeader;
    private ObjectDataSource objectDataSource1;
    private DetailReportBand DetailReport;
    private DetailBand detailBand2;
    private XRTable xrTable2;
    private XRTableRow xrTableRow5;
    private XRTableCell xrTableCell8;
    private XRTableRow xrTableRow6;
    private XRTableCell xrTableCell10;
    private XRTableRow xrTableRow7;
    private XRTableCell xrTableCell12;
    private XRTableRow xrTableRow8;
    private XRTableCell xrTableCell14;
    private XRLabel xrLabel1;
    private XRTableCell xrTableCell9;
    private XRTableCell xrTableCell11;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// The printable width is 827 − 38 − 40 = 749, so three columns with spacing 3 get about (749 −
    /// 6) / 3 ≈ 247.7 each. That leaves room for the table at x = 16 with width 226.7, which ends
    /// at 242.7.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();

        topMarginBand1 = new TopMarginBand();
        bottomMarginBand1 = new BottomMarginBand();
        detailBand1 = new DetailBand();
        PageHeader = new PageHeaderBand();
        xrLabel1 = new XRLabel();
        objectDataSource1 = new ObjectDataSource(components);
        DetailReport = new DetailReportBand();
        detailBand2 = new DetailBand();
        xrTable2 = new XRTable();
        xrTableRow5 = new XRTableRow();
        xrTableCell8 = new XRTableCell();
        xrTableCell9 = new XRTableCell();
        xrTableRow6 = new XRTableRow();
        xrTableCell10 = new XRTableCell();
        xrTableCell11 = new XRTableCell();
        xrTableRow7 = new XRTableRow();
        xrTableCell12 = new XRTableCell();
        xrTableRow8 = new XRTableRow();
        xrTableCell14 = new XRTableCell();

        ((ISupportInitialize)objectDataSource1).BeginInit();
        ((ISupportInitialize)xrTable2).BeginInit();
        ((ISupportInitialize)this).BeginInit();


        // 
        // topMarginBand1
        // 
        topMarginBand1.HeightF = 0F;
        topMarginBand1.Name = "topMarginBand1";
        topMarginBand1.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
        topMarginBand1.TextAlignment = TextAlignment.TopLeft;
        // 
        // bottomMarginBand1
        // 
        bottomMarginBand1.Name = "bottomMarginBand1";
        bottomMarginBand1.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
        bottomMarginBand1.TextAlignment = TextAlignment.TopLeft;
        // 
        // detailBand1
        //
        detailBand1.HeightF = 0F;
        detailBand1.Name = "detailBand1";
        detailBand1.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
        detailBand1.TextAlignment = TextAlignment.TopLeft;
        // 
        // PageHeader
        // 
        PageHeader.Controls.AddRange(new XRControl[] { xrLabel1 });
        PageHeader.HeightF = 50F;
        PageHeader.Name = "PageHeader";
        // 
        // xrLabel1
        // 
        xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(301.041656F, 10.0000019F);
        xrLabel1.Multiline = true;
        xrLabel1.Name = "xrLabel1";
        xrLabel1.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
        xrLabel1.SizeF = new SizeF(100F, 23F);

        // 
        // objectDataSource1
        // 
        objectDataSource1.DataSource = typeof(EtiquetaPrateleiraPecasRequest);
        objectDataSource1.Name = "objectDataSource1";
        // 
        // DetailReport
        // 
        DetailReport.Bands.AddRange(new Band[] { detailBand2 });
        DetailReport.DataMember = "ItensEtiqueta";
        DetailReport.DataSource = objectDataSource1;
        DetailReport.Level = 0;
        DetailReport.Name = "DetailReport";
        // 
        // detailBand2
        // 
        detailBand2.Controls.AddRange(new XRControl[] { xrTable2 });
        detailBand2.MultiColumn.ColumnCount = 3;
        detailBand2.MultiColumn.ColumnSpacing = 3F;
        detailBand2.MultiColumn.Layout = ColumnLayout.AcrossThenDown;
        detailBand2.MultiColumn.Mode = MultiColumnMode.UseColumnCount;
        detailBand2.Name = "detailBand2";
        // 
        // xrTable2
        // 
        xrTable2.Font = new DevExpress.Drawing.DXFont("Arial", 8F, DevExpress.Drawing.DXFontStyle.Bold);
        xrTable2.LocationFloat = new DevExpress.Utils.PointFloat(16F, 0F);
        xrTable2.Name = "xrTable2";
        xrTable2.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
        xrTable2.Rows.AddRange(new XRTableRow[] { xrTableRow5, xrTableRow6, xrTableRow7, xrTableRow8 });
        xrTable2.SizeF = new SizeF(226.666702F, 78.8125F);
        xrTable2.StylePriority.UseFont = false;
        xrTable2.StylePriority.UsePadding = false;
        xrTable2.StylePriority.UseTextAlignment = false;
        xrTable2.TextAlignment = TextAlignment.MiddleLeft;
        // 
        // xrTableRow5
        // 
        xrTableRow5.Cells.AddRange(new XRTableCell[] { xrTableCell8, xrTableCell9 });
        xrTableRow5.Name = "xrTableRow5";
        xrTableRow5.Weight = 1D;
        // 
        // xrTableCell8
        // 
        xrTableCell8.CanGrow = false;
        xrTableCell8.Multiline = true;
        xrTableCell8.Name = "xrTableCell8";
        xrTableCell8.Text = "Código:";
        xrTableCell8.Weight = 0.74749311018506873D;
        // 
        // xrTableCell9
        // 
        xrTableCell9.CanGrow = false;
        xrTableCell9.ExpressionBindings.AddRange(new ExpressionBinding[] { new ExpressionBinding("BeforePrint", "Text", "[ItemEdicao]") });
        xrTableCell9.Multiline = true;
        xrTableCell9.Name = "xrTableCell9";
        xrTableCell9.StylePriority.UseTextAlignment = false;
        xrTableCell9.TextAlignment = TextAlignment.MiddleLeft;
        xrTableCell9.Weight = 2.196738641444591D;
        // 
        // xrTableRow6
        // 
        xrTableRow6.Cells.AddRange(new XRTableCell[] { xrTableCell10, xrTableCell11 });
        xrTableRow6.Name = "xrTableRow6";
        xrTableRow6.Weight = 1D;
        // 
        // xrTableCell10
        // 
        xrTableCell10.CanGrow = false;
        xrTableCell10.Multiline = true;
        xrTableCell10.Name = "xrTableCell10";
        xrTableCell10.Text = "Locação:";
        xrTableCell10.Weight = 0.747493110185069D;
        // 
        // xrTableCell11
        // 
        xrTableCell11.CanGrow = false;
        xrTableCell11.ExpressionBindings.AddRange(new ExpressionBinding[] { new ExpressionBinding("BeforePrint", "Text", "[LocacaoTexto]") });
        xrTableCell11.Multiline = true;
        xrTableCell11.Name = "xrTableCell11";
        xrTableCell11.StylePriority.UseTextAlignment = false;
        xrTableCell11.Text = "99 04 010 G 001";
        xrTableCell11.TextAlignment = TextAlignment.MiddleLeft;
        xrTableCell11.Weight = 2.196738641444591D;
        // 
        // xrTableRow7
        // 
        xrTableRow7.Cells.AddRange(new XRTableCell[] { xrTableCell12 });
        xrTableRow7.Name = "xrTableRow7";
        xrTableRow7.Weight = 1D;
        // 
        // xrTableCell12
        // 
        xrTableCell12.CanGrow = false;
        xrTableCell12.Multiline = true;
        xrTableCell12.Name = "xrTableCell12";
        xrTableCell12.Text = "Descrição:";
        xrTableCell12.Weight = 2.94423175162966D;
        // 
        // xrTableRow8
        // 
        xrTableRow8.Cells.AddRange(new XRTableCell[] { xrTableCell14 });
        xrTableRow8.Name = "xrTableRow8";
        xrTableRow8.Weight = 1D;
        // 
        // xrTableCell14
        // 
        xrTableCell14.CanGrow = false;
        xrTableCell14.ExpressionBindings.AddRange(new ExpressionBinding[] { new ExpressionBinding("BeforePrint", "Text", "[DesItemEstoque]") });
        xrTableCell14.Multiline = true;
        xrTableCell14.Name = "xrTableCell14";
        xrTableCell14.Weight = 2.9442317516296597D;
        // 
        // PimacoA4256_A4356_Report
        // 
        Bands.AddRange(new Band[] { topMarginBand1, bottomMarginBand1, detailBand1, PageHeader, DetailReport });
        ComponentStorage.AddRange(new IComponent[] { objectDataSource1 });
        DataSource = objectDataSource1;
        Font = new DevExpress.Drawing.DXFont("Arial", 9.75F);
        Margins = new DevExpress.Drawing.DXMargins(38F, 40F, 0F, 100F);
        PageHeight = 1169;
        PageWidth = 827;
        PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
        Version = "23.1";


        ((ISupportInitialize)objectDataSource1).EndInit();
        ((ISupportInitialize)xrTable2).EndInit();
        ((ISupportInitialize)this).EndInit();
    }

    #endregion
}
