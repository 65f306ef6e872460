/*
 * The key of a vehicle check: company, dealership and contact.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCheckVeiculoBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
    }
}
