/*
 * Describes one question by its position, text and one-character type.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class QuestoesModel
    {
        public int Ordem { get; set; }
        public string Questao { get; set; }
        public char Tipo { get; set; }
    }
}
