/*
 * Defines result shapes for agenda generation. One is a per-customer row with address, segment,
 * region, vehicle count, purchase and contact dates, and seller and contact-person data. The other
 * two are classes with identical vehicle fields: chassis, sale date, model, insurance date,
 * financing term and end.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class AgendaVendedorGeracaoAgendaResult
    {
        public int? Usuario { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }

        [Required]
        [MaxLength(70)]
        public string Nome { get; set; }

        [MaxLength(70)]
        public string LogradouroEntrega { get; set; }

        [MaxLength(50)]
        public string DesRamoAtividade { get; set; }

        [MaxLength(50)]
        public string MunicipioEntrega { get; set; }

        /// <summary>
        /// Regiao here is a numeric code, paired with the DesRegiao text below.
        /// </summary>
        public int? Regiao { get; set; }

        [MaxLength(30)]
        public string DesSegmento { get; set; }

        [MaxLength(40)]
        public string DesRegiao { get; set; }

        public int? NroCidades { get; set; }

        public int? NroVeiculos { get; set; }

        public DateTime? DtaUltimaCompra { get; set; }

        public DateTime? ProximoContato { get; set; }

        /// <summary>
        /// UltimoContato is a double?, not a date, unlike ProximoContato above.
        /// </summary>
        public double? UltimoContato { get; set; }

        public string NomeUsuario { get; set; }

        public string NomeVendedor { get; set; }

        [MaxLength(40)]
        public string NomeContato { get; set; }

        public int? DddContato { get; set; }

        /// <summary>
        /// This TelefoneContato allows 19 characters, more than the 12 allowed for the same name in
        /// the contact-control analytic result.
        /// </summary>
        [MaxLength(19)]
        public string TelefoneContato { get; set; }

        public int? Vendedor { get; set; }

        public int? LogVendedor { get; set; }

        public DateTime? UltimaCompra { get; set; }
    }

    public class AgendaVendedorGeracaoAgendaClienteResult
    {
        /// <summary>
        /// Chassi is required and capped at 17 characters, and the vehicle class below repeats the
        /// same rules.
        /// </summary>
        [Required]
        [MaxLength(17)]
        public string Chassi { get; set; }

        public DateTime? DtaVenda { get; set; }

        [Required]
        [MaxLength(100)]
        public string DesModelo { get; set; }

        public DateTime? DtaVenSeguro { get; set; }

        public int? PrazoFinanciamento { get; set; }

        public DateTime? TerminoFinanciamento { get; set; }

    }

    public class AgendaVendedorGeracaoAgendaVeiculoResult
    {
        [Required]
        [MaxLength(17)]
        public string Chassi { get; set; }

        public DateTime? DtaVenda { get; set; }

        [Required]
        [MaxLength(100)]
        public string DesModelo { get; set; }

        public DateTime? DtaVenSeguro { get; set; }

        public int? PrazoFinanciamento { get; set; }

        public DateTime? TerminoFinanciamento { get; set; }

    }
}
