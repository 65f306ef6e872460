/*
 * Two lowercase-named strings: descricaoAjuda help text and the descricaoExclusao description.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class MotivoExclusaoVW
    {
        public string descricaoAjuda { get; set; }
        public string descricaoExclusao { get; set; }
    }
}
