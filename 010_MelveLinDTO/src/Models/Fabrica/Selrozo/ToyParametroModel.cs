/*
 * Holds parameter records for delivery settings, lead integration, a campaign link, 2S dealer data
 * and payment-related codes. A separate base model carries Empresa and Revenda mapped to the
 * EMPRESA and REVENDA columns.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    #region ToyParametro

    public class ToyParametroModel
    {
        [MaxLength(100)]
        public string UsuariosBoxEntrega { get; set; }

        /// <summary>
        /// Range(0, 99) accepts 0 to 99 inclusive, and null passes because validation skips null
        /// values.
        /// </summary>
        [Range(0, 99)]
        public int? HorarioIniEntrega { get; set; }

        [Range(0, 99)]
        public int? HorarioFimEntrega { get; set; }

        public int? TempoEntrega { get; set; }
    }

    /// <summary>
    /// Supplies Empresa and Revenda to ToyLeadsDatabaseInitModel. UrlLeads and ChaveLeads are plain
    /// strings with no validation.
    /// </summary>
    public class ToyParametroLeadsModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NumeroDN { get; set; }
        public string UrlLeads { get; set; }
        public string ChaveLeads { get; set; }
    }

    public class ToyParametroCampanhaTDosModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NumeroDN { get; set; }
        public string UrlSvt { get; set; }
        public string KeyId { get; set; }
    }

    public class ToyParametroRevenda2SModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NomeFantasia { get; set; }
        public string NumeroDN { get; set; }
        /// <summary>
        /// Revenda3S is nullable, so a record may have no linked Revenda3S value.
        /// </summary>
        public int? Revenda3S { get; set; }
    }

    public class ToyParametroDcheck
    {
        public int? CondicaoPagamentoDcheck { get; set; }
        public int? BancoDcheck { get; set; }
        public int? OrigemCartaoDcheck { get; set; }
        public int? OrigemAdiantamentoDcheck { get; set; }
    }
}

#endregion

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyParametroBaseModel
    {
        /// <summary>
        /// Range caps Empresa at six digits and Revenda at two, with both at least 0. The Column
        /// attributes name their database columns.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [MelveLin.Utils.Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [MelveLin.Utils.Column("REVENDA")]
        public int Revenda { get; set; }
    }
}
