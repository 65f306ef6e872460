/*
 * A TipoFormaContato with its description and two int totals, which read 0 when unset.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacFormaContatoTotalizacaoModel
    {
        public string TipoFormaContato { get; set; }
        public int TotalClientes { get; set; }
        public int TotalPropostas { get; set; }
        public string DescricaoFormaContato { get; set; }
    }
}
