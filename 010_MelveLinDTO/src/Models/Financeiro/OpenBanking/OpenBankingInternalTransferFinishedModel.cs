namespace MelveLin.DTO.Models.Financeiro.OpenBanking
{
    public class OpenBankingInternalTransferFinishedModel
    {
        public string TargetId { get; set; }
        public string TargetData { get; set; }
    }
}
