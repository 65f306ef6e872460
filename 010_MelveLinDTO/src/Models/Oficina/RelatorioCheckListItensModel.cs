/*
 * Describes one item row with an Id, an Ordem number, two text fields and an IsCheck flag that
 * defaults to false.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class RelatorioCheckListItensModel
    {
        public int Id { get; set; }
        public int Ordem { get; set; }
        public string Descricao { get; set; }
        public string Observacao { get; set; }
        public bool IsCheck { get; set; }
    }
}
