/*
 * Represents one file as single UNH, BGM and UNT segments with a list of RNA segments.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoUrgscnModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }

        public ScaSegmentoBgmModel SegmentoBgm { get; set; }

        public List<ScaSegmentoRnaModel> ListaSegmentoRna { get; set; }

        public ScaSegmentoUntModel SegmentoUnt { get; set; }

        /// <summary>
        /// Sets all four properties; until it is replaced, the default BGM segment carries the
        /// construction date as yyMMdd in Data.
        /// </summary>
        public ScaArquivoUrgscnModel()
        {
            SegmentoUnh = new ScaSegmentoUnhModel();
            SegmentoBgm = new ScaSegmentoBgmModel();
            ListaSegmentoRna = new List<ScaSegmentoRnaModel>();
            SegmentoUnt = new ScaSegmentoUntModel();
        }
    }
}
