/*
 * One checklist question with two answer codes; both chars are nullable, so either can be left
 * unset.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ChecklistRevisaoCQModel
    {
        public int ID { get; set; }
        public string Pergunta { get; set; }
        public char? Situacao { get; set; }
        public char? AjusteFeito { get; set; }
    }
}
