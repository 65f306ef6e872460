using MelveLin.Faturamento.Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.FluxoOficina.Agendamento {
    /// <summary>
    /// Empresa accepts 1 to 999999 and Revenda 1 to 99, so zero is rejected for both, while
    /// UsuarioLogado accepts 0 to 99999. DadosIniciaisAgendamentoRequest repeats these bounds.
    /// </summary>
    public class IniciarAgendamentoRequest {
        /// <summary>
        /// Identificador da empresa
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "Identificador de empresa deve ter um máximo de 6 digitos e ser maior que 0.")]
        public int Empresa { get; set; }

        /// <summary>
        /// Identificador da revenda
        /// </summary>
        [Required]
        [Range(1, 99, ErrorMessage = "Identificador de revenda deve ter um máximo de 2 digitos e ser maior que 0.")]
        public int Revenda { get; set; }

        /// <summary>
        /// Identificador do usuário logado
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Identificador do usuário deve ter um máximo de 5 digitos.")]
        public int UsuarioLogado { get; set; }

        /// <summary>
        /// Conta vendedor.
        /// </summary>
        [Required]
        public int Vendedor { get; set; }

        /// <summary>
        /// Código do cliente
        /// </summary>
        public int Cliente { get; set; }

        /// <summary>
        /// Contato do cliente
        /// </summary>
        [Required(ErrorMessage = "Contato não informado!")]
        public long Contato { get; set; }

        /// <summary>
        /// Utilizado para informar para qual tela será redirecionado
        /// </summary>
        public int UltimoMenuChamado { get; set; }

        /// <summary>
        /// variavel para informar qual quadro de agendamento vai abrir
        /// se a nova ou a antiga
        /// </summary>
        public bool NovaTelaAgendamentos { get; set; }

        /// <summary>
        /// variavel para informar que foi chamado atraves do quadro de agendamentos
        /// </summary>
        public bool ChamaExternaQuadro { get; set; }

        /// <summary>
        /// Empresa revenda do vendedor logado no momento de iniciar o agendamento.
        /// </summary>
        public int EmpresaVendedor { get; set; }

        /// <summary>
        /// Revenda do vendedor logado no momento de iniciar o agendamento.
        /// </summary>
        public int RevendaVendedor { get; set; }
    }

    public class DadosIniciaisAgendamentoRequest {
        [Required]
        [Range(1, 999999, ErrorMessage = "Identificador de empresa deve ter um máximo de 6 digitos e ser maior que 0.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "Identificador de revenda deve ter um máximo de 2 digitos e ser maior que 0.")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Identificador do usuário deve ter um máximo de 5 digitos.")]
        public int UsuarioLogado { get; set; }

        /// <summary>
        /// The long literal exceeds int, so the double overload of Range is used; every 10-digit
        /// contact is exact as a double, so 9999999999 passes and 10000000000 fails. Unlike
        /// IniciarAgendamentoRequest, the contact is bounded here.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Contato deve ter um máximo de 10 digitos.")]
        public long Contato { get; set; }
    }

    public class IniciarAgendamentoResponseRecepcao {
        /// <summary>
        /// Endereco is non-null right after construction, and System.Text.Json keeps this empty
        /// model when the payload omits the field.
        /// </summary>
        public IniciarAgendamentoResponseRecepcao() {
            Endereco = new FatClienteEnderecoModel();
        }

        public char? TipoRecepcao { get; set; }

        /// <summary>
        /// Non-nullable TimeSpan fields default to zero, meaning midnight, when not sent, while the
        /// nullable char and date fields stay null.
        /// </summary>
        public TimeSpan HorarioEspecial { get; set; }

        public TimeSpan HorarioEspecialRepeccao { get; set; }

        public char? TransporteAlternativo { get; set; }

        public DateTime? DataTransporteAlternativo { get; set; }

        public FatClienteEnderecoModel Endereco { get; set; }

        public TimeSpan HorarioRecolha { get; set; }
    }

    public class IniciarAgendamentoResponseEntrega {
        /// <summary>
        /// As in the reception response, the address starts as an empty model rather than null.
        /// </summary>
        public IniciarAgendamentoResponseEntrega() {
            Endereco = new FatClienteEnderecoModel();
        }

        public DateTime? PrevisaoEntrega { get; set; }

        public char? TipoEntrega { get; set; }

        public TimeSpan HorarioEspecial { get; set; }

        public FatClienteEnderecoModel Endereco { get; set; }
    }
}
