/*
 * ImprimeOsResponseAux inherits all four response members and adds ResultadoOs, so it can be
 * passed wherever an ImprimeOsResponse is expected.
 */
namespace MelveLin.DTO.Models.Oficina;

public class ImprimeOsResponse 
{
	public bool AbreModalRevisaoDrabetix { get; set; }
	public bool AbreModalFontePagadora { get; set; }
	public ConfirmarFontePagadoraResponse ControleTelaModalFontePagadora { get; set; }
	public string MensagemRetorno { get; set; }
}

public class ImprimeOsResponseAux : ImprimeOsResponse
{
	public bool ResultadoOs { get; set; }
}
