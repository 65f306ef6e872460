/*
 * Carries the filter for searching a seller's scheduled contacts. It holds company, reseller and
 * user, then independent boolean switches for origin, situation, date kind, closing chance,
 * contact type and new or used vehicle. It also holds optional date ranges and text filters such
 * as StatusContato, Departamento or Campanha. The [JsonIgnore] region holds list counterparts
 * (InStatusContato, InDepartamento and others) and current-date fields that Newtonsoft.Json
 * neither reads nor writes, so a JSON body cannot set them and they stay null until code assigns
 * them. Validation attributes appear only on Empresa, Revenda, Usuario and SemParticipacao.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM;

public class AgendaVendedorContatosAgendadosPesquisaModel
{
    /// <summary>
    /// Range is inclusive, so 0 and 999999 pass, while 1000000 or any negative number fails with
    /// the six-digit message.
    /// </summary>
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 dígitos")]
    public int Empresa { get; set; }

    /// <summary>
    /// Accepts 0 through 99, so a reseller value of 100 is rejected with the two-digit message.
    /// </summary>
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 dígitos")]
    public int Revenda { get; set; }

    [Required]
    public int Usuario { get; set; }
    public int? EncaminhadoVendedor { get; set; }
    public string TimeVendas { get; set; }
    public bool TipoUsuarioEncaminhado { get; set; }
    public bool TipoUsuarioAbriu { get; set; }
    public bool TipoUsuarioParticipante { get; set; }
    public bool FuncaoRecepcionista { get; set; }
    public bool FuncaoVendedor { get; set; }
    public bool FuncaoOperador { get; set; }
    public bool OrigemManual { get; set; }
    public bool OrigemPecas { get; set; }
    public bool OrigemVeiculos { get; set; }
    public bool OrigemOficina { get; set; }
    public bool OrigemTelefone { get; set; }
    public bool OrigemRevisao { get; set; }
    public bool OrigemSeguro { get; set; }
    public bool OrigemConsorcio { get; set; }
    public bool OrigemAtualizacaoKm { get; set; }
    public bool PeriodoContato { get; set; }
    /// <summary>
    /// Only nullability constrains these dates here; any ordering between initial and final date is
    /// left to whatever consumes the model.
    /// </summary>
    public DateTime? PeriodoContatoInicial { get; set; }
    public DateTime? PeriodoContatoFinal { get; set; }
    public bool SituacaoAberto { get; set; }
    public bool SituacaoFechado { get; set; }
    public bool SituacaoSuspenso { get; set; }
    public bool DtaSelecionadasContatoInicial { get; set; }
    public bool DtaSelecionadasTestDrive { get; set; }
    public bool DtaSelecionadasProximoContato { get; set; }
    public bool DtaSelecionadasContato { get; set; }
    public bool DtaSelecionadasAgendaOficina { get; set; }
    public bool DtaSelecionadasFechamento { get; set; }
    public bool DtaSelecionadasProvidencia { get; set; }
    public DateTime? DtaPrevisaoCompraInicial { get; set; }
    public DateTime? DtaPrevisaoCompraFinal { get; set; }
    public bool PossibilidadeFecharFrio { get; set; }
    public bool PossibilidadeFecharMorno { get; set; }
    public bool PossibilidadeFecharQuente { get; set; }
    public bool PossibilidadeFecharSuper { get; set; }
    public bool VeiculoNovo { get; set; }
    public bool VeiculoUsado { get; set; }

    /// <summary>
    /// The pattern is matched against the value's string form, so 0 and 1 pass while 2 or -1 fail.
    /// A null value skips the check, so leaving SemParticipacao out is valid.
    /// </summary>
    [RegularExpression(@"^[0-1]$", ErrorMessage = "Apenas números entre [0...1]: 0 -> Telemarketing 1 -> Vendedor.")]
    public int? SemParticipacao { get; set; }
    public DateTime? PeriodoRevisao { get; set; }
    public string TipoRevisao { get; set; }
    public bool TipoContatoTestDrive { get; set; }
    public bool TipoContatoReclamacao { get; set; }
    public bool TipoContatoResgate { get; set; }
    public int? NumeroContato { get; set; }
    public bool VisualizarTodosContatosEmpresaRevenda { get; set; }
    public bool UltimaTentativaSemSucesso { get; set; }
    public bool SomenteSemAgendamento { get; set; }
    public bool SomenteVendedoresEquipe { get; set; }
    public string Revendas { get; set; }
    public string StatusContato { get; set; }
    public string Departamento { get; set; }
    public string CanalAcesso { get; set; }
    public string TipoContato { get; set; }
    public string TipoTrafego { get; set; }
    public string SubTipo { get; set; }
    public string OrigemTrafego { get; set; }
    public string Campanha { get; set; }
    public string OrdemServico { get; set; }
    public int? TipoFrota { get; set; }
    public bool ClientesSistematica { get; set; }
    public bool ClientesBolsao { get; set; }
    public bool VisitaNaoAgendada { get; set; }
    public bool VisitaProspectada { get; set; }
    public string NomeCliente { get; set; }
    public string NumeroTelefone { get; set; }
    public string ModeloVeiculo { get; set; }
    public bool ConfirmaAvisoDesempenho { get; set; }

    #region Propriedades Oculta

    /// <summary>
    /// The situation, origin, reseller and function lists hold strings, while the other In* lists
    /// hold ints, so code filling them must use that element type.
    /// </summary>
    [JsonIgnore]
    public List<string> InSituacao { get; set; }

    [JsonIgnore]
    public List<string> InOrigem { get; set; }

    [JsonIgnore]
    public List<string> InRevendas { get; set; }

    [JsonIgnore]
    public List<int> InPossibilidadeFechar { get; set; }

    [JsonIgnore]
    public List<int> InTipoTrafego { get; set; }

    [JsonIgnore]
    public List<int> InOrigemTrafego { get; set; }

    [JsonIgnore]
    public List<int> InCampanha { get; set; }

    [JsonIgnore]
    public List<int> InStatusContato { get; set; }

    [JsonIgnore]
    public List<int> InCanalAcesso { get; set; }

    [JsonIgnore]
    public List<int> InTipoContato { get; set; }

    [JsonIgnore]
    public List<int> InSubTipo { get; set; }

    [JsonIgnore]
    public List<int> InDepartamento { get; set; }

    [JsonIgnore]
    public List<string> InFuncao { get; set; }

    [JsonIgnore]
    public List<int> InTimeVendas { get; set; }

    [JsonIgnore]
    public List<int> InTipoRevisao { get; set; }

    [JsonIgnore]
    public List<int> InOrdemServico { get; set; }

    /// <summary>
    /// Não passar o valor pelo Front
    /// </summary>
    [JsonIgnore]
    public DateTime? DtaAtual { get; set; }

    /// <summary>
    /// Não passar o valor pelo Front
    /// </summary>
    [JsonIgnore]
    public DateTime? DtaAtualPrimeiroDia { get; set; }

    /// <summary>
    /// Não passar o valor pelo Front
    /// </summary>
    [JsonIgnore]
    public DateTime? DtaAtualUltimoDia { get; set; }
    #endregion 
}
