/*
 * Nullable Nivel and Descricao pair; the empty constructor leaves both null and the other assigns
 * its arguments unchanged, nulls included.
 */
namespace MelveLin.DTO.Models.Contabilidade
{
    public class NivelConta
    {
        public string? Nivel { get; set; }
        public string? Descricao { get; set; }

        public NivelConta()
        {
        }

        public NivelConta(string? nivel, string? descricao)
        {
            Nivel = nivel;
            Descricao = descricao;
        }
    }
}
