/*
 * SegmentoResponse holds one-string objects and FraSegmentoResponse holds plain strings, mirroring
 * the Montadora types. Nothing here converts between them.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Tordavo
{
    public class SegmentoCod
    {
        public string Segmento { get; set; }
    }

    public class SegmentoResponse
    {
        public List<SegmentoCod> Segmentos { get; set; }
    }

    public class FraSegmentoResponse
    {
        public List<string> Segmentos { get; set; }
    }
}
