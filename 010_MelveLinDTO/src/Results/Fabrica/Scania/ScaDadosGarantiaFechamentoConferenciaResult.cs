/*
 * Header of a conference listing for one request within an NroOs. It holds four client numbers
 * with names for parts and service notes and billing, three totals and the ListaItens lines. The
 * totals are plain settable fields, and nothing here sums ListaItens into VlrTotalPecas,
 * VlrTotalServicos or VlrTotalGeral, so whoever fills the object must keep them in step.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaFechamentoConferenciaResult
	{
       public int Empresa { get; set; }
       public int Revenda { get; set; }
       public long Contato { get; set; }

       public int NroOs { get; set; }
       public string? NroRr { get; set; }
       public int NroSolicitacao { get; set; }
       public string? DesSoliticao { get; set; }
       public string? TipoServico { get; set; }
	   
	   /// <summary>
	   /// TipoServicoOs and CodigoModulo are non-nullable strings without initializers, so they are
	   /// null on a new instance until set.
	   /// </summary>
	   public string TipoServicoOs { get; set; }
	   
	   
	   
       public string CodigoModulo { get; set; }
       public int ClienteNfPecas { get; set; }
       public string? NomeClienteNfPecas { get; set; }
       public int ClienteFaturamentoPecas { get; set; }
       public string? NomeClienteFaturamentoPecas { get; set; }
       public int ClienteNfServico { get; set; }
       public string? NomeClienteNfServico { get; set; }
       public int ClienteFaturamentoServico { get; set; }
       public string? NomeClienteFaturamentoServico { get; set; }
       public char? ScaContratoManutencao { get; set; }
	   public double VlrTotalPecas { get; set; }
       public double VlrTotalServicos { get; set; }
       public double VlrTotalGeral { get; set; }
    
	   public List<ScaDadosGarantiaFechamentoConferenciaItensResult>? ListaItens {  get; set; }
	}    
}
