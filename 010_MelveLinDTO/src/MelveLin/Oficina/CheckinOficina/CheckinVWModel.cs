/*
 * Full check-in record sent to clients: header fields, requests, checklist categories, evidence,
 * and the customer and vehicle. The DB-prefixed fields are left out of Newtonsoft JSON output.
 */
using MelveLin.DTO.Models.Faturamento;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Oficina.CheckinOficina;

public class CheckinVWModel
{
    [JsonIgnore]
    public int DBCliente { get; set; }

    [JsonIgnore]
    public string DBChassi { get; set; }

    public int CodigoCheckin { get; set; }
    /// <summary>
    /// Text fields default to an empty string, so unset values serialize as "" rather than null.
    /// </summary>
    public string CodigoAgenda { get; set; } = "";
    public int CodigoTipoVeiculo { get; set; }
    public string DtaInicio { get; set; } = "";
    public string DtaTermino { get; set; } = "";
    public string CodigoConsultor { get; set; } = "";
    public string NomeConsultor { get; set; } = "";
    public int NumeroPrisma { get; set; }
    public string CorPrisma { get; set; } = "";
    public int NivelCombustivel { get; set; }
    public string DataHora { get; set; } = "";
    public string Observacao { get; set; } = "";
    public List<SolicitacoesVWModel> Solicitacoes { get; set; } = new();
    public List<ItensChecklistCategoriaVWModel> ItensChecklistCategoria { get; set; } = new();
    public List<EvidenciaVWModel> Evidencias { get; set; } = new();
    public int CodigoClienteManter { get; set; }
    /// <summary>
    /// Cliente and VeiculoCliente have no initializer, so they stay null unless assigned.
    /// </summary>
    public ClienteCheckinModel Cliente { get; set; }
    public VeiculoClienteModel VeiculoCliente { get; set; }
    public int Quilometragem { get; set; }
}
