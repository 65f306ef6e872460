/*
 * Row returned by the proposal search that ApGerFiltroModel describes, combining proposal,
 * vehicle, client contact and sale data in one flat object. Most properties are nullable and carry
 * no attributes, so missing columns simply stay null. Only Sequencia and Proposta are
 * range-checked.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ApGerResultadoModel
    {
        /// <summary>
        /// Non-nullable and limited to 1 through 999, so a row left at the default 0 fails
        /// validation.
        /// </summary>
        [Range(1, 999, ErrorMessage = "O valor deve estar entre 1 e 999.")]
        public int Sequencia { get; set; }

        [Range(0, 9999999, ErrorMessage = "O valor deve estar entre 1 e 9999999.")]
        public int? Proposta { get; set; }

        /// <summary>
        /// Revenda is a numeric code, as are Cliente, Categoria and Departamento, while their
        /// descriptive texts are held in separate string properties.
        /// </summary>
        public int? Revenda { get; set; }
        public int? Usuario { get; set; }
        public string NovoUsado { get; set; }
        public string Veiculo { get; set; }
        public string Catalogo { get; set; }
        public string Pacote { get; set; }
        public string Placa { get; set; }
        public string Chassi { get; set; }
        public string Modelo { get; set; }
        public int? AnoFabricacao { get; set; }
        public int? AnoModelo { get; set; }
        public string Cor { get; set; }
        public string DesCor { get; set; }
        public string TipoVeiculo { get; set; }
        public string Combustivel { get; set; }
        public string DescricaoCombustivel { get; set; }
        public string Edicao { get; set; }
        public int? Categoria { get; set; }
        public string DescCategoria { get; set; }
        public string Situacao { get; set; }
        public string SituacaoProposta { get; set; }
        public int? RevendaOrigem { get; set; }
        public string MunicipioEntrega { get; set; }

        public int? Cliente { get; set; }

        public string NomeCliente { get; set; }
        /// <summary>
        /// Phone numbers are split into area-code and number integers, with landline and mobile
        /// held in separate pairs.
        /// </summary>
        public int? Ramal { get; set; }
        public int? DddTelefone { get; set; }
        public int? Telefone { get; set; }
        public int? DddCelular { get; set; }
        public int? Celular { get; set; }
        public string Vendedor { get; set; }
        public int? Departamento { get; set; }
        /// <summary>
        /// Emission date of the proposal, the value that the DtaEmissaoIni and DtaEmissaoFin filter
        /// bounds apply to.
        /// </summary>
        public DateTime? DtaEmissao { get; set; }
        public string Observacao { get; set; }
        public string ObservacaoInterna { get; set; }
        public string TipoVenda { get; set; }
        public string FirmOrder { get; set; }
    }
}
