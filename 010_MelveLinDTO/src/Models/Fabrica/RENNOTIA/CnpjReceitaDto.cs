/*
 * Holds one registry record as flat settable properties, mostly strings. Besides the Cr093 fields,
 * the class has its own Status, kept separate from Cr093Status.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class CnpjReceitaDto
    {
        public string Cr093AtividadePrincipal { get; set; }
        /// <summary>
        /// Cr093Atualizacao is the only non-nullable date, so an unset value reads
        /// DateTime.MinValue, while the other dates stay null when unset.
        /// </summary>
        public DateTime Cr093Atualizacao { get; set; }
        public string Cr093Bairro { get; set; }
        /// <summary>
        /// Cr093CapitalSocial is a nullable long, so it holds whole numbers only and cannot store a
        /// fractional amount.
        /// </summary>
        public long? Cr093CapitalSocial { get; set; }
        public string Cr093Cep { get; set; }
        public string Cr093CNAEPrincipal { get; set; }
        public string Cr093Cnpj { get; set; }
        public string Cr093Complemento { get; set; }
        public bool? Cr093Database { get; set; }
        public DateTime? Cr093DataSituacao { get; set; }
        /// <summary>
        /// Cr093DataSituacaoEspecial is a string, unlike the DateTime? Cr093DataSituacao above, so
        /// it is not parsed.
        /// </summary>
        public string Cr093DataSituacaoEspecial { get; set; }
        public DateTime? Cr093DtAbertura { get; set; }
        public string Cr093Efr { get; set; }
        public string Cr093Email { get; set; }
        public bool? Cr093Free { get; set; }
        public string Cr093Logradouro { get; set; }
        public string Cr093MotivoSituacao { get; set; }
        public string Cr093Municipio { get; set; }
        public string Cr093NaturezaJuridica { get; set; }
        public string Cr093Nome { get; set; }
        public string Cr093NomeFantasia { get; set; }
        public string Cr093Numero { get; set; }
        public string Cr093Porte { get; set; }
        public string Cr093RazaoSocial { get; set; }
        public string Cr093Situacao { get; set; }
        public string Cr093SituacaoEspecial { get; set; }
        public string Cr093Status { get; set; }
        public string Cr093Telefone { get; set; }
        public string Cr093Tipo { get; set; }
        public string Cr093Uf { get; set; }
        public string Status { get; set; }
    }
}
