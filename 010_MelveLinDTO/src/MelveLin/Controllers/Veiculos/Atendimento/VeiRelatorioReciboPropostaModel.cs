/*
 * Plain data shapes for printing a proposal receipt report, with no logic of their own. The
 * identifier type adds the receipt number and two print flags. The vehicle type carries the
 * validation limits. The flattened receipt model sits alongside the customer's delivery data and
 * the payment lines, and the result type bundles those three. The print flags exist both on the
 * identifier and on the flattened receipt model as separate copies, and nothing here links them.
 */
using MelveLin.DTO.Models.Veiculo.Atendimento;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.Controllers.Veiculos.Atendimento
{
    public class VeiRelatorioReciboPropostaDadosGeralModel
    {
        public string NomeEmpresa { get; set; }
        public string RazaoSocial { get; set; }
        public string NomeUsuario { get; set; }
    }

    /// <summary>
    /// Extends VeiIdentificadorReciboPropostaModel with the receipt number and the two print flags;
    /// the flags default to false when a caller does not set them.
    /// </summary>
    public class VeiIdentificadorRelatorioReciboPropostaModel : VeiIdentificadorReciboPropostaModel
    {
        public int Recibo { get; set; }
        public bool ImprimeConPagto { get; set; }
        public bool ImprimeObservacao { get; set; }
    }

    /// <summary>
    /// Checked through DataAnnotations: each string is Required, which rejects null and, by
    /// default, empty or whitespace-only text, and most also carry a MaxLength, so a 41-character
    /// NomeMarca fails while 40 characters pass.
    /// </summary>
    public class VeiRelatorioReciboPropostaVeiculoModel
    {
        [Required]
        [MaxLength(40)]
        public string NomeMarca { get; set; }

        [Required]
        [MaxLength(100)]
        public string DesModelo { get; set; }

        [Required]
        [MaxLength(40)]
        public string DesCor { get; set; }

        /// <summary>
        /// An int always has a value, so only the Range check can reject it: 2024 passes, while -1
        /// or 10000 fail with the four-digit message.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoFabricacao { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoModelo { get; set; }

        /// <summary>
        /// Only Required applies here; unlike DesCombustivel below, no length limit is checked.
        /// </summary>
        [Required]
        public string Combustivel { get; set; }

        [Required]
        [MaxLength(100)]
        public string DesCombustivel { get; set; }
    }

    /// <summary>
    /// Flattened receipt header in which the vehicle fields reappear as plain, unvalidated
    /// properties, so values copied from VeiRelatorioReciboPropostaVeiculoModel are not rechecked
    /// here.
    /// </summary>
    public class VeiRelatorioReciboPropostaModel
    {
        public string Veiculo { get; set; }
        public string NomeMarca { get; set; }
        public string DesModelo { get; set; }
        public string DesCor { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public string Combustivel { get; set; }
        public string DesCombustivel { get; set; }
        public string CNPJ { get; set; }
        public string DesRecibo { get; set; }
        public string DesExtensoRecibo { get; set; }

        public string Observacao { get; set; }

        public string MunicipioEntregaData { get; set; }

        public bool ImprimeConPagto { get; set; }
        public bool ImprimeObservacao { get; set; }
    }

    /// <summary>
    /// The area code, phone and CepEntrega are nullable, so an absent value stays null instead of
    /// becoming 0.
    /// </summary>
    public class VeiRelatorioReciboPropostaClienteModel
    {
        public string Nome { get; set; }
        public int? DDDTelefone { get; set; }
        public long? Telefone { get; set; }
        public string UfEntrega { get; set; }
        public string MunicipioEntrega { get; set; }
        public int? CepEntrega { get; set; }
        public string BairroEntrega { get; set; }
        public string LogradouroEntrega { get; set; }
        public string InscricaoEstadual { get; set; }
    }

    /// <summary>
    /// ValPagamento is a non-nullable decimal that defaults to 0, while DtaVencimento can be null
    /// for a payment line with no due date.
    /// </summary>
    public class VeiRelatorioReciboPropostaPagamentoModel
    {
        public string? Identificacao { get; set; }
        public string? DesPagamento { get; set; }
        public DateTime? DtaVencimento { get; set; }
        public decimal ValPagamento { get; set; }
    }

    /// <summary>
    /// Groups one receipt header, one customer and a list of payment lines; none of them is
    /// initialized, so each stays null until assigned.
    /// </summary>
    public class VeiRelatorioReciboPropostaResultModel
    {
        public VeiRelatorioReciboPropostaModel ReciboProposta { get; set; }
        public VeiRelatorioReciboPropostaClienteModel Cliente { get; set; }
        public List<VeiRelatorioReciboPropostaPagamentoModel> Pagamento { get; set; }
    }
}
