/*
 * A cycle model with model, brand, family description and its own description.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCicloModeloModel
    {
        public int Id { get; set; }
        public string Modelo { get; set; }
        public string Marca { get; set; }
        public string DesFamilia { get; set; }
        public string Descricao { get; set; }
    }
}
