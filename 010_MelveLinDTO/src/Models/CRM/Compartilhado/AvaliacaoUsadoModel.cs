/*
 * Pairs an int Avaliacao with its DesAvaliacao text.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class AvaliacaoUsadoModel
    {
        public int Avaliacao { get; set; }
        public string DesAvaliacao { get; set; }
    }
}
