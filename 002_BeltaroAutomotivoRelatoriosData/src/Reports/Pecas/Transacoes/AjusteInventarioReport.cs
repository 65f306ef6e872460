/*
 * Builds a printable DevExpress report for one inventory adjustment. Its fields are bound through
 * an object data source typed as AjusteInventarioRequest. The constructor calls
 * InitializeComponent, which creates the bands and controls, positions them, and attaches
 * BeforePrint expression bindings such as [NomeEmpresa], [Data] and [InfoModel].[Quantidade]. The
 * top margin holds the company header, the detail band holds the item table and the signature
 * area, and the bottom margin shows the user name. Dispose frees the component container before
 * the base report cleans up.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraReports.UI;
using DevExpress.DataAccess.ObjectBinding;
using Beltaro.Automotivo.Relatorios.DTO.Requests;

namespace Beltaro.Automotivo.Relatorios.Data.Reports.Pecas.Transacoes
{
    /// <summary>
    /// Report for generating Ajuste de Inventário using DevExpress
    /// </summary>
    public class AjusteInventarioReport : XtraReport
    {
        /// <summary>
        /// Created in InitializeComponent. The ObjectDataSource is constructed with it, so
        /// disposing this container also disposes the data source.
        /// </summary>
        private IContainer components = null;
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private TopMarginBand topMarginBand1;
        private BottomMarginBand bottomMarginBand1;
        private DetailBand detailBand1;
        private XRLine xrLine1;
        private XRLabel xrLabel1;
        private XRTable xrTable1;
        private XRTableRow xrTableRow1;
        private XRTableCell xrTableCell1;
        private XRTableCell xrTableCell2;
        private XRTableCell xrTableCell3;
        private XRTableRow xrTableRow2;
        private XRTableCell xrTableCell4;
        private XRTableCell xrTableCell5;
        private XRTableCell xrTableCell6;
        private XRTable xrTable2;
        private XRTableRow xrTableRow3;
        private XRTableCell xrTableCell7;
        private XRTableRow xrTableRow4;
        private XRTableCell xrTableCell8;
        private XRTableRow xrTableRow5;
        private XRTableCell xrTableCell12;
        private XRTableRow xrTableRow6;
        private XRTableCell xrTableCell13;
        private XRTableRow xrTableRow8;
        private XRTableCell xrTableCell17;
        private XRTableCell xrTableCell18;
        private XRTableRow xrTableRow9;
        private XRTableCell xrTableCell19;
        private XRTableCell xrTableCell20;
        private XRTableRow xrTableRow10;
        private XRTableCell xrTableCell21;
        private XRTableCell xrTableCell22;
        private XRLabel xrLabel2;
        private XRLabel xrLabel3;
        private XRLine xrLine4;
        private XRLabel xrLabel5;
        private XRLine xrLine5;
        private XRLabel xrLabel4;
        private XRTableRow xrTableRow7;
        private XRTableCell xrTableCell9;
        private XRTableRow xrTableRow11;
        private XRTableCell xrTableCell10;
        private XRTableCell xrTableCell11;
        private XRTableRow xrTableRow12;
        private XRTableCell xrTableCell14;
        private XRTableCell xrTableCell15;
        private XRTableRow xrTableRow13;
        private XRTableCell xrTableCell16;
        /// <summary>
        /// Supplies the AjusteInventarioRequest schema that the bracketed binding expressions
        /// resolve against, and is assigned as the report's DataSource.
        /// </summary>
        private ObjectDataSource objectDataSource1;
        private XRLine xrLine3;
        private XRLine xrLine2;

        public AjusteInventarioReport()
        {
            // Every band, control and binding is created here, so the report is empty until this
            // has run.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not from a finalizer
            // pass where disposing is false.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base report then disposes its own bands and controls.
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            topMarginBand1 = new TopMarginBand();
            xrLine2 = new XRLine();
            xrLine3 = new XRLine();
            xrLabel1 = new XRLabel();
            xrTable1 = new XRTable();
            xrTableRow1 = new XRTableRow();
            xrTableCell1 = new XRTableCell();
            xrTableCell2 = new XRTableCell();
            xrTableCell3 = new XRTableCell();
            xrTableRow2 = new XRTableRow();
            xrTableCell4 = new XRTableCell();
            xrTableCell5 = new XRTableCell();
            xrTableCell6 = new XRTableCell();
            xrLine1 = new XRLine();
            bottomMarginBand1 = new BottomMarginBand();
            xrLabel3 = new XRLabel();
            xrLine4 = new XRLine();
            detailBand1 = new DetailBand();
            xrLabel5 = new XRLabel();
            xrLine5 = new XRLine();
            xrLabel4 = new XRLabel();
            xrTable2 = new XRTable();
            xrTableRow3 = new XRTableRow();
            xrTableCell7 = new XRTableCell();
            xrTableRow4 = new XRTableRow();
            xrTableCell8 = new XRTableCell();
            xrTableRow5 = new XRTableRow();
            xrTableCell12 = new XRTableCell();
            xrTableRow13 = new XRTableRow();
            xrTableCell16 = new XRTableCell();
            xrTableRow6 = new XRTableRow();
            xrTableCell13 = new XRTableCell();
            xrTableRow7 = new XRTableRow();
            xrTableCell9 = new XRTableCell();
            xrTableRow8 = new XRTableRow();
            xrTableCell17 = new XRTableCell();
            xrTableCell18 = new XRTableCell();
            xrTableRow11 = new XRTableRow();
            xrTableCell10 = new XRTableCell();
            xrTableCell11 = new XRTableCell();
            xrTableRow12 = new XRTableRow();
            xrTableCell14 = new XRTableCell();
            xrTableCell15 = new XRTableCell();
            xrTableRow9 = new XRTableRow();
            xrTableCell19 = new XRTableCell();
            xrTableCell20 = new XRTableCell();
            xrTableRow10 = new XRTableRow();
            xrTableCell21 = new XRTableCell();
            xrTableCell22 = new XRTableCell();
            xrLabel2 = new XRLabel();
            objectDataSource1 = new ObjectDataSource(components);
            ((System.ComponentModel.ISupportInitialize)xrTable1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)objectDataSource1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            // 
            // topMarginBand1
            // 
            topMarginBand1.Controls.AddRange(new XRControl[] { xrLine2, xrLine3, xrLabel1, xrTable1, xrLine1 });
            topMarginBand1.HeightF = 124.2045F;
            topMarginBand1.Name = "topMarginBand1";
            topMarginBand1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            topMarginBand1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLine2
            // 
            xrLine2.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrLine2.LocationFloat = new DevExpress.Utils.PointFloat(10.00014F, 97.92635F);
            xrLine2.Name = "xrLine2";
            xrLine2.SizeF = new System.Drawing.SizeF(751.9999F, 5.476807F);
            xrLine2.StylePriority.UseBorders = false;
            // 
            // xrLine3
            // 
            xrLine3.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrLine3.LocationFloat = new DevExpress.Utils.PointFloat(10.00014F, 115.9865F);
            xrLine3.Name = "xrLine3";
            xrLine3.SizeF = new System.Drawing.SizeF(751.9999F, 5.476807F);
            xrLine3.StylePriority.UseBorders = false;
            // 
            // xrLabel1
            // 
            xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(9.999985F, 103.4031F);
            xrLabel1.Multiline = true;
            xrLabel1.Name = "xrLabel1";
            xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrLabel1.SizeF = new System.Drawing.SizeF(209.7553F, 12.58332F);
            xrLabel1.Text = "AJUSTE DE INVENTÁRIO";
            // 
            // xrTable1
            // 
            xrTable1.LocationFloat = new DevExpress.Utils.PointFloat(10.00001F, 58.99404F);
            xrTable1.Name = "xrTable1";
            xrTable1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            xrTable1.Rows.AddRange(new XRTableRow[] { xrTableRow1, xrTableRow2 });
            xrTable1.SizeF = new System.Drawing.SizeF(752F, 38.93231F);
            // 
            // xrTableRow1
            // 
            xrTableRow1.Cells.AddRange(new XRTableCell[] { xrTableCell1, xrTableCell2, xrTableCell3 });
            xrTableRow1.Name = "xrTableRow1";
            xrTableRow1.Weight = 1D;
            // 
            // xrTableCell1
            // 
            xrTableCell1.ExpressionBindings.AddRange(new ExpressionBinding[] { new ExpressionBinding("BeforePrint", "Text", "[NomeEmpresa]") });
            xrTableCell1.Multiline = true;
            xrTableCell1.Name = "xrTableCell1";
            xrTableCell1.StylePriority.UseTextAlignment = false;
            xrTableCell1.Text = "xrTableCell1";
            xrTableCell1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell1.Weight = 2.4446064769058706D;
            // 
            // xrTableCell2
            // 
            xrTableCell2.Multiline = true;
            xrTableCell2.Name = "xrTableCell2";
            xrTableCell2.StylePriority.UseTextAlignment = false;
            xrTableCell2.Text = "Página:";
            xrTableCell2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell2.Weight = 0.225896151467659D;
            // 
            // xrTableCell3
            // 
            xrTableCell3.Multiline = true;
            xrTableCell3.Name = "xrTableCell3";
            xrTableCell3.StylePriority.UseTextAlignment = false;
            xrTableCell3.Text = "1";
            xrTableCell3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            xrTableCell3.Weight = 0.3294973716264702D;
            // 
            // xrTableRow2
            // 
            xrTableRow2.Cells.AddRange(new XRTableCell[] { xrTableCell4, xrTableCell5, xrTableCell6 });
            xrTableRow2.Name = "xrTableRow2";
            xrTableRow2.Weight = 1D;
            // 
            // xrTableCell4
            // 
            xrTableCell4.ExpressionBindings.AddRange(new ExpressionBinding[] { new ExpressionBinding("BeforePrint", "Text", "[RazaoSocial]") });
            xrTableCell4.Multiline = true;
            xrTableCell4.Name = "xrTableCell4";
            xrTableCell4.StylePriority.UseTextAlignment = false;
            xrTableCell4.Text = "xrTableCell4";
            xrTableCell4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell4.Weight = 2.4446064769058706D;
            // 
            // xrTableCell5
            // 
            xrTableCell5.Multiline = true;
            xrTableCell5.Name = "xrTableCell5";
            xrTableCell5.StylePriority.UseTextAlignment = false;
            xrTableCell5.Text = "Data:";
            xrTableCell5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell5.Weight = 0.225896151467659D;
            // 
            // xrTableCell6
            // 
            xrTableCell6.ExpressionBindings.AddRange(new ExpressionBinding[] { new ExpressionBinding("BeforePrint", "Text", "[Data]") });
            xrTableCell6.Multiline = true;
            xrTableCell6.Name = "xrTableCell6";
            xrTableCell6.StylePriority.UseTextAlignment = false;
            xrTableCell6.Text = "das";
            xrTableCell6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            xrTableCell6.TextFormatString = "{0:dd/MM/yyyy}";
            xrTableCell6.Weight = 0.3294973716264702D;
            // 
            // xrLine1
            // 
            xrLine1.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrLine1.LocationFloat = new DevExpress.Utils.PointFloat(10F, 43.51718F);
            xrLine1.Name = "xrLine1";
            xrLine1.SizeF = new System.Drawing.SizeF(751.9999F, 15.47686F);
            xrLine1.StylePriority.UseBorders = false;
            // 
            // bottomMarginBand1
            // 
            bottomMarginBand1.Controls.AddRange(new XRControl[] { xrLabel3, xrLine4 });
            bottomMarginBand1.HeightF = 56.25F;
            bottomMarginBand1.Name = "bottomMarginBand1";
            bottomMarginBand1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            bottomMarginBand1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabel3
            // 
            xrLabel3.ExpressionBindings.AddRange(new ExpressionBinding[] { new ExpressionBinding("BeforePrint", "Text", "[NomeUsuario]") });
            xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(292.8334F, 23.25001F);
            xrLabel3.Multiline = true;
            xrLabel3.Name = "xrLabel3";
            xrLabel3.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrLabel3.SizeF = new System.Drawing.SizeF(479.1667F, 12.58333F);
            xrLabel3.StylePriority.UseTextAlignment = false;
            xrLabel3.Text = "AJUSTE DE INVENTÁRIO";
            xrLabel3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // xrLine4
            // 
            xrLine4.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLine4.Name = "xrLine4";
            xrLine4.SizeF = new System.Drawing.SizeF(772F, 23F);
            // 
            // detailBand1
            // 
            detailBand1.Controls.AddRange(new XRControl[] { xrLabel5, xrLine5, xrLabel4, xrTable2, xrLabel2 });
            detailBand1.HeightF = 459.375F;
            detailBand1.Name = "detailBand1";
            detailBand1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            detailBand1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabel5
            // 
            xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(564.8643F, 329.149F);
            xrLabel5.Multiline = true;
            xrLabel5.Name = "xrLabel5";
            xrLabel5.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrLabel5.SizeF = new System.Drawing.SizeF(114.5416F, 23F);
            xrLabel5.Text = "RESPONSÁVEL";
            // 
            // xrLine5
            // 
            xrLine5.LocationFloat = new DevExpress.Utils.PointFloat(457.9168F, 306.149F);
            xrLine5.Name = "xrLine5";
            xrLine5.SizeF = new System.Drawing.SizeF(311.8332F, 23F);
            // 
            // xrLabel4
            // 
            xrLabel4.ExpressionBindings.AddRange(new ExpressionBinding[] { new ExpressionBinding("BeforePrint", "Text", "[Data]") });
            xrLabel4.LocationFloat = new DevExpress.Utils.PointFloat(242.0791F, 294.6073F);
            xrLabel4.Multiline = true;
            xrLabel4.Name = "xrLabel4";
            xrLabel4.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrLabel4.SizeF = new System.Drawing.SizeF(201.5833F, 23F);
            xrLabel4.StylePriority.UseTextAlignment = false;
            xrLabel4.Text = "AJUSTE DE INVENTÁRIO";
            xrLabel4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            xrLabel4.TextFormatString = "{0:dd/MM/yyyy}";
            // 
            // xrTable2
            // 
            xrTable2.LocationFloat = new DevExpress.Utils.PointFloat(124.3929F, 50.7084F);
            xrTable2.Name = "xrTable2";
            xrTable2.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            xrTable2.Rows.AddRange(new XRTableRow[] { xrTableRow3, xrTableRow4, xrTableRow5, xrTableRow13, xrTableRow6, xrTableRow7, xrTableRow8, xrTableRow11, xrTableRow12, xrTableRow9, xrTableRow10 });
            xrTable2.SizeF = new System.Drawing.SizeF(319.2695F, 224.1072F);
            // 
            // xrTableRow3
            // 
            xrTableRow3.Cells.AddRange(new XRTableCell[] { xrTableCell7 });
            xrTableRow3.Name = "xrTableRow3";
            xrTableRow3.Weight = 1D;
            // 
            // xrTableCell7
            // 
            xrTableCell7.Multiline = true;
            xrTableCell7.Name = "xrTableCell7";
            xrTableCell7.Text = "REALIZAMOS AJUSTE DE INVENTÁRIO DO ITEM";
            xrTableCell7.Weight = 2D;
            // 
            // xrTableRow4
            // 
            xrTableRow4.Cells.AddRange(new XRTableCell[] { xrTableCell8 });
            xrTableRow4.Name = "xrTableRow4";
            xrTableRow4.Weight = 1D;
            // 
            // xrTableCell8
            // 
            xrTableCell8.ExpressionBindings.AddRange(new ExpressionBinding[] { new ExpressionBinding("BeforePrint", "Text", "[Descricao]") });
            xrTableCell8.Multiline = true;
            xrTableCell8.Name = "xrTableCell8";
            xrTableCell8.Text = "xrTableCell8";
            xrTableCell8.Weight = 2D;
            // 
            // xrTableRow5
            // 
            xrTableRow5.Cells.AddRange(new XRTableCell[] { xrTableCell12 });
            xrTableRow5.Name = "xrTableRow5";
            xrTableRow5.Weight = 1D;
            // 
            // xrTableCell12
            // 
            xrTableCell12.ExpressionBindings.AddRange(new ExpressionBinding[] { new ExpressionBinding("BeforePrint", "Text", "[TextoTipo]") });
            xrTableCell12.Multiline = true;
            xrTableCell12.Name = "xrTableCell12";
            xrTableCell12.Weight = 2D;
            // 
            // xrTableRow13
            // 
            xrTableRow13.Cells.AddRange(new XRTableCell[] { xrTableCell16 });
            xrTableRow13.Name = "xrTableRow13";
            xrTableRow13.Weight = 1D;
            // 
            // xrTableCell16
            // 
            xrTableCell16.Multiline = true;
            xrTableCell16.Name = "xrTableCell16";
            xrTableCell16.Weight = 2D;
            // 
            // xrTableRow6
            // 
            xrTableRow6.Cells.AddRange(new XRTableCell[] { xrTableCell13 });
            xrTableRow6.Name = "xrTableRow6";
            xrTableRow6.Weight = 1D;
            // 
            // xrTableCell13
            // 
            xrTableCell13.Multiline = true;
            xrTableCell13.Name = "xrTableCell13";
            xrTableCell13.Text = "MOTIVO:";
            xrTableCell13.Weight = 2D;
            // 
            // xrTableRow7
            // 
            xrTableRow7.Cells.AddRange(new XRTableCell[] { xrTableCell9 });
            xrTableRow7.Name = "xrTableRow7";
            xrTableRow7.Weight = 1D;
            // 
            // xrTableCell9
            // 
            xrTableCell9.Multiline = true;
            xrTableCell9.Name = "xrTableCell9";
            xrTableCell9.Weight = 2D;
            // 
            // xrTableRow8
            // 
            xrTableRow8.Cells.AddRange(new XRTableCell[] { xrTableCell17, xrTableCell18 });
            xrTableRow8.Name = "xrTableRow8";
            xrTableRow8.Weight = 1D;
            // 
            // xrTableCell17
            // 
            xrTableCell17.Multiline = true;
            xrTableCell17.Name = "xrTableCell17";
            xrTableCell17.Text = "NÚMERO DO DOCUMENTO:";
            xrTableCell17.Weight = 1.1749001181453376D;
            // 
            // xrTableCell18
            // 
            xrTableCell18.ExpressionBindings.AddRange(new ExpressionBinding[] { new ExpressionBinding("BeforePrint", "Text", "[InfoModel].[NumeroNotaFiscal]") });
            xrTableCell18.Multiline = true;
            xrTableCell18.Name = "xrTableCell18";
            xrTableCell18.StylePriority.UseTextAlignment = false;
            xrTableCell18.Text = "xrTableCell18";
            xrTableCell18.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            xrTableCell18.Weight = 0.8250998818546622D;
            // 
            // xrTableRow11
            // 
            xrTableRow11.Cells.AddRange(new XRTableCell[] { xrTableCell10, xrTableCell11 });
            xrTableRow11.Name = "xrTableRow11";
            xrTableRow11.Weight = 1D;
            // 
            // xrTableCell10
            // 
            xrTableCell10.Multiline = true;
            xrTableCell10.Name = "xrTableCell10";
            xrTableCell10.Text = "QUANTIDADE:";
            xrTableCell10.Weight = 1D;
            // 
            // xrTableCell11
            // 
            xrTableCell11.ExpressionBindings.AddRange(new ExpressionBinding[] { new ExpressionBinding("BeforePrint", "Text", "[InfoModel].[Quantidade]") });
            xrTableCell11.Multiline = true;
            xrTableCell11.Name = "xrTableCell11";
            xrTableCell11.StylePriority.UseTextAlignment = false;
            xrTableCell11.Text = "xrTableCell11";
            xrTableCell11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            xrTableCell11.TextFormatString = "{0:#.00}";
            xrTableCell11.Weight = 1D;
            // 
            // xrTableRow12
            // 
            xrTableRow12.Cells.AddRange(new XRTableCell[] { xrTableCell14, xrTableCell15 });
            xrTableRow12.Name = "xrTableRow12";
            xrTableRow12.Weight = 1D;
            // 
            // xrTableCell14
            // 
            xrTableCell14.Multiline = true;
            xrTableCell14.Name = "xrTableCell14";
            xrTableCell14.Text = "VALOR:";
            xrTableCell14.Weight = 1D;
            // 
            // xrTableCell15
            // 
            xrTableCell15.ExpressionBindings.AddRange(new ExpressionBinding[] { new ExpressionBinding("BeforePrint", "Text", "[InfoModel].[ValTotalNotaItem]") });
            xrTableCell15.Multiline = true;
            xrTableCell15.Name = "xrTableCell15";
            xrTableCell15.StylePriority.UseTextAlignment = false;
            xrTableCell15.Text = "xrTableCell15";
            xrTableCell15.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            xrTableCell15.TextFormatString = "{0:N}";
            xrTableCell15.Weight = 1D;
            // 
            // xrTableRow9
            // 
            xrTableRow9.Cells.AddRange(new XRTableCell[] { xrTableCell19, xrTableCell20 });
            xrTableRow9.Name = "xrTableRow9";
            xrTableRow9.Weight = 1D;
            // 
            // xrTableCell19
            // 
            xrTableCell19.Multiline = true;
            xrTableCell19.Name = "xrTableCell19";
            xrTableCell19.Text = "Base ICMS Retido:";
            xrTableCell19.Weight = 1D;
            // 
            // xrTableCell20
            // 
            xrTableCell20.ExpressionBindings.AddRange(new ExpressionBinding[] { new ExpressionBinding("BeforePrint", "Text", "[InfoModel].[ValBaseIcmRetido]") });
            xrTableCell20.Multiline = true;
            xrTableCell20.Name = "xrTableCell20";
            xrTableCell20.StylePriority.UseTextAlignment = false;
            xrTableCell20.Text = "xrTableCell20";
            xrTableCell20.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            xrTableCell20.Weight = 1D;
            // 
            // xrTableRow10
            // 
            xrTableRow10.Cells.AddRange(new XRTableCell[] { xrTableCell21, xrTableCell22 });
            xrTableRow10.Name = "xrTableRow10";
            xrTableRow10.Weight = 1D;
            // 
            // xrTableCell21
            // 
            xrTableCell21.Multiline = true;
            xrTableCell21.Name = "xrTableCell21";
            xrTableCell21.Text = "Valor ICMS Retido:";
            xrTableCell21.Weight = 1D;
            // 
            // xrTableCell22
            // 
            xrTableCell22.ExpressionBindings.AddRange(new ExpressionBinding[] { new ExpressionBinding("BeforePrint", "Text", "[InfoModel].[ValIcmsRetido]") });
            xrTableCell22.Multiline = true;
            xrTableCell22.Name = "xrTableCell22";
            xrTableCell22.StylePriority.UseTextAlignment = false;
            xrTableCell22.Text = "xrTableCell22";
            xrTableCell22.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            xrTableCell22.Weight = 1D;
            // 
            // xrLabel2
            // 
            xrLabel2.Font = new DevExpress.Drawing.DXFont("Arial", 12F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(293F, 13F);
            xrLabel2.Multiline = true;
            xrLabel2.Name = "xrLabel2";
            xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            xrLabel2.SizeF = new System.Drawing.SizeF(221.3334F, 18.86308F);
            xrLabel2.StylePriority.UseFont = false;
            xrLabel2.Text = "AJUSTE DE INVENTÁRIO";
            // 
            // objectDataSource1
            // 
            objectDataSource1.DataSource = typeof(AjusteInventarioRequest);
            objectDataSource1.Name = "objectDataSource1";
            // 
            // AjusteInventarioReport
            // 
            Bands.AddRange(new Band[] { topMarginBand1, bottomMarginBand1, detailBand1 });
            ComponentStorage.AddRange(new System.ComponentModel.IComponent[] { objectDataSource1 });
            DataSource = objectDataSource1;
            Font = new DevExpress.Drawing.DXFont("Arial", 9.75F);
            Margins = new DevExpress.Drawing.DXMargins(39F, 39F, 124.2045F, 56.25F);
            Version = "23.1";
            ((System.ComponentModel.ISupportInitialize)xrTable1).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable2).EndInit();
            ((System.ComponentModel.ISupportInitialize)objectDataSource1).EndInit();
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
        }

        #endregion
    }
}
