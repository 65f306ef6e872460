/*
 * A single bool that tells the caller whether the import button is enabled.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class SaidaCheckboxNfRefNotaCancelResult
    {
        public bool HabilitaBotaoImportar { get; set; }
    }
}
