/*
 * Carries the filters for a Ferramenta movement report. DataInicio and DataFim are nullable, so
 * either bound of the date range can be omitted.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class RequestRelMovimentacaoFerramentasModel
    {
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public string Ferramenta { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }
}
