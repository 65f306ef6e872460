/*
 * Holds one vendedor row. Every property except AtivoInvertido names its database column through a
 * Column attribute, and the data-annotation attributes define what validation accepts. Empresa,
 * Revenda and Vendedor are the same trio as in FatVendedorChaveModel, here without range limits.
 * Nine properties are [Required]. Most other columns use nullable types, so absence can be held as
 * null instead of 0 or '\0'. Flag-like columns are mostly char?, but a few are one-character
 * strings with MaxLength(1), and the two forms accept different inputs.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatMntVendedorModel
    {
        /// <summary>
        /// As a non-nullable int, an unset Empresa is 0 and still satisfies [Required]; the same
        /// holds for Revenda, Vendedor and Departamento.
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("VENDEDOR")]
        public int Vendedor { get; set; }

        [Required]
        [Column("DEPARTAMENTO")]
        public int Departamento { get; set; }

        /// <summary>
        /// Fails validation when null, empty, only whitespace or longer than 50 characters; exactly
        /// 50 characters pass.
        /// </summary>
        [MaxLength(50)]
        [Required]
        [Column("NOME")]
        public string Nome { get; set; }

        /// <summary>
        /// A char is a value type, so [Required] accepts even the default '\0'; ParticipaCheckin
        /// and VisivelOperacoesSite behave the same way.
        /// </summary>
        [Required]
        [Column("FUNCAO")]
        public char Funcao { get; set; }

        /// <summary>
        /// A string here, unlike the int Usuario in NomeVendedorAtivoModel: null, empty or
        /// whitespace fails [Required], and no length cap applies.
        /// </summary>
        [Required]
        [Column("USUARIO")]
        public string Usuario { get; set; }

        [Column("HORARIO_RECEPCAO")]
        public int? HorarioRecepcao { get; set; }

        /// <summary>
        /// Stored as a string with no length limit; NomeVendedorAtivoModel and
        /// DadosVendedorIniciarEntrega carry CPF as long?, where leading zeros cannot be kept.
        /// </summary>
        [Column("CPF")]
        public string Cpf { get; set; }

        /// <summary>
        /// At most 2 characters: "AB" passes, "ABC" fails, and null passes because MaxLength skips
        /// null.
        /// </summary>
        [MaxLength(2)]
        [Column("FORMA_COMISSAO_MEC")]
        public string FormaComissaoMec { get; set; }

        [MaxLength(10)]
        [Column("COD_GM")]
        public string CodGm { get; set; }

        [MaxLength(15)]
        [Column("VENDEDOR_FORDFACIL")]
        public string VendedorFordfacil { get; set; }

        [Column("COMISSAO")]
        public decimal? Comissao { get; set; }

        [Column("ATIVO")]
        public char? Ativo { get; set; }

        [Column("TIPO_VENDEDOR")]
        public char? TipoVendedor { get; set; }

        [Column("HORARIO_RECEPCAO_SABADO")]
        public int? HorarioRecepcaoSabado { get; set; }

        [Column("DTA_AUSENTE_INICIAL")]
        public DateTime? DtaAusenteInicial { get; set; }

        [Column("DTA_AUSENTE_FINAL")]
        public DateTime? DtaAusenteFinal { get; set; }

        [Column("RECEBE_CONTATOS")]
        public char? RecebeContatos { get; set; }

        [Column("NRO_CONTATOS")]
        public int? NroContatos { get; set; }

        [Column("EXTERNO")]
        public char? Externo { get; set; }

        [Column("ENTREGA")]
        public char? Entrega { get; set; }

        [Column("NOTA_SATISFACAO_CLIENTE")]
        public decimal? NotaSatisfacaoCliente { get; set; }

        [Column("ESPECIALISTA")]
        public char? Especialista { get; set; }

        [Column("DDD_TELEFONE")]
        public int? DDDTelefone { get; set; }

        [Column("TELEFONE")]
        public int? Telefone { get; set; }

        [Column("INATIVO_CONSULTAS")]
        public char? InativoConsultas { get; set; }

        [Column("CENTERBUS")]
        public char? Centerbus { get; set; }

        [Column("MES_NAO_VALIDAR_CONTATO")]
        public int? MesNaoValidarContato { get; set; }

        [Column("LAVAGEM")]
        public char? Lavagem { get; set; }

        [Column("VENDEDOR_BOX")]
        public char? VendedorBox { get; set; }

        [Column("TIPO_VENDEDOR_BOX")]
        public char? TipoVendedorBox { get; set; }

        [Column("ENVIADO_H3S")]
        public char? EnviadoH3S { get; set; }

        [Column("DTA_LIBERACAO")]
        public DateTime? DtaLiberacao { get; set; }

        [Column("PARTICIPA_FLUXO_LOJA")]
        public char? ParticipaFluxoLoja { get; set; }

        [Column("PERC_AGENDAMENTO")]
        public decimal? PercAgendamento { get; set; }

        [Column("ALERTAR_CONTATOS_DO_DIA")]
        public char? AlertarContatosDoDia { get; set; }

        [Column("MESA_ATENDIMENTO")]
        public int? MesaAtendimento { get; set; }

        [Column("QUESTIONARIO_PROVIDENCIA")]
        public int? QuestionarioProvidencia { get; set; }

        [Column("CONTATO_FLUXO_LOJA")]
        public int? ContatoFluxoLoja { get; set; }

        [Column("RAMAL")]
        public int? Ramal { get; set; }

        /// <summary>
        /// Capped at 20 characters; no other format rule is attached.
        /// </summary>
        [MaxLength(20)]
        [Column("SENHA_RAMAL")]
        public string SenhaRamal { get; set; }

        [Column("CENTRAL_TELEFONICA")]
        public int? CentralTelefonica { get; set; }

        [Column("TIME_VENDA")]
        public int? TimeVenda { get; set; }

        [Column("DTA_ULT_AGENDA_PERIODO_TROCA")]
        public DateTime? DtaUltAgendaPeriodoTroca { get; set; }

        [Required]
        [Column("PARTICIPA_CHECKIN")]
        public char ParticipaCheckin { get; set; }

        [MaxLength(5)]
        [Column("VENDEDOR_CITROEN")]
        public string VendedorCitroen { get; set; }

        [MaxLength(10)]
        [Column("COD_VW")]
        public string CodVw { get; set; }

        [MaxLength(15)]
        [Column("VENDEDOR_FORDAGENDA")]
        public string VendedorFordagenda { get; set; }

        /// <summary>
        /// Only the length is checked, up to 100 characters; no e-mail format rule is attached.
        /// </summary>
        [MaxLength(100)]
        [Column("EMAIL")]
        public string Email { get; set; }

        [Column("COD_STAR_FORD")]
        public int? CodStarFord { get; set; }

        [Required]
        [Column("VISIVEL_OPERACOES_SITE")]
        public char VisivelOperacoesSite { get; set; }

        [Column("PROMOTOR_VENDAS")]
        public char? PromotorVendas { get; set; }

        [MaxLength(20)]
        [Column("ID_VENDEDOR_LANRERIA")]
        public string IdVendedorLanreria { get; set; }

        [Column("VAL_COMISSAO_MINIMA")]
        public decimal? ValComissaoMinima { get; set; }

        [Column("GRUPO_PRODUTO_LANRERIA")]
        public int? GrupoProdutoLanreria { get; set; }

        [MaxLength(50)]
        [Column("CODIGO_AGENDA_ONLINE")]
        public string CodigoAgendaOnline { get; set; }

        /// <summary>
        /// The property is CertificadoTSA21 but the attribute binds it to CERTIFICADO_TSA1; the
        /// column name comes from the attribute, not from the property name.
        /// </summary>
        [MaxLength(1)]
        [Column("CERTIFICADO_TSA1")]
        public string CertificadoTSA21 { get; set; }

        /// <summary>
        /// One-character string: "S" passes and "SN" fails, while null and an empty string both
        /// pass MaxLength(1).
        /// </summary>
        [MaxLength(1)]
        [Column("ACEITA_COLABORACAO_VENDA")]
        public string AceitaColaboracaoVenda { get; set; }

        [MaxLength(1)]
        [Column("RECEBE_AGENDAMENTO_ACESSORIOS")]
        public string RecebeAgendamentoAcessorios { get; set; }

        [MaxLength(1)]
        [Column("CONSULTOR_RECEPCAO")]
        public string ConsultorRecepcao { get; set; }

        [MaxLength(1)]
        [Column("CONSULTOR_ENTREGA")]
        public string ConsultorEntrega { get; set; }

        /// <summary>
        /// The pattern must match the whole value, so 'S' or 'N' pass and any other char fails with
        /// this message; null skips the check.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        [Column("USA_LDV")]
        public char? UsaLDV { get; set; }

        /// <summary>
        /// The only property in this class without a Column attribute.
        /// </summary>
        public char? AtivoInvertido { get; set; }

        [Column("DOCA_DESTINO_WMS")]
        public string DocaDestinoWms { get; set; }

        #region BELTARO Sob VW
        [Column("ENVIA_SOBVW")]
        public char? EnviaSobVW { get; set; }
        #endregion

        #region BELTARO Digital Appointment
        [Column("APARECE_DIGITAL_APPOINTMENT")]
        public char? ApareceDigitalAppointment { get; set; }

        [Column("SIGLA_CONSULTOR")]
        public string SiglaConsultor { get; set; }

        #endregion

        /// <summary>
        /// At most 15 characters; null passes.
        /// </summary>
        [Column("ID_SERVICE_BOX_PSA")]
        [MaxLength(15)]
        public string IdserviceBoxPsa { get; set; }
    }
}
