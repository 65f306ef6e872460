namespace MelveLin.DTO.Models.Faturamento
{
    public class FluxoDiarioModel
    {
        public int Dia { get; set; }
        public int Quantidade { get; set; }
    }
}
