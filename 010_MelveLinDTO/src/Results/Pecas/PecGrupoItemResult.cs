/*
 * Represents a parts group, keyed by brand and group number, with its description.
 */
namespace MelveLin.DTO.Results.Pecas
{
    public class PecGrupoItemResult
    {
        public string Marca { get; set; }

        public int Grupo { get; set; }

        public string DesGrupo { get; set; }
    }
}
