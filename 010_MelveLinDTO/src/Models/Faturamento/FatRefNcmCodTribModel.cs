namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Model da entidade FatRefNcmCodTrib
    /// </summary>
    public class FatRefNcmCodTribModel
    {
    }
}
