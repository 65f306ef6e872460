/*
 * Flat client record: key, document, name, person type, address, phones split into DDD and number,
 * home e-mail and two consent flags held as strings.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ClienteCompletoModel
    {
        public int Cliente { get; set; }
        public string CgcCpf { get; set; }
        public string Nome { get; set; }
        public string FisJur { get; set; }
        /// <summary>
        /// Cep and the phone fields are nullable ints, so a missing value is null rather than 0,
        /// and any leading zero is lost.
        /// </summary>
        public int? Cep { get; set; }
        public string Endereco { get; set; }
        public string Bairro { get; set; }
        public string Municipio { get; set; }
        public string UF { get; set; }
        public int? DDDTelefone { get; set; }
        public int? Telefone { get; set; }
        public int? DDDCelular { get; set; }
        public int? Celular { get; set; }
        public string EMailCasa { get; set; }
        public string AceitaContatado { get; set; }
        public string AceitaSms { get; set; }

    }
}
