/*
 * Groups string constants that callers use instead of repeating literals. The values are
 * case-sensitive under ordinary string comparison, so "loyaltyvalidation" and "loyaltyActivation"
 * must be matched exactly as written. Because they are const, their values are compiled into
 * calling assemblies, and a change here only takes effect in callers after those callers are
 * rebuilt.
 */
namespace MelveLin.DTO.Models.BeltaroPromo
{
    public class BeltaroPromoStatusModel
    {
        public const string Sales = "sales";
        public const string Finish = "finish";
        public const string Commit = "commit";
        public const string RollbBack = "rollback";
        public const string Inti = "inti";
        public const string Total = "total";
        public const string Payment = "payment";
        public const string RequestTransaction = "requestTransaction";
        public const string Loyaltyvalidation = "loyaltyvalidation";
        public const string LoyaltyActivation = "loyaltyActivation";
        public const string LoyaltyTransfer = "loyaltyTransfer";
        public const string LoyaltyVoid = "loyaltyVoid";
        public const string LoyaltyAssign = "loyaltyAssign";
        public const string Transactionrequest = "transactionrequest";
        public const string ReturnFinish = "returnFinish";
        public const string CatalogRedeemValidation = "catalogRedeemValidation";
        public const string Loyaltyvalidtionex = "loyaltyvalidtionex";
        public const string Finishex = "finishex";
        public const string Prices = "prices";
        public const string FrenteCaixa = "frentecaixa";
        public const string SalFinCom = "salfincom";
    }
}
