/*
 * Service search filter similar to ConsultaServicosAtendimentoOficinaModel, but it carries vehicle
 * data as DadosVeiculoBaumusterRennotia along with ModeloGm, Familia and Tipo fields.
 */
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.Oficina;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina;

public class ProcurarServicosAtendimentoOficinaModel
{
	public int Empresa { get; set; }
	public int Revenda { get; set; }
	/// <summary>
	/// ProcurarPelo defaults to 0, while AchouServico and Servico start as null, so a receiver can
	/// tell an unset value apart from false or 0.
	/// </summary>
	public int ProcurarPelo { get; set; } = 0;
	public string MaoDeObra { get; set; }
	public string DesResumida { get; set; }
	public long? Contato { get; set; }
	public bool ChkListarSomenteServicoTerceiro { get; set; }
	public DadosVeiculoBaumusterRennotia DadosVeiculo { get; set; }
	public string ModeloServico { get; set; }
	public string Tipo { get; set; }
	public string Familia { get; set; }
	public string ModeloGm { get; set; }
	public bool? AchouServico { get; set; } = null;
    public bool RealizaConsultaServicoAutomatico { get; set; }
	public int? CodigoOrigem { get; set; }
    public int? Servico { get; set; } = null;
}
