/*
 * Holds Origem plus the *OrigemTrans key fields and FormaContato; all numbers read 0 when unset.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacContatoOrigemModel
    {
        public string Origem { get; set; }
        public int EmpresaOrigemTrans { get; set; }
        public int RevendaOrigemTrans { get; set; }
        public long ContatoOrigemTrans { get; set; }
        public int FormaContato { get; set; }
    }
}
