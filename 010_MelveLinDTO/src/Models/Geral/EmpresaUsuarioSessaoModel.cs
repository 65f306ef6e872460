/*
 * Describes a company and revenda pair with its trade name and two single-character flags,
 * EmpresaLogada and EmpresaPadrao.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class EmpresaUsuarioSessaoModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string NomeFantasia { get; set; }

        public char EmpresaLogada { get; set; }

        public char EmpresaPadrao { get; set; }
    }
}
