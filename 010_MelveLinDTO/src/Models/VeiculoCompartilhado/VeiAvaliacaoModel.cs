/*
 * Describes a full vehicle evaluation record with DataAnnotations rules: identity and dates,
 * vehicle details, documents and taxes, price references, seller and department links, and
 * acceptance flags. The class runs no logic, so every rule lives in the attributes and takes
 * effect only when a validator such as Validator.TryValidateObject checks them. Most optional
 * facts are nullable, so null can mean "not informed" rather than 0 or '\0'.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class VeiAvaliacaoModel
    {
        /// <summary>
        /// [Required] rejects only null and, for strings, empty or whitespace text. On non-nullable
        /// members such as Empresa, DtaAvaliacao or Combustivel it is therefore met even by 0,
        /// DateTime.MinValue or '\0'.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Avaliacao { get; set; }
        public int? Avaliador { get; set; }
        [Required]
        public DateTime DtaAvaliacao { get; set; }
        [Required]
        public DateTime DtaValidade { get; set; }
        /// <summary>
        /// MaxLength caps string length and lets null pass, so VeiculoPretendido may be absent,
        /// while a 61-character value fails.
        /// </summary>
        [MaxLength(60)]
        public string VeiculoPretendido { get; set; }
        [MaxLength(17)]
        public string Chassi { get; set; }
        [Required]
        public char Combustivel { get; set; }
        [Required]
        public int Kilometragem { get; set; }
        /// <summary>
        /// Placa is both capped at 7 characters and Required. Null, empty or "ABC12345" (8
        /// characters) fail, while "ABC1234" passes.
        /// </summary>
        [MaxLength(7), Required]
        public string Placa { get; set; }
        [MaxLength(60)]
        public string Veiculo { get; set; }
        [MaxLength(40)]
        public string Modelo { get; set; }
        public int? Portas { get; set; }
        [Required]
        public int AnoModelo { get; set; }
        [MaxLength(11)]
        public string Renavam { get; set; }
        [Required]
        public int AnoFabricacao { get; set; }
        [MaxLength(4)]
        public string Marca { get; set; }
        /// <summary>
        /// ReciboTrans, IpvaPago and the other char? flags hold single characters with no allowed
        /// set declared here, and null means unset.
        /// </summary>
        public char? ReciboTrans { get; set; }
        public char? IpvaPago { get; set; }
        [Required]
        public int Cliente { get; set; }
        [MaxLength(10)]
        public string Cor { get; set; }
        public decimal? ValMercado { get; set; }
        /// <summary>
        /// ValAvaliacao is a non-nullable decimal and always has a value, while ValMercado and
        /// ValPrimeiraAvaliacao may be null.
        /// </summary>
        [Required]
        public decimal ValAvaliacao { get; set; }
        [MaxLength(200)]
        public string Alarme { get; set; }
        [MaxLength(200)]
        public string Som { get; set; }
        public DateTime? DtaVencimentoIpva { get; set; }
        public decimal? ValIpva { get; set; }
        public decimal? ValMultas { get; set; }
        public int? AnoIpva { get; set; }
        public char? LicenciamentoPago { get; set; }
        public decimal? Nota { get; set; }
        [MaxLength(200)]
        public string Opcionais { get; set; }
        public int? EmpresaVendedor { get; set; }
        public int? RevendaVendedor { get; set; }
        public int? Vendedor { get; set; }
        public char? Situacao { get; set; }
        public DateTime? DtaAquisicao { get; set; }
        [MaxLength(20)]
        public string Versao { get; set; }
        public char? ElegivelRenault { get; set; }
        public int? TipoInteresse { get; set; }
        public decimal? ValBaseCliente { get; set; }
        public long? IdTipoVeiculo { get; set; }
        [MaxLength(10)]
        public string Cilindrada { get; set; }
        [MaxLength(7)]
        public string PotenciaMotor { get; set; }
        public int? ModeloWebmotors { get; set; }
        public int? VersaoWebmotors { get; set; }
        /// <summary>
        /// Typed as object, so the class imposes no shape or size on this value.
        /// </summary>
        public object FotoConsultaMultas { get; set; }
        public decimal? ValPrimeiraAvaliacao { get; set; }
        public int? UsuarioAprovador { get; set; }
        public int? Proprietario { get; set; }
        [MaxLength(10)]
        public string IdVmotors { get; set; }
        public int? VersaoIcarros { get; set; }
        /// <summary>
        /// Min, Max and Med prices come as separate nullable decimals for the Brasil and Uf groups.
        /// No ordering such as Min ≤ Med ≤ Max is checked.
        /// </summary>
        public decimal? PrecoMinIcarrosBrasil { get; set; }
        public decimal? PrecoMaxIcarrosBrasil { get; set; }
        public decimal? PrecoMedIcarrosBrasil { get; set; }
        public decimal? PrecoMinIcarrosUf { get; set; }
        public decimal? PrecoMaxIcarrosUf { get; set; }
        public decimal? PrecoMedIcarrosUf { get; set; }
        public int? CodigoFiltroTipo { get; set; }
        public decimal? ValorVenda { get; set; }
        [MaxLength(32)]
        public string Assinatura { get; set; }
        public int? Departamento { get; set; }
        public int? RevendaDepartamento { get; set; }
        public int? CategoriaVeiculo { get; set; }
        [MaxLength(10)]
        public string CodFipe { get; set; }
        public char? ChaveReserva { get; set; }
        public DateTime? DtaFimGarantia { get; set; }
        public char? PossuiTodosManuais { get; set; }
        public char? FezTodasRevisoes { get; set; }
        public char? VeiculoAlienado { get; set; }
        public char? AvaliacaoAceita { get; set; }
        public char? VeiculoRepasse { get; set; }
        public int? MotivoNaoAceite { get; set; }
        public int? RevendaMotivoNaoAceite { get; set; }
        [MaxLength(30)]
        public string AvaliacaoSelrozo { get; set; }
        public int? OrigemVeiculo { get; set; }
        public int? PropositoAvaliacao { get; set; }
        [MaxLength(10)]
        public string CodFipeSelrozo { get; set; }
    }
}
