/*
 * Empresa and Cargo together identify a CacCargo record; both read 0 when unset.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacCargoBaseModel
    {
        public int Empresa { get; set; }
        public int Cargo { get; set; }
    }
}
