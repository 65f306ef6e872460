namespace MelveLin.DTO.Models.VeiAvaliacaoOpcionais
{
    public class VeiOpcionalAvalModel : VeiOpcionalAvalBaseModel
    {
        public int Empresa { get; set; }
        public string InativoConsultas { get; set; }
        public string OpcionalAval { get; set; }
    }
}
