/*
 * Builds one ZPL print string from the Etiquetas list: each label is framed by ^XA and ^XZ, and
 * each of its fields becomes either a barcode command or one or more text lines. GerarImpressao
 * walks the labels in order and hands each field to CmdCodigoBarras or CmdTexto, which read
 * position, line size and text from the field and return command fragments that are appended as
 * they are. Etiquetas must be assigned before GerarImpressao is called.
 */
using MelveLin.DTO.Models.Pecas;
using System.Collections.Generic;
using System.Text;

namespace MelveLin.Pecas.Modulos
{
    public class ImpressaoZebra : IImpressaoEtiquetaBase
    {
        private const string CmdInicioEtiqueta = "^XA ";
        private const string CmdFinalEtiqueta = "^XZ ";

        public List<DadosConsolidadosEtiqueta> Etiquetas { get; set; }

        public string GerarImpressao()
        {
            StringBuilder sbEtiquetas = new StringBuilder();
            foreach (var etiqueta in Etiquetas)
            {

                sbEtiquetas.Append(CmdInicioEtiqueta);

                foreach (var dados in etiqueta.Dados)
                {
                    if (dados.TipoDado == TipoCamposEtiqueta.CodigoBarras)
                    {
                        sbEtiquetas.Append(CmdCodigoBarras(dados));
                    }
                    else
                    {
                        sbEtiquetas.Append(CmdTexto(dados));
                    }
                }

                sbEtiquetas.Append(CmdFinalEtiqueta);
            }

            return sbEtiquetas.ToString();
        }

        private string CmdTexto(DadosConsolidadosDadosEtiquetas dados)
        {
            // ^CFA,30 sets font A at height 30 as the default for the text fields that follow.
            StringBuilder stringBuilder = new StringBuilder("^CFA,30 ");
            var texto = dados.Texto;
            
            // Text is cut into chunks of LinhaLargura characters, one per line, each placed
            // LinhaAltura below the previous; e.g. 25 characters with LinhaLargura 10, LinhaQtd 3,
            // PosicaoY 50 and LinhaAltura 30 give lines at Y 50, 80 and 110 holding 10, 10 and 5
            // characters. Characters beyond LinhaQtd lines are dropped, and lines past the end of
            // the text still get an empty field.
            for (int i = 0; i < dados.LinhaQtd; i++)
            {
                stringBuilder.Append("^FO" + dados.PosicaoX + "," + (dados.PosicaoY + (dados.LinhaAltura * i)));

                if (texto.Length > dados.LinhaLargura)
                {
                    stringBuilder.Append("^FD" + texto.Substring(0, dados.LinhaLargura) + "^FS ");
                    texto = texto.Substring(dados.LinhaLargura, texto.Length - dados.LinhaLargura);
                }
                else
                {
                    stringBuilder.Append("^FD" + texto + "^FS ");
                    texto = "";
                }
            }

            return stringBuilder.ToString();
        }

        private string CmdCodigoBarras(DadosConsolidadosDadosEtiquetas dados)
        {
            // ^BY5,2,h sets module width 5, wide-to-narrow ratio 2 and bar height LinhaAltura.
            StringBuilder stringBuilder = new StringBuilder("^BY5,2," + dados.LinhaAltura);

            stringBuilder.Append("^FO" + dados.PosicaoX + "," + dados.PosicaoY);

            // Only Code128, Code39 and Ean13 append a symbology command; any other TipoBarras
            // leaves none before the ^FD data.
            switch (dados.TipoBarras)
            {
                case TipoCodigoBarras.Code128: stringBuilder.Append("^BC");
                    break;
                case TipoCodigoBarras.Code39: stringBuilder.Append("^B3");
                    break;
                case TipoCodigoBarras.Ean13: stringBuilder.Append("^BE");
                    break;
            }

            stringBuilder.Append("^FD" + dados.Texto + "^FS ");

            return stringBuilder.ToString();
        }
    }
}
