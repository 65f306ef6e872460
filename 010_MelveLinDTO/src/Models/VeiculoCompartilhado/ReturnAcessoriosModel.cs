/*
 * Result row for an accessory, where code, description and value may all be null.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ReturnAcessoriosModel
    {
        public int? Acessorio { get; set; }
        public string Descricao { get; set; }
        public double? Valor { get; set; }
    }
}
