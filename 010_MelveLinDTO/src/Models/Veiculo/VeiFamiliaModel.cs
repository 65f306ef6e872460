/*
 * Lightweight family listing with lowercase property names. Only empresa and familia are numeric;
 * every other field, including familiaGrupo, is a string.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiFamiliaModel
    {
        public int empresa { get; set; }

        public int familia { get; set; }

        public string desFamilia { get; set; }

        public string novoUsado { get; set; }

        public string marca { get; set; }

        public string tipoFamilia { get; set; }

        public string familiaGrupo { get; set; }
    }
}
