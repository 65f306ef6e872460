/*
 * Segment code paired with its description text.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class SqlSegmento
    {
        public string DesSegmento { get; set; }
        public int Segmento { get; set; }
    }
}
