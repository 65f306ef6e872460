/*
 * Carries the identifiers and options of a print request in one object, nesting a full
 * MontaNfDescLivreDevolucaoItensTerceirosOsRequest as DevolucaoItemTerceiro; Contato is long,
 * while NroOs, Usuario and CodigoCliente are int.
 */
namespace MelveLin.DTO.Models.Oficina;

public class BotaoImprimeOsRequest 
{
	public int Empresa { get; set; }
	public int Revenda { get; set; }
	public int NroOs { get; set; }
	public long Contato { get; set; }
	public int Usuario { get; set; }
	public string CodigoTransacao { get; set; }
	public double ValorTotalPecas { get; set; }
	public string TipoOs { get; set; }
	/// <summary>
	/// TipoServicoOs is a char here, defaulting to '\0' when not sent, but a string in the nested
	/// DevolucaoItemTerceiro request.
	/// </summary>
	public char TipoServicoOs { get; set; }
	public string CodigoRevisaoRimDrabetix { get; set; }
	public int CodigoCliente { get; set; }
	public MontaNfDescLivreDevolucaoItensTerceirosOsRequest DevolucaoItemTerceiro { get; set; }
}
