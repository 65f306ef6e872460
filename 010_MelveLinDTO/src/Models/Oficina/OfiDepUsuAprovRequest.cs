/*
 * Assigns approving users, passed as one string, to a department of a company and dealership.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiDepUsuAprovRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Departamento { get; set; }
        public string UsuariosSelecionados { get; set; }
    }
}
