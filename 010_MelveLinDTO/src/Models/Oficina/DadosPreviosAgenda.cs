/*
 * Request and response shapes for scheduling service from a contact. DadosAgendamentoServRequest
 * is the lookup key (company, Revenda, client, contact, chassis, origin). DadosPreviosAgenda
 * bundles that key with extra contact data, a computed status carrying its screen flags, a warning
 * message and whether to open the scheduling screen or the contact-form choice.
 * RegistrarAgendarServ pairs the key with the chosen date and contact form.
 * TransferirContatoAgenda carries a contact transfer, two hint models carry request lists, and
 * ContatoBaseRequest is the bare company/Revenda/contact key.
 */
using MelveLin.DTO.Models.CRM;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class RegistrarAgendarServ
    {
        public DadosAgendamentoServRequest DadosRequest { get; set; }
        /// <summary>
        /// Both values are nullable, so a registration can arrive without a date or a contact form.
        /// </summary>
        public DateTime? DataAgenda { get; set; }
        public int? FormaContato { get; set; }
    }

    public class DadosPreviosAgenda
    {
        public DadosAgendamentoServRequest DadoGrid { get; set; }
        public DadosComplementaresResponse DadosComplementares { get; set; }
        /// <summary>
        /// The flags sit one level deeper: DadosPreviosAgenda.CamposTela.CamposTela reaches the
        /// CamposTelaAgendaServ instance.
        /// </summary>
        public CalculaStatusAgendamentoResponse CamposTela { get; set; }
        public string MensagemAviso { get; set; }
        public bool AbrirTelaAgendamento { get; set; }
        public bool AbreSelecaoFormaContato { get; set; }
    }

    public class DadosComplementaresResponse
    {
        /// <summary>
        /// Same nesting as above: DadosComplementaresResponse.DadosComplementares holds the
        /// contact-follow-up data, and the fields below sit beside it.
        /// </summary>
        public DadosContatoFichaSeguimento DadosComplementares { get; set; }
        /// <summary>
        /// AtivoPassivo is a string here but a char in TransferirContatoAgenda, so moving the value
        /// between the two needs a conversion.
        /// </summary>
        public string AtivoPassivo { get; set; }
        public string Placa { get; set; }
        public DateTime? DataAgenda { get; set; }
    }

    public class DadosCentraisAgendamentos
    {
        public int? Lembrar { get; set; }

        /// <summary>
        /// The Range limits cap each key by digit count; for example Empresa 1000000 fails with the
        /// six-digit message. On these non-nullable fields an omitted value binds as 0, which
        /// passes both attributes.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// The long literal 9999999999 selects the double overload of Range, so the check compares
        /// as double. 9999999999 passes and 10000000000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }
    }

    public class DadosAgendamentoServRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        /// <summary>
        /// Contato is nullable here, unlike the long contact fields in the other classes, so the
        /// request can be made without a contact.
        /// </summary>
        public long? Contato { get; set; }
        public string Chassi { get; set; }
        /// <summary>
        /// A char left unset is '\0', which is what the receiver sees when no origin is sent.
        /// </summary>
        public char Origem { get; set; }
    }

    public class CalculaStatusAgendamentoResponse
    {
        public int EmpresaAgenda { get; set; }
        public int RevendaAgenda { get; set; }
        public long ContatoAgenda { get; set; }
        public int? Lembrar { get; set; }
        public CamposTelaAgendaServ CamposTela { get; set; }
    }

    public class CamposTelaAgendaServ
    {
        public bool BotaoFecharContatoHabilitado { get; set; }
        public bool BotaoTransferirContatoHabilitado { get; set; }
        public bool BotaoAgendaVendaPerdidaHabilitado { get; set; }
        public bool ImagemConfirmarVisivel { get; set; }
        public bool ImagemLembrarVisivel { get; set; }
        public bool ImagemIncluirVisivel { get; set; }
        public bool ImagemStatusLogoAgendarServOk { get; set; }
        /// <summary>
        /// Text shown on the register button, set together with its enabled flag below.
        /// </summary>
        public string BotaoRegistrarTitulo { get; set; }
        public bool BotaoRegistrarHabilitado { get; set; }
        public bool BotaoMntAgendaHabilitado { get; set; }
        public bool DropDownRevendaHabilitado { get; set; }
        public bool DatePickerDataAgendaHabilitado { get; set; }
    }

    public class TransferirContatoAgenda
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? Usuario { get; set; }
        public long Contato { get; set; }
        public int Cliente { get; set; }
        public int FormaContato { get; set; }
        public int Vendedor { get; set; }
        public string Chassi { get; set; }
        public int MotivoTransferencia { get; set; }
        public string MotivoTransferenciaDesc { get; set; }
        public string PerguntaTransferencia { get; set; }
        public bool CheckPediuLigar { get; set; }
        public bool CheckVaiRetornar { get; set; }
        /// <summary>
        /// Null when no callback time is given, whatever the two check flags above say.
        /// </summary>
        public DateTime? DataHoraLigar { get; set; }
        public char AtivoPassivo { get; set; }
    }

    /// <summary>
    /// Each row pairs a request number and text with a contact, a name, a model description and an
    /// OS number that is null when none is linked.
    /// </summary>
    public class ObterListaSolicitacoesRennotiaHintAgendaModel
    {
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public string DesSolicitacao { get; set; }
        public string Nome { get; set; }
        public long? NroOs { get; set; }
        public string DesModelo { get; set; }
    }

    public class ObterListaSolicitacoesHintAgendaModel
    {
        public int NroSolicitacao { get; set; }
        public string DesSolicitacao { get; set; }
    }

    public class ContatoBaseRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
    }
}
