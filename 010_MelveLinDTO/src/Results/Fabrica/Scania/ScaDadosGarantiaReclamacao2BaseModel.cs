namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaDadosGarantiaReclamacao2BaseModel
    {
        public int IdGarantiaReclama2 { get; set; }
    }
}
