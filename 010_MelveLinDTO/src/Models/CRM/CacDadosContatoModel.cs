/*
 * Four optional contact codes, all int?, so each is null when not given.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacDadosContatoModel
    {
        public int? FormaContato { get; set; }
        public int? SubTipoContato { get; set; }
        public int? TipoContato { get; set; }
        public int? OrigemTrafego { get; set; }
    }
}
