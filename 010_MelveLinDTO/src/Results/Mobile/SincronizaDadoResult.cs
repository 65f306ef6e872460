/*
 * Defines reply shapes for synchronizing reference data. SincronizaDadoResult holds a shared
 * status object, and each subclass adds one list of element rows for a single table, such as
 * categories, checklist items, media, videos or vehicle views. The classes carry no logic; a reply
 * pairs the resposta status with the one list its type adds. Several tables link by id fields, for
 * example vehicle type to view, view to part, and part to region.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Mobile
{
	/// <summary>
	/// Erro is an int and Mensagem is free text. Nothing here ties particular Erro values to
	/// meanings, and a new instance has Erro 0 and Mensagem null.
	/// </summary>
	public class SincronizaDadosRespostaResult
	{
		public int Erro { get; set; }
		public string Mensagem { get; set; }

	}
	/// <summary>
	/// Base class for every list reply in this file. Resposta starts out null, so it must be set
	/// before it is read.
	/// </summary>
	public class SincronizaDadoResult
	{
		public SincronizaDadosRespostaResult resposta { get; set; }
	}

	#region Categoria
	/// <summary>
	/// Property names here and below are lower-case, some with underscores. A serializer that maps
	/// by property name depends on these exact spellings, so renaming one changes the expected key.
	/// </summary>
	public class SincronizaDadosCategoriaElementoResult
	{
		public int id { get; set; }
		public string descricao { get; set; }
		public string imagem_cat { get; set; }
	}

	/// <summary>
	/// Inherits resposta, so one object holds both the status and the categorias list; the list is
	/// null until assigned.
	/// </summary>
	public class SincronizaDadosCategoriaResult : SincronizaDadoResult
	{
		public List<SincronizaDadosCategoriaElementoResult> categorias { get; set; }
	}

	#endregion

	#region ItemChecklist
	public class SincronizaDadosItemChecklistElementoResult
	{
		public int id { get; set; }
		public int id_categoria { get; set; }
		public string descricao { get; set; }
	}

	public class SincronizaDadosItemChecklistResult : SincronizaDadoResult
	{
		public List<SincronizaDadosItemChecklistElementoResult> itensChecklist { get; set; }
	}

	#endregion

	#region MidiaDicas
	public class SincronizaDadosMidiaDicasElementoResult
	{
		public int id { get; set; }
		public string texto { get; set; }
	}

	public class SincronizaDadosMidiaDicasResult : SincronizaDadoResult
	{
		public List<SincronizaDadosMidiaDicasElementoResult> midiaDicas { get; set; }
	}

	#endregion

	#region Midia
	public class SincronizaDadosMidiaElementoResult
	{
		public int id { get; set; }
		/// <summary>
		/// id_dica is nullable, so a media row can carry no tip at all (null), which stays distinct
		/// from an id of 0.
		/// </summary>
		public int? id_dica { get; set; }
		public string descricao { get; set; }
	}

	public class SincronizaDadosMidiaResult : SincronizaDadoResult
	{
		public List<SincronizaDadosMidiaElementoResult> midias { get; set; }
	}

	#endregion

	#region MidiaImagem
	public class SincronizaDadosMidiaImagemElementoResult
	{
		public int id { get; set; }
		public int id_midia { get; set; }
		public string imagem { get; set; }
	}

	public class SincronizaDadosMidiaImagemResult : SincronizaDadoResult
	{
		public List<SincronizaDadosMidiaImagemElementoResult> midiaImagens { get; set; }
	}

	#endregion

	#region MidiaTexto
	public class SincronizaDadosMidiaTextoElementoResult
	{
		public int id { get; set; }
		public int id_midia { get; set; }
		public string titulo { get; set; }
		public string texto { get; set; }
	}

	public class SincronizaDadosMidiaTextoResult : SincronizaDadoResult
	{
		public List<SincronizaDadosMidiaTextoElementoResult> midiaTextos { get; set; }
	}

	#endregion

	#region Motivo
	public class SincronizaDadosMotivoElementoResult
	{
		public int id { get; set; }
		public string descricao { get; set; }
		public string ajuda { get; set; }
	}

	public class SincronizaDadosMotivoResult : SincronizaDadoResult
	{
		public List<SincronizaDadosMotivoElementoResult> motivos { get; set; }
	}

	#endregion

	#region OpcaoNok
	public class SincronizaDadosOpcaoNokElementoResult
	{
		public int id { get; set; }
		public string descricao { get; set; }
	}

	public class SincronizaDadosOpcaoNokResult : SincronizaDadoResult
	{
		public List<SincronizaDadosOpcaoNokElementoResult> opcoesNOK { get; set; }
	}

	#endregion

	#region Video
	public class SincronizaDadosVideoElementoResult
	{
		public int id { get; set; }
		public string descricao { get; set; }
		public string url { get; set; }
	}

	public class SincronizaDadosVideoResult : SincronizaDadoResult
	{
		public List<SincronizaDadosVideoElementoResult> videos { get; set; }
	}

	#endregion

	#region Solicitação
	public class SincronizaDadosSolicitacaoElementoResult
	{
		public int id { get; set; }
		public string descricao { get; set; }
		/// <summary>
		/// Fields named lista_* hold several values packed into one string; this class does not
		/// define their separator or order.
		/// </summary>
		public string lista_midias { get; set; }
		public int id_itemcheck { get; set; }
		public int id_opcaonok { get; set; }
		public string operacao { get; set; }
		/// <summary>
		/// The km and time conditions and tolerances are strings, so no numeric check happens here;
		/// condicao_km="abc" is stored as is.
		/// </summary>
		public string condicao_km { get; set; }
		public string tolerancia_km { get; set; }
		public string condicao_tempo { get; set; }
		public string tolerancia_tempo { get; set; }
		public string lista_codigo_ppso { get; set; }
		public string lista_videos { get; set; }
		public string tipo_classificacao { get; set; }
		public string lista_midia_descricao { get; set; }
	}

	public class SincronizaDadosSolicitacaoResult : SincronizaDadoResult
	{
		public List<SincronizaDadosSolicitacaoElementoResult> solicitacoes { get; set; }
	}

	#endregion

	#region ControleQualidade
	public class SincronizaDadosControleQualidadeElementoResult
	{
		public int id { get; set; }
		public string tipo { get; set; }
		public string pergunta { get; set; }
		public string montadora { get; set; }
		public int ordem { get; set; }
		/// <summary>
		/// Ativo is a string rather than a bool, so its accepted values are decided outside this
		/// class.
		/// </summary>
		public string ativo { get; set; }
	}

	public class SincronizaDadosControleQualidadeResult : SincronizaDadoResult
	{
		public List<SincronizaDadosControleQualidadeElementoResult> controleQualidade { get; set; }
	}
	#endregion

	#region CategoriaCheckout
	public class SincronizaDadosCategoriaCheckoutElementoResult
	{
		public int id { get; set; }
		public string descricao { get; set; }
		public string imagem_cat { get; set; }
	}

	/// <summary>
	/// Same shape as SincronizaDadosCategoriaResult, including the list name categorias, but a
	/// separate type, so each reply type can be changed on its own.
	/// </summary>
	public class SincronizaDadosCategoriaCheckoutResult : SincronizaDadoResult
	{
		public List<SincronizaDadosCategoriaCheckoutElementoResult> categorias { get; set; }
	}

	#endregion

	#region ItemCheckout
	public class SincronizaDadosItemCheckoutElementoResult
	{
		public int id { get; set; }
		public int id_categoria { get; set; }
		public string descricao { get; set; }
	}

	public class SincronizaDadosItemCheckoutResult : SincronizaDadoResult
	{
		/// <summary>
		/// The list is named itensChecklist, the same as in SincronizaDadosItemChecklistResult,
		/// although its rows are SincronizaDadosItemCheckoutElementoResult.
		/// </summary>
		public List<SincronizaDadosItemCheckoutElementoResult> itensChecklist { get; set; }
	}

	#endregion

	#region TipoVeiculo
	public class SincronizaDadosTipoVeiculoElementoResult
	{
		/// <summary>
		/// Uses id_tipo_veiculo instead of id; SincronizaDadosVisaoVeiculoElementoResult rows point
		/// back to it through their own id_tipo_veiculo.
		/// </summary>
		public int id_tipo_veiculo { get; set; }
		public string descricao { get; set; }
		public string ativo { get; set; }
	}

	public class SincronizaDadosTipoVeiculoResult : SincronizaDadoResult
	{
		public List<SincronizaDadosTipoVeiculoElementoResult> tipoVeiculos { get; set; }
	}

	#endregion

	#region VisaoVeiculo
	public class SincronizaDadosVisaoVeiculoElementoResult
	{
		public int id_visao_veiculo { get; set; }
		public int id_tipo_veiculo { get; set; }
		public string descricao { get; set; }
		/// <summary>
		/// A view carries several image references at once. id_foto, url_foto, imagem and
		/// caminhoFoto are independent fields, and nothing here picks one.
		/// </summary>
		public int id_foto { get; set; }
		public string marca { get; set; }
		public string url_foto { get; set; }
		public string imagem { get; set; }
		public string caminhoFoto { get; set; }
		public string ativo { get; set; }
	}

	public class SincronizaDadosVisaoVeiculoResult : SincronizaDadoResult
	{
		public List<SincronizaDadosVisaoVeiculoElementoResult> visaoVeiculos { get; set; }
	}

	#endregion

	#region ParteVeiculo
	public class SincronizaDadosParteVeiculoElementoResult
	{
		public int id_parte_veiculo { get; set; }
		/// <summary>
		/// Each part belongs to one view through id_visao_veiculo, and each region below belongs to
		/// one part through id_parte_veiculo.
		/// </summary>
		public int id_visao_veiculo { get; set; }
		public string descricao { get; set; }
		public string ativo { get; set; }
	}

	public class SincronizaDadosParteVeiculoResult : SincronizaDadoResult
	{
		public List<SincronizaDadosParteVeiculoElementoResult> parteVeiculos { get; set; }
	}

	#endregion

	#region RegiaoVeiculo
	public class SincronizaDadosRegiaoVeiculoElementoResult
	{
		public int id_regiao_veiculo { get; set; }
		public int id_parte_veiculo { get; set; }
		/// <summary>
		/// Position and size are decimals with no unit or range enforced. For example, posicao_x
		/// 0.25 and largura 0.1 are stored exactly as given, with no binary rounding.
		/// </summary>
		public decimal posicao_x { get; set; }
		public decimal posicao_y { get; set; }
		public decimal largura { get; set; }
		public decimal altura { get; set; }
	}

	public class SincronizaDadosRegiaoVeiculoResult : SincronizaDadoResult
	{
		public List<SincronizaDadosRegiaoVeiculoElementoResult> regiaoVeiculos { get; set; }
	}

	#endregion
}
