
/*
 * Returns two button-enable flags and an optional MensagemToast string.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class DeletaItemNotaEntradaResult
    {


        public bool BtnCondPagtoEnabled { get; set; }
        public bool BtnTotalizaEnabled { get; set; }
        public string? MensagemToast { get; set; }
        
    }
}
