/*
 * Result flags from importing an adjustment or reversal note; both are false unless set.
 */
namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class ImportaNotaAjusteEstornoResponseModel
    {
        public bool BPvNotaImportada { get; set; }
        public bool RadioTipoDesconto { get; set; }
    }
}
