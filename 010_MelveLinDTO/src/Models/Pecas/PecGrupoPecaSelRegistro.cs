using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Pecas;
/// <summary>
/// Search filter for part groups; it allows picking several when MultiplaEscolha is set.
/// </summary>
public class PecGrupoPecaSelRegistro : BuscaSelRegistro {
	public bool MultiplaEscolha { get; set; }
	//Marca para pesquisar somente dentro de uma mesma marca e ficar mais rapido
	public string Marca { get; set; }
}
