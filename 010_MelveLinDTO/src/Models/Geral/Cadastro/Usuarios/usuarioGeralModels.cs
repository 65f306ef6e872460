/*
 * Carries one user's full profile and permission settings as a flat object that implements
 * UsuarioInterface. Its constraints are DataAnnotations attributes, so they act only when a
 * validator inspects the object. Range, StringLength and RegularExpression all accept null.
 * RegularExpression must match the whole value once it is turned into text, so "[SN]" accepts "S"
 * or "N" but rejects "s" or "SN", while an empty string passes. The properties login,
 * intervaloMensagem, percentualDescontoPermitido and status also carry RequiredIfAtribute with
 * usuario and null as its arguments.
 */
using MelveLin.Utils.Geral;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class usuarioGeralModels : UsuarioInterface
    {

        /// <summary>
        /// This is a plain int with no attributes, and each RequiredIfAtribute on the other
        /// properties names this property.
        /// </summary>
        public int usuario { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? criarPermissoesGrupo { get; set; }

        /// <summary>
        /// StringLength caps login at 15 characters, so a 16-character login fails, while an empty
        /// string passes because MinimumLength is 0.
        /// </summary>
        [StringLength(15, MinimumLength = 0)]
        [RequiredIfAtribute("usuario", null)]
        public string login { get; set; }

        /// <summary>
        /// Up to 40 characters are allowed, so a 41-character nome fails.
        /// </summary>
        [StringLength(40, MinimumLength = 0)]
        public string nome { get; set; }
 
        /// <summary>
        /// There is no attribute here, so any senha passes validation, including null.
        /// </summary>
        public string senha { get; set; }

        /// <summary>
        /// Range(0, 99999) is inclusive, so 99999 passes while 100000 and -1 fail.
        /// </summary>
        [Range(0, 99999)]
        public int? gerente { get; set; }



        /// <summary>
        /// This is not nullable, so an unset value is 0, which lies inside the inclusive range of 0
        /// to 99.
        /// </summary>
        [Range(0, 99)]
        [RequiredIfAtribute("usuario", null)]
        public int intervaloMensagem { get; set; }

        /// <summary>
        /// The double bounds allow two decimals, so 99999.99 passes and 99999.995 fails, and an
        /// unset value is 0.
        /// </summary>
        [Range(0, 99999.99)]
        [RequiredIfAtribute("usuario", null)]
        public double percentualDescontoPermitido { get; set; }

        /// <summary>
        /// The value must be one of A, D, G or U, so a lowercase "a" or two letters such as "AD"
        /// fail.
        /// </summary>
        [RegularExpression("[ADGU]", ErrorMessage = "A -> Administrador  D -> Diretor  G -> Gerente  U -> Usuário Comum")]
        [RequiredIfAtribute("usuario", null)]
        public string? status { get; set; }

        /// <summary>
        /// The value is capped at 50 characters.
        /// </summary>
        [StringLength(50, MinimumLength = 0)]
        public string? email { get; set; }

        /// <summary>
        /// Up to three digits are allowed, from 0 to 999 inclusive.
        /// </summary>
        [Range(0, 999)]
        public int? ddd { get; set; }

        /// <summary>
        /// Up to nine digits are allowed, so 999999999 passes and 1000000000 fails.
        /// </summary>
        [Range(0, 999999999)]
        public int? telefone { get; set; }

        /// <summary>
        /// There is no attribute here, so length and content are not checked.
        /// </summary>
        public string? razaoSocial { get; set; }
        
        /// <summary>
        /// The group number ranges from 0 to 999 inclusive.
        /// </summary>
        [Range(0, 999)]
        public int? grupo { get; set; }

        /// <summary>
        /// The bound 9.99999999999999E14 equals 999999999999999, so at most fifteen digits pass,
        /// and Range compares the value as a double.
        /// </summary>
        [Range(0, 9.99999999999999E14)]
        public long? ip { get; set; }

        /// <summary>
        /// The bounds match percentualDescontoPermitido, but because this is nullable, leaving it
        /// out skips the check.
        /// </summary>
        [Range(0, 99999.99)]
        public double? percentualDescontoPermitidoMO { get; set; }

        [Range(0, 99999.99)]
        public double? percentualDescontoPermitidoFranquia { get; set; }


        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? ativo { get; set; }

        /// <summary>
        /// The range is 0 to 99999 inclusive, and null leaves it unset.
        /// </summary>
        [Range(0, 99999)]
        public int? tempoMaximo { get; set; }

        /// <summary>
        /// The bound 9.99999999999999E12 equals 9999999999999.99, which allows thirteen integer
        /// digits and two decimals.
        /// </summary>
        [Range(0, 9.99999999999999E12)]
        public double? limiteCredito { get; set; }

        /// <summary>
        /// This is text of up to 40 characters, not a number.
        /// </summary>
        [StringLength(40, MinimumLength = 0)]
        public string? ramalTelefonico { get; set; }

        /// <summary>
        /// The bound 9.999999999E9 equals 9999999999, so up to ten digits pass, and values above
        /// int.MaxValue such as 9999999999 still fit in the long.
        /// </summary>
        [Range(0, 9.999999999E9)]
        public long? codigoFuncional { get; set; }

        /// <summary>
        /// The value must be a single letter M, P or S, so "MP" fails.
        /// </summary>
        [RegularExpression("[MPS]", ErrorMessage = "M -> Preço Promoção  P -> Preço Público  S -> Preço  Sugerido")]
        public string? precoDefault { get; set; }

        /// <summary>
        /// The value must be a single digit from 0 to 4 as text, so "5" and "10" fail.
        /// </summary>
        [RegularExpression("[01234]", ErrorMessage = "números de 0 à 4")]
        public string? politicaVendaPeca { get; set; }



        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? habilitarControleVeiculo { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? habilitarControleAgenda { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? habilitarControleFinanceiro { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? habilitarControleUsuario { get; set; }
        
        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? mostrarTelefone { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? mostrarCampanha { get; set; }

        /// <summary>
        /// The int is turned into text before matching, so 1 and 2 pass while 12 and 0 fail.
        /// </summary>
        [RegularExpression("[12]", ErrorMessage = "1 -> Completa  2 -> Simplificada")]
        public int? tipoBarraOpcao { get; set; }

        [RegularExpression("[CP]", ErrorMessage = "C -> Manutenção de Contatos  P -> Manutenção de Providências")]
        public string? tipoTelaManutencao { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? habilitarContatoCliente { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? habilitarMelhorTelefone { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? habilitarInfoProvidencia { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? habilitarInfoInteresse { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? habilitarInfoVeiculo { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? habilitarVeiculoApresentado { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? habilitarDepartamento { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? habilitarVeiculoInteresse { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? habilitarInfoAdicional { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? habilitarReclamacao { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? habilitarInteresse { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? habilitarValorNegociacao { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? habilitarTipoAtendimento { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? registrarResultadoVenda { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? registrarEntregaTecnica { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? registrarVendaPerdida { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? habilitarPJProspect { get; set; }

        /// <summary>
        /// This takes 1 or 2 as an int and is matched as text the same way as tipoBarraOpcao, so 3
        /// fails.
        /// </summary>
        [RegularExpression("[12]", ErrorMessage = "1 -> Completa  2 -> Simplificada")]
        public int? habilitarManutencaoContato { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public string? registrarConcorrente { get; set; }

        /// <summary>
        /// A char value becomes a one-character string before matching, so 'S' passes and 's'
        /// fails.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public char? mostrarInfoVeiculo { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public char? mostrarMensagemChave { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public char? habilitarAgendaTipoFrota { get; set; }

        /// <summary>
        /// The range is 0 to 999 inclusive.
        /// </summary>
        [Range(0, 999)]
        public int? quantidadeTipoVisitas { get; set; }

        /// <summary>
        /// Up to eight digits are allowed, so 99999999 passes and 100000000 fails.
        /// </summary>
        [Range(0, 99999999)]
        public int? cliente { get; set; }

        
        /// <summary>
        /// This has the same ceiling of 9999999999999.99 as limiteCredito.
        /// </summary>
        [Range(0, 9.99999999999999E12)]
        public double? valorDespesaPermitido { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public char? aprovarDespesaOutraRevenda { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public char? mostrarInfoVeiculoPlaca { get; set; }

        /// <summary>
        /// There is no attribute here, so text of any length and format passes.
        /// </summary>
        public string? cpf { get; set; }

        [Range(0, 999)]
        public int? cargo { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public char? enviadoH3S { get; set; }

        [Range(0, 999)]
        public int? nivel { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public char? habilitarInformacaoConcorrente { get; set; }


        /// <summary>
        /// When present, the value must be one of C, N or S.
        /// </summary>
        [RegularExpression("[CNS]", ErrorMessage = "C -> Consórcio  N -> Normal  S -> Seguro")]
        public char? tipoContatoPadrao { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public char? habilitarContatoPadrao { get; set; }

        /// <summary>
        /// The value is capped at 20 characters, and an empty string passes.
        /// </summary>
        [StringLength(20, MinimumLength = 0)]
        public string? NFEServicoSenhaAcesso { get; set; }

        [StringLength(20, MinimumLength = 0)]
        public string? usuarioRede { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public char? registrarNegociacao { get; set; }

        /// <summary>
        /// Only T or R passes when a value is present.
        /// </summary>
        [RegularExpression("[TR]", ErrorMessage = "T -> Total R -> Restrita")]
        public char? tipoConsultaFI { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public char? registrarContatoPalm { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public char? registrarCampoObrigatorio { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public char? enviaCorreioMKT { get; set; }

        /// <summary>
        /// This is the longest capped text field in the class, allowing up to 400 characters.
        /// </summary>
        [StringLength(400, MinimumLength = 0)]
        public string? timesVenda { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public char? recebeAcaoCorretiva { get; set; }

        /// <summary>
        /// Being nullable, an absent admission date stays null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? dataAdmissao { get; set; }

        /// <summary>
        /// Since 1E+15 exceeds int.MaxValue, only negative values can fail this range.
        /// </summary>
        [Range(0, 1E+15)]
        public int? valorMaximoAprovacaoOSPermitido { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public char? utilizarSessaoUnica { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public char? marcaAtendimentoExterno { get; set; }

        /// <summary>
        /// Being nullable, null here means no inactivation date was given.
        /// </summary>
        public DateTime? dataInativacao { get; set; }

        public DateTime? dataUltimaTrocaSenha { get; set; }

        public char? abrirRegistroVisita { get; set; }

        /// <summary>
        /// When present, the value must be M or A.
        /// </summary>
        [RegularExpression("[MA]", ErrorMessage = "M ou A")]
        public char? tipoTelaAutorizacao { get; set; }

        /// <summary>
        /// When present, the value must be L or A.
        /// </summary>
        [RegularExpression("[LA]", ErrorMessage = "L ou A")]
        public char? tipoTelaSolicitacao { get; set; }

        /// <summary>
        /// Only S or N passes, and no default value is assigned in this class, so an omitted value
        /// stays null.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não, DEFAULT -- > N")]
        public string? bloqueado { get; set; }

        /// <summary>
        /// The value is capped at 15 characters, and the attribute applies to ipBloqueado even
        /// though a blank line separates them.
        /// </summary>
        [StringLength(15, MinimumLength = 0)]

        public string? ipBloqueado { get; set; }


        /// <summary>
        /// This carries no attributes, so a null or empty array passes validation.
        /// </summary>
        public string[] campos { get; set; }

        /// <summary>
        /// This is a string, not a number, with no format or range check.
        /// </summary>
        public string? portaListener { get; set; }

        /// <summary>
        /// This optional string has no validation attribute.
        /// </summary>
        public string? origemLiberada { get; set; }

    }
}
