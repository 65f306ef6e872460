/*
 * Request and response types for the FontePagadora confirmation. FontePagadora and KmSaidaVeiculo
 * are int?, so null means not entered. ConfirmarFontePagadoraResponse is also nested in
 * ImprimeOsResponse as ControleTelaModalFontePagadora.
 */
namespace MelveLin.DTO.Models.Oficina;

public class ConfirmarFontePagadoraRequest
{
	public int Empresa { get; set; }
	public int Revenda { get; set; }
	public int NroOs { get; set; }
	public string TipoOs { get; set; }
	public int? FontePagadora { get; set; }
	public int? KmSaidaVeiculo { get; set; }
	public string EntregueRetirado { get; set; }
}

public class ConfirmarFontePagadoraResponse
{
	public bool KmSaidaVisivel { get; set; }
	public bool EntregueRetiradoVisivel { get; set; }
	public bool FontePagadoraAutoserviceVisivel { get; set; }
}

public class TestaAbreFontePagadoraResponse
{
	public bool AbreAba { get; set; }
	public int? FontePagadora { get; set; }
}
