/*
 * Bundles single UNH, BGM and UNT segments with a repeated list of RK segments for one file.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoUrgnotModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }

        public ScaSegmentoBgmModel SegmentoBgm { get; set; }

        public List<ScaSegmentoRkModel> ListaSegmentoRk { get; set; }

        public ScaSegmentoUntModel SegmentoUnt { get; set; }

        /// <summary>
        /// Every property starts non-null and the list starts empty, so segments can be added
        /// straight away.
        /// </summary>
        public ScaArquivoUrgnotModel()
        {
            SegmentoUnh = new ScaSegmentoUnhModel();
            SegmentoBgm = new ScaSegmentoBgmModel();
            ListaSegmentoRk = new List<ScaSegmentoRkModel>();
            SegmentoUnt = new ScaSegmentoUntModel();
        }
    }
}
