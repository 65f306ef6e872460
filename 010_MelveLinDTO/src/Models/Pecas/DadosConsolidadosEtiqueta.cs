/*
 * Collects the positioned elements of a consolidated label; each element gives coordinates, text,
 * line dimensions and the data and barcode types to print with.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    public class DadosConsolidadosEtiqueta
    {
        /// <summary>
        /// Dados starts null, so a list must be assigned before any element is added.
        /// </summary>
        public List<DadosConsolidadosDadosEtiquetas> Dados { get; set; }
    }

    public class DadosConsolidadosDadosEtiquetas
    {
        public int PosicaoX { get; set; }
        public int PosicaoY { get; set; }
        public string Texto { get; set; }
        public int LinhaLargura { get; set; }
        public int LinhaAltura { get; set; }
        public int LinhaQtd { get; set; }
        public TipoCamposEtiqueta TipoDado { get; set; }
        public TipoCodigoBarras TipoBarras { get; set; }
    }
}
