namespace MelveLin.DTO.Models.VeiAvaliacaoOpcionais
{
    public class VeiOpcionalAvalModel : VeiOpcionalAvalBaseModel
    {
        public int Empresa { get; set; }
    }
}
