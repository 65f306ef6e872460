/*
 * Same keys as BotaoImprimeOsRequest without CodigoTransacao, ValorTotalPecas and
 * CodigoRevisaoRimDrabetix; TipoServicoOs is a char here but a string in the nested request.
 */
namespace MelveLin.DTO.Models.Oficina;

public class ImprimeOsRequest 
{
	public int Empresa { get; set; }
	public int Revenda { get; set; }
	public int NroOs { get; set; }
	public long Contato { get; set; }
	public int CodigoCliente { get; set; }
	public int Usuario { get; set; }
	public string TipoOs { get; set; }
	public char TipoServicoOs { get; set; }
	public MontaNfDescLivreDevolucaoItensTerceirosOsRequest DevolucaoItemTerceiro { get; set; }
}
