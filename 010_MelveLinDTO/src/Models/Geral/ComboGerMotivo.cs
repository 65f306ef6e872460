/*
 * One dropdown entry: a reason code with its display description.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ComboGerMotivo
    {
        public string DescricaoMotivo { get; set; }
        public string Motivo { get; set; }
    }
}
