/*
 * Wraps the optional contact number tied to a cancelled invoice.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class DadosContatoNotaFiscalCanceladaModel
    {
        public long? Contato { get; set; }
    }
}
