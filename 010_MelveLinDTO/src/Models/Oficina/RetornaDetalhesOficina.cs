/*
 * A response with Oficina details. It inherits the request keys and adds the resulting editable
 * data and a block of screen-control flags.
 */
namespace MelveLin.DTO.Models.Oficina
{
	public class RetornaDetalhesOficina : DetalhesOficinaRequest
	{
		public DadosAlteradosOficina? DadosResultados { get; set; }
		public ControleTelaDetalhesOficina? ControleTela { get; set; }
	}

	/// <summary>
	/// Holds screen-state flags and a MensagemToast. Every flag defaults to false, and the message
	/// stays null when nothing sets it.
	/// </summary>
	public class ControleTelaDetalhesOficina
	{
		public bool PainelDetalhesVisivel { get; set; }
		public bool NaoAlteraDescricao { get; set; }
		public string? MensagemToast { get; set; }
		public bool PossuiPecaComprometida { get; set; }
		public bool ExibeTipoServicoOs { get; set; }
		public bool ExibeTipoServico { get; set; }
	}
}
