/*
 * Three strings describing one FormaContato, each null until set.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacFormaContatoSimplificadoModel
    {
        public string DescricaoFormaContato { get; set; }
        public string FormaContato { get; set; }
        public string TipoFormaContato { get; set; }
    }
}
