/*
 * Holds Empresa and Cor, the pair VeiCorInternaEstruturaUpdateModel uses to identify a record.
 */
namespace MelveLin.DTO.Models.VeiCoresInternas
{
    public class VeiCorInternaBaseModel
    {
        public int Empresa { get; set; }
        public string Cor { get; set; }
    }
}
