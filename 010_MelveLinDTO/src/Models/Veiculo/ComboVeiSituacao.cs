/*
 * Pairs a Situacao code with its DesSituacao text, both as plain strings.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ComboVeiSituacao
    {
        public string Situacao { get; set; }
        public string DesSituacao { get; set; }
    }
}
