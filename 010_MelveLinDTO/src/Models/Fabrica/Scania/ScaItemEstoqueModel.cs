namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaItemEstoqueModel : ScaItemEstoqueBaseModel
    {
        public int Empresa { get; set; }
        public int ItemEstoque { get; set; }
    }
}
