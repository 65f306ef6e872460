/*
 * Pairs a string Id with a Descricao as one selectable item.
 */
namespace MelveLin.DTO.Results.Geral.Compartilhado
{
    public class ItemComboResult
    {
        public string Id { get; set; }

        public string Descricao { get; set; }
    }
}
