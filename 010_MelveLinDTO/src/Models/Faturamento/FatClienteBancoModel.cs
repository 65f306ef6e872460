namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteBancoModel : FatClienteBancoBaseModel
    {
        public string OutroTitular { get; set; }
        public char Terceiro { get; set; }
        public int Cliente { get; set; }
        public string ContaCorrente { get; set; }
        public char ContaDeposito { get; set; }
    }
}
