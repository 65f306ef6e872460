using MelveLin.Infra;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.Principal;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    /// <summary>
    /// Modelo base para endpoint que solicitará dado com verificação de existência de identificação empresa, revenda
    /// </summary>
    public class RenParametroBaseModel
    {
        /// <summary>
        /// Código da empresa.
        /// </summary>
        [Required()]
        [Range(0,999999, ErrorMessage ="Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da revenda.
        /// </summary>
        [Required()]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }
}
