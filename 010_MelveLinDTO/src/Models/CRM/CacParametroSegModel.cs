
/*
 * Same shape as CacParametroConModel with Seg suffixes: two nullable long codes and two nullable
 * int codes.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacParametroSegModel
    {
        public long? TipoContatoSeg { get; set; }
        public long? SubTipoContatoSeg { get; set; }
        public int? FormaContatoSeg { get; set; }
        public int? OrigemTrafegoSeg { get; set; }
    }
}
