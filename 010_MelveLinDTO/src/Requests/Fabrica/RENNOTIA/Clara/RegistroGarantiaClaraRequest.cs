using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara
{
    /// <summary>
    /// Warranty registration. Only company and dealer are validated, and 0 passes both ranges.
    /// </summary>
    public class RegistroGarantiaClaraRequest
    {
        /// <summary>
        /// Campo pode ter no máximo de 6 digitos
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// Campo pode ter no máximo de 2 digitos
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        
        // Todos os campos abaixo são opcionais
        public string UserId { get; set; }
        /// <summary>
        /// Vehicle identifier, sent as text.
        /// </summary>
        public string FinOrVin { get; set; }
        public string RetailAccountGsId { get; set; }
        
        /// <summary>
        /// Caso tenha valor nesse campo, NoWarrantyRegistrationDate deve vir false
        /// </summary>
        public string WarrantyRegistrationDate { get; set; }
        
        /// <summary>
        /// Recomendado a gente enviar True (Enviar True) caso o campo WarrantyRegistrationDate esteja vazio
        /// Essa variável manda um Retorno do Tipo NoWarrantyRegistrationDate para cada veículo em uma assincronicidade
        /// Também o caso da OS ter ações manuais que exigir abertura de webclaim
        /// </summary>
        public bool NoWarrantyRegistrationDate { get; set; }

        /// <summary>
        /// May be null or empty. Each entry carries one file path.
        /// </summary>
        public List<Attachments> Attachments { get; set; }
    }

    /// <summary>
    /// Single attachment entry holding only its path.
    /// </summary>
    public class Attachments
    {
        public string AttachmentPath { get; set; }
    }
}
