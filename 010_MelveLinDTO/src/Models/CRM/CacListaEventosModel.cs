/*
 * Pairs an int empresa with an evento string.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacListaEventosModel
    {
        public int empresa { get; set; }
        public string evento { get; set; }
    }
}
