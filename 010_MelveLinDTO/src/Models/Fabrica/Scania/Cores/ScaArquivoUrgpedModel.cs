/*
 * Models one file as one UNH, one BGM and one UNT segment, plus any number of RA segments.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoUrgpedModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }

        public ScaSegmentoBgmModel SegmentoBgm { get; set; }

        public List<ScaSegmentoRaModel> ListaSegmentoRa { get; set; }

        public ScaSegmentoUntModel SegmentoUnt { get; set; }

        public ScaArquivoUrgpedModel()
        {
            SegmentoUnh = new ScaSegmentoUnhModel();
            SegmentoBgm = new ScaSegmentoBgmModel();
            ListaSegmentoRa = new List<ScaSegmentoRaModel>();
            // Like the other segments, UNT gets a fresh default instance, so none of the four
            // properties starts null.
            SegmentoUnt = new ScaSegmentoUntModel();
        }
    }
}
