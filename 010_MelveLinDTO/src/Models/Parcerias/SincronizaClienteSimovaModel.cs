/*
 * Customer record sent to Simova for sync. Nearly all values are text. Ativo is always "1", and
 * NroProprietario and Loja are read-only copies of CodigoCliente, so all three reach the JSON
 * without being set.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class SincronizaClienteSimovaModel
    {

        public string Nome { get; set; }

        public string NomeEndereco { get; set; }

        public string Municipio { get; set; }

        public string CodigoCliente { get; set; }
        public string Telefone { get; set; }

        public string Identificacao { get; set; }
        public string Celular { get; set; }
        public string Ativo
        {
            get
            {
                return "1";
            }
        }
        public string InscricaoEstadual { get; set; }
        public string Bairro { get; set; }
        public string CEP { get; set; }
        public string Email { get; set; }
        public string CpfCnpj { get; set; }
        /// <summary>
        /// Mirrors CodigoCliente, so it is null whenever that code is null; Loja below does the
        /// same.
        /// </summary>
        public string NroProprietario
        {
            get
            {
                return this.CodigoCliente;
            }
        }
        public string Loja
        {
            get
            {
                return this.CodigoCliente;
            }
        }
        public string UF { get; set; }
    }
}
