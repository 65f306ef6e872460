namespace MelveLin.DTO.Models.VeiAvaliacaoOpcionais
{
    public class VeiOpcionalAvalBaseModel
    {
        public string OpcionalAval { get; set; }
    }
}
