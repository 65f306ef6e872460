/*
 * Defines payload shapes for QRBeltaro payment lookups: a list of condition codes, and the payer
 * and shipping-address details. Each constructor here creates its nested objects, so a new
 * BuscaInformacaoPagamentoQRBeltaroResult already holds an empty PayerObject, with empty phone and
 * identification objects, and an empty address; only the strings start null. Under default
 * serializer naming, the JSON keys equal these snake_case property names.
 */
using System.Xml.Serialization;

namespace MelveLin.DTO.Results.Faturamento
{
    public class BuscaPagamentoQRBeltaroResult
    {
        /// <summary>
        /// A public field rather than a property, declared nullable although the constructor always
        /// assigns an empty list; System.Text.Json skips fields unless IncludeFields is set, while
        /// Newtonsoft includes them.
        /// </summary>
        public List<int>? Condicoes;

        public BuscaPagamentoQRBeltaroResult()
        {
            this.Condicoes = new List<int>();
        }
    }

    public class BuscaInformacaoPagamentoQRBeltaroResult
    {
        public BuscaInformacaoPagamentoQRBeltaroResult()
        {
            Pagador = new PayerObject();
            Endereco = new ShippingAddressObject();
        }

        public PayerObject Pagador { get; set; }
        public ShippingAddressObject Endereco { get; set; }
    }

    public class ShippingAddressObject
    {
        public string street { get; set; }
        public string postal_code { get; set; }
        public string number { get; set; }
        public string complement { get; set; }
        public string state { get; set; }
        public string district { get; set; }
        public string city { get; set; }
    }

    public class PayerObject
    {
        public PayerObject()
        {
            client_phone = new PagadorTelefoneObject();
            client_identification = new IdentificacaoPagadorObject();
        }

        public string first_name { get; set; }
        public string last_name { get; set; }
        public string email { get; set; }
        public string external_code { get; set; }
        public PagadorTelefoneObject client_phone { get; set; }
        public IdentificacaoPagadorObject client_identification { get; set; }
    }

    public class PagadorTelefoneObject
    {
        public string area_code { get; set; }
        public string number { get; set; }
        public string extension { get; set; }
    }

    public class IdentificacaoPagadorObject
    {
        public string _type { get; set; }
        public string number { get; set; }
    }
}
