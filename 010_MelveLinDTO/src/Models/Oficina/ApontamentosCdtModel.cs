namespace MelveLin.DTO.Models.Oficina
{
    public class ApontamentosCdtModel
    {
        public string Mecanico { get; set; }
        public string Nome { get; set; }
    }
}
