/*
 * Customer block of a budget report: name, person type, documents, address and contact numbers.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech
{
    public class BematechOrcamentoClienteModel
    {
        public string Nome { get; set; }
        public string FisJur { get; set; }
        /// <summary>
        /// Cnpj is a string, while Cpf, Celular and Telefone are long and Cep, Fax and the DDD
        /// fields are int, so those numbers lose leading zeros, need formatting on output, and read
        /// as zero when unset.
        /// </summary>
        public string Cnpj { get; set; }
        public long Cpf { get; set; }
        public string Bairro { get; set; }
        public long Celular { get; set; }
        public int Cep { get; set; }
        public string Cidade { get; set; }
        public int Cliente { get; set; }
        public string Complemento { get; set; }
        public int DddCelular { get; set; }
        public int DddFax { get; set; }
        public int DddTelefone { get; set; }
        public string Endereco { get; set; }
        public int Fax { get; set; }
        public string RgIe { get; set; }
        public long Telefone { get; set; }
        public string Uf { get; set; }
        public string EmailCasa { get; set; }
    }
}
