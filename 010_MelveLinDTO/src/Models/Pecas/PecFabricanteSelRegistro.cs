/*
 * Extends BuscaSelRegistro with a nullable Ativo filter and two boolean switches, MultiplaEscolha
 * and IncluirNaoCadastrado.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Pecas;
public class PecFabricanteSelRegistro : BuscaSelRegistro{
	public char? Ativo { get; set; }
	public bool MultiplaEscolha { get; set; }
	public bool IncluirNaoCadastrado { get; set; }
}
