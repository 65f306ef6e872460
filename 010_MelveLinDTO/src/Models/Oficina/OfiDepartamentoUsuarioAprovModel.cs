/*
 * One approving user of a department in a company and dealership.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiDepartamentoUsuarioAprovModel
    {
        public int Usuario { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Departamento { get; set; }
    }
}
