/*
 * Holds client values for a report. Strings are nullable references, while the phone, fax and Cep
 * values are value types that read as 0 when unset.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopOrcamentoClienteModel
    {
        public string? Nome { get; set; }

        /// <summary>
        /// Each phone is split into an int area part and a long number part.
        /// </summary>
        public int DddTelefone { get; set; }

        public long Telefone { get; set; }

        public string? EmailCasa { get; set; }

        public string? Endereco { get; set; }

        public int DddFax { get; set; }

        public long Fax { get; set; }

        public string? FisJur { get; set; }

        public string? Cnpj { get; set; }

        /// <summary>
        /// Cpf is a long while Cnpj is a string, so a Cpf loses its leading zeros unless it is
        /// padded when shown.
        /// </summary>
        public long Cpf { get; set; }
        public string? Bairro { get; set; }
        public string? Complemento { get; set; }
        public int DddCelular { get; set; }
        public long Celular { get; set; }
        public string? RgIe { get; set; }
        public string? Cidade { get; set; }
        public string? Uf { get; set; }
        public int Cep { get; set; }

        public int Cliente { get; set; }
    }
}
