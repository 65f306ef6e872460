/*
 * Inherits every module request field and adds CalculoSobre, a char that may be null.
 */
namespace MelveLin.DTO.Requests.Gerencial
{
    public class ApuracaoGestaoCustosOrigemRequest : ApuracaoGestaoCustosModuloRequest
    {
        public char? CalculoSobre { get; set; }
    }
}
