namespace MelveLin.DTO.Models.Financeiro.OpenBanking
{
    public class OpenBankingExternalTransferFinishedModel
    {
        public string TargetId { get; set; }
        public string TargetData { get; set; }
    }
}
