namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    public class SaleForceHyundaiProposal_cModel
    {
    }
}
