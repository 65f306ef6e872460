/*
 * Request shapes for one Vendedor record: the base class holds the three integer keys, and the
 * derived class inherits them and adds every other field. The attributes only act when a
 * DataAnnotations validator inspects an instance, such as ASP.NET Core model binding or
 * Validator.TryValidateObject with validateAllProperties set. Assigning properties directly checks
 * nothing.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class FatVendedorBaseModel
    {
        /// <summary>
        /// Required on an int never fails, because a value type is never null, so an omitted key
        /// passes validation as 0.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Vendedor { get; set; }
    }

    public class FatVendedorModel : FatVendedorBaseModel
    {
        [Required]
        public int Departamento { get; set; }
        /// <summary>
        /// With AllowEmptyStrings left false, Required rejects null, empty and whitespace-only
        /// names, and MaxLength(50) then fails a 51-character name.
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string Nome { get; set; }
        [Required]
        public char Funcao { get; set; }
        [Required]
        public int Usuario { get; set; }
        public int? HorarioRecepcao { get; set; }
        public long? Cpf { get; set; }
        /// <summary>
        /// MaxLength counts characters and skips null, so leaving this out is valid while "ABC"
        /// fails the limit of 2.
        /// </summary>
        [MaxLength(2)]
        public string? FormaComissaoMec { get; set; }
        [MaxLength(10)]
        public string? CodGm { get; set; }
        [MaxLength(15)]
        public string? VendedorFordfacil { get; set; }
        public double? Comissao { get; set; }
        public char? Ativo { get; set; }
        public char? TipoVendedor { get; set; }
        public int? HorarioRecepcaoSabado { get; set; }
        /// <summary>
        /// Nothing links this date to DtaAusenteFinal, so validation accepts a final date earlier
        /// than this one, or either date alone.
        /// </summary>
        public DateTime? DtaAusenteInicial { get; set; }
        public DateTime? DtaAusenteFinal { get; set; }
        public char? RecebeContatos { get; set; }
        public int? NroContatos { get; set; }
        public char? Externo { get; set; }
        public char? Entrega { get; set; }
        public double? NotaSatisfacaoCliente { get; set; }
        public char? Especialista { get; set; }
        public int? DddTelefone { get; set; }
        public long? Telefone { get; set; }
        public char? InativoConsultas { get; set; }
        public char? Centerbus { get; set; }
        public int? MesNaoValidarContato { get; set; }
        public char? Lavagem { get; set; }
        public char? VendedorBox { get; set; }
        public char? TipoVendedorBox { get; set; }
        public char? EnviadoH3s { get; set; }
        public DateTime? DtaLiberacao { get; set; }
        public char? ParticipaFluxoLoja { get; set; }
        public double? PercAgendamento { get; set; }
        public char? AlertarContatosDoDia { get; set; }
        public int? MesaAtendimento { get; set; }
        public long? QuestionarioProvidencia { get; set; }
        public long? ContatoFluxoLoja { get; set; }
        public int? Ramal { get; set; }
        [MaxLength(20)]
        public string? SenhaRamal { get; set; }
        public int? CentralTelefonica { get; set; }
        public int? TimeVenda { get; set; }
        public DateTime? DtaUltAgendaPeriodoTroca { get; set; }
        [Required]
        public char ParticipaCheckin { get; set; }
        [MaxLength(5)]
        public string? VendedorCitroen { get; set; }
        [MaxLength(10)]
        public string? CodVw { get; set; }
        [MaxLength(15)]
        public string? VendedorFordagenda { get; set; }
        /// <summary>
        /// A length of -1 tells MaxLength to allow any size, so the photo array is never rejected
        /// for its Length.
        /// </summary>
        [MaxLength(-1)]
        public byte[]? FotoVendedor { get; set; }
        [MaxLength(100)]
        public string? Email { get; set; }
        public int? CodStarFord { get; set; }
        [Required]
        public char VisivelOperacoesSite { get; set; }
        public char? PromotorVendas { get; set; }
        [MaxLength(20)]
        public string? IdVendedorLanreria { get; set; }
        public decimal? ValComissaoMinima { get; set; }
        public int? GrupoProdutoLanreria { get; set; }
        [MaxLength(50)]
        public string? CodigoAgendaOnline { get; set; }
        public char? CertificadoTsa21 { get; set; }
        public char? AceitaColaboracaoVenda { get; set; }
        public char? RecebeAgendamentoAcessorios { get; set; }
        public char? ConsultorRecepcao { get; set; }
        public char? ConsultorEntrega { get; set; }
        [MaxLength(15)]
        public string? IdServiceBoxPsa { get; set; }
        public char? UsaLdv { get; set; }




    }
}
