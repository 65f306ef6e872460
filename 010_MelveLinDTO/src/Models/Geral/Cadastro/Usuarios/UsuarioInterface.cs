/*
 * Declares the fields of a user record as a contract and attaches DataAnnotations rules to them.
 * Yes/no switches are single letters checked by regular expressions, codes and money values are
 * bounded by Range, and free text is capped by StringLength. Several fields that identify and
 * configure the user also carry RequiredIfAtribute tied to usuario. Null passes the standard
 * regular-expression, range and length checks, so nullable fields without that extra attribute may
 * stay unset.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils.Geral;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios;

public interface UsuarioInterface
{
    /// <summary>
    /// The RequiredIfAtribute rules below refer to this property through nameof, so renaming it
    /// keeps them in step.
    /// </summary>
    int usuario { get; set; }

    /// <summary>
    /// The regular expression must match the whole value, so only one upper-case S or N passes.
    /// 'SIM', 's' or 'SN' fail, while null or an empty string is not checked. The same holds for
    /// every [SN] flag below.
    /// </summary>
    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string criarPermissoesGrupo { get; set; }

    /// <summary>
    /// Up to 15 characters. MinimumLength 0 adds no lower bound, and null passes the length check.
    /// </summary>
    [StringLength(15, MinimumLength = 0)]
    [RequiredIfAtribute(nameof(usuario), null)]
    string login { get; set; }

    [StringLength(40, MinimumLength = 0)]
    string nome { get; set; }

    [StringLength(15, MinimumLength = 0)]
    [RequiredIfAtribute(nameof(usuario), null)]
    string senha { get; set; }

    /// <summary>
    /// Range with int bounds compares whole numbers, so 0 to 99999 inclusive passes. Null skips the
    /// check.
    /// </summary>
    [Range(0, 99999)]
    int? gerente { get; set; }

    [Range(0, 99)]
    [RequiredIfAtribute(nameof(usuario), null)]
    int intervaloMensagem { get; set; }

    /// <summary>
    /// Double bounds are inclusive: 99999.99 passes and 100000 fails.
    /// </summary>
    [Range(0.00, 99999.99)]
    [RequiredIfAtribute(nameof(usuario), null)]
    double percentualDescontoPermitido { get; set; }

    /// <summary>
    /// One letter from A, D, G or U. The whole value must match, so 'AD' fails.
    /// </summary>
    [RegularExpression("[ADGU]", ErrorMessage = "A -> Administrador  D -> Diretor  G -> Gerente  U -> Usuário Comum")]
    [RequiredIfAtribute(nameof(usuario), null)]
    string status { get; set; }

    [StringLength(50, MinimumLength = 0)]
    string email { get; set; }

    [Range(0, 999)]
    int? grupo { get; set; }

    /// <summary>
    /// The long bound makes the compiler pick Range's double overload. 999999999999999 has 15
    /// digits and is held exactly as a double.
    /// </summary>
    [Range(0, 999999999999999)]
    long? ip { get; set; }

    [Range(0.00, 99999.99)]
    double? percentualDescontoPermitidoMO { get; set; }

    [Range(0.00, 99999.99)]
    double? percentualDescontoPermitidoFranquia { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string ativo { get; set; }

    [Range(0, 99999)]
    int? tempoMaximo { get; set; }

    /// <summary>
    /// Double holds cents only apbrirazotely near the upper bound of 9999999999999.99.
    /// </summary>
    [Range(0.00, 9999999999999.99)]
    double? limiteCredito { get; set; }

    [StringLength(40, MinimumLength = 0)]
    string ramalTelefonico { get; set; }

    /// <summary>
    /// The ten-digit upper bound also goes through the double overload of Range.
    /// </summary>
    [Range(0, 9999999999)]
    long? codigoFuncional { get; set; }

    [RegularExpression("[MPS]", ErrorMessage = "M -> Preço Promoção  P -> Preço Público  S -> Preço  Sugerido")]
    string precoDefault { get; set; }

    /// <summary>
    /// A single digit from 0 to 4 as text. '04' fails the full-string match.
    /// </summary>
    [RegularExpression("[01234]", ErrorMessage = "números de 0 à 4")]
    string politicaVendaPeca { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string habilitarControleVeiculo { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string habilitarControleAgenda { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string habilitarControleFinanceiro { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string habilitarControleUsuario { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string mostrarTelefone { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string mostrarCampanha { get; set; }

    /// <summary>
    /// The regular expression runs on the number's text form, so 1 and 2 pass and 12 fails. Null is
    /// not checked. habilitarManutencaoContato works the same way.
    /// </summary>
    [RegularExpression("[12]", ErrorMessage = "1 -> Completa  2 -> Simplificada")]
    int? tipoBarraOpcao { get; set; }

    [RegularExpression("[CP]", ErrorMessage = "C -> Manutenção de Contatos  P -> Manutenção de Providências")]
    string tipoTelaManutencao { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string habilitarContatoCliente { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string habilitarMelhorTelefone { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string habilitarInfoProvidencia { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string habilitarInfoInteresse { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string habilitarInfoVeiculo { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string habilitarVeiculoApresentado { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string habilitarDepartamento { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string habilitarVeiculoInteresse { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string habilitarInfoAdicional { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string habilitarReclamacao { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string habilitarInteresse { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string habilitarValorNegociacao { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string habilitarTipoAtendimento { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string registrarResultadoVenda { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string registrarEntregaTecnica { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string registrarVendaPerdida { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string habilitarPJProspect { get; set; }

    [RegularExpression("[12]", ErrorMessage = "1 -> Completa  2 -> Simplificada")]
    int? habilitarManutencaoContato { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    string registrarConcorrente { get; set; }

    /// <summary>
    /// On a char, the single character is matched as a one-letter string, so 'S' or 'N' pass and
    /// null is not checked. This holds for the other char? flags below as well.
    /// </summary>
    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    char? mostrarInfoVeiculo { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    char? mostrarMensagemChave { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    char? habilitarAgendaTipoFrota { get; set; }

    [Range(0, 999)]
    int? quantidadeTipoVisitas { get; set; }

    [Range(0, 99999999)]
    int? cliente { get; set; }

    /// <summary>
    /// Uses the same upper bound as limiteCredito.
    /// </summary>
    [Range(0.00, 9999999999999.99)]
    double? valorDespesaPermitido { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    char? aprovarDespesaOutraRevenda { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    char? mostrarInfoVeiculoPlaca { get; set; }

    /// <summary>
    /// cpf has no attribute, so it gets no format or length check here.
    /// </summary>
    string cpf { get; set; }

    [Range(0, 999)]
    int? cargo { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    char? enviadoH3S { get; set; }

    [Range(0, 999)]
    int? nivel { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    char? habilitarInformacaoConcorrente { get; set; }

    [RegularExpression("[CNS]", ErrorMessage = "C -> Consórcio  N -> Normal  S -> Seguro")]
    char? tipoContatoPadrao { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    char? habilitarContatoPadrao { get; set; }

    /// <summary>
    /// Capped at 20 characters, like usuarioRede below.
    /// </summary>
    [StringLength(20, MinimumLength = 0)]
    string NFEServicoSenhaAcesso { get; set; }

    [StringLength(20, MinimumLength = 0)]
    string usuarioRede { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    char? registrarNegociacao { get; set; }

    [RegularExpression("[TR]", ErrorMessage = "T -> Total R -> Restrita")]
    char? tipoConsultaFI { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    char? registrarContatoPalm { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    char? registrarCampoObrigatorio { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    char? enviaCorreioMKT { get; set; }

    /// <summary>
    /// Free text of up to 400 characters. No format is checked.
    /// </summary>
    [StringLength(400, MinimumLength = 0)]
    string timesVenda { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    char? recebeAcaoCorretiva { get; set; }

    /// <summary>
    /// Dates carry no attributes, so no range is checked for dataAdmissao, dataInativacao or
    /// dataUltimaTrocaSenha.
    /// </summary>
    DateTime? dataAdmissao { get; set; }

    /// <summary>
    /// The upper bound, 10^15, is above int.MaxValue (2147483647). For this int? the check
    /// therefore only turns away negative values.
    /// </summary>
    [Range(0, 1000000000000000)]
    int? valorMaximoAprovacaoOSPermitido { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    char? utilizarSessaoUnica { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
    char? marcaAtendimentoExterno { get; set; }

    DateTime? dataInativacao { get; set; }

    DateTime? dataUltimaTrocaSenha { get; set; }

    /// <summary>
    /// Unlike the neighbouring flags, abrirRegistroVisita has no regular expression, so any char
    /// passes.
    /// </summary>
    char? abrirRegistroVisita { get; set; }

    /// <summary>
    /// A single char, M or A. tipoTelaSolicitacao below takes L or A the same way.
    /// </summary>
    [RegularExpression("[MA]", ErrorMessage = "M ou A")]
    char? tipoTelaAutorizacao { get; set; }

    [RegularExpression("[LA]", ErrorMessage = "L ou A")]
    char? tipoTelaSolicitacao { get; set; }

    /// <summary>
    /// bloqueado is checked as a one-letter string, unlike the char? flags above.
    /// </summary>
    [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não, DEFAULT -- > N")]
    string bloqueado { get; set; }

    [StringLength(15, MinimumLength = 0)]
    string ipBloqueado { get; set; }

    /// <summary>
    /// No attribute limits the number or length of entries in campos.
    /// </summary>
    string[] campos { get; set; }

    /// <summary>
    /// origemLiberada has no validation attribute.
    /// </summary>
    string origemLiberada { get; set; }
}
