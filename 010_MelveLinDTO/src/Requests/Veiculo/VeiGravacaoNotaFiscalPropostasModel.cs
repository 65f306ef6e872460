/*
 * Extends VeiValidacaoPropostasGravacaoNotaFiscalModel with Contato, two operation codes, a
 * decimal ValorIRRF and CaixaUsuarioRevenda, none of them validated.
 */
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.DTO.Requests.Veiculo;

public class VeiGravacaoNotaFiscalPropostasModel : VeiValidacaoPropostasGravacaoNotaFiscalModel
{ 
    public int Contato { get; set; }
    public int FatOperacao { get; set; }
    public int Operacao { get; set; }
    public decimal ValorIRRF { get; set; }
    public int CaixaUsuarioRevenda { get; set; }

}
