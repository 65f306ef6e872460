/*
 * Holds one seller record as plain auto-properties with no behavior. Only Vendedor, Nome and
 * Usuario are public, and they are virtual so a derived class can override them. Every other
 * property is protected, so code outside the class hierarchy can neither read nor set it. This
 * class never touches those properties itself, so only a subclass can give them values. A new
 * instance leaves every property at its type default.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiVendedorModel
    {
        /// <summary> 
        /// Propriedades do objeto 
        /// </summary>  
        protected int Empresa { get; set; }
        protected int Revenda { get; set; }
        /// <summary>
        /// Public and virtual, so a subclass may replace the getter and setter. Reading Vendedor
        /// through a base-typed reference can therefore run derived code.
        /// </summary>
        public virtual int Vendedor { get; set; }
        protected int Departamento { get; set; }
        public virtual string Nome { get; set; }
        /// <summary>
        /// Funcao is a non-nullable char, so an unset value is '\0' rather than null.
        /// ParticipaCheckin and VisivelOperacoesSite behave the same way, while the char? flags
        /// start as null.
        /// </summary>
        protected char Funcao { get; set; }
        public virtual int Usuario { get; set; }
        protected int? HorarioRecepcao { get; set; }
        protected long? Cpf { get; set; }
        protected string FormaComissaoMec { get; set; }
        protected string CodGm { get; set; }
        protected string VendedorFordfacil { get; set; }
        protected double? Comissao { get; set; }
        protected char? Ativo { get; set; }
        protected char? TipoVendedor { get; set; }
        protected int? HorarioRecepcaoSabado { get; set; }
        protected DateTime? DtaAusenteInicial { get; set; }
        protected DateTime? DtaAusenteFinal { get; set; }
        protected char? RecebeContatos { get; set; }
        protected int? NroContatos { get; set; }
        protected char? Externo { get; set; }
        protected char? Entrega { get; set; }
        protected double? NotaSatisfacaoCliente { get; set; }
        protected char? Especialista { get; set; }
        protected int? DddTelefone { get; set; }
        protected long? Telefone { get; set; }
        protected char? InativoConsultas { get; set; }
        protected char? Centerbus { get; set; }
        protected int? MesNaoValidarContato { get; set; }
        protected char? Lavagem { get; set; }
        protected char? VendedorBox { get; set; }
        protected char? TipoVendedorBox { get; set; }
        protected char? EnviadoH3s { get; set; }
        protected DateTime? DtaLiberacao { get; set; }
        protected char? ParticipaFluxoLoja { get; set; }
        protected double? PercAgendamento { get; set; }
        protected char? AlertarContatosDoDia { get; set; }
        protected int? MesaAtendimento { get; set; }
        protected long? QuestionarioProvidencia { get; set; }
        protected long? ContatoFluxoLoja { get; set; }
        protected int? Ramal { get; set; }
        protected string SenhaRamal { get; set; }
        protected int? CentralTelefonica { get; set; }
        protected int? TimeVenda { get; set; }
        protected DateTime? DtaUltAgendaPeriodoTroca { get; set; }
        protected char ParticipaCheckin { get; set; }
        protected string VendedorCitroen { get; set; }
        protected string CodVw { get; set; }
        protected string VendedorFordagenda { get; set; }
        /// <summary>
        /// FotoVendedor stays null until assigned, and null is a different state from an empty
        /// array.
        /// </summary>
        protected byte[] FotoVendedor { get; set; }
        protected string Email { get; set; }
        protected int? CodStarFord { get; set; }
        protected char VisivelOperacoesSite { get; set; }
        protected char? PromotorVendas { get; set; }
        protected string IdVendedorLanreria { get; set; }
        protected decimal? ValComissaoMinima { get; set; }
        protected int? GrupoProdutoLanreria { get; set; }
        protected string CodigoAgendaOnline { get; set; }
        protected char? CertificadoTsa21 { get; set; }
        protected char? AceitaColaboracaoVenda { get; set; }
        protected char? RecebeAgendamentoAcessorios { get; set; }
        protected char? ConsultorRecepcao { get; set; }
        protected char? ConsultorEntrega { get; set; }
        protected string IdServiceBoxPsa { get; set; }
        protected char? UsaLdv { get; set; }
        protected DateTime? DtaUltEnvioAgendaOnline { get; set; }
        protected string DocaDestinoWms { get; set; }
        protected char? EnviaSobvw { get; set; }
        protected char? ApareceAgendaOnlineLanreria { get; set; }
        protected string IdConsultorAoLanreria { get; set; }
        protected string SiglaConsultor { get; set; }

        /// <summary>
        /// The parameterless constructor sets nothing: ints read 0, and strings, arrays and
        /// nullable values read null.
        /// </summary>
        public VeiVendedorModel()
        {
        }
    }
}
