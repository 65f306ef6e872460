/*
 * Labor service line of a request, with the source column noted beside each field.
 */
using Newtonsoft.Json;

namespace MelveLin.Oficina.CheckinOficina;

public class MobServicoMaoDeObraModel
{
    public int NroSolicitacao { get; set; }         // bd_os_ser.solicitacao
    public int Servico { get; set; }                // bd_os_ser.servico
    public double Quantidade { get; set; }          // bd_os_ser.quantidade
    public double ValUnitario { get; set; }         // bd_os_ser.valunitario(v)
    public int? NroLancamento { get; set; }         // bd_os_ser.nro_lancamento
    public string DesResumida { get; set; }          // bd_vwb_servicos.des_resumida     (v)
    public string MaoDeObra { get; set; }            // bd_per_usu.um_nome               (v)
    /// <summary>
    /// Here the raw ExcluidaBD is hidden from Newtonsoft JSON and the derived Excluida is sent;
    /// Excluida is true only for an exact "S".
    /// </summary>
    [JsonIgnore]
    public string? ExcluidaBD { get; set; }

    public bool Excluida
    {
        get => this.ExcluidaBD == "S";
    }
}
