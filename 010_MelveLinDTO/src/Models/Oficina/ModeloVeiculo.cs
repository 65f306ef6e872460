/*
 * A vehicle model code and its description, with lowercase snake-case property names.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ModeloVeiculo
    {
        public string modelo { get; set; }
        public string des_modelo { get; set; }
    }
}
