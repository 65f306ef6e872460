/*
 * Gathers the fields of a delivery checklist report into one flat object: issuer, delivery and
 * invoice data, seller, client, vehicle, checklist status and the client's address.
 */
using System;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RelatorioChecklistEntregaModel
    {
        public string NomeFantasia { get; set; }
        public string Cnpj { get; set; }
        public DateTime? DataEntrega { get; set; }
        public string ResponsavelEntrega { get; set; }
        public string NF { get; set; }
        public DateTime? DataNF { get; set; }
        public string NomeVendedor { get; set; }
        public string NomeCliente { get; set; }
        public int CodigoCliente { get; set; }
        public string CpfCnpjCliente { get; set; }
        /// <summary>
        /// The phone is held both as nullable int parts and as TelefoneClienteString. Nothing here
        /// derives one form from the other.
        /// </summary>
        public int? DddTelefoneCliente { get; set; }
        public int? TelefoneCliente { get; set; }
        public string TelefoneClienteString { get; set; }
        public string Chassi { get; set; }
        public int AnoModelo { get; set; }
        public int AnoFabricacao { get; set; }
        public string Placa { get; set; }
        /// <summary>
        /// Combustivel, Modelo, Cor and CheckList each pair with a Des- property. Both sides of
        /// each pair are set independently, so a code can change without its description.
        /// </summary>
        public string Combustivel { get; set; }
        public string DesCombustivel { get; set; }
        public string CodigoVeiculo { get; set; }
        public string NovoUsado { get; set; }
        public string Modelo { get; set; }
        public string DesModelo { get; set; }
        public string Cor { get; set; }
        public string DesCor { get; set; }
        public int CheckList { get; set; }
        public string DesCheckList { get; set; }
        public string Status { get; set; }
        public string Observacao { get; set; }
        public string Logradouro { get; set; }
        public int NroEndereco { get; set; }
        public string Bairro { get; set; }
        public string Municipio { get; set; }
        public string Uf { get; set; }
        public string Cep { get; set; }

        /// <summary>
        /// Raw bytes, null unless set. The type declares no format or size rule for them.
        /// </summary>
        public byte[] LogotipoMarca { get; set; }
    }
}
