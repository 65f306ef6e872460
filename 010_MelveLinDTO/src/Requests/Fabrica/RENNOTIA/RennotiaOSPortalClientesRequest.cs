/*
 * Flat payload for one service order, holding customer, vehicle and order fields as strings except
 * the two year fields and status_os.
 */
namespace MelveLin.DTO.Requests.Fabrica.RENNOTIA
{
    public class RennotiaOSPortalClientesRequest
    {
        /// <summary>
        /// Dados do cliente
        /// </summary>
        public string conta { get; set; }
        /// <summary>
        /// A string here, so leading zeros survive where a numeric type would drop them.
        /// </summary>
        public string CNPJCPF { get; set; }
        public string cliente { get; set; }
        public string contato { get; set; }
        public string cep { get; set; }
        public string tipo_endereco { get; set; }
        public string endereco_completo { get; set; }
        public string numero { get; set; }
        public string complemento { get; set; }
        public string bairro { get; set; }
        public string cidade { get; set; }
        public string estado { get; set; }
        public string email_principal { get; set; }

        /// <summary>
        /// Dados do veículo
        /// </summary>
        public string chassi { get; set; }
        public string modelo { get; set; }
        /// <summary>
        /// The two year fields are int, so a missing value deserializes as 0, not null.
        /// </summary>
        public int ano_fabricacao { get; set; }
        public int ano_modelo { get; set; }
        public string placa { get; set; }
        /// <summary>
        /// km is a string, so nothing here checks that it is numeric.
        /// </summary>
        public string km { get; set; }

        /// <summary>
        /// Dados da OS
        /// </summary>
        public string numero_os { get; set; }
        public string cit { get; set; }
        public string data_fechamento_os { get; set; }
        public string descricao_servico { get; set; }
        public string consultor { get; set; }

        /// <summary>
        /// O = Aberta
        /// F = Fechada
        /// </summary>
        public char status_os { get; set; }
        /// <summary>
        /// Opening date and time are split across data_abertura_os and hr_abertura_os, and closing
        /// across data_fechamento_os and hr_fechamento_os.
        /// </summary>
        public string data_abertura_os { get; set; }
        public string hr_abertura_os { get; set; }
        public string hr_fechamento_os { get; set; }
    }
}
