/*
 * One tool line of a pick list: code, description, location, order number, quantity and a note;
 * PecItensRomaneioModel holds a list of these.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class ItemRomaneioFerramentas
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public string Locacao { get; set; }
        public int NroOs { get; set; }
        public decimal Quantidade { get; set; }
        public string Observacao { get; set; }
    }
}
