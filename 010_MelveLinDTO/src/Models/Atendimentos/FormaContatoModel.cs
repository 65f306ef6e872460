/*
 * Pairs a numeric FormaContato code with its text description.
 */
namespace MelveLin.DTO.Models.Atendimentos
{
    public class FormaContatoModel
    {
        public int FormaContato { get; set; }

        public string DescricaoFormaContato { get; set; }
    }
}
