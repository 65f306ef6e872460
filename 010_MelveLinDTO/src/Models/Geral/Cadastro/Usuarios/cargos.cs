/*
 * Holds a single cargo description string, with no key and no validation.
 */
namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class cargos
    {
        public string desCargo { get; set; }
    }
}
