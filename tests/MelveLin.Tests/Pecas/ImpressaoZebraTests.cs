/*
 * Builds an ImpressaoZebra with two labels and compares the whole string from GerarImpressao, in
 * which every ZPL command is followed by one space. The first label carries text fields and shows
 * wrapping and truncation. The second label carries one barcode of each symbology.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using Xunit;

namespace MelveLin.Tests.Pecas
{
    // ZPL for part labels: each label in ^XA ... ^XZ, text split into lines of LinhaLargura characters
    // LinhaAltura dots apart (font A 30), barcodes as ^BY5,2,height then the symbology command.
    public class ImpressaoZebraTests
    {
        [Fact]
        public void GerarImpressao_wraps_each_label_and_splits_text_into_the_given_lines()
        {
            var impressao = new ImpressaoZebra
            {
                Etiquetas = new List<DadosConsolidadosEtiqueta>
                {
                    new DadosConsolidadosEtiqueta
                    {
                        // Wrap trace: the 25 letters at LinhaLargura 10 give ABCDEFGHIJ,
                        // KLMNOPQRST and UVWXY at Y 50, 70 and 90, each line adding LinhaAltura
                        // 20. The fixed text at width 6 keeps only FILTRO because LinhaQtd is 1.
                        Dados = new List<DadosConsolidadosDadosEtiquetas>
                        {
                            new DadosConsolidadosDadosEtiquetas { TipoDado = TipoCamposEtiqueta.TextoCadastro, Texto = "ABCDEFGHIJKLMNOPQRSTUVWXY",
                                PosicaoX = 20, PosicaoY = 50, LinhaLargura = 10, LinhaAltura = 20, LinhaQtd = 3 },
                            new DadosConsolidadosDadosEtiquetas { TipoDado = TipoCamposEtiqueta.TextoFixo, Texto = "FILTRO DE OLEO",
                                PosicaoX = 5, PosicaoY = 10, LinhaLargura = 6, LinhaAltura = 30, LinhaQtd = 1 },
                        }
                    },
                    new DadosConsolidadosEtiqueta
                    {
                        Dados = new List<DadosConsolidadosDadosEtiquetas>
                        {
                            new DadosConsolidadosDadosEtiquetas { TipoDado = TipoCamposEtiqueta.CodigoBarras, TipoBarras = TipoCodigoBarras.Code39,
                                Texto = "7891234", PosicaoX = 10, PosicaoY = 150, LinhaAltura = 60 },
                            new DadosConsolidadosDadosEtiquetas { TipoDado = TipoCamposEtiqueta.CodigoBarras, TipoBarras = TipoCodigoBarras.Code128,
                                Texto = "A1", PosicaoX = 10, PosicaoY = 250, LinhaAltura = 40 },
                            new DadosConsolidadosDadosEtiquetas { TipoDado = TipoCamposEtiqueta.CodigoBarras, TipoBarras = TipoCodigoBarras.Ean13,
                                Texto = "789123456789", PosicaoX = 10, PosicaoY = 350, LinhaAltura = 40 },
                        }
                    },
                }
            };

            // Each text field repeats its own ^CFA,30 before its lines. A barcode takes its ^BY
            // height from LinhaAltura, and Code 39 is written as ^B3.
            Assert.Equal(
                "^XA ^CFA,30 ^FO20,50^FDABCDEFGHIJ^FS ^FO20,70^FDKLMNOPQRST^FS ^FO20,90^FDUVWXY^FS " +
                "^CFA,30 ^FO5,10^FDFILTRO^FS ^XZ " +                       // text past LinhaQtd lines is dropped
                "^XA ^BY5,2,60^FO10,150^B3^FD7891234^FS ^BY5,2,40^FO10,250^BC^FDA1^FS ^BY5,2,40^FO10,350^BE^FD789123456789^FS ^XZ ",  // ZPL: ^BC Code 128, ^BE EAN-13
                impressao.GerarImpressao());
        }
    }
}
