/*
 * Shapes quality-control data for the mobile client: a service-order summary, a test record with
 * its checklist items and an edit flag, and a client summary. Usuario and SituacaoOs are filled
 * for server-side use but left out of the JSON. All dates are nullable, so unset dates serialize
 * as null.
 */
using MelveLin.DTO.Responses.FluxoOficina.ControleQualidade.OrdemServico;
using Newtonsoft.Json;
using System;
using static MelveLin.DTO.Responses.FluxoOficina.ControleQualidade.OrdemServico.OrdemServicoSolicitacaoResponse;

namespace MelveLin.DTO.Responses.Mobile;

public class MobileControleQualidadeResponse
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
    public int NroOs { get; set; }
    public string NomeCliente { get; set; }
    public DateTime? DataAberturaOs { get; set; }
    public DateTime? DataRealizacaoTeste { get; set; }
    public string Chassi { get; set; }
    /// <summary>
    /// The numeric user id is hidden from JSON, while NomeUsuario is sent.
    /// </summary>
    [JsonIgnore]
    public int? Usuario { get; set; }
    public string NomeUsuario { get; set; }
    /// <summary>
    /// The service-order situation enum comes from OrdemServicoSolicitacaoResponse through the
    /// using static, and it is not serialized.
    /// </summary>
    [JsonIgnore]
    public EnumSituacaoOS SituacaoOs { get; set; }
}

public class MobileControleQualidadeRegistroResponse
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int NroOs { get; set; }
    public string NomeUsuario { get; set; }
    public DateTime? DataRealizacaoTeste { get; set; }
    public DateTime? DataInicioTeste { get; set; }
    public string SituacaoTeste { get; set; }
    /// <summary>
    /// Itens starts null, unlike the lists initialised elsewhere in this namespace, so consumers
    /// have to handle a null list.
    /// </summary>
    public System.Collections.Generic.List<MobileControleQualidadeRegistroItemResponse> Itens { get; set; }
    /// <summary>
    /// Sent to the client as a plain bool; this type computes nothing.
    /// </summary>
    public bool PermiteAlteracao { get; set; }
}

public class MobileControleQualidadeRegistroItemResponse
{
    public int CheckList { get; set; }
    /// <summary>
    /// Ordem holds an ordering value for checklist items; this type applies no sorting itself.
    /// </summary>
    public int Ordem { get; set; }
    public string DescricaoCheckList { get; set; }
    public bool Pendente { get; set; }
    public string Observacao { get; set; }
}

public class MobileControleQualidadeClienteResponse
{
    public int Cliente { get; set; }
    public string Nome { get; set; }
    public string CpfCnpj { get; set; }
}
