/*
 * Describes popup menu state for four screens as boolean visibility and enabled flags plus
 * captions: attendance, agenda, requisition items and service order. The attendance and
 * requisition sections each carry two policy blocks. ControlaPoliticasPreco is one flat block,
 * while ControlePoliticasRennotia splits into separate enabled, checked, description and
 * visibility groups. Policy flags occupy fixed slots 0 to 4, so a slot's number links its flags
 * across types. Every member is a nullable reference or a bool, so an unset section is null and an
 * unset flag is false.
 */
namespace MelveLin.DTO.Models.Oficina
{
	/// <summary>
	/// Each screen section is filled on its own, and one left unset stays null. Callers must check
	/// a section before reading its flags.
	/// </summary>
	public class SolicitacoesPopupResponse
	{
		public SolicitacoesPopupAtendimento? ControlePopupAtendimento { get; set; }
		public SolicitacoesPopupAgenda? ControlePopupAgenda { get; set; }
		public SolicitacoesPopupRequisicaoItens? ControlePopupRequisicaoItens { get; set; }
		public SolicitacoesPopupAbaOrdemServico? ControlePopupOrdemServico { get; set; }
	}

	/// <summary>
	/// The attendance popup holds a caption for RevisaoExpressa, menu visibility, button and item
	/// enablement, and both policy blocks.
	/// </summary>
	public class SolicitacoesPopupAtendimento
	{
		/// <summary>
		/// RevisaoExpressaCaption is the only text member in this section, and it stays null when
		/// not set.
		/// </summary>
		public string? RevisaoExpressaCaption { get; set; }
		public bool AlterarPoliticaPrecoServicosVisivel { get; set; }
		public bool AlterarPoliticaPrecoPecasVisivel { get; set; }
		public bool MenuDeSintomas1Visivel { get; set; }
		public bool MenuCriarSolicitacaoLivredeDebitoVisivel { get; set; }
		public bool IncluiKit1Visivel { get; set; }
		public bool ExcluiKit1Visivel { get; set; }
		public bool BotaoGravaSolicitacaoHabilitado { get; set; }
		public bool BotaoRegistraHabilitado { get; set; }
		public bool ItensSolicitacoesHabilitado { get; set; }
		public bool AlterarSecaoVisivel { get; set; }
		/// <summary>
		/// Either policy block may be null while the flags above are still set.
		/// </summary>
		public ControlaPoliticasPreco? ControlaPoliticasPreco { get; set; }
		public ControlePoliticasRennotia? ControlePoliticasRennotia { get; set; }
	}
	/// <summary>
	/// The service order tab holds four flags and carries no policy blocks.
	/// </summary>
	public class SolicitacoesPopupAbaOrdemServico
	{
		public bool MenuDeSintomas1Visivel { get; set; }
		public bool ImprimirOsSaidaBraritiaVisivel { get; set; }
		public bool AlterarTipoServicoHabilitado { get; set; }
		public bool AlterarDesSolicitacaoHabilitado { get; set; }
	}

	/// <summary>
	/// The agenda popup holds visibility flags only, with no enabled flags and no policy blocks.
	/// </summary>
	public class SolicitacoesPopupAgenda
	{
		public bool MenuDeSintomas1Visivel { get; set; }
		public bool MenuCriarSolicitacaoLivredeDebitoVisivel { get; set; }
		public bool IncluiKit1Visivel { get; set; }
		public bool ExcluiKit1Visivel { get; set; }
	}
	/// <summary>
	/// The requisition items popup holds both policy blocks plus separate Visivel and Habilitado
	/// flags. A menu item therefore has two independent states, for example visible but not
	/// enabled.
	/// </summary>
	public class SolicitacoesPopupRequisicaoItens
	{
		public ControlePoliticasRennotia? ControlePoliticasRennotia { get; set; }
		public ControlaPoliticasPreco? ControlaPoliticasPreco { get; set; }
		public bool AlterarPoliticaPrecoServicosVisivel { get; set; }
		public bool AlterarPoliticaPrecoPecasVisivel { get; set; }
		public bool AlterarTipoServicoVisivel { get; set; }
		public bool MenuCriarSolicitacaoLivredeDebitoVisivel { get; set; }
		public bool IncluiKit1Visivel { get; set; }
		public bool ExcluiKit1Visivel { get; set; }
		public bool AlterarTipoServicoHabilitado { get; set; }
		public bool AlterarPoliticaPrecoServicosHabilitado { get; set; }
		public bool AlterarSecaoHabilitado { get; set; }
		public bool AlterarDesSolicitacaoHabilitado { get; set; }
		public bool VoltarItensHabilitado { get; set; }
		public bool IncluiKit1Habilitado { get; set; }
		public bool ExcluiKit1Habilitado { get; set; }
		public bool AlterarSecaoVisivel { get; set; }
	}
	/// <summary>
	/// Groups four parallel views of the same Rennotia policy slots, and any of the four may be
	/// null.
	/// </summary>
	public class ControlePoliticasRennotia
	{
		public PoliticasRennotiaHabilitada? PoliticasRennotiaHabilitadas { get; set; }
		public PoliticasRennotiaChecked? PoliticasRennotiaCheck { get; set; }
		public PoliticasRennotiaDescricoes? PoliticasRennotiaDescricoes { get; set; }
		public PoliticasRennotiaVisiveis? PoliticasRennotiaVisiveis { get; set; }
	}

	/// <summary>
	/// Descriptions exist for slots 1 to 4 only. Slot 0 has visibility, enabled and checked flags
	/// but no DesPolitica text.
	/// </summary>
	public class PoliticasRennotiaDescricoes
	{
		public string? DesPolitica1 { get; set; }
		public string? DesPolitica2 { get; set; }
		public string? DesPolitica3 { get; set; }
		public string? DesPolitica4 { get; set; }
	}

	/// <summary>
	/// Slots 0 to 4 must stay in step with PoliticasRennotiaHabilitada and PoliticasRennotiaChecked.
	/// </summary>
	public class PoliticasRennotiaVisiveis
	{
		public bool PoliticaPrecoRennotia0Visivel { get; set; }
		public bool PoliticaPrecoRennotia1Visivel { get; set; }
		public bool PoliticaPrecoRennotia2Visivel { get; set; }
		public bool PoliticaPrecoRennotia3Visivel { get; set; }
		public bool PoliticaPrecoRennotia4Visivel { get; set; }
	}

	/// <summary>
	/// Holds one enabled flag per Rennotia slot, 0 to 4. Index N here matches index N in the
	/// visible and checked groups.
	/// </summary>
	public class PoliticasRennotiaHabilitada
	{
		public bool PoliticaPrecoRennotia0Habilitada { get; set; }
		public bool PoliticaPrecoRennotia1Habilitada { get; set; }
		public bool PoliticaPrecoRennotia2Habilitada { get; set; }
		public bool PoliticaPrecoRennotia3Habilitada { get; set; }
		public bool PoliticaPrecoRennotia4Habilitada { get; set; }
	}

	/// <summary>
	/// Holds one checked flag per Rennotia slot, 0 to 4. A checked slot can still be false in the
	/// enabled group.
	/// </summary>
	public class PoliticasRennotiaChecked
	{
		public bool PoliticaPrecoRennotia0Checked { get; set; }
		public bool PoliticaPrecoRennotia1Checked { get; set; }
		public bool PoliticaPrecoRennotia2Checked { get; set; }
		public bool PoliticaPrecoRennotia3Checked { get; set; }
		public bool PoliticaPrecoRennotia4Checked { get; set; }
	}

	/// <summary>
	/// One flat block for price policies 0 to 4. Each slot has a visibility flag, an enabled flag,
	/// a caption and a checked state. The checked members are named PoliticaPrecoNChecked, while
	/// the rest use PoliticadePrecoN.
	/// </summary>
	public class ControlaPoliticasPreco
	{
		public bool PoliticadePreco0Visivel { get; set; }
		public bool PoliticadePreco1Visivel { get; set; }
		public bool PoliticadePreco2Visivel { get; set; }
		public bool PoliticadePreco3Visivel { get; set; }
		public bool PoliticadePreco4Visivel { get; set; }
		public bool PoliticadePreco0Habilitado { get; set; }
		public bool PoliticadePreco1Habilitado { get; set; }
		public bool PoliticadePreco2Habilitado { get; set; }
		public bool PoliticadePreco3Habilitado { get; set; }
		public bool PoliticadePreco4Habilitado { get; set; }
		/// <summary>
		/// Captions are null unless set, and a slot's caption is independent of its visibility.
		/// </summary>
		public string? PoliticadePreco0Caption { get; set; }
		public string? PoliticadePreco1Caption { get; set; }
		public string? PoliticadePreco2Caption { get; set; }
		public string? PoliticadePreco3Caption { get; set; }
		public string? PoliticadePreco4Caption { get; set; }
		public bool PoliticaPreco0Checked { get; set; }
		public bool PoliticaPreco1Checked { get; set; }
		public bool PoliticaPreco2Checked { get; set; }
		public bool PoliticaPreco3Checked { get; set; }
		public bool PoliticaPreco4Checked { get; set; }
		/// <summary>
		/// This flag belongs to the block as a whole, not to any one slot.
		/// </summary>
		public bool SeparadorPoliticaPrecoVisivel { get; set; }

	}

	/// <summary>
	/// Holds only the checked state of slots 0 to 4, using the same property names as
	/// ControlaPoliticasPreco.
	/// </summary>
	public class PoliticaPrecoCheckedAuxiliar
	{
		public bool PoliticaPreco0Checked { get; set; }
		public bool PoliticaPreco1Checked { get; set; }
		public bool PoliticaPreco2Checked { get; set; }
		public bool PoliticaPreco3Checked { get; set; }
		public bool PoliticaPreco4Checked { get; set; }

	}

	/// <summary>
	/// Holds only the enabled state of slots 0 to 4, using the same property names as
	/// ControlaPoliticasPreco.
	/// </summary>
	public class PoliticaPrecoHabilitadoAuxiliar
	{
		public bool PoliticadePreco0Habilitado { get; set; }
		public bool PoliticadePreco1Habilitado { get; set; }
		public bool PoliticadePreco2Habilitado { get; set; }
		public bool PoliticadePreco3Habilitado { get; set; }
		public bool PoliticadePreco4Habilitado { get; set; }
	}
}
