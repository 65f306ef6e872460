/*
 * Header data for an automatic request: the request number and description, a single-character
 * TipoServicoOs, and the maintenance and program codes. CodTipoGarantia holds the type as text and
 * IdTipoGarantia holds it as an int.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaAutomaticaResult
	{
        public int NroSolicitacao { get; set; }

        public string? DesSolicitacao { get; set; }

        public char TipoServicoOs { get; set; }

        public string? CodManutencao { get; set; }

        public string? CodigoPrograma { get; set; }

        public string? CodTipoGarantia { get; set; }

        public int IdTipoGarantia { get; set; }

        public string? TelefoneCliente { get; set; }

    }
}
