/*
 * Sync reply adding the field name and remote id to the type/msg pair.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class RetornoSimovaSincronizacaoModel : RetornoSimovaModel
    {
        public string field { get; set; }
        public string id { get; set; }
    }
}
