/*
 * Ficha and Contato are doubles, so integer codes beyond 2^53 lose precision.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacContatoFichaModel
    {
        public double Ficha { get; set; }
        public double Contato { get; set; }
    }
}
