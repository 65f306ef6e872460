/*
 * Represents an item with a long id, a description, a nested group, a brand id, a unit of measure
 * and a cdItemApollo string.
 */
namespace MelveLin.DTO.Results.Recapagem
{
    public class JunItemResult
    {
        public long id { get; set; }
        public string descricao { get; set; }
        public JunGrupoResult grupo { get; set; }
        public int idMarca { get; set; }
        public string unMedida { get; set; }
        public string cdItemApollo { get; set; }
    }
}
