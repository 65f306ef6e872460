/*
 * Holds a DateTime? and a string form side by side.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class PrevisaoEmplacamentoModel
    {
        public DateTime? DataEmplacamentoDate { get; set; }
        public string DataEmplacamento { get; set; }
    }
}
