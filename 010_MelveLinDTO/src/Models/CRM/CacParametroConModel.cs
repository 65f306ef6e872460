
/*
 * TipoContatoCon and SubTipoContatoCon are long, the other two int; all four are nullable.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacParametroConModel
    {
        public long? TipoContatoCon { get; set; }
        public long? SubTipoContatoCon { get; set; }
        public int? FormaContatoCon { get; set; }
        public int? OrigemTrafegoCon { get; set; }
    }
}
