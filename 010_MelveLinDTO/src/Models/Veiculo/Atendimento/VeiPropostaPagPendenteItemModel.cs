/*
 * Describes a vehicle proposal with pending payments and the details of each payment.
 * VeiPropostaPagPendenteItemModel extends the base proposal with contact, financing and seller
 * data and a list of VeiPagamentosPendentesProposta. VeiCalculoPropostaPagPendenteModel carries
 * only the amounts, the due date and the payment list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo.Atendimento
{
    /// <summary>
    /// Inherits the key, client and amount fields of VeiPropostaPagPendenteModel, so their
    /// validation rules apply here too.
    /// </summary>
    public class VeiPropostaPagPendenteItemModel : VeiPropostaPagPendenteModel
    {
        public string Observacao { get; set; }

        public int? DDDTelefone { get; set; }

        public long? Telefone { get; set; }

        public int? Ramal { get; set; }

        public long? Celular { get; set; }

        public decimal? ValFinanciado { get; set; }

        public decimal? ValParcelas { get; set; }

        public int? QtdeParcelas { get; set; }

        /// <summary>
        /// The only required field this class adds: validation rejects null or empty, and MaxLength
        /// rejects more than 50 characters.
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string NomeVendedor { get; set; }

        [MaxLength(20)]
        public string Modelo { get; set; }

        public char? NovoUsado { get; set; }

        public decimal? ValRetorno { get; set; }

        public List<VeiPagamentosPendentesProposta> Pagamentos { get; set; }
    }

    public class VeiPagamentosPendentesProposta
    {
        /// <summary>
        /// Each Range caps its key at the digit count named in its message: Empresa accepts 0 to
        /// 999999, so 1000000 fails with the six-digit message.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Proposta { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Negociacao { get; set; }

        /// <summary>
        /// Nullable here, while the base proposal requires Cliente.
        /// </summary>
        public int? Cliente { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NumeroPagamento { get; set; }

        [Required]
        [MaxLength(10)]
        public string Identificacao { get; set; }

        [MaxLength(40)]
        public string DesPagamento { get; set; }

        [MaxLength(2)]
        public string Tipo { get; set; }

        [Required]
        public decimal ValPagamento { get; set; }

        public decimal? ValDinheiro { get; set; }

        public decimal? ValCheque { get; set; }

        public int? Recibo { get; set; }

        public DateTime? DtaVencimento { get; set; }

        public long? Titulo { get; set; }

        [MaxLength(2)]
        public string Duplicata { get; set; }

        [MaxLength(2)]
        public string Status { get; set; }

        public char? TipoPagto { get; set; }

        public long? Operacao { get; set; }

        public long? Contato { get; set; }

        /// <summary>
        /// ValPago and ValDif are non-nullable, so an unset value reads as 0.
        /// </summary>
        public decimal ValPago { get; set; }

        public DateTime? DtaPagamento { get; set; }

        public decimal ValDif { get; set; }
    }

    /// <summary>
    /// Stores ValPagar, ValPago and ValDif as given; the class does not derive ValDif from the
    /// other two.
    /// </summary>
    public class VeiCalculoPropostaPagPendenteModel
    {
        public decimal ValPagar { get; set; }

        public decimal ValPago { get; set; }

        public decimal ValDif { get; set; }

        public DateTime? DtaVencimento { get; set; }

        public List<VeiPagamentosPendentesProposta> Pagamentos { get; set; }
    }
}
