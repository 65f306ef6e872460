/*
 * Groups six optional strings, CSRT and IdCSRT among them, reached through NotaFiscalEletronica's
 * RespTecnico.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class RespTec
    {
        public string? Fone { get; set; }
        public string? IdCSRT { get; set; }
        public string? CNPJ { get; set; }
        public string? Email { get; set; }
        public string? XContato { get; set; }
        public string? CSRT { get; set; }
    }
}
