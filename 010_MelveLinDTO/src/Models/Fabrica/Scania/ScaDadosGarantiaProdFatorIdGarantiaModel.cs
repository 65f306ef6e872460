namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaDadosGarantiaProdFatorIdGarantiaModel
    {
        public int IdGarantia { get; set; }
    }
}
