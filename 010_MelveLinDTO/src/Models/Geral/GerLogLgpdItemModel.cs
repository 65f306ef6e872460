/*
 * A numbered Sequencia paired with one Informacao string.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerLogLgpdItemModel
    {
        public int Sequencia { get; set; }
        public string Informacao { get; set; }
    }
}
