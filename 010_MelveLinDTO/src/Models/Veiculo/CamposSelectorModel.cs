/*
 * Pairs a Valor with a Nome; both are plain strings.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class CamposSelectorModel
    {
        public string Valor { get; set; }
        public string Nome { get; set; }
    }
}
