/*
 * Describes one scheduled contact in a seller's agenda. It combines the contact record with
 * customer address and phone data, vehicle and interest details, sales values and counters. Data
 * annotations hold the checks: MaxLength caps string length in characters, Required rejects null
 * or blank strings, and Range bounds the Cliente and Contato codes. Most fields are nullable, so a
 * missing value stays null instead of becoming 0 or a default date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Net.Mail;

namespace MelveLin.DTO.Models.CRM
{
    public class AgendaVendedorContatosAgendadosModel
    {
        /// <summary>
        /// MaxLength(8000) is the largest cap in this class, and a longer string fails validation;
        /// the attribute does not shorten it.
        /// </summary>
        [MaxLength(8000)]
        public string DesContato1 { get; set; }

        public int? DddTelefone { get; set; }

        public long? Telefone { get; set; }

        public int? DddFax { get; set; }

        public long? Fax { get; set; }

        /// <summary>
        /// Required on a string fails for null, empty or whitespace-only text, and MaxLength(15)
        /// then limits the name to 15 characters.
        /// </summary>
        [Required]
        [MaxLength(15)]
        public string NomeUsuario { get; set; }

        [MaxLength(30)]
        public string DescMotivoContato { get; set; }

        /// <summary>
        /// A non-nullable int is never null, so Required cannot fail here and the Range is the real
        /// check: 0 through 99999999 pass, and 100000000 fails with the eight-digit message.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }

        [MaxLength(150)]
        public string EmailCliente { get; set; }

        [Required]
        [MaxLength(70)]
        public string NomeCliente { get; set; }

        /// <summary>
        /// CliCelular and CliTelefone are text capped at 13 characters and are kept apart from the
        /// numeric DddCelular/Celular and DddTelefone/Telefone pairs.
        /// </summary>
        [MaxLength(13)]
        public string CliCelular { get; set; }

        [MaxLength(13)]
        public string CliTelefone { get; set; }

        [MaxLength(70)]
        public string LogradouroEntrega { get; set; }

        [MaxLength(60)]
        public string ComplementoEntrega { get; set; }

        [MaxLength(50)]
        public string BairroEntrega { get; set; }

        [MaxLength(50)]
        public string MunicipioEntrega { get; set; }

        public int? CepEntrega { get; set; }

        /// <summary>
        /// MaxLength sets only an upper bound, so a one-character UfEntrega still passes.
        /// </summary>
        [MaxLength(2)]
        public string UfEntrega { get; set; }

        [MaxLength(150)]
        public string EMailCasa { get; set; }

        [MaxLength(150)]
        public string EMailTrabalho { get; set; }

        public int? DddCelular { get; set; }

        public int? PaisCelular { get; set; }

        public long? Celular { get; set; }

        public DateTime? DtaNascimento { get; set; }

        [Required]
        [MaxLength(30)]
        public string DesFormaContato { get; set; }

        public int? Proposta { get; set; }

        [MaxLength(20)]
        public string Veiculo { get; set; }

        [MaxLength(40)]
        public string DesCampanha { get; set; }

        public DateTime? DtaValidadeFim { get; set; }

        /// <summary>
        /// Destino is an optional single character with no further check; Reclamacao and Resgate
        /// follow the same pattern.
        /// </summary>
        public char? Destino { get; set; }

        public long? Questionario { get; set; }

        [MaxLength(7)]
        public string PlacaOk { get; set; }

        public int? AnoFabricacao { get; set; }

        public int? AnoModelo { get; set; }

        public DateTime? DtaVenda { get; set; }

        public int? KmMedia { get; set; }

        public int? UltimaKm { get; set; }

        public DateTime? UltimaPassagem { get; set; }

        [MaxLength(100)]
        public string DesModelo { get; set; }

        [MaxLength(20)]
        public string ModeloInteresse { get; set; }

        public int? AnoModeloInteresse { get; set; }

        [MaxLength(17)]
        public string VeiculoInteresse { get; set; }

        [MaxLength(100)]
        public string DesModeloInteresse { get; set; }

        [MaxLength(10)]
        public string Pacote { get; set; }

        /// <summary>
        /// The money and percentage fields use decimal? so they keep exact decimal digits, and none
        /// of them has a Range check.
        /// </summary>
        public decimal? ValObjetivo { get; set; }

        public decimal? ValVendaRealizada { get; set; }

        public decimal? ValVendaRealizar { get; set; }

        public decimal? PctLucroBruto { get; set; }

        public decimal? ValRentabilidade { get; set; }

        [MaxLength(17)]
        public string Chassi1 { get; set; }

        [MaxLength(12)]
        public string MaiorPossibilidadeFechar { get; set; }

        public char? Reclamacao { get; set; }

        [MaxLength(2000)]
        public string DesReagendamento { get; set; }

        public DateTime? DataTesteDrive { get; set; }

        public DateTime? DtaTesteDriveRea { get; set; }

        public DateTime? DtaFechamentoVenda { get; set; }

        public int? NroProvidencias { get; set; }

        public int? NroTentativa { get; set; }

        public long? NroContatoOrigem { get; set; }

        public DateTime? DtaUltimoContato { get; set; }

        public int? Receptividade { get; set; }

        public int? UltimaReceptividade { get; set; }

        [MaxLength(15)]
        public string NomeUsuarioAbriu { get; set; }

        [MaxLength(16)]
        public string BloqueioCredito { get; set; }

        public DateTime? DtaUltimaProvidencia { get; set; }

        public int? QtdCarros { get; set; }

        /// <summary>
        /// NroDias is nullable, while DiasSemMov below is a plain double that reads 0 when not
        /// supplied.
        /// </summary>
        public double? NroDias { get; set; }

        [MaxLength(15)]
        public string Operador { get; set; }

        [MaxLength(30)]
        public string DesStatusContato { get; set; }

        [MaxLength(40)]
        public string DesCanalAcesso { get; set; }

        [MaxLength(30)]
        public string DesTipoTrafego { get; set; }

        [MaxLength(20)]
        public string DesTipoContato { get; set; }

        [MaxLength(60)]
        public string DesSubTipoContato { get; set; }

        [MaxLength(15)]
        public string UsuarioBloqueioContato { get; set; }

        [MaxLength(30)]
        public string DesOrigemTrafego { get; set; }

        public double DiasSemMov { get; set; }

        /// <summary>
        /// Faturado is a required string of at most three characters, not a bool.
        /// </summary>
        [Required]
        [MaxLength(3)]
        public string Faturado { get; set; }

        /// <summary>
        /// Required cannot fail on DateTime or char because they are never null; an unset
        /// DtaContato is DateTime.MinValue, and an unset Origem or Situacao is '\0'.
        /// </summary>
        [Required]
        public DateTime DtaContato { get; set; }

        [Required]
        public char Origem { get; set; }

        [Required]
        public char Situacao { get; set; }

        public DateTime? DtaNovoContato { get; set; }

        /// <summary>
        /// The bounds are written as doubles because 9999999999 is beyond int range, so the
        /// Range(double, double) overload is used: 9999999999 passes and 10000000000 fails.
        /// </summary>
        [Required]
        [Range(0.0d, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }

        public int? NroTentativas { get; set; }

        public DateTime? MelhorHorario { get; set; }

        public char? Resgate { get; set; }

        public int? Reagendamento { get; set; }

        public DateTime? DtaAgendamentoLoja { get; set; }

        public long? ContatoSincronizacao { get; set; }
    }
}
