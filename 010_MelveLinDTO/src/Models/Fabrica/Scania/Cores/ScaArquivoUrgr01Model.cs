/*
 * Collects a file's segments: one UNH, one BGM, one UNT and a list of RFA segments.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoUrgr01Model
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }

        public ScaSegmentoBgmModel SegmentoBgm { get; set; }

        /// <summary>
        /// The constructor creates this list empty, so an instance with no RFA segments has an
        /// empty list, not null.
        /// </summary>
        public List<ScaSegmentoRfaModel> ListaSegmentoRfa { get; set; }

        public ScaSegmentoUntModel SegmentoUnt { get; set; }

        public ScaArquivoUrgr01Model()
        {
            SegmentoUnh = new ScaSegmentoUnhModel();
            SegmentoBgm = new ScaSegmentoBgmModel();
            ListaSegmentoRfa = new List<ScaSegmentoRfaModel>();
            SegmentoUnt = new ScaSegmentoUntModel();
        }
    }
}
